// Stand-in for the XNA Framework 3.1: the two triggers.
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Trigger positions from 0 (released) to 1 (pulled fully).
    /// </summary>
    public struct GamePadTriggers
    {
        private float left;
        private float right;

        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = leftTrigger;
            right = rightTrigger;
        }

        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }
}
