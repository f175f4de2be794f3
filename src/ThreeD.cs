/*
 * Builds and owns the 3D scene for a level. Initialize creates the light, camera, landscape,
 * water, clouds, 2D overlay and particles and registers them as game components, and UnloadContent
 * removes and disposes them again. Each frame, Update moves the light with the camera. Draw may
 * first render a single screenshot from a fixed camera into a resolve texture. It then renders an
 * optional shadow-map pass and the main pass through DrawScene, followed by debug overlays. State
 * is shared through the static GlobalSettings and ModelSettings members.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Megalopolis.Main;

namespace Megalopolis {
    public class ThreeD : DrawableGameComponent {
        #region Fields
        private ContentManager contentManager;
        private GraphicsDevice graphicsDevice;
        private Level level;
        private Game game;
        private TextureManager textureManager;
        private TextureLandscapeManager textureLandscapeManager;
        private ModelManager modelManager;
        private ColorX colorX;
        Shadow shadow;
        TwoD twoD;
        Particle particle;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Screenshot request flag. It is set from level.MakeScreenShot in Draw and cleared once
        /// the picture has been captured.
        /// </summary>
        public static bool MakeScreenshot;
        /// <summary>
        /// Set once a screenshot has been captured, so later frames do not grab another. The
        /// constructor resets it for each new scene.
        /// </summary>
        public static bool PictureGrabbed;        
        private Light light;
        public Landscape landscape;
        private Water water;
        private Cloud cloud;
        /// <summary>
        /// These hold the player's camera settings while the screenshot view temporarily replaces
        /// them.
        /// </summary>
        private float oldCameraArc;
        private float oldCameraDistance;
        private Vector3 oldCameraTranslation;
        /// <summary>
        /// Base light position. Update adds the camera's light translation to it each frame, so the
        /// light follows the camera.
        /// </summary>
        private Vector4 initialLightPosition = Vector4.Zero;
        #endregion

        #region Initialization
        public ThreeD(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice, ref Level level)
            : base(game) {
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
            this.level = level;
            this.game = game;
            // The shadow, model manager and texture manager come from GlobalSettings, so they must
            // exist before this component is constructed.
            shadow = GlobalSettings.Shadow;
            modelManager = GlobalSettings.ModelManager;
            textureManager = GlobalSettings.TextureManager;
            MakeScreenshot = false;
            PictureGrabbed = false;
        }

        /// <summary>
        /// The order follows dependencies. The camera is assigned before TwoD and Particle take
        /// GlobalSettings.camera by ref. The landscape is built before the model manager
        /// initializes models against it and before the water is created.
        /// </summary>
        public override void Initialize() {
            base.Initialize();

            // Model counters start at zero for the new scene. They are shown in the info text.
            ModelSettings.counterModel = 0;
            ModelSettings.counterPart = 0;
            ModelSettings.counterFacesModel = 0;

            // w = 1 makes the position a homogeneous point rather than a direction.
            initialLightPosition = new Vector4(-50.0f, 550.0f, -150.0f, 1.0f);
            light = new Light(initialLightPosition);

            colorX = new ColorX(graphicsDevice);
            
            GlobalSettings.camera = new Camera(game);            
            game.Components.Add(GlobalSettings.camera);

            textureLandscapeManager = new TextureLandscapeManager(game, ref contentManager, ref level);
            game.Components.Add(textureLandscapeManager);                        

            landscape = new Landscape(game, ref contentManager, ref graphicsDevice, ref level, ref textureManager, ref textureLandscapeManager, ref colorX, GlobalSettings.currentLevel.levelID);
            game.Components.Add(landscape);            
            // Landscape heights are precalculated before models are placed on the landscape below.
            landscape.PrecalculateFindHeighestPointInCell();            

            modelManager.ConnectModelsWithTextures(ref textureManager);
            modelManager.ConnectModelsWithTransparentModels();
            modelManager.ConnectModelsWithAdditionalModels();
            modelManager.ConnectModelsWithAnimationModels();
            GlobalSettings.ModelManager.InitializeModels(ref landscape, ref level);

            water = new Water(game, ref contentManager, ref graphicsDevice, ref level, ref textureManager, ref light, ref colorX, ref Landscape.heightSingleFormatTexture);
            game.Components.Add(water);

            cloud = new Cloud(game, ref contentManager, ref graphicsDevice, ref level, ref textureManager, ref light, ref colorX);
            game.Components.Add(cloud);

            twoD = new TwoD(game, ref contentManager, ref graphicsDevice, ref landscape, ref light, ref level, ref GlobalSettings.camera);
            // Components draw in ascending DrawOrder and the default is 0, so TwoD draws after
            // components left at the default.
            twoD.DrawOrder = 90;
            game.Components.Add(twoD);

            particle = new Particle(game, ref contentManager, ref graphicsDevice, ref landscape, ref modelManager, ref GlobalSettings.camera, ref level);
            game.Components.Add(particle);
            particle.Enabled = true;
        }

        protected override void LoadContent() {
            // The sprite batch is used only for the debug thumbnails and info text in Draw.
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        /// <summary>
        /// Once set, Update stops touching the particle component and the light. The particle
        /// component is nulled during unloading, and nothing shown here clears this flag.
        /// </summary>
        bool isUnloading;
        /// <summary>
        /// Each child is removed from game.Components before it is disposed, so the game no longer
        /// updates or draws it. Fields are nulled so a repeated call skips them. Unload on the
        /// content manager then releases everything loaded through it.
        /// </summary>
        protected override void UnloadContent() {
            isUnloading = true;
            if (particle != null) {
                particle.Enabled = false;
                game.Components.Remove(particle);
                particle.Dispose();
                particle = null;
            }
            if (twoD != null) {
                game.Components.Remove(twoD);
                twoD.Dispose();
                twoD = null;
            }
            if (water != null) {
                game.Components.Remove(water);
                water.Dispose();
                water = null;
            }
            if (cloud != null) {
                game.Components.Remove(cloud);
                cloud.Dispose();
                cloud = null;
            }
            if (landscape != null) {
                game.Components.Remove(landscape);
                landscape.Dispose();
                landscape = null;
            }
            if (textureLandscapeManager != null) {
                game.Components.Remove(textureLandscapeManager);
                textureLandscapeManager.Dispose();
                textureLandscapeManager = null;
            }
            game.Components.Remove(GlobalSettings.camera);
            GlobalSettings.camera.Dispose();
            GlobalSettings.camera = null;
            spriteBatch.Dispose();
            contentManager.Unload();
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime) {
            if (!isUnloading) {
                // Particles stop while the game is paused and resume on unpause. Enabled is
                // reapplied every frame.
                if (GlobalSettings.gameIsPaused) {
                    particle.Enabled = false;
                }
                else {
                    particle.Enabled = true;
                }
                light.Position = initialLightPosition + GlobalSettings.camera.LightTranslation;
                // Power is 0.9 plus gamma plus disaster power. For example, a gamma of 0.2 with no
                // disaster gives 1.1.
                light.Power = 1.0f + GlobalSettings.playerSettings.playerGamma + light.DisasterPower - 0.1f;
            }

            base.Update(gameTime);
        }

        #endregion

        #region Draw
        public override void Draw(GameTime gameTime) {
            #region Begin Render Scene
            // The flag stays true for the whole scene render and is cleared before base.Draw.
            Camera.isRenderingScene = true;
            ModelSettings.counterFacesScene = 0;
            ModelSettings.counterFacesGrid = 0;
            ModelSettings.counterModelsScene = 0;
            ModelSettings.counterRenderStateChanged = 0;

            // The level's request only starts a screenshot if none has been grabbed yet, so at
            // most one picture is taken per ThreeD instance.
            if (PictureGrabbed == false && level.MakeScreenShot == true) {
                MakeScreenshot = true;
            }
            // The screenshot is a full render from a fixed overview camera: arc -55, distance 650,
            // translation (0, 0, 40), with the cursor hidden. It is resolved into
            // HighscoreResolveTexture, and the player's camera is then restored. The normal frame
            // is drawn afterwards over a fresh clear.
            if (MakeScreenshot == true && PictureGrabbed == false) {
                oldCameraArc = GlobalSettings.camera.CameraArc;
                oldCameraDistance = GlobalSettings.camera.CameraDistance;
                oldCameraTranslation = GlobalSettings.camera.CameraTranslation;
                GlobalSettings.camera.CameraArc = -55.0f;
                GlobalSettings.camera.CameraDistance = 650.0f;
                GlobalSettings.camera.CameraTranslation = new Vector3(0.0f, 0.0f, 40.0f);
                GlobalSettings.camera.CameraUpdate();
                GlobalSettings.ShowCursor = false;

                graphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
                graphicsDevice.RenderState.DepthBufferEnable = true;
                graphicsDevice.RenderState.AlphaBlendEnable = false;
                // The shadow map is drawn only when shadows are on, not already rendered and no
                // icon is being grabbed. The shadow pass must come first because the main pass
                // samples shadow.depthTexture.
                if (ModelSettings.withShadow == true && ModelSettings.isShadowRendered == false && ModelSettings.iconGrabbing == false)
                {
                    shadow.BeginShadowMap();
                    DrawScene(gameTime, true);
                    shadow.EndShadowMap();
                }

                DrawScene(gameTime, false);
                // Depth testing and blending are switched off before the back buffer is copied
                // into the texture.
                graphicsDevice.RenderState.DepthBufferEnable = false;
                graphicsDevice.RenderState.AlphaBlendEnable = false;
                graphicsDevice.ResolveBackBuffer(GlobalSettings.HighscoreResolveTexture);

                GlobalSettings.ShowCursor = true;
                GlobalSettings.camera.CameraArc = oldCameraArc;
                GlobalSettings.camera.CameraDistance = oldCameraDistance;
                GlobalSettings.camera.CameraTranslation = oldCameraTranslation;
                GlobalSettings.camera.CameraUpdate();
                MakeScreenshot = false;
                PictureGrabbed = true;
            }

            // The main frame clears colour to black, depth to 1.0 and stencil to 0 before the
            // shadow and scene passes.
            graphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = false;

            if (ModelSettings.withShadow == true && ModelSettings.isShadowRendered == false && ModelSettings.iconGrabbing == false)
            {
                shadow.BeginShadowMap();
                DrawScene(gameTime, true);
                shadow.EndShadowMap();
            }

            DrawScene(gameTime, false);

            // The shadow render target and the depth texture appear as 50×50 thumbnails along the
            // bottom edge. countTextures shifts each one right by 50, so the first is at x 0 and
            // the second at x 50. SaveState restores the render state when the batch ends.
            if (ModelSettings.showInfoScreens == true) {
                int countTextures;
                countTextures = 0;
                if (ModelSettings.withShadow == true) {
                    spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    spriteBatch.Draw(shadow.depthRenderTargetTexture, new Rectangle((0 + (50 * countTextures)), GlobalSettings.PreferredBackBufferHeight - 50, 50, 50), Color.White); countTextures++;
                    spriteBatch.Draw(shadow.depthTexture, new Rectangle((0 + (50 * countTextures)), GlobalSettings.PreferredBackBufferHeight - 50, 50, 50), Color.White); countTextures++;

                    spriteBatch.End();
                }
            }
            if (ModelSettings.showInfoText == true) {
                string infoText;
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                // Shows model, part and face counters, scene counters, the light position, camera
                // values and the cursor and tile positions.
                infoText = "Mo:" + ModelSettings.counterModel+ "; MoPa:" + ModelSettings.counterPart+ "; FaMo:" + ModelSettings.counterFacesModel + " - MoSc:" + ModelSettings.counterModelsScene + "; FaSc:" + ModelSettings.counterFacesScene + "(" + ModelSettings.counterFacesGrid + ") - Li:" + light.Position3;
                infoText = infoText + "\nCam - Dis:" + GlobalSettings.camera.CameraDistance + "; Arc:" + GlobalSettings.camera.CameraArc + "; Tra:" + GlobalSettings.camera.CameraTranslation + ".";
                infoText = infoText + "\nCurPosPoi: " + GlobalSettings.CursorPositionPoint.X + ", " + GlobalSettings.CursorPositionPoint.Y + "; CurPosCel: " + GlobalSettings.CursorPositionCellX + ", " + GlobalSettings.CursorPositionCellY + "; CurTilePos:" + GlobalSettings.CurrentTilePositionX + ", " + GlobalSettings.CurrentTilePositionY + ".";
                // Two black copies offset by (+1, +1) and (-1, -1) around the white text at (70,
                // height - 130) give it an outline. With a height of 720, the white text sits at y
                // 590 and the black copies at 591 and 589.
                spriteBatch.DrawString(GlobalSettings.fontSmall, infoText, new Vector2(71.0f, GlobalSettings.PreferredBackBufferHeight - 129), Color.Black);
                spriteBatch.DrawString(GlobalSettings.fontSmall, infoText, new Vector2(69.0f, GlobalSettings.PreferredBackBufferHeight - 131), Color.Black);
                spriteBatch.DrawString(GlobalSettings.fontSmall, infoText, new Vector2(70.0f, GlobalSettings.PreferredBackBufferHeight - 130), Color.White);
                spriteBatch.End();
            }
            Camera.isRenderingScene = false;
            base.Draw(gameTime);
            #endregion
        }

        /// <summary>
        /// isShadow selects the pass. In the shadow pass, only the landscape, opaque models and
        /// shadow-casting transparent models are drawn. The main pass adds the cursor overlays,
        /// water, blended transparent models and clouds.
        /// </summary>
        private void DrawScene(GameTime gameTime, bool isShadow) {
            ModelSettings.isRenderStateChanged = true;
            
            // The light carries the pass type to the draw calls that receive it.
            light.isShadow = isShadow;

            #region draw landscape
            graphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
            if (ModelSettings.iconGrabbing == false) {
                // While an icon is being grabbed, the landscape is skipped so only models appear.
                landscape.Draw(ref GlobalSettings.camera, ref light, ref gameTime, isShadow, shadow.depthTexture);
            }
            #endregion

            #region draw Models
            if (modelManager != null) {
                // This runs on every pass, so with shadows enabled the model manager is
                // re-initialized twice per frame.
                modelManager.InitializeModels(ref landscape, ref level);
            }
            #endregion

            #region draw Transparentmodels
            // The cursor and cross models are drawn first, and only in the main pass. The Always
            // depth function makes them show through terrain and models. LessEqual is restored
            // straight afterwards.
            graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            if (isShadow == false) {
                // SourceAlpha / InverseSourceAlpha blends each fragment over what is already
                // drawn, in proportion to its alpha.
                colorX.EnableAlphaBlend(Blend.SourceAlpha, Blend.InverseSourceAlpha);
                light.UseAlphaChannel = true;
                for (int j = 0; j < modelManager.modelX.Length; j++) {
                    if (modelManager.GetModelXNumber("Cursor_Green_Trans") == j || modelManager.GetModelXNumber("Cursor_Red_Trans") == j || modelManager.GetModelXNumber("Cursor_Yellow_Trans") == j || modelManager.GetModelXNumber("Cross_Black_Trans") == j) {
                        if (modelManager.modelX[j].InstanceTransformsLength > 0) {                            
                            graphicsDevice.RenderState.DepthBufferFunction = CompareFunction.Always;
                            modelManager.modelX[j].DrawInstances(ref GlobalSettings.camera, ref light, shadow.depthTexture);
                            graphicsDevice.RenderState.DepthBufferFunction = CompareFunction.LessEqual;
                        }
                    }
                }
                light.UseAlphaChannel = false;
                colorX.DisableAlphaBlend();
            }
            #endregion

            #region draw Opaquemodels            
            // Every opaque model with at least one instance is drawn in both passes, so opaque
            // models also cast shadows into the depth map.
            if (modelManager != null) {
                for (int j = 0; j < modelManager.modelX.Length; j++) {
                    if (modelManager.modelX[j].Transparent == false) {
                        if (modelManager.modelX[j].InstanceTransformsLength > 0) {
                            modelManager.modelX[j].DrawInstances(ref GlobalSettings.camera, ref light, shadow.depthTexture);
                        }
                    }
                }
            }
            #endregion

            #region draw water            
            // Water appears only in the main pass and not while an icon is being grabbed.
            if (isShadow == false) {
                if (ModelSettings.iconGrabbing == false) {
                    graphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
                    water.Draw(ref GlobalSettings.camera, ref gameTime);
                }
            }
            #endregion

            #region draw buildings, each instance to it's position
            if (modelManager != null) {
                #region draw transparent textureX
                // Blended transparent models are handled in four groups. Ordinary ones receive
                // shadows. The cursor and cross are drawn again, without shadows. Tornado cones
                // use depth testing with no culling. Arrows are drawn twice.
                if (isShadow == false) {
                    graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
                    colorX.EnableAlphaBlend(Blend.SourceAlpha, Blend.InverseSourceAlpha);
                    light.UseAlphaChannel = true;
                    for (int j = 0; j < modelManager.modelX.Length; j++) {
                        if (modelManager.modelX[j].Transparent == true && modelManager.modelX[j].InstanceTransformsLength > 0) {
                            if (modelManager.GetModelXNumber("Cursor_Red_Trans") != j
                                && modelManager.GetModelXNumber("Cursor_Green_Trans") != j
                                && modelManager.GetModelXNumber("Cursor_Yellow_Trans") != j
                                && modelManager.GetModelXNumber("Cross_Black_Trans") != j
                                && modelManager.GetModelXNumber("Arrow_Red_Trans") != j
                                && modelManager.GetModelXNumber("Arrow_Green_Trans") != j
                                && modelManager.GetModelXNumber("Arrow_Blue_Trans") != j
                                && modelManager.GetModelXNumber("Arrow_Yellow_Trans") != j
                                && modelManager.GetModelXNumber("Tornado_Cone_Small") != j
                                && modelManager.GetModelXNumber("Tornado_Cone_Big") != j
                                ) {
                                modelManager.modelX[j].DrawInstances(ref GlobalSettings.camera, ref light, shadow.depthTexture);
                            }
                            else if (modelManager.GetModelXNumber("Cursor_Green_Trans") == j || modelManager.GetModelXNumber("Cursor_Red_Trans") == j || modelManager.GetModelXNumber("Cursor_Yellow_Trans") == j || modelManager.GetModelXNumber("Cross_Black_Trans") == j) {
                                modelManager.modelX[j].DrawInstances(ref GlobalSettings.camera, ref light, null);
                            }
                            else if (modelManager.GetModelXNumber("Tornado_Cone_Small") == j || modelManager.GetModelXNumber("Tornado_Cone_Big") == j) {
                                // Turning culling off shows both the inside and outside of the
                                // cone. Afterwards culling returns to counter-clockwise and depth
                                // testing is switched off.
                                graphicsDevice.RenderState.DepthBufferEnable = true;
                                graphicsDevice.RenderState.CullMode = CullMode.None;
                                modelManager.modelX[j].DrawInstances(ref GlobalSettings.camera, ref light, null);
                                graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
                                graphicsDevice.RenderState.DepthBufferEnable = false;
                            }
                            else {
                                // Arrows draw with clockwise faces culled first and then with
                                // counter-clockwise faces culled. This puts the faces on one side
                                // down before the other, so blending composes in a fixed order.
                                graphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
                                modelManager.modelX[j].DrawInstances(ref GlobalSettings.camera, ref light, null);
                                graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
                                modelManager.modelX[j].DrawInstances(ref GlobalSettings.camera, ref light, null);
                            }
                        }
                    }
                    light.UseAlphaChannel = false;
                    colorX.DisableAlphaBlend();
                    #endregion
                }
                else
                {
                    #region draw transparent textureX that have shadows
                    // In the shadow pass, every transparent model except the cursors, cross and
                    // stilts casts a shadow, including arrows and tornado cones.
                    graphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
                    for (int j = 0; j < modelManager.modelX.Length; j++) {
                        if (modelManager.modelX[j].Transparent == true && modelManager.modelX[j].InstanceTransformsLength > 0
                            && modelManager.GetModelXNumber("Cursor_Red_Trans") != j
                            && modelManager.GetModelXNumber("Cursor_Green_Trans") != j
                            && modelManager.GetModelXNumber("Cursor_Yellow_Trans") != j
                            && modelManager.GetModelXNumber("Cross_Black_Trans") != j
                            && modelManager.GetModelXNumber("Stilts_Trans") != j
                            ) {
                            modelManager.modelX[j].DrawInstances(ref GlobalSettings.camera, ref light, shadow.depthTexture);
                        }
                    }
                    #endregion
                }
            }
            #endregion

            #region draw clouds
            // Clouds are drawn last, only in the main pass and not while an icon is being grabbed.
            if (isShadow == false) {
                if (ModelSettings.iconGrabbing == false) {
                    graphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
                    cloud.Draw(ref GlobalSettings.camera, ref gameTime);
                }
            }
            #endregion
        }

        #endregion
    }
}
