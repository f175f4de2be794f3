// Stand-in for the XNA Framework 3.1: the render states the game sets on the device.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Depth, blend and cull states of a graphics device. Nothing is drawn; the values are kept
    /// so they can be read back.
    /// </summary>
    public class RenderState
    {
        internal RenderState()
        {
            DepthBufferEnable = true;
            DepthBufferWriteEnable = true;
            DepthBufferFunction = CompareFunction.LessEqual;
            SourceBlend = Blend.One;
            DestinationBlend = Blend.Zero;
            AlphaSourceBlend = Blend.One;
            AlphaDestinationBlend = Blend.Zero;
            CullMode = CullMode.CullCounterClockwiseFace;
        }

        /// <summary>
        /// Whether the depth test runs.
        /// </summary>
        public bool DepthBufferEnable { get; set; }

        /// <summary>
        /// Whether drawing writes the depth buffer.
        /// </summary>
        public bool DepthBufferWriteEnable { get; set; }

        /// <summary>
        /// Comparison of the depth test.
        /// </summary>
        public CompareFunction DepthBufferFunction { get; set; }

        /// <summary>
        /// Depth offset added to drawn depth values.
        /// </summary>
        public float DepthBias { get; set; }

        /// <summary>
        /// Whether alpha blending is on.
        /// </summary>
        public bool AlphaBlendEnable { get; set; }

        /// <summary>
        /// Source color blend factor.
        /// </summary>
        public Blend SourceBlend { get; set; }

        /// <summary>
        /// Destination color blend factor.
        /// </summary>
        public Blend DestinationBlend { get; set; }

        /// <summary>
        /// Source alpha blend factor.
        /// </summary>
        public Blend AlphaSourceBlend { get; set; }

        /// <summary>
        /// Destination alpha blend factor.
        /// </summary>
        public Blend AlphaDestinationBlend { get; set; }

        /// <summary>
        /// Whether points are drawn as textured sprites.
        /// </summary>
        public bool PointSpriteEnable { get; set; }

        /// <summary>
        /// Which triangle winding is culled.
        /// </summary>
        public CullMode CullMode { get; set; }
    }
}
