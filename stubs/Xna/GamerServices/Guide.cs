// Stand-in for the XNA Framework 3.1: the system Guide, answered on the console.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The Guide. There is no LIVE, so the game stays in trial mode and the marketplace buys
    /// nothing. Dialogs print to standard output; the keyboard dialog takes the next input line as
    /// its text. Callbacks run from GamerServicesComponent.Update, after Begin* has returned.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// What IsTrialMode answers. Only a test changes it.
        /// </summary>
        public static bool SimulateTrialMode = true;

        // Completed requests whose callbacks have not run yet.
        private static List<GuideAsyncResult> pending = new List<GuideAsyncResult>();
        // The keyboard dialog waiting for a line, or null.
        private static GuideAsyncResult keyboard;
        private static bool signInRequested;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// True while a dialog waits: a keyboard without its line, a message box or sign-in not
        /// yet answered.
        /// </summary>
        public static bool IsVisible
        {
            get { return keyboard != null || signInRequested || pending.Count > 0; }
        }

        internal static bool IsKeyboardWaiting
        {
            get { return keyboard != null; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("The marketplace is not available.");
        }

        /// <summary>
        /// Signs the local profile in on PlayerIndex.One at the next GamerServicesComponent.Update.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            signInRequested = true;
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            keyboard = new GuideAsyncResult(callback, state);
            return keyboard;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideAsyncResult)result).Result;
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(text);
            foreach (string button in buttons)
                Console.WriteLine("[" + button + "]");

            GuideAsyncResult result = new GuideAsyncResult(callback, state);
            result.Complete((int?)focusButton);
            pending.Add(result);
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideAsyncResult)result).Result;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowStorageDeviceSelector(callback, state);
        }

        /// <summary>
        /// Completes at once with the one storage device; the callback still runs later.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            GuideAsyncResult result = new GuideAsyncResult(callback, state);
            result.Complete(StorageDevice.TheDevice);
            if (callback != null)
                pending.Add(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideAsyncResult)result).Result;
        }

        /// <summary>
        /// Called by GamerServicesComponent.Update: signs in, completes the keyboard once a line
        /// is queued and runs the callbacks of completed requests.
        /// </summary>
        internal static void Pump()
        {
            if (signInRequested)
            {
                signInRequested = false;
                SignedInGamer.SignInLocalProfile();
            }

            string line;
            if (keyboard != null && InputQueue.TryTakeLine(out line))
            {
                keyboard.Complete(line);
                pending.Add(keyboard);
                keyboard = null;
            }

            // Callbacks may open new dialogs, so they run from a copy of the list.
            GuideAsyncResult[] ready = pending.ToArray();
            pending.Clear();
            foreach (GuideAsyncResult result in ready)
            {
                if (result.Callback != null)
                    result.Callback(result);
            }
        }
    }
}
