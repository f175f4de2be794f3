using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Megalopolis
{
    /// <summary>
    /// Popup opened from the pause menu's "Show Story Text": shows the story of the current level
    /// with the guide robot over the paused game. A or B closes it.
    /// </summary>
    class BriefingScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Padding around the briefing text inside the background box, as in PauseMenuScreen.
        /// </summary>
        const int hPad = 32 + 16;
        const int vPad = 32;

        ContentManager contentManager;
        SpriteBatch spriteBatch;

        Texture2D gradientTexture;
        Texture2D textureRobot;

        /// <summary>
        /// The briefing lines of the level, joined once in the constructor.
        /// </summary>
        string briefingText;
        /// <summary>
        /// Positions of the robot, on the 1280x720 paper, scaled to the back buffer when drawn.
        /// </summary>
        Vector2[] briefingRobots;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor. Reads the briefing of GlobalSettings.CurrentLevelID.
        /// </summary>
        public BriefingScreen()
        {
            // The paused game and the pause menu stay drawn underneath.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            briefingText = string.Join("\n", Settings.allLevelSettings[GlobalSettings.CurrentLevelID].briefing);
            briefingRobots = Settings.allLevelSettings[GlobalSettings.CurrentLevelID].briefingRobots;
        }

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            if (contentManager == null)
            {
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            gradientTexture = contentManager.Load<Texture2D>("Texture\\Menu\\Background_MessageBox");
            textureRobot = contentManager.Load<Texture2D>("Texture\\GUI\\Animation_Robot");
        }

        public override void UnloadContent()
        {
            contentManager.Unload();
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Back to the pause menu.
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer.Value) ||
                input.IsNewButtonPress(Buttons.B, ControllingPlayer.Value))
            {
                ExitScreen();
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Darkens the paused game, then draws the box with the story text, the robot and the
        /// continue prompt.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // The text starts at the same place as the pause menu's level text.
            Vector2 drawPosition = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.1f,
                                               GlobalSettings.PreferredBackBufferHeight / 4);
            Vector2 textSize = GlobalSettings.fontMediumLarge.MeasureString(briefingText);

            Rectangle backgroundRectangle = new Rectangle((int)drawPosition.X - hPad,
                                                          (int)drawPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, briefingText, drawPosition, color);

            // The robot texture is a strip of eight frames; the first frame is drawn at every
            // position the level names.
            if (briefingRobots != null)
            {
                for (int i = 0; i < briefingRobots.Length; i++)
                {
                    spriteBatch.Draw(textureRobot,
                                     new Rectangle((int)(briefingRobots[i].X * GlobalSettings.PreferredBackBufferScaleWidth),
                                                   (int)(briefingRobots[i].Y * GlobalSettings.PreferredBackBufferScaleHeight),
                                                   textureRobot.Width / 8, textureRobot.Height),
                                     new Rectangle(0, 0, textureRobot.Width / 8, textureRobot.Height), color);
                }
            }

            // Press A or B to Continue. The runs of spaces leave room for the button glyphs.
            string prompt = "Press     or     to Continue";
            Vector2 promptPosition = new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(prompt).X / 2,
                                                 GlobalSettings.PreferredBackBufferHeight - 55);

            spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", promptPosition, color);
            spriteBatch.DrawString(GlobalSettings.fontController, "'", new Vector2(promptPosition.X + GlobalSettings.fontLarge.MeasureString("Press ").X, promptPosition.Y - 30), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "or", new Vector2(promptPosition.X + GlobalSettings.fontLarge.MeasureString("Press     ").X, promptPosition.Y), color);
            spriteBatch.DrawString(GlobalSettings.fontController, ")", new Vector2(promptPosition.X + GlobalSettings.fontLarge.MeasureString("Press     or ").X, promptPosition.Y - 30), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "to Continue", new Vector2(promptPosition.X + GlobalSettings.fontLarge.MeasureString("Press     or     ").X, promptPosition.Y), color);

            spriteBatch.End();
        }

        #endregion
    }
}
