// Stand-in for the XNA Framework 3.1: ContainmentType, how far one bounding volume holds another.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// How one bounding volume holds another.
    /// </summary>
    public enum ContainmentType
    {
        /// <summary>The volumes do not overlap.</summary>
        Disjoint,
        /// <summary>One volume holds the other entirely.</summary>
        Contains,
        /// <summary>The volumes overlap partly.</summary>
        Intersects
    }
}
