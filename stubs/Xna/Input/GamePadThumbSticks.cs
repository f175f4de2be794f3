// Stand-in for the XNA Framework 3.1: the two thumbsticks.
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Thumbstick positions, each axis from -1 to 1; Y is positive up.
    /// </summary>
    public struct GamePadThumbSticks
    {
        private Vector2 left;
        private Vector2 right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = leftThumbstick;
            right = rightThumbstick;
        }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }
}
