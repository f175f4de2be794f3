/*
 * Shows one of two views: a browsable highscore table for one level, or the result of a finished
 * level with an animated score breakdown, building counts and an avatar reaction. The Level
 * constructor computes the score into GlobalSettings.PlayerScore, fills the display strings and
 * the six scoreValues, and may unlock further levels in playerSettings. Update moves scoreCounters
 * toward scoreValues each frame and plays sounds, and Draw lays the text out around the scaled
 * background texture before rendering the avatar. The first leave press from the score view stores
 * the score, requests saving and turns the same instance into the table view with the new row
 * marked. A later leave press loads the menu screens and exits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Megalopolis
{
    /// <summary>
    /// The onlyHighScore flag selects the mode: true draws the per-level table, false draws the
    /// score breakdown. One instance can move from score mode to table mode, but never back.
    /// </summary>
    class HighscoreScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// In score mode this holds the breakdown text drawn at vectorMessage. In table mode it is
        /// never drawn, but Draw still measures it to place vectorMessage and the statistics
        /// column.
        /// </summary>
        String message = String.Empty;
        /// <summary>
        /// Drawn centred above the two table columns.
        /// </summary>
        String messageTitle = String.Empty;
        /// <summary>
        /// The score column of the table, drawn at x 740. It starts with two blank lines so its
        /// rows sit below the title.
        /// </summary>
        String messageScore = String.Empty;
        /// <summary>
        /// The name column, drawn at x 450, with the same two leading blank lines so each name
        /// shares a row with its score.
        /// </summary>
        String messageName = String.Empty;

        /// <summary>
        /// Building labels, one per line, drawn beside statNumbers so that line k of each string
        /// forms a pair.
        /// </summary>
        String stats;
        String statNumbers;

        /// <summary>
        /// Background window, drawn at two thirds of its pixel size. All text positions are derived
        /// from that scaled size.
        /// </summary>
        Texture2D highscoreTexture;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Index into Settings.allLevelSettings, and the block number inside the flat highscore
        /// arrays. In table mode the left and right inputs change it.
        /// </summary>
        int levelID;
        /// <summary>
        /// Penalty per building counted in buildingCounter[2]. Random.Next(6) yields 0..5, so this
        /// is 0, 10000, ..., 50000, chosen once per score screen.
        /// </summary>
        int nuclearWasteMalus = 0;

        /// <summary>
        /// True only when the time-limit ending reached the table. It chooses the result cue, the
        /// celebration animation and whether levels unlock.
        /// </summary>
        bool isInHighScore = false;
        /// <summary>
        /// Set once the result cue has played, so the 4-second timer in Update plays it only once.
        /// </summary>
        bool highScoreSound = false;

        int numberOfBonusGoals = 0;
        int bonusGoalPoints = 0;

        /// <summary>
        /// True for table mode, false for score mode. Starts true, and leaveHighScoreScreen sets it
        /// to true after the score is stored.
        /// </summary>
        bool onlyHighScore = true;
        /// <summary>
        /// Set only when showPlayerScore actually changes unlock flags. Draw then shows the unlock
        /// line and plays the achievement cue.
        /// </summary>
        bool unlockedANewLevel;
        /// <summary>
        /// Toggled with X in score mode. It hides the window and all text, but the avatar is still
        /// drawn because DrawAvatar runs outside that check.
        /// </summary>
        bool drawHighScore = true;

        /// <summary>
        /// Targets in the order population, money, goals, CO2, nuclear waste, total. The
        /// scoreCounters entries at the same indices are the animated values shown by
        /// countingScores.
        /// </summary>
        int[] scoreValues = new int[6];
        int[] scoreCounters = new int[6];
        String countingScores = String.Empty;
        /// <summary>
        /// Counting time in seconds. Update turns it into a divisor of 0.75 * 60 = 45 updates.
        /// </summary>
        Single showCountingTimer = 0.75f;

        /// <summary>
        /// Milliseconds accumulated while the screen is active. Once it passes soundDelay (4000
        /// ms), the result cue may play and the counter restarts from 0.
        /// </summary>
        int soundDelayCounter = 0;
        int soundDelay = 4000;
        /// <summary>
        /// Frame count, used so the counting tick plays only on every second update.
        /// </summary>
        int counter = 0;
        /// <summary>
        /// Recomputed each update. It is true while any counter has not yet reached its target, and
        /// Draw also uses it to hold the unlock message back until counting ends.
        /// </summary>
        bool playSound = false;
        bool unlockedSoundPlayed = false;

        /// <summary>
        /// Milliseconds added in Draw once counting has finished. The unlock message appears after
        /// 1000.
        /// </summary>
        Single elapsed;

        /// <summary>
        /// Headline line for score mode, drawn in green above the breakdown.
        /// </summary>
        String highscore;
        /// <summary>
        /// Global index into the highscore arrays of the row to mark. It stays -1 when nothing is
        /// marked, which matches no row in showHighscore.
        /// </summary>
        int highScoreIndex = -1;

        /// <summary>
        /// Set when score mode hands over to table mode. On leaving, it makes the menu stack
        /// include the level selection.
        /// </summary>
        bool comingFromGame = false;

        AvatarDescription avatarDescription;
        AvatarRenderer avatarRenderer;
        AvatarAnimation avatarAnimation;

        #endregion

        #region Events
        /// <summary>
        /// Event raised when the highscore screen is left.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighscoreScreen(Int32 levelID)
        {
            // Table-mode constructor: it only reads stored highscores and changes no global state.
            IsPopup = false;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            onlyHighScore = true;
            // Fills messageTitle, messageName and messageScore for levelID, and also sets both
            // transition times to 0.5 s.
            showHighscore(levelID);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighscoreScreen(Level level)
        {
            // Score-mode constructor. showPlayerScore both builds the display and writes
            // GlobalSettings.PlayerLevel, PlayerScore and possibly the unlock flags in
            // playerSettings.
            IsPopup = false;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            onlyHighScore = false;
            showPlayerScore(level);
        }

        /// <summary>
        /// Builds the table columns for one level. Scores and names for all levels sit in one flat
        /// array, HighScoresEntries rows per level. With 10 entries per level, level 2 would read
        /// indices 20..29.
        /// </summary>
        private void showHighscore(Int32 levelID)
        
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.levelID = levelID;

            message = "Highscore - Level 1\n\n";
            messageTitle = "Highscore - " + Settings.allLevelSettings[levelID].levelName;

            messageName = "\n\n";
            messageScore = "\n\n";

            for (int i = GlobalSettings.HighScoresEntries * levelID; i < GlobalSettings.HighScoresEntries * (levelID + 1); i++)
            {
                string number = String.Format(GlobalSettings.HighScoresData.Score[i].ToString());
                message += number + " - " + GlobalSettings.HighScoresData.PlayerName[i] + "\n";

                // The "{0:0,0}" format groups thousands and keeps at least two digits, so 1234567
                // becomes "1,234,567" and 5 becomes "05".
                messageScore += String.Format("{0:0,0}", GlobalSettings.HighScoresData.Score[i]) + "\n";
                messageName += GlobalSettings.HighScoresData.PlayerName[i] + "\n";
            }
        }

        /// <summary>
        /// Same as the other overload, but the row whose global index equals index gets its name
        /// wrapped as "&gt; name &lt;". Passing -1 marks nothing.
        /// </summary>
        private void showHighscore(Int32 levelID, Int32 index)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.levelID = levelID;

            message = "Highscore - Level 1\n\n";
            messageTitle = "Highscore - " + Settings.allLevelSettings[levelID].levelName;

            messageName = "\n\n";
            messageScore = "\n\n";

            for (int i = GlobalSettings.HighScoresEntries * levelID; i < GlobalSettings.HighScoresEntries * (levelID + 1); i++)
            {
                string number = String.Format(GlobalSettings.HighScoresData.Score[i].ToString());
                message += number + " - " + GlobalSettings.HighScoresData.PlayerName[i] + "\n";

                messageScore += String.Format("{0:0,0}", GlobalSettings.HighScoresData.Score[i]) + "\n";
                
                // i is the global array index, not the rank inside the level, so index must come
                // from the same flat numbering.
                if (index == i)
                    messageName += "> " + GlobalSettings.HighScoresData.PlayerName[i] + " <" + "\n";
                else
                    messageName += GlobalSettings.HighScoresData.PlayerName[i] + "\n";
            }
        }

        /// <summary>
        /// Computes the final score and the texts for score mode. Score = population * 10000 +
        /// money + bonus points - CO2 * 100 - nuclearWasteMalus * buildingCounter[2]. For example,
        /// population 50, money 2000, bonus 500, CO2 30, one counted building and malus 20000 give
        /// 500000 + 2000 + 500 - 3000 - 20000 = 479500.
        /// </summary>
        private void showPlayerScore(Level level)
        {
            Int32 multiplierMoney = 1;
            Int32 multiplierCO2 = 100;
            Int32 multiplierPopulation = 10000;

            this.levelID = level.levelID;

            // Rolled once per call, so the same level result can give a different score on another
            // showing.
            nuclearWasteMalus = 10000 * (GlobalSettings.random.Next(6));

            // Levels without bonus goal settings add neither goals nor points. Only goals flagged
            // goalReached count toward numberOfBonusGoals and bonusGoalPoints.
            if (Settings.allLevelSettings[levelID].bonusGoalSettings != null)
            {
                for (int i = 0; i < Settings.allLevelSettings[levelID].bonusGoalSettings.Length; i++)
                {
                    if (Settings.allLevelSettings[levelID].bonusGoalSettings[i].goalReached == true)
                    {
                        numberOfBonusGoals += 1;
                        bonusGoalPoints += Settings.allLevelSettings[levelID].bonusGoalSettings[i].numberOfBonusPoints;
                    }
                }
            }

            // Stored one-based: levelID 0 becomes PlayerLevel 1.
            GlobalSettings.PlayerLevel = level.levelID + 1;
            GlobalSettings.PlayerScore = level.totalPopulation * multiplierPopulation + level.currentMoney * multiplierMoney + bonusGoalPoints;
            GlobalSettings.PlayerScore -= level.totalCo2perLevel * multiplierCO2;
            GlobalSettings.PlayerScore -= nuclearWasteMalus * level.buildingCounter[2];

            highscore = "Your Score: " + String.Format("{0:0,0}", GlobalSettings.PlayerScore) + " in Level '" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].levelName + "'";
            message = "Your final score:\n--------------------------------------\n" +
            "+ Population: " + level.totalPopulation.ToString() + " * " + String.Format("{0:0,0}", multiplierPopulation) + "\n" +
            "+ Money: " + String.Format("{0:0,0}", level.currentMoney) + " * " + multiplierMoney + "\n" +
            "+ Goals: " + numberOfBonusGoals + "/" + Settings.allLevelSettings[levelID].numberOfTotalBonusGoals + "\n" +
            "--------------------------------------\n- Overall CO2: " + (level.totalCo2perLevel > 0 ? String.Format("{0:0,0}", level.totalCo2perLevel) : "0") + " * " + multiplierCO2 + "\n" +
            "- Nuclear Waste: " + level.buildingCounter[2].ToString() + " * " + (nuclearWasteMalus > 0 ? String.Format("{0:0,0}", nuclearWasteMalus) : "0") + "\n" +
            "--------------------------------------\n= Final Result: ";

            // CO2 and nuclear waste are stored as positive amounts even though they are
            // subtracted, so their counters count upward. The total in scoreValues[5] already
            // includes the subtraction.
            scoreValues[0] = level.totalPopulation * multiplierPopulation;
            scoreValues[1] = level.currentMoney * multiplierMoney;
            scoreValues[2] = bonusGoalPoints;
            scoreValues[3] = (level.totalCo2perLevel) * multiplierCO2;
            scoreValues[4] = (level.buildingCounter[2]) * nuclearWasteMalus;
            scoreValues[5] = GlobalSettings.PlayerScore;

            // Only the time-limit ending asks whether the score enters the table. The money and
            // population endings force isInHighScore false. If no ending flag is set, no avatar is
            // loaded and DrawAvatar draws nothing.
            if (level.gameOverByTimelimit == true)
            {
                message += "\n\nTen virtual years are over.\nThere is no time left!";
                // The result drives the celebrate or yawn animation here, the result cue in
                // Update, and the unlock block further down.
                isInHighScore = Highscore.IsInHighscore(ref GlobalSettings.HighScoresData, GlobalSettings.PlayerScore);

                if (isInHighScore == true)
                {
                    // Each branch calls LoadAvatar, which also creates avatarRenderer, and then
                    // picks an animation by body type. In this branch both body types get
                    // Celebrate.
                    if (LoadAvatar() == AvatarBodyType.Male)
                        InitializeAvatarAnimation(AvatarAnimationPreset.Celebrate);
                    else
                        InitializeAvatarAnimation(AvatarAnimationPreset.Celebrate);
                }
                else
                {
                    if (LoadAvatar() == AvatarBodyType.Male)
                        InitializeAvatarAnimation(AvatarAnimationPreset.MaleYawn);
                    else
                        InitializeAvatarAnimation(AvatarAnimationPreset.FemaleYawn);
                }
            }
            else if (level.gameOverByZeroMoney == true)
            {
                message += "\n\nYou have spent all your money!";
                isInHighScore = false;

                if (LoadAvatar() == AvatarBodyType.Male)
                    InitializeAvatarAnimation(AvatarAnimationPreset.MaleSurprised);
                else
                    InitializeAvatarAnimation(AvatarAnimationPreset.FemaleShocked);
            }
            else if (level.gameOverByZeroPopulation == true)
            {
                message += "\n\nAll humans are dead!";
                isInHighScore = false;

                if (LoadAvatar() == AvatarBodyType.Male)
                    InitializeAvatarAnimation(AvatarAnimationPreset.MaleConfused);
                else
                    InitializeAvatarAnimation(AvatarAnimationPreset.FemaleConfused);
            }

            // Eleven labels. The labels are padded with spaces, but the values are drawn as a
            // separate column 320 px to the right.
            stats = "Coal Powerplants:       " + "\n";
            stats += "Gas Powerplants:       " + "\n";
            stats += "Nuclear Powerplants:   " + "\n";
            stats += "Water Powerplants:     " + "\n";
            stats += "Solar Powerplants:     " + "\n";
            stats += "Wind Powerplants:      " + "\n";
            stats += "Water Towers:          " + "\n";
            stats += "Houses:                " + "\n";
            stats += "Malls:                 " + "\n";
            stats += "Enviroment Factories:  " + "\n";
            stats += "Huts:                  " + "\n";

            // Reads buildingCounter in label order but skips index 8: labels 1 to 8 pair with
            // indices 0 to 7, and the last three with indices 9 to 11.
            statNumbers = level.buildingCounter[0].ToString() + "\n";
            statNumbers += level.buildingCounter[1].ToString() + "\n";
            statNumbers += level.buildingCounter[2].ToString() + "\n";
            statNumbers += level.buildingCounter[3].ToString() + "\n";
            statNumbers += level.buildingCounter[4].ToString() + "\n";
            statNumbers += level.buildingCounter[5].ToString() + "\n";
            statNumbers += level.buildingCounter[6].ToString() + "\n";
            statNumbers += level.buildingCounter[7].ToString() + "\n";
            statNumbers += level.buildingCounter[9].ToString() + "\n";
            statNumbers += level.buildingCounter[10].ToString() + "\n";
            statNumbers += level.buildingCounter[11].ToString() + "\n";

            // Unlocking happens only in story mode and only when the time-limit ending reached the
            // table.
            if (isInHighScore == true && !GlobalSettings.isFreeMode)
            {
                // For levels 0 to 6, unlocking happens once, guarded by the next story level still
                // being locked. It opens story levels 0..levelID+1 and free levels 0..levelID. For
                // levelID 3 that means story 0 to 4 and free 0 to 3, plus slot 8 in both modes
                // from the switch below.
                if (levelID < 7)
                {
                    if (!GlobalSettings.playerSettings.playerStoryModeLevelUnlocked[levelID + 1])
                    {
                        unlockedANewLevel = true;
                        for (int i = 0; i <= levelID + 1; i++)
                        {
                            GlobalSettings.playerSettings.playerStoryModeLevelUnlocked[i] = true;
                        }
                        for (int i = 0; i < levelID + 1; i++)
                        {
                            GlobalSettings.playerSettings.playerFreeModeLevelUnlocked[i] = true;
                        }

                        // Raises each free-mode build limit to this level's limit, keeping
                        // whichever is larger. The loop length comes from this level's
                        // buildLimitations array.
                        for (int b = 0; b < Settings.allLevelSettings[levelID].buildLimitations.Length; b++)
                        {
                            if (Settings.allLevelSettings[levelID].buildLimitations[b] > GlobalSettings.playerSettings.playerFreeModeBuildLimitations[b])
                                GlobalSettings.playerSettings.playerFreeModeBuildLimitations[b] = Settings.allLevelSettings[levelID].buildLimitations[b];
                        }

                        // Extra unlocks per finished level: level 3 opens slot 8 and level 5 opens
                        // slot 9 in both modes. Level 4 and other levels open nothing more.
                        switch (levelID)
                        {
                            case 3:
                                GlobalSettings.playerSettings.playerStoryModeLevelUnlocked[8] = true;
                                GlobalSettings.playerSettings.playerFreeModeLevelUnlocked[8] = true;
                                break;
                            case 4:
                                break;
                            case 5:
                                GlobalSettings.playerSettings.playerStoryModeLevelUnlocked[9] = true;
                                GlobalSettings.playerSettings.playerFreeModeLevelUnlocked[9] = true;
                                break;
                        }
                    }
                }
                else if (levelID == 7)
                {
                    // Level 7 opens no story level through the loop above. It unlocks itself in
                    // free mode, raises the build limits and opens slot 10 in both modes. The
                    // guard on its own free-mode flag makes this happen once.
                    if (!GlobalSettings.playerSettings.playerFreeModeLevelUnlocked[levelID])
                    {
                        unlockedANewLevel = true;
                        GlobalSettings.playerSettings.playerFreeModeLevelUnlocked[levelID] = true;

                        for (int b = 0; b < Settings.allLevelSettings[levelID].buildLimitations.Length; b++)
                        {
                            if (Settings.allLevelSettings[levelID].buildLimitations[b] > GlobalSettings.playerSettings.playerFreeModeBuildLimitations[b])
                                GlobalSettings.playerSettings.playerFreeModeBuildLimitations[b] = Settings.allLevelSettings[levelID].buildLimitations[b];
                        }

                        GlobalSettings.playerSettings.playerStoryModeLevelUnlocked[10] = true;
                        GlobalSettings.playerSettings.playerFreeModeLevelUnlocked[10] = true;
                    }
                }
            }
            else if ((isInHighScore == true && GlobalSettings.isFreeMode))
            {
                // Nothing...
            }
            else
                highScoreIndex = -1;
        }

        /// <summary>
        /// Stores the result: the per-level best for the current mode is only ever raised, and then
        /// the global table is updated. Its return value becomes the row marked when the table is
        /// shown. leaveHighScoreScreen calls this once, when leaving score mode.
        /// </summary>
        public void UpdatePlayerScores()
        {
            if (GlobalSettings.isFreeMode == true)
            {
                if (GlobalSettings.PlayerScore > GlobalSettings.playerSettings.playerScoresFreeMode[levelID])
                {
                    GlobalSettings.playerSettings.playerScoresFreeMode[levelID] = GlobalSettings.PlayerScore;
                }
            }
            else
            {
                if (GlobalSettings.PlayerScore > GlobalSettings.playerSettings.playerScoresStoryMode[levelID])
                {
                    GlobalSettings.playerSettings.playerScoresStoryMode[levelID] = GlobalSettings.PlayerScore;
                }
            }

            // The returned index is fed to showHighscore(levelID, index), so it must use the same
            // flat numbering as the table arrays.
            highScoreIndex = Highscore.UpdateHighScore(ref GlobalSettings.HighScoresData);
            GlobalSettings.playerSettings.GetHighestPlayerScore();

            // Refreshes the rich presence for GlobalSettings.PlayerIndex after the best scores
            // change.
            GlobalSettings.UpdateRichPresence(GlobalSettings.PlayerIndex);
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            // Only the background is loaded here. Fonts come from GlobalSettings and the avatar is
            // created in showPlayerScore.
            highscoreTexture = content.Load<Texture2D>(@"Texture\Menu\Background_Highscore");

            spriteBatch = ScreenManager.SpriteBatch;
        }
        #endregion

        #region Updating
        /// <summary>
        /// Updates the highscore screen: plays the highscore sound after a delay,
        /// counts the score values up and advances the avatar animation.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Counting and the result cue run only while the screen is Active, so they wait for
            // the on-transition to finish.
            if (ScreenState == ScreenState.Active)
            {
                // Uses the Milliseconds component of the frame time, which is the whole frame
                // duration for frames shorter than one second.
                soundDelayCounter += gameTime.ElapsedGameTime.Milliseconds;

                if (soundDelayCounter > soundDelay)
                {
                    // Plays the result cue once, 4 seconds after activation, and only in score
                    // mode. Later resets of soundDelayCounter play nothing because highScoreSound
                    // stays true.
                    if (highScoreSound == false && !onlyHighScore)
                    {
                        if (isInHighScore == true)
                            GlobalSettings.SoundSystem.Play2DCue("highscore_reached");
                        else
                            GlobalSettings.SoundSystem.Play2DCue("highscore_missed");

                        highScoreSound = true;
                    }

                    soundDelayCounter = 0;
                }

                playSound = false;

                for (Int32 i = 0; i < scoreValues.Length; i++)
                {
                    // Each counter moves by one step of value / (0.75 * 60) = value / 45 per
                    // update, so at 60 updates a second it reaches its target in about 0.75 s.
                    // The sign adds one more, so a value below 45 in size still moves.
                    scoreCounters[i] += scoreValues[i] / (Int32)(showCountingTimer * 60f) + Math.Sign(scoreValues[i]);

                    // Clamps in the direction of the target. For example, a target of 1000 steps
                    // by 1000 / 45 + 1 = 23 and is clamped after 44 updates, while -90 steps by
                    // -3. A target of 0 steps by 0 and is clamped at once, so it never keeps the
                    // tick sound going.
                    if (scoreValues[i] >= 0)
                    {
                        if (scoreCounters[i] >= scoreValues[i])
                            scoreCounters[i] = scoreValues[i];
                        else
                            playSound = true;
                    }
                    else if (scoreCounters[i] <= scoreValues[i])
                        scoreCounters[i] = scoreValues[i];
                    else
                        playSound = true;
                }

                // The tick cue plays on every second update while any counter is still moving.
                counter++;
                if (playSound == true && counter % 2 == 0)
                    GlobalSettings.SoundSystem.Play2DCue("sfx_statistics_count");

                // Population, goals, CO2 and nuclear are shown as "0" when not positive, because
                // "{0:0,0}" would print 0 as "00". Money and the total keep the raw format, so a
                // negative money value shows as, for example, "-3,000".
                countingScores = "\n\n= " + (scoreCounters[0] > 0 ? String.Format("{0:0,0}", scoreCounters[0]) : "0") + "\n= " +  String.Format("{0:0,0}", scoreCounters[1]) + "\n= " +  (scoreCounters[2] > 0 ? String.Format("{0:0,0}", scoreCounters[2]) : "0") +
                "\n\n= " + (scoreCounters[3] > 0 ? String.Format("{0:0,0}", scoreCounters[3]) : "0") + "\n= " + (scoreCounters[4] > 0 ? String.Format("{0:0,0}", scoreCounters[4]) : "0") + "\n\n= " + String.Format("{0:0,0}", scoreCounters[5]);
            }

            // The animation advances in every state, including transitions. The second argument
            // makes it loop.
            if (avatarAnimation != null)
                avatarAnimation.Update(gameTime.ElapsedGameTime, true);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Pause, select and cancel all leave. The select and cancel checks read
            // ControllingPlayer.Value, so the screen needs a controlling player.
            if (input.IsPauseGame(ControllingPlayer) || input.IsMenuSelect(ControllingPlayer.Value) || input.IsMenuCancel(ControllingPlayer.Value))
            {
                drawHighScore = true;
                leaveHighScoreScreen();
            }

            // Browsing is clamped to levels 1..numberOfLevels-1, so stepping left never reaches
            // level 0.
            if (onlyHighScore == true)
            {
                if (input.HighScoreLeft(ControllingPlayer))
                {
                    levelID--;
                    if (levelID < 1)
                        levelID = 1;

                    showHighscore(levelID);
                }

                if (input.HighScoreRight(ControllingPlayer))
                {
                    levelID++;
                    if (levelID > Settings.numberOfLevels - 1)
                        levelID = Settings.numberOfLevels - 1;

                    showHighscore(levelID);
                }
            }

            if (onlyHighScore == false)
            {
                // X only toggles drawHighScore. Counting, the sounds and the avatar continue while
                // the window is hidden.
                if (input.IsNewButtonPress(Buttons.X, ControllingPlayer.Value))
                {
                    drawHighScore = !drawHighScore;
                }

                // The keyboard starts with the current highscore name, or with the gamer name when
                // none is set yet.
                if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer.Value))
                {
                    if (GlobalSettings.HighScorePlayerName != String.Empty)
                        XboxManger.ShowXboxKeyboard(GlobalSettings.PlayerIndex, "Enter your name", "Enter your name for the highscore.", GlobalSettings.HighScorePlayerName, 16);
                    else
                        XboxManger.ShowXboxKeyboard(GlobalSettings.PlayerIndex, "Enter your name", "Enter your name for the highscore.", GlobalSettings.PlayerName, 16);
                }

                // Polled on every input call to collect text from the keyboard once it has been
                // closed. An empty or null result is replaced by PlayerName.
                XboxManger.ReturnTextFromKeyboard(ref GlobalSettings.HighScorePlayerName);

                if (GlobalSettings.HighScorePlayerName == null || GlobalSettings.HighScorePlayerName == String.Empty)
                    GlobalSettings.HighScorePlayerName = GlobalSettings.PlayerName;
            }
        }

        /// <summary>
        /// Raises Accepted on every leave request in both modes. From score mode, the first call
        /// stores the result and turns this screen into the table view without exiting. From table
        /// mode, the call loads the menu screens and exits.
        /// </summary>
        private void leaveHighScoreScreen()
        {
            if (Accepted != null)
                Accepted(this, EventArgs.Empty);

            if (!onlyHighScore)
            {
                // The order matters: UpdatePlayerScores sets highScoreIndex before showHighscore
                // uses it to mark the new row. Clearing isInHighScore before that call has no
                // effect on it.
                UpdatePlayerScores();
                onlyHighScore = true;
                isInHighScore = false;
                comingFromGame = true;
                // Only requests the saves through GlobalSettings flags; no saving happens here.
                GlobalSettings.SaveHighscoreRequested = true;
                GlobalSettings.SaveSettingsRequested = true;
                showHighscore(levelID, highScoreIndex);
            }
            else
            {
                if (comingFromGame)
                {
                    // After a game, the menu stack ends in the level selection for the mode that
                    // was played. From a table opened directly, it returns to the main menu only.
                    GlobalSettings.CheckLevelSetup();

                    if (GlobalSettings.isFreeMode)
                        GameplayLoadingScreen.Load(ScreenManager, false, ControllingPlayer, new MainMenuBackgroundScreen(), new MainMenuScreen(), new SelectGameModeScreen(), new SelectLevelScreen(true));
                    else
                        GameplayLoadingScreen.Load(ScreenManager, false, ControllingPlayer, new MainMenuBackgroundScreen(), new MainMenuScreen(), new SelectGameModeScreen(), new SelectLevelScreen(false));
                }
                else
                    GameplayLoadingScreen.Load(ScreenManager, false, ControllingPlayer, new MainMenuBackgroundScreen(), new MainMenuScreen());

                // Exits after loading is started, so this screen is removed while the loading
                // screen takes over.
                ExitScreen();
            }
        }

        #endregion

        #region Draw
        /// <summary>
        /// Draws the highscore screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darkens the screens below by a quarter of the transition alpha, so they stay visible
            // behind the window.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha / 4);

            Vector2 vectorMessageLength = GlobalSettings.fontMedium.MeasureString(message);

            // Centres loosely on the measured message width. For example, a 1280-wide buffer and a
            // 600-wide message give X = 226.67, and a 720-high buffer gives Y = 72.
            Vector2 vectorMessage = new Vector2((GlobalSettings.PreferredBackBufferWidth - vectorMessageLength.X) / 3, (GlobalSettings.PreferredBackBufferHeight * 0.1f));
            // The window is two thirds of the texture size, centred horizontally. Its Y is
            // overwritten in both branches below, which centre it vertically as well. With a
            // 1200x900 texture on 1280x720, the window would be 800x600 at X 240 and Y 60.
            Rectangle rectWindow = new Rectangle((GlobalSettings.PreferredBackBufferWidth - highscoreTexture.Width * 2 / 3) / 2, 4, highscoreTexture.Width * 2 / 3, highscoreTexture.Height * 2 / 3);

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            if (onlyHighScore)
                rectWindow.Y = (GlobalSettings.PreferredBackBufferHeight - (highscoreTexture.Height) * 2 / 3) / 2;
            else
            {
                // Score mode keeps the texture height but stretches the width to 80% of the
                // buffer, starting at 10% from the left.
                rectWindow.Width = (Int32)(GlobalSettings.PreferredBackBufferWidth * 0.8f);
                rectWindow.Y = (GlobalSettings.PreferredBackBufferHeight - (highscoreTexture.Height) * 2 / 3) / 2;
                rectWindow.X = (Int32)(GlobalSettings.PreferredBackBufferWidth * 0.1f);
            }
            if (drawHighScore)
            {
                // Draw the highscore window

                spriteBatch.Draw(highscoreTexture, rectWindow, color);

                // Moves the text start down by the same amount as the window's top edge.
                vectorMessage.Y += ((GlobalSettings.PreferredBackBufferHeight - (highscoreTexture.Height) * 2 / 3) / 2);

                if (onlyHighScore)
                {
                    vectorMessage.Y -= 48;

                    // Prev
                    color = new Color(255, 255, 255, TransitionAlpha);
                    // The Previous and Next prompts sit near the window's lower-left and
                    // lower-right corners. Each is a fontController glyph at scale 0.3 with a
                    // fontMedium label below it.
                    spriteBatch.DrawString(GlobalSettings.fontController, "-", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - (highscoreTexture.Width * 2 / 3) / 2 + 32, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 - 80), color, 0, Vector2.Zero, 0.3f, SpriteEffects.None, 0);
                    spriteBatch.DrawString(GlobalSettings.fontMedium, "Previous", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - (highscoreTexture.Width * 2 / 3) / 2 + 36, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 - 40), color);

                    // Next
                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontController, "*", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 + (highscoreTexture.Width * 2 / 3) / 2 - 100, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 - 80), color, 0, Vector2.Zero, 0.3f, SpriteEffects.None, 0);
                    spriteBatch.DrawString(GlobalSettings.fontMedium, "Next", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 + (highscoreTexture.Width * 2 / 3) / 2 - 90, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 - 40), color);

                    color = new Color(32, 32, 32, TransitionAlpha);
                    // "Press     or     to Continue" is measured whole to centre the line. Each
                    // part starts at the centred origin plus the width of the prefix before it,
                    // and the spaces leave room for the controller glyphs. Only the alpha of the
                    // dark colour is used, so the text is drawn white.
                    spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 40), new Color(255, 255, 255, color.A), 0f, Vector2.Zero, 1, SpriteEffects.None, 0);

                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontController, "%", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2 + GlobalSettings.fontLarge.MeasureString("Press ").X, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 12), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                    color = new Color(32, 32, 32, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontLarge, "or", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2 + GlobalSettings.fontLarge.MeasureString("Press     ").X, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 40), new Color(255, 255, 255, color.A), 0f, Vector2.Zero, 1, SpriteEffects.None, 0);

                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontController, "'", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2 + GlobalSettings.fontLarge.MeasureString("Press     or ").X, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 12), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                    color = new Color(32, 32, 32, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontLarge, "to Continue", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2 + GlobalSettings.fontLarge.MeasureString("Press     or     ").X, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 40), new Color(255, 255, 255, color.A), 0f, Vector2.Zero, 1, SpriteEffects.None, 0);

                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontMedium, messageTitle, new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - (int)(GlobalSettings.fontMedium.MeasureString(messageTitle).X / 2), vectorMessage.Y), color);
                    // The table columns use fixed pixel positions that do not depend on the back
                    // buffer size.
                    spriteBatch.DrawString(GlobalSettings.fontMedium, messageName, new Vector2(450, vectorMessage.Y), color);
                    spriteBatch.DrawString(GlobalSettings.fontMedium, messageScore, new Vector2(740, vectorMessage.Y), color);
                }
                else
                {
                    // Score mode moves the breakdown 100 px left and 20 px up from the shared
                    // start point.
                    vectorMessage.X -= 100;
                    vectorMessage.Y -= 20;

                    color = new Color(32, 32, 32, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontLarge, "Press", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 40), new Color(255, 255, 255, color.A), 0f, Vector2.Zero, 1, SpriteEffects.None, 0);

                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontController, "%", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2 + GlobalSettings.fontLarge.MeasureString("Press ").X, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 12), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                    color = new Color(32, 32, 32, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontLarge, "or", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2 + GlobalSettings.fontLarge.MeasureString("Press     ").X, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 40), new Color(255, 255, 255, color.A), 0f, Vector2.Zero, 1, SpriteEffects.None, 0);

                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontController, "'", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2 + GlobalSettings.fontLarge.MeasureString("Press     or ").X, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 12), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                    color = new Color(32, 32, 32, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontLarge, "to Continue", new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString("Press     or     to Continue").X / 2 + GlobalSettings.fontLarge.MeasureString("Press     or     ").X, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 40), new Color(255, 255, 255, color.A), 0f, Vector2.Zero, 1, SpriteEffects.None, 0);

                    // Lifts the two extra prompts, at x 900 and x 150, by 25 px relative to the
                    // continue line.
                    Int32 offsetText = 25;
                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontController, "&", new Vector2(900, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 12 - offsetText), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                    color = new Color(32, 32, 32, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontLarge, "Hide\\Show\nScore", new Vector2(950, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 40 - offsetText), new Color(255, 255, 255, color.A), 0f, Vector2.Zero, 1, SpriteEffects.None, 0);

                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontController, "(", new Vector2(150, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 12 - offsetText), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                    color = new Color(32, 32, 32, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontLarge, "Change Name", new Vector2(200, GlobalSettings.PreferredBackBufferHeight / 2 + (highscoreTexture.Height / 2) * 2 / 3 + 40 - offsetText), new Color(255, 255, 255, color.A), 0f, Vector2.Zero, 1, SpriteEffects.None, 0);

                    // Drawn 53 px above the breakdown in GUIColorGreen, without the transition
                    // alpha that the other text uses.
                    spriteBatch.DrawString(GlobalSettings.fontLarge, highscore, new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(highscore).X / 2, vectorMessage.Y - 53), GlobalSettings.GUIColorGreen);

                    color = new Color(255, 255, 255, TransitionAlpha);
                    spriteBatch.DrawString(GlobalSettings.fontMedium, message, vectorMessage, color);
                    // Drawn 320 px right of message at the same Y. Because of the matching line
                    // layout, each counted value sits beside its breakdown line.
                    spriteBatch.DrawString(GlobalSettings.fontMedium, countingScores, new Vector2(vectorMessage.X + 320, vectorMessage.Y), color);

                    Int32 offset = 150;
                    // The statistics column starts 150 px past the measured width of message, so a
                    // longer breakdown pushes it right.
                    spriteBatch.DrawString(GlobalSettings.fontMedium, "Buildings build:", new Vector2(vectorMessage.X + vectorMessageLength.X + offset, vectorMessage.Y), color);
                    spriteBatch.DrawString(GlobalSettings.fontMedium, "-----------------", new Vector2(vectorMessage.X + vectorMessageLength.X + offset, vectorMessage.Y + 22), color);
                    spriteBatch.DrawString(GlobalSettings.fontMedium, stats, new Vector2(vectorMessage.X + vectorMessageLength.X + offset, vectorMessage.Y + 44), color);
                    spriteBatch.DrawString(GlobalSettings.fontMedium, statNumbers, new Vector2(vectorMessage.X + vectorMessageLength.X + offset + 320, vectorMessage.Y + 44), color);

                    // The unlock line waits until every counter has finished. elapsed is then
                    // added per Draw call, and after 1000 ms the achievement cue plays once and
                    // the text stays.
                    if (unlockedANewLevel && !playSound)
                    {
                        elapsed += gameTime.ElapsedGameTime.Milliseconds;
                        if (elapsed > 1000)
                        {
                            if (!unlockedSoundPlayed)
                            {
                                GlobalSettings.SoundSystem.Play2DCue("sfx_achievement");
                                unlockedSoundPlayed = true;
                            }

                            String unlocked;
                            // The highest level index gets a message about free mode only.
                            if (levelID == Settings.numberOfLevels - 1)
                                unlocked = "Current level available in Free-Mode!";
                            else
                                unlocked = "New level in Story-Mode and current level in Free-Mode unlocked!";

                            spriteBatch.DrawString(GlobalSettings.fontLarge, unlocked, new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - GlobalSettings.fontLarge.MeasureString(unlocked).X / 2, vectorMessage.Y + vectorMessageLength.Y + 30), GlobalSettings.GUIColorYellow);
                        }
                    }
                }
            }
            // The sprite batch is ended before the avatar draws with its own renderer.
            // SaveStateMode.SaveState restores the device state captured at Begin when End is
            // called.
            spriteBatch.End();

            DrawAvatar();
        }

        #endregion

        #region Avatar methods
        /// <summary>
        /// Uses the signed-in player's avatar when there is one and falls back to a random avatar
        /// otherwise. Each call creates a new renderer, and the returned body type picks the
        /// animation preset.
        /// </summary>
        AvatarBodyType LoadAvatar()
        {
            if (XboxManger.IsPlayerIndexSignedIn(GlobalSettings.PlayerIndex))
            {
                avatarDescription = Gamer.SignedInGamers[GlobalSettings.PlayerIndex].Avatar;
            }

            // get a random avatar, if a player has not selected one
            // if they have then a random avatar will not be loaded
            if (avatarDescription == null || !avatarDescription.IsValid)
            {
                // Also covers a signed-in player whose description is not valid.
                avatarDescription = AvatarDescription.CreateRandom();
            }

            // create a new avatar render object
            avatarRenderer = new AvatarRenderer(avatarDescription, true);

            return avatarDescription.BodyType;
        }

        // http://msdn.microsoft.com/en-us/library/bb969311.aspx
        private void InitializeAvatarAnimation(AvatarAnimationPreset avatarAnimationPreset)
        {
            // Set right after LoadAvatar in every branch that loads one, so avatarRenderer and
            // avatarAnimation become non-null together.
            avatarAnimation = new AvatarAnimation(avatarAnimationPreset);
        }

        /// <summary>
        /// Draws the avatar only in score mode, after the sprite batch. It is turned 135 degrees
        /// and moved 1.8 units right, and the camera at (0, 1, 3) looks at (0, 1, 0). The
        /// projection uses a 45-degree field of view with the back buffer aspect ratio.
        /// </summary>
        private void DrawAvatar()
        {
            if (avatarRenderer != null)
            {
                avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(135 )) * Matrix.CreateTranslation(1.8f, 0.2f, 0);
                avatarRenderer.View = Matrix.CreateLookAt(new Vector3(0, 1, 3), new Vector3(0, 1, 0), Vector3.Up);
                avatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45),
                    (float)GlobalSettings.GraphicsDeviceManager.PreferredBackBufferWidth / (float)GlobalSettings.GraphicsDeviceManager.PreferredBackBufferHeight, .01f, 200f);

                // Uses the current pose from the animation, which Update advances every frame in
                // every screen state.
                avatarRenderer.Draw(avatarAnimation.BoneTransforms, avatarAnimation.Expression);
            }
        }
        #endregion
    }
}
