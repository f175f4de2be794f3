// Stand-in for the XNA Framework 3.1: the back buffer settings of the graphics device.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Back buffer size and multisampling of a graphics device.
    /// </summary>
    public class PresentationParameters
    {
        /// <summary>
        /// Width of the back buffer in pixels.
        /// </summary>
        public int BackBufferWidth { get; set; }

        /// <summary>
        /// Height of the back buffer in pixels.
        /// </summary>
        public int BackBufferHeight { get; set; }

        /// <summary>
        /// Multisampling type of the back buffer.
        /// </summary>
        public MultiSampleType MultiSampleType { get; set; }

        /// <summary>
        /// Multisampling quality level.
        /// </summary>
        public int MultiSampleQuality { get; set; }
    }
}
