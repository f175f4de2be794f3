// Stand-in for the XNA Framework 3.1: the SurfaceFormat enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Pixel format of a texture or render target.
    /// </summary>
    public enum SurfaceFormat
    {
        Unknown = -1,
        Color,
        Single,
        Vector2,
        Vector4,
        HalfSingle,
        HalfVector2,
        HalfVector4
    }
}
