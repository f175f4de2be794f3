// Stand-in for the XNA Framework 3.1: the ClearOptions enumeration.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Which buffers GraphicsDevice.Clear clears.
    /// </summary>
    [Flags]
    public enum ClearOptions
    {
        Target = 1,
        DepthBuffer = 2,
        Stencil = 4
    }
}
