/*
 * Shows a full-screen purchase prompt in one of two modes, chosen when the screen is built. With
 * exitGame set, A quits the game, B closes the screen and X opens the marketplace. Otherwise A
 * opens the marketplace and B closes the screen. Opening the marketplace sets purchaseing, and
 * Update then polls until GlobalSettings.currentGame is active. At that point a bought game
 * unlocks its levels and closes this screen, while a game still in trial reloads the main menu
 * through GameplayLoadingScreen. Draw lays out the button prompt that matches the mode.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Megalopolis
{
    class PurchaseGameScreen : GameScreen
    {

        ContentManager contentManager;
        SpriteBatch spriteBatch;
        Texture2D texturePurchase;

        /// <summary>
        /// Set once in the constructor; it selects the button mapping in HandleInput and the prompt
        /// layout in Draw.
        /// </summary>
        bool exitGame;
        /// <summary>
        /// Set whenever the marketplace is opened and cleared by Update once the game is active
        /// again; while it is false, Update makes no purchase check.
        /// </summary>
        bool purchaseing;

        public PurchaseGameScreen(bool exitGame)
        {

            // Half-second fades each way; Draw scales the background and every text colour by
            // TransitionAlpha.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.exitGame = exitGame;
        }


        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            // Created only on the first load and reused afterwards; UnloadContent unloads it.
            if (contentManager == null)
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            if (exitGame)
            {
                texturePurchase = contentManager.Load<Texture2D>("Texture\\GUI\\Screen_purchaseGame");
            }
            else
            {
                texturePurchase = contentManager.Load<Texture2D>("Texture\\GUI\\Screen_purchaseGame");
            }

        }


         /// <summary>
         /// Disposes and clears the texture before unloading the manager that loaded it.
         /// </summary>
         public override void UnloadContent()
        {
            if (texturePurchase != null) { texturePurchase.Dispose(); texturePurchase = null; }
            contentManager.Unload();
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {

             // ControllingPlayer.Value is read here, so this screen must be added with a
             // controlling player, and only that pad's presses count.
             if (input.IsNewButtonPress(Buttons.A, ControllingPlayer.Value))
                 {

                     if(exitGame)
                     {
                         // In exit mode, A quits at once with no further prompt.
                         ScreenManager.Game.Exit();
                     } 
                     else
                     {
                         // The flag is set as the marketplace opens so that Update starts checking
                         // the result on the following frames.
                         purchaseing = true;
                         XboxManger.ShowMarketPlace(GlobalSettings.PlayerIndex);
                     }

                    
                 }

             // B leaves this screen in both modes without quitting or buying.
             if (input.IsNewButtonPress(Buttons.B, ControllingPlayer.Value))
                 {
                     ExitScreen(true);
                 }

             if (exitGame)
             {
                 // X is the purchase button only in exit mode, where A already means quit.
                 if (input.IsNewButtonPress(Buttons.X, ControllingPlayer.Value))
                 {
                     purchaseing = true;
                     XboxManger.ShowMarketPlace(GlobalSettings.PlayerIndex);

                 }

              
             }

            base.HandleInput(input, gameTime);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
           

           

            // Passing false instead of coveredByOtherScreen means the base update never treats
            // this screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);

            if (purchaseing)
            {
                // Nothing happens until currentGame reports IsActive. The flag is cleared first,
                // so the outcome is handled only once per marketplace visit.
                if (GlobalSettings.currentGame.IsActive)
                {
                    purchaseing = false;

                // If Guide.IsTrialMode is now false, the game counts as bought: the levels are
                // unlocked in GlobalSettings and this screen closes.
                if (!Guide.IsTrialMode)
                {
                    GlobalSettings.SetupAvailableLevelsAfterPurchase();
                    ExitScreen(true);

                }
                else
                {
                    // Still in trial: fresh MainMenuBackgroundScreen and MainMenuScreen are loaded
                    // for the same controlling player, with false passed to the loading screen,
                    // and this screen closes too.
                    GameplayLoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new MainMenuBackgroundScreen(), new MainMenuScreen() });
                    ExitScreen(true);
                    
                }

             
                }

            }

        }

       
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;
            // Cleared to black first; because the full-screen texture is tinted by fade, the
            // screen darkens towards black as the transition runs.
            ScreenManager.GraphicsDevice.Clear(Color.Black);


            spriteBatch.Begin();

            // Stretched to the whole viewport rather than centred, so the texture's own size does
            // not affect the layout.
            spriteBatch.Draw(texturePurchase, fullscreen, new Color(fade, fade, fade, fade));




             // Main text is black with a white outline from copies offset one pixel each way, the
             // reverse of the start screen.
             Color fontColor = new Color(0, 0, 0, TransitionAlpha);
             Color colorFontBuy = new Color(255, 255, 255, TransitionAlpha);
             Color colorIcon = new Color(255, 255, 255, TransitionAlpha);

             
             // Every piece shares one left edge, half the back buffer width minus half the
             // measured worldString width. Each piece then adds the width of the worldString
             // prefix before it.
             Vector2 stringPos;

             if (exitGame)
             {
                 // Never drawn, only measured: each run of five spaces reserves the slot for one
                 // controller glyph.
                 string worldString = "Press     to quit or     to return to game or     to purchase";
                 // Text rows sit 55 pixels above the bottom of the back buffer; with a height of
                 // 720 that is y = 665.
                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2),  GlobalSettings.PreferredBackBufferHeight - 55);
                
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", new Vector2(stringPos.X - 1, stringPos.Y - 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", new Vector2(stringPos.X + 1, stringPos.Y + 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", stringPos, fontColor);

                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press ").X, GlobalSettings.PreferredBackBufferHeight - 85);
                 // Glyphs use the controller font at half scale and sit 30 pixels higher than the
                 // text (85 versus 55 from the bottom).
                 spriteBatch.DrawString(GlobalSettings.fontController, "'", stringPos, colorIcon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     ").X, GlobalSettings.PreferredBackBufferHeight - 55);

                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to quit or", new Vector2(stringPos.X - 1, stringPos.Y - 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to quit or", new Vector2(stringPos.X + 1, stringPos.Y + 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to quit or", stringPos, fontColor);

                 // The measured prefix ends with the space after "or", which is where the second
                 // reserved slot begins in worldString.
                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     to quit or ").X, GlobalSettings.PreferredBackBufferHeight - 85);
                 spriteBatch.DrawString(GlobalSettings.fontController, ")", stringPos, colorIcon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);



                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     to quit or     ").X, GlobalSettings.PreferredBackBufferHeight - 55);

                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to return to game or", new Vector2(stringPos.X - 1, stringPos.Y - 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to return to game or", new Vector2(stringPos.X + 1, stringPos.Y + 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to return to game or", stringPos, fontColor);

                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     to quit or     to return to game or ").X, GlobalSettings.PreferredBackBufferHeight - 85);
                 spriteBatch.DrawString(GlobalSettings.fontController, "&", stringPos, colorIcon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);



                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     to quit or     to return to game or     ").X, GlobalSettings.PreferredBackBufferHeight - 55);

                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to purchase", new Vector2(stringPos.X - 1, stringPos.Y - 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to purchase", new Vector2(stringPos.X + 1, stringPos.Y + 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to purchase", stringPos, fontColor);

             }
             else
             {
                 // Purchase mode has two glyph slots, placed between "Press", "to purchase or" and
                 // "to resume game" with the same prefix-measuring rule.
                 string worldString = "Press     to purchase or     to resume game";
                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2), GlobalSettings.PreferredBackBufferHeight - 55);

                 spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", new Vector2(stringPos.X - 1, stringPos.Y - 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", new Vector2(stringPos.X + 1, stringPos.Y + 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", stringPos, fontColor);

                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press ").X, GlobalSettings.PreferredBackBufferHeight - 85);
                 spriteBatch.DrawString(GlobalSettings.fontController, "'", stringPos, colorIcon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     ").X, GlobalSettings.PreferredBackBufferHeight - 55);

                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to purchase or", new Vector2(stringPos.X - 1, stringPos.Y - 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to purchase or", new Vector2(stringPos.X + 1, stringPos.Y + 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to purchase or", stringPos, fontColor);

                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     to purchase or ").X, GlobalSettings.PreferredBackBufferHeight - 85);
                 spriteBatch.DrawString(GlobalSettings.fontController, ")", stringPos, colorIcon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

                 stringPos = new Vector2((GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(worldString).X / 2) + GlobalSettings.fontLarge.MeasureString("Press     to purchase or     ").X, GlobalSettings.PreferredBackBufferHeight - 55);

                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to resume game", new Vector2(stringPos.X - 1, stringPos.Y - 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to resume game", new Vector2(stringPos.X + 1, stringPos.Y + 1), colorFontBuy);
                 spriteBatch.DrawString(GlobalSettings.fontLarge, "to resume game", stringPos, fontColor);
             }

                    // Ends the batch begun before the background, so the background, text and
                    // glyphs are all submitted in one batch.
                    spriteBatch.End();
        }
    }
}
