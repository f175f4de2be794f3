using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Megalopolis
{
    /// <summary>
    /// Asks the controlling player to sign in to a profile. Once the player is signed in it
    /// raises ProfileSignedIn and exits; when the player backs out of the guide it exits without
    /// raising it, and the screen below stays.
    /// </summary>
    class ProfileSignInScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Set once the sign-in guide has been asked for. When the guide has closed again and
        /// the player is still not signed in, the player backed out.
        /// </summary>
        bool haveShownGuide;

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the controlling player is signed in.
        /// </summary>
        public event EventHandler<EventArgs> ProfileSignedIn;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor. The screen draws nothing, so it is a popup over the title screen.
        /// </summary>
        public ProfileSignInScreen()
        {
            IsPopup = true;
        }

        #endregion

        #region Update

        /// <summary>
        /// Checks the player's profile and shows the sign-in guide when it is needed.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (XboxManger.IsPlayerIndexSignedIn(ControllingPlayer.Value))
            {
                if (ProfileSignedIn != null)
                    ProfileSignedIn(this, EventArgs.Empty);

                ExitScreen();
            }
            // Nothing to do while the guide is open.
            else if (!Guide.IsVisible)
            {
                if (!haveShownGuide)
                {
                    XboxManger.ShowSignInDialog(1, false);
                    haveShownGuide = true;
                }
                else
                {
                    // The guide closed without a sign-in.
                    ExitScreen();
                }
            }
        }

        #endregion
    }
}
