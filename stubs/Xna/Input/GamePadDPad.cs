// Stand-in for the XNA Framework 3.1: the directional pad.
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Pressed state of the four directional pad buttons.
    /// </summary>
    public struct GamePadDPad
    {
        private ButtonState up;
        private ButtonState down;
        private ButtonState left;
        private ButtonState right;

        public GamePadDPad(ButtonState upValue, ButtonState downValue, ButtonState leftValue, ButtonState rightValue)
        {
            up = upValue;
            down = downValue;
            left = leftValue;
            right = rightValue;
        }

        public ButtonState Up { get { return up; } }
        public ButtonState Down { get { return down; } }
        public ButtonState Left { get { return left; } }
        public ButtonState Right { get { return right; } }
    }
}
