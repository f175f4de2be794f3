// Stand-in for the XNA Framework 3.1: the one visible output of the stand-in, the text the game draws.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Collects the strings drawn with SpriteBatch.DrawString and, at each Present, prints them
    /// when they differ from the last frame printed. Loading screens draw from worker threads,
    /// so every member locks.
    /// </summary>
    public static class TextOutput
    {
        private static readonly object sync = new object();
        private static List<string> current = new List<string>();
        private static string[] lastFrame = new string[0];
        private static string[] lastPrinted = null;

        /// <summary>
        /// When false nothing is printed; LastFrame is still kept.
        /// </summary>
        public static bool Echo = true;

        /// <summary>
        /// The strings of the last presented frame, printed or not.
        /// </summary>
        public static string[] LastFrame
        {
            get
            {
                lock (sync)
                {
                    return lastFrame;
                }
            }
        }

        /// <summary>
        /// Records one drawn string for the frame being drawn.
        /// </summary>
        internal static void Record(string text)
        {
            lock (sync)
            {
                current.Add(text);
            }
        }

        /// <summary>
        /// Ends the frame: keeps its strings as LastFrame and prints them if they changed.
        /// </summary>
        internal static void Present()
        {
            lock (sync)
            {
                lastFrame = current.ToArray();
                current.Clear();

                if (!Echo || SameStrings(lastFrame, lastPrinted))
                {
                    return;
                }
                lastPrinted = lastFrame;

                Console.Out.WriteLine("----");
                foreach (string text in lastFrame)
                {
                    foreach (string line in text.Replace("\r", "").Split('\n'))
                    {
                        Console.Out.WriteLine(line);
                    }
                }
                Console.Out.Flush();
            }
        }

        private static bool SameStrings(string[] a, string[] b)
        {
            if (b == null || a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
