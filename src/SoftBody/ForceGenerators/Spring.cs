using Microsoft.Xna.Framework;

using Megalopolis.SoftBody.SimObjects;

namespace Megalopolis.SoftBody.ForceGenerators
{
    /// <summary>
    /// A damped spring between two SimObjects. Its rest length is their distance when it is made.
    /// </summary>
    public sealed class Spring : ForceGenerator
    {
        #region Fields

        private float stiffness;
        private float damping;
        private float restLength;

        private SimObject simObjectA;
        private SimObject simObjectB;

        #endregion

        #region Properties

        public SimObject SimObjectA
        {
            get { return simObjectA; }
        }

        public SimObject SimObjectB
        {
            get { return simObjectB; }
        }

        #endregion

        #region Constructors

        public Spring(float stiffness, float damping, SimObject simObjectA, SimObject simObjectB)
        {
            this.stiffness = stiffness;
            this.damping = damping;
            this.simObjectA = simObjectA;
            this.simObjectB = simObjectB;
            this.restLength = (simObjectB.CurrPosition - simObjectA.CurrPosition).Length();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the spring force to simObject, which must be one of the two ends. The other end
        /// gets the opposite force only when it is passed in itself.
        /// </summary>
        public void ApplyForce(SimObject simObject)
        {
            SimObject other = (simObject == simObjectA) ? simObjectB : simObjectA;

            Vector3 direction = other.CurrPosition - simObject.CurrPosition;
            float length = direction.Length();

            direction /= length;

            // Hooke's law: a stretched spring pulls the ends together, a compressed one pushes
            // them apart.
            float force = stiffness * (length - restLength);

            // There is no velocity, so the damping works on how far the ends moved apart during
            // the last step.
            Vector3 relativeMove = (other.CurrPosition - other.PrevPosition) -
                                   (simObject.CurrPosition - simObject.PrevPosition);
            force += damping * Vector3.Dot(relativeMove, direction);

            simObject.ResultantForce += force * direction;
        }

        #endregion
    }
}
