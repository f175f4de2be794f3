// Stand-in for the XNA Framework 3.1: Rectangle, an integer rectangle with public fields.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A rectangle given by its top-left corner, width and height.
    /// </summary>
    [Serializable]
    public struct Rectangle
    {
        /// <summary>The x-coordinate of the top-left corner.</summary>
        public int X;
        /// <summary>The y-coordinate of the top-left corner.</summary>
        public int Y;
        /// <summary>The width.</summary>
        public int Width;
        /// <summary>The height.</summary>
        public int Height;

        /// <summary>
        /// Creates a rectangle from its corner and size.
        /// </summary>
        public Rectangle(int x, int y, int width, int height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }
    }
}
