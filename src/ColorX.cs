/*
 * Switches the render state of a held GraphicsDevice between opaque drawing and two alpha-blending
 * setups. Callers choose source and destination blend factors when enabling; DisableAlphaBlend
 * turns blending off and restores depth writes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Megalopolis
{
    public class ColorX
    {
        //--- variables
        private GraphicsDevice graphicsDevice;



        //--- constructor
        public ColorX(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
        }



        //+++++++++++++++++++++
        //--- RENDER FUNCTIONS
        //+++++++++++++++++++++
        public void EnableAlphaBlend(Blend sourceBlendMode, Blend destinationBlendMode)
        {
            // Depth testing stays on but depth writes are off, so blended surfaces are hidden
            // behind nearer opaque ones yet write no depth for later draws; only the alpha-channel
            // blend factors are set.
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            //--- special alpha blend modes
            graphicsDevice.RenderState.AlphaSourceBlend = sourceBlendMode;
            graphicsDevice.RenderState.AlphaDestinationBlend = destinationBlendMode;
        }



        public void EnableAlphaColorBlend(Blend sourceBlendMode, Blend destinationBlendMode)
        {
            // Sets the colour blend factors instead, and leaves DepthBufferWriteEnable as it was.
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            //--- special blend modes
            graphicsDevice.RenderState.SourceBlend = sourceBlendMode;
            graphicsDevice.RenderState.DestinationBlend = destinationBlendMode;
        }



        public void DisableAlphaBlend()
        {
            // Blend factors are left as they were; only depth writes and the blend enable flag
            // change.
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = false;
        }
    }
}
