// Stand-in for the XNA Framework 3.1: where 3D sound is heard from.
namespace Microsoft.Xna.Framework.Audio
{
    public class AudioListener
    {
        private Vector3 position;
        private Vector3 forward = new Vector3(0, 0, -1);
        private Vector3 up = Vector3.Up;
        private Vector3 velocity;

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        public Vector3 Up
        {
            get { return up; }
            set { up = value; }
        }

        public Vector3 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
    }
}
