using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Megalopolis.Main;

namespace Megalopolis.Primitives
{
    /// <summary>
    /// A textured, upright plane of length by width units, split into lengthSegments by
    /// widthSegments cells. Its top edge lies on y = 0, centered on x, and it hangs down to
    /// y = -width, facing the positive z axis.
    /// </summary>
    public class TexturedPlane
    {
        #region Fields

        GraphicsDevice device;
        CameraComponent camera;

        int length;
        int width;
        int lengthSegments;
        int widthSegments;

        string textureAsset;
        Texture2D texture;
        BasicEffect effect;

        VertexPositionNormalTexture[] vertices;
        short[] indices;

        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        VertexDeclaration vertexDeclaration;

        #endregion

        #region Properties

        /// <summary>
        /// Vertex (x, y) is at index x + y * (LengthSegments + 1); x runs along the length from
        /// left to right, y along the width from top to bottom.
        /// </summary>
        public VertexPositionNormalTexture[] Vertices
        {
            get { return vertices; }
        }

        public int LengthSegments
        {
            get { return lengthSegments; }
        }

        public int WidthSegments
        {
            get { return widthSegments; }
        }

        #endregion

        #region Constructors

        public TexturedPlane(GraphicsDevice device, int length, int width,
                             int lengthSegments, int widthSegments,
                             string textureAsset, CameraComponent camera)
        {
            this.device = device;
            this.length = length;
            this.width = width;
            this.lengthSegments = lengthSegments;
            this.widthSegments = widthSegments;
            this.textureAsset = textureAsset;
            this.camera = camera;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the vertex grid, its triangles and the buffers.
        /// </summary>
        public void Initialize()
        {
            int columns = lengthSegments + 1;
            int rows = widthSegments + 1;

            vertices = new VertexPositionNormalTexture[columns * rows];

            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    VertexPositionNormalTexture vertex = new VertexPositionNormalTexture();

                    vertex.Position = new Vector3(-length / 2.0f + x * (float)length / lengthSegments,
                                                  -y * (float)width / widthSegments,
                                                  0.0f);
                    vertex.Normal = Vector3.UnitZ;
                    vertex.TextureCoordinate = new Vector2((float)x / lengthSegments,
                                                           (float)y / widthSegments);

                    vertices[x + y * columns] = vertex;
                }
            }

            // two clockwise triangles per cell, seen from the front
            indices = new short[lengthSegments * widthSegments * 6];

            int i = 0;
            for (int y = 0; y < widthSegments; y++)
            {
                for (int x = 0; x < lengthSegments; x++)
                {
                    short topLeft = (short)(x + y * columns);
                    short topRight = (short)(topLeft + 1);
                    short bottomLeft = (short)(topLeft + columns);
                    short bottomRight = (short)(bottomLeft + 1);

                    indices[i++] = topLeft;
                    indices[i++] = topRight;
                    indices[i++] = bottomLeft;

                    indices[i++] = topRight;
                    indices[i++] = bottomRight;
                    indices[i++] = bottomLeft;
                }
            }

            vertexBuffer = new VertexBuffer(device, vertices.Length * VertexPositionNormalTexture.SizeInBytes, BufferUsage.WriteOnly);
            indexBuffer = new IndexBuffer(device, indices.Length * sizeof(short), BufferUsage.WriteOnly, IndexElementSize.SixteenBits);

            vertexBuffer.SetData(vertices);
            indexBuffer.SetData(indices);

            vertexDeclaration = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);
        }

        /// <summary>
        /// Loads the texture and sets up a lit, textured BasicEffect.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>(textureAsset);

            effect = new BasicEffect(device, null);
            effect.EnableDefaultLighting();
            effect.TextureEnabled = true;
            effect.Texture = texture;
        }

        /// <summary>
        /// Recomputes the normals from the moved vertices and copies them to the vertex buffer.
        /// </summary>
        public void UpdateVertices()
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].Normal = Vector3.Zero;
            }

            // every triangle adds its face normal to its three corners
            for (int i = 0; i < indices.Length; i += 3)
            {
                Vector3 v0 = vertices[indices[i]].Position;
                Vector3 v1 = vertices[indices[i + 1]].Position;
                Vector3 v2 = vertices[indices[i + 2]].Position;

                Vector3 normal = Vector3.Cross(v2 - v0, v1 - v0);

                vertices[indices[i]].Normal += normal;
                vertices[indices[i + 1]].Normal += normal;
                vertices[indices[i + 2]].Normal += normal;
            }

            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].Normal.Normalize();
            }

            vertexBuffer.SetData(vertices);
        }

        public void Draw(GameTime gameTime)
        {
            effect.World = Matrix.Identity;
            effect.View = camera.View;
            effect.Projection = camera.Projection;

            device.VertexDeclaration = vertexDeclaration;
            device.Vertices[0].SetSource(vertexBuffer, 0, VertexPositionNormalTexture.SizeInBytes);
            device.Indices = indexBuffer;

            effect.Begin();
            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                effect.CurrentTechnique.Passes[i].Begin();

                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length,
                                             0, indices.Length / 3);

                effect.CurrentTechnique.Passes[i].End();
            }
            effect.End();

            // A buffer may not be written while it is set on the device, and UpdateVertices
            // writes it every step.
            device.Vertices[0].SetSource(null, 0, 0);
        }

        #endregion
    }
}
