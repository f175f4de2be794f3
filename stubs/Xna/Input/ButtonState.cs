// Stand-in for the XNA Framework 3.1: pressed or released.
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// State of one gamepad button.
    /// </summary>
    public enum ButtonState
    {
        Released = 0,
        Pressed = 1
    }
}
