using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Megalopolis
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Megalopolis : Game
    {
        /////////////////////////////////////////////
        /// VARIABLES
        /////////////////////////////////////////////

        // Graphics variables
        GraphicsDeviceManager graphicsDeviceManager;

        // Screen manager
        private ScreenManager screenManager;


        /////////////////////////////////////////////
        /// METHODS
        /////////////////////////////////////////////        

        /// <summary>
        /// Constructor called when (this) object Megalopolis contians the class Megalopolis.
        /// </summary>
        public Megalopolis()
        {
            // Initlize the graphics manager.
            graphicsDeviceManager = new GraphicsDeviceManager(this);
            // Content.Load paths are resolved relative to this folder.
            Content.RootDirectory = "Content";

            // XBox specific: Required to use the guide UI.
            Components.Add(new GamerServicesComponent(this));

            // Set the settings for the graphics manager.
            GlobalSettings.GraphicsDeviceManager = graphicsDeviceManager;
            GlobalSettings.GraphicsDevice = graphicsDeviceManager.GraphicsDevice;

            // Multisampling and its callback must be set up before ApplyChanges so the device is
            // created with them.
            if (ModelSettings.withAntiAliasing)
            {
                // Set the antialiasing before the initlized happened.
                graphicsDeviceManager.PreferMultiSampling = true;
                // Initlize a callback to set the graphics settings for the anti aliasing   
                graphicsDeviceManager.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(preparingGraphicsDeviceSettings);
            }

            // Use a smaller back buffer with anti aliasing, otherwise the HD resolution.
            if (ModelSettings.withAntiAliasing)
            {
                // 1024x576 keeps the same 16:9 ratio as 1280x720 and leaves a smaller buffer for
                // four-sample antialiasing.
                graphicsDeviceManager.PreferredBackBufferWidth = 1024;
                graphicsDeviceManager.PreferredBackBufferHeight = 576;
            }
            else
            {
                graphicsDeviceManager.PreferredBackBufferWidth = 1280;
                graphicsDeviceManager.PreferredBackBufferHeight = 720;
            }

            // Apply the changes.            
            graphicsDeviceManager.ApplyChanges();

            IsMouseVisible = false;

            // Initilize the global Settings
            GlobalSettings.Initialize(graphicsDeviceManager);
        }

        /// <summary>
        /// Callback function to set the settings for the graphics device. In this case, to set the anti aliasing settings.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">additional arguments.</param>
        void preparingGraphicsDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            // Set the Multisamlpe Settings. Quality 0 is the lowest level, which every device that
            // supports the sample type has.
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleQuality = 0;
            // Four samples per pixel. Runs only when antialiasing was enabled in the constructor.
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleType = MultiSampleType.FourSamples;
        }

        /// <summary> 
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Initilize the screen manager and set the screen manager to the first drawn screen.
            screenManager = new ScreenManager(this);
            // Components with a lower DrawOrder draw first, so the screens end up drawn over them.
            screenManager.DrawOrder = 100;
            Components.Add(screenManager);
                                    
            // Set the loading matchbackground screen.
            MainMenuLoadingScreen.Load(screenManager, true, null, new PressStartScreen());

            // Initilize the XboxManger to serialize data for xbla and undo serialize data for windows 7.
            GlobalSettings.xboxManger = new XboxManger(this, "Megalopolis");
            // Must be registered here so its storage selection runs before the Update checks on
            // IsStorageDeviceReady.
            Components.Add(GlobalSettings.xboxManger);

            // Initilaize the empty highscore for the game session
            GlobalSettings.HighScoresData = new HighScoreData(GlobalSettings.HighScoresEntries * GlobalSettings.HighScoresLevel);

            // Initilize the shadow component for the game.
            GlobalSettings.Shadow = new Shadow(this, graphicsDeviceManager.GraphicsDevice);
            // The shadow component is both stored globally and registered, so it updates and draws
            // with the game.
            Components.Add(GlobalSettings.Shadow);

            // Initilize a resolve texture, this is used to generate screenshots for the highscore backgrounds.
            // Its initilize with the the resolution of the game with it's back buffer format
            GlobalSettings.HighscoreResolveTexture = new ResolveTexture2D(graphicsDeviceManager.GraphicsDevice, graphicsDeviceManager.PreferredBackBufferWidth, graphicsDeviceManager.PreferredBackBufferHeight, 1, SurfaceFormat.Color);

            // game variable is temp. storage for use in contructor of MainMenuLoadingScreen, because the game itself is not avaible yet.
            GlobalSettings.currentGame = this;

            // Signing events of the gamer.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

            base.Initialize();
        }
        
        /// <summary>
        /// This is the callback function for the event that a gamer is going to sign off.
        /// With this function a game can easily made for 1 or 2 guests players.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">additional arguments.</param>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Only a sign-out of the current player resets the game. Other gamers signing out are
            // ignored.
            if (GlobalSettings.PlayerIndex == e.Gamer.PlayerIndex)
            {
                // Reset the intro and the chosen player after sign off.
                GlobalSettings.playIntro = false;
                GlobalSettings.playerIndexChoosen = false;

                // Start selecting the storage device again for the next guest player.
                GlobalSettings.xboxManger.BeginShowStorageDeviceSelector = true;

                // Show loading screen after state set.
                GameplayLoadingScreen.Load(screenManager, false, null, new MainMenuBackgroundScreen(), new MainMenuScreen(), new PressStartScreen());
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The screen is cleared before the components draw, so they draw over a black
            // background.
            graphicsDeviceManager.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }

        /// <summary>
        /// This is called when the game should update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Make sure, a sound system is provided.
            if (GlobalSettings.SoundSystem != null)
            {
                // Update all the sounds played by the game.
                GlobalSettings.SoundSystem.Update();
            }

            // Wait for the storage device to be ready for I/O
            if (GlobalSettings.LoadHighscoreRequested && XboxManger.IsStorageDeviceReady() == true)
            {
                LoadHighScore();
            }

            // Wait for the container device to be ready for I/O
            if (GlobalSettings.LoadSettingsRequested && XboxManger.IsStorageDeviceReady() == true)
            {
                LoadPlayerSettings();
            }

            // Save the Highscore, at the moment when the highscore screen is shown.
            if (GlobalSettings.playerIndexChoosen && GlobalSettings.SaveHighscoreRequested && Guide.IsTrialMode == false)
            {
                XboxManger.SaveDataToDevice<HighScoreData>(ref GlobalSettings.HighScoresData, GlobalSettings.HighScoresFilename);
                GlobalSettings.SaveHighscoreRequested = false;
            }
                       
            // Save the Settings, when a the setting menu is exit or the game itself exits without saving.
            // Save setting request can be raised when player logs in and no settings are saved.
            if (GlobalSettings.playerIndexChoosen && GlobalSettings.SaveSettingsRequested && Guide.IsTrialMode == false)
            {
                XboxManger.SaveDataToDevice<PlayerSettings>(ref GlobalSettings.playerSettings, "PlayerSettings.xml");
                GlobalSettings.SaveSettingsRequested = false;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Load HighScore, when the storage device is ready. 
        /// Wait frame have to be done, because the storage device need one update to be displayed correctly.
        /// </summary>
        public static void LoadHighScore()
        {
            // The flag is cleared first, so a failed load is not retried every frame.
            GlobalSettings.LoadHighscoreRequested = false;

            // Load the highscore, when the file is not found, then "remove" the last player, because it's invalid after corrupted file.
            bool exist = XboxManger.LoadDataFromProfile<HighScoreData>(ref GlobalSettings.HighScoresData, GlobalSettings.HighScoresFilename);

            // Error while loading highscore, because file highscore.sav not found.
            if (exist == false)
            {
                // Create the empty highscore.
                Highscore.CreateEmptyHighScore(ref GlobalSettings.HighScoresData);
                GlobalSettings.SaveHighscoreRequested = true;

            }

            // Loading higscore, but highscore.sav was made by an older version - remove all settings.
            if (GlobalSettings.HighScoresData.Version != GlobalSettings.Version)
            {
                Highscore.CreateEmptyHighScore(ref GlobalSettings.HighScoresData);
                GlobalSettings.SaveHighscoreRequested = true;
            }
        }

        /// <summary>
        /// Load Settings, when the container (or the profile) can be hold open. 
        /// Wait frame have to be done, because the storage device need one update to be displayed correctly.
        /// </summary>
        public static void LoadPlayerSettings()
        {
            // The flag is cleared first, so this runs once per request.
            GlobalSettings.LoadSettingsRequested = false;

            // Load Settings, when file not found, request to save them
            bool exist = XboxManger.LoadDataFromProfile<PlayerSettings>(ref GlobalSettings.playerSettings, "PlayerSettings.xml");

            // Error for loading, because user dont save settings yet, then create new settings, otherwise call check functions.
            if (exist == false)
            {
                GlobalSettings.playerSettings = new PlayerSettings();
                GlobalSettings.playerSettings.CreateNewPlayerSettings();
                GlobalSettings.SaveSettingsRequested = true;
            }
            else
            {
                GlobalSettings.CheckLevelSetup();
            }

            // Update the volume for the game sounds
            SoundSystem.SetDefaultVolume(GlobalSettings.playerSettings.playerSFXVolume);

            // Update volume for music
            SoundSystem.SetMusicVolume(GlobalSettings.playerSettings.playerMusicVolume);  

            // Set the highscore.
            GlobalSettings.playerSettings.GetHighestPlayerScore();

            // Update the richpresence text after loading the settings.
            GlobalSettings.UpdateRichPresence(GlobalSettings.PlayerIndex);

            // Play the intro for the game, because gamer just logged in.
            GlobalSettings.playIntro = true;
        }
    }
}
