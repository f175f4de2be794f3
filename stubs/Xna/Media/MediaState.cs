// Stand-in for the XNA Framework 3.1: the state of the media player.
namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }
}
