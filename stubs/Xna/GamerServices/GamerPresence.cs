// Stand-in for the XNA Framework 3.1: the rich presence of a gamer. Kept, shown nowhere.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Presence mode and value of a signed-in gamer.
    /// </summary>
    public sealed class GamerPresence
    {
        private GamerPresenceMode presenceMode;
        private int presenceValue;

        internal GamerPresence()
        {
        }

        public GamerPresenceMode PresenceMode
        {
            get { return presenceMode; }
            set { presenceMode = value; }
        }

        public int PresenceValue
        {
            get { return presenceValue; }
            set { presenceValue = value; }
        }
    }
}
