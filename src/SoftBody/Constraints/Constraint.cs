namespace Megalopolis.SoftBody.Constraints
{
    /// <summary>
    /// Denotes a constraint that the verlet solver should try to satisfy.
    /// </summary>
    public interface Constraint
    {
        /// <summary>
        /// Returns nothing, so any correction can only take effect through side effects of the
        /// implementation.
        /// </summary>
        void SatisfyConstraint();
    }
}
