/*
 * Builds a square terrain mesh centred on the origin, with (dimension+1)² vertices and two
 * triangles per cell, optionally displaced by a float height texture, and uploads it to GPU
 * buffers for indexed drawing. LoadGraphicsContent drives the whole path: GenerateStructures fills
 * the vertex and index arrays, then the arrays are copied into new vertex and index buffers. When
 * a height texture has been stored, GenerateStructures also applies heights, per-face normals and
 * then smoothing. Draw uses those buffers and the declaration made at load, so Dimension and
 * CellSize changes only take effect after another load.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Megalopolis
{
    public class Grid
    {
        /// <summary>
        /// Used only to look up the IGraphicsDeviceService from its service container, both at load
        /// time and in Draw.
        /// </summary>
        Game game;
        /// <summary>
        /// Set by the ref overload of LoadGraphicsContent; while it is null, GenerateStructures
        /// leaves the grid flat with every normal pointing up.
        /// </summary>
        Texture2D heightTexture;
        
        GraphicsDevice device;

        VertexBuffer vb;
        IndexBuffer ib;
        
        VertexDeclaration vertexDecl;

        /// <summary>
        /// Both arrays are replaced in GenerateStructures with sizes derived from dimension before
        /// any buffer is filled from them.
        /// </summary>
        VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[4];
        int[] indices = new int[6];

        float cellSize = 4;
        /// <summary>
        /// Number of cells per side, so each side has dimension+1 vertices. With the defaults 128
        /// and 4 the grid spans 512 units, from -256 to 256 on X and Z.
        /// </summary>
        short dimension = 128;


        public Grid(Game game)
        {
            this.game = game;
        }

        public float CellSize
        {
            get { return cellSize; }
            set { cellSize = value; }
        }

        public short Dimension
        {
            get { return dimension; }
            set { dimension = value; }
        }

        public void LoadData()
        {
        }

        public void GenerateStructures(Texture2D displacementTexture)
        {
            // Vertices are stored x-major: vertex (x, y) lives at x*(dimension+1)+y, a layout the
            // height, normal and smoothing steps all index by.
            vertices = new VertexPositionNormalTexture[(dimension + 1) * (dimension + 1)];
            indices = new int[(dimension * dimension) * 6];

            // Generate vertices
            for (int x = 0; x < (dimension + 1); x++)
            {
                for (int y = 0; y < (dimension + 1); y++)
                {
                    VertexPositionNormalTexture vertexElement = new VertexPositionNormalTexture();
                    // Subtracting dimension/2 centres the grid on the origin, while texture
                    // coordinates run from 0 to 1 across it.
                    vertexElement.Position = new Vector3((x - dimension / 2.0f) * cellSize, 0,
                                                         (y - dimension / 2.0f) * cellSize);

                    vertexElement.Normal = Vector3.Up;

                    vertexElement.TextureCoordinate = new Vector2((float)x / (float)dimension,
                                                                  (float)y / (float)dimension);

                    vertices[x * (dimension + 1) + y] = vertexElement;
                }
            }

            // Generate indices
            for (int x = 0; x < dimension; x++)
            {
                for (int y = 0; y < dimension; y++)
                {
                    // Each cell (x, y) owns six index slots starting at 6*(x*dimension+y) and is
                    // split along the diagonal from (x,y) to (x+1,y+1). For dimension 128, cell
                    // (0,0) gives triangles 0,1,130 and 0,130,129.
                    indices[(6 * (x * dimension + y))] = x * (dimension + 1) + y;
                    indices[(6 * (x * dimension + y)) + 1] = x * (dimension + 1) + (y + 1);
                    indices[(6 * (x * dimension + y)) + 2] = (x + 1) * (dimension + 1) + (y + 1);

                    indices[(6 * (x * dimension + y)) + 3] = x * (dimension + 1) + y;
                    indices[(6 * (x * dimension + y)) + 4] = (x + 1) * (dimension + 1) + (y + 1);
                    indices[(6 * (x * dimension + y)) + 5] = (x + 1) * (dimension + 1) + y;
                }
            }

            // Have height texture
            if (heightTexture != null)
            {
                // Generate the heights for each vertex
                GenerateVertexHeights(displacementTexture);

                // Generate the normals for each vertex
                GenerateNormals();

                // Generate smooth normals
                GenerateSmoothNormals();
            }

            // Statistics counters shared through ModelSettings, raised once per build.
            ModelSettings.counterModel++;
            ModelSettings.counterPart++;
            ModelSettings.counterModelsScene++;
        }


        public void Draw()
        {
            // The device is looked up again on each draw instead of reusing the one stored at
            // load.
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            device = graphicsDeviceService.GraphicsDevice;
            
            device.VertexDeclaration = vertexDecl;
            device.Vertices[0].SetSource(vb, 0, VertexPositionNormalTexture.SizeInBytes);
            device.Indices = ib;
            // Draws 2*dimension² triangles over (dimension+1)² vertices; for 128 that is 32768
            // triangles and 16641 vertices. Because dimension is read live here, it has to match
            // the size the buffers were built with.
            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, ((dimension + 1) * (dimension + 1)), 0, 2 * (dimension * dimension));

            ModelSettings.counterFacesGrid += (2 * (dimension * dimension));
        }        

        public void GenerateVertexHeights(Texture2D displacementTexture)
        {
            // Create a new array to retrieve the colors
            float[] heightValues = new float[dimension * dimension];

            // Get the color data from the texture/height texture
            displacementTexture.GetData<float>(heightValues);

            // Modify all vertices with the correct height level, based on the data
            // obtained from the height texture. The last row and column of vertices lie one
            // past the texels and take the height of the last texel.
            for (int x = 0; x <= displacementTexture.Height; x++)
            {
                for (int y = 0; y <= displacementTexture.Width; y++)
                {
                    // Vertex indexing assumes the texture width equals dimension, and the height
                    // array holds dimension² values, so the texture is expected to be dimension by
                    // dimension. The lookup treats y as the texel row and x as the column,
                    // clamping the extra edge row and column, and scales by
                    // ModelSettings.maxHeightLevel.
                    vertices[x * (displacementTexture.Width + 1) + y].Position.Y =
                                                heightValues[((Math.Min(y, displacementTexture.Width - 1) * displacementTexture.Height) + Math.Min(x, displacementTexture.Height - 1))] *
                                                ModelSettings.maxHeightLevel;
                }
            }
        }

        private void GenerateNormals()
        {
            Vector3 v1 = Vector3.Zero;
            Vector3 v2 = Vector3.Zero;
            Vector3 normal = Vector3.Zero;

            // Each triangle's face normal is written to all three of its vertices, overwriting
            // earlier values, so a vertex keeps the normal of the last triangle in index order
            // that uses it.
            for (int i = 0; i < indices.Length / 3; i++)
            {
                v1 = vertices[indices[i * 3]].Position - vertices[indices[i * 3 + 1]].Position;
                v2 = vertices[indices[i * 3 + 1]].Position - vertices[indices[i * 3 + 2]].Position;

                // With the winding from GenerateStructures, a flat cell gives v1 = (0,0,-cellSize)
                // and v2 = (-cellSize,0,0), whose cross product points along +Y.
                normal = Vector3.Cross(v1, v2);
                normal.Normalize();
                
                vertices[indices[i * 3]].Normal = normal;
                vertices[indices[i * 3 + 1]].Normal = normal;
                vertices[indices[i * 3 + 2]].Normal = normal;
            }
        }

        private void GenerateSmoothNormals()
        {
            // Generate the smooth normals by averaging the normals surrounding a vertex
            for (int x = 1; x < dimension; x++)
            {
                // Each pass handles two vertices: the first is averaged with two neighbours in row
                // x-1, the second with the vertex just before it in row x and one in row x-1.
                // Updates happen in place, so already averaged neighbours feed later ones, and the
                // result divided by 3 is not renormalized.
                for (int y = 1; y < dimension; y++)
                {
                    vertices[x * (dimension + 1) + y].Normal = (vertices[(x - 1) * (dimension + 1) + (y - 1)].Normal +
                        vertices[(x - 1) * (dimension + 1) + y].Normal +
                        vertices[x * (dimension + 1) + y].Normal) / 3;
                    // Because of this extra step, with dimension 128 the passes start at y = 1, 3,
                    // ..., 127 and write columns 1 to 128, while rows 0 and dimension keep the
                    // normals GenerateNormals gave them.
                    y++;

                    vertices[x * (dimension + 1) + y].Normal = (vertices[(x - 1) * (dimension + 1) + (y - 1)].Normal +
                        vertices[x * (dimension + 1) + (y - 1)].Normal +
                        vertices[x * (dimension + 1) + y].Normal) / 3;
                }
            }
        }

        public void LoadGraphicsContent(ref Texture2D heightTexture)
        {
            // The texture is kept so the parameterless overload can rebuild with it later.
            this.heightTexture = heightTexture;
            LoadGraphicsContent();
        }

        public void LoadGraphicsContent()
        {
            // The arrays must be generated first because the buffers below are sized from
            // dimension and filled from them.
            GenerateStructures(heightTexture);

            // Get graphics device
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            device = graphicsDeviceService.GraphicsDevice;

            // Create buffers
            vb = new VertexBuffer(device, (dimension + 1) * (dimension + 1) * VertexPositionNormalTexture.SizeInBytes, BufferUsage.None);
            // Uses 32-bit elements to match the int index array, four bytes per index.
            ib = new IndexBuffer(device, 6 * dimension * dimension * sizeof(int), BufferUsage.None, IndexElementSize.ThirtyTwoBits);

            // Set data
            vb.SetData(vertices);
            ib.SetData(indices);

            // Draw needs this declaration together with vb and ib.
            vertexDecl = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);
        } 
    }
}
