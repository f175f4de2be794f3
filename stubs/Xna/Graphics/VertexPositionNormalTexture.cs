// Stand-in for the XNA Framework 3.1: a vertex with position, normal and texture coordinate.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A vertex with position, normal and one texture coordinate (32 bytes).
    /// </summary>
    public struct VertexPositionNormalTexture
    {
        /// <summary>
        /// Position of the vertex.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Normal of the vertex.
        /// </summary>
        public Vector3 Normal;

        /// <summary>
        /// Texture coordinate of the vertex.
        /// </summary>
        public Vector2 TextureCoordinate;

        /// <summary>
        /// The layout of this vertex type.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };

        /// <summary>
        /// Size of one vertex in bytes.
        /// </summary>
        public static int SizeInBytes
        {
            get { return 32; }
        }
    }
}
