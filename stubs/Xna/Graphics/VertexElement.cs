// Stand-in for the XNA Framework 3.1: one element of a vertex layout.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Describes one value of a vertex: stream, byte offset, format, method, usage and usage index.
    /// </summary>
    public struct VertexElement
    {
        /// <summary>
        /// Creates a vertex element.
        /// </summary>
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }
}
