// Stand-in for the XNA Framework 3.1: the vertex streams of the graphics device.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The vertex streams of a graphics device, by index.
    /// </summary>
    public class VertexStreamCollection
    {
        private VertexStream[] streams;

        internal VertexStreamCollection()
        {
            streams = new VertexStream[16];
            for (int i = 0; i < streams.Length; i++)
            {
                streams[i] = new VertexStream();
            }
        }

        /// <summary>
        /// The stream with the given index.
        /// </summary>
        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }
}
