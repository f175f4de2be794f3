using Microsoft.Xna.Framework;

namespace Megalopolis.Main
{
    /// <summary>
    /// A fixed camera looking from a position at a target. It is not added to the game's
    /// components, so it builds its View and Projection once, when it is created.
    /// </summary>
    public class CameraComponent
    {
        private Matrix view;
        private Matrix projection;

        /// <summary>
        /// The view matrix from the position to the target.
        /// </summary>
        public Matrix View
        {
            get { return view; }
        }

        /// <summary>
        /// A 45 degree perspective with the aspect ratio of the back buffer.
        /// </summary>
        public Matrix Projection
        {
            get { return projection; }
        }

        public CameraComponent(Vector3 position, Vector3 target, Vector3 up)
        {
            view = Matrix.CreateLookAt(position, target, up);

            // The back buffer size is known once the graphics device manager has been set up.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                (float)GlobalSettings.PreferredBackBufferWidth / (float)GlobalSettings.PreferredBackBufferHeight,
                1.0f, 1000.0f);
        }
    }
}
