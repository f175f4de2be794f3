// Stand-in for the XNA Framework 3.1: one pass of a technique.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A pass; Begin and End draw nothing.
    /// </summary>
    public class EffectPass
    {
        internal EffectPass()
        {
        }

        /// <summary>
        /// Starts the pass.
        /// </summary>
        public void Begin()
        {
        }

        /// <summary>
        /// Ends the pass.
        /// </summary>
        public void End()
        {
        }
    }
}
