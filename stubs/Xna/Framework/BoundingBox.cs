// Stand-in for the XNA Framework 3.1: BoundingBox, an axis-aligned box with public Min and Max fields.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// An axis-aligned box given by its minimum and maximum corners.
    /// </summary>
    [Serializable]
    public struct BoundingBox
    {
        /// <summary>The corner with the smallest coordinates.</summary>
        public Vector3 Min;
        /// <summary>The corner with the largest coordinates.</summary>
        public Vector3 Max;

        /// <summary>
        /// Creates a box from its two corners.
        /// </summary>
        public BoundingBox(Vector3 min, Vector3 max)
        {
            this.Min = min;
            this.Max = max;
        }
    }
}
