// Stand-in for the XNA Framework 3.1: built-in avatar animations (only those the game plays).
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        Celebrate,
        MaleYawn,
        FemaleYawn,
        MaleSurprised,
        FemaleShocked,
        MaleConfused,
        FemaleConfused
    }
}
