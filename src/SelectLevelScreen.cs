using Microsoft.Xna.Framework;

namespace Megalopolis
{
    /// <summary>
    /// Menu screen for choosing a level in story or free mode. Every level but the tutorial gets
    /// an entry; only the levels the player has unlocked in that mode can be started.
    /// </summary>
    class SelectLevelScreen : MenuScreen
    {
        #region Fields

        bool isFreeMode;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents. The title carries the mode, since MenuScreen
        /// and MainMenuBackgroundScreen compare against these exact strings.
        /// </summary>
        public SelectLevelScreen(bool isFreeMode)
            : base(GlobalSettings.titleSelectLevelMenu + (isFreeMode ? " (in Free Mode)" : " (in Story Mode)"))
        {
            this.isFreeMode = isFreeMode;

            GlobalSettings.SoundSystem.Play2DCue("game_start");

            // In trial mode the free mode array is GlobalSettings.levelAvailableInTrialMode itself
            // (PlayerSettings.CreateNewPlayerSettings).
            bool[] levelUnlocked;
            if (isFreeMode)
            {
                levelUnlocked = GlobalSettings.playerSettings.playerFreeModeLevelUnlocked;
            }
            else
            {
                levelUnlocked = GlobalSettings.playerSettings.playerStoryModeLevelUnlocked;
            }

            // Level 0 is the tutorial and has its own entry in the game mode menu. The entries are
            // added in level order, so entry i stands for level i + 1.
            for (int levelID = 1; levelID < Settings.numberOfLevels; levelID++)
            {
                MenuEntry levelMenuEntry;

                // A locked entry gets no Selected handler, so choosing it only plays the
                // invalid-placement cue (MenuEntry.OnSelectEntry).
                if (levelUnlocked[levelID])
                {
                    levelMenuEntry = new MenuEntry(Settings.allLevelSettings[levelID].levelName);
                    levelMenuEntry.Selected += LevelMenuEntrySelected;
                }
                else
                {
                    levelMenuEntry = new MenuEntry(Settings.allLevelSettings[levelID].levelName + " (locked)");
                }

                MenuEntries.Add(levelMenuEntry);
            }

            MenuEntry backMenuEntry = new MenuEntry("Back");
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
        }

        #endregion

        #region Handle Input

        void LevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            int levelID = MenuEntries.IndexOf((MenuEntry)sender) + 1;

            // Read by PauseMenuScreen, HighscoreScreen, Landscape, RadialGUI and
            // TextureLandscapeManager while the level runs.
            GlobalSettings.CurrentLevelID = levelID;
            GlobalSettings.isFreeMode = isFreeMode;

            GameScreen gameplayScreen = new GameplayScreen(levelID);

            GameplayLoadingScreen.Load(ScreenManager, true, e.PlayerIndex, gameplayScreen);
        }

        #endregion
    }
}
