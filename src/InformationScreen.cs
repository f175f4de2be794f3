using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using Megalopolis.SoftBody;
using Megalopolis.SoftBody.Simulations;
using Megalopolis.SoftBody.Integrators;
using Megalopolis.SoftBody.Constraints;
using Megalopolis.SoftBody.ForceGenerators;
using Megalopolis.Primitives;
using Megalopolis.Main;


// Represents the second screen of the game, currently there are three use cases:
// * show the controller help
// * tell the player how you can win the game
// * show credits

namespace Megalopolis
{
    /// <summary>
    /// Screen that shows one of three views chosen by the image string: "Controller", "HowYouWin"
    /// or "Credits". Any other value draws only the background and the continue prompt, and the
    /// first A or Start closes it.
    /// </summary>
    class InformationScreen : GameScreen
    {
        ContentManager contentManager;
        SpriteBatch spriteBatch;

        // used for the distinction which texture will be loaded
        private string image;
        
        // texture for the window
        Texture2D textureController;
        /// <summary>
        /// Shared background array from GlobalSettings. Draw indexes entries 2, 5 and 6, so it must
        /// hold at least seven textures.
        /// </summary>
        Texture2D[] textureBackground;

        // the texture for the credit image
        Texture2D textureCredits;
        // the credit position
        Vector2 creditPosition = new
            Vector2(GlobalSettings.PreferredBackBufferWidth * 0.2f,
            GlobalSettings.PreferredBackBufferHeight * 0.2f);

        // store the camera of the scene
        CameraComponent cameraComponent;
        
        //=====================================
        // how you can win the game help content
        //=====================================
        
        // scroll position of the credits
        float position;

        // this is for exiting the credits
        bool exitNow;

        // number of planes in this scene
        int clothPlaneNumber = 6;

        // which cloth plane to display
        int clothPlaneCurrent;

        // cloth parameters
        int length = 16;
        /// <summary>
        /// The cloth is 16 by 9 units, split into 12 by 7 segments. The segment count along the
        /// length also picks the top right vertex used for the corner constraint.
        /// </summary>
        int width = 9;
        int lengthSegments = 12;
        int widthSegments = 7;

        /// <summary>
        /// Mass, stiffness and damping go to every ClothSim, so all six panels behave the same.
        /// </summary>
        float clothMass = 1;

        float structStiffness = 10;
        float structDamping = 0.2f;

        float shearStiffness = 10;
        float shearDamping = 0.2f;

        float bendStiffness = 10;
        float bendDamping = 0.2f;

        /// <summary>
        /// Drag for the shared Verlet integrator. One integrator instance serves every simulation.
        /// </summary>
        float drag = 0.02f;

        // determines wether the planes should blend out/in
        bool isBlendingAnimation;

        // simulation parameters
        Integrator integrator;
        Gravity gravity;

        // array for storing the planes
        TexturedPlane[] clothPlane;

        // for storing the simulation
        ClothSim[] clothSim;

        // point constraint for the corners
        SoftBody.Constraints.PointConstraint[] topLeftCorner;
        SoftBody.Constraints.PointConstraint[] topRightCorner;
        
        
        /// <summary>
        /// This constructor leaves image null, so no case in LoadContent, Update or Draw matches.
        /// Only the background and the prompt are drawn.
        /// </summary>
        public InformationScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            position = 0.0f;

            exitNow = false;
        }

        /// <summary>
        /// image must match one of the case strings exactly, case included, or nothing is loaded
        /// for it.
        /// </summary>
        public InformationScreen(string image)
        {
            this.image = image;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            position = 0.0f;

            exitNow = false;
        }


        /// <summary>
        /// A private ContentManager is created only once, so UnloadContent releases only what this
        /// screen loaded.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            if (contentManager == null)
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            textureBackground = GlobalSettings.TextureBackground;
            
            switch (image)
            {
                case ("Controller"):
                    textureController = contentManager.Load<Texture2D>(@"Texture\GUI\Screen_Controller_Help");
                    break;

                // The camera must exist before InitClothScene, because every TexturedPlane takes
                // it in its constructor.
                case ("HowYouWin"):
                    // load the camera instance
                    cameraComponent = new CameraComponent(new Vector3(0.0f, -4.5f, 15.8f),
                                                           new Vector3(0.0f, -4.5f, 0.0f),
                                                           Vector3.UnitY);

                    // Planes are built and simulated first, and their textures are loaded
                    // afterwards through this screen's content manager.
                    InitClothScene();

                    for (int i = 0; i < clothPlane.Length; i++)
                    {
                        clothPlane[i].LoadContent(contentManager);
                    }

                    break;

                case ("Credits"):
                    textureCredits = contentManager.Load<Texture2D>(@"Texture\Menu\Background_Credits");
                    break;
            }
        }
        // InitClothScene for the help scene
        void InitClothScene()
        {
            // for storing num planes
            clothPlane = new TexturedPlane[clothPlaneNumber];

            // for storing the sims
            clothSim = new ClothSim[clothPlaneNumber];

            // point constraint after each plane
            // for the upper left and right corners
            topLeftCorner = new SoftBody.Constraints.PointConstraint[clothPlaneNumber];
            // One pair of corner pins per panel. Each pin holds a top vertex in place so the cloth
            // hangs from it.
            topRightCorner = new SoftBody.Constraints.PointConstraint[clothPlaneNumber];
            
            integrator = new VerletNoVelocityIntegrator(drag);
            
            gravity = new Gravity(new Vector3(0.0f, -9.81f, 0.0f));

            // init
            for (int i = 0; i < clothPlane.Length; i++)
            {
                // instantiate each plane with specifig dimensions and textures
                clothPlane[i] = new TexturedPlane(ScreenManager.GraphicsDevice, 
                                    length, width, lengthSegments, widthSegments,
                                    @"Texture\HowToPlay\HowToPlay_" + i,
                                    cameraComponent);
                // Initialize must run before ClothSim is built, since the simulation reads the
                // plane's vertices.
                clothPlane[i].Initialize();

                // instantiate the cloth simulation
                clothSim[i] = new ClothSim(clothPlane[i],
                                            clothMass,
                                            structStiffness, structDamping,
                                            shearStiffness, shearDamping,
                                            bendStiffness, bendDamping);

                // Two passes per step keep the springs and pins close to their rest state. More
                // passes make the cloth stiffer and cost more time.
                clothSim[i].ConstraintIterations = 2;

                clothSim[i].AddGlobalForceGenerator(gravity);

                // create the upper corner constraints
                topLeftCorner[i] = new SoftBody.Constraints.PointConstraint(
                    clothSim[i].SimVertices[0].CurrPosition, clothSim[i].SimVertices[0]);
                // finally add to constraint list
                clothSim[i].Constraints.Add(topLeftCorner[i]);

                // Vertex 0 and vertex lengthSegments are taken as the two ends of the top edge.
                // Here that is 0 and 12 on a 13-vertex row.
                topRightCorner[i] = new SoftBody.Constraints.PointConstraint(
                    clothSim[i].SimVertices[lengthSegments].CurrPosition,
                    clothSim[i].SimVertices[lengthSegments]);
                // finally add to constraint list
                clothSim[i].Constraints.Add(topRightCorner[i]);

                clothSim[i].Integrator = integrator;

                // The pins are pushed 0.1 outward so the top edge starts slightly stretched
                // instead of slack.
                topLeftCorner[i].PointX += -0.1f;
                topRightCorner[i].PointX += 0.1f;
            }
        }


        public override void UnloadContent()
        {
            contentManager.Unload();
        }


        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // exitNow is set by the credits Draw when the scroll ends. It acts like a button
            // press, so the credits close without input.
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer.Value) ||
                input.IsNewButtonPress(Buttons.Start, ControllingPlayer.Value) || exitNow)
            {
                switch (image)
                {
                    // next plane or back to gamescreen
                    case ("HowYouWin"):
                        // Moving to the next panel starts the blend-out of the previous one. After
                        // the sixth panel the index equals clothPlaneNumber and the screen exits.
                        clothPlaneCurrent++;

                        if (clothPlaneCurrent < clothPlaneNumber)
                        {
                            isBlendingAnimation = true;
                        }

                        else
                        {
                            ExitScreen(true);
                            isBlendingAnimation = false;
                        }

                        break;

                    default:
                        ExitScreen(true);
                        break;
                }
            }

            // B always closes the screen, even in the middle of the panels.
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer.Value))
            {
                ExitScreen(true);
            }

            base.HandleInput(input, gameTime);
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                bool coveredByOtherScreen)
        {   
            switch (image)
            {
                // windy effect in the view
                case ("HowYouWin"):
                    // update the last cloth plane to give the cloth some nice wind-effect
                    if (clothPlaneCurrent > 0)
                    {
                        // The outgoing panel is still simulated so it keeps moving while it blows
                        // away.
                        clothSim[clothPlaneCurrent - 1].Update(gameTime);
                    }
                    
                    // This guard stops an out-of-range access once the last panel has been passed.
                    if (clothPlaneCurrent < clothPlaneNumber)
                    {
                        // get the current simulation
                        clothSim[clothPlaneCurrent].Update(gameTime);

                        // The pins sway by sin(t)/800 and similar amounts each frame. Different
                        // divisors give each corner its own amplitude. At t=1.57 s the left pin's
                        // X moves by about 0.00125.
                        topLeftCorner[clothPlaneCurrent].PointX += 
                            ((float)Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 1000.0) / 800.0f);

                        topRightCorner[clothPlaneCurrent].PointX -=
                            ((float)Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 1000.0) / 700.0f);
                        topLeftCorner[clothPlaneCurrent].PointY +=
                            ((float)Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 1000.0) / 800.0f);

                        topRightCorner[clothPlaneCurrent].PointY +=
                            ((float)Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 1000.0) / 900.0f);
                    }

                    // blending animation
                    if (isBlendingAnimation)
                    {
                        // isBlendingAnimation is only set after clothPlaneCurrent has been
                        // incremented, so the index here is at least 0. The previous panel drifts
                        // sideways and toward the camera each frame and is never reset.
                        topRightCorner[clothPlaneCurrent - 1].PointX += 0.05f;
                        topLeftCorner[clothPlaneCurrent - 1].PointX += 0.12f;

                        topRightCorner[clothPlaneCurrent - 1].PointZ += 0.1f;
                        topLeftCorner[clothPlaneCurrent - 1].PointZ += 0.05f;
                    }

                    break;
            }
            
            // false is passed on purpose so the screen keeps transitioning and updating even when
            // another screen covers it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        public override void Draw(GameTime gameTime)
        {
            // get the full viewport
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // local sprite rectangle
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // get transitioned alpha value
            byte fade = TransitionAlpha;

            // draw can only be here, otherwise texture is not rendered
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            switch (image)
            {
                case ("Controller"):
                    // seems to be quick and dirty hack, but it works good and fast
                    // check if the game is paused
                    if (GlobalSettings.gameIsPaused)
                    {
                        // draw the background
                        spriteBatch.Draw(textureBackground[6], fullscreen,
                                        new Color(fade, fade, fade, fade));
                    }

                    else
                    {
                        // The alpha follows the player's gamma setting. For example, a gamma of
                        // 0.5 gives 100 + 50 = 150. Values above 1.55 go past 255 when cast to
                        // byte.
                        spriteBatch.Draw(textureBackground[5], fullscreen,
                                         new Color(248, 248, 248, (byte)(100.0f + GlobalSettings.playerSettings.playerGamma * 100.0f)));
                    }

                    // draw the texture
                    spriteBatch.Draw(textureController, fullscreen,
                                     new Color(fade, fade, fade, fade));

                    break;

                case ("HowYouWin"):
                    // check if the game is paused
                    if (GlobalSettings.gameIsPaused)
                    {
                        // draw the background
                        spriteBatch.Draw(textureBackground[5], fullscreen,
                                        new Color(fade, fade, fade, fade));
                    }

                    else
                    {
                        spriteBatch.Draw(textureBackground[5], fullscreen,
                                         new Color(248, 248, 248, (byte)(100.0f + GlobalSettings.playerSettings.playerGamma * 100.0f)));
                    }

                    break;

                case ("Credits"):
                    spriteBatch.Draw(textureBackground[5], fullscreen,
                                     new Color(248, 248, 248, (byte)(100.0f + GlobalSettings.playerSettings.playerGamma * 100.0f)));

                    // draw background here first
                    spriteBatch.Draw(textureBackground[2], fullscreen, Color.White);

                    // credit text movement
                    {
                        int visibleHeight;
                        int scrolled = 0;
                        int clipped = 0;

                        // position counts frames since the credits started. scrolled is how many pixels
                        // of the image have scrolled up from the bottom edge.
                        if (position >= 0.0f)
                        {
                            scrolled = (int)position;
                        }

                        // check for the end here...when the image is to big to
                        // display without distortion
                        // exit the screen
                        if (position >= (textureCredits.Height + viewport.Height))
                        {
                            exitNow = true;
                        }

                        // visible height of the image on the viewport
                        visibleHeight = scrolled;
                        // we need scroll effect till the texture is over
                        if (visibleHeight > textureCredits.Height)
                        {
                            // reset it
                            visibleHeight = textureCredits.Height;
                            // visibleHeight has just been set to the texture height, so clipped is always 0 here.
                            clipped = visibleHeight - textureCredits.Height;
                        }

                        // The speed is one pixel per drawn frame, so the scroll rate depends on
                        // the frame rate.
                        position += 1.0f; // the credits speed

                        // renders the credits, just one picture
                        spriteBatch.Draw(textureCredits, new Rectangle((viewport.Width / 2) - (textureCredits.Width / 2), viewport.Height - scrolled, textureCredits.Width, visibleHeight - clipped),
                                                        new Rectangle(clipped, 0, textureCredits.Width,
                                                                       visibleHeight), new Color(fade, fade, fade, fade));
                    }

                    break;
            }
            spriteBatch.End();


            // The cloth is drawn after spriteBatch.End so its 3D render state is not mixed into
            // the sprite batch. Culling is turned off so both sides of the waving cloth show.
            if (image == "HowYouWin")
            {
                ScreenManager.GraphicsDevice.RenderState.CullMode = CullMode.None;

                // no crashes if clothPlaneCurrent = clothPlaneNumber
                if (clothPlaneCurrent < clothPlaneNumber)
                {
                    // At most two panels are drawn: the current one and the one blowing away.
                    clothPlane[clothPlaneCurrent].Draw(gameTime);
                }

                if (clothPlaneCurrent > 0)
                {
                    clothPlane[clothPlaneCurrent - 1].Draw(gameTime);
                }
            }

            // after everything draw the text on top, so it gets visible
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            {
                // Only the alpha of this color is used, so the prompt fades in and out with the
                // transition.
                Color keyboardKeyColor = new Color(32, 32, 32, TransitionAlpha);
                // XBox 360 Controller button and key color
                Color controllerKeyColor = new Color(255, 255, 255, TransitionAlpha);

                // draw (start) key and A button
                spriteBatch.DrawString(GlobalSettings.fontLarge, "Press",
                                                              new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 -
                                                              GlobalSettings.fontLarge.MeasureString(
                                                              "Press     or     to Continue").X / 2),
                                                              GlobalSettings.PreferredBackBufferHeight - 55), new Color(Color.White.R, Color.White.G, Color.White.B, keyboardKeyColor.A),
                                                              0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

                // fontController maps this character to a controller button glyph. The gaps of
                // spaces in the measuring string leave room for it, and the -85 and 0.5 scale
                // place it within the text line.
                spriteBatch.DrawString(GlobalSettings.fontController, "%",
                                                          new Vector2(((GlobalSettings.PreferredBackBufferWidth / 2 -
                                                          GlobalSettings.fontLarge.MeasureString(
                                                          "Press     or     to Continue").X / 2)
                                                          + GlobalSettings.fontLarge.MeasureString("Press ").X),
                                                          GlobalSettings.PreferredBackBufferHeight - 85), controllerKeyColor,
                                                          0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                spriteBatch.DrawString(GlobalSettings.fontLarge, "or",
                                                          new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 -
                                                          GlobalSettings.fontLarge.MeasureString(
                                                          "Press     or     to Continue").X / 2) +
                                                          GlobalSettings.fontLarge.MeasureString("Press     ").X,
                                                          GlobalSettings.PreferredBackBufferHeight - 55), new Color(Color.White.R, Color.White.G, Color.White.B, keyboardKeyColor.A),
                                                          0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

                spriteBatch.DrawString(GlobalSettings.fontController, "'",
                                                                                              new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 -
                                                                                              GlobalSettings.fontLarge.MeasureString(
                                                                                              "Press     or     to Continue").X / 2) +
                                                                                              // add the offset for the key
                                                                                              GlobalSettings.fontLarge.MeasureString("Press     or ").X,
                                                                                              GlobalSettings.PreferredBackBufferHeight - 85), controllerKeyColor,
                                                                                              0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                spriteBatch.DrawString(GlobalSettings.fontLarge, "to Continue",
                      new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 -
                      GlobalSettings.fontLarge.MeasureString(
                      "Press     or     to Continue").X / 2) +
                      GlobalSettings.fontLarge.MeasureString("Press     or     ").X,
                      GlobalSettings.PreferredBackBufferHeight - 55), new Color(Color.White.R, Color.White.G, Color.White.B, keyboardKeyColor.A),
                      0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
    }
}
