// Stand-in for the XNA Framework 3.1: a cube texture (the content loader hands out blank ones).

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A cube texture of six square faces; it holds no pixels.
    /// </summary>
    public class TextureCube : Texture
    {
        /// <summary>
        /// Creates a blank cube texture with faces of the given edge length; numberLevels 0
        /// gives the whole mipmap chain.
        /// </summary>
        public TextureCube(GraphicsDevice graphicsDevice, int size, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : base(CountLevels(numberLevels, size, size))
        {
        }
    }
}
