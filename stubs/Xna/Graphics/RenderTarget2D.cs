// Stand-in for the XNA Framework 3.1: a 2D render target.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A 2D render target; nothing is drawn into it, and GetTexture returns a blank texture of
    /// its size.
    /// </summary>
    public class RenderTarget2D : RenderTarget
    {
        private Texture2D texture;

        /// <summary>
        /// Creates a render target of the given size, format and multisampling.
        /// </summary>
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            this.texture = new Texture2D(graphicsDevice, width, height, numberLevels, TextureUsage.None, format);
        }

        /// <summary>
        /// The texture holding what was drawn into the target.
        /// </summary>
        public Texture2D GetTexture()
        {
            return texture;
        }
    }
}
