using Megalopolis.SoftBody.SimObjects;

namespace Megalopolis.SoftBody.ForceGenerators
{
    /// <summary>
    /// Denotes a force generator that the verlet solver will use to apply forces
    /// upon SimObjects.
    /// 
    /// For integrity, it is necessary that ApplyForce(SimObject obj) only
    /// applies forces to obj.position_current.  Writing directly to
    /// simObject.position (such as with Collision Constraints, where impulses are applied and force is thus affected) may cause instability and simulation blow-up!
    /// </summary>
    public interface ForceGenerator
    {
        /// <summary>
        /// Receives one SimObject per call. Any force must go only to that object, following the
        /// position_current rule above.
        /// </summary>
        void ApplyForce(SimObject simObject);
    }
}
