// Stand-in for the XNA Framework 3.1: MathHelper, with the constants and helpers the game calls.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Common math constants and helpers.
    /// </summary>
    public static class MathHelper
    {
        /// <summary>The value of pi.</summary>
        public const float Pi = (float)Math.PI;
        /// <summary>Pi times two.</summary>
        public const float TwoPi = (float)(Math.PI * 2.0);
        /// <summary>Pi divided by two.</summary>
        public const float PiOver2 = (float)(Math.PI / 2.0);
        /// <summary>Pi divided by four.</summary>
        public const float PiOver4 = (float)(Math.PI / 4.0);

        /// <summary>
        /// Restricts a value to lie within the range [min, max].
        /// </summary>
        public static float Clamp(float value, float min, float max)
        {
            value = (value > max) ? max : value;
            value = (value < min) ? min : value;
            return value;
        }

        /// <summary>
        /// Restricts a value to lie within the range [min, max].
        /// </summary>
        public static int Clamp(int value, int min, int max)
        {
            value = (value > max) ? max : value;
            value = (value < min) ? min : value;
            return value;
        }

        /// <summary>
        /// Interpolates linearly between value1 and value2 by amount (0 gives value1, 1 gives value2).
        /// </summary>
        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        public static float ToRadians(float degrees)
        {
            return degrees * (Pi / 180.0f);
        }
    }
}
