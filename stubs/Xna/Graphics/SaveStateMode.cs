// Stand-in for the XNA Framework 3.1: the SaveStateMode enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Whether SpriteBatch restores the device state on End.
    /// </summary>
    public enum SaveStateMode
    {
        None,
        SaveState
    }
}
