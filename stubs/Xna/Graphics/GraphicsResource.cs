// Stand-in for the XNA Framework 3.1: the base of the graphics objects the game disposes.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Base class of textures, buffers, effects and render targets.
    /// </summary>
    public abstract class GraphicsResource : IDisposable
    {
        /// <summary>
        /// Name given by the game.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Frees the resource; there is nothing to free here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Copies the array into the bytes, from their start, as far as both reach.
        /// </summary>
        internal static void CopyIn<T>(T[] data, byte[] bytes) where T : struct
        {
            Span<byte> source = MemoryMarshal.AsBytes(new Span<T>(data));
            int count = Math.Min(source.Length, bytes.Length);
            source.Slice(0, count).CopyTo(new Span<byte>(bytes, 0, count));
        }

        /// <summary>
        /// Copies the bytes into the array, from their start, as far as both reach.
        /// </summary>
        internal static void CopyOut<T>(byte[] bytes, T[] data) where T : struct
        {
            Span<byte> target = MemoryMarshal.AsBytes(new Span<T>(data));
            int count = Math.Min(target.Length, bytes.Length);
            new Span<byte>(bytes, 0, count).CopyTo(target);
        }
    }
}
