using Microsoft.Xna.Framework;

using Megalopolis.SoftBody.SimObjects;

namespace Megalopolis.SoftBody.Integrators
{
    /// <summary>
    /// Moves a SimObject one step by the acceleration of its forces.
    /// </summary>
    public abstract class Integrator
    {
        /// <summary>
        /// The step is fixed at the game's 1/60 s, whatever time really passed.
        /// </summary>
        protected float fixedTimeStep;

        public Integrator()
        {
            this.fixedTimeStep = 1.0f / 60.0f;
        }

        public abstract void Integrate(Vector3 acceleration, SimObject simObject);
    }
}
