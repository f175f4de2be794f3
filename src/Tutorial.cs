using System;
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    /// <summary>
    /// Drives the tutorial level: runs the current TutorialState once per frame and moves from
    /// state to state. GameplayScreen creates it on level 0 and resets it while the screen exits.
    /// </summary>
    class Tutorial
    {
        /// <summary>
        /// The one input object of the screen manager. Every state gets it in Enter.
        /// </summary>
        InputState input;
        TutorialState currentState;

        /// <summary>
        /// Level 0's build limits as loaded. The states open and close single entries while they
        /// run; ResetTutorial copies these values back.
        /// </summary>
        int[] loadedBuildLimitations;

        /// <summary>
        /// Keeps the input and starts with the welcome texts.
        /// </summary>
        public Tutorial(InputState input)
        {
            this.input = input;

            // A copy, not the same array: the states write into Settings.allLevelSettings[0].
            loadedBuildLimitations = (int[])Settings.allLevelSettings[0].buildLimitations.Clone();

            currentState = new State_ShowStartText();
            currentState.Enter(input);
        }

        /// <summary>
        /// Executes the current state once. A state that changes state here finishes its own
        /// Execute; the new state runs from the next frame on.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            currentState.Execute(gameTime, this);
        }

        /// <summary>
        /// Exits the current state, then enters the new one with the kept input.
        /// </summary>
        public void ChangeState(TutorialState newState)
        {
            currentState.Exit();
            currentState = newState;
            currentState.Enter(input);
        }

        /// <summary>
        /// Puts back what the states change and nothing else restores: the tutorial text, level
        /// 0's build limits, the tool tips switched off for the tutorial, the arrow and the robot's
        /// timer. GameplayScreen calls it on every frame of its exit, so it only sets values.
        /// </summary>
        public void ResetTutorial()
        {
            GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text01;

            for (int i = 0; i < loadedBuildLimitations.Length; i++)
            {
                Settings.allLevelSettings[0].buildLimitations[i] = loadedBuildLimitations[i];
            }

            GlobalSettings.toolTipSystemEnabled = true;
            GlobalSettings.ShowArrow = false;
            GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
        }
    }
}
