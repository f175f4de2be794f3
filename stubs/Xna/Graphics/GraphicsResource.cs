// Stand-in for the XNA Framework 3.1: the base of the graphics objects the game disposes.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Base class of textures, buffers, effects and render targets.
    /// </summary>
    public abstract class GraphicsResource : IDisposable
    {
        /// <summary>
        /// Name given by the game.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Frees the resource; there is nothing to free here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
