// Stand-in for the XNA Framework 3.1: a technique of an effect.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A named technique with one pass.
    /// </summary>
    public class EffectTechnique
    {
        private string name;
        private EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Name of the technique.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The passes: always one.
        /// </summary>
        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }
}
