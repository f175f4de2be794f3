// Stand-in for the XNA Framework 3.1: Vector2, a two-component vector with public fields.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A vector with two components.
    /// </summary>
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        /// <summary>The x-component.</summary>
        public float X;
        /// <summary>The y-component.</summary>
        public float Y;

        private static Vector2 zero = new Vector2(0f, 0f);
        private static Vector2 one = new Vector2(1f, 1f);

        /// <summary>
        /// Creates a vector from its two components.
        /// </summary>
        public Vector2(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Creates a vector with both components set to value.
        /// </summary>
        public Vector2(float value)
        {
            this.X = value;
            this.Y = value;
        }

        /// <summary>A vector with both components zero.</summary>
        public static Vector2 Zero
        {
            get { return zero; }
        }

        /// <summary>A vector with both components one.</summary>
        public static Vector2 One
        {
            get { return one; }
        }

        public static Vector2 operator -(Vector2 value)
        {
            Vector2 result;
            result.X = -value.X;
            result.Y = -value.Y;
            return result;
        }

        public static Vector2 operator +(Vector2 value1, Vector2 value2)
        {
            Vector2 result;
            result.X = value1.X + value2.X;
            result.Y = value1.Y + value2.Y;
            return result;
        }

        public static Vector2 operator -(Vector2 value1, Vector2 value2)
        {
            Vector2 result;
            result.X = value1.X - value2.X;
            result.Y = value1.Y - value2.Y;
            return result;
        }

        /// <summary>
        /// Only the vector-times-scalar order exists here, while XNA also defines
        /// scalar-times-vector, so 2f * v does not compile against this stub.
        /// </summary>
        public static Vector2 operator *(Vector2 value, float scaleFactor)
        {
            Vector2 result;
            result.X = value.X * scaleFactor;
            result.Y = value.Y * scaleFactor;
            return result;
        }

        public static Vector2 operator /(Vector2 value, float divider)
        {
            float factor = 1f / divider;
            Vector2 result;
            result.X = value.X * factor;
            result.Y = value.Y * factor;
            return result;
        }

        public static bool operator ==(Vector2 value1, Vector2 value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y;
        }

        public static bool operator !=(Vector2 value1, Vector2 value2)
        {
            return value1.X != value2.X || value1.Y != value2.Y;
        }

        public bool Equals(Vector2 other)
        {
            return this.X == other.X && this.Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            if (obj is Vector2)
            {
                return this.Equals((Vector2)obj);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.X.GetHashCode() + this.Y.GetHashCode();
        }

        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{X:{0} Y:{1}}}", this.X.ToString(culture), this.Y.ToString(culture));
        }
    }
}
