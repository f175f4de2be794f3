// Stand-in for the XNA Framework 3.1: the MultiSampleType enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Number of samples per pixel of a multisampled surface.
    /// </summary>
    public enum MultiSampleType
    {
        None = 0,
        TwoSamples = 2,
        FourSamples = 4
    }
}
