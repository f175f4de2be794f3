using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Megalopolis
{
    class GaussianBlur : IDisposable
    {
        public RenderTarget2D RenderTarget;
        public SpriteBatch spriteBatch;
        /// <summary>
        /// Static, so it is shared by every instance. Each Initialize reloads it, and any
        /// instance's Dispose disposes it.
        /// </summary>
        private static Effect effect;
        private EffectParameter weightsParameter, offsetsParameter;

        private float[] sampleWeights;
        private Vector2[] sampleOffsets;
        private int width;
        private int height;
        private bool depthOfField;

        public GaussianBlur()
        {
        }

        public void Initialize(GraphicsDevice device, ContentManager content, int width, int height, SurfaceFormat surfaceFormat,
                                PresentationParameters presentationParameters, bool depthOfField)
        {
            this.width = width;
            this.height = height;
            this.depthOfField = depthOfField;
            this.spriteBatch = new SpriteBatch(device);
            this.RenderTarget = new RenderTarget2D(device, width, height, 1, surfaceFormat, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);
            effect = content.Load<Effect>("Effect\\Blur");
        }
        public void DrawQuad(ref GraphicsDevice device, ref Texture2D texture)
        {
            // SetBlurEffectParameters must run first, because it fills these parameters and
            // arrays.
            this.weightsParameter.SetValue(this.sampleWeights);
            this.offsetsParameter.SetValue(this.sampleOffsets);

            effect.Begin();
            // SpriteBlendMode.None overwrites the target. SaveState restores device state when the
            // batch ends. Immediate draws each sprite inside its pass, so the blur shader applies.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                effect.CurrentTechnique.Passes[i].Begin();

                // Stretches the 1280x720 region of the source onto width by height. The other
                // branch draws the texture at its own size at the origin.
                if (this.depthOfField)
                    spriteBatch.Draw(texture, new Rectangle(0, 0, this.width, this.height), new Rectangle(0, 0, 1280, 720), Color.White);
                else spriteBatch.Draw(texture, Vector2.Zero, Color.White);

                effect.CurrentTechnique.Passes[i].End();
            }

            spriteBatch.End();
            effect.End();
        }
        /// <summary>
        /// Sets the effect parameters.
        /// </summary>
        public void SetBlurEffectParameters(float dx, float dy)
        {
            // Look up the resolution and weight parameters.
            this.weightsParameter = effect.Parameters["SampleWeights"];
            // The shader array size sets the tap count. Index 0 is the center, odd indices are
            // positive taps, even indices are negative taps. The count must be odd, or the last
            // pair writes past the end.
            this.offsetsParameter = effect.Parameters["SampleOffsets"];

            // Look up how many samples our gaussian blur effect supports.
            int sampleCount = this.weightsParameter.Elements.Count;

            // Create temporary arrays for computing our filter settings.
            this.sampleWeights = new float[sampleCount];
            this.sampleOffsets = new Vector2[sampleCount];

            // The first sample always has a zero offset.
            this.sampleWeights[0] = ComputeGaussian(0);
            this.sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = this.sampleWeights[0];

            // Add pairs of additional sample taps, positioned
            // along a line in both directions from the center.
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                this.sampleWeights[i * 2 + 1] = weight;
                this.sampleWeights[i * 2 + 2] = weight;

                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float sampleOffset = i * 2 + 1.5f;

                // Offsets run 1.5, 3.5, 5.5 texels times (dx, dy).
                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                this.sampleOffsets[i * 2 + 1] = delta;
                this.sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < this.sampleWeights.Length; i++)
            {
                // With theta 4, the raw weights fall from 1 at the center to about 0.97 at n = 1
                // and 0.22 at n = 7, before this division.
                this.sampleWeights[i] /= totalWeights;
            }

            // Tell the effect about our new filter settings.
            this.weightsParameter.SetValue(this.sampleWeights);
            this.offsetsParameter.SetValue(this.sampleOffsets);
        }
        /// <summary>
        /// Evaluates a single point on the gaussian falloff curve.
        /// Used for setting up the blur filter weightings.
        /// </summary>
        private float ComputeGaussian(float n)
        {
            float gaussianScale = 4f;
            float theta = gaussianScale;

            // The leading factor is the same for every tap and cancels in the normalization. Only
            // the exponent shapes the weights.
            return (float)((1.0 / (Math.Sqrt(2 * Math.PI * theta))) *
                    Math.Exp(-(n * n) / (2 * theta * theta)));
        }

        ~GaussianBlur()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The finalizer path releases nothing. Only an explicit Dispose frees the batch, the
        /// effect and the target.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    this.spriteBatch.Dispose();
                    effect.Dispose();
                    this.RenderTarget.Dispose();
                }
            }
        }
    }
}
