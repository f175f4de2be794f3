// Stand-in for the XNA Framework 3.1: the SpriteSortMode enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Order in which a SpriteBatch draws its sprites.
    /// </summary>
    public enum SpriteSortMode
    {
        Deferred,
        Immediate,
        Texture,
        BackToFront,
        FrontToBack
    }
}
