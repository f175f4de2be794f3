// Stand-in for the XNA Framework 3.1: the Blend enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Blend factor of the source or destination color.
    /// </summary>
    public enum Blend
    {
        Zero = 1,
        One,
        SourceColor,
        InverseSourceColor,
        SourceAlpha,
        InverseSourceAlpha,
        DestinationAlpha,
        InverseDestinationAlpha,
        DestinationColor,
        InverseDestinationColor,
        SourceAlphaSaturation,
        BothSourceAlpha,
        BothInverseSourceAlpha,
        BlendFactor,
        InverseBlendFactor
    }
}
