// Stand-in for the XNA Framework 3.1: an index buffer that keeps its data.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Index data of a fixed size in bytes; SetData/GetData round-trip it.
    /// </summary>
    public class IndexBuffer : GraphicsResource
    {
        private byte[] data;

        /// <summary>
        /// Creates a buffer of the given size in bytes.
        /// </summary>
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
        {
            this.data = new byte[sizeInBytes];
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
            Span<byte> source = MemoryMarshal.AsBytes(new Span<T>(data));
            int count = Math.Min(source.Length, this.data.Length);
            source.Slice(0, count).CopyTo(new Span<byte>(this.data, 0, count));
        }

        /// <summary>
        /// Copies the buffer into the array, from its start.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            Span<byte> target = MemoryMarshal.AsBytes(new Span<T>(data));
            int count = Math.Min(target.Length, this.data.Length);
            new Span<byte>(this.data, 0, count).CopyTo(target);
        }
    }
}
