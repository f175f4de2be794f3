/*
 * Draws an animated reflective water plane on a 64 by 16 grid using a water effect, bump and cube
 * textures. The constructor stores shared services and fetches textures, Initialize builds the
 * grid and then triggers LoadContent, and Draw is called explicitly with a camera. During a flood,
 * Draw raises the plane, reduces wave height and reflection, and drives the light's disaster power
 * from the flood timer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Megalopolis
{
    /// <summary>
    /// Animated, reflective water surface.
    /// </summary>
    class Water : DrawableGameComponent
    {
        ContentManager contentManager;
        GraphicsDevice graphicsDevice;
        ColorX colorX;
        Light light;
        Level level;

        Game game;

        Grid grid;


        Effect effect;
        Texture2D normalTexture;
        TextureCube environmentTexture;
        Texture2D heightTexture;

        /// <summary>
        /// Constructs a new Water object.
        /// </summary>
        public Water(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice, ref Level level, ref TextureManager textureManager, ref Light light, ref ColorX colorX, ref Texture2D heightTexture)
            : base(game)
        {
            // The ref parameters are only read here; each value is stored in a field.
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
            this.light = light;
            this.colorX = colorX;
            this.game = game;

            this.level = level;

            // Load random bump map for the water surface.
            this.heightTexture = heightTexture;
            // Textures come from the texture manager through out parameters; the effect is loaded
            // later in LoadContent.
            textureManager.GetTexture2D("Water_Normals", out normalTexture);

            // Load cubic texture for environment reflections.
            textureManager.GetTextureCube("Water_Environment", out environmentTexture);
        }

        public override void Initialize()
        {
            // The grid must exist before base.Initialize, because that call runs LoadContent,
            // which loads the grid's graphics.
            grid = new Grid(game);

            grid.CellSize = 16;
            grid.Dimension = 64;

            base.Initialize();
        }

        protected override void LoadContent()
        {
            effect = contentManager.Load<Effect>("Effect\\Water");

            grid.LoadGraphicsContent();
        }

        protected override void UnloadContent()
        {
            // Unloads everything loaded through this shared content manager, not just the water
            // effect.
            contentManager.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }




        /// <summary>
        /// Draws the effect.
        /// </summary>
        public void Draw(ref Camera camera, ref GameTime gameTime)
        {
            // Water Level Calc for Sinking Island
            float waterLevel = ModelSettings.maxHeightLevel / 8f;

            // Default height factor when no flood is active; the flood branch blends it down
            // toward 0.5.
            float deepFactor = 8f;
            float floodProgress = 0;
            if (level.StartFlood || level.finalWarning)
            {
                // Example: a timer of 30 over a span of 60 gives 0.5, so the water level is 3/16
                // of the maximum height and the height factor is 4.25.
                floodProgress = (float)level.floodTimer / (float)level.floodTimeSpan;
                waterLevel = ModelSettings.maxHeightLevel / 4f * floodProgress + (ModelSettings.maxHeightLevel / 8f * (1 - floodProgress));
                // Fades the wave height from 8 at the start of the flood to 0.5 at its end.
                deepFactor = 0.5f * floodProgress + 8 * (1 - floodProgress);

                // Darker the light, then bright the light. Setting the darkness to be exactly 0 in the end
                if (floodProgress < 0.95f) 
                    light.DisasterPower = -(float)Math.Sin(floodProgress * MathHelper.Pi) * 0.3f;
                else
                    light.DisasterPower = 0;
            }

            // The plane follows the camera's rotation and translation and is raised by the water
            // level; the unit scale leaves it unchanged.
            Matrix world = Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation)
                * Matrix.CreateTranslation(0, waterLevel, 0)
                * Matrix.CreateScale(1, 1, 1);

            // Set effect parameters.
            effect.Parameters["World"].SetValue(world);
            // The inverse transpose keeps normals correct if the world matrix ever carries
            // non-uniform scale.
            effect.Parameters["InvertTransposeWorld"].SetValue(Matrix.Transpose(Matrix.Invert(world)));
            effect.Parameters["WorldViewProjection"].SetValue(world * camera.View * camera.Projection);
            effect.Parameters["InvertView"].SetValue(Matrix.Invert(camera.View));
            // Time is measured in units of 5 seconds, so 10000 ms gives 2.
            effect.Parameters["Timer"].SetValue((float)gameTime.TotalGameTime.TotalMilliseconds / 5000); 
            effect.Parameters["NormalTexture"].SetValue(normalTexture);
            effect.Parameters["EnvironmentTexture"].SetValue(environmentTexture);

            effect.Parameters["HeightTexture"].SetValue(heightTexture);

            effect.Parameters["BumpScale"].SetValue(1.3f);
            effect.Parameters["BumpSpeedX"].SetValue(-0.02f);
            effect.Parameters["BumpSpeedY"].SetValue(-0.04f);
            effect.Parameters["TextureRepeatX"].SetValue(6f);
            effect.Parameters["TextureRepeatY"].SetValue(5f);
            effect.Parameters["FresnelBias"].SetValue(0.2f);
            effect.Parameters["FresnelExponent"].SetValue(2f);
            effect.Parameters["HDRMultiplier"].SetValue(1.5f);
            effect.Parameters["DeepColor"].SetValue(new Vector3(0.0f, 0.0f, 0.2f));
            effect.Parameters["ShallowColor"].SetValue(new Vector3(0.0f, 0.3f, 0.6f));
            effect.Parameters["ReflectionTintColor"].SetValue(new Vector3(0.7f, 0.8f, 0.9f));
            // Reflection and water color fall from 1 at the start of a flood to 0.8 at full
            // progress.
            effect.Parameters["ReflectionStrength"].SetValue(1.0f - floodProgress / 5);
            effect.Parameters["WaterColorStrength"].SetValue(1f - floodProgress / 5);

            effect.Parameters["WaveAmplitude"].SetValue(0.1f);
            effect.Parameters["WaveFrequency"].SetValue(1.5f);
            effect.Parameters["WaveVertexStretch"].SetValue(5f);
            effect.Parameters["WaveVertexSpeed"].SetValue(2f);
            effect.Parameters["HeightFactor"].SetValue(deepFactor);

            effect.Parameters["LightPower"].SetValue(light.Power);

            // Draw the water surface.
            effect.Begin();
            // Alpha blending is enabled before each pass and disabled after it, so blending does
            // not leak into other draws.
            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                colorX.EnableAlphaColorBlend(Blend.SourceAlpha, Blend.InverseSourceAlpha);

                effect.CurrentTechnique.Passes[i].Begin();
                grid.Draw();
                effect.CurrentTechnique.Passes[i].End();

                colorX.DisableAlphaBlend();
            }
            effect.End();
        }
    }
}
