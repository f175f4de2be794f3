using System;

namespace Megalopolis
{
    /// <summary>
    /// Enum describes the <code>ScreenState</code> for the current game window.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// This screen is transitioning on.
        /// </summary>
        TransitionOn,

        /// <summary>
        /// This Screen is active
        /// </summary>
        Active,

        /// <summary>
        /// This Screen is transitioning off.
        /// </summary>
        TransitionOff,

        /// <summary>
        /// This is hidden container.
        /// </summary>
        Hidden,
    }
}
