// Stand-in for the XNA Framework 3.1: a two-dimensional texture that keeps its pixel data.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A 2D texture. Its size and format are kept and SetData/GetData round-trip the pixel bytes
    /// of the top level; a new texture is all zero (transparent black).
    /// </summary>
    public class Texture2D : Texture
    {
        private int width;
        private int height;
        private TextureUsage textureUsage;
        private SurfaceFormat format;
        private byte[] pixels;

        /// <summary>
        /// Creates a texture; numberLevels 0 gives the whole mipmap chain.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : base(CountLevels(numberLevels, width, height))
        {
            this.width = width;
            this.height = height;
            this.textureUsage = usage;
            this.format = format;
            this.pixels = new byte[width * height * BytesPerPixel(format)];
        }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int Width
        {
            get { return width; }
        }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// Usage the texture was created with.
        /// </summary>
        public TextureUsage TextureUsage
        {
            get { return textureUsage; }
        }

        /// <summary>
        /// Pixel format.
        /// </summary>
        public SurfaceFormat Format
        {
            get { return format; }
        }

        /// <summary>
        /// Copies the array into the pixel bytes, from the first pixel on.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
            CopyIn(data, pixels);
        }

        /// <summary>
        /// Copies the pixel bytes into the array, from the first pixel on.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            CopyOut(pixels, data);
        }
    }
}
