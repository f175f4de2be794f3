/*
 * Describes a sound source through four read-only Vector3 properties: its position, facing
 * direction, up vector and velocity.
 */
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    public interface IAudioEmitter
    {
        Vector3 Position
        {
            get;
        }

        Vector3 Direction
        {
            get;
        }

        Vector3 UpVector
        {
            get;
        }

        Vector3 Velocity
        {
            get;
        }
    }
}
