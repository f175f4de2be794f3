using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Megalopolis.SoftBody.SimObjects;
using Megalopolis.SoftBody.Integrators;
using Megalopolis.SoftBody.Constraints;
using Megalopolis.SoftBody.ForceGenerators;

namespace Megalopolis.SoftBody.Simulations
{
    /// <summary>
    /// Steps a set of SimObjects joined by springs: forces, integration, constraints, then the
    /// objects hand their positions on.
    /// </summary>
    public class Simulation
    {
        #region Fields

        protected List<SimObject> simObjects;
        protected List<Spring> springs;
        protected List<ForceGenerator> globalForceGenerators;
        protected List<Constraint> constraints;

        protected int constraintIterations;
        protected Integrator integrator;

        #endregion

        #region Properties

        /// <summary>
        /// The constraints are satisfied in list order, after the integration of each step.
        /// </summary>
        public List<Constraint> Constraints
        {
            get { return constraints; }
        }

        /// <summary>
        /// How many times per step all constraints are satisfied.
        /// </summary>
        public int ConstraintIterations
        {
            get { return constraintIterations; }
            set { constraintIterations = value; }
        }

        /// <summary>
        /// Must be set before the first Update; one integrator may serve several simulations.
        /// </summary>
        public Integrator Integrator
        {
            get { return integrator; }
            set { integrator = value; }
        }

        #endregion

        #region Constructors

        public Simulation()
        {
            simObjects = new List<SimObject>();
            springs = new List<Spring>();
            globalForceGenerators = new List<ForceGenerator>();
            constraints = new List<Constraint>();
            constraintIterations = 1;
        }

        #endregion

        #region Methods

        public void AddSimObject(SimObject simObject)
        {
            simObjects.Add(simObject);
        }

        public void AddSpring(Spring spring)
        {
            springs.Add(spring);
        }

        /// <summary>
        /// A global force generator acts on every active object, such as gravity.
        /// </summary>
        public void AddGlobalForceGenerator(ForceGenerator forceGenerator)
        {
            globalForceGenerators.Add(forceGenerator);
        }

        public virtual void Update(GameTime gameTime)
        {
            // springs pull on their active ends
            foreach (Spring spring in springs)
            {
                if (spring.SimObjectA.SimObjectType == SimObjectType.ACTIVE)
                    spring.ApplyForce(spring.SimObjectA);

                if (spring.SimObjectB.SimObjectType == SimObjectType.ACTIVE)
                    spring.ApplyForce(spring.SimObjectB);
            }

            // global forces and integration of the active objects
            foreach (SimObject simObject in simObjects)
            {
                if (simObject.SimObjectType == SimObjectType.ACTIVE)
                {
                    foreach (ForceGenerator forceGenerator in globalForceGenerators)
                    {
                        forceGenerator.ApplyForce(simObject);
                    }

                    integrator.Integrate(simObject.ResultantForce / simObject.Mass, simObject);
                }
            }

            // Each pass puts the objects back where the constraints want them.
            for (int i = 0; i < constraintIterations; i++)
            {
                foreach (Constraint constraint in constraints)
                {
                    constraint.SatisfyConstraint();
                }
            }

            // hand the positions on and start the next step without forces
            foreach (SimObject simObject in simObjects)
            {
                simObject.Update(gameTime);
                simObject.ResultantForce = Vector3.Zero;
            }
        }

        #endregion
    }
}
