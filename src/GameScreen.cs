using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Megalopolis
{
    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined with other layers to build up a complex menu system.
    /// For instance the main menu, the options menu, the "are you sure you
    /// want to quit" message box, and the main game itself are all implemented
    /// as screens.
    /// </summary>
    public abstract class GameScreen
    {

        #region Properties

        // Normally when one screen is brought up over the top of another,
        // the first screen will transition off to make room for the new
        // one. This property indicates whether the screen is only a small
        // popup, in which case screens underneath it do not need to bother
        // transitioning off.
        bool isScreenRemoved;
        /// <summary>
        /// When true, a finished exit transition removes the screen from the manager.
        /// ExitScreen(false) clears it for one exit only.
        /// </summary>
        bool removeScreen = true;
        /// <summary>
        /// Static, so one title is shared by every screen.
        /// </summary>
        public static string MenuTitle { get; set; }
        public bool ScreenRemoved
        {
            get { return isScreenRemoved; }
            protected set { isScreenRemoved = value; }
        }
        bool isPopup;
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }
        // Indicates how long the screen takes to
        // transition on when it is activated.
        TimeSpan transitionOnTime = TimeSpan.Zero;
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        // Indicates how long the screen takes to
        // transition off when it is deactivated.
        TimeSpan transitionOffTime = TimeSpan.Zero;
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        // Indicates current position of the screen transition, ranging
        // from zero (fully active, no transition) to one (transitioned
        // fully off to nothing)
        float transitionPosition = 1;
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        // Gets the current alpha of the screen transition
        public  byte TransitionAlpha
        {
            // For example, position 0.25 gives 255 - 63.75, which truncates to 191.
            get { return (byte)(255 - TransitionPosition * 255); }
      
        }

        // Gets the current screen transition state
        ScreenState screenState;
        public  ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        // There are two possible reasons why a screen might be transitioning
        // off. It could be temporarily going away to make room for another
        // screen that is on top of it, or it could be going away for good.
        // This property indicates whether the screen is exiting for real:
        // if set, the screen will automatically remove itself as soon as the
        // transition finishes.
        bool isExiting;
        public  bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }

        // Checks whether this screen is active and can respond to user input.
        bool otherScreenHasFocus;
        public  bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }

        ScreenManager screenManager;
        public  ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        // Gets the index of the player who is currently controlling this screen,
        // or null if it is accepting input from any player. This is used to lock
        // the game to a specific player profile. The main menu responds to input
        // from any connected gamepad, but whichever player makes a selection from
        // this menu is given control over all subsequent screens, so other gamepads
        // are inactive until the controlling player returns to the main menu.
        PlayerIndex? controllingPlayer;
        public  PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public virtual void LoadContent() { }


        /// <summary>
        /// Unload content for the screen.
        /// </summary>
        public virtual void UnloadContent() { }


        /// <summary>
        /// Updates the state of the screen. This method checks the GameScreen.IsActive
        /// property, so the screen will only update itself if the screen is active.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            // An exiting screen takes priority over the covered or active cases and stays in
            // TransitionOff.
            if (isExiting)
            {
                // If the screen is going away to die, it should transition off.
                screenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // When the transition finishes, remove the screen.
                    if (removeScreen)
                    {
                        // ScreenManager must already be set by the manager before the screen
                        // exits.
                        ScreenManager.RemoveScreen(this);
                    }
                    else
                    {
                        // Instead of removal, the screen only reports ScreenRemoved and stops
                        // exiting. The flag is reset to true so the next exit removes it normally.
                        isScreenRemoved = true;
                        removeScreen = true;
                        isExiting = false;
                    }
                }
            }
            else if (coveredByOtherScreen)
            {
                // If the screen is covered by another, it should transition off.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen should transition on and become active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Active;
                }
            }
        }

        /// <summary>
        /// Helper for updating the screen transition position.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            // How much should we move by?
            float transitionDelta;

            // A zero duration moves the whole range in one update, so the transition finishes at
            // once.
            if (time == TimeSpan.Zero)
            {
                transitionDelta = 1;
            }
            else
            {
                // The step is the fraction of the duration that elapsed this frame. For example,
                // 16.7 ms of a 500 ms transition is about 0.033, roughly 30 updates.
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);
            }
            // Update the transition position.
            transitionPosition += transitionDelta * direction;

            // Did we reach the end of the transition?
            if (transitionPosition <= 0 || transitionPosition >= 1)
            {
                // Clamped to 0..1 when either end is reached; false tells the caller the
                // transition is done.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            // Otherwise we are still busy transitioning.
            return true;
        }

        public virtual void HandleInput(InputState input, GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Tells the screen to go away. Unlike ScreenManager.RemoveScreen, which
        /// instantly kills the screen, this method respects the transition timings
        /// and will give the screen a chance to gradually transition off.
        /// </summary>
        public void ExitScreen()
        {
            // With no off transition the screen is removed at once, not faded, unless
            // ExitScreen(false) asked to keep it.
            if (TransitionOffTime == TimeSpan.Zero && removeScreen)
            {
                // If the screen has a zero transition time, remove it immediately.
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                // Otherwise flag that it should transition off and then exit.
                isExiting = true;
            }
        }
        public void ExitScreen(bool removeScreen)
        {
            // The value is stored before ExitScreen, because it is read when the transition
            // completes.
            this.removeScreen = removeScreen;
            ExitScreen();
        }
        #endregion
    }
}
