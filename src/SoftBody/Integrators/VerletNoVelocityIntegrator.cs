/*
 * Advances a SimObject one fixed step with position Verlet that keeps no velocity. The motion
 * carried over is the gap between CurrPosition and PrevPosition, damped by drag, plus acceleration
 * times fixedTimeStep squared.
 */
using Microsoft.Xna.Framework;
using Megalopolis.SoftBody.SimObjects;
using System;

namespace Megalopolis.SoftBody.Integrators
{
    public sealed class VerletNoVelocityIntegrator : Integrator
    {
        private float drag;
        Vector3 newPosition;

        /// <summary>
        /// Gets/sets the drag used. Value must range from 0 to 1.
        /// </summary>
        public float Drag
        {
            get { return this.drag; }
            set
            {
                // Only this setter enforces the 0 to 1 range; the constructor stores its argument
                // unchecked.
                if (value < 0 || value > 1)
                {
                    throw new ArgumentException("Air resistance must be between 0 and 1");
                }
                this.drag = value;
            }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="drag"></param>
        public VerletNoVelocityIntegrator(float drag)
        {
            this.drag = drag;
        }
        /// <summary>
        /// Verlet integrator without velocity.
        /// </summary>
        public override
        void Integrate(Vector3 acceleration, SimObject simObject)
        {
            // Verlet middle
            this.newPosition = (2.0f - this.drag) * simObject.CurrPosition -
                          (1.0f - this.drag) * simObject.PrevPosition +
                          acceleration * this.fixedTimeStep * this.fixedTimeStep;

            // PrevPosition must take the old CurrPosition before it is overwritten. With drag 0.1,
            // Curr 10, Prev 9 and no acceleration: 1.9 * 10 - 0.9 * 9 = 10.9, so 90% of the last
            // step of 1 carries over. Drag 0 keeps all of that step and drag 1 none.
            simObject.PrevPosition = simObject.CurrPosition;
            simObject.CurrPosition = this.newPosition;
        }
    }
}
