// Stand-in for the XNA Framework 3.1: the built-in lit, textured effect.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The built-in effect; it keeps the matrices, texture and switches set on it.
    /// </summary>
    public class BasicEffect : Effect
    {
        /// <summary>
        /// Creates the effect; the pool may be null.
        /// </summary>
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device)
        {
        }

        /// <summary>
        /// World matrix.
        /// </summary>
        public Matrix World { get; set; }

        /// <summary>
        /// View matrix.
        /// </summary>
        public Matrix View { get; set; }

        /// <summary>
        /// Projection matrix.
        /// </summary>
        public Matrix Projection { get; set; }

        /// <summary>
        /// Whether the texture is drawn.
        /// </summary>
        public bool TextureEnabled { get; set; }

        /// <summary>
        /// Texture drawn when TextureEnabled is set.
        /// </summary>
        public Texture2D Texture { get; set; }

        /// <summary>
        /// Turns on the standard three-light rig (nothing is lit here).
        /// </summary>
        public void EnableDefaultLighting()
        {
        }
    }
}
