using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Megalopolis
{
    /// <summary>
    /// Reads the four gamepads and the keyboard once per update and keeps the reading of the
    /// frame before, so a press counts only in the frame the button goes down. The screen
    /// manager owns the one instance and updates it in place, so a kept reference stays current.
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// Number of gamepads that are read.
        /// </summary>
        public const int MaxInputs = 4;

        /// <summary>
        /// The pads of this frame, indexed by PlayerIndex.
        /// </summary>
        public readonly GamePadState[] CurrentGamePadStates;

        /// <summary>
        /// The pads of the frame before, compared with the current ones to find new presses.
        /// </summary>
        readonly GamePadState[] lastGamePadStates;

        KeyboardState currentKeyboardState;
        KeyboardState lastKeyboardState;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new input state with nothing pressed.
        /// </summary>
        public InputState()
        {
            CurrentGamePadStates = new GamePadState[MaxInputs];
            lastGamePadStates = new GamePadState[MaxInputs];
        }

        #endregion

        #region Properties

        /// <summary>
        /// Debug key: starts a forest fire under the cursor.
        /// </summary>
        public bool NaturalDesasterForestFire
        {
            get { return IsNewKeyPress(Keys.F1); }
        }

        /// <summary>
        /// Debug key: starts a desert under the cursor.
        /// </summary>
        public bool NaturalDesasterDesert
        {
            get { return IsNewKeyPress(Keys.F2); }
        }

        /// <summary>
        /// Debug key: starts a storm under the cursor.
        /// </summary>
        public bool NaturalDesasterStorm
        {
            get { return IsNewKeyPress(Keys.F3); }
        }

        /// <summary>
        /// Debug key: starts the flood.
        /// </summary>
        public bool NaturalDesasterFlood
        {
            get { return IsNewKeyPress(Keys.F4); }
        }

        /// <summary>
        /// Debug key: shows or hides the frame counter.
        /// </summary>
        public bool FramesPerSecond
        {
            get { return IsNewKeyPress(Keys.F5); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the latest state of the pads and the keyboard. The reading of this frame
        /// becomes the one before.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                lastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }

            lastKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();
        }

        /// <summary>
        /// True when the button went down on the player's pad in this frame.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            int i = (int)playerIndex;

            return CurrentGamePadStates[i].IsButtonDown(button) &&
                   lastGamePadStates[i].IsButtonUp(button);
        }

        /// <summary>
        /// Like IsNewButtonPress above, for one player or, with a null player, for any pad.
        /// playerIndex tells which pad pressed.
        /// </summary>
        bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                return IsNewButtonPress(button, playerIndex);
            }

            // The first pad that pressed wins.
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }

            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// True when the key went down in this frame.
        /// </summary>
        bool IsNewKeyPress(Keys key)
        {
            return currentKeyboardState.IsKeyDown(key) && lastKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// A or Start, the buttons the prompts name for select.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A or Start on the player's pad.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.A, playerIndex) ||
                   IsNewButtonPress(Buttons.Start, playerIndex);
        }

        /// <summary>
        /// B or Back, the buttons that back out of a menu.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// B or Back on the player's pad.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.B, playerIndex) ||
                   IsNewButtonPress(Buttons.Back, playerIndex);
        }

        /// <summary>
        /// Up on the d-pad or the left stick.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Down on the d-pad or the left stick.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Left on the d-pad or the left stick.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Right on the d-pad or the left stick.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Start or Back pauses the game.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// The left shoulder button, shown as Previous on the highscore table.
        /// </summary>
        public bool HighScoreLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.LeftShoulder, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// The right shoulder button, shown as Next on the highscore table.
        /// </summary>
        public bool HighScoreRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(Buttons.RightShoulder, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A new pull of the left trigger, which moves the tutorial on.
        /// </summary>
        public bool LeftTrigger(PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.LeftTrigger, playerIndex);
        }

        #endregion
    }
}
