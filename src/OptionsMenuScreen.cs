/*
 * Builds the help-and-options menu. The constructor plays a sound cue, creates the entries, wires
 * up each entry's Selected event and adds the entries in display order. Each handler pushes a new
 * screen onto the ScreenManager for the player who chose it. The Credits entry exists only when
 * the game is not paused. When the game is paused, Draw darkens whatever lies underneath before
 * the base menu draws on top.
 */
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        MenuEntry howToPlayMenuEntry;
        MenuEntry controlsMenuEntry;
        MenuEntry settingsMenuEntry;
        /// <summary>
        /// Stays null when the screen is built during a pause. The three gameIsPaused checks in the
        /// constructor must agree so that this entry is never subscribed to or added while null.
        /// </summary>
        MenuEntry creditsMenuEntry;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base(GlobalSettings.titleHelpAndOptions)
        {
            GlobalSettings.SoundSystem.Play2DCue("game_start");

            // Create our menu entries.
            howToPlayMenuEntry = new MenuEntry("How to Play");
            controlsMenuEntry = new MenuEntry("Controls");
            settingsMenuEntry = new MenuEntry(GlobalSettings.titleSettingsMenu);
            if (GlobalSettings.gameIsPaused == false)
            {
                creditsMenuEntry = new MenuEntry("Credits");
            }
            MenuEntry backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers
            howToPlayMenuEntry.Selected += HowToPlayMenuEntrySelected;
            controlsMenuEntry.Selected += ControlsMenuEntrySelected;
            settingsMenuEntry.Selected += SettingsMenuEntrySelected;
            if (GlobalSettings.gameIsPaused == false)
            {
                creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            }
            // Back reuses the base class's OnCancel handler rather than a handler of its own.
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(howToPlayMenuEntry);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(settingsMenuEntry);
            if (GlobalSettings.gameIsPaused == false)
            {
                MenuEntries.Add(creditsMenuEntry);
            }
            MenuEntries.Add(backMenuEntry);
        }

        #endregion

        #region Handle Input

        void HowToPlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The string picks which page InformationScreen shows, and e.PlayerIndex passes on the
            // player who selected the entry.
            ScreenManager.AddScreen(new InformationScreen("HowYouWin"), e.PlayerIndex);
        }

        void ControlsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new InformationScreen("Controller"), e.PlayerIndex);
        }
        /// <summary>
        /// Event handler for when the Settings menu entry is selected.
        /// </summary>
        void SettingsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new SettingsMenuScreen(), e.PlayerIndex);
        }

        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new InformationScreen("Credits"), e.PlayerIndex);
        }

        #endregion

        #region Draw
        /// <summary>
        /// Draws the options menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Only the paused menu darkens the screens beneath it; from the main menu, nothing is
            // faded here.
            if (GlobalSettings.gameIsPaused)
            {
                if ((ScreenState == ScreenState.TransitionOn) || (ScreenState == ScreenState.Hidden))
                {
                    ScreenManager.FadeBackBufferToBlack((TransitionAlpha * 2) / 3);
                }
                else if (ScreenState == ScreenState.Active)
                {
                    // A fixed shade while Active. If TransitionAlpha is 255 at that point, 255 * 2
                    // / 3 also gives 170, so the shade does not jump when the transition ends.
                    ScreenManager.FadeBackBufferToBlack(170);
                }
                else if (ScreenState == ScreenState.TransitionOff)
                {
                    ScreenManager.FadeBackBufferToBlack((TransitionAlpha * 2) / 3);
                }
            }
            // Called after the fade so that the menu entries are drawn over the darkened
            // background.
            base.Draw(gameTime);
        }
        #endregion
    }
}
