// Stand-in for the XNA Framework 3.1: reads the pads. Only PlayerIndex.One is connected.
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Gamepad access. PlayerIndex.One holds the buttons of the current input line; the other
    /// pads are disconnected. Vibration is silent.
    /// </summary>
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex == PlayerIndex.One)
                return new GamePadState(true, InputQueue.HeldButtons, InputQueue.HeldSticks);
            return new GamePadState();
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return true;
        }
    }
}
