/*
 * Keeps a fixed-size high-score table for every level in flat parallel arrays. Level L's block of
 * HighScoresEntries slots starts at (L - 1) * HighScoresEntries and runs from best to worst score.
 * CreateEmptyHighScore fills every block with descending placeholder rows. IsInHighscore and
 * UpdateHighScore search the current level's block for the first slot the player's score beats,
 * and UpdateHighScore then shifts the lower rows down to insert the new one. GetHighestScore reads
 * the shared GlobalSettings.HighScoresData table and rebuilds it with placeholders if reading it
 * throws.
 */
using System;
using Megalopolis.Sound;

namespace Megalopolis
{
    [Serializable()]
    public struct HighScoreData
    {
        public float Version;

        public string[] PlayerName;
        public string[] GamerTag;
        public int[] Score;
        public int[] Level;
        public int Count;

        /// <summary>
        /// Allocates all four arrays with the same length, which must be at least HighScoresLevel *
        /// HighScoresEntries for the flat index maths in Highscore to stay in range.
        /// </summary>
        public HighScoreData(int count)
        {
            Version = 0;
            PlayerName = new string[count];
            GamerTag = new string[count];
            Score = new int[count];
            Level = new int[count];
            Count = count;
        }

    }

    class Highscore
    {

        public static void CreateEmptyHighScore(ref HighScoreData highScoreData)
        {
            // Supplies one placeholder name per slot, so a HighScoresEntries above ten would run
            // past this array; GetHighestScore skips rows carrying this "empty" name.
            string[] defaultNames = new string[]{"empty","empty"
                                                ,"empty","empty"
                                                ,"empty","empty"
                                                ,"empty","empty"
                                                ,"empty","empty"};


            for (int j = 0; j < GlobalSettings.HighScoresLevel; j++)
            {
                // Level 1 (j = 0) and any j above 10 keep this 1,000,000 default top score.
                int startPoint = 1000000;
                switch (j)
                {
                    case 1:
                        startPoint = 3000000;
                        break;
                    case 2:
                        startPoint = 4000000;
                        break;
                    case 3:
                        startPoint = 2500000;
                        break;
                    case 4:
                        startPoint = 4000000;
                        break;
                    case 5:
                        startPoint = 2500000;
                        break;
                    case 6:
                        startPoint = 4500000;
                        break;
                    case 7:
                        startPoint = 4000000;
                        break;
                    case 8:
                        startPoint = 2000000;
                        break;
                    case 9:
                        startPoint = 3500000;
                        break;
                    case 10:
                        startPoint = 12000000;
                        break;
                }

                for (int i = 0; i < GlobalSettings.HighScoresEntries; i++)
                {
                    highScoreData.PlayerName[i + j * GlobalSettings.HighScoresEntries] = defaultNames[i];
                    highScoreData.Level[i + j * GlobalSettings.HighScoresEntries] = j + 1;
                    // Scores fall in equal steps from startPoint: with 10 entries and 3,000,000
                    // they read 3,000,000, 2,700,000 down to 300,000. GamerTag is left as it was.
                    highScoreData.Score[i + j * GlobalSettings.HighScoresEntries] = startPoint - i * (startPoint / GlobalSettings.HighScoresEntries);
                }
            }
            highScoreData.Version = GlobalSettings.Version;
        }

        public static bool IsInHighscore(ref HighScoreData highScoreData, int currentHighScore)
        {
            bool newScore = false;

            int index = -1;
            // Compares GlobalSettings.PlayerScore against the current level's block with a strict
            // greater-than, so a score equal to a row's score does not qualify.
            for (int i = GlobalSettings.HighScoresEntries * (GlobalSettings.PlayerLevel - 1);
                i < GlobalSettings.HighScoresEntries * GlobalSettings.PlayerLevel; i++)
            {
                if (GlobalSettings.PlayerScore > highScoreData.Score[i])
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {
                newScore = true;
            }
            return newScore;
        }

        public static int UpdateHighScore(ref HighScoreData highScoreData)
        {
            // Update high scores.

            int index = -1;
            // Same search as IsInHighscore, so the two agree on whether a score enters the table.
            for (int i = GlobalSettings.HighScoresEntries * (GlobalSettings.PlayerLevel - 1);
                i < GlobalSettings.HighScoresEntries * GlobalSettings.PlayerLevel; i++)
            {
                if (GlobalSettings.PlayerScore > highScoreData.Score[i])
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {


                // Walks from the block's last slot back to just after index, copying each row one
                // place down; the old bottom row is overwritten and lost. Example: 10 entries,
                // level 2, index 13 moves rows 13..18 into 14..19.
                for (int i = GlobalSettings.HighScoresEntries * GlobalSettings.PlayerLevel - 1; i > index; i--)
                {
                    highScoreData.PlayerName[i] = highScoreData.PlayerName[i - 1];
                    highScoreData.GamerTag[i] = highScoreData.GamerTag[i - 1];
                    highScoreData.Score[i] = highScoreData.Score[i - 1];
                    highScoreData.Level[i] = highScoreData.Level[i-1];
                }

                highScoreData.PlayerName[index] = GlobalSettings.HighScorePlayerName;
                highScoreData.Score[index] = GlobalSettings.PlayerScore;
                highScoreData.Level[index] = GlobalSettings.PlayerLevel;
                highScoreData.GamerTag[index] = GlobalSettings.PlayerName;
            }
            // Returns the flat array index of the new row, or -1 when the score beat no row in its
            // level's block.
            return index;
        }

        /// <summary>
        /// Function is used to get the highest Score of all levels.
        /// </summary>
        /// <returns></returns>
        public static int GetHighestScore()
        {
            int highest = 0;
            try
            {
                // highest starts at 0, so a table holding only placeholder rows yields 0.
                for (int i = 0; i < GlobalSettings.HighScoresLevel * GlobalSettings.HighScoresEntries; i++)
                {
                    if (GlobalSettings.HighScoresData.PlayerName[i] != "empty")
                    {
                        if (GlobalSettings.HighScoresData.Score[i] > highest)
                        {
                            highest = GlobalSettings.HighScoresData.Score[i];
                        }
                    }
                }
            }

            catch (Exception)
            {
                // Any exception while reading, such as null or too-short arrays, resets the whole
                // shared table and requests a save. The method still returns the maximum it had
                // found before the throw.
                CreateEmptyHighScore(ref GlobalSettings.HighScoresData);
                GlobalSettings.SaveHighscoreRequested = true;
            }
         return highest;
        }
 
    }
}
