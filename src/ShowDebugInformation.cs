using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// A small second game that Program runs when an exception escaped the first one. It shows
    /// the exception's message and stack trace until the player presses a button.
    /// </summary>
    public class ShowDebugInformation : Game
    {
        #region Fields

        GraphicsDeviceManager graphicsDeviceManager;
        SpriteBatch spriteBatch;
        SpriteFont font;

        /// <summary>
        /// The exception to show.
        /// </summary>
        Exception exception;

        /// <summary>
        /// Reads the pads, so only a new press ends the program.
        /// </summary>
        InputState input = new InputState();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor, takes the exception that ended the game.
        /// </summary>
        public ShowDebugInformation(Exception exception)
        {
            this.exception = exception;

            graphicsDeviceManager = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Loads the sprite batch and the font.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Font\\Miramonte_small");
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Ends the program when a button is pressed on any pad.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            input.Update();

            PlayerIndex playerIndex;
            if (input.IsMenuSelect(null, out playerIndex) || input.IsMenuCancel(null, out playerIndex))
            {
                Exit();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the message and the stack trace.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            Vector2 position = new Vector2(64, 36);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, "An error has occurred:", position, Color.Red);
            position.Y += font.LineSpacing * 2;
            spriteBatch.DrawString(font, exception.Message, position, Color.White);
            position.Y += font.LineSpacing * 2;
            spriteBatch.DrawString(font, exception.StackTrace, position, Color.White);
            // The prompt sits at the bottom of the title-safe area.
            spriteBatch.DrawString(font, "Press A or B to exit.", new Vector2(64, GraphicsDevice.Viewport.Height - 72), Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion
    }
}
