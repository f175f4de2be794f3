/*
 * A tutorial step that waits for the radial menu and then the left trigger. Enter keeps the
 * InputState for polling. Text08 and the voice cue fire once, after the menu has been shown for
 * more than a second in total. Only after that does a left-trigger press show Text09 and move the
 * tutorial to State_SelectAHouse.
 */
using System;
using Megalopolis.Main;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    class State_OpenMenu : TutorialState
    {
        bool changeText = true;
        /// <summary>
        /// Accumulated milliseconds while the radial menu is shown. It is never reset, so time from
        /// separate openings adds up.
        /// </summary>
        int rightThumbStickTutorialTimer;
        InputState input;

        public override void Enter(InputState input)
        {
            this.input = input;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            if (GlobalSettings.showRadialMenu)
            {
                // Milliseconds is the millisecond part of the frame time. At 16 ms per frame, the
                // 1000 ms threshold is passed on the 63rd frame with the menu open.
                rightThumbStickTutorialTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (rightThumbStickTutorialTimer > 1000 && changeText == true)
                {
                    GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text08;
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;

                    GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");
                    changeText = false;
                }
            }
            // A changeText value of false means Text08 has already appeared, so pressing the
            // trigger earlier does nothing.
            if (input.LeftTrigger(GlobalSettings.PlayerIndex) && changeText != true)
            {                
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text09;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;                
                tutorial.ChangeState(new State_SelectAHouse());
            }
        }

        public override void Exit()
        {
        }
    }
}
