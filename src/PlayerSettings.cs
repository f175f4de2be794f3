/*
 * Holds one player's preferences, per-level scores, unlock flags and free mode build limits as
 * public fields that XmlSerializer can write and read back. CreateNewPlayerSettings fills every
 * saved field with defaults for a fresh profile. GetHighestPlayerScore derives the best score and
 * its display string, which are not saved.
 */
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

namespace Megalopolis
{
    public class PlayerSettings
    {
        public int playerSFXVolume;
        public int playerMusicVolume;
        public float playerGamma;
        public float playerGuiTransparency;
        public float playerleftThumbstickSensitivity;
        public bool playerToolTipSystemEnabled;

        public int[] playerScoresStoryMode;
        public bool[] playerStoryModeLevelUnlocked;

        public int[] playerScoresFreeMode;
        public bool[] playerFreeModeLevelUnlocked;

        public int[] playerFreeModeBuildLimitations;

        /// <summary>
        /// Derived values left out of the XML; they hold meaningful data only after
        /// GetHighestPlayerScore has run.
        /// </summary>
        [XmlIgnore]
        public int playerHighestScore;
        [XmlIgnore]
        public string playerHighestScoreString = "0";
        
        /// <summary>
        /// Takes the largest of Highscore.GetHighestScore() and every story and free mode score.
        /// Both score arrays must be non-null, so the settings must be created or loaded first.
        /// </summary>
        public void GetHighestPlayerScore()
        {
            int highestScore = Highscore.GetHighestScore();
            
            for (int i = 0; i < playerScoresStoryMode.Length; i++)
            {
                if (playerScoresStoryMode[i] > highestScore)
                {
                    highestScore = playerScoresStoryMode[i];
                }
            }

            for (int i = 0; i < playerScoresFreeMode.Length; i++)
            {
                if (playerScoresFreeMode[i] > highestScore)
                {
                    highestScore = playerScoresFreeMode[i];
                }
            }

            playerHighestScore = highestScore;
            // The "0,0" format adds group separators, so 12345 becomes "12,345" under an English
            // culture. A best score of zero or below shows as "0".
            playerHighestScoreString = playerHighestScore > 0 ? string.Format("{0:0,0}", playerHighestScore) : "0";
        }

        public void CreateNewPlayerSettings()
        {
            playerSFXVolume = GlobalSettings.defaultSoundVolume;
            playerMusicVolume = GlobalSettings.defaultMusicVolume;
            playerToolTipSystemEnabled = true;
            playerGamma = 0.1f;
            playerGuiTransparency = 0.1f;
            playerleftThumbstickSensitivity = 0.2f;

            playerStoryModeLevelUnlocked = new bool[Settings.numberOfLevels];
            playerFreeModeLevelUnlocked = new bool[Settings.numberOfLevels];

            // In trial mode, the free mode flags take the trial availability array itself rather
            // than a copy, and story mode stays fully locked.
            if (Guide.IsTrialMode == true)
            {
                playerFreeModeLevelUnlocked = GlobalSettings.levelAvailableInTrialMode;
            }
            else
            {
                playerStoryModeLevelUnlocked = new bool[Settings.numberOfLevels];
                // A full game starts with the first two story levels open, so
                // Settings.numberOfLevels must be at least 2.
                playerStoryModeLevelUnlocked[0] = true;
                playerStoryModeLevelUnlocked[1] = true;
                playerFreeModeLevelUnlocked = new bool[Settings.numberOfLevels];
            }

            playerScoresStoryMode = new int[Settings.numberOfLevels];
            playerScoresFreeMode = new int[Settings.numberOfLevels];
            playerFreeModeBuildLimitations = new int[12];

            // Free Mode Sim settings defaults
            playerFreeModeBuildLimitations[0] = 1;
            playerFreeModeBuildLimitations[1] = 1;
            playerFreeModeBuildLimitations[2] = 0;
            playerFreeModeBuildLimitations[3] = 0;
            playerFreeModeBuildLimitations[4] = 0;
            playerFreeModeBuildLimitations[5] = 0;
            playerFreeModeBuildLimitations[6] = 0;
            playerFreeModeBuildLimitations[7] = 1;
            playerFreeModeBuildLimitations[8] = 1;
            playerFreeModeBuildLimitations[9] = 3;
            playerFreeModeBuildLimitations[10] = 0;
            playerFreeModeBuildLimitations[11] = 0;
        }
    }
}
