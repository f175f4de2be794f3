// Stand-in for the XNA Framework 3.1: one reading of a gamepad.
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// State of a pad, built from the buttons held by the input queue. Stick directions push the
    /// stick fully and trigger names pull the trigger fully.
    /// </summary>
    public struct GamePadState
    {
        private bool isConnected;
        private Buttons held;
        private Vector2[] sticks;

        internal GamePadState(bool isConnected, Buttons held, Vector2[] sticks)
        {
            this.isConnected = isConnected;
            this.held = held;
            this.sticks = sticks;
        }

        public bool IsConnected
        {
            get { return isConnected; }
        }

        public GamePadButtons Buttons
        {
            get { return new GamePadButtons(held); }
        }

        public GamePadDPad DPad
        {
            get
            {
                return new GamePadDPad(State(Input.Buttons.DPadUp), State(Input.Buttons.DPadDown),
                    State(Input.Buttons.DPadLeft), State(Input.Buttons.DPadRight));
            }
        }

        public GamePadThumbSticks ThumbSticks
        {
            get
            {
                // A stick pushed part way adds to the direction names.
                Vector2 left = sticks == null ? Vector2.Zero : sticks[0];
                Vector2 right = sticks == null ? Vector2.Zero : sticks[1];
                return new GamePadThumbSticks(
                    new Vector2(left.X + Axis(Input.Buttons.LeftThumbstickRight, Input.Buttons.LeftThumbstickLeft),
                        left.Y + Axis(Input.Buttons.LeftThumbstickUp, Input.Buttons.LeftThumbstickDown)),
                    new Vector2(right.X + Axis(Input.Buttons.RightThumbstickRight, Input.Buttons.RightThumbstickLeft),
                        right.Y + Axis(Input.Buttons.RightThumbstickUp, Input.Buttons.RightThumbstickDown)));
            }
        }

        public GamePadTriggers Triggers
        {
            get
            {
                return new GamePadTriggers((held & Input.Buttons.LeftTrigger) != 0 ? 1.0f : 0.0f,
                    (held & Input.Buttons.RightTrigger) != 0 ? 1.0f : 0.0f);
            }
        }

        public bool IsButtonDown(Buttons button)
        {
            return (held & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return (held & button) != button;
        }

        private ButtonState State(Buttons button)
        {
            return (held & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        // One axis of a stick: +1 for the positive direction, -1 for the negative one.
        private float Axis(Buttons positive, Buttons negative)
        {
            float value = 0.0f;
            if ((held & positive) != 0)
                value += 1.0f;
            if ((held & negative) != 0)
                value -= 1.0f;
            return value;
        }
    }
}
