/*
 * Shows a background and a centred "Press … or … to start" prompt, then waits for a menu-select
 * press. A press stores the pressing pad in GlobalSettings.PlayerIndex and pushes a
 * ProfileSignInScreen. Only when that screen raises ProfileSignedIn does the handler swap in fresh
 * main menu screens, raise the highscore and settings load flags, store the profile information
 * and close this screen. LoadContent must run before Draw, because Draw uses the spriteBatch and
 * textureBackground it sets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Megalopolis
{

    class PressStartScreen : GameScreen
    {

        /// <summary>
        /// Created on the first load only and reused after that; UnloadContent releases what it
        /// loaded.
        /// </summary>
        ContentManager contentManager;

        SpriteBatch spriteBatch;

        Texture2D textureBackground;

        public PressStartScreen()
        {

            // Draw scales every colour by TransitionAlpha, so these times set how long the screen
            // takes to fade in (one second) and out (two).
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(2.0);
        }

        public override void LoadContent()
        {

            spriteBatch = ScreenManager.SpriteBatch;

            if (contentManager == null)
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            textureBackground = contentManager.Load<Texture2D>("Texture\\Menu\\Background_0");
        }

        public override void UnloadContent()
        {
            if (textureBackground != null) { textureBackground.Dispose(); textureBackground = null; }
            contentManager.Unload();
        }



        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // determine the controlling player
            PlayerIndex player;
            // No controlling player is passed, and player receives the pad that pressed; that pad
            // becomes the game-wide player index.
            if (input.IsMenuSelect(null, out player))
            {
                GlobalSettings.PlayerIndex = player;
                CheckProfile(player);
            }

            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// This only adds the sign-in screen; the handler's work waits until ProfileSignedIn is
        /// raised.
        /// </summary>
        public void CheckProfile(PlayerIndex index)
        {

            ProfileSignInScreen screenGamerProfile = new ProfileSignInScreen();
            screenGamerProfile.ProfileSignedIn += (object sender, EventArgs e) =>
            {
                ScreenManager.GetScreens();

                // Existing menu screens are matched by their full type name, which is the default
                // ToString of a class, so they are removed before new ones are added.
                foreach (GameScreen screen in ScreenManager.GetScreens())
                {
                    if (screen.ToString() == "Megalopolis.MainMenuBackgroundScreen" || screen.ToString() == "Megalopolis.MainMenuScreen")
                    {
                        ScreenManager.RemoveScreen(screen);
                    }
                }
                // The background is added before the menu so the menu sits above it, and both
                // belong to the pad that signed in.
                ScreenManager.AddScreen(new MainMenuBackgroundScreen(), index);
                ScreenManager.AddScreen(new MainMenuScreen(), index);

                GlobalSettings.LoadHighscoreRequested = true;
                GlobalSettings.LoadSettingsRequested = true;

                GlobalSettings.SetGamerProfileInformation(index);
                GlobalSettings.playerIndexChoosen = true;

                // This screen closes only after the menu screens are in place.
                ExitScreen();
            };

            ScreenManager.AddScreen(screenGamerProfile, index);

        }




        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false instead of coveredByOtherScreen means the base update never treats
            // this screen as covered, even while the sign-in screen is on top.
            base.Update(gameTime, otherScreenHasFocus, false);

        }







        public override void Draw(GameTime gameTime)
        {



            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;

            


            spriteBatch.Begin();

            // Centres the texture in the viewport: a 1280×720 viewport and a 1024×512 texture give
            // (640−512, 360−256) = (128, 104).
            spriteBatch.Draw(textureBackground, new Vector2(viewportSize.X / 2 - textureBackground.Width / 2, viewportSize.Y / 2 - textureBackground.Height / 2), new Color(fade, fade, fade, fade));


            // Unlike the purchase screen, black is the outline and white the main text.
            Color outlineColor = new Color(0, 0, 0, TransitionAlpha);
            Color fontColor = new Color(255, 255, 255, TransitionAlpha);
            Color colorIcon = new Color(255, 255, 255, TransitionAlpha);

            // Never drawn, only measured: each run of five spaces reserves the slot for a
            // controller glyph.
            string promptString = "Press     or     to start";
            // X is half the back buffer width minus half the prompt width, e.g. 640 − 200 = 440
            // for a 400-pixel prompt. Each later piece adds the measured width of the text before
            // it.
            Vector2 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(promptString).X / 2), GlobalSettings.PreferredBackBufferHeight - 355);

            // Two black copies shifted one pixel up-left and one pixel down-right outline the
            // white word.
            spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", new Vector2(stringPos.X - 1, stringPos.Y - 1), outlineColor);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", new Vector2(stringPos.X + 1, stringPos.Y + 1), outlineColor);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", stringPos, fontColor);

            stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(promptString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press ").X, GlobalSettings.PreferredBackBufferHeight - 385);
            // Glyphs come from the controller font at half scale and sit 30 pixels above the text
            // row (385 versus 355 from the bottom).
            spriteBatch.DrawString(GlobalSettings.fontController, "'", stringPos, colorIcon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(promptString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     ").X, GlobalSettings.PreferredBackBufferHeight - 355);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "or", new Vector2(stringPos.X - 1, stringPos.Y - 1), outlineColor);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "or", new Vector2(stringPos.X + 1, stringPos.Y + 1), outlineColor);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "or", stringPos, fontColor);

            stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(promptString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     or ").X, GlobalSettings.PreferredBackBufferHeight - 385);
            spriteBatch.DrawString(GlobalSettings.fontController, "%", stringPos, colorIcon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(promptString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     or     ").X, GlobalSettings.PreferredBackBufferHeight - 355);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "to start", new Vector2(stringPos.X - 1, stringPos.Y - 1), outlineColor);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "to start", new Vector2(stringPos.X + 1, stringPos.Y + 1), outlineColor);
            spriteBatch.DrawString(GlobalSettings.fontLarge, "to start", stringPos, fontColor);



            spriteBatch.End();

        }
    }
}
