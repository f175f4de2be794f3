/*
 * Draws a cloud layer as a flat grid using the "Cloud" effect, placed 40 units above the camera
 * and turned with it. The constructor takes two textures from the texture manager. Initialize
 * builds the grid, and LoadContent loads the effect and the grid geometry. The owner must call the
 * Draw overload that takes a camera, and that only works after LoadContent has run. Two timers
 * built from total game time are passed to the shader on each draw, and alpha blending is switched
 * on around each effect pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Megalopolis
{
    class Cloud : DrawableGameComponent
    {
        #region Fields

        ContentManager contentManager;
        GraphicsDevice graphicsDevice;
        Game game;
        Grid grid;
        Effect effect;

        Light light;
        Level level;
        ColorX colorX;

        Texture2D offAreaTexture;
        Texture2D cloudTexture;
        #endregion

        /// <summary>
        /// Each `ref` argument only lends the caller's variable, and the fields copy the references
        /// it holds at this moment. If the caller later reassigns its own variables, this component
        /// does not see the change. Both textures are fetched by name here, so they already exist
        /// before LoadContent runs.
        /// </summary>
        public Cloud(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice, ref Level level, ref TextureManager textureManager, ref Light light, ref ColorX colorX) : base(game) 
        {
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;

            this.light = light;
            this.game = game;
            this.level = level;
            this.colorX = colorX;

            textureManager.GetTexture2D("Off_Area", out offAreaTexture);
            textureManager.GetTexture2D("Cloud", out cloudTexture);

        }

        /// <summary>
        /// The grid must exist before `base.Initialize()`, because
        /// `DrawableGameComponent.Initialize` calls LoadContent, and LoadContent calls
        /// `grid.LoadGraphicsContent()`.
        /// </summary>
        public override void Initialize()
        {
            grid = new Grid(game);
            grid.CellSize = 256f;
            grid.Dimension = 4;
            base.Initialize();
        }

        protected override void LoadContent()
        {
            effect = contentManager.Load<Effect>("Effect\\Cloud");
            grid.LoadGraphicsContent();
        }

        /// <summary>
        /// `Unload` releases every asset loaded through this content manager, not only the cloud
        /// effect. That includes assets loaded by other code that was handed the same manager.
        /// </summary>
        protected override void UnloadContent()
        {
            contentManager.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            
            base.Update(gameTime);
        }

        public void Draw(ref Camera camera, ref GameTime gameTime)
        {
            // Both timers grow linearly with total game time, at different rates. After 60 s,
            // timer1 = 60000 / 200000 = 0.3 and timer2 = 60000 / 300000 = 0.2.
            float timer1 = (float)(gameTime.TotalGameTime.TotalMilliseconds / 200000.0d);
            float timer2 = (float)(gameTime.TotalGameTime.TotalMilliseconds / 300000.0d);

            float cloudHeight = 40;
            // XNA multiplies row vectors from left to right. The grid is first stretched 1.4× in X
            // and Z, then turned by the camera's Y rotation, then moved to the camera translation,
            // then raised by cloudHeight. This keeps the layer overhead wherever the camera goes.
            Matrix worldMatrix = Matrix.CreateScale(1.4f,1,1.4f) * Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation) *  Matrix.CreateTranslation(0,cloudHeight, 0);
            effect.CurrentTechnique = effect.Techniques["CloudDraw"];
            effect.Parameters["View"].SetValue(camera.View);
            effect.Parameters["Projection"].SetValue(camera.Projection);
            effect.Parameters["World"].SetValue(worldMatrix);
            effect.Parameters["CameraPosition"].SetValue(camera.Position);
            effect.Parameters["LightPosition"].SetValue(light.Position);
            effect.Parameters["AmbientColor"].SetValue(light.AmbientColor);
            effect.Parameters["DiffuseColor"].SetValue(light.DiffuseColor);
            effect.Parameters["SpecularColor"].SetValue(light.SpecularColor);
            effect.Parameters["SpecularPower"].SetValue(light.SpecularPower);
            effect.Parameters["LightPower"].SetValue(light.Power);
            effect.Parameters["Timer1"].SetValue(timer1);
            effect.Parameters["Timer2"].SetValue(timer2);
            effect.Parameters["OffAreaTexture"].SetValue(offAreaTexture);

            

            effect.Parameters["CloudTexture"].SetValue(cloudTexture);

            effect.Begin();
            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; ++i)
            {
                // Alpha blending is enabled just before each pass and disabled right after it. The
                // source-alpha / inverse-source-alpha state therefore never reaches the later
                // draws of other components.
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
