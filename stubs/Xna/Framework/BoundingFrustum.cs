// Stand-in for the XNA Framework 3.1: BoundingFrustum, the six planes of a view * projection matrix.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A frustum bounded by six planes taken from a view * projection matrix.
    /// </summary>
    public class BoundingFrustum
    {
        private Matrix matrix;

        // Plane i is (normals[i], distances[i]); normals point out of the frustum.
        private Vector3[] normals = new Vector3[6];
        private float[] distances = new float[6];

        /// <summary>
        /// Creates a frustum from a combined view * projection matrix.
        /// </summary>
        public BoundingFrustum(Matrix value)
        {
            this.SetMatrix(ref value);
        }

        /// <summary>
        /// The view * projection matrix the planes are taken from.
        /// </summary>
        public Matrix Matrix
        {
            get { return this.matrix; }
            set { this.SetMatrix(ref value); }
        }

        /// <summary>
        /// Tells whether the sphere lies inside, partly inside or outside the frustum.
        /// </summary>
        public void Contains(ref BoundingSphere sphere, out ContainmentType result)
        {
            bool intersects = false;
            for (int i = 0; i < 6; i++)
            {
                float distance = this.normals[i].X * sphere.Center.X + this.normals[i].Y * sphere.Center.Y
                    + this.normals[i].Z * sphere.Center.Z + this.distances[i];
                if (distance > sphere.Radius)
                {
                    result = ContainmentType.Disjoint;
                    return;
                }
                if (distance > -sphere.Radius)
                {
                    intersects = true;
                }
            }
            result = intersects ? ContainmentType.Intersects : ContainmentType.Contains;
        }

        private void SetMatrix(ref Matrix value)
        {
            this.matrix = value;

            // near
            this.SetPlane(0, -value.M13, -value.M23, -value.M33, -value.M43);
            // far
            this.SetPlane(1, value.M13 - value.M14, value.M23 - value.M24, value.M33 - value.M34, value.M43 - value.M44);
            // left
            this.SetPlane(2, -value.M14 - value.M11, -value.M24 - value.M21, -value.M34 - value.M31, -value.M44 - value.M41);
            // right
            this.SetPlane(3, value.M11 - value.M14, value.M21 - value.M24, value.M31 - value.M34, value.M41 - value.M44);
            // top
            this.SetPlane(4, value.M12 - value.M14, value.M22 - value.M24, value.M32 - value.M34, value.M42 - value.M44);
            // bottom
            this.SetPlane(5, -value.M14 - value.M12, -value.M24 - value.M22, -value.M34 - value.M32, -value.M44 - value.M42);
        }

        private void SetPlane(int index, float a, float b, float c, float d)
        {
            float length = (float)Math.Sqrt(a * a + b * b + c * c);
            float factor = 1f / length;
            this.normals[index] = new Vector3(a * factor, b * factor, c * factor);
            this.distances[index] = d * factor;
        }
    }
}
