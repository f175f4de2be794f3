// Stand-in for the XNA Framework 3.1: the PrimitiveType enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Kind of primitives drawn from vertex data.
    /// </summary>
    public enum PrimitiveType
    {
        PointList = 1,
        LineList,
        LineStrip,
        TriangleList,
        TriangleStrip,
        TriangleFan
    }
}
