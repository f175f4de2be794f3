// Stand-in for the XNA Framework 3.1: arguments of SignedInGamer.SignedIn.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInEventArgs : EventArgs
    {
        private SignedInGamer gamer;

        public SignedInEventArgs(SignedInGamer gamer)
        {
            this.gamer = gamer;
        }

        public SignedInGamer Gamer
        {
            get { return gamer; }
        }
    }
}
