// Stand-in for the XNA Framework 3.1: the base of render targets.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Base class of RenderTarget2D.
    /// </summary>
    public abstract class RenderTarget : GraphicsResource
    {
        internal RenderTarget()
        {
        }
    }
}
