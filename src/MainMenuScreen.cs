using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Megalopolis
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Set only in trial mode and null otherwise, so it may be used only behind a trial-mode
        /// check.
        /// </summary>
        MenuEntry purchaseMenuEntry;

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base(GlobalSettings.titleMainMenu)
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Play");
            MenuEntry highscoreMenuEntry = new MenuEntry("Highscores");
            MenuEntry helpMenuEntry = new MenuEntry(GlobalSettings.titleHelpAndOptions);

            // The purchase entry exists only in trial mode and goes between the options entry and
            // the quit entry. The same check runs three times, so all three must stay in step.
            if (Guide.IsTrialMode)
                purchaseMenuEntry = new MenuEntry("Purchase Full Game");

            MenuEntry exitMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += SelectALevelMenuEntrySelected;
            highscoreMenuEntry.Selected += HighscoreMenuEntrySelected;
            helpMenuEntry.Selected += HelpMenuEntrySelected;

            if (Guide.IsTrialMode)
                purchaseMenuEntry.Selected += PurchaseMenuEntrySelected;

            exitMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(highscoreMenuEntry);
            MenuEntries.Add(helpMenuEntry);

            if (Guide.IsTrialMode)
                MenuEntries.Add(purchaseMenuEntry);

            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void SelectALevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new SelectGameModeScreen(), e.PlayerIndex);
        }

        void HighscoreMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Loads the high score screens through the loading screen. The false flag and the
            // argument 1 are passed as they stand.
            GameplayLoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new HighscoreBackgroundScreen(), new HighscoreScreen(1));
        }


        void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            XboxManger.ShowMarketPlace(e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Help/Controls menu entry is selected.
        /// </summary>
        void HelpMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // In trial mode, quitting shows the purchase screen instead of the exit confirmation.
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new PurchaseGameScreen(true), e.PlayerIndex);
            }
            else
            {
                const string message = "Do you really want to leave the game?";

                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);
                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
            }
            
        }


        /// <summary>
        /// When the user cancels the main menu, return to the press start screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Clearing the chosen player stops XboxManger.Update from driving the storage selector
            // until a player presses start again.
            GlobalSettings.playerIndexChoosen = false;
            // A null player index lets any controller take the press start screen.
            ScreenManager.AddScreen(new PressStartScreen(), null);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
