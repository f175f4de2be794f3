// Stand-in for the XNA Framework 3.1: the TextureUsage enumeration.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How a texture is used.
    /// </summary>
    [Flags]
    public enum TextureUsage
    {
        None = 0,
        AutoGenerateMipMap = 1024
    }
}
