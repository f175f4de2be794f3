namespace Megalopolis
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    /// <summary>
    /// A class which contains all global needed game settings.
    /// </summary>
    static class GlobalSettings
    {
        #region Game Version
        /// <summary>
        /// Megalopolis game version.
        /// </summary>
        public static float Version = 3.5f;

        /// <summary>
        /// Megalopolis revision number.
        /// </summary>
        public static string RevisionVersion = string.Empty;
        #endregion

        #region Game Debug Settings
        /// <summary>
        /// Show frames per seconds on bottom right corner.
        /// </summary>
        public static bool ShowFPS = false;

        /// <summary>
        /// Debug modus shows model grid, depth bias and polygon counter.
        /// </summary>
        public static bool DebugModus = false;
        #endregion

        #region Game Globals
        #region GUI
        /// <summary>
        /// Neutral color for game citizens.
        /// </summary>
        public static Color GUIColorGreen = new Color(150, 255, 150);

        /// <summary>
        /// Red color for game citizens.
        /// </summary>
        public static Color GUIColorRed = new Color(255, 170, 170);

        /// <summary>
        /// Yellow color for citizens which are going to move out.
        /// </summary>
        public static Color GUIColorYellow = Color.Gold;

        /// <summary>
        /// GUI color of locked objets in the radial menu.
        /// </summary>
        public static Color GUIColorGray = Color.Gainsboro;

        /// <summary>
        /// GUI color of locked objets in the radial menu.
        /// </summary>
        public static Color GUISelectColorRed = Color.OrangeRed;
        #endregion

        #region Natural Desasters
        /// <summary>
        /// Used to warn citizens from a natural disaster.
        /// </summary>
        public static bool NaturalDesaster = false;

        /// <summary>
        /// Name of natural desaster which is going to happen.
        /// </summary>
        public static string NaturalDesasterName = "no natural desaster !";

        /// <summary>
        /// Define how long a natural desaster is shown.
        /// </summary>
        public const double NaturalDesasterTimeSpan = 4;
        #endregion

        #region Player Settings
        /// <summary>
        /// Gamer tag of signed in gamer.
        /// </summary>
        public static string PlayerName = "Player 1";

        /// <summary>
        /// Reached level of the player.
        /// </summary>
        public static int PlayerLevel = 1;

        /// <summary>
        /// Reached points of the player.
        /// </summary>
        public static int PlayerScore = 0;

        /// <summary>
        /// First signed in player.
        /// </summary>
        public static PlayerIndex PlayerIndex = PlayerIndex.One;

        /// <summary>
        /// Set once a player index has been picked; PlayerIndex above holds that choice.
        /// </summary>
        public static bool playerIndexChoosen;
        #endregion

        #region Pause Settings
        /// <summary>
        /// Used to check, if game is running or paused.
        /// </summary>
        public static bool gameIsPaused = false;
        #endregion

        #region Settings for HighscoreManger
        /// <summary>
        /// Contains the stored level names with there IDs.
        /// </summary>
        public static Dictionary<string, int> levelNames = new Dictionary<string, int>();

        /// <summary>
        /// Is set when the highscore system is going to save all highscore data.
        /// </summary>
        public static bool SaveHighscoreRequested = false;

        /// <summary>
        /// Is set when the highscore system is going to load all highscore data.
        /// </summary>
        public static bool LoadHighscoreRequested = false;
        #endregion

        #region Game Settings
        /// <summary>
        /// Is set when the settings manager is going to save all game settings.
        /// </summary>
        public static bool SaveSettingsRequested = false;

        /// <summary>
        /// Is set when the settings manager is going to load all game settings.
        /// </summary>
        public static bool LoadSettingsRequested = false;

        /// <summary>
        /// Is set when the game is going to load all needed data.
        /// </summary>
        public static bool LoadGameDataRequested = false;
        #endregion
        #endregion

        #region Highscore Settings
        /// <summary>
        /// File name to save and load the highscore file.
        /// </summary>
        public static string HighScoresFilename = "Highscore.xml";

        /// <summary>
        /// Number of highscore entries.
        /// </summary>
        public static int HighScoresEntries = 10;

        /// <summary>
        /// Defined numbers of playable levels in story modus.
        /// </summary>
        public static int HighScoresLevel = Settings.numberOfLevels;

        /// <summary>
        /// Name of current highscore player.
        /// </summary>
        public static string HighScorePlayerName = string.Empty;
        #endregion

        #region Building Control Settings
        /// <summary>
        /// Defines which cursor should be shown.
        /// </summary>
        public static bool ShowCursor = true;

        /// <summary>
        /// False is not enough level or citizens or money.
        /// </summary>
        public static bool CursorIsUseable = false;

        /// <summary>
        /// Has a more specified name than CursorIsUseable, so it can be combined.
        /// </summary>
        public static bool CursorHasNotEnoughMoney = false;

        /// <summary>
        /// Costs of a building.
        /// </summary>
        public static int CursorBuildCosts;

        /// <summary>
        /// Shows the costs of a building.
        /// </summary>
        public static string CursorBuildCostsString = "";

        /// <summary>
        /// Number which shows the building ID.
        /// </summary>
        public static int CursorBuilding = 12;

        /// <summary>
        /// Enum of currently selected building.
        /// </summary>
        public static Settings.BuildingEnumerator CursorBuildingEnum = Settings.BuildingEnumerator.Slums;

        /// <summary>
        /// Number of citizens that need the cursing building.
        /// </summary>
        public static int CursorLevel = 0;

        /// <summary>
        /// Greenhouse emitions of currently selected building.
        /// </summary>
        public static int CursorCo2 = 0;

        /// <summary>
        /// List of all needed population levels.
        /// </summary>
        public static string CursorPopulation = string.Empty;

        /// <summary>
        /// False is not enough level or citizens or money.
        /// </summary>
        public static bool isCursorBuildingAvailable = false;

        /// <summary>
        /// Current cell x position of building cursor.
        /// </summary>
        public static int CursorPositionCellX = 0;

        /// <summary>
        /// Current cell y position of building cursor.
        /// </summary>
        public static int CursorPositionCellY = 0;

        /// <summary>
        /// Current ground height of current cell position.
        /// </summary>
        public static float CursorPositionHeight = 0;

        /// <summary>
        /// Current point position of building cursor.
        /// </summary>
        public static Vector2 CursorPositionPoint = Vector2.Zero;
        #endregion

        #region Tutorial Settings
        /// <summary>
        /// Used to fade out the text box in tutorial.
        /// </summary>
        public static bool hideTextBox = false;

        /// <summary>
        /// Timer for fading out the text box.
        /// </summary>
        public static bool fadeOutTextBox = true;

        /// <summary>
        /// Enumeration of all tutorial steps2.
        /// </summary>
        public static TutorialDisplay.TutorialText tutorialText = TutorialDisplay.TutorialText.Text01;

        /// <summary>
        /// Used to fade out the tutorial box.
        /// </summary>
        public static bool fadeOutTutorial = true;

        /// <summary>
        /// Contains the elapsed time of the robot.
        /// </summary>
        public static TimeSpan robotWholeElapsedTime = TimeSpan.Zero;
        #endregion

        #region Settings of residential area states in status box
        /// <summary>
        /// Area is in red state.
        /// </summary>
        public static bool IsAreaRed = false;

        /// <summary>
        /// Area is in blue state.
        /// </summary>
        public static bool IsAreaBlue = false;

        /// <summary>
        /// Area is in yellow state.
        /// </summary>
        public static bool IsAreaYellow = false;

        /// <summary>
        /// Area is in green state.
        /// </summary>
        public static bool IsAreaGreen = false;
        #endregion
        #region Radial Menu Settings
        #region Settings for radial menu
        /// <summary>
        /// Stores selected building ID.
        /// </summary>
        public static int InputPlacingID = 12;

        /// <summary>
        /// True = show radial menu.
        /// </summary>
        public static bool showRadialMenu = false;
        #endregion
        #endregion

        #region General stuff
        /// <summary>
        /// Set the current game, which is running.
        /// </summary>
        public static Game currentGame;

        /// <summary>
        /// Contains the players gamer picture.
        /// </summary>
        public static Texture2D gamerPicture;

        /// <summary>
        /// Contains the GUID of the current game.
        /// </summary>
        public static string GUID;

        /// <summary>
        /// Used to play welcome text initially.
        /// </summary>
        public static bool playInitialWelcome = true;

        /// <summary>
        /// One shared generator, so values drawn in the same tick do not repeat the way new
        /// instances seeded from the clock would.
        /// </summary>
        public static Random random = new Random();
        #endregion

        #region Screenshot settings
        /// <summary>
        /// Used to disable some features in main menu.
        /// </summary>
        public static bool screenShotVersion = false;
        #endregion

        #region Misc
        /// <summary>
        /// Returns the current cells x position under the cursor.
        /// </summary>
        public static int CurrentTilePositionX = 0;

        /// <summary>
        /// Returns the current cells y position under the cursor.
        /// </summary>
        public static int CurrentTilePositionY = 0;

        /// <summary>
        /// Defines which emty field should the city advisor highlight.
        /// </summary>
        public static bool ShowArrow = false;

        /// <summary>
        /// Enumeration with color information.
        /// </summary>
        public static ArrowColor ArrowColor = ArrowColor.Green;

        /// <summary>
        /// X position where the city advisor sould highlight a field.
        /// </summary>
        public static int ArrowPositionX = 0;

        /// <summary>
        /// Y position where the city advisor sould highlight a field.
        /// </summary>
        public static int ArrowPositionY = 0;
        #endregion

        #region Option Settings
        /// <summary>
        /// Indicates, if the tooltip system is shown or not.
        /// </summary>
        public static bool toolTipSystemEnabled = true;

        /// <summary>
        /// Default music value.
        /// </summary>
        public static int defaultMusicVolume = 3;

        /// <summary>
        /// Default sound value.
        /// </summary>
        public static int defaultSoundVolume = 3;
        #endregion

        #region Game Modus Settings
        /// <summary>
        /// Specifies if the level are available in the trial mode.
        /// </summary>
        public static bool[] levelAvailableInTrialMode = new bool[] { true, false, true, false, false, true, false, false, false, false, false, false };

        /// <summary>
        /// Defines how many in-game level minutes are possible in trial mode.
        /// </summary>
        public static int[] levelTrialModeTimes = new int[] { 4, 0, 3, 0, 0, 3, 0, 0, 0, 0, 0, 10 };
        #endregion

        #region Title Settings
        /// <summary>
        /// Title of main menu.
        /// </summary>
        public static string titleMainMenu = "";

        /// <summary>
        /// Title of select game modus menu.
        /// </summary>
        public static string titleSelectGameMode = "Select Game Mode";

        /// <summary>
        /// Title of pause menu.
        /// </summary>
        public static string titlePauseMenu = "Have a short break...";

        /// <summary>
        /// Title of level selection menu.
        /// </summary>
        public static string titleSelectLevelMenu = "Select a level";

        /// <summary>
        /// Title of settings menu.
        /// </summary>
        public static string titleSettingsMenu = "Settings";

        /// <summary>
        /// Title of help and option menu.
        /// </summary>
        public static string titleHelpAndOptions = "Help & Options";
        #endregion

        #region Global objects
        /// <summary>
        /// Global camera object.
        /// </summary>
        public static Camera camera;

        /// <summary>
        /// Global level object.
        /// </summary>
        public static Level currentLevel;

        /// <summary>
        /// Global sound object.
        /// </summary>
        public static SoundSystem SoundSystem;

        /// <summary>
        /// Global menu cues are saved in this variable.
        /// </summary>
        public static Cue MenuCue;

        /// <summary>
        /// Global ingame music object.
        /// </summary>
        public static Song ingameMusic;

        /// <summary>
        /// Global tooltip system object.
        /// </summary>
        public static ToolTipSystem toolTipSystem;

        /// <summary>
        /// Global shadow object.
        /// </summary>
        public static Shadow Shadow;

        /// <summary>
        /// Global model manager object.
        /// </summary>
        public static ModelManager ModelManager;

        /// <summary>
        /// Global texture manager object.
        /// </summary>
        public static TextureManager TextureManager;

        /// <summary>
        /// Global graphics device object.
        /// </summary>
        public static GraphicsDevice GraphicsDevice;

        /// <summary>
        /// Global graphics device manager object.
        /// </summary>
        public static GraphicsDeviceManager GraphicsDeviceManager;

        /// <summary>
        /// Global font to show pause, controler and level.
        /// </summary>
        public static SpriteFont fontController;

        /// <summary>
        /// Global small font.
        /// </summary>
        public static SpriteFont fontSmall;

        /// <summary>
        /// Global font medium font.
        /// </summary>
        public static SpriteFont fontMedium;

        /// <summary>
        /// Global large font.
        /// </summary>
        public static SpriteFont fontLarge;

        /// <summary>
        /// Global font between medium and large size.
        /// </summary>
        public static SpriteFont fontMediumLarge;

        /// <summary>
        /// Global player settings object for storing all  player relevant setting.
        /// </summary>
        public static PlayerSettings playerSettings;

        /// <summary>
        /// Global xboxmanger object.
        /// </summary>
        public static XboxManger xboxManger;

        /// <summary>
        /// Global debug console object.
        /// </summary>
        public static DebugConsole debugConsole;

        /// <summary>
        /// Global size of highscore texture.
        /// </summary>
        public static ResolveTexture2D HighscoreResolveTexture;

        /// <summary>
        /// Global texture which is used for the main menu background.
        /// </summary>
        public static Texture2D[] TextureBackground;
        
        /// <summary>
        /// Global texture which contains the Megalopolis logo without special chars.
        /// </summary>
        public static Texture2D TextureLogo;

        /// <summary>
        /// Global texture which contains the Megalopolis logo only special chars.
        /// </summary>
        public static Texture2D TextureLogoChars;
        #endregion

        #region Video Settings
        /// <summary>
        /// Horizontal size of device.
        /// </summary>
        public static int PreferredBackBufferWidth;

        /// <summary>
        /// Vertical size of device.
        /// </summary>
        public static int PreferredBackBufferHeight;

        /// <summary>
        /// Horizontal scale factor between 1280x720 and current device size.
        /// </summary>
        public static float PreferredBackBufferScaleWidth;

        /// <summary>
        /// Vertical scale factor between 1280x720 and current device size.
        /// </summary>
        public static float PreferredBackBufferScaleHeight;

        /// <summary>
        /// Global paper size is 1280x720.
        /// </summary>
        public const int PaperSizeWidth = 1280;

        /// <summary>
        /// Global paper size is 1280x720.
        /// </summary>
        public const int PaperSizeHeight = 720;

        /// <summary>
        /// Top highscores of the levels.
        /// </summary>
        public const int HighScoreTopLevel1 = 3000000;

        /// <summary>
        /// Top highscore of level 2; the constants follow level order 1 to 10.
        /// </summary>
        public const int HighScoreTopLevel2 = 4000000;

        public const int HighScoreTopLevel3 = 2500000;

        public const int HighScoreTopLevel4 = 4000000;

        public const int HighScoreTopLevel5 = 2500000;

        public const int HighScoreTopLevel6 = 4500000;

        public const int HighScoreTopLevel7 = 4000000;

        public const int HighScoreTopLevel8 = 2000000;

        public const int HighScoreTopLevel9 = 3500000;

        /// <summary>
        /// Level 10 has a far higher top score than the others, 12 million against at most 4.5
        /// million.
        /// </summary>
        public const int HighScoreTopLevel10 = 12000000;


        /// <summary>
        /// Field with textures.
        /// </summary>
        public const int SpriteTileSizeX = 128;

        /// <summary>
        /// Field with textures.
        /// </summary>
        public const int SpriteTileSizeY = 128;

        /// <summary>
        /// 32x32 pixel for one grid cell.
        /// </summary>
        public const int CellSizeX = 32;

        /// <summary>
        /// 32x32 pixel for one grid cell.
        /// </summary>
        public const int CellSizeY = 32;

        /// <summary>
        /// GUI with 64 pixel on bottom of device screen.
        /// </summary>
        public const int guiSizeY = 64;
        #endregion

        #region High scores settings
        /// <summary>
        /// True while a level runs in free mode rather than story mode.
        /// </summary>
        public static bool isFreeMode = false;
        /// <summary>
        /// Loaded highscore tables for all levels.
        /// </summary>
        public static HighScoreData HighScoresData;
        #endregion

        #region Settings for level
        /// <summary>
        /// Index of the level being played, counted from zero like Settings.allLevelSettings.
        /// </summary>
        public static int CurrentLevelID = 0;
        /// <summary>
        /// Set when the level intro should play before the level starts.
        /// </summary>
        public static bool playIntro = false;
        #endregion

        /// <summary>
        /// Initialize global settings.
        /// </summary>
        /// <param name="graphicsDeviceManager"></param>
        public static void Initialize(GraphicsDeviceManager graphicsDeviceManager)
        {
            // Must run after the device manager holds its final back buffer size, since both scale
            // factors are derived from it once here.
            GlobalSettings.PreferredBackBufferWidth = graphicsDeviceManager.PreferredBackBufferWidth;
            GlobalSettings.PreferredBackBufferHeight = graphicsDeviceManager.PreferredBackBufferHeight;
            // Scale against the 1280x720 paper size, e.g. a 1920 wide buffer gives 1920 / 1280 =
            // 1.5; the float cast keeps 1.5 from being cut to 1.
            GlobalSettings.PreferredBackBufferScaleWidth = (float)GlobalSettings.PreferredBackBufferWidth / GlobalSettings.PaperSizeWidth;
            GlobalSettings.PreferredBackBufferScaleHeight = (float)GlobalSettings.PreferredBackBufferHeight / GlobalSettings.PaperSizeHeight;

            // Replaces any existing player settings with fresh defaults, so call this before
            // settings are loaded.
            GlobalSettings.playerSettings = new PlayerSettings();
            GlobalSettings.playerSettings.playerGamma = 0.1f;
        }

        /// <summary>
        /// Get the Gamertag of the first signed in user.
        /// </summary>
        public static void SetGamerProfileInformation(PlayerIndex index)
        {
            // Gamer.SignedInGamers has no entry for an index that is not signed in, so it is only
            // read inside this check.
            if (XboxManger.IsPlayerIndexSignedIn(index))
            {
                PlayerName = XboxManger.GetGamerTag(index);
                GlobalSettings.gamerPicture = XboxManger.GetGamerPicture(index);
                Gamer.SignedInGamers[index].Presence.PresenceMode =  GamerPresenceMode.ReachingHigherScore;
                // Presence shows the highest score, so playerSettings must exist before this runs.
                Gamer.SignedInGamers[index].Presence.PresenceValue = GlobalSettings.playerSettings.playerHighestScore;
            }
        }

        /// <summary>
        /// Refreshes the presence score after playerHighestScore changes, without touching name or
        /// picture.
        /// </summary>
        public static void UpdateRichPresence(PlayerIndex playerIndex)
        {
            if (XboxManger.IsPlayerIndexSignedIn(playerIndex))
            {
                Gamer.SignedInGamers[playerIndex].Presence.PresenceMode =  GamerPresenceMode.ReachingHigherScore;
                Gamer.SignedInGamers[playerIndex].Presence.PresenceValue = GlobalSettings.playerSettings.playerHighestScore;
            }
        }

        /// <summary>
        /// Setup available levels after purchasing a package.
        /// </summary>
        public static void SetupAvailableLevelsAfterPurchase()
        {
            // After purchase, free mode levels 2 and 5 are locked again and story level 1 opened;
            // CheckLevelSetup reopens them only through the story unlock.
            playerSettings.playerFreeModeLevelUnlocked[2] = false;
            playerSettings.playerFreeModeLevelUnlocked[5] = false;
            playerSettings.playerStoryModeLevelUnlocked[1] = true;
            // Only requests the save; the settings manager writes it later.
            GlobalSettings.SaveSettingsRequested = true;
        }

        /// <summary>
        /// Checks if player income data are correct.
        /// </summary>
        public static void CheckLevelSetup()
        {
            // Only a full version is corrected; trial mode keeps its own level limits.
            if (!Guide.IsTrialMode)
            {
                if (!playerSettings.playerStoryModeLevelUnlocked[1])
                {
                    playerSettings.playerStoryModeLevelUnlocked[1] = true;
                }
                // A free mode level stays open only if the same story mode level is unlocked.
                if (playerSettings.playerFreeModeLevelUnlocked[2]
                    && !playerSettings.playerStoryModeLevelUnlocked[2])
                {
                    playerSettings.playerFreeModeLevelUnlocked[2] = false;
                }
                if (playerSettings.playerFreeModeLevelUnlocked[5]
                    && !playerSettings.playerStoryModeLevelUnlocked[5])
                {
                    playerSettings.playerFreeModeLevelUnlocked[5] = false;
                }
                // The save is requested on every full version call, even when nothing changed.
                GlobalSettings.SaveSettingsRequested = true;
            }
        }

        /// <summary>
        /// Loads all nessesary data.
        /// </summary>
        public static void LoadGameData()
        {
            // Cleared first so the load is not requested again on the next frame.
            GlobalSettings.LoadGameDataRequested = false;

            #region Initialize levels
            for (int i = 0; i < Settings.numberOfLevels; i++)
            {
                // build level data path name
                string levelName = "";
                // Names have two digits, e.g. level 3 gives "Level_03" and level 12 gives
                // "Level_12".
                if (i < 10) levelName = "Level_0" + i;
                else levelName = "Level_" + i;

                // restore all level data
                XboxManger.LoadSettingsFromGame(ref Settings.allLevelSettings[i], "\\Content\\Level\\", levelName + ".xml");
                // Convert runs on each level right after its XML is read.
                Settings.allLevelSettings[i].Convert();
            }
            #endregion

            #region Initialize ToolTipSystem
            GlobalSettings.toolTipSystem = new ToolTipSystem();
            // restore all tooltip data
            XboxManger.LoadSettingsFromGame<ToolTipSystem>(ref GlobalSettings.toolTipSystem, "\\Content\\", "ToolTips.xml");
            // Tooltips are trimmed once after loading, before anyone reads them.
            GlobalSettings.toolTipSystem.TrimToolTips();
            #endregion
        }
    }
}
