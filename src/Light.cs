using Microsoft.Xna.Framework;

namespace Megalopolis
{
    /// <summary>
    /// Vlastnosti svetla okolia.
    /// </summary>
    public class Light
    {
        public bool isShadow;

        public bool UseAlphaChannel;
        /// <summary>
        /// Intenzita sily svetla
        /// </summary>
        public float Power;

        public float DisasterPower;

        /// <summary>
        /// Kam pozerá zdroj svetla?
        /// </summary>
        public Vector3 LookAt;

        /// <summary>
        /// Za akou vzdialenost sa svetlo stráca vo "svete"
        /// </summary>
        public float FarPlane;

        /// <summary>
        /// Jas velmi svetlých plôch
        /// </summary>
        public Vector4 SpecularColor;

        /// <summary>
        /// Jas ostatných plôch
        /// </summary>
        public Vector4 DiffuseColor;

        public Vector4 AmbientColor;

        /// <summary>
        /// Koľko svetla sa odráža od svetlých plôch
        /// </summary>
        public float SpecularPower;

        /// <summary>
        /// Kde sa svetlo nachádza.
        /// </summary>
        public Vector4 Position;

        /// <summary>
        /// Matrices compose left to right with row vectors, so View is applied before Projection.
        /// </summary>
        public Matrix ViewProjection
        {
            get
            {
                return this.View * this.Projection;
            }
        }

        public Matrix View
        {
            get
            {
                // Up is fixed at +Y, so Position and LookAt must not lie on the same vertical
                // line.
                return Matrix.CreateLookAt(this.Position3, new Vector3(this.LookAt.X, this.LookAt.Y, this.LookAt.Z), new Vector3(0, 1, 0));
            }
        }


        public Matrix Projection
        {
            get
            {
                // A 60° square frustum from 1 to FarPlane.
                return Matrix.CreatePerspectiveFieldOfView((float)System.Math.PI / 3, 1.0f, 1.0f, this.FarPlane);
            }
        }

        public Vector3 Position3
        {
            get
            {
                // W is dropped.
                return new Vector3(this.Position.X, this.Position.Y, this.Position.Z);
            }
        }

        public Light(Vector4 position)
        {
            this.Position = position;
            this.LookAt = Vector3.Zero;

            // Computed once, while DisasterPower is still zero. Later changes to gamma or
            // DisasterPower do not reach Power. A gamma of 0.3 gives 1.0.
            this.Power = 1.0f + GlobalSettings.playerSettings.playerGamma - 0.3f + this.DisasterPower;
            this.FarPlane = 2500;

            this.AmbientColor = new Vector4(0.5f, 0.5f, 0.5f, 1.0f);
            this.DiffuseColor = new Vector4(0.9f, 0.9f, 0.9f, 1.0f);
            this.SpecularColor = new Vector4(0.3f, 0.3f, 0.3f, 1.0f);

            this.SpecularPower = 1f;
        }
    }
}
