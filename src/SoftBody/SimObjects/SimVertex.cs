using Microsoft.Xna.Framework;

using Megalopolis.Primitives;

namespace Megalopolis.SoftBody.SimObjects
{
    /// <summary>
    /// Stands for one vertex of a TexturedPlane.
    /// </summary>
    public sealed class SimVertex : SimObject
    {
        private int vertexId;
        private TexturedPlane plane;

        public SimVertex(float mass, SimObjectType simObjectType, int vertexId, TexturedPlane plane)
            : base(mass, simObjectType)
        {
            this.vertexId = vertexId;
            this.plane = plane;

            // Both positions start at the vertex, so the first step sees no displacement.
            this.currPosition = plane.Vertices[vertexId].Position;
            this.prevPosition = currPosition;
        }

        /// <summary>
        /// Writes the position back into the plane's vertex; its normal is left to the plane.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            plane.Vertices[vertexId].Position = currPosition;
        }
    }
}
