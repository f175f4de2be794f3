/*
 * Runs a timed tutorial sequence across frames. The first Execute starts a storm, a forest fire
 * follows once about ten seconds of game time have accumulated, and then left-trigger presses step
 * the tutorial text until a final press starts the flood. Boolean flags make each disaster start
 * only once, and each new text resets robotWholeElapsedTime.
 */
using System;
using Microsoft.Xna.Framework;

namespace Megalopolis
{
    class State_NaturalDisasters : TutorialState
    {
        InputState input;

        bool storm = false;
        
        int fireTimer=0;

        bool fire = false;

        bool flood = false;
        bool theEnd = false;

        bool startFireTimer = true;

        public override void Enter(InputState input)
        {
            this.input = input;
 
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            #region some naturl Disasters!

            if (!storm){
                GlobalSettings.currentLevel.StartStorm(20, 23);
                storm = true;
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text51;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
            }


            if (startFireTimer){
                // Sums ElapsedGameTime.Milliseconds per frame; the fire is triggered in the first
                // frame the total passes 10,000.
                fireTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (fireTimer > 10000){
                    startFireTimer = false;
                    fire = true;
                }
            }
            if (fire)
            {
                GlobalSettings.currentLevel.StartForestFire(new Vector2(23, 18));
                // Cleared at once so StartForestFire runs in one frame only.
                fire = false;
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text52;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
            }

            // Presses count only once the fire has started, so the texts before it can't be
            // skipped.
            if (!startFireTimer)
            {
                if (input.LeftTrigger(GlobalSettings.PlayerIndex) && !flood)
                {
                    GlobalSettings.tutorialText = 
                        GlobalSettings.tutorialText + 1;
                    
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;

                    // Each press adds one to the enum value; reaching Text55 arms the flood, but
                    // because the flood branch is an else-if, a further press is needed to start
                    // it.
                    if (GlobalSettings.tutorialText == TutorialDisplay.TutorialText.Text55)
                    {
                        flood = true;
                    }
                }
                else if (flood && input.LeftTrigger(GlobalSettings.PlayerIndex) && !theEnd)
                {
                    GlobalSettings.currentLevel.floodBegin();
                    GlobalSettings.tutorialText = GlobalSettings.tutorialText + 1;
                    GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                    // theEnd blocks every later press, so floodBegin runs once.
                    theEnd = true;
                }
            }
 
            #endregion
        }

        public override void Exit()
        {
           
        }
    }
}
