// Stand-in for the XNA Framework 3.1: one vertex stream of the graphics device.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// One vertex stream of the device; nothing is drawn from it.
    /// </summary>
    public class VertexStream
    {
        internal VertexStream()
        {
        }

        /// <summary>
        /// Binds a vertex buffer (null unbinds).
        /// </summary>
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
        }
    }
}
