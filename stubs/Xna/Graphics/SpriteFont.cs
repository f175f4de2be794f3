// Stand-in for the XNA Framework 3.1: a sprite font with one fixed glyph size.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A font whose every glyph is GlyphWidth by LineSpacing pixels, so text sizes follow from
    /// the text alone.
    /// </summary>
    public class SpriteFont
    {
        /// <summary>
        /// Width of every glyph in pixels.
        /// </summary>
        internal const int GlyphWidth = 10;

        /// <summary>
        /// Height of every glyph in pixels.
        /// </summary>
        internal const int GlyphHeight = 20;

        private int lineSpacing;

        /// <summary>
        /// Creates the placeholder font handed out by the content manager.
        /// </summary>
        internal SpriteFont()
        {
            lineSpacing = GlyphHeight;
        }

        /// <summary>
        /// Distance between the baselines of two lines.
        /// </summary>
        public int LineSpacing
        {
            get { return lineSpacing; }
            set { lineSpacing = value; }
        }

        /// <summary>
        /// Size of the text: the longest line times the glyph width, by the number of lines
        /// times the line spacing.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text.Length == 0)
            {
                return Vector2.Zero;
            }
            string[] lines = text.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * GlyphWidth, lines.Length * lineSpacing);
        }
    }
}
