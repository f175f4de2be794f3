// Stand-in for the XNA Framework 3.1: the body type of an avatar.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female = 0,
        Male = 1
    }
}
