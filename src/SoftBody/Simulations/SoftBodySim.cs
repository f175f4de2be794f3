/*
 * A simulation whose soft body is held as an array of simulation vertices, readable and
 * replaceable.
 */
using Megalopolis.SoftBody.SimObjects;

namespace Megalopolis.SoftBody.Simulations {
    public class SoftBodySim : Simulation {
        protected SimVertex[] simVertices;
        public SimVertex[] SimVertices {
            get { return simVertices; }
            set { simVertices = value; }
        }
    }
}
