// Stand-in for the XNA Framework 3.1: the SpriteBlendMode enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Blending of the sprites drawn by a SpriteBatch.
    /// </summary>
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive
    }
}
