// Stand-in for the XNA Framework 3.1: the public profile of a gamer.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Profile data. The local profile has no gamer picture, so GamerPicture is null.
    /// </summary>
    public sealed class GamerProfile
    {
        internal GamerProfile()
        {
        }

        public Texture2D GamerPicture
        {
            get { return null; }
        }
    }
}
