// Stand-in for the XNA Framework 3.1: a vertex buffer that keeps its data.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Vertex data of a fixed size in bytes; SetData/GetData round-trip it.
    /// </summary>
    public class VertexBuffer : GraphicsResource
    {
        private byte[] data;

        /// <summary>
        /// Creates a buffer of the given size in bytes.
        /// </summary>
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
            this.data = new byte[sizeInBytes];
        }

        /// <summary>
        /// The bytes of the buffer.
        /// </summary>
        internal byte[] Bytes
        {
            get { return data; }
        }

        /// <summary>
        /// Size of the buffer in bytes.
        /// </summary>
        public int SizeInBytes
        {
            get { return data.Length; }
        }

        /// <summary>
        /// Copies the array into the buffer, from its start.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
            CopyIn(data, this.data);
        }

        /// <summary>
        /// Copies the buffer into the array, from its start.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            CopyOut(this.data, data);
        }
    }
}
