using Microsoft.Xna.Framework;

using Megalopolis.SoftBody.SimObjects;

namespace Megalopolis.SoftBody.Constraints
{
    /// <summary>
    /// Pins a SimObject to a point in space.
    /// </summary>
    public sealed class PointConstraint : Constraint
    {
        private Vector3 point;
        private SimObject simObject;

        /// <summary>
        /// Each setter writes one component of the point in place, so the pin can be moved.
        /// </summary>
        public float PointX
        {
            get { return point.X; }
            set { point.X = value; }
        }

        public float PointY
        {
            get { return point.Y; }
            set { point.Y = value; }
        }

        public float PointZ
        {
            get { return point.Z; }
            set { point.Z = value; }
        }

        public PointConstraint(Vector3 point, SimObject simObject)
        {
            this.point = point;
            this.simObject = simObject;
        }

        /// <summary>
        /// Puts the object at the point; its previous position is kept, so a moving pin gives the
        /// object speed.
        /// </summary>
        public void SatisfyConstraint()
        {
            simObject.CurrPosition = point;
        }
    }
}
