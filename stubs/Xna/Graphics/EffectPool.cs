// Stand-in for the XNA Framework 3.1: a pool of parameters shared between effects.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Shares effect parameters between effects; nothing is shared here.
    /// </summary>
    public class EffectPool
    {
    }
}
