// Stand-in for the XNA Framework 3.1: a depth stencil buffer.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A depth stencil buffer; it holds no depth values.
    /// </summary>
    public class DepthStencilBuffer : GraphicsResource
    {
        /// <summary>
        /// Creates a buffer of the given size, format and multisampling.
        /// </summary>
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
        }
    }
}
