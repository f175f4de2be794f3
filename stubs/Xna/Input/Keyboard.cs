// Stand-in for the XNA Framework 3.1: reads the keyboard from the input queue.
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Keyboard access. Every player index reads the same keys, those of the current input line.
    /// </summary>
    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState(InputQueue.HeldKeys);
        }

        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return new KeyboardState(InputQueue.HeldKeys);
        }
    }
}
