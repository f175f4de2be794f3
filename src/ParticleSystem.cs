using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// A particle system drawn as ParticleVertex point sprites with the ParticleEffect effect.
    /// The vertex shader moves each particle from its emitted position with its velocity and the
    /// gravity, slows it towards EndVelocity, grows it from its start to its end size and fades
    /// it over its life; here particles are added, uploaded and retired when their duration is
    /// over. ParticleFire and ParticleSmokePlume differ only in their settings.
    /// 
    /// The particles sit in a ring of settings.MaxParticles vertices, in four runs that follow
    /// each other around it: active (drawn, already in the vertex buffer), new (added since the
    /// last draw, not yet uploaded), free, and retired (past their duration, kept until the
    /// graphics card has surely finished drawing them, because new particles are written into
    /// the buffer without waiting for it).
    /// </summary>
    public class ParticleSystem : DrawableGameComponent
    {
        /// <summary>
        /// Draws a retired particle waits before its slot is reused.
        /// </summary>
        private const int RetiredDrawWait = 3;

        private static Random random = new Random();

        /// <summary>
        /// The look of the system; call UpdateParticleEffect after changing it.
        /// </summary>
        public ParticleSettings settings = new ParticleSettings();

        private ContentManager content;
        private Effect particleEffect;
        private EffectParameter effectViewParameter;
        private EffectParameter effectProjectionParameter;
        private EffectParameter effectViewportHeightParameter;
        private EffectParameter effectTimeParameter;

        private ParticleVertex[] particles;
        private DynamicVertexBuffer vertexBuffer;
        private VertexDeclaration vertexDeclaration;

        private int firstActiveParticle;
        private int firstNewParticle;
        private int firstFreeParticle;
        private int firstRetiredParticle;

        /// <summary>
        /// Seconds since the system was last empty; each particle stores its birth in this time.
        /// </summary>
        private float currentTime;

        /// <summary>
        /// Draws since the last retired particle was freed; a retired particle stores the count
        /// of its retirement in its Time.
        /// </summary>
        private int drawCounter;

        public ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// The ring takes its size from the settings, so the settings that size it are set in
        /// the constructor of the subclass.
        /// </summary>
        public override void Initialize()
        {
            particles = new ParticleVertex[settings.MaxParticles];

            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Each system keeps its own copy of the effect, because the settings differ.
            Effect effect = content.Load<Effect>("Effect\\ParticleEffect");
            particleEffect = effect.Clone(GraphicsDevice);
            particleEffect.CurrentTechnique = particleEffect.Techniques["Particles"];

            effectViewParameter = particleEffect.Parameters["View"];
            effectProjectionParameter = particleEffect.Parameters["Projection"];
            effectViewportHeightParameter = particleEffect.Parameters["ViewportHeight"];
            effectTimeParameter = particleEffect.Parameters["CurrentTime"];

            UpdateParticleEffect();

            vertexDeclaration = new VertexDeclaration(GraphicsDevice, ParticleVertex.VertexElements);
            vertexBuffer = new DynamicVertexBuffer(GraphicsDevice, ParticleVertex.SizeInBytes * particles.Length, BufferUsage.WriteOnly | BufferUsage.Points);
        }

        /// <summary>
        /// Hands the settings to the effect.
        /// </summary>
        public void UpdateParticleEffect()
        {
            EffectParameterCollection parameters = particleEffect.Parameters;

            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));
        }

        /// <summary>
        /// Sets the matrices the particles are drawn with.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            effectViewParameter.SetValue(view);
            effectProjectionParameter.SetValue(projection);
        }

        /// <summary>
        /// Adds a particle at the position. It gets the velocity plus a random speed across the
        /// ground and upwards from the settings, and a random value the shader picks its color
        /// and sizes with. A full ring drops it.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int nextFreeParticle = firstFreeParticle + 1;
            if (nextFreeParticle >= particles.Length)
            {
                nextFreeParticle = 0;
            }

            if (nextFreeParticle == firstRetiredParticle)
            {
                return;
            }

            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            particles[firstFreeParticle].Position = position;
            particles[firstFreeParticle].Velocity = velocity;
            particles[firstFreeParticle].Random = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
            particles[firstFreeParticle].Time = currentTime;

            firstFreeParticle = nextFreeParticle;
        }

        /// <summary>
        /// Ages the particles, retires those past their duration and frees the retired ones the
        /// graphics card is done with.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            RetireActiveParticles();
            FreeRetiredParticles();

            // With nothing left the clock starts again, so it never grows large enough to lose
            // precision.
            if (firstActiveParticle == firstFreeParticle)
            {
                currentTime = 0;
            }
            if (firstRetiredParticle == firstActiveParticle)
            {
                drawCounter = 0;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Moves particles past their duration from the front of the active run (and of the new
        /// run, if they expire before they were ever drawn) to the retired run.
        /// </summary>
        private void RetireActiveParticles()
        {
            float particleDuration = (float)settings.Duration.TotalSeconds;

            while (firstActiveParticle != firstFreeParticle)
            {
                float particleAge = currentTime - particles[firstActiveParticle].Time;
                if (particleAge < particleDuration)
                {
                    break;
                }

                // From now on Time holds the draw count of the retirement.
                particles[firstActiveParticle].Time = drawCounter;

                if (firstNewParticle == firstActiveParticle)
                {
                    firstNewParticle++;
                    if (firstNewParticle >= particles.Length)
                    {
                        firstNewParticle = 0;
                    }
                }

                firstActiveParticle++;
                if (firstActiveParticle >= particles.Length)
                {
                    firstActiveParticle = 0;
                }
            }
        }

        /// <summary>
        /// Frees retired particles that were retired at least RetiredDrawWait draws ago.
        /// </summary>
        private void FreeRetiredParticles()
        {
            while (firstRetiredParticle != firstActiveParticle)
            {
                int age = drawCounter - (int)particles[firstRetiredParticle].Time;
                if (age < RetiredDrawWait)
                {
                    break;
                }

                firstRetiredParticle++;
                if (firstRetiredParticle >= particles.Length)
                {
                    firstRetiredParticle = 0;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = GraphicsDevice;

            if (firstNewParticle != firstFreeParticle)
            {
                AddNewParticlesToVertexBuffer();
            }

            if (firstActiveParticle != firstFreeParticle)
            {
                RenderState renderState = device.RenderState;
                renderState.PointSpriteEnable = true;
                renderState.AlphaBlendEnable = true;
                renderState.SourceBlend = settings.SourceBlend;
                renderState.DestinationBlend = settings.DestinationBlend;
                renderState.DepthBufferEnable = true;
                // Particles are tested against the scene's depth but do not hide each other.
                renderState.DepthBufferWriteEnable = false;

                // Point sprite sizes are in screen pixels, so the shader scales them by the
                // viewport height.
                effectViewportHeightParameter.SetValue(device.Viewport.Height);
                effectTimeParameter.SetValue(currentTime);

                device.VertexDeclaration = vertexDeclaration;
                device.Vertices[0].SetSource(vertexBuffer, 0, ParticleVertex.SizeInBytes);

                particleEffect.Begin();
                for (int i = 0; i < particleEffect.CurrentTechnique.Passes.Count; i++)
                {
                    particleEffect.CurrentTechnique.Passes[i].Begin();

                    if (firstActiveParticle < firstFreeParticle)
                    {
                        device.DrawPrimitives(PrimitiveType.PointList, firstActiveParticle, firstFreeParticle - firstActiveParticle);
                    }
                    else
                    {
                        // The active particles wrap around the end of the ring: draw both runs.
                        device.DrawPrimitives(PrimitiveType.PointList, firstActiveParticle, particles.Length - firstActiveParticle);
                        if (firstFreeParticle > 0)
                        {
                            device.DrawPrimitives(PrimitiveType.PointList, 0, firstFreeParticle);
                        }
                    }

                    particleEffect.CurrentTechnique.Passes[i].End();
                }
                particleEffect.End();

                renderState.PointSpriteEnable = false;
                renderState.AlphaBlendEnable = false;
                renderState.DepthBufferWriteEnable = true;
            }

            drawCounter++;

            base.Draw(gameTime);
        }

        /// <summary>
        /// Uploads the new run, in two pieces when it wraps around the end of the ring. NoOverwrite
        /// is safe because only free slots are written.
        /// </summary>
        private void AddNewParticlesToVertexBuffer()
        {
            int stride = ParticleVertex.SizeInBytes;

            if (firstNewParticle < firstFreeParticle)
            {
                vertexBuffer.SetData(firstNewParticle * stride, particles, firstNewParticle, firstFreeParticle - firstNewParticle, stride, SetDataOptions.NoOverwrite);
            }
            else
            {
                vertexBuffer.SetData(firstNewParticle * stride, particles, firstNewParticle, particles.Length - firstNewParticle, stride, SetDataOptions.NoOverwrite);
                if (firstFreeParticle > 0)
                {
                    vertexBuffer.SetData(0, particles, 0, firstFreeParticle, stride, SetDataOptions.NoOverwrite);
                }
            }

            firstNewParticle = firstFreeParticle;
        }
    }
}
