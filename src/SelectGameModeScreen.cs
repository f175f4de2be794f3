/*
 * Builds the game-mode menu with story, free, tutorial and back entries, wiring each entry's
 * Selected event to a handler. Trial mode changes the story entry's label and leaves it without a
 * handler. Story and free mode both push a level selection screen over this one, while the
 * tutorial sets global level state and loads gameplay directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;


namespace Megalopolis
{
    /// <summary>
    /// Menu screen for choosing the game mode.
    /// </summary>
    class SelectGameModeScreen : MenuScreen
    {
        #region Fields

        MenuEntry tutorialMenuEntry;
        MenuEntry storyModeMenuEntry;
        MenuEntry freeModeMenuEntry;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public SelectGameModeScreen(): base(GlobalSettings.titleSelectGameMode)
        {
            // The cue plays each time this screen is constructed, not when it is shown.
            GlobalSettings.SoundSystem.Play2DCue("game_start");

            // The label is chosen here; whether the entry does anything is decided separately
            // below.
            if (Guide.IsTrialMode)
            {
                storyModeMenuEntry = new MenuEntry("Story Mode N/A in trial");
            }
            else
            {
                storyModeMenuEntry = new MenuEntry("Story Mode");
            }

            freeModeMenuEntry = new MenuEntry("Free Mode");
            tutorialMenuEntry = new MenuEntry("Play Tutorial");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            // In trial mode the story entry gets no handler, so selecting it does nothing.
            if (!Guide.IsTrialMode)
            {
                storyModeMenuEntry.Selected += StoryModeMenuEntrySelected;
            }
            freeModeMenuEntry.Selected += FreeModeMenuEntrySelected;
            tutorialMenuEntry.Selected += PlayTutorialEntrySelected;
            backMenuEntry.Selected += OnCancel;

            // Entries appear in the order they are added.
            MenuEntries.Add(storyModeMenuEntry);
            MenuEntries.Add(freeModeMenuEntry);
            MenuEntries.Add(tutorialMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }


        #endregion

        #region Handle Input

        void PlayTutorialEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The global level and mode flags are set before the gameplay screen is built, so it
            // starts with tutorial state.
            GlobalSettings.CurrentLevelID = 0;
            GlobalSettings.isFreeMode = false;

            GameScreen gameplayScreen = new GameplayScreen(0);

            GameplayLoadingScreen.Load(ScreenManager, true, e.PlayerIndex, gameplayScreen);
        }

         /// <summary>
         /// Passes false to the level selection screen; free mode passes true.
         /// </summary>
         void StoryModeMenuEntrySelected(object sender, PlayerIndexEventArgs e) 
        {
            ScreenManager.AddScreen(new SelectLevelScreen(false), e.PlayerIndex);
        }

         void FreeModeMenuEntrySelected(object sender, PlayerIndexEventArgs e) 
        {
            ScreenManager.AddScreen(new SelectLevelScreen(true), e.PlayerIndex);
        }

        #endregion
    }
}
