// Stand-in for the XNA Framework 3.1: the VertexElementUsage enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Meaning of a vertex element.
    /// </summary>
    public enum VertexElementUsage
    {
        Position = 0,
        Normal = 3,
        TextureCoordinate = 5,
        Color = 10
    }
}
