using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Diagnostics;
using System.Threading;

namespace Megalopolis
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself.
    /// </summary>
    class MainMenuLoadingScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Created once in LoadContent and reused afterwards. ModelManager and TextureManager
        /// receive it by ref, so content they load shares this manager.
        /// </summary>
        ContentManager contentManager;
        SpriteBatch spriteBatch;

        GameScreen[] screensToLoad;

        /// <summary>
        /// Draws the loading animation while Update blocks the main thread with loading. A Thread
        /// can be started only once, so Start is reached only on the first load.
        /// </summary>
        Thread backgroundThread;
        /// <summary>
        /// Manual reset, so once Set is called, every later WaitOne in the worker returns true and
        /// its loop ends.
        /// </summary>
        EventWaitHandle backgroundThreadExit;

        Texture2D textureLoadingAnimation;
        Texture2D textureLogo;

        GameTime loadStartTime;

        /// <summary>
        /// When false, Draw only clears the screen, and neither the logo nor the animation is
        /// shown.
        /// </summary>
        bool loadingIsSlow;

        /// <summary>
        /// Set from Draw, never from Update. Update does no loading until this is true.
        /// </summary>
        bool otherScreensAreGone;

        #region LoadModel

        /// <summary>
        /// Guards the heavy load, the thread start and the thread join. Update keeps running after
        /// the load until ScreenRemoved becomes true, so this must stay true afterwards.
        /// </summary>
        bool modelManagerInitialized = false;
        float RotationAngle;
        /// <summary>
        /// Advances 0.025 per Draw, which is 1.6 frames at 64 frames per unit. After 10 draws it
        /// reaches 0.25, which is frame 16: row 1, column 0.
        /// </summary>
        float animationTimer = 0;

        #endregion

        #endregion

        #region Initialization


        /// <summary>
        /// The constructor is private: loading screens are activated via the
        /// static Load method.
        /// </summary>
        private MainMenuLoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                                  GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            // Update removes this screen and adds the target screens only once this is true.
            this.ScreenRemoved = false;
            animationTimer = 0;

            // Update skips loading while ScreenState is TransitionOn. These 0.1 s transitions keep
            // that wait short.
            TransitionOnTime = TimeSpan.FromSeconds(0.1);
            TransitionOffTime = TimeSpan.FromSeconds(0.1);
        }


        /// <summary>
        /// Factory method for creating a new LoadingScreen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                      PlayerIndex? controllingPlayer,
                                      params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

               // Create and activate the loading screen.
            MainMenuLoadingScreen loadingScreen = new MainMenuLoadingScreen(screenManager,
                                                        loadingIsSlow, screensToLoad);

            // Every screen present before this call has been told to exit. The loading screen then
            // waits in Draw until it is the only screen left.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        #endregion

        #region Overrides

        public override void LoadContent()
        {
            // Shared variables
            this.spriteBatch = this.ScreenManager.SpriteBatch;

            // Own variables
            if (this.contentManager == null)
                this.contentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            // Created here but started only in Update, after the other screens are gone.
            this.backgroundThread = new Thread(this.BackgroundWorkerThread);
            this.backgroundThreadExit = new ManualResetEvent(false);

            this.textureLoadingAnimation = contentManager.Load<Texture2D>("Texture\\Menu\\Monkey"); /* Loading animation */
            this.textureLogo = contentManager.Load<Texture2D>("Texture\\Menu\\miss_logo"); /* Studio logo */
            
            base.LoadContent();
        }

        /// <summary>
        /// Nacita sa systém pre spúštanie zvukových efektov a hudby.
        /// </summary>
        public static void InitializeSoundSystem()
        {
            // The null check makes repeated calls do nothing. The intro cue and the menu track
            // start only when the sound system is first created.
            if (GlobalSettings.SoundSystem == null)
            {
                GlobalSettings.SoundSystem = new SoundSystem();

                GlobalSettings.SoundSystem.Play2DCue(Sounds.monkey_intro);
                GlobalSettings.MenuCue = GlobalSettings.SoundSystem.Play2DCue(Sounds.menu_track_1);
            }
        }

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs first so that ScreenState reflects this frame's transition before the check
            // below.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (this.otherScreensAreGone && this.ScreenState != ScreenState.TransitionOn)
            {
                /* Inicializuje a nacita sa model manager, ktory sluzi na dynamicke
                 * nacitavanie modelov, texturovanich modelov aj animacii,
                 * ak este nie je nacitany */
                #region LoadModelManager

                if (!this.modelManagerInitialized)
                {
                    if (this.backgroundThread != null)
                    {
                        // Anchor for the GameTime that the worker builds. Its totals are this time
                        // plus the last interval only, not the sum of all intervals.
                        loadStartTime = gameTime;

                        // Start up a second thread that will continuously draw an animation
                        // while this load is taking place. We must use a second thread because the
                        // main thread will be busy loading content.
                        this.backgroundThread.Start();
                    }

                    /* Nacita sa zvukovy managaer */
                    InitializeSoundSystem();

                    // Runs after the sound system starts, so the intro cue plays during the rest
                    // of the load.
                    GlobalSettings.LoadGameData();
                    GlobalSettings.ModelManager = new ModelManager(this.ScreenManager.Game, ref this.contentManager, ref GlobalSettings.GraphicsDevice);
                    this.ScreenManager.Game.Components.Add(GlobalSettings.ModelManager);

                    GlobalSettings.TextureManager = new TextureManager(this.ScreenManager.Game, ref this.contentManager);
                    this.ScreenManager.Game.Components.Add(GlobalSettings.TextureManager);

                    /* Nacitavaju sa textury pozadia menu */
                    GlobalSettings.TextureBackground = new Texture2D[7];
                    // Loads Background_0 through Background_6. The array length alone sets how
                    // many are read.
                    for (int i = 0; i < GlobalSettings.TextureBackground.Length; i++)
                        GlobalSettings.TextureBackground[i] = this.contentManager.Load<Texture2D>("Texture\\Menu\\Background_" + i);

                    GlobalSettings.TextureLogo = this.contentManager.Load<Texture2D>("Texture\\Menu\\Logo");
                    GlobalSettings.TextureLogoChars = this.contentManager.Load<Texture2D>("Texture\\Menu\\Logo_Chars");

                    // The exit event must be set before Join. The worker leaves its loop only when
                    // WaitOne sees the event, so a Join alone would never return.
                    if (this.backgroundThread != null)
                    {
                        // Shut down the background thread.
                        this.backgroundThreadExit.Set();
                        this.backgroundThread.Join();
                    }

                    // Set only after the join, so the thread start and the loading never repeat on
                    // later updates.
                    this.modelManagerInitialized = true;
                }

                #endregion

                // Otherwise this is the first update since all the other screens left.
                // Time to actually perform the load.

                ExitScreen(false);

                /* Remove this screen, and add the GameplayScreen. */
                if (this.ScreenRemoved)
                {
                    // This screen is removed before the targets are added. Null entries in
                    // screensToLoad are skipped.
                    this.ScreenManager.RemoveScreen(this);

                    foreach (GameScreen screen in this.screensToLoad)
                    {
                        if (screen != null)
                            this.ScreenManager.AddScreen(screen, ControllingPlayer);
                    }

                    // Tell the game class that we're changing screens
                    ScreenManager.Game.ResetElapsedTime();
                }

               
            }
         
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            /* Draw the components of loading screen. */
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            /* If we are the only active screen, that means all the previous screens
                are gone. Which means we're ready to load the MainMenu */
            if (ScreenState == ScreenState.Active &&
                ScreenManager.GetScreens().Length == 1)
            {
                // Active and the only screen on the stack, so every earlier screen has finished
                // exiting.
                this.otherScreensAreGone = true;
            }

          

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load fast enough that
            // this is not necessary.
            if (this.loadingIsSlow)
            {
                byte fade = TransitionAlpha;
                ScreenManager.GraphicsDevice.Clear(Color.Black);
          

                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
       
                Vector2 msgSize = GlobalSettings.fontLarge.MeasureString("Lantern Orbit Studio presents ...");
                     
                Vector2 msgPosition = (viewportSize - msgSize) / 2;
                Color color = new Color(255, 255, 255, fade);

                spriteBatch.Begin();

                /* Draws the studio logo.*/
                spriteBatch.Draw(this.textureLogo, new Vector2(viewportSize.X / 2 - (this.textureLogo.Width / 2), viewportSize.Y / 2 - (this.textureLogo.Height / 2)), Color.White);
                spriteBatch.DrawString(GlobalSettings.fontLarge, "Lantern Orbit Studio presents ...", msgPosition, color);

                msgPosition.X = msgPosition.X + (msgSize.X + this.textureLoadingAnimation.Width / 16);
                msgPosition.Y = msgPosition.Y + (msgSize.Y / 2) - 20;

                this.animationTimer = this.animationTimer + 0.025f;
                // Frame index 0..63 on a 16 by 4 sprite sheet.
                int frame = ((int)(this.animationTimer * 64)) % 64;

                // The destination is one cell, centered horizontally, with its top one cell height
                // above three quarters of the viewport. The source cell is column frame % 16 and row
                // frame / 16, so frame 37 picks column 5, row 2.
                spriteBatch.Draw(this.textureLoadingAnimation,
                                new Rectangle(viewport.Width / 2 - this.textureLoadingAnimation.Width / (16 * 2),
                                            viewport.Height / 4 * 3 - this.textureLoadingAnimation.Height / (4),
                                            this.textureLoadingAnimation.Width / 16,
                                            this.textureLoadingAnimation.Height / 4),
                                            new Rectangle((int)(this.textureLoadingAnimation.Width / 16f) * (frame % 16), (int)(this.textureLoadingAnimation.Height / 4f) * (frame / 16),
                                            this.textureLoadingAnimation.Width / 16, this.textureLoadingAnimation.Height / 4), 
                                            Color.White);

                spriteBatch.End();
            }
        }


        /// <summary>
        /// Worker thread draws the loading animation while the GameplayScreen
        /// is being loaded. 
        /// </summary>
        void BackgroundWorkerThread()
        {
            // Calculate the updated frame.
            long previousTicks = Stopwatch.GetTimestamp();

            // The 100 ms timeout paces drawing to about ten frames per second. It returns true
            // once backgroundThreadExit is set.
            while (!this.backgroundThreadExit.WaitOne(100, false))
            {
                GameTime gameTime = GetGameTime(ref previousTicks);
                float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

             
                // Update our animation.
                this.RotationAngle += time;

                float circle = MathHelper.Pi * 2;

                // Keeps the angle within [0, 2π).
                this.RotationAngle %= circle;

                // Draws and presents from this thread while the main thread is busy loading.
                this.DrawLoadAnimation(gameTime);

            }
        }


        /// <summary>
        /// Gets a GameTime object representing the time of the current frame, using
        /// whatever high precision timer is needed to accurately represent the short
        /// per-frame interval.
        /// </summary>
        GameTime GetGameTime(ref long previousTicks)
        {
            long currentTicks = Stopwatch.GetTimestamp();

            long elapsedTicks = currentTicks - previousTicks;
            previousTicks = currentTicks;

            // Converts Stopwatch ticks into 100 ns TimeSpan ticks. For example, 300,000 ticks at a
            // Frequency of 3,000,000 give 0.1 s, or 1,000,000 TimeSpan ticks. Multiplying before
            // dividing keeps sub-tick precision.
            TimeSpan elapsed = TimeSpan.FromTicks(elapsedTicks * TimeSpan.TicksPerSecond / Stopwatch.Frequency);

            return new GameTime(loadStartTime.TotalRealTime + elapsed, elapsed, loadStartTime.TotalGameTime + elapsed, elapsed);
        }

        /// <summary>
        /// Draws the background screens without swapping frames.
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // The device can be missing or disposed when the game shuts down while this thread
            // still runs.
            if (this.ScreenManager.GraphicsDevice == null || this.ScreenManager.GraphicsDevice.IsDisposed)
                return;
            // Any exception thrown while drawing is swallowed, so the worker keeps looping until
            // the exit event is set.
            try
            {
                this.ScreenManager.GraphicsDevice.Clear(Color.Black);
                Draw(gameTime);
                this.ScreenManager.GraphicsDevice.Present();
            }
            catch { }
        }

        #endregion

    }
}
