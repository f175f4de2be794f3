// Stand-in for the XNA Framework 3.1: a gamer profile.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A gamer, known by its gamertag. SignedInGamers lists the profiles signed in on this machine.
    /// </summary>
    public abstract class Gamer
    {
        private static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();
        private string gamertag;

        internal Gamer(string gamertag)
        {
            this.gamertag = gamertag;
        }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag
        {
            get { return gamertag; }
        }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }
}
