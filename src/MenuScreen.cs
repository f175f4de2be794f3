using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        const int hPad = 48;
        const int vPad = 32;
        /// <summary>
        /// Index into menuEntries of the highlighted entry. HandleInput wraps it at both ends, and
        /// Update resets it to 0 when an entry is removed.
        /// </summary>
        public int selectedEntry = 0;
        string menuTitle;

        /// <summary>
        /// Set once the purchase entry has been taken out, so later updates neither search for it
        /// again nor repeat the level setup.
        /// </summary>
        bool purchaseEntryRemoved = false;

        public List<MenuEntry> menuEntries = new List<MenuEntry>();

        #endregion
        #region Properties

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get
            {
                return menuEntries;
            }
        }

        Vector2 textSize = new Vector2();

        string gameModesDescription = " ";
        string menuText = string.Empty;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            // GameScreen.MenuTitle is static and shared, so the most recently constructed menu
            // screen decides its value until OnCancel rewrites it.
            GameScreen.MenuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Titles are compared as plain strings throughout this class. The description is only
            // built for the game mode menu and is only drawn there.
            if (menuTitle == GlobalSettings.titleSelectGameMode)
            {
                gameModesDescription = "Story Mode:\nEach level has its own little story.\nUnlock new levels in story mode\n(including bonus levels).\n\n";
                gameModesDescription += "Free Mode:\nPlay the story levels with the build\nlimitations unlocked in the story mode.\n\n";
                gameModesDescription += "Tutorial:\nLearn how to play Megalopolis.";
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                // Wraps from the first entry to the last: with 4 entries, 0 - 1 becomes 3.
                if (selectedEntry < 0)
                {
                    selectedEntry = menuEntries.Count - 1;
                }
                GlobalSettings.SoundSystem.Play2DCue("radial_move");
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                // Wraps from the last entry back to the first: with 4 entries, 4 becomes 0.
                if (selectedEntry >= menuEntries.Count)
                {
                    selectedEntry = 0;
                }

                GlobalSettings.SoundSystem.Play2DCue("radial_move");
            }

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            PlayerIndex playerIndex;

            // Select is checked first, so when select and cancel arrive in the same frame only
            // select runs.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Dispatches using selectedEntry, the same value HandleInput passes in as entryIndex.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }
        /// <summary>
        /// Mirrors OnCancel(PlayerIndex) for callers without a player index, so the two title maps
        /// must be kept in step.
        /// </summary>
        protected virtual void OnCancel()
        {
            // Leaving the settings menu asks for its values to be saved. This is tested before the
            // title is rewritten to the parent's.
            if (menuTitle == GlobalSettings.titleSettingsMenu)
            {
                GlobalSettings.SaveSettingsRequested = true;
            }
            if (menuTitle == GlobalSettings.titleSelectGameMode)
            {
                menuTitle = GlobalSettings.titleMainMenu;
            }
            else if (menuTitle == GlobalSettings.titleSelectLevelMenu + " (in Free Mode)")
            {
                menuTitle = GlobalSettings.titleSelectGameMode;
            }
            else if (menuTitle == GlobalSettings.titleSelectLevelMenu + " (in Story Mode)")
            {
                menuTitle = GlobalSettings.titleSelectGameMode;
            }
            else if (menuTitle == GlobalSettings.titleSettingsMenu)
            {
                menuTitle = GlobalSettings.titleHelpAndOptions;
            }
            else if (menuTitle == GlobalSettings.titleHelpAndOptions)
            {
                menuTitle = GlobalSettings.titleMainMenu;
            }
            GameScreen.MenuTitle = menuTitle;

            GlobalSettings.SoundSystem.Play2DCue("game_start");

            ExitScreen();
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            // Leaving the settings menu asks for its values to be saved. This is tested before the
            // title is rewritten to the parent's.
            if (menuTitle == GlobalSettings.titleSettingsMenu)
            {
                GlobalSettings.SaveSettingsRequested = true;
            }
            // Rewrites the title to the parent menu's title before exiting, so the shared
            // GameScreen.MenuTitle names the screen being returned to. Both level select titles
            // differ only by their mode suffix, and both lead back to game mode selection. Any
            // other title is left unchanged.
            if (menuTitle == GlobalSettings.titleSelectGameMode)
            {
                menuTitle = GlobalSettings.titleMainMenu;
            }
            else if (menuTitle == GlobalSettings.titleSelectLevelMenu + " (in Free Mode)")
            {
                menuTitle = GlobalSettings.titleSelectGameMode;
            }
            else if (menuTitle == GlobalSettings.titleSelectLevelMenu + " (in Story Mode)")
            {
                menuTitle = GlobalSettings.titleSelectGameMode;
            }
            else if (menuTitle == GlobalSettings.titleSettingsMenu)
            {
                menuTitle = GlobalSettings.titleHelpAndOptions;
            }
            else if (menuTitle == GlobalSettings.titleHelpAndOptions)
            {
                menuTitle = GlobalSettings.titleMainMenu;
            }
            GameScreen.MenuTitle = menuTitle;

            GlobalSettings.SoundSystem.Play2DCue("game_start");
            ExitScreen();            
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Adapter with the event handler signature, so a menu entry's event can back out of
            // this screen.
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows the screen the chance to position the menu entries. By default
        /// all menu entries are lined up in a vertical list.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only the active screen shows a highlighted entry. The entries of a covered
                // screen all update as unselected.
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntries[i].Update(this, isSelected, gameTime);
            }


            // Once we are in a certain Menu we can remove the purchase option
            // We wait until we 'draw' tho so we can add the aspect of hiding with animations
            if (menuTitle == GlobalSettings.titleMainMenu || menuTitle == GlobalSettings.titlePauseMenu)
            {
                if (!purchaseEntryRemoved)
                {
                    if (!Guide.IsTrialMode)
                    {
                        int indexPurchaseEntry = 0;
                        // The entry is found by its exact display text. If the menu that adds it
                        // changes that text, the entry is no longer removed.
                        foreach (MenuEntry menuEntry in MenuEntries)
                        {
                            if (menuEntry.Text == "Purchase Full Game")
                            {
                                purchaseEntryRemoved = true;
                                // Leaving the foreach right after RemoveAt is required, because
                                // continuing to enumerate a List after changing it throws
                                // InvalidOperationException. The selection returns to 0 because
                                // the later indices have shifted down by one.
                                menuEntries.RemoveAt(indexPurchaseEntry);
                                selectedEntry = 0;
                                break;
                            }
                            indexPurchaseEntry++;
                        }
                        // If no such entry exists, the flag stays false and the search runs again
                        // on every update while the game is not in trial mode.
                        if (purchaseEntryRemoved)
                        {
                            // Runs only once per screen instance, right after the entry is
                            // removed.
                            GlobalSettings.SetupAvailableLevelsAfterPurchase();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Calcualte total width and get 1/2 of that (to that we can horz center all entries)
            int totalWidth = 0;
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                totalWidth += ((int)menuEntry.GetWidth(this).X + 50);
            }
            totalWidth = (totalWidth - 50) / 2;



            // Start centering entries to screen
            Vector2 position = new Vector2(GlobalSettings.PreferredBackBufferWidth / 1.5f, GlobalSettings.PreferredBackBufferHeight / 4f);

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Calculate animation for sliding menu onscreen/offscreen
            if (ScreenState == ScreenState.TransitionOn)
            {
                // Squaring TransitionPosition eases the motion: 0.5 gives 0.25. While
                // transitioning on, the menu comes in from the left by at most 256 scaled pixels.
                // Otherwise it leaves to the right by up to 512.
                position.X -= transitionOffset * 256 * GlobalSettings.PreferredBackBufferScaleWidth;
            }
            else
            {
                position.X += transitionOffset * 512 * GlobalSettings.PreferredBackBufferScaleWidth;
            }

            // Draw each menu entry in turn.
            spriteBatch.Begin();
            // Gap above the first entry. It is not scaled with the back buffer.
            position.Y += 40;

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);
                menuEntry.Draw(this, position, isSelected, gameTime);
                // Entries stack downward by their own height, so entries of different heights do
                // not overlap.
                position.Y += menuEntry.GetHeight(this);
            }


            // Draw the menu title with a shadow
            position = new Vector2(640 * GlobalSettings.PreferredBackBufferScaleWidth, (80 * GlobalSettings.PreferredBackBufferScaleHeight));
            // Using half the measured string as the origin centres the title on position, whatever
            // its length.
            Vector2 origin = GlobalSettings.fontLarge.MeasureString(menuTitle) / 2;
            Color black = new Color(0, 0, 0, TransitionAlpha);
            float rotation = 0;
            float scale = 1;

            // The title rises by at most 100 pixels during transitions.
            position.Y -= transitionOffset * 100;

            // The two black copies offset one pixel diagonally form the shadow. They must be drawn
            // before the white title so they stay underneath it.
            spriteBatch.DrawString(GlobalSettings.fontLarge, menuTitle, new Vector2(position.X - 1, position.Y - 1), black, rotation, origin, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(GlobalSettings.fontLarge, menuTitle, new Vector2(position.X + 1, position.Y + 1), black, rotation, origin, scale, SpriteEffects.None, 0);

            Color titleColor = new Color(255, 255, 255, TransitionAlpha);
            spriteBatch.DrawString(GlobalSettings.fontLarge, menuTitle, position, titleColor, rotation, origin, scale, SpriteEffects.None, 0);

            Color controllerColor = new Color(255, 255, 255, TransitionAlpha);
            Vector2 controllerPosition = new Vector2(900, 630);
            int controllerOffsetX = 40;
            int controllerOffsetY = 17;

            // Draw Select (Green Button)
            spriteBatch.DrawString(GlobalSettings.fontController, "'", controllerPosition * GlobalSettings.PreferredBackBufferScaleWidth, controllerColor, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            // The label sits 40 right of the glyph and 17 lower, in units scaled by the back
            // buffer width factor.
            controllerPosition.X += controllerOffsetX;
            controllerPosition.Y += controllerOffsetY;
            spriteBatch.DrawString(GlobalSettings.fontLarge, "Select", controllerPosition * GlobalSettings.PreferredBackBufferScaleWidth, titleColor, rotation, Vector2.Zero, scale, SpriteEffects.None, 0);


            // Draw Back (Red Button)
            if (menuTitle == GlobalSettings.titleHelpAndOptions || menuTitle == GlobalSettings.titleSelectGameMode || menuTitle.StartsWith(GlobalSettings.titleSelectLevelMenu) || menuTitle == GlobalSettings.titleSettingsMenu)
            {
                // The Back hint starts after the measured width of " Select ", where the spaces
                // leave a gap. Y moves back up to the glyph row.
                int offsetpath = (int)GlobalSettings.fontLarge.MeasureString(" Select ").X;
                controllerPosition.X += offsetpath;
                controllerPosition.Y -= controllerOffsetY;
                spriteBatch.DrawString(GlobalSettings.fontController, ")", controllerPosition * GlobalSettings.PreferredBackBufferScaleWidth, controllerColor, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
                controllerPosition.X += controllerOffsetX;
                controllerPosition.Y += controllerOffsetY;
                spriteBatch.DrawString(GlobalSettings.fontLarge, "Back", controllerPosition * GlobalSettings.PreferredBackBufferScaleWidth, titleColor, rotation, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            // Draw Reset Defaults (Blue Button)
            if (menuTitle == GlobalSettings.titleSettingsMenu)
            {
                // The Reset Defaults hint starts at a fixed x left of the Select hint, on the same
                // row.
                controllerPosition = new Vector2(550, 630);
                spriteBatch.DrawString(GlobalSettings.fontController, "&", controllerPosition * GlobalSettings.PreferredBackBufferScaleWidth, controllerColor, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
                controllerPosition.X += controllerOffsetX;
                controllerPosition.Y += controllerOffsetY;
                spriteBatch.DrawString(GlobalSettings.fontLarge, "Reset Defaults", controllerPosition * GlobalSettings.PreferredBackBufferScaleWidth, titleColor, rotation, Vector2.Zero, scale, SpriteEffects.None, 0);
            }
            // If we are in the game mode menu, give players a description
            if (menuTitle == GlobalSettings.titleSelectGameMode)
            {
                textSize = GlobalSettings.fontMediumLarge.MeasureString(gameModesDescription);
                // The description starts at a tenth of the width and a quarter of the height plus
                // 25, which is (128, 205) at 1280x720.
                position = new Vector2((GlobalSettings.PreferredBackBufferWidth * 0.1f), (GlobalSettings.PreferredBackBufferHeight / 4));
                position.Y += (25);
                // A pair of black copies at plus and minus one pixel, drawn under the gray text as
                // its shadow.
                spriteBatch.DrawString(GlobalSettings.fontMediumLarge, gameModesDescription, position - Vector2.One, new Color(Color.Black, TransitionAlpha));
                spriteBatch.DrawString(GlobalSettings.fontMediumLarge, gameModesDescription, position + Vector2.One, new Color(Color.Black, TransitionAlpha));
                spriteBatch.DrawString(GlobalSettings.fontMediumLarge, gameModesDescription, position, new Color(GlobalSettings.GUIColorGray, TransitionAlpha));
            }

            // StartsWith matches both level select titles, which carry a Free Mode or Story Mode
            // suffix.
            if (menuTitle.StartsWith(GlobalSettings.titleSelectLevelMenu))
            {
                // Same row as the button labels: 630 plus the 17 label offset.
                position = new Vector2((GlobalSettings.PreferredBackBufferWidth * 0.075f), (630 + controllerOffsetY));
                if (Guide.IsTrialMode)
                {
                    menuText = "Buy the full game to unlock all levels";
                }
                else
                {
                    menuText = "Reach highscores in the story to unlock new levels";
                }

                spriteBatch.DrawString(GlobalSettings.fontLarge, menuText, position * GlobalSettings.PreferredBackBufferScaleWidth, titleColor, rotation, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            // Draw player name + gamerpic + highscore
            if (GlobalSettings.gamerPicture != null)
            {
                position = new Vector2(GlobalSettings.PreferredBackBufferWidth * 0.05f,
                                       GlobalSettings.PreferredBackBufferHeight * 0.05f);

                spriteBatch.Draw(GlobalSettings.gamerPicture, position, Color.White);
                // The name starts 10 pixels right of the gamer picture.
                position.X += (GlobalSettings.gamerPicture.Width + 10);
                spriteBatch.DrawString(GlobalSettings.fontMedium, GlobalSettings.PlayerName, position * GlobalSettings.PreferredBackBufferScaleWidth, titleColor, rotation, Vector2.Zero, scale, SpriteEffects.None, 0);
                // The height of "M" serves as the line height, which puts the score on the line
                // below the name.
                position.Y += GlobalSettings.fontMedium.MeasureString("M").Y;
                spriteBatch.DrawString(GlobalSettings.fontMedium, GlobalSettings.playerSettings.playerHighestScoreString, position * GlobalSettings.PreferredBackBufferScaleWidth, titleColor, rotation, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
