// Stand-in for the XNA Framework 3.1: the passes of a technique.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The passes of a technique: one pass.
    /// </summary>
    public class EffectPassCollection
    {
        private EffectPass[] passes = new EffectPass[] { new EffectPass() };

        internal EffectPassCollection()
        {
        }

        /// <summary>
        /// Number of passes.
        /// </summary>
        public int Count
        {
            get { return passes.Length; }
        }

        /// <summary>
        /// The pass with the given index.
        /// </summary>
        public EffectPass this[int index]
        {
            get { return passes[index]; }
        }
    }
}
