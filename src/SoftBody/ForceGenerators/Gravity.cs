using Megalopolis.SoftBody.SimObjects;
using Microsoft.Xna.Framework;

namespace Megalopolis.SoftBody.ForceGenerators
{
	/// <summary>
    /// Applies the gravitational force to all objects to which it is applied.
    /// </summary>
    public sealed class Gravity : ForceGenerator
    {

        #region Fields

        /// <summary>
        /// The current gravity acceleration applied to the object.
        /// </summary>
        private Vector3 acceleration;

        #endregion

        #region Properties


        /// <summary>
        /// Holds the Acceleration structure. In normal ageia API code this would be
        /// an accessor method called &quot;SetAcceleration&quot; that would take in a
        /// parameter.  Replaced by C#'s property mechanism.
        /// </summary>
        public Vector3 Acceleration
        {
            // The getter returns a copy of the struct, so changing a component on the returned
            // value does not alter this generator; use the component properties below for that.
            get { return this.acceleration; }
            set { this.acceleration = value; }
        }


        /// <summary>
        /// These setters work because acceleration is a field; each writes one component in place
        /// and leaves the others as they are.
        /// </summary>
        public float AccelerationX
        {
            get { return acceleration.X; }
            set { acceleration.X = value; }
        }

        public float AccelerationY
        {
            get { return acceleration.Y; }
            set { acceleration.Y = value; }
        }

        public float AccelerationZ
        {
            get { return acceleration.Z; }
            set { acceleration.Z = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The default pulls along negative Y at 9.81, so Y is treated as up.
        /// </summary>
        public Gravity()
            : this(new Vector3(0, -9.81f, 0))
        {
        }


        public Gravity( Vector3 acceleration )
        {
            this.acceleration = acceleration;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Applies the gravity force to the input system.
        /// </summary>
        /// <param name="simObject">
        /// The object system to which the gravity force will be applied.
        /// </param>
        public void ApplyForce( SimObject simObject )
        {
                // Scaling by mass gives every object the same acceleration whatever its mass.
                // Adding rather than assigning keeps the forces that other generators have already
                // summed.
                simObject.ResultantForce += simObject.Mass * acceleration;
        }
        #endregion
    }
}
