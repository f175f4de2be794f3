// Stand-in for the XNA Framework 3.1: the DepthFormat enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Format of a depth stencil buffer.
    /// </summary>
    public enum DepthFormat
    {
        Depth24 = 51
    }
}
