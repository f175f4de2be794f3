// Stand-in for the XNA Framework 3.1: a vertex buffer written often, in pieces.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A vertex buffer whose ranges can be written one at a time.
    /// </summary>
    public class DynamicVertexBuffer : VertexBuffer
    {
        /// <summary>
        /// Creates a buffer of the given size in bytes.
        /// </summary>
        public DynamicVertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
            : base(graphicsDevice, sizeInBytes, usage)
        {
        }

        /// <summary>
        /// Writes elementCount elements of data, from startIndex on, to the buffer at offsetInBytes,
        /// one element every vertexStride bytes.
        /// </summary>
        public void SetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride, SetDataOptions options) where T : struct
        {
            int elementSize = Unsafe.SizeOf<T>();
            Span<byte> source = MemoryMarshal.AsBytes(new Span<T>(data, startIndex, elementCount));
            for (int i = 0; i < elementCount; i++)
            {
                int target = offsetInBytes + i * vertexStride;
                int count = Math.Min(elementSize, Bytes.Length - target);
                if (count <= 0)
                {
                    break;
                }
                source.Slice(i * elementSize, count).CopyTo(new Span<byte>(Bytes, target, count));
            }
        }
    }
}
