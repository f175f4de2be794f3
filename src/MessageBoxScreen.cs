using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Megalopolis
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        bool includeUsageText;
        Texture2D gradientTexture;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.includeUsageText = includeUsageText;
            if (includeUsageText)
            {
                // The spaces place the two words beside the glyphs that Draw puts at fixed offsets
                // of 56 and 276 px. Change the spacing and those offsets together.
                this.message = message +
                               "\n" +
                               "\n" +
                               "         Accept             Cancel";
            }
            else
            {
                this.message = message;
            }

            // Marked as a popup so the screens beneath still draw, and Draw darkens them.
            IsPopup = true;

            // The box fades in and out over 0.2 s each way.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>(@"Texture\Menu\Background_MessageBox");
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                {
                    // Handlers run before ExitScreen and receive the player who actually pressed
                    // the button, even when ControllingPlayer is null.
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                }

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                {
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                }

                ExitScreen();
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darken down any other screens that were drawn underneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = GlobalSettings.fontMedium.MeasureString(message);
            // Centres the text. A 1280x720 viewport with 400x100 text gives a position of (440,
            // 310).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 48;
            const int vPad = 32;

            // Continuing that example, the rectangle is (392, 278, 496, 164): 48 px of padding
            // left and right, and 32 px top and bottom.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, TransitionAlpha);

            // SaveState restores the device's render states at End, so states set for other
            // drawing survive this popup.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.DrawString(GlobalSettings.fontMedium, message, textPosition, color);
            // These two glyphs draw at 0.4 scale, 30 px below the text origin, only beside the
            // usage text.
            if (includeUsageText)
            {
                spriteBatch.DrawString(GlobalSettings.fontController, "'", new Vector2(textPosition.X + 56, textPosition.Y + 30), color, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
                spriteBatch.DrawString(GlobalSettings.fontController, ")", new Vector2(textPosition.X + 56 + 220, textPosition.Y + 30), color, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
