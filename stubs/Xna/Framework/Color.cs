// Stand-in for the XNA Framework 3.1: Color, four bytes packed as 0xAARRGGBB.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A 32-bit colour with red, green, blue and alpha bytes; PackedValue is 0xAARRGGBB.
    /// </summary>
    [Serializable]
    public struct Color
    {
        private uint packedValue;

        private Color(uint packedValue)
        {
            this.packedValue = packedValue;
        }

        /// <summary>
        /// Creates an opaque colour from red, green and blue bytes.
        /// </summary>
        public Color(byte r, byte g, byte b)
        {
            this.packedValue = 0xFF000000u | ((uint)r << 16) | ((uint)g << 8) | (uint)b;
        }

        /// <summary>
        /// Creates a colour from red, green, blue and alpha bytes.
        /// </summary>
        public Color(byte r, byte g, byte b, byte a)
        {
            this.packedValue = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | (uint)b;
        }

        /// <summary>
        /// Creates a colour from the red, green and blue of rgb and the given alpha.
        /// </summary>
        public Color(Color rgb, byte a)
        {
            this.packedValue = (rgb.packedValue & 0x00FFFFFFu) | ((uint)a << 24);
        }

        /// <summary>The red byte.</summary>
        public byte R
        {
            get { return (byte)(this.packedValue >> 16); }
        }

        /// <summary>The green byte.</summary>
        public byte G
        {
            get { return (byte)(this.packedValue >> 8); }
        }

        /// <summary>The blue byte.</summary>
        public byte B
        {
            get { return (byte)this.packedValue; }
        }

        /// <summary>The alpha byte.</summary>
        public byte A
        {
            get { return (byte)(this.packedValue >> 24); }
        }

        /// <summary>The colour packed as 0xAARRGGBB.</summary>
        public uint PackedValue
        {
            get { return this.packedValue; }
        }

        /// <summary>
        /// Returns the colour as a vector of red, green, blue and alpha from 0 to 1.
        /// </summary>
        public Vector4 ToVector4()
        {
            return new Vector4(this.R / 255f, this.G / 255f, this.B / 255f, this.A / 255f);
        }

        /// <summary>The colour Black (0xFF000000).</summary>
        public static Color Black
        {
            get { return new Color(0xFF000000); }
        }

        /// <summary>The colour DarkGray (0xFFA9A9A9).</summary>
        public static Color DarkGray
        {
            get { return new Color(0xFFA9A9A9); }
        }

        /// <summary>The colour DarkOliveGreen (0xFF556B2F).</summary>
        public static Color DarkOliveGreen
        {
            get { return new Color(0xFF556B2F); }
        }

        /// <summary>The colour DarkRed (0xFF8B0000).</summary>
        public static Color DarkRed
        {
            get { return new Color(0xFF8B0000); }
        }

        /// <summary>The colour DodgerBlue (0xFF1E90FF).</summary>
        public static Color DodgerBlue
        {
            get { return new Color(0xFF1E90FF); }
        }

        /// <summary>The colour Firebrick (0xFFB22222).</summary>
        public static Color Firebrick
        {
            get { return new Color(0xFFB22222); }
        }

        /// <summary>The colour Gainsboro (0xFFDCDCDC).</summary>
        public static Color Gainsboro
        {
            get { return new Color(0xFFDCDCDC); }
        }

        /// <summary>The colour Gold (0xFFFFD700).</summary>
        public static Color Gold
        {
            get { return new Color(0xFFFFD700); }
        }

        /// <summary>The colour Gray (0xFF808080).</summary>
        public static Color Gray
        {
            get { return new Color(0xFF808080); }
        }

        /// <summary>The colour IndianRed (0xFFCD5C5C).</summary>
        public static Color IndianRed
        {
            get { return new Color(0xFFCD5C5C); }
        }

        /// <summary>The colour LightGray (0xFFD3D3D3).</summary>
        public static Color LightGray
        {
            get { return new Color(0xFFD3D3D3); }
        }

        /// <summary>The colour Lime (0xFF00FF00).</summary>
        public static Color Lime
        {
            get { return new Color(0xFF00FF00); }
        }

        /// <summary>The colour OrangeRed (0xFFFF4500).</summary>
        public static Color OrangeRed
        {
            get { return new Color(0xFFFF4500); }
        }

        /// <summary>The colour PaleGreen (0xFF98FB98).</summary>
        public static Color PaleGreen
        {
            get { return new Color(0xFF98FB98); }
        }

        /// <summary>The colour Red (0xFFFF0000).</summary>
        public static Color Red
        {
            get { return new Color(0xFFFF0000); }
        }

        /// <summary>The colour TransparentWhite (0x00FFFFFF).</summary>
        public static Color TransparentWhite
        {
            get { return new Color(0x00FFFFFF); }
        }

        /// <summary>The colour White (0xFFFFFFFF).</summary>
        public static Color White
        {
            get { return new Color(0xFFFFFFFF); }
        }

        /// <summary>The colour WhiteSmoke (0xFFF5F5F5).</summary>
        public static Color WhiteSmoke
        {
            get { return new Color(0xFFF5F5F5); }
        }

        /// <summary>The colour Yellow (0xFFFFFF00).</summary>
        public static Color Yellow
        {
            get { return new Color(0xFFFFFF00); }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{R:{0} G:{1} B:{2} A:{3}}}", this.R, this.G, this.B, this.A);
        }
    }
}
