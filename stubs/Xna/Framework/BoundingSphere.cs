// Stand-in for the XNA Framework 3.1: BoundingSphere, a sphere with public Center and Radius fields.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A sphere given by its center and radius.
    /// </summary>
    [Serializable]
    public struct BoundingSphere
    {
        /// <summary>The center of the sphere.</summary>
        public Vector3 Center;
        /// <summary>The radius of the sphere.</summary>
        public float Radius;
    }
}
