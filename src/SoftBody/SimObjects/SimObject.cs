using Microsoft.Xna.Framework;

namespace Megalopolis.SoftBody.SimObjects
{
    /// <summary>
    /// A point mass of the simulation. Only the positions are stored; the velocity is implied by
    /// CurrPosition minus PrevPosition.
    /// </summary>
    public abstract class SimObject
    {
        #region Fields

        protected float mass;
        protected SimObjectType simObjectType;

        protected Vector3 currPosition;
        protected Vector3 prevPosition;

        /// <summary>
        /// Sum of the forces of this step. The simulation clears it after every step.
        /// </summary>
        protected Vector3 resultantForce;

        #endregion

        #region Properties

        public float Mass
        {
            get { return mass; }
        }

        /// <summary>
        /// Only ACTIVE objects are moved by forces and by the integrator.
        /// </summary>
        public SimObjectType SimObjectType
        {
            get { return simObjectType; }
        }

        public Vector3 CurrPosition
        {
            get { return currPosition; }
            set { currPosition = value; }
        }

        public Vector3 PrevPosition
        {
            get { return prevPosition; }
            set { prevPosition = value; }
        }

        public Vector3 ResultantForce
        {
            get { return resultantForce; }
            set { resultantForce = value; }
        }

        #endregion

        #region Constructors

        public SimObject(float mass, SimObjectType simObjectType)
        {
            this.mass = mass;
            this.simObjectType = simObjectType;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hands the simulated position on to whatever the object stands for.
        /// </summary>
        public abstract void Update(GameTime gameTime);

        #endregion
    }
}
