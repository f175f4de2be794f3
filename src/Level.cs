/*
 * Runs one level of the city game on a 32 by 32 grid of Field objects built from the static level
 * settings, and keeps the level-wide totals, countdown clock, game-over flags and natural
 * disasters. UpdateLevel is called once per frame. On its first call it switches from menu audio
 * to in-game audio. It then advances the clock, checks the end conditions, rebuilds the resource
 * tile maps, updates every field, folds the field values into the totals every three seconds, and
 * lets the accumulated CO2 raise warning levels that start forest fires, storms, deserts and
 * finally a flood. The disasters work by setting flags on the fields (isOnFire, isStorm,
 * spreadDesert, isFlooded) and on GlobalSettings. The level advances them on later frames through
 * its own timers.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Megalopolis
{
    /// <summary>
    /// A playable level with its fields, counters and natural desasters.
    /// </summary>
    public class Level
    {
        #region Field Region

        // Which level is this?
        public int levelID;

        #region Counter Region

        /// <summary>
        /// Helper to calculate the total population.
        /// </summary>
        public int populationCounter = 0;

        /// <summary>
        /// The total population of all fields.
        /// </summary>
        public int totalPopulation = 1;

        /// <summary>
        /// Previous total population.
        /// </summary>
        private int previousTotalPopulation = 0;

        /// <summary>
        /// The total population as string.
        /// </summary>
        public string totalPopulationString = "001";

        /// <summary>
        /// Helper to calculate the total co2 output.
        /// </summary>
        public int co2Counter = 0;

        /// <summary>
        /// The total Co2 output of all fields.
        /// </summary>
        public int totalCo2Output = -6000;

        /// <summary>
        /// The Total CO2 output as string.
        /// </summary>
        public string totalCo2OutputString = "-6000";

        /// <summary>
        /// Previous total CO2 output.
        /// </summary>
        private int previousTotalCo2Output = 0;

        /// <summary>
        /// Total Co2 per level
        /// </summary>
        public int totalCo2perLevel = 0;

        /// <summary>
        /// Helper to calculate the total income.
        /// </summary>
        public int incomeCounter = 0;

        /// <summary>
        /// The total income of all fields.
        /// </summary>
        public int totalIncome = 0;

        /// <summary>
        /// The total income as string.
        /// </summary>
        public string totalIncomeString = "0";

        /// <summary>
        /// Helper to calculate the total cost.
        /// </summary>
        public int costCounter = 0;

        /// <summary>
        /// The total cost of all fields.
        /// </summary>
        public int totalCosts = 0;

        /// <summary>
        /// Previous overrall income.
        /// </summary>
        private int previousOverallIncome = 0;

        /// <summary>
        /// The overrall income of all fields.
        /// </summary>
        private int overallIncome = 0;

        /// <summary>
        /// The overrall income as string.
        /// </summary>
        public string overallIncomeString = "0";

        /// <summary>
        /// Previous the current money balance (money = income - costs).
        /// </summary>
        private int previousCurrentMoney = 0;

        /// <summary>
        /// The current money (money = income - costs).
        /// </summary>
        public int currentMoney;

        /// <summary>
        /// The current money as string.
        /// </summary>
        public string currentMoneyString;

        /// <summary>
        /// Capacity of moneyStatistic. The constructor sets it to the time limit divided by three,
        /// which gives one slot for each three-second counter update.
        /// </summary>
        private int numberOfStatisticCounts = 0;

        /// <summary>
        /// Next free slot in moneyStatistic. It stops advancing once it reaches
        /// numberOfStatisticCounts, so later updates are not recorded.
        /// </summary>
        private int statisticCounter = 0;

        /// <summary>
        /// Snapshots of currentMoney, one taken after each UpdateCounters run. Slots past
        /// statisticCounter keep their default of zero.
        /// </summary>
        private int[] moneyStatistic;

        #endregion

        /// <summary>
        /// The game time since level started.
        /// </summary>
        public TimeSpan elapsedGameTime = TimeSpan.Zero;

        /// <summary>
        /// The sub array of time intervals since level started. 
        /// </summary>
        public TimeSpan elapsedTime = TimeSpan.Zero;

        /// <summary>
        /// The minutes which are remaining to reach level end.
        /// </summary>
        public int timeMinutes = -1;

        /// <summary>
        /// The minutes which are remaining to reach level end as string.
        /// </summary>
        public string timeMinutesString = "9";

        /// <summary>
        /// The seconds which are remaining to reach level end.
        /// </summary>
        public int timeSeconds = -1;

        /// <summary>
        /// The seconds which are remaining to reach level end as string.
        /// </summary>
        public string timeSecondsString = "59";

        /// <summary>
        /// The overall time as string (composition of timeMinutesString + timeSecondsString).
        /// </summary>
        public string timeString = "09:59";

        /// <summary>
        /// The previous time in seconds.
        /// </summary>
        private int previousTimeSeconds;

        /// <summary>
        /// The time span in seconds of the initial time span to get to the end of a level.
        /// </summary>
        private int gameTimeTimeSpan;

        /// <summary>
        /// Set to true once the one minute countdown sound has been played.
        /// </summary>
        private bool oneMinuteCountdownStarted;

        /// <summary>
        /// Set to true when the level is over.
        /// </summary>
        public bool IsGameOver = false;

        /// <summary>
        /// Level completed with zero population
        /// </summary>
        public bool gameOverByZeroPopulation = false;

        /// <summary>
        /// Level completed with bankrupt
        /// </summary>
        public bool gameOverByZeroMoney = false;

        /// <summary>
        /// Level completed with timelimit over
        /// </summary>
        public bool gameOverByTimelimit = false;

        /// <summary>
        /// Set to true when the trial mode time has been exceeded.
        /// </summary>
        public bool IsTrialTimeOver = false;

        /// <summary>
        /// ScreenShot at level end wanted?
        /// </summary>
        public bool MakeScreenShot = false;

        /// <summary>
        /// Describes the current warning level.
        /// </summary>
        public int currentCo2WarnLevel = 0;

        /// <summary>
        /// Timer for warning messages.
        /// </summary>
        public int warnLevelTimer = 0;

        /// <summary>
        /// true if the CO2 emission limit is exceeded.
        /// </summary>
        public bool finalWarning = false;

        /// <summary>
        /// Counter to declare the desaster time span.
        /// </summary>
        public int finalDesastersCounter = 0;

        /// <summary>
        /// Generell time span to wait between desasters.
        /// </summary>
        public int finalDesastersTimeSpan = 30000;

        /// <summary>
        /// True if there is a new natural desaster.
        /// </summary>
        public string newNaturalDistaterName;
        /// <summary>
        /// Each disaster start method sets this together with newNaturalDistaterName. This class
        /// never sets it back to false.
        /// </summary>
        public bool newNaturalDistater = false;

        /// <summary>
        /// Boolean value to start the desert process.
        /// </summary>
        public bool desert = false;

        /// <summary>
        /// Boolean value if the desert process has been started once.
        /// </summary>
        public bool desertWasStarted = false;

        /// <summary>
        /// Boolean value to start the forest fire process.
        /// </summary>
        public bool forestFire = false;

        /// <summary>
        /// Timer for the forest fire process.
        /// </summary>
        public int forestTimer = 0;

        /// <summary>
        /// is used to calculate if the forest fire is still going on.
        /// </summary>
        private bool forestFireStillBurning = false;

        /// <summary>
        /// Special controller for the fire sound.
        /// </summary>
        private Cue fireCue = null;

        /// <summary>
        /// Special controller for the fire rumble effect.
        /// </summary>
        private RumbleCue fireRumbleCue = null;

        /// <summary>
        /// Boolean value to start the storm process.
        /// </summary>
        public bool storm = false;

        /// <summary>
        /// Timer for the storm process.
        /// </summary>
        public int stormTimer = 0;

        /// <summary>
        /// Timer for the storm movement.
        /// </summary>
        public int stormMovementTimer = 0;

        /// <summary>
        /// Column of the field that currently carries the storm mark. ChangeStormPosition copies
        /// the new position into it.
        /// </summary>
        private int oldStormPositionX = 0;

        /// <summary>
        /// Row of the field that currently carries the storm mark.
        /// </summary>
        private int oldStormPositionY = 0;

        /// <summary>
        /// Column of the field the storm moves to next. SetNewStormPosition keeps it within 1 to
        /// 30. StartStorm resets it to 0 until NewStormPosition picks a value.
        /// </summary>
        private int newStormPositionX = 0;

        /// <summary>
        /// Row of the field the storm moves to next, kept within 1 to 30 in the same way as the
        /// column.
        /// </summary>
        private int newStormPositionY = 0;

        /// <summary>
        /// Compass direction of the next storm step. Only NewStormPosition sets it, so a move made
        /// through UpdateStorm leaves it unchanged.
        /// </summary>
        public Settings.StormDirections stormDirection;

        /// <summary>
        /// Milliseconds gathered since floodBegin set StartFlood. floodBegin runs only while
        /// finalWarning is false and then sets it, so this timer counts toward a single flood per
        /// level.
        /// </summary>
        public int floodTimer;

        /// <summary>
        /// Set by floodBegin. While it is true, UpdateLevel adds frame time to floodTimer, and once
        /// floodTimeSpan is passed it calls theFlood and clears this flag.
        /// </summary>
        public bool StartFlood = false;

        /// <summary>
        /// Time span to wait before the island is flooded.
        /// </summary>
        public int floodTimeSpan = 5000;

        #region Cue Region

        /// <summary>
        /// Jungle ambience started on the first UpdateLevel call. Each frame its "jungle" variable
        /// follows the current share of the starting forest.
        /// </summary>
        private Cue ambienceJungleCue = null;

        /// <summary>
        /// City ambience started on the first UpdateLevel call. Its "city" variable follows the
        /// ratio of building fields.
        /// </summary>
        private Cue ambienceCityCue = null;

        /// <summary>
        /// Storm sound started by StartStorm. It is stopped when a storm ends after 30 seconds, or
        /// by StopAllSoundCues.
        /// </summary>
        private Cue stormCue = null;

        #endregion

        #region Rumble Region

        /// <summary>
        /// Fire rumble strength, passed as both motor values. It is used for the 40-second rumble
        /// when a fire starts and for a 10-second rumble per burning field on each spread step.
        /// </summary>
        private float fireRumble = 0.2f;

        /// <summary>
        /// Storm rumble strength, used as both motor values for the 30-second rumble started with
        /// each storm.
        /// </summary>
        private float stormRumble = 0.5f;

        public float nuclearBlastRumble = 1f;

        /// <summary>
        /// Flood rumble strength, used as both motor values in floodBegin.
        /// </summary>
        private float floodRumble = 0.65f;

        /// <summary>
        /// Duration in milliseconds of the flood rumble started by floodBegin.
        /// </summary>
        private int floodRumbleDuration = 6000;

        #endregion

        /// <summary>
        /// Stays true until the first UpdateLevel call stops the menu audio and starts the ambience
        /// and in-game music.
        /// </summary>
        private bool startInGameMusic = true;

        /// <summary>
        /// Allows the CO2 warning sound once per warning level. It is armed again each time the
        /// level index is raised.
        /// </summary>
        private bool playWarnLevelSound = true;

        /// <summary>
        /// Allows one warning sound when the accumulated CO2 turns positive. It is armed again once
        /// the accumulated CO2 drops to zero or below.
        /// </summary>
        private bool playPositiveCo2Sound = true;

        /// <summary>
        /// Allows one low-money sound each time money falls to zero or below. It is armed again
        /// whenever money is positive.
        /// </summary>
        private bool playMoneyWarning = true;

        /// <summary>
        /// Recounted by CountBuildings. UpdateLevel raises a count of 0 to 1 before computing the
        /// jungle ambience ratio.
        /// </summary>
        public int numberOfForestFields = 0;

        /// <summary>
        /// Forest count at level start. It is the denominator of the jungle ambience ratio and of
        /// the MaintainForest bonus goal.
        /// </summary>
        public int maxNumberOfForestFields = 0;

        /// <summary>
        /// Habitable fields holding any building other than Forest or StubbedLand.
        /// </summary>
        public int numberOfBuildingFields = 0;

        /// <summary>
        /// Set once in the constructor and used as the denominator of the city ambience ratio.
        /// </summary>
        public int maxNumberOfBuildingFields = 0;

        /// <summary>
        /// Habitable fields holding a PowerPlantNuclear building, recounted by CountBuildings.
        /// </summary>
        public int numberOfNuclearPowerPlants = 0;

        /// <summary>
        /// Count per building code, where the index is the code minus one, so code 1 lands at index
        /// 0. Fields with code 0 are not counted.
        /// </summary>
        public int[] buildingCounter = new int[12];

        /// <summary>
        /// Tree style of the level: setting 1 gives palm trees, 2 gives snow trees and any other
        /// value gives fir trees.
        /// </summary>
        public Settings.TreeType treeType;

        /// <summary>
        /// Reference to the settings object
        /// </summary>
        public Settings settings;

        // Field definitions of current level.
        public Field[,] currentFields;
        /// <summary>
        /// Water coverage per field, indexed [row, column] and rebuilt every frame. River fields
        /// get 1, and fields in a water tower's radius get that tower's resource level.
        /// </summary>
        public int[,] waterTileMap;
        /// <summary>
        /// Power coverage written by buildings whose codes lie from PowerPlantCoal to
        /// PowerPlantWind.
        /// </summary>
        public int[,] powerTileMap;
        /// <summary>
        /// Coverage written by FactoryEnvironment buildings.
        /// </summary>
        public int[,] environmentTileMap;
        /// <summary>
        /// Coverage written by FactoryConsumergoods buildings.
        /// </summary>
        public int[,] consumerTileMap;
        /// <summary>
        /// The future maps mirror the four maps above. They are filled from each field's
        /// futureBuilding and use the resource value of the next building level.
        /// </summary>
        public int[,] futureWaterTileMap;
        public int[,] futurePowerTileMap;
        public int[,] futureEnvironmentTileMap;
        public int[,] futureConsumerTileMap;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the level and its fields from the level settings.
        /// </summary>
        public Level(int levelID)
        {
            this.levelID = levelID;
            GlobalSettings.ShowArrow = false;
            MakeScreenShot = false;
            warnLevelTimer = 0;
            currentCo2WarnLevel = 0;
            // Per-level Settings instance. GetResourceLevel reads its buildingSettings table.
            settings = new Settings();

            // Every map is 32 by 32 and indexed [row, column]. All loops in the class hard-code
            // this size.
            currentFields = new Field[32, 32];
            waterTileMap = new int[32, 32];
            powerTileMap = new int[32, 32];
            environmentTileMap = new int[32, 32];
            consumerTileMap = new int[32, 32];
            futureWaterTileMap = new int[32, 32];
            futurePowerTileMap = new int[32, 32];
            futureEnvironmentTileMap = new int[32, 32];
            futureConsumerTileMap = new int[32, 32];

            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    // The Field constructor takes the tile code and then the column before the
                    // row, which is the reverse of the array index order.
                    currentFields[row, column] = new Field(Settings.allLevelSettings[levelID].levelTileMap[row, column], column, row, this);

                    // Level 0 starts with every field locked against building.
                    if (levelID == 0)
                    {
                        currentFields[row, column].canBuildOn = false;
                    }

                    // Only field types of 30 and above take a building from buildingTileMap. Lower
                    // types keep the building the Field constructor gave them.
                    if (currentFields[row, column].currentFieldType >= 30)
                    {
                        // The hundreds of the building code hold the building level.
                        int buildingCode = Settings.allLevelSettings[levelID].buildingTileMap[row, column];
                        // Defaults for a code below 100: the building is the code itself and the
                        // level is 1.
                        int building = 0;
                        int buildingLevel = 1;
                        bool validCode = true;

                        // Trace: code 57 gives building 57 at level 1, and 157 gives 57 at level
                        // 1. Code 257 gives 57 at level 2 and 357 gives 57 at level 3. The exact
                        // values 100, 200 and 300, negative codes and codes of 400 or more all
                        // reach the else branch.
                        if (buildingCode >= 0 && buildingCode < 100)
                        {
                            building = buildingCode;
                        }
                        else if (buildingCode > 100 && buildingCode < 200)
                        {
                            building = buildingCode - 100;
                        }
                        else if (buildingCode > 200 && buildingCode < 300)
                        {
                            building = buildingCode - 200;
                            buildingLevel = 2;
                        }
                        else if (buildingCode > 300 && buildingCode < 400)
                        {
                            building = buildingCode - 300;
                            buildingLevel = 3;
                        }
                        else
                        {
                            // For such codes building stays 0 and the level stays 1, while the
                            // enum is set to StubbedLand.
                            validCode = false;
                        }

                        currentFields[row, column].currentBuilding = building;
                        // A valid code is cast straight to the enum, so the numeric code and the
                        // enum value always agree for valid codes.
                        currentFields[row, column].currentBuildingEnum = validCode ? (Settings.BuildingEnumerator)building : Settings.BuildingEnumerator.StubbedLand;
                        currentFields[row, column].currentBuildingLevel = buildingLevel;
                    }

                    // Only a few buildings are allowed on river fields.
                    if (currentFields[row, column].currentFieldTypeEnum == Settings.FieldTypes.river &&
                        currentFields[row, column].currentBuildingEnum != Settings.BuildingEnumerator.House &&
                        currentFields[row, column].currentBuildingEnum != Settings.BuildingEnumerator.PowerPlantWater &&
                        currentFields[row, column].currentBuildingEnum != Settings.BuildingEnumerator.Slums)
                    {
                        // This check runs for every river field, including those below type 30
                        // whose building came from the Field constructor.
                        currentFields[row, column].currentBuilding = (int)Settings.BuildingEnumerator.StubbedLand;
                        currentFields[row, column].currentBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
                        currentFields[row, column].currentBuildingLevel = 1;
                    }
                }
            }

            // Each start point stores X as the column and Y as the row, and its field gets a
            // population of 1. totalPopulation starts at 1, so the zero-population end is not
            // checked against real data until the first counter update three seconds in.
            for (int index = 0; index < Settings.allLevelSettings[levelID].startOfLife.Length; index++)
            {
                Vector2 start = Settings.allLevelSettings[levelID].startOfLife[index];
                currentFields[(int)start.Y, (int)start.X].currentPopulation = 1;
            }

            // previousCurrentMoney starts equal to the credit, so the money string is not
            // reformatted until the balance changes.
            currentMoney = Settings.allLevelSettings[levelID].startCredit;
            previousCurrentMoney = currentMoney;
            currentMoneyString = currentMoney.ToString();
            // The time limit is in seconds. UpdateLevel divides it by 60 for minutes and the
            // statistic size divides it by 3.
            gameTimeTimeSpan = Settings.allLevelSettings[levelID].timeLimit;

            // UpdateLevel never rewrites timeString for level 0, so this level keeps showing the
            // fixed text.
            if (levelID == 0)
            {
                timeString = "10:00";
            }

            // Counting runs after all building adjustments, so the starting forest count becomes
            // the maximum that later ratios are measured against.
            CountBuildings();
            maxNumberOfForestFields = numberOfForestFields;
            maxNumberOfBuildingFields = numberOfForestFields;

            statisticCounter = 0;
            // There is one slot per three-second update. For example, a limit of 600 seconds gives
            // 200 slots. A limit below 3 seconds gives an empty array, and nothing is recorded.
            numberOfStatisticCounts = gameTimeTimeSpan / 3;
            moneyStatistic = new int[numberOfStatisticCounts];

            switch (Settings.allLevelSettings[levelID].treeType)
            {
                case 1:
                    treeType = Settings.TreeType.PalmTree;
                    break;
                case 2:
                    treeType = Settings.TreeType.SnowTree;
                    break;
                default:
                    treeType = Settings.TreeType.FirTree;
                    break;
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates time, counters, game over state and natural desasters.
        /// </summary>
        public void UpdateLevel(GameTime gameTime)
        {
            // This takes the Milliseconds component of the TimeSpan, which is 0 to 999, not the
            // total. A frame of 1.2 seconds therefore adds 200 here.
            int elapsedMilliseconds = gameTime.ElapsedGameTime.Milliseconds;

            // The first call disposes earlier rumble, stops the menu cue and starts both ambience
            // cues and the in-game music.
            if (startInGameMusic)
            {
                Rumble.Dispose();
                if (GlobalSettings.MenuCue != null && !GlobalSettings.MenuCue.IsDisposed)
                {
                    GlobalSettings.MenuCue.Stop(AudioStopOptions.Immediate);
                }
                ambienceJungleCue = GlobalSettings.SoundSystem.Play2DCue("jungle");
                ambienceCityCue = GlobalSettings.SoundSystem.Play2DCue("civilisation");
                MediaPlayer.Play(GlobalSettings.ingameMusic);
                startInGameMusic = false;
            }

            elapsedGameTime += gameTime.ElapsedGameTime;
            // Trace with a limit of 600 seconds and 2:30 elapsed: minutes are 600/60 − 1 − 2 = 7
            // and seconds are 59 − 30 = 29, shown as "07:29". The clock shows 09:59 at the start
            // and reaches 00:00 after 9:59 has elapsed.
            timeMinutes = gameTimeTimeSpan / 60 - 1 - elapsedGameTime.Minutes;
            previousTimeSeconds = timeSeconds;
            timeSeconds = 59 - elapsedGameTime.Seconds;

            // The string is rebuilt only when the displayed second changes, and never for level 0.
            if (levelID != 0 && previousTimeSeconds != timeSeconds)
            {
                string minutesPart = timeMinutes < 10 ? "0" + timeMinutes.ToString() : timeMinutes.ToString();
                string secondsPart = timeSeconds < 10 ? "0" + timeSeconds.ToString() : timeSeconds.ToString();
                timeString = minutesPart + ":" + secondsPart;
            }

            // A screenshot is requested during the last two displayed seconds.
            if (timeMinutes == 0 && timeSeconds <= 1)
            {
                MakeScreenShot = true;
            }

            // The countdown cue plays once, when the minute display first reaches zero. For a
            // 600-second limit that happens 9:00 into the level.
            if (timeMinutes == 0 && !oneMinuteCountdownStarted)
            {
                GlobalSettings.SoundSystem.Play2DCue("1min_countdown");
                oneMinuteCountdownStarted = true;
            }

            // The low-money sound plays once per drop to zero or below and is armed again once
            // money is positive.
            if (playMoneyWarning && currentMoney <= 0)
            {
                GlobalSettings.SoundSystem.Play2DCue("low_money");
                playMoneyWarning = false;
            }
            if (currentMoney > 0)
            {
                playMoneyWarning = true;
            }

            // Raising the count to 1 keeps the jungle ratio above zero. CountBuildings recounts it
            // before the game-over goal check.
            if (numberOfForestFields == 0)
            {
                numberOfForestFields = 1;
            }

            // Ambience volume follows the amount of forest and buildings.
            float ambienceValue = (float)numberOfForestFields / (float)maxNumberOfForestFields * 100f;
            // Example: 30 forest fields out of a starting 60 gives 50.
            if (ambienceJungleCue != null && !ambienceJungleCue.IsDisposed)
            {
                ambienceJungleCue.SetVariable("jungle", ambienceValue);
            }
            // City ambience is scaled by 400. For example, 10 building fields against a maximum of
            // 40 gives 100.
            ambienceValue = (float)numberOfBuildingFields / (float)maxNumberOfBuildingFields * 400f;
            if (ambienceCityCue != null && !ambienceCityCue.IsDisposed)
            {
                ambienceCityCue.SetVariable("city", ambienceValue);
            }

            // Bankruptcy ends the level only below −5000, so a balance of exactly −5000 keeps the
            // game going. Several end flags can be set in the same frame.
            if (currentMoney < -5000)
            {
                IsGameOver = true;
                gameOverByZeroMoney = true;
            }
            if (totalPopulation <= 0)
            {
                IsGameOver = true;
                gameOverByZeroPopulation = true;
            }
            if (timeMinutes == 0 && timeSeconds == 0)
            {
                IsGameOver = true;
                gameOverByTimelimit = true;
            }

            // Example: a trial time of 3 for this level ends the trial once the minute display
            // drops below 7.
            if (Guide.IsTrialMode && timeMinutes < 10 - GlobalSettings.levelTrialModeTimes[levelID])
            {
                IsTrialTimeOver = true;
            }

            // Once the level is over, each frame only recounts buildings and checks bonus goals,
            // and skips all simulation.
            if (IsGameOver)
            {
                CountBuildings();
                CheckBonusGoals();
                return;
            }

            // Clearing must come before the rebuild. Influence writing only sets covered cells, so
            // without the clear, coverage from removed buildings would stay.
            DeleteAllResources();
            UpdateResources();

            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    currentFields[row, column].UpdateField(elapsedMilliseconds);
                }
            }

            // Subtracting 3000 ms instead of resetting keeps the remainder. For example, 3100 ms
            // leaves 100 ms toward the next update.
            elapsedTime += gameTime.ElapsedGameTime;
            if (elapsedTime > TimeSpan.FromMilliseconds(3000d))
            {
                elapsedTime -= TimeSpan.FromMilliseconds(3000d);
                UpdateCounters();
            }

            // previousCurrentMoney changes only in UpdateCounters, so after a change the string is
            // reformatted every frame until the next update. The format adds group separators and
            // at least two digits: 5 becomes "05" and 12345 becomes "12,345".
            if (previousCurrentMoney != currentMoney)
            {
                currentMoneyString = string.Format("{0:0,0}", currentMoney);
            }

            // One warning sound plays when the accumulated CO2 first turns positive. It is armed
            // again at zero or below.
            if (totalCo2perLevel > 0 && playPositiveCo2Sound)
            {
                GlobalSettings.SoundSystem.Play2DCue("co_warning");
                playPositiveCo2Sound = false;
            }
            if (totalCo2perLevel <= 0)
            {
                playPositiveCo2Sound = true;
            }

            UpdateCo2WarnLevel(elapsedMilliseconds);

            // Reaching the last warning threshold starts the flood once, because floodBegin sets
            // finalWarning.
            if (totalCo2perLevel >= Settings.co2WarnLevel[Settings.co2WarnLevel.Length - 1] && !finalWarning)
            {
                floodBegin();
            }

            // After the flood announcement, a random disaster starts every finalDesastersTimeSpan
            // milliseconds while the current CO2 output is positive, except on levels 0 and 2.
            if (finalWarning && totalCo2Output > 0 && levelID != 0 && levelID != 2)
            {
                finalDesastersCounter += elapsedMilliseconds;
                if (finalDesastersCounter > finalDesastersTimeSpan)
                {
                    finalDesastersCounter = 0;
                    // Case 0 tries a fire and falls back to a storm if no forest field was hit and
                    // no storm is running. Case 1 prefers a storm and falls back to a fire. Case 2
                    // starts or extends the desert.
                    switch (GlobalSettings.random.Next(3))
                    {
                        case 0:
                            if (!StartForestFire() && !storm)
                            {
                                StartStorm();
                            }
                            break;
                        case 1:
                            if (!storm)
                            {
                                StartStorm();
                            }
                            else
                            {
                                StartForestFire();
                            }
                            break;
                        case 2:
                            StartDesert();
                            break;
                    }
                }
            }

            // The flood converts the marked fields floodTimeSpan milliseconds after floodBegin
            // announced it.
            if (StartFlood)
            {
                floodTimer += elapsedMilliseconds;
                if (floodTimer > floodTimeSpan)
                {
                    theFlood();
                    StartFlood = false;
                }
            }

            // The fire spreads one step every 8 seconds. StartForestFire sets forestFire even when
            // it hits no forest, and the next spread step then finds no burning field and clears
            // it.
            if (forestFire)
            {
                forestTimer += elapsedMilliseconds;
                if (forestTimer > 8000)
                {
                    UpdateForestFire();
                    forestTimer = 0;
                }
            }
            else if (fireCue != null && !fireCue.IsDisposed)
            {
                fireCue.Stop(AudioStopOptions.Immediate);
                fireCue = null;
            }

            // The desert stops spreading once the accumulated CO2 falls to the first warning
            // threshold or below.
            if (desert)
            {
                if (totalCo2perLevel <= Settings.co2WarnLevel[0])
                {
                    desert = false;
                }
                else
                {
                    UpdateDesert(elapsedMilliseconds);
                }
            }

            // A storm lasts 30 seconds and moves every 5 seconds. ChangeStormPosition moves the
            // mark to the field chosen earlier, then NewStormPosition picks the one after it.
            if (storm)
            {
                stormTimer += elapsedMilliseconds;
                if (stormTimer < 30000)
                {
                    stormMovementTimer += elapsedMilliseconds;
                    if (stormMovementTimer > 5000)
                    {
                        ChangeStormPosition();
                        NewStormPosition();
                        stormMovementTimer = 0;
                    }
                }
                else
                {
                    storm = false;
                    stormTimer = 0;
                    stormMovementTimer = 0;
                    // Both the next and current positions are unmarked so that no field keeps the
                    // storm flag.
                    currentFields[newStormPositionY, newStormPositionX].isStorm = false;
                    currentFields[oldStormPositionY, oldStormPositionX].isStorm = false;
                    if (stormCue != null && !stormCue.IsDisposed)
                    {
                        stormCue.Stop(AudioStopOptions.Immediate);
                    }
                    GlobalSettings.SoundSystem.Play2DCue("gau_storm_outro");
                }
            }
        }

        /// <summary>
        /// Sums up co2, income, population and costs of all fields.
        /// </summary>
        private void UpdateCounters()
        {
            // This adds the output from the previous interval, because totalCo2Output is
            // recomputed below. Trace: starting at 0 with an output of −6000, neither branch runs
            // and the sum stays 0. With a sum of 500 and an output of −800 it becomes −300, and a
            // later call with a non-positive output resets it to 0.
            if (totalCo2Output > 0 || totalCo2perLevel > 0)
            {
                totalCo2perLevel += totalCo2Output;
            }
            else if (totalCo2perLevel < 0)
            {
                totalCo2perLevel = 0;
            }

            // Only habitable fields count. The Counter fields gather the sums and are set back to
            // zero after each copy into its total.
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (currentFields[row, column].isHabitable)
                    {
                        co2Counter += currentFields[row, column].CalculateCo2();
                        incomeCounter += currentFields[row, column].CalculateIncome();
                        populationCounter += currentFields[row, column].currentPopulation;
                        costCounter += currentFields[row, column].CalculateCosts();
                    }
                }
            }

            // The population string is padded to three digits: 7 becomes "007" and 42 becomes
            // "042".
            previousTotalPopulation = totalPopulation;
            totalPopulation = populationCounter;
            populationCounter = 0;
            if (previousTotalPopulation != totalPopulation)
            {
                if (totalPopulation < 10)
                {
                    totalPopulationString = "00" + totalPopulation.ToString();
                }
                else if (totalPopulation < 100)
                {
                    totalPopulationString = "0" + totalPopulation.ToString();
                }
                else
                {
                    totalPopulationString = totalPopulation.ToString();
                }
            }

            previousTotalCo2Output = totalCo2Output;
            totalCo2Output = co2Counter;
            co2Counter = 0;
            if (previousTotalCo2Output != totalCo2Output)
            {
                totalCo2OutputString = totalCo2Output.ToString();
            }

            totalIncome = incomeCounter;
            incomeCounter = 0;
            totalCosts = costCounter;
            // Each inhabitant costs 5 on top of the field costs. For example, 100 people and 2000
            // in field costs give 2500.
            totalCosts += totalPopulation * 5;
            costCounter = 0;

            previousOverallIncome = overallIncome;
            overallIncome = totalIncome - totalCosts;
            // A positive value gets a plus sign and grouping, so 1500 becomes "+1,500" and 5
            // becomes "+05". Zero and negative values use plain digits, so −1500 becomes "-1500".
            if (previousOverallIncome != overallIncome)
            {
                if (overallIncome > 0)
                {
                    overallIncomeString = "+" + string.Format("{0:0,0}", overallIncome);
                }
                else
                {
                    overallIncomeString = overallIncome.ToString();
                }
            }

            // previousCurrentMoney keeps the balance from before this update, which UpdateLevel
            // compares to decide when to reformat the money string.
            previousCurrentMoney = currentMoney;
            currentMoney += totalIncome;
            currentMoney -= totalCosts;

            // The balance after each update is recorded until the array is full.
            if (statisticCounter < numberOfStatisticCounts)
            {
                moneyStatistic[statisticCounter] = currentMoney;
                statisticCounter++;
            }
        }

        /// <summary>
        /// Raises the warning level and starts a desaster when the co2 output exceeds it.
        /// </summary>
        private void UpdateCo2WarnLevel(int elapsedMilliseconds)
        {
            // This keeps the index on the last threshold so that the lookups below stay in range.
            if (currentCo2WarnLevel >= Settings.co2WarnLevel.Length - 1)
            {
                currentCo2WarnLevel = Settings.co2WarnLevel.Length - 1;
            }

            // The accumulated CO2 must lie above the current threshold but below the final
            // threshold, which floodBegin handles instead.
            if (totalCo2perLevel > Settings.co2WarnLevel[currentCo2WarnLevel] &&
                totalCo2perLevel < Settings.co2WarnLevel[Settings.co2WarnLevel.Length - 1])
            {
                warnLevelTimer += elapsedMilliseconds;
                if (playWarnLevelSound)
                {
                    GlobalSettings.SoundSystem.Play2DCue("co_warning");
                    playWarnLevelSound = false;
                }

                // The timer has just been raised by the frame time, so any frame with a nonzero
                // millisecond part passes. The timer is then reset, so each frame above the
                // threshold can start one disaster.
                if (warnLevelTimer > 0)
                {
                    warnLevelTimer = 0;

                    // The desert only appears from the third warning level on.
                    int desaster = currentCo2WarnLevel < 2
                        ? GlobalSettings.random.Next(2)
                        : GlobalSettings.random.Next(3);

                    switch (desaster)
                    {
                        case 0:
                            if (!StartForestFire() && !storm)
                            {
                                StartStorm();
                            }
                            break;
                        case 1:
                            if (!storm)
                            {
                                StartStorm();
                            }
                            else
                            {
                                StartForestFire();
                            }
                            break;
                        case 2:
                            StartDesert();
                            break;
                    }

                    // The index is clamped below the length, so this always raises it. Example
                    // with four thresholds: the index climbs 0, 1, 2, 3 and is then held at 3.
                    // Sums above several thresholds at once raise one level per frame.
                    if (currentCo2WarnLevel < Settings.co2WarnLevel.Length)
                    {
                        currentCo2WarnLevel++;
                        playWarnLevelSound = true;
                    }
                }
            }
        }

        #endregion

        #region Flood

        /// <summary>
        /// Announces the flood and marks the fields which will be flooded.
        /// </summary>
        public void floodBegin()
        {
            // Setting finalWarning stops floodBegin from running again and enables the periodic
            // disasters in UpdateLevel.
            finalWarning = true;
            StartFlood = true;
            newNaturalDistaterName = "Flood";
            newNaturalDistater = true;
            GlobalSettings.NaturalDesaster = true;
            GlobalSettings.NaturalDesasterName = "The island will be flooded";
            GlobalSettings.SoundSystem.Play2DCue("co_warning");
            Rumble.StartRumble(floodRumbleDuration, floodRumble, floodRumble, true);
            GlobalSettings.SoundSystem.Play2DCue("gau_flood");

            // Marking only flags the fields. The conversion to sea happens later in theFlood.
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (IsFloodable(currentFields[row, column]))
                    {
                        currentFields[row, column].isFlooded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Turns all floodable fields into sea.
        /// </summary>
        public void theFlood()
        {
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (IsFloodable(currentFields[row, column]))
                    {
                        // The old type is stored before the field turns to sea. A former floodArea
                        // field then still counts as floodable through previousFieldType, while a
                        // former river field does not.
                        currentFields[row, column].previousFieldType = currentFields[row, column].currentFieldType;
                        currentFields[row, column].previousFieldTypeEnum = currentFields[row, column].currentFieldTypeEnum;
                        currentFields[row, column].currentFieldType = (int)Settings.FieldTypes.sea;
                        currentFields[row, column].currentFieldTypeEnum = Settings.FieldTypes.sea;
                    }
                }
            }
        }

        /// <summary>
        /// A field is floodable if it is currently a flood area or river, or was a flood area
        /// before another change such as the desert.
        /// </summary>
        private static bool IsFloodable(Field field)
        {
            return field.currentFieldType == (int)Settings.FieldTypes.floodArea || field.currentFieldType == (int)Settings.FieldTypes.river || field.previousFieldType == (int)Settings.FieldTypes.floodArea;
        }

        #endregion

        #region Forest Fire

        public bool StartForestFire()
        {
            // Vector2.Zero means "pick a random field", so field (0,0) cannot be named on purpose.
            return StartForestFire(Vector2.Zero);
        }

        /// <summary>
        /// Sets a forest field on fire. Returns false if the field is no forest.
        /// </summary>
        public bool StartForestFire(Vector2 position)
        {
            // The flag is set before the target is checked, so it stays true even when this method
            // returns false.
            forestFire = true;

            if (position == Vector2.Zero)
            {
                // The random pick lies in columns and rows 1 to 31 and is not guaranteed to be
                // forest.
                position = GetRandomField(true);
            }

            int row = (int)position.Y;
            int column = (int)position.X;

            if (currentFields[row, column].currentBuildingEnum != Settings.BuildingEnumerator.Forest)
            {
                return false;
            }

            // The rumble handle is kept so that UpdateForestFire can stop it when no forest field
            // burns any more.
            fireRumbleCue = Rumble.StartRumble(40000f, fireRumble, fireRumble, false);
            currentFields[row, column].isOnFire = true;
            currentFields[row, column].spreadFire = true;
            newNaturalDistaterName = "Forest Fire";
            newNaturalDistater = true;
            GlobalSettings.NaturalDesaster = true;
            GlobalSettings.NaturalDesasterName = "A forest fire starts";

            // Only one fire sound runs at a time. UpdateLevel and UpdateForestFire clear the
            // handle when they stop it.
            if (fireCue == null)
            {
                fireCue = GlobalSettings.SoundSystem.Play2DCue("gau_fire");
            }
            return true;
        }

        /// <summary>
        /// Spreads the fire to a neighbouring forest field of each burning field.
        /// </summary>
        public void UpdateForestFire()
        {
            // Each burning forest field tries one neighbour per call, in the order up, right,
            // down, left, and the field remembers where it left off.
            forestFireStillBurning = false;

            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (currentFields[row, column].currentBuildingEnum == Settings.BuildingEnumerator.Forest && currentFields[row, column].isOnFire)
                    {
                        forestFireStillBurning = true;
                        Rumble.StartRumble(10000f, fireRumble, fireRumble, false);

                        int targetColumn = 0;
                        int targetRow = 0;

                        // Turn clockwise through the four neighbours.
                        switch (currentFields[row, column].forestFirePassDirection)
                        {
                            case 0:
                                targetColumn = column;
                                targetRow = row - 1;
                                currentFields[row, column].forestFirePassDirection = 1;
                                break;
                            case 1:
                                targetColumn = column + 1;
                                targetRow = row;
                                currentFields[row, column].forestFirePassDirection = 2;
                                break;
                            case 2:
                                targetColumn = column;
                                targetRow = row + 1;
                                currentFields[row, column].forestFirePassDirection = 3;
                                break;
                            case 3:
                                targetColumn = column - 1;
                                targetRow = row;
                                currentFields[row, column].forestFirePassDirection = 0;
                                break;
                        }

                        // At the border the clamped target can be the field itself, which is
                        // already burning, so that step has no effect.
                        targetColumn = MathHelper.Clamp(targetColumn, 0, 31);
                        targetRow = MathHelper.Clamp(targetRow, 0, 31);

                        if (currentFields[targetRow, targetColumn].currentBuildingEnum == Settings.BuildingEnumerator.Forest && !currentFields[targetRow, targetColumn].isOnFire)
                        {
                            // Rows are scanned top to bottom and columns left to right. A field
                            // lit to the right or below is therefore reached later in the same
                            // call and can spread again at once.
                            currentFields[targetRow, targetColumn].isOnFire = true;
                        }
                    }
                }
            }

            // The fire ends only when no field is both forest and burning. That depends on field
            // state changed outside this method.
            if (!forestFireStillBurning)
            {
                forestFire = false;
                if (fireCue != null && !fireCue.IsDisposed)
                {
                    fireCue.Stop(AudioStopOptions.Immediate);
                    fireCue = null;
                }
                if (fireRumbleCue != null)
                {
                    fireRumbleCue.Stop();
                }
            }
        }

        #endregion

        #region Desert

        public void StartDesert()
        {
            // Vector2.Zero means "pick a random field".
            StartDesert(Vector2.Zero);
        }

        /// <summary>
        /// Starts the desert on a field or lets an existing desert spread further.
        /// </summary>
        public void StartDesert(Vector2 position)
        {
            // After the first desert, later calls only switch spreading back on and update the
            // message, without creating a new desert field.
            if (desertWasStarted)
            {
                desert = true;
                GlobalSettings.NaturalDesaster = true;
                GlobalSettings.NaturalDesasterName = "The desert is spreading";
                return;
            }

            newNaturalDistaterName = "Desert";
            newNaturalDistater = true;
            GlobalSettings.NaturalDesaster = true;
            GlobalSettings.NaturalDesasterName = "The desert begins to grow";
            desert = true;
            desertWasStarted = true;

            if (position == Vector2.Zero)
            {
                // The random pick lies in columns and rows 2 to 30.
                position = GetRandomField(false);
            }

            int row = (int)position.Y;
            int column = (int)position.X;

            // The old type is kept in previousFieldType, which IsFloodable also reads.
            currentFields[row, column].previousFieldType = currentFields[row, column].currentFieldType;
            currentFields[row, column].previousFieldTypeEnum = currentFields[row, column].currentFieldTypeEnum;
            currentFields[row, column].currentFieldType = (int)Settings.FieldTypes.desert;
            currentFields[row, column].currentFieldTypeEnum = Settings.FieldTypes.desert;
            // Only fields with spreadDesert set grow further.
            currentFields[row, column].spreadDesert = true;
            GlobalSettings.SoundSystem.Play2DCue("gau_desert");
        }

        /// <summary>
        /// Spreads the desert to neighbouring terrain fields.
        /// </summary>
        public void UpdateDesert(int elapsed)
        {
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (currentFields[row, column].currentFieldTypeEnum != Settings.FieldTypes.desert || !currentFields[row, column].spreadDesert)
                    {
                        continue;
                    }

                    // Each spreading field has its own timer and grows one step once more than
                    // 5000 ms have gathered.
                    currentFields[row, column].desertTimer += elapsed;
                    if (currentFields[row, column].desertTimer <= 5000)
                    {
                        continue;
                    }

                    int targetColumn = 0;
                    int targetRow = 0;

                    // Turn clockwise through the four neighbours.
                    switch (currentFields[row, column].desertPassDirection)
                    {
                        case 0:
                            targetColumn = column;
                            targetRow = row - 1;
                            currentFields[row, column].desertPassDirection = 1;
                            break;
                        case 1:
                            targetColumn = column + 1;
                            targetRow = row;
                            currentFields[row, column].desertPassDirection = 2;
                            break;
                        case 2:
                            targetColumn = column;
                            targetRow = row + 1;
                            currentFields[row, column].desertPassDirection = 3;
                            break;
                        case 3:
                            targetColumn = column - 1;
                            targetRow = row;
                            currentFields[row, column].desertPassDirection = 0;
                            break;
                    }

                    targetColumn = MathHelper.Clamp(targetColumn, 0, 31);
                    targetRow = MathHelper.Clamp(targetRow, 0, 31);

                    // Flood areas and plain terrain turn into desert but do not spread yet. They
                    // start spreading only when a spreading neighbour later points at them again,
                    // through the branch below. Trace: a field spreading upward converts the field
                    // above it, and four steps later, about 20 seconds, it points up again and
                    // sets spreadDesert there.
                    if (currentFields[targetRow, targetColumn].currentFieldTypeEnum == Settings.FieldTypes.floodArea ||
                        currentFields[targetRow, targetColumn].currentFieldTypeEnum == Settings.FieldTypes.terrain)
                    {
                        currentFields[targetRow, targetColumn].previousFieldType = currentFields[targetRow, targetColumn].currentFieldType;
                        currentFields[targetRow, targetColumn].previousFieldTypeEnum = currentFields[targetRow, targetColumn].currentFieldTypeEnum;
                        currentFields[targetRow, targetColumn].currentFieldType = (int)Settings.FieldTypes.desert;
                        currentFields[targetRow, targetColumn].currentFieldTypeEnum = Settings.FieldTypes.desert;
                        GlobalSettings.SoundSystem.Play2DCue("gau_desert_grow");
                    }
                    else if (currentFields[targetRow, targetColumn].currentFieldTypeEnum == Settings.FieldTypes.desert)
                    {
                        currentFields[targetRow, targetColumn].spreadDesert = true;
                    }

                    // The timer is reset after every step, even when the target could not be
                    // changed.
                    currentFields[row, column].desertTimer = 0;
                }
            }
        }

        #endregion

        #region Storm

        public void StartStorm()
        {
            // (0,0) means "pick a random position".
            StartStorm(0, 0);
        }

        /// <summary>
        /// Starts a storm at the given position or at a random land field.
        /// </summary>
        public void StartStorm(int x, int y)
        {
            storm = true;
            // The rumble lasts 30 seconds, the same length as the storm in UpdateLevel.
            Rumble.StartRumble(30000f, stormRumble, stormRumble, true);
            stormMovementTimer = 0;
            newNaturalDistaterName = "Storm";
            newNaturalDistater = true;
            GlobalSettings.NaturalDesaster = true;
            GlobalSettings.NaturalDesasterName = "A storm is coming up";

            // This picks columns and rows 2 to 29 until the field type is 30 or higher. After 1025
            // tries the last pick is kept whatever its type.
            if (x == 0 && y == 0)
            {
                int attempts = 0;
                int maxAttempts = 1024;
                do
                {
                    x = GlobalSettings.random.Next(2, 30);
                    y = GlobalSettings.random.Next(2, 30);
                    attempts++;
                } while (attempts <= maxAttempts && (int)currentFields[y, x].currentFieldTypeEnum < 30);
            }

            // The new position is reset and then chosen by NewStormPosition below. The storm is
            // marked on its start field right away.
            newStormPositionX = 0;
            newStormPositionY = 0;
            // The start position becomes the current position and is marked at once.
            oldStormPositionX = x;
            oldStormPositionY = y;
            currentFields[oldStormPositionY, oldStormPositionX].isStorm = true;

            GlobalSettings.SoundSystem.Play2DCue("gau_storm_intro");
            stormCue = GlobalSettings.SoundSystem.Play2DCue("gau_storm");
            // This picks the first next position and the direction shown for it.
            NewStormPosition();
        }

        /// <summary>
        /// Moves the storm one step into a random direction.
        /// </summary>
        public void UpdateStorm()
        {
            int stepX;
            int stepY;
            // The storm moves straight away. stormDirection is not updated on this path.
            GetRandomStormStep(out stepX, out stepY);
            SetNewStormPosition(stepX, stepY);
            ChangeStormPosition();
        }

        /// <summary>
        /// Chooses the next storm position and its direction.
        /// </summary>
        public void NewStormPosition()
        {
            int stepX;
            int stepY;
            GetRandomStormStep(out stepX, out stepY);

            // This maps the sign pair to one of eight directions. Negative y is north, toward
            // lower rows. A step of (0,0) cannot occur.
            switch (stepX)
            {
                case -1:
                    switch (stepY)
                    {
                        case -1:
                            stormDirection = Settings.StormDirections.northWest;
                            break;
                        case 0:
                            stormDirection = Settings.StormDirections.west;
                            break;
                        case 1:
                            stormDirection = Settings.StormDirections.southWest;
                            break;
                    }
                    break;
                case 0:
                    switch (stepY)
                    {
                        case -1:
                            stormDirection = Settings.StormDirections.north;
                            break;
                        case 1:
                            stormDirection = Settings.StormDirections.south;
                            break;
                    }
                    break;
                case 1:
                    switch (stepY)
                    {
                        case -1:
                            stormDirection = Settings.StormDirections.northEast;
                            break;
                        case 0:
                            stormDirection = Settings.StormDirections.east;
                            break;
                        case 1:
                            stormDirection = Settings.StormDirections.southEast;
                            break;
                    }
                    break;
            }

            // Only the next position is stored here. ChangeStormPosition moves the mark later.
            SetNewStormPosition(stepX, stepY);
        }

        /// <summary>
        /// Moves the storm from the old to the new position.
        /// </summary>
        public void ChangeStormPosition()
        {
            currentFields[newStormPositionY, newStormPositionX].isStorm = true;
            currentFields[oldStormPositionY, oldStormPositionX].isStorm = false;
            oldStormPositionX = newStormPositionX;
            oldStormPositionY = newStormPositionY;
        }

        private void GetRandomStormStep(out int stepX, out int stepY)
        {
            // Each axis gets 0 or 1, with (0,0) rejected, which leaves (1,0), (0,1) and (1,1).
            do
            {
                stepX = GlobalSettings.random.Next(2);
                stepY = GlobalSettings.random.Next(2);
            } while (stepX == 0 && stepY == 0);

            // With equal chance the code flips both signs, the x sign or the y sign. For example,
            // (1,1) with case 1 becomes (−1,1), which is south-west. Flipping a 0 leaves it 0, so
            // (1,0) with case 2 stays (1,0).
            switch (GlobalSettings.random.Next(3))
            {
                case 0:
                    stepX *= -1;
                    stepY *= -1;
                    break;
                case 1:
                    stepX *= -1;
                    break;
                case 2:
                    stepY *= -1;
                    break;
            }
        }

        private void SetNewStormPosition(int stepX, int stepY)
        {
            // Clamping to 1 to 30 keeps the storm at least one field away from the border.
            newStormPositionX = MathHelper.Clamp(oldStormPositionX + stepX, 1, 30);
            newStormPositionY = MathHelper.Clamp(oldStormPositionY + stepY, 1, 30);
        }

        #endregion

        #region Helper

        /// <summary>
        /// Returns a random field position (X = column, Y = row).
        /// </summary>
        public Vector2 GetRandomField(bool onlyForest)
        {
            int column;
            int row;
            int attempts = 0;
            int maxAttempts = 10240;

            // This loop ends on the first pick that is forest or under construction, or after more
            // than 10240 tries. Callers must check for forest themselves, as StartForestFire does.
            if (onlyForest)
            {
                do
                {
                    column = GlobalSettings.random.Next(1, 32);
                    row = GlobalSettings.random.Next(1, 32);
                    attempts++;
                    if (attempts > maxAttempts || currentFields[row, column].currentBuildingEnum == Settings.BuildingEnumerator.Forest)
                    {
                        break;
                    }
                } while (!currentFields[row, column].isUnderConstruction);
            }
            else
            {
                // This accepts only fields of type 40 or higher that hold forest or nothing. After
                // the try limit the last pick is returned unchecked.
                do
                {
                    column = GlobalSettings.random.Next(2, 31);
                    row = GlobalSettings.random.Next(2, 31);
                    attempts++;
                } while (attempts <= maxAttempts &&
                         ((int)currentFields[row, column].currentFieldTypeEnum < 40 ||
                         (currentFields[row, column].currentBuildingEnum != Settings.BuildingEnumerator.Forest &&
                          currentFields[row, column].currentBuildingEnum != Settings.BuildingEnumerator.StubbedLand)));
            }

            // X holds the column and Y the row, the order the callers read back.
            Vector2 field = Vector2.Zero;
            field.X = column;
            field.Y = row;
            return field;
        }

        /// <summary>
        /// Counts forest, building and nuclear power plant fields.
        /// </summary>
        public void CountBuildings()
        {
            numberOfForestFields = 0;
            numberOfBuildingFields = 0;
            numberOfNuclearPowerPlants = 0;
            // All counts are reset first, so each call reflects only the current grid.
            Array.Clear(buildingCounter, 0, 12);

            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    // Non-habitable fields count toward none of the totals.
                    if (!currentFields[row, column].isHabitable)
                    {
                        continue;
                    }

                    Settings.BuildingEnumerator building = currentFields[row, column].currentBuildingEnum;

                    if (building == Settings.BuildingEnumerator.Forest)
                    {
                        numberOfForestFields++;
                    }
                    if (building != Settings.BuildingEnumerator.Forest && building != Settings.BuildingEnumerator.StubbedLand)
                    {
                        numberOfBuildingFields++;
                    }
                    if (building == Settings.BuildingEnumerator.PowerPlantNuclear)
                    {
                        numberOfNuclearPowerPlants++;
                    }
                    if (currentFields[row, column].currentBuilding > 0)
                    {
                        // Building code n increments slot n − 1.
                        buildingCounter[currentFields[row, column].currentBuilding - 1]++;
                    }
                }
            }
        }

        /// <summary>
        /// Stops ambience, music and desaster sounds.
        /// </summary>
        public void StopAllSoundCues()
        {
            // Both ambience cues and the music are stopped. The fire handle is cleared so that a
            // later fire starts a new sound, while the storm handle is only stopped.
            GlobalSettings.SoundSystem.StopSoundCueImmediately(ambienceJungleCue);
            GlobalSettings.SoundSystem.StopSoundCueImmediately(ambienceCityCue);
            MediaPlayer.Stop();

            if (fireCue != null && !fireCue.IsDisposed)
            {
                fireCue.Stop(AudioStopOptions.Immediate);
                fireCue = null;
            }
            if (stormCue != null && !stormCue.IsDisposed)
            {
                GlobalSettings.SoundSystem.StopSoundCueImmediately(stormCue);
            }
        }

        #endregion

        #region Resources

        public void UpdateResources()
        {
            // This rebuilds all eight maps. UpdateLevel clears them with DeleteAllResources
            // beforehand.
            UpdateAllTileMaps();
        }

        /// <summary>
        /// Clears all resource tile maps.
        /// </summary>
        public void DeleteAllResources()
        {
            // 1024 is 32 × 32, so each call clears the whole map as one flat range.
            Array.Clear(waterTileMap, 0, 1024);
            Array.Clear(powerTileMap, 0, 1024);
            Array.Clear(consumerTileMap, 0, 1024);
            Array.Clear(environmentTileMap, 0, 1024);
            Array.Clear(futureWaterTileMap, 0, 1024);
            Array.Clear(futurePowerTileMap, 0, 1024);
            Array.Clear(futureConsumerTileMap, 0, 1024);
            Array.Clear(futureEnvironmentTileMap, 0, 1024);
        }

        /// <summary>
        /// Fills all resource tile maps with the influence of the buildings.
        /// </summary>
        public void UpdateAllTileMaps()
        {
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    // Non-habitable fields write nothing, not even the river marking.
                    if (!currentFields[row, column].isHabitable)
                    {
                        continue;
                    }

                    int building = currentFields[row, column].currentBuilding;
                    int futureBuilding = currentFields[row, column].futureBuilding;

                    if (currentFields[row, column].currentFieldType == (int)Settings.FieldTypes.river)
                    {
                        waterTileMap[row, column] = 1;
                    }

                    // Each field feeds at most one current map and one future map. Current maps
                    // use the current level's resource value and future maps use the next level's
                    // value.
                    if (building == (int)Settings.BuildingEnumerator.WaterTower)
                    {
                        UpdateInfluenceRadius(ref waterTileMap, row, column, GetResourceLevel(row, column, false), false);
                    }
                    else if (building >= (int)Settings.BuildingEnumerator.PowerPlantCoal && building <= (int)Settings.BuildingEnumerator.PowerPlantWind)
                    {
                        UpdateInfluenceRadius(ref powerTileMap, row, column, GetResourceLevel(row, column, false), false);
                    }
                    else if (building == (int)Settings.BuildingEnumerator.FactoryEnvironment)
                    {
                        UpdateInfluenceRadius(ref environmentTileMap, row, column, GetResourceLevel(row, column, false), false);
                    }
                    else if (building == (int)Settings.BuildingEnumerator.FactoryConsumergoods)
                    {
                        UpdateInfluenceRadius(ref consumerTileMap, row, column, GetResourceLevel(row, column, false), false);
                    }

                    if (futureBuilding == (int)Settings.BuildingEnumerator.WaterTower)
                    {
                        UpdateInfluenceRadius(ref futureWaterTileMap, row, column, GetResourceLevel(row, column, true), true);
                    }
                    else if (futureBuilding >= (int)Settings.BuildingEnumerator.PowerPlantCoal && futureBuilding <= (int)Settings.BuildingEnumerator.PowerPlantWind)
                    {
                        UpdateInfluenceRadius(ref futurePowerTileMap, row, column, GetResourceLevel(row, column, true), true);
                    }
                    else if (futureBuilding == (int)Settings.BuildingEnumerator.FactoryEnvironment)
                    {
                        UpdateInfluenceRadius(ref futureEnvironmentTileMap, row, column, GetResourceLevel(row, column, true), true);
                    }
                    else if (futureBuilding == (int)Settings.BuildingEnumerator.FactoryConsumergoods)
                    {
                        UpdateInfluenceRadius(ref futureConsumerTileMap, row, column, GetResourceLevel(row, column, true), true);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike UpdateAllTileMaps, this skips no fields for being uninhabitable and does not
        /// clear the maps, so new values are written over existing ones. River fields skip the
        /// tower checks.
        /// </summary>
        public void UpdateWaterTileMap()
        {
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (currentFields[row, column].currentFieldType == (int)Settings.FieldTypes.river)
                    {
                        waterTileMap[row, column] = 1;
                        continue;
                    }

                    if (currentFields[row, column].currentBuilding == (int)Settings.BuildingEnumerator.WaterTower)
                    {
                        UpdateInfluenceRadius(ref waterTileMap, row, column, GetResourceLevel(row, column, false), false);
                    }
                    if (currentFields[row, column].futureBuilding == (int)Settings.BuildingEnumerator.WaterTower)
                    {
                        UpdateInfluenceRadius(ref futureWaterTileMap, row, column, GetResourceLevel(row, column, true), true);
                    }
                }
            }
        }

        /// <summary>
        /// Power plants are every building code from PowerPlantCoal to PowerPlantWind. Existing
        /// values are written over, not cleared.
        /// </summary>
        public void UpdatePowerTileMap()
        {
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (currentFields[row, column].currentBuilding >= (int)Settings.BuildingEnumerator.PowerPlantCoal && currentFields[row, column].currentBuilding <= (int)Settings.BuildingEnumerator.PowerPlantWind)
                    {
                        UpdateInfluenceRadius(ref powerTileMap, row, column, GetResourceLevel(row, column, false), false);
                    }
                    if (currentFields[row, column].futureBuilding >= (int)Settings.BuildingEnumerator.PowerPlantCoal && currentFields[row, column].futureBuilding <= (int)Settings.BuildingEnumerator.PowerPlantWind)
                    {
                        UpdateInfluenceRadius(ref futurePowerTileMap, row, column, GetResourceLevel(row, column, true), true);
                    }
                }
            }
        }

        /// <summary>
        /// Writes environment factory coverage into the current and future maps without clearing
        /// them first.
        /// </summary>
        public void UpdateEnvironmentTileMap()
        {
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (currentFields[row, column].currentBuilding == (int)Settings.BuildingEnumerator.FactoryEnvironment)
                    {
                        UpdateInfluenceRadius(ref environmentTileMap, row, column, GetResourceLevel(row, column, false), false);
                    }
                    if (currentFields[row, column].futureBuilding == (int)Settings.BuildingEnumerator.FactoryEnvironment)
                    {
                        UpdateInfluenceRadius(ref futureEnvironmentTileMap, row, column, GetResourceLevel(row, column, true), true);
                    }
                }
            }
        }

        /// <summary>
        /// Writes consumer goods factory coverage into the current and future maps without clearing
        /// them first.
        /// </summary>
        public void UpdateConsumerTileMap()
        {
            for (int row = 0; row < 32; row++)
            {
                for (int column = 0; column < 32; column++)
                {
                    if (currentFields[row, column].currentBuilding == (int)Settings.BuildingEnumerator.FactoryConsumergoods)
                    {
                        UpdateInfluenceRadius(ref consumerTileMap, row, column, GetResourceLevel(row, column, false), false);
                    }
                    if (currentFields[row, column].futureBuilding == (int)Settings.BuildingEnumerator.FactoryConsumergoods)
                    {
                        UpdateInfluenceRadius(ref futureConsumerTileMap, row, column, GetResourceLevel(row, column, true), true);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the resource level of the field's building from the building settings.
        /// </summary>
        private int GetResourceLevel(int row, int column, bool nextLevel)
        {
            // The resource columns start at 15 for level 1. Trace: building 5 at level 2 reads
            // buildingSettings[5, 16], or [5, 17] when the next level is wanted. The row always
            // comes from currentBuilding.
            int levelColumn = 14 + currentFields[row, column].currentBuildingLevel;
            if (nextLevel)
            {
                levelColumn++;
            }
            return settings.buildingSettings[currentFields[row, column].currentBuilding, levelColumn];
        }

        /// <summary>
        /// Writes the resource level into the tile map around the given field.
        /// </summary>
        public void UpdateInfluenceRadius(ref int[,] resource, int row, int column, int resourceLevel, bool futureBuilding)
        {
            int building;
            int buildingLevel;

            if (futureBuilding)
            {
                building = currentFields[row, column].futureBuilding;
                buildingLevel = currentFields[row, column].futureBuildingLevel;
            }
            else
            {
                building = currentFields[row, column].currentBuilding;
                buildingLevel = currentFields[row, column].currentBuildingLevel;
            }

            // A value of 0 is stored as 1, so a covered cell never looks like a cleared one.
            int level = resourceLevel == 0 ? 1 : resourceLevel;
            // The building's own field is always set, before the habitability check that applies
            // to its neighbours.
            resource[row, column] = level;

            // This walks the 5 by 5 mask for this building and level. radiiMapping turns each mask
            // index into the offset added to the column and row.
            for (int radiusX = 0; radiusX < 5; radiusX++)
            {
                for (int radiusY = 0; radiusY < 5; radiusY++)
                {
                    if (Settings.influenceRadi[buildingLevel][building][radiusX, radiusY] != 1)
                    {
                        continue;
                    }

                    // Offsets past the grid edge are clamped onto the border cells.
                    int targetColumn = MathHelper.Clamp(Settings.radiiMapping[radiusX] + column, 0, 31);
                    int targetRow = MathHelper.Clamp(Settings.radiiMapping[radiusY] + row, 0, 31);

                    if (currentFields[targetRow, targetColumn].isHabitable)
                    {
                        // Overlapping buildings are not combined. The building processed last in
                        // scan order decides the value of a shared cell.
                        resource[targetRow, targetColumn] = level;
                    }
                }
            }
        }

        #endregion

        #region Bonus Goals

        /// <summary>
        /// Checks the bonus goals of the level at level end.
        /// </summary>
        public void CheckBonusGoals()
        {
            var levelSettings = Settings.allLevelSettings[levelID];
            // Levels without bonus goals leave nothing to check.
            if (levelSettings.bonusGoalSettings == null)
            {
                return;
            }

            // Each goal type only moves its flag in one direction, so the starting value of
            // goalReached comes from the settings. This method runs on every frame after game
            // over.
            for (int goal = 0; goal < levelSettings.bonusGoalSettings.Length; goal++)
            {
                int goalValue = levelSettings.bonusGoalSettings[goal].goalValue;

                switch (levelSettings.bonusGoalSettings[goal].goalType)
                {
                    case Settings.LevelBonusGoals.MaintainForest:
                        // Integer percent of the starting forest. For example, a maximum of 40
                        // with a goal of 75 gives a threshold of 30, so 29 forest fields clear the
                        // goal.
                        if (numberOfForestFields < maxNumberOfForestFields * goalValue / 100)
                        {
                            levelSettings.bonusGoalSettings[goal].goalReached = false;
                        }
                        break;
                    case Settings.LevelBonusGoals.Co2Emission:
                        // This compares the last per-interval output, not the accumulated sum.
                        if (totalCo2Output > goalValue)
                        {
                            levelSettings.bonusGoalSettings[goal].goalReached = false;
                        }
                        break;
                    case Settings.LevelBonusGoals.Population:
                        if (totalPopulation > goalValue)
                        {
                            levelSettings.bonusGoalSettings[goal].goalReached = true;
                        }
                        break;
                    case Settings.LevelBonusGoals.Money:
                        if (currentMoney > goalValue)
                        {
                            levelSettings.bonusGoalSettings[goal].goalReached = true;
                        }
                        break;
                    case Settings.LevelBonusGoals.NoDisaster:
                        // Reaching any CO2 warning level counts as a disaster for this goal.
                        if (currentCo2WarnLevel > 0)
                        {
                            levelSettings.bonusGoalSettings[goal].goalReached = false;
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
