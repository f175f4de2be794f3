// Stand-in for the XNA Framework 3.1: Vector4, a four-component vector with public fields.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A vector with four components.
    /// </summary>
    [Serializable]
    public struct Vector4
    {
        /// <summary>The x-component.</summary>
        public float X;
        /// <summary>The y-component.</summary>
        public float Y;
        /// <summary>The z-component.</summary>
        public float Z;
        /// <summary>The w-component.</summary>
        public float W;

        private static Vector4 zero = new Vector4(0f, 0f, 0f, 0f);

        /// <summary>
        /// Creates a vector from its four components.
        /// </summary>
        public Vector4(float x, float y, float z, float w)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.W = w;
        }

        /// <summary>A vector with all components zero.</summary>
        public static Vector4 Zero
        {
            get { return zero; }
        }

        public static Vector4 operator +(Vector4 value1, Vector4 value2)
        {
            Vector4 result;
            result.X = value1.X + value2.X;
            result.Y = value1.Y + value2.Y;
            result.Z = value1.Z + value2.Z;
            result.W = value1.W + value2.W;
            return result;
        }
    }
}
