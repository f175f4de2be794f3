// Stand-in for the XNA Framework 3.1: Viewport, the screen rectangle and depth range, with Project.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The part of the render target that is drawn to, and its depth range.
    /// </summary>
    [Serializable]
    public struct Viewport
    {
        private int x;
        private int y;
        private int width;
        private int height;
        private float minDepth;
        private float maxDepth;

        /// <summary>The left edge in pixels.</summary>
        public int X
        {
            get { return this.x; }
            set { this.x = value; }
        }

        /// <summary>The top edge in pixels.</summary>
        public int Y
        {
            get { return this.y; }
            set { this.y = value; }
        }

        /// <summary>The width in pixels.</summary>
        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        /// <summary>The height in pixels.</summary>
        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>The smallest depth value.</summary>
        public float MinDepth
        {
            get { return this.minDepth; }
            set { this.minDepth = value; }
        }

        /// <summary>The largest depth value.</summary>
        public float MaxDepth
        {
            get { return this.maxDepth; }
            set { this.maxDepth = value; }
        }

        /// <summary>
        /// Projects a point from object space into screen space.
        /// </summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix matrix = world * view * projection;
            Vector3 vector = Vector3.Transform(source, matrix);
            float w = source.X * matrix.M14 + source.Y * matrix.M24 + source.Z * matrix.M34 + matrix.M44;
            if (Math.Abs(w - 1f) > float.Epsilon)
            {
                vector.X /= w;
                vector.Y /= w;
                vector.Z /= w;
            }
            vector.X = (vector.X + 1f) * 0.5f * this.width + this.x;
            vector.Y = (-vector.Y + 1f) * 0.5f * this.height + this.y;
            vector.Z = vector.Z * (this.maxDepth - this.minDepth) + this.minDepth;
            return vector;
        }
    }
}
