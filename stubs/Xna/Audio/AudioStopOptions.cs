// Stand-in for the XNA Framework 3.1: how a cue or category stops.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }
}
