/*
 * Shows six player settings and a Back entry, and applies left and right presses to the selected
 * setting within fixed bounds. The entry order set in the constructor must match the switch cases
 * 0 to 5 in HandleInput. The two volumes are integer steps from 0 to 5, changed by 1, and sent to
 * the sound system at once. Gamma, GUI transparency and cursor speed are floats from 0 to 0.5,
 * changed by 0.1, and only stored here. SetMenuEntryText maps each value to one of six labels
 * after every change. Leaving through Back or cancel asks for the settings to be saved, and X
 * resets all six settings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Megalopolis
{
    /// <summary>
    /// The settings screen lets the user change volume, tool tips,
    /// gamma, GUI transparency and cursor speed.
    /// </summary>
    internal class SettingsMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// The menu entries in the settings screen
        /// </summary>
        private MenuEntry MusicVolumeMenuEntry;
        private MenuEntry SFXMenuEntry;
        private MenuEntry ToolTipMenuEntry;
        private MenuEntry GammaMenuEntry;
        private MenuEntry GUITransparencyMenuEntry;
        private MenuEntry LeftThumbstickSensitivityMenuEntry;
        /// <summary>
        /// Six labels, one for each step 0 to 5; any index into this array must stay in that range.
        /// </summary>
        private static string[] graduationSettings = new string[] { "0_____", "_1____", "__2___", "___3__", "____4_", "_____5" };
        #endregion

        #region Initialization

        /// <summary>
        /// Entries are created with empty text and then given their labels by SetMenuEntryText.
        /// They are added so that selectedEntry 0 to 5 lines up with the switch cases in
        /// HandleInput, and Back ends up at index 6.
        /// </summary>
        public SettingsMenuScreen()
            : base(GlobalSettings.titleSettingsMenu)
        {
            // Create our menu entries.
            MusicVolumeMenuEntry = new MenuEntry(string.Empty);
            SFXMenuEntry = new MenuEntry(string.Empty);
            ToolTipMenuEntry = new MenuEntry(string.Empty);

            GammaMenuEntry = new MenuEntry(string.Empty);
            GUITransparencyMenuEntry = new MenuEntry(string.Empty);
            LeftThumbstickSensitivityMenuEntry = new MenuEntry(string.Empty);


            // Labels have to be set before the entries are shown, and they are refreshed after
            // every change.
            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers.
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(this.MusicVolumeMenuEntry);
            MenuEntries.Add(this.SFXMenuEntry);
            MenuEntries.Add(this.ToolTipMenuEntry);
            MenuEntries.Add(this.GammaMenuEntry);
            MenuEntries.Add(this.GUITransparencyMenuEntry);
            MenuEntries.Add(this.LeftThumbstickSensitivityMenuEntry);
            // Back is index 6, which no left or right case handles, so left and right do nothing
            // to it.
            MenuEntries.Add(backMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Volumes index the labels directly. The floats are multiplied by 10, cut to an int and
        /// taken modulo the label count, so gamma 0.5 gives index 5 and cursor speed 0.2 gives
        /// index 2.
        /// </summary>
        private void SetMenuEntryText()
        {
            this.MusicVolumeMenuEntry.Text = "Music Volume: " + graduationSettings[GlobalSettings.playerSettings.playerMusicVolume];
            this.SFXMenuEntry.Text = "SFX Volume: " + graduationSettings[GlobalSettings.playerSettings.playerSFXVolume];
            this.ToolTipMenuEntry.Text = "Tool Tips: " + (GlobalSettings.playerSettings.playerToolTipSystemEnabled ? "on" : "off");

            this.GammaMenuEntry.Text = "Gamma: " + graduationSettings[(int)(GlobalSettings.playerSettings.playerGamma * 10) % graduationSettings.Length];
            this.GUITransparencyMenuEntry.Text = "GUI Alpha: " + graduationSettings[(int)(GlobalSettings.playerSettings.playerGuiTransparency * 10) % graduationSettings.Length];
            this.LeftThumbstickSensitivityMenuEntry.Text = "Cursor Speed: " + graduationSettings[(int)(GlobalSettings.playerSettings.playerleftThumbstickSensitivity * 10) % graduationSettings.Length];
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(this.ControllingPlayer))
            {
                // Moving up from the first entry wraps round to Back.
                this.selectedEntry--;

                if (this.selectedEntry < 0)
                {
                    this.selectedEntry = this.menuEntries.Count - 1;
                }

                GlobalSettings.SoundSystem.Play2DCue(@"radial_move");
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(this.ControllingPlayer))
            {
                // Moving down from Back wraps round to the first entry.
                this.selectedEntry++;

                if (this.selectedEntry >= this.menuEntries.Count)
                {
                    this.selectedEntry = 0;
                }

                GlobalSettings.SoundSystem.Play2DCue(@"radial_move");
            }

            // Change the selected entries setting to the left
            if (input.IsMenuLeft(this.ControllingPlayer))
            {
                // Left lowers the selected setting and stops it at 0; the volume cases push the
                // new value to the sound system straight away.
                switch (this.selectedEntry)
                {
                    case 0:
                        {
                            GlobalSettings.playerSettings.playerMusicVolume -= 1;
                            if (GlobalSettings.playerSettings.playerMusicVolume < 0)
                            {
                                GlobalSettings.playerSettings.playerMusicVolume = 0;
                            }

                            SoundSystem.SetMusicVolume(GlobalSettings.playerSettings.playerMusicVolume);
                            break;
                        }

                    case 1:
                        {
                            GlobalSettings.playerSettings.playerSFXVolume -= 1;
                            if (GlobalSettings.playerSettings.playerSFXVolume < 0)
                            {
                                GlobalSettings.playerSettings.playerSFXVolume = 0;
                            }

                            SoundSystem.SetDefaultVolume(GlobalSettings.playerSettings.playerSFXVolume);
                            break;
                        }

                    case 2:
                        {
                            // Tool tips flip on either left or right.
                            GlobalSettings.playerSettings.playerToolTipSystemEnabled = !GlobalSettings.playerSettings.playerToolTipSystemEnabled;
                            break;
                        }

                    case 3:
                        {
                            // Steps of 0.1 with a floor of 0, matching the first label.
                            GlobalSettings.playerSettings.playerGamma -= 0.10f;
                            if (GlobalSettings.playerSettings.playerGamma < 0f) { GlobalSettings.playerSettings.playerGamma = 0f; }
                            break;
                        }

                    case 4:
                        {
                            GlobalSettings.playerSettings.playerGuiTransparency -= 0.10f;
                            if (GlobalSettings.playerSettings.playerGuiTransparency < 0f) { GlobalSettings.playerSettings.playerGuiTransparency = 0f; }
                            break;
                        }
                    case 5:
                        {
                            GlobalSettings.playerSettings.playerleftThumbstickSensitivity -= 0.10f;
                            if (GlobalSettings.playerSettings.playerleftThumbstickSensitivity < 0f) { GlobalSettings.playerSettings.playerleftThumbstickSensitivity = 0f; }
                            break;
                        }
                }

                // Refreshes every label, whichever setting changed.
                SetMenuEntryText();
            }

            //Change the selected entry setting to the right
            if (input.IsMenuRight(this.ControllingPlayer))
            {
                switch (this.selectedEntry)
                {
                    case 0:
                        {
                            // Right raises the selected setting, and 5 is the highest volume step,
                            // matching the last label.
                            GlobalSettings.playerSettings.playerMusicVolume += 1;
                            if (GlobalSettings.playerSettings.playerMusicVolume > 5)
                            {
                                GlobalSettings.playerSettings.playerMusicVolume = 5;
                            }

                            SoundSystem.SetMusicVolume(GlobalSettings.playerSettings.playerMusicVolume);
                            break;
                        }

                    case 1:
                        {
                            GlobalSettings.playerSettings.playerSFXVolume += 1;
                            if (GlobalSettings.playerSettings.playerSFXVolume > 5)
                            {
                                GlobalSettings.playerSettings.playerSFXVolume = 5;
                            }

                            SoundSystem.SetDefaultVolume(GlobalSettings.playerSettings.playerSFXVolume);
                            break;
                        }

                    case 2:
                        {
                            GlobalSettings.playerSettings.playerToolTipSystemEnabled = !GlobalSettings.playerSettings.playerToolTipSystemEnabled;
                            break;
                        }

                    case 3:
                        {
                            GlobalSettings.playerSettings.playerGamma += 0.10f;
                            // A ceiling of 0.5 scales to 5, the last label index.
                            if (GlobalSettings.playerSettings.playerGamma > 0.5f) { GlobalSettings.playerSettings.playerGamma = 0.5f; }
                            break;
                        }

                    case 4:
                        {
                            GlobalSettings.playerSettings.playerGuiTransparency += 0.10f;
                            if (GlobalSettings.playerSettings.playerGuiTransparency > 0.5f) { GlobalSettings.playerSettings.playerGuiTransparency = 0.5f; }
                            break;
                        }
                    case 5:
                        {
                            GlobalSettings.playerSettings.playerleftThumbstickSensitivity += 0.10f;
                            if (GlobalSettings.playerSettings.playerleftThumbstickSensitivity > 0.5f) { GlobalSettings.playerSettings.playerleftThumbstickSensitivity = 0.5f; }
                            break;
                        }
                }

                SetMenuEntryText();
            }

            // - Execute / Back >>
            // Accept or cancel the menu? The controlling player is passed
            // through to OnSelectEntry and OnCancel.
            if (input.IsMenuSelect(this.ControllingPlayer.Value))
            {
                // Back is found by its text, and the save request is raised before OnSelectEntry
                // runs Back's Selected handler, which is OnCancel.
                if (this.MenuEntries[this.selectedEntry].Text == "Back")
                {
                    GlobalSettings.SaveSettingsRequested = true;
                }

                this.OnSelectEntry(this.selectedEntry, this.ControllingPlayer.Value);
            }
            else if (input.IsMenuCancel(this.ControllingPlayer.Value))
            {
                // Cancel also requests a save and sets the menu title back to the help-and-options
                // title before the screen closes.
                GlobalSettings.SaveSettingsRequested = true;
                GameScreen.MenuTitle = GlobalSettings.titleHelpAndOptions;
                this.OnCancel();
            }

            // - Reset options >>
            if (input.IsNewButtonPress(Buttons.X, GlobalSettings.PlayerIndex))
            {
                // The reset listens on GlobalSettings.PlayerIndex rather than ControllingPlayer,
                // and applies the default volumes to the sound system as well as storing them.
                GlobalSettings.playerSettings.playerSFXVolume = GlobalSettings.defaultSoundVolume;
                GlobalSettings.playerSettings.playerMusicVolume = GlobalSettings.defaultMusicVolume;

                SoundSystem.SetDefaultVolume(GlobalSettings.defaultSoundVolume);
                SoundSystem.SetMusicVolume(GlobalSettings.defaultMusicVolume);

                GlobalSettings.playerSettings.playerToolTipSystemEnabled = true;

                // Float defaults of 0.1, 0.1 and 0.2 show as labels 1, 1 and 2.
                GlobalSettings.playerSettings.playerGamma = 0.1f;
                GlobalSettings.playerSettings.playerGuiTransparency = 0.1f;
                GlobalSettings.playerSettings.playerleftThumbstickSensitivity = 0.2f;

                SetMenuEntryText();
            }
        }

        #endregion

        public override void Draw(GameTime gameTime)
        {
            if (GlobalSettings.gameIsPaused)
            {
                // While the game is paused the back buffer is darkened by two thirds of the
                // transition alpha, so the menu stands out over the paused scene.
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            }

            base.Draw(gameTime);
        }
    }
}
