// Stand-in for the XNA Framework 3.1: the graphics device. Nothing is drawn; the one visible
// output is the text drawn with SpriteBatch.DrawString, printed at Present (see TextOutput).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Keeps the device state the game sets so it can be read back; Clear and Draw* do nothing.
    /// </summary>
    public class GraphicsDevice : IDisposable
    {
        private PresentationParameters presentationParameters;
        private Viewport viewport;
        private RenderState renderState = new RenderState();
        private VertexStreamCollection vertices = new VertexStreamCollection();
        private RenderTarget[] renderTargets = new RenderTarget[4];
        private bool isDisposed;

        /// <summary>
        /// Creates the device with the given back buffer; the viewport covers the back buffer.
        /// </summary>
        internal GraphicsDevice(PresentationParameters presentationParameters)
        {
            Reset(presentationParameters);
        }

        /// <summary>
        /// The back buffer settings.
        /// </summary>
        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
        }

        /// <summary>
        /// The area drawn to.
        /// </summary>
        public Viewport Viewport
        {
            get { return viewport; }
        }

        /// <summary>
        /// Depth, blend and cull states.
        /// </summary>
        public RenderState RenderState
        {
            get { return renderState; }
        }

        /// <summary>
        /// The vertex streams.
        /// </summary>
        public VertexStreamCollection Vertices
        {
            get { return vertices; }
        }

        /// <summary>
        /// The depth buffer drawn with; Reset makes one of the back buffer's size.
        /// </summary>
        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        /// <summary>
        /// The index buffer drawn from.
        /// </summary>
        public IndexBuffer Indices { get; set; }

        /// <summary>
        /// The vertex layout drawn with.
        /// </summary>
        public VertexDeclaration VertexDeclaration { get; set; }

        /// <summary>
        /// True once Dispose has run.
        /// </summary>
        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>
        /// Takes new back buffer settings; the viewport and the depth buffer become the size of
        /// the back buffer.
        /// </summary>
        public void Reset(PresentationParameters presentationParameters)
        {
            this.presentationParameters = presentationParameters;
            Viewport newViewport = new Viewport();
            newViewport.X = 0;
            newViewport.Y = 0;
            newViewport.Width = presentationParameters.BackBufferWidth;
            newViewport.Height = presentationParameters.BackBufferHeight;
            newViewport.MinDepth = 0;
            newViewport.MaxDepth = 1;
            this.viewport = newViewport;
            DepthStencilBuffer = new DepthStencilBuffer(this, presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight, DepthFormat.Depth24, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);
        }

        /// <summary>
        /// Clears the render target (nothing to clear here).
        /// </summary>
        public void Clear(Color color)
        {
        }

        /// <summary>
        /// Clears the chosen buffers (nothing to clear here).
        /// </summary>
        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        /// <summary>
        /// Draws indexed primitives (nothing is drawn).
        /// </summary>
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        /// <summary>
        /// Draws primitives from the vertex streams (nothing is drawn).
        /// </summary>
        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        /// <summary>
        /// Sets the render target of the given index (null restores the back buffer).
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            renderTargets[renderTargetIndex] = renderTarget;
        }

        /// <summary>
        /// Copies the back buffer into the texture (it stays blank here).
        /// </summary>
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        /// <summary>
        /// Shows the frame: hands the text drawn since the last Present to TextOutput.
        /// </summary>
        public void Present()
        {
            TextOutput.Present();
        }

        /// <summary>
        /// Marks the device as disposed.
        /// </summary>
        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
