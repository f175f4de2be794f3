using Microsoft.Xna.Framework;

using Megalopolis.Primitives;
using Megalopolis.SoftBody.SimObjects;
using Megalopolis.SoftBody.ForceGenerators;

namespace Megalopolis.SoftBody.Simulations
{
    /// <summary>
    /// A cloth made of the vertices of a TexturedPlane, held together by structural, shear and
    /// bend springs.
    /// </summary>
    public class ClothSim : SoftBodySim
    {
        private TexturedPlane plane;

        /// <summary>
        /// The plane must be initialized, so that its vertices exist. Vertex (x, y) of the grid is
        /// SimVertices[x + y * (LengthSegments + 1)], the same numbering as the plane's.
        /// </summary>
        public ClothSim(TexturedPlane plane, float clothMass,
                        float structStiffness, float structDamping,
                        float shearStiffness, float shearDamping,
                        float bendStiffness, float bendDamping)
        {
            this.plane = plane;

            int columns = plane.LengthSegments + 1;
            int rows = plane.WidthSegments + 1;

            // the mass is shared out evenly over all vertices
            float vertexMass = clothMass / (columns * rows);

            simVertices = new SimVertex[columns * rows];

            for (int i = 0; i < simVertices.Length; i++)
            {
                simVertices[i] = new SimVertex(vertexMass, SimObjectType.ACTIVE, i, plane);
                AddSimObject(simVertices[i]);
            }

            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    // structural springs to the right and down
                    if (x + 1 < columns)
                        AddSpring(new Spring(structStiffness, structDamping, Vertex(x, y), Vertex(x + 1, y)));
                    if (y + 1 < rows)
                        AddSpring(new Spring(structStiffness, structDamping, Vertex(x, y), Vertex(x, y + 1)));

                    // shear springs across both diagonals of the cell
                    if (x + 1 < columns && y + 1 < rows)
                    {
                        AddSpring(new Spring(shearStiffness, shearDamping, Vertex(x, y), Vertex(x + 1, y + 1)));
                        AddSpring(new Spring(shearStiffness, shearDamping, Vertex(x + 1, y), Vertex(x, y + 1)));
                    }

                    // bend springs skip one vertex
                    if (x + 2 < columns)
                        AddSpring(new Spring(bendStiffness, bendDamping, Vertex(x, y), Vertex(x + 2, y)));
                    if (y + 2 < rows)
                        AddSpring(new Spring(bendStiffness, bendDamping, Vertex(x, y), Vertex(x, y + 2)));
                }
            }
        }

        private SimVertex Vertex(int x, int y)
        {
            return simVertices[x + y * (plane.LengthSegments + 1)];
        }

        /// <summary>
        /// Steps the cloth, then the plane takes the new vertex positions and normals.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            plane.UpdateVertices();
        }
    }
}
