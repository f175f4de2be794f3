// Stand-in for the XNA Framework 3.1: the service through which components find the device.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Gives access to the graphics device (GraphicsDeviceManager registers itself as this service).
    /// </summary>
    public interface IGraphicsDeviceService
    {
        /// <summary>
        /// The graphics device.
        /// </summary>
        GraphicsDevice GraphicsDevice { get; }
    }
}
