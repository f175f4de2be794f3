// Stand-in for the XNA Framework 3.1: the IndexElementSize enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Size of one index in an index buffer.
    /// </summary>
    public enum IndexElementSize
    {
        SixteenBits,
        ThirtyTwoBits
    }
}
