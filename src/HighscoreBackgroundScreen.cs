/*
 * Draws the backdrop shown under the highscore screens, faded in and out by the screen's
 * transition alpha. LoadContent fetches a background image and a picture-border texture through
 * the screen's own ContentManager, and UnloadContent releases them. Each frame Draw clears to
 * black and then chooses between two looks: when ThreeD.PictureGrabbed is set it draws the
 * captured GlobalSettings.HighscoreResolveTexture tilted, with the border added on top; otherwise
 * it draws the dimmed background image.
 */
namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Highscore background screen which lays as a background under all other screens.
    /// </summary>
    class HighscoreBackgroundScreen : GameScreen
    {
        #region Declaration
        private ContentManager contentManager;
        private SpriteBatch spriteBatch;
        private Texture2D textureBackground;
        private Texture2D pictureBorder;
        #endregion

        #region Constructor
        /// <summary>
        /// Initialize background screen.
        /// </summary>
        public HighscoreBackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        #endregion

        #region LoadContent
        /// <summary>
        /// Load the background and the picture border textures.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
            // The ContentManager is created only on the first load, so loading again reuses it
            // rather than replacing it.
            if (contentManager == null)
            {
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            textureBackground = contentManager.Load<Texture2D>("Texture\\Menu\\Background_Highscore_Image");
            pictureBorder = contentManager.Load<Texture2D>("Texture\\Effect\\Picture_Border");
        }
        #endregion

        #region UnloadContent
        /// <summary>
        /// Unload all content fro mmemory.
        /// </summary>
        public override void UnloadContent()
        {
            contentManager.Unload();
        }
        #endregion

        #region Update
        /// <summary>
        /// Updates the background screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the base class never sees this screen as
            // covered, even while other screens are drawn over it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draw the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // build viewport size
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // get current transition alpha state
            byte fade = TransitionAlpha;

            #region Draw background texture
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            #region Screenshot stuff
            if (ThreeD.PictureGrabbed)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // RGB is set to fade while alpha stays 255, so the picture is fully opaque and
                // fades toward the black clear colour. For example, fade 128 shows it at about
                // half brightness. The picture is rotated 0.1 radians (about 5.7 degrees) around
                // origin (-30, 70).
                spriteBatch.Draw(GlobalSettings.HighscoreResolveTexture, fullscreen, null, new Color(fade, fade, fade, 255), 0.1f, new Vector2(-30, 70), SpriteEffects.None, 0);
                spriteBatch.End();

                // Additive blending only brightens what is underneath, so dark pixels of the
                // border leave the tilted picture unchanged.
                spriteBatch.Begin(SpriteBlendMode.Additive);
                spriteBatch.Draw(pictureBorder, fullscreen, null, new Color(fade, fade, fade, 255));
                spriteBatch.End();
            }
            else
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // Alpha 96 of 255 blends the background at about 38 percent over black, and fade
                // dims it further during transitions.
                spriteBatch.Draw(textureBackground, fullscreen, new Color(fade, fade, fade, 96));
                spriteBatch.End();
            }

            #endregion

            #endregion
        }
        #endregion
    }
}
