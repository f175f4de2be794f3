// Stand-in for the XNA Framework 3.1: the SetDataOptions enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Whether writing a dynamic buffer may discard or must keep the data being drawn.
    /// </summary>
    public enum SetDataOptions
    {
        None = 0,
        Discard = 1,
        NoOverwrite = 2
    }
}
