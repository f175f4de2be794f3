#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Megalopolis.Sound;
#endregion

namespace Megalopolis
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    internal class PauseMenuScreen : MenuScreen
    {
        #region Same location from start screen

        /// <summary>
        /// Padding around the briefing text inside the background box: 48 px on the sides, 32 px
        /// above and below.
        /// </summary>
        const int hPad = 32 + 16;
        const int vPad = 32;

        #endregion

        SpriteBatch spriteBatch;
        MenuEntry purchaseMenuEntry, showStoryMenuEntry;
        ContentManager contentManager;

        Texture2D gradientTexture;

        Color color;

        /// <summary>
        /// The text starts 10% across and a quarter down the back buffer. With 1280x720 that is
        /// (128, 180). This initializer runs before the constructor, so backgroundRectangle uses
        /// it.
        /// </summary>
        Vector2 drawPosition = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.1f,
                                           GlobalSettings.PreferredBackBufferHeight / 4);
        Vector2 textSize;

        Rectangle backgroundRectangle;

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base(GlobalSettings.titlePauseMenu)
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Level");
            MenuEntry optionsMenuEntry = new MenuEntry(GlobalSettings.titleHelpAndOptions);
            // The same trial-mode test guards creation, hookup and adding. purchaseMenuEntry stays
            // null otherwise, so the three conditions must stay identical.
            if (Guide.IsTrialMode)
            {
                purchaseMenuEntry = 
                    new MenuEntry("Purchase Full Game");
            }

            // The story entry exists only outside free mode and outside level 0. This condition is
            // repeated below and must match here, or the hookup meets a null entry.
            if (!GlobalSettings.isFreeMode && GlobalSettings.CurrentLevelID != 0)
            {
                showStoryMenuEntry =
                    new MenuEntry("Show Story Text");

            }

            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Level");

            // For the tutorial, the entries are replaced with tutorial wording. This must happen
            // before the handlers are hooked so that the handlers attach to the entries that get
            // added.
            if (GlobalSettings.CurrentLevelID == 0)
            {
                resumeGameMenuEntry = new MenuEntry("Resume Tutorial");
                quitGameMenuEntry = new MenuEntry("Quit Tutorial");
            }


            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            if (Guide.IsTrialMode)
            {
                purchaseMenuEntry.Selected += PurchaseMenuEntrySelected;
            }
            if (!GlobalSettings.isFreeMode && GlobalSettings.CurrentLevelID != 0)
            {
                showStoryMenuEntry.Selected += ShowStoryMenuEntrySelected;               
            }
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            if (Guide.IsTrialMode)
            {
                MenuEntries.Add(purchaseMenuEntry);
            }

            if (!GlobalSettings.isFreeMode && GlobalSettings.CurrentLevelID != 0)
            {
                MenuEntries.Add(showStoryMenuEntry);
            }
            MenuEntries.Add(quitGameMenuEntry);

            // The box is sized once, from the current level's briefing text. 96 and 64 are twice
            // hPad and vPad: a 400x100 text gives a 496x164 box starting 48 px left of and 32 px
            // above the text.
            textSize = GlobalSettings.fontMediumLarge.MeasureString(Settings.allLevelSettings[GlobalSettings.currentLevel.levelID].pauseMenuBriefingText);

            backgroundRectangle = new Rectangle((int)drawPosition.X - hPad,
                                                (int)drawPosition.Y - vPad,
                                                (int)textSize.X + 96,
                                                (int)textSize.Y + 64);
        }

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            // only load once at start of the game
            if (contentManager == null)
            {
                // The content manager is created only if null, so reloading reuses it.
                contentManager =
                    new ContentManager(
                        ScreenManager.Game.Services, "Content");
            }

            // ContentManager caches assets by name, so repeated loads return the same texture.
            gradientTexture = contentManager.Load<Texture2D>(
                "Texture\\Menu\\Background_MessageBox");

        }
        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Quitting goes through a confirmation box. Only Accepted leads back to the main menu.
            MessageBoxScreen confirmQuitMessageBox =
               new MessageBoxScreen("Do you really want to quit this level?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, e.PlayerIndex);
        }

        void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            XboxManger.ShowMarketPlace(GlobalSettings.PlayerIndex);

        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }


  

        void ShowStoryMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new BriefingScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            GameplayLoadingScreen.Load(ScreenManager, false, e.PlayerIndex,
                                       new MainMenuBackgroundScreen(),
                                       new MainMenuScreen());
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the pause menu screen. This darkens down the gameplay screen
        /// that is underneath us, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.

            if (ScreenState == ScreenState.TransitionOff || ScreenState == ScreenState.Hidden)
            {
                // Every state darkens the screens below by two thirds of TransitionAlpha, using
                // integer math: 255 gives 170.
                ScreenManager.FadeBackBufferToBlack(
                       TransitionAlpha * 2 / 3);
            }
            else if (ScreenState == ScreenState.Active)
            {
                ScreenManager.FadeBackBufferToBlack(
                       TransitionAlpha *2 / 3);
            }
            else if (ScreenState == ScreenState.TransitionOn)
            {
                ScreenManager.FadeBackBufferToBlack(
                       TransitionAlpha *2 / 3);
            }
            // Reset each frame to the same fractions as the field initializer.
            drawPosition.X = GlobalSettings.PreferredBackBufferWidth * 0.1f;
            drawPosition.Y = GlobalSettings.PreferredBackBufferHeight / 4;

            // A white tint carrying TransitionAlpha fades the box and text along with the screen
            // transition.
            color = new Color(255, 255, 255, TransitionAlpha);

            // The background and text get their own Begin/End and are finished before base.Draw,
            // so the menu entries draw on top.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(gradientTexture,
                             backgroundRectangle,
                             color);
            spriteBatch.DrawString(GlobalSettings.fontMediumLarge,
                        Settings.allLevelSettings[GlobalSettings.currentLevel.levelID].pauseMenuBriefingText,
                        drawPosition,
                        color);

            spriteBatch.End();
            base.Draw(gameTime);
        }


        #endregion
    }
}
