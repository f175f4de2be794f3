// Stand-in for the XNA Framework 3.1: not part of XNA. It feeds the pad and keyboard from text lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Lines of input tokens, applied one after another. Each line is held for one frame, or for N
    /// frames when its last token is the number N. A Buttons name is held on PlayerIndex.One's pad,
    /// LeftThumbstick=x,y or RightThumbstick=x,y pushes that stick part way (an analog stick reaches
    /// every angle, the direction names only eight), SignOut signs the local profile out, any other
    /// token names a key. With nothing queued
    /// nothing is pressed. Lines come from tests or from the standard input reader thread.
    /// </summary>
    public static class InputQueue
    {
        private static readonly object sync = new object();
        private static Queue<string> lines = new Queue<string>();

        // What the current line holds, and for how many more frames after this one.
        private static Buttons heldButtons;
        private static Keys[] heldKeys = new Keys[0];
        private static Vector2[] heldSticks = new Vector2[2];
        private static int framesLeft;

        private static Thread readerThread;

        internal static Buttons HeldButtons
        {
            get { lock (sync) { return heldButtons; } }
        }

        // The sticks pushed part way by the current line: [0] left, [1] right.
        internal static Vector2[] HeldSticks
        {
            get { lock (sync) { return heldSticks; } }
        }

        internal static Keys[] HeldKeys
        {
            get { lock (sync) { return heldKeys; } }
        }

        /// <summary>
        /// Queues one line of tokens, for example "A" or "RightThumbstickUp 30".
        /// </summary>
        public static void Enqueue(string line)
        {
            lock (sync)
            {
                lines.Enqueue(line);
            }
        }

        /// <summary>
        /// Drops every queued line and releases everything held.
        /// </summary>
        public static void Clear()
        {
            lock (sync)
            {
                lines.Clear();
                heldButtons = 0;
                heldKeys = new Keys[0];
                heldSticks = new Vector2[2];
                framesLeft = 0;
            }
        }

        /// <summary>
        /// Takes the next whole queued line as typed text. False when none is queued.
        /// </summary>
        public static bool TryTakeLine(out string line)
        {
            lock (sync)
            {
                if (lines.Count == 0)
                {
                    line = null;
                    return false;
                }
                line = lines.Dequeue();
                return true;
            }
        }

        /// <summary>
        /// Called once per frame before Update: keeps holding the current line or takes the next
        /// one. While the keyboard dialog waits for its text nothing is pressed and no line is
        /// taken, so the next line becomes the typed text.
        /// </summary>
        internal static void NextFrame()
        {
            bool signOut = false;

            lock (sync)
            {
                if (Guide.IsKeyboardWaiting)
                {
                    heldButtons = 0;
                    heldKeys = new Keys[0];
                    framesLeft = 0;
                    return;
                }

                if (framesLeft > 0)
                {
                    framesLeft--;
                    return;
                }

                heldButtons = 0;
                heldKeys = new Keys[0];
                heldSticks = new Vector2[2];
                if (lines.Count == 0)
                    return;

                string[] tokens = lines.Dequeue().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int count = tokens.Length;
                int frames;
                if (count > 0 && int.TryParse(tokens[count - 1], out frames))
                {
                    count--;
                    framesLeft = frames - 1;
                }

                List<Keys> keys = new List<Keys>();
                for (int i = 0; i < count; i++)
                {
                    string token = tokens[i];
                    string[] stick = token.Split('=', ',');
                    float x, y;
                    if (stick.Length == 3 && (stick[0] == "LeftThumbstick" || stick[0] == "RightThumbstick") &&
                        float.TryParse(stick[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
                        float.TryParse(stick[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    {
                        heldSticks[stick[0] == "LeftThumbstick" ? 0 : 1] = new Vector2(x, y);
                    }
                    else if (token == "SignOut")
                    {
                        signOut = true;
                    }
                    else if (Enum.IsDefined(typeof(Buttons), token))
                    {
                        heldButtons |= (Buttons)Enum.Parse(typeof(Buttons), token);
                    }
                    else
                    {
                        // Keys names are case-insensitive; unknown tokens are ignored.
                        foreach (string name in Enum.GetNames(typeof(Keys)))
                        {
                            if (string.Equals(name, token, StringComparison.OrdinalIgnoreCase))
                                keys.Add((Keys)Enum.Parse(typeof(Keys), name));
                        }
                    }
                }
                heldKeys = keys.ToArray();
            }

            // Outside the lock, since the SignedOut handlers run game code.
            if (signOut)
                SignedInGamer.SignOutLocalProfile();
        }

        /// <summary>
        /// Starts a background thread that queues each line of standard input. It stops at the end
        /// of input. Only the first call starts it.
        /// </summary>
        internal static void StartConsoleReader()
        {
            lock (sync)
            {
                if (readerThread != null)
                    return;
                readerThread = new Thread(ReadConsole);
                readerThread.IsBackground = true;
                readerThread.Name = "InputQueue console reader";
                readerThread.Start();
            }
        }

        private static void ReadConsole()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                Enqueue(line);
            }
        }
    }
}
