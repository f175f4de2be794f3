// Stand-in for the XNA Framework 3.1: the VertexElementMethod enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Tessellation method of a vertex element.
    /// </summary>
    public enum VertexElementMethod
    {
        Default
    }
}
