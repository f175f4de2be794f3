// Stand-in for the XNA Framework 3.1: the base of all textures.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Base class of Texture2D and TextureCube.
    /// </summary>
    public abstract class Texture : GraphicsResource
    {
        private int levelCount;

        internal Texture(int levelCount)
        {
            this.levelCount = levelCount;
        }

        /// <summary>
        /// Number of mipmap levels.
        /// </summary>
        public int LevelCount
        {
            get { return levelCount; }
        }

        /// <summary>
        /// Level count for a requested number of levels; 0 asks for the whole mipmap chain.
        /// </summary>
        internal static int CountLevels(int numberLevels, int width, int height)
        {
            if (numberLevels > 0)
            {
                return numberLevels;
            }
            int levels = 1;
            int size = System.Math.Max(width, height);
            while (size > 1)
            {
                size /= 2;
                levels++;
            }
            return levels;
        }

        /// <summary>
        /// Bytes of one pixel of the given format.
        /// </summary>
        internal static int BytesPerPixel(SurfaceFormat format)
        {
            switch (format)
            {
                case SurfaceFormat.HalfSingle:
                    return 2;
                case SurfaceFormat.Vector2:
                case SurfaceFormat.HalfVector4:
                    return 8;
                case SurfaceFormat.Vector4:
                    return 16;
                default:
                    return 4;
            }
        }
    }
}
