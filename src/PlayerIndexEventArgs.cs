namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// Used for other class which wants to know which player has pressed a key.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        #region Declaration
        /// <summary>
        /// Stores playerindex number.
        /// </summary>
        private PlayerIndex playerIndex;
        #endregion

        #region Constructor
        /// <summary>
        /// Initialize a new playerIndexEvent int given playerIndex. 
        /// </summary>
        /// <param name="playerIndex">Integer which contains playerIndex number.</param>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            // Sole assignment; the index is fixed after construction.
            this.playerIndex = playerIndex;
        }
        #endregion

        #region Property
        /// <summary>
        /// Player whose input raised the event.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return this.playerIndex; }
        }
        #endregion
    }
}
