// Stand-in for the XNA Framework 3.1: the VertexElementFormat enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Data format of a vertex element.
    /// </summary>
    public enum VertexElementFormat
    {
        Single,
        Vector2,
        Vector3,
        Vector4,
        Color
    }
}
