// Stand-in for the XNA Framework 3.1: a profile signed in on this machine.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The local profile: signed in on PlayerIndex.One by Guide.ShowSignIn, named after the
    /// machine's user, not on LIVE, with an avatar. The input token SignOut signs it out.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        private PlayerIndex playerIndex;
        private GamerPresence presence = new GamerPresence();
        private GamerPrivileges privileges = new GamerPrivileges();
        private AvatarDescription avatar = new AvatarDescription(AvatarBodyType.Male);

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
            : base(gamertag)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPresence Presence
        {
            get { return presence; }
        }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }

        public AvatarDescription Avatar
        {
            get { return avatar; }
        }

        /// <summary>
        /// Signs the local profile in on PlayerIndex.One unless it already is.
        /// </summary>
        internal static void SignInLocalProfile()
        {
            if (SignedInGamers[PlayerIndex.One] != null)
                return;

            SignedInGamers.Add(new SignedInGamer(Environment.UserName, PlayerIndex.One));
        }

        /// <summary>
        /// Signs the local profile out, if signed in, and raises SignedOut.
        /// </summary>
        internal static void SignOutLocalProfile()
        {
            SignedInGamer gamer = SignedInGamers[PlayerIndex.One];
            if (gamer == null)
                return;

            SignedInGamers.Remove(gamer);
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }
    }
}
