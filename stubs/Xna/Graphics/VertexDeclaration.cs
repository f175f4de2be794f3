// Stand-in for the XNA Framework 3.1: a vertex layout made from vertex elements.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A vertex layout.
    /// </summary>
    public class VertexDeclaration : GraphicsResource
    {
        /// <summary>
        /// Creates a layout from the elements.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }
}
