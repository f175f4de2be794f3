// Stand-in for the XNA Framework 3.1: a texture the back buffer can be resolved into.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Target of GraphicsDevice.ResolveBackBuffer; it stays blank here.
    /// </summary>
    public class ResolveTexture2D : Texture2D
    {
        /// <summary>
        /// Creates a resolve texture of the given size and format.
        /// </summary>
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height, numberLevels, TextureUsage.None, format)
        {
        }
    }
}
