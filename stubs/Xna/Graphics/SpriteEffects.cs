// Stand-in for the XNA Framework 3.1: the SpriteEffects enumeration.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Mirroring of a sprite.
    /// </summary>
    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 256
    }
}
