using Microsoft.Xna.Framework;

namespace Megalopolis
{
    /// <summary>
    /// One step of the tutorial. Tutorial enters a state with the shared input, executes it once
    /// per frame and exits it when the state hands over with Tutorial.ChangeState.
    /// </summary>
    abstract class TutorialState
    {
        /// <summary>
        /// Called once when the tutorial changes to this state, before its first Execute.
        /// </summary>
        public abstract void Enter(InputState input);

        /// <summary>
        /// Called once per frame while this is the current state.
        /// </summary>
        public abstract void Execute(GameTime gameTime, Tutorial tutorial);

        /// <summary>
        /// Called once when the tutorial leaves this state, before the next state is entered.
        /// </summary>
        public abstract void Exit();
    }
}
