// Stand-in for the XNA Framework 3.1: the public profile of a gamer.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Profile data. Every profile shows the same blank 64 x 64 gamer picture, made once.
    /// </summary>
    public sealed class GamerProfile
    {
        private static readonly Texture2D gamerPicture = new Texture2D(null, 64, 64, 1, TextureUsage.None, SurfaceFormat.Color);

        internal GamerProfile()
        {
        }

        public Texture2D GamerPicture
        {
            get { return gamerPicture; }
        }
    }
}
