using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// The screens from the bottom to the top. The loading screens read it from their worker
        /// thread while Update adds and removes screens, so every access holds its lock.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();

        /// <summary>
        /// The screens still to update in this frame, taken from the top. Only Update and
        /// RemoveScreen touch it, both on the game's thread.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        /// <summary>
        /// The one input state, updated in place every frame.
        /// </summary>
        InputState input = new InputState();

        SpriteBatch spriteBatch;

        /// <summary>
        /// A white pixel, stretched and tinted black by FadeBackBufferToBlack.
        /// </summary>
        Texture2D blankTexture;

        /// <summary>
        /// Set once LoadContent has run. Screens added before that load with the manager.
        /// </summary>
        bool isLoaded;

        #endregion

        #region Properties

        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Loads the shared sprite batch, the global fonts and the content of every screen
        /// added so far.
        /// </summary>
        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);

            blankTexture = new Texture2D(GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            blankTexture.SetData(new Color[] { Color.White });

            // GlobalSettings declares the fonts; the screens draw with them from the first frame.
            GlobalSettings.fontSmall = content.Load<SpriteFont>("Font\\Miramonte_small");
            GlobalSettings.fontMedium = content.Load<SpriteFont>("Font\\Miramonte_medium");
            GlobalSettings.fontMediumLarge = content.Load<SpriteFont>("Font\\Miramonte_mediumlarge");
            GlobalSettings.fontLarge = content.Load<SpriteFont>("Font\\Miramonte_large");
            GlobalSettings.fontController = content.Load<SpriteFont>("Font\\Controller");

            isLoaded = true;

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in GetScreens())
            {
                screen.LoadContent();
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(GetScreens());

            // With the game window in the background no screen gets the focus.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input, gameTime);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Tells each screen to draw itself, from the bottom up. The screens begin and end the
        /// sprite batch themselves.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in GetScreens())
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isLoaded)
            {
                screen.LoadContent();
            }

            lock (screens)
            {
                screens.Add(screen);
            }
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed. The screen is unloaded but not disposed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            bool removed;

            lock (screens)
            {
                removed = screens.Remove(screen);
            }

            screensToUpdate.Remove(screen);

            // A screen leaves only once, so its content is unloaded only once.
            if (removed && isLoaded)
            {
                screen.UnloadContent();
            }
        }

        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            lock (screens)
            {
                return screens.ToArray();
            }
        }

        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, (byte)alpha));

            spriteBatch.End();
        }

        #endregion
    }
}
