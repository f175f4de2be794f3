/*
 * Holds one level's data as it is deserialized, and Convert then turns the raw text and vector
 * fields into forms the game uses. Tile and building rows of comma-separated numbers become 32x32
 * integer grids, bonus-goal vectors become BonusGoal entries, and the briefing and bonus-goal
 * texts are stripped of tabs. Bonus-goal lines are wrapped by Trim and joined into the pause-menu
 * text. Convert clears tileMap, buildingMap, bonusGoals and bonusGoalBriefing once it has used
 * them, so after Convert the parsed fields are the ones to read.
 */
namespace Megalopolis
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;

    public class LevelSettings
    {

        // Level identification and name
        public int levelID = 0;
        /// <summary>
        /// Convert registers this name with levelID in GlobalSettings.levelNames.
        /// </summary>
        public string levelName;  

        // Start of life
        public Vector2[] startOfLife;

        // Play conditions
        public int timeLimit;
        public int startCredit;

        // Play restrictions
        public int[] buildLimitations;

        // Tips and Mission Statement
        public string[] briefing;
        public Vector2[] briefingRobots;
        public string[] bonusGoalBriefing = null;


        /// <summary>
        /// Not read from data; Convert builds this text from the level name and the bonus-goal
        /// lines.
        /// </summary>
        [XmlIgnore]
        public string pauseMenuBriefingText;


        // Objects
        [ContentSerializerAttribute(Optional = true)]
        public int treeType = 0;
        

        // Map information
        public int heightMapNumber;
        public int overlayMapNumber;
        public int[] landscapeTextureNumbers;

        /// <summary>
        /// Level tilemap, containing the current ground type
        /// </summary>
        [XmlIgnore]
        public int[,] levelTileMap;

        /// <summary>
        /// Used to read values from tilemap
        /// </summary>
        public string[] tileMap;
        
        /// <summary>
        /// Holds buildings placed in a map
        /// </summary>
        [XmlIgnore]
        public int[,] buildingTileMap;


        /// <summary>
        /// Raw building rows, read the same way as tileMap and parsed into buildingTileMap.
        /// </summary>
        public string[] buildingMap;

        /// <summary>
        /// Each entry packs a goal: X is the goal-type code, Y the goal value and Z the bonus
        /// points; Convert does not read W.
        /// </summary>
        [ContentSerializerAttribute(Optional = true)]
        public Vector4[] bonusGoals = null;

        [XmlIgnore]
        public Settings.BonusGoal[] bonusGoalSettings = null;

        [XmlIgnore]
        public int numberOfTotalBonusGoals;

        /// <summary>
        /// Column at which Trim starts looking for a space to break a bonus-goal line.
        /// </summary>
        private int bonusGoalRowLength = 40;

        public void Convert()
        {
            GlobalSettings.levelNames.Add(this.levelName, this.levelID);
            // The grid is fixed at 32x32, so the data must have at most 32 rows and at most 32
            // numbers per row.
            this.levelTileMap = new int[32, 32];
            
            // level map
            for (int i = 0; i < this.tileMap.Length; i++)
            {
                string[] line = this.tileMap[i].Split(new char[] { ',' });

                // The loop stops one short of the split length, so the last field is skipped;
                // "1,2,3," splits into four parts and parses three, which means each row is
                // expected to end with a comma.
                for (int j = 0; j < line.GetUpperBound(0); j++)
                {
                    this.levelTileMap[i, j] = int.Parse(line[j]);
                    // Stored values are one less than in the data, so a 1 becomes 0 and a 0
                    // becomes -1.
                    this.levelTileMap[i, j] -= 1;
                }
            }
            
            // building map
            this.buildingTileMap = new int[32, 32];
            for (int i = 0; i < this.buildingMap.Length; i++)
            {
                string[] line = this.buildingMap[i].Split(new char[] { ',' });
                for (int j = 0; j < line.GetUpperBound(0); j++)
                {
                    this.buildingTileMap[i, j] = int.Parse(line[j]);
                    // Same one-down shift as the tile map.
                    this.buildingTileMap[i, j]--;
                }
            }

            // The raw strings are released once parsed.
            this.tileMap = null;
            this.buildingMap = null;

            if (this.bonusGoals != null)
            {
                this.bonusGoalSettings = new Settings.BonusGoal[this.bonusGoals.Length];
                for (int x = 0; x < this.bonusGoals.Length; x++)
                {
                    // Codes 0, 1 and 4 start reached, so they can later be lost; codes 2 and 3
                    // start unreached and must be earned. Any other code leaves goalType and
                    // goalReached at their defaults.
                    switch ((int)this.bonusGoals[x].X)
                    {
                        case 0:
                            this.bonusGoalSettings[x].goalType = Settings.LevelBonusGoals.MaintainForest;
                            this.bonusGoalSettings[x].goalReached = true;
                            break;
                        case 1:
                            this.bonusGoalSettings[x].goalType = Settings.LevelBonusGoals.Co2Emission;
                            this.bonusGoalSettings[x].goalReached = true;
                            break;
                        case 2:
                            this.bonusGoalSettings[x].goalType = Settings.LevelBonusGoals.Population;
                            this.bonusGoalSettings[x].goalReached = false;
                            break;
                        case 3:
                            this.bonusGoalSettings[x].goalType = Settings.LevelBonusGoals.Money;
                            this.bonusGoalSettings[x].goalReached = false;
                            break;
                        case 4:
                            this.bonusGoalSettings[x].goalType = Settings.LevelBonusGoals.NoDisaster;
                            this.bonusGoalSettings[x].goalReached = true;
                            break;
                    }
                    
                    // Casting to int cuts the float toward zero, so 2.9 becomes 2.
                    this.bonusGoalSettings[x].goalValue = (int)this.bonusGoals[x].Y;
                    this.bonusGoalSettings[x].numberOfBonusPoints = (int)this.bonusGoals[x].Z;
                }

                this.numberOfTotalBonusGoals = this.bonusGoals.Length;
                this.bonusGoals = null;
            }

            if (null != this.briefing)
            {
                for (int i = 0; i < this.briefing.Length; i++)
                {
                    this.briefing[i] = this.briefing[i].Replace("\t", string.Empty);
                }
            }

            // The text starts out null, and += on null adds to an empty string, so a single
            // Convert call begins it with "Level Name:\n".
            pauseMenuBriefingText += "Level Name:\n";
            this.pauseMenuBriefingText += this.levelName;
            this.pauseMenuBriefingText += "\n\n";

           
            if (this.bonusGoalBriefing != null) 
            {
                int newLineIndex = 0;

                pauseMenuBriefingText += "Bonus Goals:\n";

                for (int i = 0; i < this.bonusGoalBriefing.Length; i++)
                {
                    this.bonusGoalBriefing[i] = this.bonusGoalBriefing[i].Replace("\t", string.Empty);

                    // Fixing PipelineError : remove the first
                    // false new line character, Trim then wraps
                    // the text at a preset number of characters
                    newLineIndex = this.bonusGoalBriefing[i].IndexOf("\n");
                    // Only the first newline is removed, and only when it does not sit at index 0.
                    if (newLineIndex > 0)
                    {
                        this.bonusGoalBriefing[i] = this.bonusGoalBriefing[i].Remove(newLineIndex, 1);
                    }

                    // Trim wraps the line in place before it is added to the pause-menu text.
                    Trim(ref this.bonusGoalBriefing[i]);              

                    this.pauseMenuBriefingText += this.bonusGoalBriefing[i];
                    this.pauseMenuBriefingText += "\n";
                }

                this.bonusGoalBriefing = null;
            }
        }

        /// <summary>
        /// Wraps a line longer than bonusGoalRowLength, in place, at most twice, each time
        /// replacing a space with a newline and a two-space indent. The first break goes at the
        /// first space at or after column 39; when there is none, the search start moves back one
        /// column at a time, which yields the last space before it. For example, a 60-character
        /// line with a space at 42 breaks there, and the 18 characters after it need no second
        /// break. A long line must contain a space, because without one the search start goes
        /// negative.
        /// </summary>
        public void Trim(ref string bonusGoal)
        {
            if (bonusGoal.Length > this.bonusGoalRowLength)
            {
                int index = -1;
                int offset = 1;

                while(index == -1)
                {
                    index = bonusGoal.IndexOf(" ", this.bonusGoalRowLength - offset);
                    offset++;
                }

                bonusGoal = bonusGoal.Remove(index, 1);
                bonusGoal = bonusGoal.Insert(index, "\n  ");

                // Measured from the first break, which already includes the inserted indent, so a
                // second break is added only if that remainder still exceeds the row length.
                if (bonusGoal.Length - index > this.bonusGoalRowLength)
                {
                    int secondIndex = -1;
                    offset = 1;

                    while (secondIndex == -1)
                    {
                        // The second search starts one row length past the first break and backs
                        // up the same way.
                        secondIndex = bonusGoal.IndexOf(" ", index + this.bonusGoalRowLength - offset);
                        offset++;
                    }
                    
                    bonusGoal = bonusGoal.Remove(secondIndex, 1);
                    bonusGoal = bonusGoal.Insert(secondIndex, "\n  ");
                }
            }
        }

    }
}
