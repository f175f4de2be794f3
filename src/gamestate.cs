/*
 * Runs the in-level play screen, the loading screen that hands over to it, and two steps of the
 * level-0 tutorial. `GameplayLoadingScreen.Load` exits all current screens and adds itself. Once
 * its Draw sees that it is the only active screen, its Update adds the target screens, removes
 * itself, stops its animation thread and unloads its content. GameplayScreen's constructor creates
 * the Level in GlobalSettings. LoadContent attaches the 3D engine and, for level 0, the tutorial
 * display as game components. Most state moves through static GlobalSettings fields, which the
 * tutorial states and the screen both read and write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;

namespace Megalopolis
{
    /// <summary>
    /// Tutorial step: left-trigger presses advance through Text19 and Text20. The step then waits
    /// until the building on the arrow cell is planned for level 2 (Text21) and finally built at
    /// level 2 (Text22). After that it hands over to State_ShowSlums.
    /// </summary>
    class State_UpgradeABuilding : TutorialState
    {
        InputState input;
        /// <summary>
        /// Counts left-trigger presses for the switch below. Case 2 raises it to 3 itself, so its
        /// setup runs only once. Later presses push the counter past every case and have no effect.
        /// </summary>
        int counter = 0;
        /// <summary>
        /// Set in case 2 and cleared the first time the planned level reaches 2. As a result,
        /// Text21, its voice cue and hiding the arrow happen only once.
        /// </summary>
        bool changeText = false;

        public override void Enter(InputState input)
        {
            this.input = input;
        }

        public override void Execute(GameTime gameTime,Tutorial tutorial)
        {
            if (input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                counter++;
            }
            switch (counter)
            {
                // While the counter stays at 1, this case runs on every call. It reassigns Text19
                // and zeroes the robot timer each frame until the next press.
                case 1:
                    {
                        GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text19;
                        GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                        break;
                    }
                case 2:
                    {
                        GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text20;
                        GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                        GlobalSettings.ShowArrow = true;
                        changeText = true;
                        // Raises entry 7 of level 0's build limits to 2 for this step. Exit puts
                        // it back to 0.
                        Settings.allLevelSettings[0].buildLimitations[7] = 2;
                        counter++;
                        break;
                    }
            }
            // Cell indexing is `[row, column]`, that is `[ArrowPositionY, ArrowPositionX]`. The
            // same cell is read by both checks here and is changed in Exit.
            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].futureBuildingLevel == 2 && changeText == true)
            {
                changeText = false;
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text21;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                GlobalSettings.SoundSystem.Play2DCue("tutorial_voice");
                GlobalSettings.ShowArrow = false;
            }
            // This check does not depend on the counter or changeText. If the arrow cell's current
            // building level is 2, the state changes on that call, whichever text is showing.
            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].currentBuildingLevel == 2)
            {
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text22;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
                tutorial.ChangeState(new State_ShowSlums());
            }
        }

        public override void Exit()
        {
            // Undoes the temporary limit from case 2 and marks the arrow cell as not buildable, so
            // the player cannot keep building there once the step has ended.
            Settings.allLevelSettings[0].buildLimitations[7] = 0;
            GlobalSettings.currentLevel.currentFields[GlobalSettings.ArrowPositionY, GlobalSettings.ArrowPositionX].canBuildOn = false;
        }
    }


    /// <summary>
    /// Tutorial step: each left-trigger press steps tutorialText to the next enum value until
    /// Text50. The press after that moves on to natural disasters.
    /// </summary>
    class State_ShowInformation : TutorialState
    {
        InputState input;
        bool exitState = false;

        public override void Enter(InputState input)
        {
            this.input = input;
        }

        public override void Execute(GameTime gameTime, Tutorial tutorial)
        {
            // The method keeps running after ChangeState. The press that leaves this step
            // therefore also runs the increment below once more.
            if (exitState && input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                tutorial.ChangeState(new State_NaturalDisasters());
            }
            if (input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                GlobalSettings.tutorialText = GlobalSettings.tutorialText + 1;
                GlobalSettings.robotWholeElapsedTime = TimeSpan.Zero;
            }
            // On the press at Text49 the increment above has already run and shows Text50, so
            // exitState is armed for the next press.
            if (GlobalSettings.tutorialText == TutorialDisplay.TutorialText.Text50 && input.LeftTrigger(GlobalSettings.PlayerIndex))
            {
                // The press that reaches Text50 arms the exit here; a further press is needed to
                // actually leave.
                exitState = true;
            }
        }

        public override void Exit()
        {
        }
    }

    /// <summary>
    /// This screen is where the game itself is played.
    /// </summary>
    class GameplayScreen : GameScreen , IDisposable
    {
        #region Fields
        
        //herauszufinden welcher natural desaster gerade aktiv ist 
        private TimeSpan naturalDesasterCurrentTimeSpan = TimeSpan.Zero;
        ContentManager contentManager;
        GraphicsDevice graphicsDevice;
        SpriteBatch spriteBatch;

        TutorialDisplay tutorialDisplay;
        RadialGUI radialGUI;
        /// <summary>
        /// Only created in HandleInput on level 0, and only on its first call. Until then it is
        /// null, which is why Update checks startTutorial before using it.
        /// </summary>
        Tutorial megalopolisTutorial;
        ThreeD threeD;

        /// <summary>
        /// Holds the result of the most recent building placement. It is read only inside
        /// ProcessInputPlacing.
        /// </summary>
        Settings.PlacingStates returnState;

        GUI gui;
        /// <summary>
        /// Stays true until HandleInput has built the Tutorial. Update skips the tutorial while it
        /// is true.
        /// </summary>
        bool startTutorial = true;

        /// <summary>
        /// Counts successful placements so that only every fifth one plays the placement sound.
        /// </summary>
        int playCounter = 0;
        /// <summary>
        /// Update keeps running the exit block on every frame while the screen transitions off.
        /// This flag makes the sound shutdown and the final cue selection happen once.
        /// </summary>
        bool allSoundsStopped = false;
        /// <summary>
        /// Limits the purchase screen to one appearance per GameplayScreen instance.
        /// </summary>
        bool showPurchaseScreen = true;

        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public GameplayScreen(int levelID)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Starting setup
            GlobalSettings.currentLevel = new Level(levelID);
            // The cursor starts one cell to the right of the level's first startOfLife point, with
            // 32 units per cell. For a start point (5, 3), the cell is (6, 3) and the point is
            // (192, 96).
            GlobalSettings.CursorPositionPoint.X = ((Settings.allLevelSettings[levelID].startOfLife[0].X) + 1) * 32f;
            GlobalSettings.CursorPositionPoint.Y = (Settings.allLevelSettings[levelID].startOfLife[0].Y) * 32f;
            GlobalSettings.CursorPositionCellX = (int)(Settings.allLevelSettings[levelID].startOfLife[0].X + 1);
            GlobalSettings.CursorPositionCellY = (int)(Settings.allLevelSettings[levelID].startOfLife[0].Y);

            allSoundsStopped = false;
            startTutorial = true;
        }

        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created on the first call and reused if LoadContent runs
            // again. UnloadContent releases everything loaded through it.
            if (contentManager == null)
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            // We also need the graphics device
            graphicsDevice = ScreenManager.Game.GraphicsDevice;

            // and somewhere to draw sprites
            spriteBatch = ScreenManager.SpriteBatch;

            // now create radial GUI
            radialGUI = new RadialGUI(ref contentManager, ref spriteBatch, GlobalSettings.currentLevel.levelID);

            // reset game timer
            ScreenManager.Game.ResetElapsedTime();

            // now create 3 D Engine
            threeD = new ThreeD(ScreenManager.Game, ref contentManager, ref graphicsDevice, ref GlobalSettings.currentLevel);
            // As a game component, ThreeD is updated and drawn by the Game itself, outside the
            // screen manager. Update takes it out of Components and disposes it when this screen
            // exits.
            ScreenManager.Game.Components.Add(threeD);

            // tutoiral setup
            if (GlobalSettings.currentLevel.levelID == 0)
            {
                // Level 0 is the tutorial level. It turns tooltips off and hides all four area
                // overlays; every other level starts with all four shown.
                GlobalSettings.toolTipSystemEnabled = false;
                tutorialDisplay = new TutorialDisplay(ScreenManager.Game, contentManager, graphicsDevice, GlobalSettings.currentLevel);
                ScreenManager.Game.Components.Add(tutorialDisplay);
                // XNA draws components in ascending DrawOrder, so the tutorial overlay comes after
                // components with a lower DrawOrder.
                tutorialDisplay.DrawOrder = 92;
                GlobalSettings.tutorialText = TutorialDisplay.TutorialText.Text01;
                GlobalSettings.IsAreaGreen = false;
                GlobalSettings.IsAreaRed = false;
                GlobalSettings.IsAreaYellow = false;
                GlobalSettings.IsAreaBlue = false;
            }
            else
            {
                GlobalSettings.IsAreaGreen = true;
                GlobalSettings.IsAreaRed = true;
                GlobalSettings.IsAreaYellow = true;
                GlobalSettings.IsAreaBlue = true;
            }

            // now setup Gui 
            gui = new GUI(ref contentManager, ref graphicsDevice, ref spriteBatch);

            // The music alternates by level parity. For example, level 2 loads music_ingame_01 and
            // level 3 loads music_ingame_02.
            if (GlobalSettings.currentLevel.levelID % 2 == 0)
            {
                GlobalSettings.ingameMusic = contentManager.Load<Song>("Sound\\music_ingame_01");
            }
            else
            {
                GlobalSettings.ingameMusic = contentManager.Load<Song>("Sound\\music_ingame_02");
            }

            GC.Collect();
        }

        public override void UnloadContent()
        {
            contentManager.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // do update only if game is active
            if (IsActive)
            {
                // The level simulation and rumble only advance while the level is not over. Input
                // handling and the exit logic still run after game over.
                if (GlobalSettings.currentLevel.IsGameOver == false)
                {
                    GlobalSettings.currentLevel.UpdateLevel(gameTime);
                    Rumble.Update(gameTime);
                }
                if (GlobalSettings.currentLevel.levelID == 0)
                {
                    GlobalSettings.fadeOutTutorial = false;

                    if (startTutorial == false)
                    {
                        megalopolisTutorial.Update(gameTime);
                    }
                }
                // gameIsPaused is set true on every inactive frame. On the first active frame
                // afterwards the paused cues resume, and the flag is then cleared.
                if (GlobalSettings.gameIsPaused == true)
                {
                    SoundSystem.ResumeAllIngameCues();
                }
                GlobalSettings.gameIsPaused = false;

                // The purchase screen needs trial mode and an expired trial time. It also pauses
                // the game, so the next active frame resumes the cues.
                if (Guide.IsTrialMode && GlobalSettings.currentLevel.IsTrialTimeOver && showPurchaseScreen == true)
                {
                    showPurchaseScreen = false;
                    GlobalSettings.gameIsPaused = true;
                    ScreenManager.AddScreen(new PurchaseGameScreen(false), ControllingPlayer);
                }
            }
            else // not active
            {
                GlobalSettings.gameIsPaused = true;
                Rumble.Pause();

                // While exiting, cues are not paused because the exit block below stops and
                // disposes them instead.
                if (IsExiting == false)
                {
                    SoundSystem.PauseAllIngameCues();
                }
            }

            // if main screen (this screen) want to be exited
            if (IsExiting == true)
            {
                GlobalSettings.gameIsPaused = false;

                // delete 3D Gameengine if exists
                if (threeD != null)
                {
                    ScreenManager.Game.Components.Remove(threeD);
                    threeD.Dispose();
                    threeD = null;
                }
                // delete Tutorial System if exists
                if (tutorialDisplay != null)
                {
                    ScreenManager.Game.Components.Remove(tutorialDisplay);
                    tutorialDisplay.Dispose();
                    tutorialDisplay = null;
                }
                if (GlobalSettings.currentLevel.levelID == 0)
                {
                    if (megalopolisTutorial != null)
                    {
                        megalopolisTutorial.ResetTutorial();
                    }
                }
                if (allSoundsStopped == false)
                {

                    Rumble.Dispose();
                    GlobalSettings.currentLevel.StopAllSoundCues();
                    GlobalSettings.SoundSystem.DisposeAll2DCues();
                    MediaPlayer.Stop();

                    // The cue is chosen in priority order: zero population, then zero money, then
                    // game_quit if the trial time has not run out. A game over caused by trial
                    // expiry therefore plays none of these. A level that is not over plays
                    // game_canceled. The menu track starts in every case.
                    if (GlobalSettings.currentLevel.IsGameOver)
                    {
                        if (GlobalSettings.currentLevel.gameOverByZeroPopulation)
                        {
                            GlobalSettings.SoundSystem.Play2DCue(Sounds.zero_population);
                        }
                        else if (GlobalSettings.currentLevel.gameOverByZeroMoney)
                        {
                            GlobalSettings.SoundSystem.Play2DCue(Sounds.highscore_broke);
                        }
                        else if (GlobalSettings.currentLevel.IsTrialTimeOver == false)
                        {
                            GlobalSettings.SoundSystem.Play2DCue(Sounds.game_quit);
                        }
                    }
                    else
                    {
                        GlobalSettings.SoundSystem.Play2DCue(Sounds.game_canceled);
                    }

                    GlobalSettings.MenuCue = GlobalSettings.SoundSystem.Play2DCue(Sounds.menu_track_1);
                    allSoundsStopped = true;
                }

                // natural desasters restzen
                naturalDesasterCurrentTimeSpan = TimeSpan.Zero;
                GlobalSettings.NaturalDesaster = false;
                GlobalSettings.NaturalDesasterName = "no natural desaster !";

                GlobalSettings.DebugModus = false;
            }
        }

        /// <summary>
        /// Handles user input.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // start tutorial
            if (GlobalSettings.currentLevel.levelID == 0 && startTutorial == true)
            {
                    megalopolisTutorial = new Tutorial(input);
                    startTutorial = false;
            }
            
            // Pausing returns at once, so no other input is processed on that frame.
            if (input.IsPauseGame(ControllingPlayer))
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                return;
            }

            // if game is over exit current screen
            if (GlobalSettings.currentLevel.IsGameOver)
            {
                // Leaving the tutorial level goes back to the main menu after
                // `GlobalSettings.CheckLevelSetup()`. Every other level goes to the highscore
                // screen for the finished level.
                if (GlobalSettings.currentLevel.levelID == 0)
                {
                    GlobalSettings.CheckLevelSetup();
                    GameplayLoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new MainMenuBackgroundScreen(), new MainMenuScreen() });
                }
                else
                {
                    GameplayLoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new HighscoreBackgroundScreen(), new HighscoreScreen(GlobalSettings.currentLevel) });
                }
                this.ExitScreen();
                return;
            }

            // Look up inputs for the active player profile.
            if (IsActive)
            {
                if (GlobalSettings.InputPlacingID == (int)Settings.BuildingEnumerator.Bulldozer)
                {
                    GlobalSettings.fadeOutTextBox = false;
                }

                // Stick, placement and overlay input only apply while 3D navigation is off. The
                // debug keys below are checked either way.
                if (Camera.IsThreeDNaviagtion == false)
                {
                    // Any right-stick deflection other than zero shows the radial menu; returning
                    // to exactly zero hides it.
                    if (input.CurrentGamePadStates[(int)GlobalSettings.PlayerIndex].ThumbSticks.Right.X != 0 | input.CurrentGamePadStates[(int)GlobalSettings.PlayerIndex].ThumbSticks.Right.Y != 0)
                    {
                        GlobalSettings.showRadialMenu = true;
                        GlobalSettings.fadeOutTextBox = false;
                    }
                    else
                    {
                        GlobalSettings.showRadialMenu = false;
                    }

                    // The radial menu is refreshed from the field under the current tile `[Y, X]`
                    // on every frame, even while it is hidden.
                    radialGUI.UpdateRadialMenu(GlobalSettings.currentLevel.currentFields [GlobalSettings.CurrentTilePositionY,GlobalSettings.CurrentTilePositionX]);

                    // get selection from radial spinner
                    if (GlobalSettings.showRadialMenu)
                    {
                        radialGUI.UpdateRadialInput(gameTime, input.CurrentGamePadStates[(int)GlobalSettings.PlayerIndex].ThumbSticks.Right.X, input.CurrentGamePadStates[(int)GlobalSettings.PlayerIndex].ThumbSticks.Right.Y);
                    }


                    // input for building placement
                    if (input.IsNewButtonPress(Buttons.RightTrigger, GlobalSettings.PlayerIndex))
                    {
                        // Placement uses InputPlacingID as it stood before the refresh from
                        // radialGUI two lines below. A selection change made on this frame only
                        // affects the next trigger press.
                        ProcessInputPlacing();
                    }

                    GlobalSettings.InputPlacingID = radialGUI.currentCursor;

                    // Each face button flips one of the four area overlays: A green, B red, X
                    // blue, Y yellow.
                    if (input.IsNewButtonPress(Buttons.A, GlobalSettings.PlayerIndex))
                    {
                        GlobalSettings.IsAreaGreen = !GlobalSettings.IsAreaGreen;
                    }

                    if (input.IsNewButtonPress(Buttons.B, GlobalSettings.PlayerIndex))
                    {
                        GlobalSettings.IsAreaRed = !GlobalSettings.IsAreaRed;
                    }

                    if (input.IsNewButtonPress(Buttons.X, GlobalSettings.PlayerIndex))
                    {
                        GlobalSettings.IsAreaBlue = !GlobalSettings.IsAreaBlue;
                    }

                    if (input.IsNewButtonPress(Buttons.Y, GlobalSettings.PlayerIndex))
                    {
                        GlobalSettings.IsAreaYellow = !GlobalSettings.IsAreaYellow;
                    }
                    

                    
                }

                if (GlobalSettings.DebugModus)
                {
                    // natural desaster change
                    if (input.NaturalDesasterForestFire && naturalDesasterCurrentTimeSpan == TimeSpan.Zero)
                    {
                        // The disaster starts position is given as (X, Y), while field lookups
                        // index as `[Y, X]`.
                        GlobalSettings.currentLevel.StartForestFire(new Vector2((float)GlobalSettings.CurrentTilePositionX,(float)GlobalSettings.CurrentTilePositionY));
                    }
                    if (input.NaturalDesasterDesert && naturalDesasterCurrentTimeSpan == TimeSpan.Zero)
                    {
                        GlobalSettings.currentLevel.StartDesert(new Vector2((float)GlobalSettings.CurrentTilePositionX,(float)GlobalSettings.CurrentTilePositionY));
                    }
                    // Unlike the other three disasters, a storm also needs no storm to be running
                    // already.
                    if (input.NaturalDesasterStorm && naturalDesasterCurrentTimeSpan == TimeSpan.Zero && GlobalSettings.currentLevel.storm == false)
                    {
                        GlobalSettings.currentLevel.StartStorm(GlobalSettings.CurrentTilePositionX, GlobalSettings.CurrentTilePositionY);

                    }
                    if (input.NaturalDesasterFlood && naturalDesasterCurrentTimeSpan == TimeSpan.Zero)
                    {
                        GlobalSettings.currentLevel.floodBegin();
                    }

                    if (input.FramesPerSecond)
                    {
                        GlobalSettings.ShowFPS = !GlobalSettings.ShowFPS;
                    }
                } // end of debug modus 
            }
        }

        /// <summary>
        /// Places the radial menu's current selection on the tile under the cursor. If the tile
        /// cannot be built on, nothing happens and no sound plays.
        /// </summary>
        public void ProcessInputPlacing()
        {
            // check if its possible to build in the current tile
            if (GlobalSettings.currentLevel.currentFields
                [GlobalSettings.CurrentTilePositionY,GlobalSettings.CurrentTilePositionX].canBuildOn == true)
            {
               returnState = GlobalSettings.currentLevel.currentFields
                   [GlobalSettings.CurrentTilePositionY, GlobalSettings.CurrentTilePositionX].PlaceNewBuilding(GlobalSettings.InputPlacingID);

               switch (returnState)
               {
                   case Settings.PlacingStates.Ok:
                       // build
                       playCounter++;
                       // With a counter of 1 to 4 no sound plays; on the 5th, 10th, and so on,
                       // object_placed plays.
                       if (playCounter % 5 == 0)
                       {
                           GlobalSettings.SoundSystem.Play2DCue("object_placed");
                       }

                       break;
                   case Settings.PlacingStates.NotEnoughMoney:
                       GlobalSettings.SoundSystem.Play2DCue("low_money");
                       break;

                   // FieldOneFire, UnderConstruction and Impossible all play invalid_placement.
                   // Any other PlacingStates value makes no sound.
                   case Settings.PlacingStates.FieldOneFire:
                       // some building onFire so its not possible to deactivate 
                       GlobalSettings.SoundSystem.Play2DCue("invalid_placement");
                       break;                   

                   case Settings.PlacingStates.UnderConstruction:
                       GlobalSettings.SoundSystem.Play2DCue("invalid_placement");
                       break;

                   case Settings.PlacingStates.Impossible:
                       GlobalSettings.SoundSystem.Play2DCue("invalid_placement");
                       break;
               }
            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (IsActive)
            {
                // screenShotVersion hides the main GUI but leaves the radial menu drawn if it is
                // shown.
                if (GlobalSettings.screenShotVersion == false)
                {
                    gui.DrawAllGUIElements(ref gameTime);
                }

                if (GlobalSettings.showRadialMenu)
                {
                    radialGUI.DrawRadialGUI(gameTime);
                }
            }

            // Darken down any other screens that were drawn beneath the popup.
            if (TransitionPosition > 0)
            {
                // Fades to black when transitioning off while active, and when transitioning on in
                // the tutorial level. The fade alpha is 255 − TransitionAlpha, so a
                // TransitionAlpha of 200 gives 55.
                if (ScreenState == ScreenState.TransitionOff && IsActive)
                {
                    ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                }
                else if (ScreenState == ScreenState.TransitionOn && GlobalSettings.currentLevel.levelID == 0)
                {
                    ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                }
            }
            
            base.Draw(gameTime);
        }
        #endregion
        /// <summary>
        /// Finalizes an instance of the <see cref="GameplayScreen"/> class.
        /// </summary>
        ~GameplayScreen()
        {
            // Dispose(false) releases nothing, because every release is inside the `disposing`
            // branch.
            Dispose(false);
        }

        /// <summary>
        /// Disposes the objects.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // Each member is disposed and then set to null, so a second call finds nothing left
            // and does nothing.
            if (disposing)
            {
                lock (this)
                {
                    if (tutorialDisplay != null)
                    {
                        tutorialDisplay.Dispose();
                        tutorialDisplay = null;
                    }
                    if (threeD != null)
                    {
                        threeD.Dispose();
                        threeD = null;
                    }
                    if (gui != null)
                    {
                        gui.Dispose();
                        gui = null;
                    }
                    if (spriteBatch != null)
                    {
                        spriteBatch.Dispose();
                        spriteBatch = null;
                    }
                }
            }
        }

    }

    class GameplayLoadingScreen : GameScreen
    {
        #region Fields

        ContentManager contentManager;
        SpriteBatch spriteBatch;
        /// <summary>
        /// When false, Draw only clears the screen to black; the controller image, animation and
        /// hint are drawn only when true.
        /// </summary>
        bool loadingIsSlow;
        /// <summary>
        /// Set by Draw and read by Update, so the load begins on the Update that follows the Draw
        /// where this screen was found alone.
        /// </summary>
        bool otherScreensAreGone;

        Texture2D textureController;

        GameScreen[] screensToLoad;

        Texture2D textureLoadingAnimation;
        string toolTip;
        #region Thread for animation

        /// <summary>
        /// Draws the loading animation on its own thread while Update adds the target screens on
        /// the main thread. backgroundThreadExit is the signal that stops it.
        /// </summary>
        private Thread backgroundThread;
        private EventWaitHandle backgroundThreadExit;
        /// <summary>
        /// Captured just before the thread starts. GetGameTime adds each measured interval to its
        /// totals.
        /// </summary>
        GameTime loadStartTime;

        GraphicsDevice graphicsDevice;
        #endregion

        private float RotationAngle = 0.0f;
        #endregion
        float animationTimer = 0f;

        // prevent that a long time will added 0,016666946 after Game paused
        TimeSpan elapsedGameTime = TimeSpan.Zero;

        #region Initialization

        /// <summary>
        /// Private; screens are created only through Load. The thread is created but not started,
        /// and the reset event starts unsignalled. When game data is being loaded no tooltip is
        /// picked, so toolTip stays null.
        /// </summary>
        private GameplayLoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            ScreenRemoved = false;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);


            backgroundThread = new Thread(BackgroundWorkerThread);
            backgroundThreadExit = new ManualResetEvent(false);

            // We need the graphics device
            graphicsDevice = screenManager.GraphicsDevice;

            // init tooltip unless game data is being loaded
            if (GlobalSettings.LoadGameDataRequested == false)
            {
                toolTip = GlobalSettings.toolTipSystem.GetRandomToolTip();
            }
        }
        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            GameplayLoadingScreen loadingScreen = new GameplayLoadingScreen(screenManager, loadingIsSlow, screensToLoad);

            // Load calls ExitScreen on every existing screen before adding this one. The loading
            // screen's Draw waits for them to be gone before the real load.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;

            if (contentManager == null)
                contentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            textureController = contentManager.Load<Texture2D>("Texture\\GUI\\Screen_Controller_Help");

            textureLoadingAnimation = contentManager.Load<Texture2D>("Texture\\Menu\\Monkey");

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // The content manager is not unloaded here; Update unloads it after the load has
            // finished.
            base.UnloadContent();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                // Order matters: the animation thread starts first, the target screens are then
                // added, and only then is the thread signalled and joined. The animation keeps
                // drawing while the screens are added and set up.
                if (backgroundThread != null)
                {
                    loadStartTime = gameTime;
                    backgroundThread.Start();
                }

                // Activate the loaded screens.
                ScreenManager.RemoveScreen(this);
                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                if (backgroundThread != null)
                {
                    backgroundThreadExit.Set();
                    backgroundThread.Join();
                }
                // This screen is removed and its animation thread has ended, so nothing draws its
                // textures any more.
                contentManager.Unload();
                // Resets the elapsed time so the time spent loading does not arrive as one large
                // step on the next frame.
                ScreenManager.Game.ResetElapsedTime();
            }
        }


        /// <summary>
        /// Draws the loading screen and checks the state of the previous screens.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clears to black on every call, even when loadingIsSlow is false and nothing else is
            // drawn.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            // If we are the only active screen, that means all the previous screens
            // must be completely transitioned off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // ScreenState == TransitionOff: we only want to perform the load
            // once the other screens have actually finished drawing.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }


            if (loadingIsSlow)
            {
                // Fade the popup screen in and out of view.
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Rectangle fullscreen = new Rectangle(0, 0,
                                                     viewport.Width,
                                                     viewport.Height);
                byte fade = TransitionAlpha;


                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(textureController, fullscreen,
                                 new Color(fade, fade, fade, fade));

                Vector2 viewPortCenter = new Vector2(
                    viewport.Width * 0.9f,
                    viewport.Height * 0.9f);

                Vector2 messagePosition = viewPortCenter;

                messagePosition.X =  (GlobalSettings.PreferredBackBufferWidth - GlobalSettings.fontMedium.MeasureString("Loading..........").X) / 2;

                Color messageColor = new Color(255, 255, 255, TransitionAlpha);

                // draw animation
                animationTimer += 0.025f;
                // animationTimer gains 0.025 per Draw, so timer × 64 rises by 1.6 per call. For
                // example, 0.025 gives frame 1, 0.05 gives 3 and 0.075 gives 4, wrapping at 64.
                int animationIndex = ((int)(animationTimer * 64)) % 64;

                // The sheet holds 16 columns and 4 rows of frames. Frame 19 is column 19 % 16 = 3,
                // row 19 / 16 = 1. The frame is centred horizontally by subtracting half a frame
                // width (Width / 32). Its top sits at six sevenths of the viewport height (integer
                // division), less a frame height, plus 50.
                spriteBatch.Draw(textureLoadingAnimation, new Rectangle(viewport.Width / 2 - textureLoadingAnimation.Width / 32, viewport.Height / 7 * 6 - textureLoadingAnimation.Height / 4 + 50, textureLoadingAnimation.Width / 16,
                    textureLoadingAnimation.Height / 4), new Rectangle((int)(textureLoadingAnimation.Width / 16.0f) * (animationIndex % 16), (int)(textureLoadingAnimation.Height / 4.0f) * (animationIndex / 16), textureLoadingAnimation.Width / 16,
                    textureLoadingAnimation.Height / 4), Color.White);

                // draw tool tip label
                Vector2 labelPosition = new Vector2(GlobalSettings.PreferredBackBufferWidth - (viewport.Width * 0.33f), viewport.Height * 0.15f);

                spriteBatch.DrawString(GlobalSettings.fontMedium, "Hint: \n", labelPosition, messageColor);
                // Moves the tooltip text below the "Hint:" label by that label's height plus 2
                // pixels.
                labelPosition.Y += GlobalSettings.fontMedium.MeasureString("Hint: ").Y + 2;
                spriteBatch.DrawString(GlobalSettings.fontMedium, toolTip, labelPosition, messageColor);

                spriteBatch.End();
            }
        }

        #endregion
        /// <summary>
        /// Draws the loading animation until the main thread signals exit.
        /// </summary>
        private void BackgroundWorkerThread()
        {
            // Get the current time.
            long lastTimestamp = Stopwatch.GetTimestamp();

            // This loop will repeatedly draw until the main thread sets backgroundThreadExit.
            while (!backgroundThreadExit.WaitOne(100, false))
            {
                // Get the amount of time since the last draw call.
                GameTime gameTime = GetGameTime(ref lastTimestamp);

                // Update rotation.
                float elapsedTime = (float) gameTime.ElapsedGameTime.TotalSeconds;

                RotationAngle += elapsedTime;

                // Clip to the range [0, PI * 2).
                float circle = MathHelper.Pi * 2.0f;

                // The remainder keeps the angle below 2π; for example, 6.5 becomes about 0.217.
                RotationAngle = RotationAngle % circle;

                DrawLoadAnimation(gameTime);
            }
        }

        /// <summary>
        /// Gets the amount of time since the last rendered frame.
        /// </summary>
        /// <param name="lastTime">
        /// The timestamp of the last rendered frame.
        /// This value is updated after it is read.
        /// </param>
        /// <returns>The amount of time since the last rendered frame.</returns>
        private GameTime GetGameTime(ref long lastTime)
        {
            // Get the current time.
            long currentTime = Stopwatch.GetTimestamp();

            // Get the time since the last draw.
            long time = currentTime - lastTime;

            // Store the new value.
            lastTime = currentTime;

            // Return the draw time.
            TimeSpan drawTime = TimeSpan.FromTicks(
                (time * TimeSpan.TicksPerSecond) /
                Stopwatch.Frequency);

            // The four arguments are total real time, elapsed real time, total game time and
            // elapsed game time. The totals are loadStartTime plus only the latest interval, not a
            // running sum.
            return new GameTime(
                this.loadStartTime.TotalRealTime + drawTime,
                drawTime,
                this.loadStartTime.TotalGameTime + drawTime,
                drawTime);
        }

        /// <summary>
        /// Draws a single frame of the animation.
        /// </summary>
        /// <param name="gameTime">The GameTime.</param>
        private void DrawLoadAnimation(GameTime gameTime)
        {
            // Test if we can access the graphics device.
            if (graphicsDevice == null || graphicsDevice.IsDisposed)
                return;

            // Any exception during a frame sets graphicsDevice to null. Every later frame then
            // returns at the check above, so the animation stops for the rest of the load.
            try
            {
                // Clear the current back buffer.
                this.graphicsDevice.Clear(Color.Black);

                // Call the draw methods.
                Draw(gameTime);

                // Present the graphics.
                this.graphicsDevice.Present();
            }
            catch
            {
                // The render device is busy.
                graphicsDevice = null;
            }
        }

    }
}
