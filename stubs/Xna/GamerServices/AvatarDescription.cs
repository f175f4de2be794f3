// Stand-in for the XNA Framework 3.1: what an avatar looks like. Only its body type is kept.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Description of an avatar: a body type, always valid.
    /// </summary>
    public class AvatarDescription
    {
        private static Random random = new Random();
        private AvatarBodyType bodyType;

        internal AvatarDescription(AvatarBodyType bodyType)
        {
            this.bodyType = bodyType;
        }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription(random.Next(2) == 0 ? AvatarBodyType.Female : AvatarBodyType.Male);
        }

        public bool IsValid
        {
            get { return true; }
        }

        public AvatarBodyType BodyType
        {
            get { return bodyType; }
        }
    }
}
