// Stand-in for the XNA Framework 3.1: draws an avatar. It draws nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Renderer of one avatar. The matrices are kept; Draw does nothing.
    /// </summary>
    public class AvatarRenderer : IDisposable
    {
        /// <summary>
        /// Number of bones in an avatar skeleton.
        /// </summary>
        public const int BoneCount = 71;

        private AvatarDescription avatarDescription;
        private Matrix world;
        private Matrix view;
        private Matrix projection;
        private bool isDisposed;

        public AvatarRenderer(AvatarDescription avatarDescription, bool useLoadingEffect)
        {
            this.avatarDescription = avatarDescription;
        }

        public Matrix World
        {
            get { return world; }
            set { world = value; }
        }

        public Matrix View
        {
            get { return view; }
            set { view = value; }
        }

        public Matrix Projection
        {
            get { return projection; }
            set { projection = value; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
