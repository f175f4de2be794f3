namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Tutorial step: a green arrow marks the tile of the first house. Once the cursor is on it,
    /// the robot starts clearing the tree there and State_MoveCursor2 waits for the empty tile.
    /// </summary>
    internal class State_MoveCursor1 : TutorialState
    {
        public override void Enter(InputState input)
        {
            // The same tile that State_BuildAHouse has the house built on.
            GlobalSettings.ArrowPositionX = 18;
            GlobalSettings.ArrowPositionY = 18;
            GlobalSettings.ArrowColor = ArrowColor.Green;
            GlobalSettings.ShowArrow = true;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            // Text04 asks the player to move the cursor onto the arrow.
            if (GlobalSettings.CurrentTilePositionX == GlobalSettings.ArrowPositionX &&
                GlobalSettings.CurrentTilePositionY == GlobalSettings.ArrowPositionY)
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text05;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                // Yellow while the tree is being removed; State_MoveCursor2 turns it green again
                // once the tile is empty.
                GlobalSettings.ArrowColor = ArrowColor.Yellow;
                GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");

                // The robot clears the tile for the player: the field's own removal, which runs
                // through the demolition time. Fields are indexed [Y, X].
                GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].RemoveBuilding();

                tutorial.ChangeState(new State_MoveCursor2());
            }
        }

        public override void Exit()
        {
        }
    }
}
