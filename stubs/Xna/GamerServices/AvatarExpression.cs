// Stand-in for the XNA Framework 3.1: the face of an avatar. Nothing is drawn, so it holds nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public struct AvatarExpression
    {
    }
}
