// Stand-in for the XNA Framework 3.1: presence modes (only those the game sets).
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        None,
        ReachingHigherScore
    }
}
