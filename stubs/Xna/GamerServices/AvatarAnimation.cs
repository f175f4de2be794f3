// Stand-in for the XNA Framework 3.1: a built-in avatar animation. It keeps its position only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Plays a preset: the bones stay at identity and the expression is neutral.
    /// </summary>
    public class AvatarAnimation
    {
        private AvatarAnimationPreset preset;
        private TimeSpan currentPosition;
        private ReadOnlyCollection<Matrix> boneTransforms;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            preset = animationPreset;
            List<Matrix> bones = new List<Matrix>();
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bones.Add(Matrix.Identity);
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;
        }
    }
}
