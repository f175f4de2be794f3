using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// The shadow map. Between BeginShadowMap and EndShadowMap the scene draws its depth seen from
    /// the light into a square render target of ModelSettings.ShadowMapSize; EndShadowMap then
    /// blurs it when ModelSettings.withShadowBlur is set. The main pass samples depthTexture.
    /// </summary>
    public class Shadow : DrawableGameComponent
    {
        private GraphicsDevice graphicsDevice;

        private RenderTarget2D depthRenderTarget;
        /// <summary>
        /// The render target is larger than the 1280x720 back buffer, so it needs a depth buffer
        /// of its own size.
        /// </summary>
        private DepthStencilBuffer depthStencilBuffer;
        private DepthStencilBuffer oldDepthStencilBuffer;

        // One blur per direction, each with its own render target.
        private GaussianBlur horizontalBlur;
        private GaussianBlur verticalBlur;

        /// <summary>
        /// The map the main pass samples: the blurred depth, or the depth itself without blur.
        /// Null before the first shadow pass.
        /// </summary>
        public Texture2D depthTexture;

        /// <summary>
        /// The unblurred depth of the last shadow pass. Null before the first shadow pass.
        /// </summary>
        public Texture2D depthRenderTargetTexture;

        public Shadow(Game game, GraphicsDevice graphicsDevice)
            : base(game)
        {
            this.graphicsDevice = graphicsDevice;
        }

        protected override void LoadContent()
        {
            int size = ModelSettings.ShadowMapSize;
            PresentationParameters presentationParameters = graphicsDevice.PresentationParameters;

            // One float of depth per texel.
            depthRenderTarget = new RenderTarget2D(graphicsDevice, size, size, 1, SurfaceFormat.Single, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);
            depthStencilBuffer = new DepthStencilBuffer(graphicsDevice, size, size, DepthFormat.Depth24, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);

            horizontalBlur = new GaussianBlur();
            horizontalBlur.Initialize(graphicsDevice, Game.Content, size, size, SurfaceFormat.Single, presentationParameters, false);
            verticalBlur = new GaussianBlur();
            verticalBlur.Initialize(graphicsDevice, Game.Content, size, size, SurfaceFormat.Single, presentationParameters, false);
        }

        /// <summary>
        /// Sends the following draws into the depth render target. The target is cleared to
        /// white, the farthest depth, so texels no model covers cast no shadow.
        /// </summary>
        public void BeginShadowMap()
        {
            oldDepthStencilBuffer = graphicsDevice.DepthStencilBuffer;
            graphicsDevice.SetRenderTarget(0, depthRenderTarget);
            graphicsDevice.DepthStencilBuffer = depthStencilBuffer;
            graphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);
        }

        /// <summary>
        /// Returns to the back buffer and makes depthTexture from what was drawn since
        /// BeginShadowMap. Switching the render target resolves the one before it.
        /// </summary>
        public void EndShadowMap()
        {
            if (ModelSettings.withShadowBlur)
            {
                graphicsDevice.SetRenderTarget(0, horizontalBlur.RenderTarget);
            }
            else
            {
                graphicsDevice.SetRenderTarget(0, null);
            }
            depthRenderTargetTexture = depthRenderTarget.GetTexture();
            depthTexture = depthRenderTargetTexture;

            if (ModelSettings.withShadowBlur)
            {
                // Blur across, then blur that result downwards, with offsets of one texel. The
                // blur targets have the map's size, so the map's depth buffer stays set.
                horizontalBlur.SetBlurEffectParameters(1.0f / ModelSettings.ShadowMapSize, 0);
                horizontalBlur.DrawQuad(ref graphicsDevice, ref depthRenderTargetTexture);

                graphicsDevice.SetRenderTarget(0, verticalBlur.RenderTarget);
                Texture2D horizontalTexture = horizontalBlur.RenderTarget.GetTexture();
                verticalBlur.SetBlurEffectParameters(0, 1.0f / ModelSettings.ShadowMapSize);
                verticalBlur.DrawQuad(ref graphicsDevice, ref horizontalTexture);

                graphicsDevice.SetRenderTarget(0, null);
                depthTexture = verticalBlur.RenderTarget.GetTexture();
            }

            graphicsDevice.DepthStencilBuffer = oldDepthStencilBuffer;
        }
    }
}
