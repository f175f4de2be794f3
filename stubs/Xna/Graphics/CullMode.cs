// Stand-in for the XNA Framework 3.1: the CullMode enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Which triangle winding is culled.
    /// </summary>
    public enum CullMode
    {
        None = 1,
        CullClockwiseFace,
        CullCounterClockwiseFace
    }
}
