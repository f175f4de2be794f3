/*
 * Shows a twelve-slot radial build menu steered by an analog stick, and writes the hovered field's
 * build details into GlobalSettings for the rest of the game. The constructor loads four textures,
 * fills a table of menu entries and works out the ring positions around the screen centre once.
 * Each frame, UpdateRadialMenu works out which entries are available and visible for the field
 * under the cursor. UpdateRadialInput turns the stick direction into a selected slot and a dot
 * position. DrawRadialGUI fades the ring in, draws it and copies the selection into currentCursor,
 * so UpdateRadialMenu works on the slot chosen in the previous draw.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Megalopolis
{
    /// <summary>
    /// Owns the four textures it loads. Dispose releases them, while the finalizer path releases
    /// nothing.
    /// </summary>
    class RadialGUI : IDisposable
    {
        /// <summary>
        /// Batch handed in by the caller and only stored. DrawRadialGUI opens and closes its own
        /// Begin/End pair on it, so it must not already be inside Begin when drawing starts.
        /// </summary>
        SpriteBatch spriteBatch;

        /// <summary>
        /// Number of ring slots. Entry and point arrays are sized menuItems + 1, so index 0 is the
        /// centre (the 'nothing' entry and the ring centre) and slots run 1..12. menuItemAngle
        /// becomes 2π/12, which is 30° per slot.
        /// </summary>
        int menuItems = 12;
        /// <summary>
        /// Radius in pixels of the icon ring. The dot moves on the smaller circle of
        /// dotdistanceFromCenter.
        /// </summary>
        int distanceFromCenter = 220;
        int dotdistanceFromCenter = 150;
        /// <summary>
        /// Slot picked by the stick: 12 by default, 0 in the tutorial level. DrawRadialGUI copies
        /// it into currentCursor and animates it while it differs from previousSelectedMenuItem.
        /// </summary>
        int selectedMenuItem = 12;
        int previousSelectedMenuItem = 12;

        /// <summary>
        /// Clock for the grow animation of a newly selected icon, capped at 250 ms in
        /// DrawRadialGUI.
        /// </summary>
        TimeSpan elapsedGameTime = TimeSpan.Zero;
        /// <summary>
        /// Stick readings become a new selection at most once per selectionTimeSpan (50 ms), and
        /// leftover time carries over.
        /// </summary>
        TimeSpan elapsedSelectionTime = TimeSpan.Zero;
        TimeSpan selectionTimeSpan = TimeSpan.FromMilliseconds(50);
        /// <summary>
        /// Time since the menu was opened. It is held at zero while showRadialMenu is false and
        /// compared with blendTime (0.2 s) to fade the menu in.
        /// </summary>
        TimeSpan radialGUIElapsedTime = TimeSpan.Zero;
        TimeSpan blendTime = TimeSpan.FromSeconds(0.2);
        /// <summary>
        /// Menu index the game reads as the current choice. UpdateRadialMenu also uses it as the
        /// row into buildingSettings and the build limits.
        /// </summary>
        public int currentCursor = 12;

        /// <summary>
        /// Last stick vector given to UpdateRadialInput. Positive Y points up, which is why slot 6,
        /// drawn above the centre, is picked at 90°.
        /// </summary>
        float rightStickX;
        float rightStickY;
        /// <summary>
        /// Angle between neighbouring slots, in radians.
        /// </summary>
        double menuItemAngle;
        /// <summary>
        /// Stick direction in degrees, counter-clockwise from straight right. Both this and
        /// lastInputAngle restart at 0 on each UpdateRadialInput call.
        /// </summary>
        double inputAngle;
        double lastInputAngle;

        /// <summary>
        /// Menu indices offered on an undeveloped river field. The land list leaves out index 4 and
        /// slot 12.
        /// </summary>
        int[] validBuildingsOnRiver = { 4, 8 };
        int[] validBuildingsOnLand = { 1, 2, 3, 5, 6, 7, 8, 9, 10, 11 };

        /// <summary>
        /// Per-slot state. isAvailable means the level or free-mode limits allow the entry at all.
        /// isVisible means it can be chosen now on this field with the money at hand. isUpgradeable
        /// means it offers an upgrade of the building under the cursor. Together these pick the
        /// icon column in DrawRadialGUI.
        /// </summary>
        struct MenuEntry
        {
            public int radialMenuEntryID;
            public bool isVisible;
            public bool isAvailable;
            public bool isUpgradeable;
            public string menuItemName;
        };
        /// <summary>
        /// Thirteen entries: 0 is the 'nothing' entry and 1..12 are the ring slots.
        /// </summary>
        MenuEntry[] allMenuEntries;

        #region Bildbearbeitung
        /// <summary>
        /// Cost and availability from the last pass, compared in UpdateRadialMenu so that the cost
        /// string is rebuilt only when one of them changes. The value -1 forces a rebuild for any
        /// cost other than -1.
        /// </summary>
        int previousCursorBuildCosts = -1;
        bool previousCursorBuildingAvailable;
        /// <summary>
        /// Screen position of the selection dot. While it equals the ring centre pointList[0], the
        /// dot is not drawn.
        /// </summary>
        Vector2 dotPosition = new Vector2();
        /// <summary>
        /// Index 0 holds the screen centre and 1..12 hold the icon centres, all worked out once in
        /// the constructor.
        /// </summary>
        Vector2[] pointList;

        /// <summary>
        /// π / 180, used to turn dotAngle from degrees into radians for Sin and Cos.
        /// </summary>
        double degreeToRadian = 0.017453292519943295;

        Texture2D textureRadialMenuBase;    //Radial_Menu_Icons_Base.png
        Texture2D textureRadialMenuTop;     //Radial_Menu_Icons_Top.png
        Texture2D textureDot;               //Radial_Menu_Dot.png
        /// <summary>
        /// Two-frame sheet for the build-level pips. buildLevel value 0 picks the left frame and 1
        /// picks the right frame.
        /// </summary>
        Texture2D textureAvailableBuildLevels;

        /// <summary>
        /// Starts at -1 so that the first pass always writes CursorPopulation.
        /// </summary>
        int previousPopulation = -1;

        /// <summary>
        /// Index into Settings.allLevelSettings for the availability checks. A value of 0 leaves
        /// the bulldozer entry unavailable at construction.
        /// </summary>
        int levelID;

        /// <summary>
        /// Costs read from buildingSettings. cursorBuildCosts feeds the HUD cost string.
        /// </summary>
        int buildCosts = 0;
        int upgradeCosts = 0;
        int cursorBuildCosts = 0;

        /// <summary>
        /// Dot direction in degrees in the screen frame of pointList (Sin gives X, Cos gives Y, so
        /// 0 points straight down). It is normally inputAngle + 90.
        /// </summary>
        double dotAngle = 0;

        /// <summary>
        /// Fade-in opacity 0..255 shared by every draw in one frame. color is rebuilt for each
        /// slot.
        /// </summary>
        byte alpha;
        Color color;        
        /// <summary>
        /// Extra shift of the level pips: 10 px right and up for the selected slot, 0 for the
        /// others.
        /// </summary>
        int threeDotsOffset = 0;

        /// <summary>
        /// Frame choice (0 or 1) for each of the three level pips. It is filled from CursorLevel
        /// for the selected slot.
        /// </summary>
        int[] buildLevel  = new int[3];
        
        #endregion

        #region Konstruktor
        /**************************************************************************
         * Konstruktor
        **************************************************************************/
        public RadialGUI(ref ContentManager contentManager, ref SpriteBatch spriteBatch, int levelID)
        {
            // The batch is only stored; this class never creates or disposes it.
            this.spriteBatch = spriteBatch;

            // Loaded through the caller's ContentManager. Dispose later disposes these textures
            // directly.
            this.textureRadialMenuBase = contentManager.Load<Texture2D>("Texture\\GUI\\Radial_Menu_Icons_Base");
            this.textureRadialMenuTop = contentManager.Load<Texture2D>("Texture\\GUI\\Radial_Menu_Icons_Top");
            this.textureAvailableBuildLevels = contentManager.Load<Texture2D>("Texture\\GUI\\Radial_Menu_Build_Icon");
            this.textureDot = contentManager.Load<Texture2D>("Texture\\GUI\\Radial_Menu_Dot");

            this.levelID = levelID;         // == 0 --> tutorial level

            // Selection starts at 0 in the tutorial, so no ring slot (1..12) is highlighted until
            // the stick picks one. This check reads the global current level, not the levelID
            // argument.
            if (GlobalSettings.currentLevel.levelID == 0)
            {
                selectedMenuItem = 0;
            }
            // One extra entry so that indices match pointList and the slot numbers 1..12.
            allMenuEntries = new MenuEntry[menuItems + 1];

            // Only entries 0..11 get their availability here, from the free-mode limits or the
            // level's limits. A limit above 0 enables the entry.
            for (int i = 0; i < menuItems; i++)
            {
                allMenuEntries[i].isVisible = false;
                allMenuEntries[i].menuItemName = "";

                if (GlobalSettings.isFreeMode)
                {
                    if (GlobalSettings.playerSettings.playerFreeModeBuildLimitations[i] > 0)
                    {
                        allMenuEntries[i].isAvailable = true;
                    }
                    else
                    {
                        allMenuEntries[i].isAvailable = false;
                    }
                }
                else
                {
                    if (Settings.allLevelSettings[levelID].buildLimitations[i] > 0)
                    {
                        allMenuEntries[i].isAvailable = true;
                    }
                    else
                    {
                        allMenuEntries[i].isAvailable = false;
                    }
                }
            }

            // Otherwise entry 12 keeps the struct default false. UpdateRadialMenu never recomputes
            // entry 12 from the limit tables.
            if (this.levelID != 0)          // forest / bulldozer not available in tutorial

            {
                allMenuEntries[12].isAvailable = true;            // Bulldozer
            }


            // Names shown beside the selected icon. The index i also chooses sprite row i and
            // position pointList[i], so moving an entry to another index moves its name, icon row
            // and ring angle together.
            allMenuEntries[1].menuItemName = "Coal Powerplant";
            allMenuEntries[1].radialMenuEntryID = 8;

            allMenuEntries[2].menuItemName = "Gas Powerplant";
            allMenuEntries[2].radialMenuEntryID = 7;

            allMenuEntries[3].menuItemName = "Nuclear Powerplant";
            allMenuEntries[3].radialMenuEntryID = 6;

            allMenuEntries[4].menuItemName = "Water Powerplant";
            allMenuEntries[4].radialMenuEntryID = 5;

            allMenuEntries[5].menuItemName = "Solar Powerplant";
            allMenuEntries[5].radialMenuEntryID = 4;

            allMenuEntries[6].menuItemName = "Wind Powerplant";
            allMenuEntries[6].radialMenuEntryID = 3;

            allMenuEntries[7].menuItemName = "Water Tower";
            allMenuEntries[7].radialMenuEntryID = 2;

            allMenuEntries[8].menuItemName = "House";
            allMenuEntries[8].radialMenuEntryID = 1;

            allMenuEntries[9].menuItemName = "Forest";
            allMenuEntries[9].radialMenuEntryID = 12;

            allMenuEntries[10].menuItemName = "Mall";
            allMenuEntries[10].radialMenuEntryID = 11;

            allMenuEntries[11].menuItemName = "Enviroment Factory";
            allMenuEntries[11].radialMenuEntryID = 10;

            allMenuEntries[12].menuItemName = "Bulldozer";
            allMenuEntries[12].radialMenuEntryID = 9;

            // 30° in radians for twelve slots.
            menuItemAngle = MathHelper.TwoPi / menuItems;

            // Icon centres lie on a circle of distanceFromCenter around the back-buffer centre,
            // with Sin for X and Cos for Y, so angle 0 points down on screen. With 220 px, slot 3
            // is at (+220, 0), slot 6 at (0, -220) above the centre, slot 9 to the left and slot
            // 12 at (0, +220) below.
            pointList = new Vector2[menuItems + 1];
            pointList[0].X = (GlobalSettings.PreferredBackBufferWidth / 2);
            pointList[0].Y = (GlobalSettings.PreferredBackBufferHeight / 2);

            for (int i = 1; i <= menuItems; i++)
            {
                // Rounding to four places turns tiny residues such as sin(π) ≈ 1.2e-16 into exact
                // zeros.
                pointList[i].X = pointList[0].X + (float)Math.Round(Math.Sin(menuItemAngle * i), 4) * distanceFromCenter;
                pointList[i].Y = pointList[0].Y + (float)Math.Round(Math.Cos(menuItemAngle * i), 4) * distanceFromCenter;

            }

            // The dot starts at the centre, which DrawRadialGUI treats as 'no dot'.
            dotPosition = pointList[0];
        }
        #endregion

        #region Update RadialMenu Allgemein
        /**************************************************************************
         * Update RadialMenu
        **************************************************************************/
        public void UpdateRadialMenu(Field fieldUnderCursor)
        {
            // Recomputes entry flags and HUD cursor data for the hovered field. Call it each
            // frame; it uses currentCursor as last set by DrawRadialGUI. While the menu is hidden
            // the fade clock is held at zero, so the menu fades in from transparent each time it
            // opens.
            if (GlobalSettings.showRadialMenu == false)
            {
                radialGUIElapsedTime = TimeSpan.Zero;
            }
            // The money flag is cleared here and set again by NewBuildingOnRiver,
            // NewBuildingOnLand or UpgradeBuilding when an allowed entry costs more than the
            // current money. The dot is put back to the centre, so a frame without stick input
            // past the threshold shows no dot.
            GlobalSettings.CursorHasNotEnoughMoney = false;
            dotPosition = pointList[0];

            //alle Wahlmöglichkeiten sind zunächst nicht verfügbar:
            for (int i = 0; i < allMenuEntries.Length; i++)
            {
                // Every flag restarts from hidden each frame. Only the checks below make entries
                // visible again.
                allMenuEntries[i].isVisible = false;
                allMenuEntries[i].isUpgradeable = false;

                // Entry 12 keeps whatever availability it last had, so the constructor and the
                // developed-field branch alone decide it.
                if (i != 12) // Bulldozer bleibt immer gleich
                {
                    if (GlobalSettings.isFreeMode)
                    {
                        if (GlobalSettings.playerSettings.playerFreeModeBuildLimitations[i] > 0)
                        {
                            allMenuEntries[i].isAvailable = true;
                        }
                        else
                        {
                            allMenuEntries[i].isAvailable = false;
                        }
                    }
                    else
                    {
                        if (Settings.allLevelSettings[levelID].buildLimitations[i] > 0)
                        {
                            allMenuEntries[i].isAvailable = true;
                        }
                        else
                        {
                            allMenuEntries[i].isAvailable = false;
                        }
                    }
                }
            }

            /*********************************************************************************/
            /* Mauseingabe prüfen: welches Feld? welches BuildingEnumerator? welcher Level?   */
            /*********************************************************************************/
            
            if ((int)fieldUnderCursor.currentFieldTypeEnum >= 30)   // nicht der Himmel
            {
                // The checks below only turn entries on for buildable fields with a type value of
                // 30 or more. On any other field every entry stays hidden and the cursor is
                // reported as unusable.
                if (fieldUnderCursor.canBuildOn)                    //auf diesem Feld kann man bauen
                {
                    #region undeveloped field
                    // The 'nothing' entry 0 is shown according to the limits of the field's own
                    // level, even in free mode.
                    if (Settings.allLevelSettings[fieldUnderCursor.currentLevel.levelID].buildLimitations[0] > 0)
                    {
                        allMenuEntries[0].isVisible = true;                   // 'Nichts' anzeigen, undeveloped field
                    }

                    // Undeveloped field: each building allowed on this terrain is offered if its
                    // limit is above 0 and not below the field's building level. Otherwise it is
                    // marked unavailable, which DrawRadialGUI shows with the unavailable icon
                    // column.
                    if (fieldUnderCursor.currentBuildingEnum == Settings.BuildingEnumerator.undeveloped_field)       //unentwickeltes Feld
                    {
                        if (fieldUnderCursor.currentFieldTypeEnum == Settings.FieldTypes.river)
                        {
                            // i is a position in validBuildingsOnRiver, not a menu index;
                            // NewBuildingOnRiver maps it back.
                            for (int i = 0; i < validBuildingsOnRiver.Length; i++)
                            {
                                if (GlobalSettings.isFreeMode)
                                {
                                    // Example: a limit of 2 with field level 0 passes. A limit of
                                    // 0 fails the second test and disables the entry.
                                    if (fieldUnderCursor.currentBuildingLevel <= GlobalSettings.playerSettings.playerFreeModeBuildLimitations[validBuildingsOnRiver[i]]
                                        && GlobalSettings.playerSettings.playerFreeModeBuildLimitations[validBuildingsOnRiver[i]] > 0)
                                    {
                                        NewBuildingOnRiver(fieldUnderCursor, i);
                                    }
                                    else
                                    {
                                        allMenuEntries[validBuildingsOnRiver[i]].isAvailable = false;
                                    }
                                }
                                else
                                {
                                    if (fieldUnderCursor.currentBuildingLevel <= Settings.allLevelSettings[fieldUnderCursor.currentLevel.levelID].buildLimitations[validBuildingsOnRiver[i]]
                                        && Settings.allLevelSettings[fieldUnderCursor.currentLevel.levelID].buildLimitations[validBuildingsOnRiver[i]] > 0)
                                    {
                                        NewBuildingOnRiver(fieldUnderCursor, i);
                                    }
                                    else
                                    {
                                        allMenuEntries[validBuildingsOnRiver[i]].isAvailable = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Same rule for land buildings, indexed through validBuildingsOnLand.
                            for (int i = 0; i < validBuildingsOnLand.Length; i++)
                            {
                                if (GlobalSettings.isFreeMode)
                                {
                                    if (fieldUnderCursor.currentBuildingLevel <= GlobalSettings.playerSettings.playerFreeModeBuildLimitations[validBuildingsOnLand[i]]
                                        && GlobalSettings.playerSettings.playerFreeModeBuildLimitations[validBuildingsOnLand[i]] > 0)
                                    {
                                        NewBuildingOnLand(fieldUnderCursor, i);
                                    }
                                    else
                                    {
                                        allMenuEntries[validBuildingsOnLand[i]].isAvailable = false;
                                    }
                                }
                                else
                                {
                                    if (fieldUnderCursor.currentBuildingLevel <= Settings.allLevelSettings[fieldUnderCursor.currentLevel.levelID].buildLimitations[validBuildingsOnLand[i]]
                                        && Settings.allLevelSettings[fieldUnderCursor.currentLevel.levelID].buildLimitations[validBuildingsOnLand[i]] > 0)
                                    {
                                        NewBuildingOnLand(fieldUnderCursor, i);
                                    }
                                    else
                                    {
                                        allMenuEntries[validBuildingsOnLand[i]].isAvailable = false;
                                    }
                                }
                            }
                        }
                    }
                        #endregion
                    #region developed field (Building)
                    else
                    {
                        //Upgrade oder verkaufen kann man nur die entsprechenden Schaltflächen der Gebäude auf der Karte:
                        if (Settings.allLevelSettings[fieldUnderCursor.currentLevel.levelID].buildLimitations[0] > 0)
                        {
                            // On a developed field, only the bulldozer and possibly an upgrade of
                            // the existing building are offered. The bulldozer follows the level's
                            // entry-0 limit, not a limit of its own.
                            allMenuEntries[12].isVisible = true;            // Bulldozer
                            allMenuEntries[12].isAvailable = true;

                            // A burning forest or a building still under construction keeps the
                            // bulldozer available but hidden, so it cannot be chosen there.
                            if (fieldUnderCursor.currentBuildingEnum == Settings.BuildingEnumerator.Forest && fieldUnderCursor.isOnFire == true)
                            {
                                allMenuEntries[12].isVisible = false;
                            }
                            else if (fieldUnderCursor.isUnderConstruction == true)
                            {
                                allMenuEntries[12].isVisible = false;
                            }
                        }
                        else
                        {
                            allMenuEntries[12].isAvailable = false;
                        }


                        //Upgrades:
                        if ((int)(fieldUnderCursor.currentBuildingEnum) >= (int)Settings.BuildingEnumerator.CoalPP &&
                            (int)(fieldUnderCursor.currentBuildingEnum) <= (int)Settings.BuildingEnumerator.EnviromentFactory &&
                            fieldUnderCursor.currentBuildingLevel < 3 &&
                            fieldUnderCursor.isUnderConstruction == false)
                        {
                            // An upgrade is offered only for building enums from CoalPP to
                            // EnviromentFactory, below level 3 and finished; currentBuilding
                            // serves as the menu index. If the limit is above 0 but already
                            // reached, the entry is hidden; if the limit is 0, it is marked
                            // unavailable. Example: with limit 2, level 1 calls UpgradeBuilding
                            // and level 2 hides the entry.
                            if (GlobalSettings.isFreeMode)
                            {
                                if (GlobalSettings.playerSettings.playerFreeModeBuildLimitations[fieldUnderCursor.currentBuilding] > 0)
                                {
                                    if (fieldUnderCursor.currentBuildingLevel < GlobalSettings.playerSettings.playerFreeModeBuildLimitations[fieldUnderCursor.currentBuilding])
                                    {
                                        // Upgrade Kosten
                                        UpgradeBuilding(fieldUnderCursor);
                                    }
                                    else
                                    {
                                        allMenuEntries[fieldUnderCursor.currentBuilding].isVisible = false;
                                    }
                                }
                                else
                                {
                                    allMenuEntries[fieldUnderCursor.currentBuilding].isAvailable = false;
                                }

                            }
                            else
                            {
                                if (Settings.allLevelSettings[fieldUnderCursor.currentLevel.levelID].buildLimitations[fieldUnderCursor.currentBuilding] > 0)
                                {
                                    if (fieldUnderCursor.currentBuildingLevel < Settings.allLevelSettings[fieldUnderCursor.currentLevel.levelID].buildLimitations[fieldUnderCursor.currentBuilding])
                                    {
                                        // Upgrade Kosten
                                        UpgradeBuilding(fieldUnderCursor);
                                    }
                                    else
                                    {
                                        allMenuEntries[fieldUnderCursor.currentBuilding].isVisible = false;
                                    }
                                }
                                else
                                {
                                    allMenuEntries[fieldUnderCursor.currentBuilding].isAvailable = false;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }


            /*********************************************************************************/
            /* Radial Menu Anzeige update: Textur, Kosten/Gewinn etc.?                       */
            /*********************************************************************************/

            if (currentCursor != (int)Settings.BuildingEnumerator.Bulldozer)
            {
                //Placing:
                if (fieldUnderCursor.currentBuilding == currentCursor && fieldUnderCursor.currentBuildingEnum != Settings.BuildingEnumerator.Slums)
                {
                    // Hovering a building of the chosen type (other than slums) shows the next
                    // level's cost from column 8 + level + 1, so level 1 reads column 10. It
                    // counts as available only while its limit is above the current level.
                    cursorBuildCosts = fieldUnderCursor.currentLevel.settings.buildingSettings[currentCursor, 8 + fieldUnderCursor.currentBuildingLevel + 1];

                    if (GlobalSettings.isFreeMode)
                    {
                        if (GlobalSettings.playerSettings.playerFreeModeBuildLimitations[currentCursor] <= fieldUnderCursor.currentBuildingLevel)
                        {
                            GlobalSettings.isCursorBuildingAvailable = false;
                        }
                        else
                        {
                            GlobalSettings.isCursorBuildingAvailable = true;
                        }
                    }
                    else
                    {
                        if (Settings.allLevelSettings[levelID].buildLimitations[currentCursor] <= fieldUnderCursor.currentBuildingLevel)
                        {

                            GlobalSettings.isCursorBuildingAvailable = false;
                        }
                        else
                        {
                            GlobalSettings.isCursorBuildingAvailable = true;
                        }
                    }
                }
                else
                {
                    // Otherwise the base cost from column 9 is shown, and availability depends
                    // only on the limit being above 0.
                    cursorBuildCosts = fieldUnderCursor.currentLevel.settings.buildingSettings[currentCursor, 9];

                    if (GlobalSettings.isFreeMode)
                    {
                        if (GlobalSettings.playerSettings.playerFreeModeBuildLimitations[currentCursor] <= 0)
                        {
                            GlobalSettings.isCursorBuildingAvailable = false;
                        }
                        else
                        {
                            GlobalSettings.isCursorBuildingAvailable = true;
                        }
                    }
                    else
                    {
                        if (Settings.allLevelSettings[levelID].buildLimitations[currentCursor] <= 0)
                        {

                            GlobalSettings.isCursorBuildingAvailable = false;
                        }
                        else
                        {
                            GlobalSettings.isCursorBuildingAvailable = true;
                        }
                    }

                    // The water power plant is further limited to river fields.
                    if (currentCursor == (int)Settings.BuildingEnumerator.WaterPP && fieldUnderCursor.currentFieldTypeEnum != Settings.FieldTypes.river)
                    {
                        GlobalSettings.isCursorBuildingAvailable = false;
                    }
                }

                
                // The cost string is rebuilt only when the cost value or the availability
                // changes.
                if (previousCursorBuildCosts != cursorBuildCosts || previousCursorBuildingAvailable != GlobalSettings.isCursorBuildingAvailable)
                {
                    // Remembers what the string was built from. The cost is shown negated: 150
                    // becomes "-150" and CursorBuildCosts becomes -150. A zero cost or an
                    // unavailable building clears the string but leaves CursorBuildCosts at its
                    // last value.
                    previousCursorBuildCosts = cursorBuildCosts;
                    previousCursorBuildingAvailable = GlobalSettings.isCursorBuildingAvailable;

                    if (cursorBuildCosts != 0)
                    {
                        if (GlobalSettings.isCursorBuildingAvailable == true)
                        {
                            GlobalSettings.CursorBuildCostsString = "-" + cursorBuildCosts.ToString();
                            GlobalSettings.CursorBuildCosts = cursorBuildCosts * -1;
                        }
                        else
                        {
                            GlobalSettings.CursorBuildCostsString = String.Empty;
                        }
                    }
                    else
                        GlobalSettings.CursorBuildCostsString = String.Empty;
                }
            }
            else  
            {

                // With the bulldozer chosen, lack of money is never reported.
                GlobalSettings.CursorHasNotEnoughMoney = false;
                // The bulldozer writes its own string, so the next building's cost string is
                // built anew.
                previousCursorBuildCosts = -1;

                // In level 0, availability is set only when entry 12 is visible. Otherwise the
                // global flag keeps whatever an earlier pass left in it.
                if(GlobalSettings.currentLevel.levelID == 0) //in Tutorial, Zwischen-/ RushLevel
                {
                    if (allMenuEntries[12].isVisible == true) //Forest/Bulldozer ist verfuegbar
                    {
                        GlobalSettings.isCursorBuildingAvailable = true;
                    }
                }
                else
                    GlobalSettings.isCursorBuildingAvailable = true;

                //erfragt wird Bulldozer:

                if (fieldUnderCursor.currentBuilding == (int)Settings.BuildingEnumerator.Forest)
                {
                    // Clearing a forest yields income. The tree income for the forest's level is
                    // shown with a plus sign and stored as a positive number in CursorBuildCosts,
                    // the opposite sign to building costs.
                    cursorBuildCosts = Settings.treeIncome[fieldUnderCursor.currentBuildingLevel];

                    GlobalSettings.CursorBuildCostsString = "+" + cursorBuildCosts.ToString();
                    GlobalSettings.CursorBuildCosts = cursorBuildCosts;
                }
                else
                    GlobalSettings.CursorBuildCostsString = String.Empty;
            }

            // Cursor level and CO2 mirror the hovered field; CursorLevel may be adjusted just
            // below.
            GlobalSettings.CursorLevel = fieldUnderCursor.currentBuildingLevel;
            GlobalSettings.CursorCo2 = fieldUnderCursor.currentCo2Output;

            // The population text is rebuilt only when the number changes, and zero or less shows
            // nothing.
            if (previousPopulation != fieldUnderCursor.currentPopulation)
            {
                previousPopulation = fieldUnderCursor.currentPopulation;
                if (fieldUnderCursor.currentPopulation > 0)
                {
                    GlobalSettings.CursorPopulation = fieldUnderCursor.currentPopulation.ToString();
                }
                else
                {
                    GlobalSettings.CursorPopulation = String.Empty;
                }

            }

            // Usable means the chosen entry passed the visibility checks above. On an undeveloped
            // field the shown level is one less than the field's level. When unusable, the level
            // drops to 0 unless the field holds the cursor's building type; this compares against
            // the enum from the previous pass, since it is reassigned below.
            if (allMenuEntries[currentCursor].isVisible == true)
            {
                GlobalSettings.CursorIsUseable = true;
                if (fieldUnderCursor.currentBuildingEnum == Settings.BuildingEnumerator.undeveloped_field)   //wird nur undeveloped_field nach BuildingLevel abgefragt
                    GlobalSettings.CursorLevel -= 1;
            }
            else
            {
                GlobalSettings.CursorIsUseable = false;
                if (fieldUnderCursor.currentBuildingEnum != GlobalSettings.CursorBuildingEnum)
                    GlobalSettings.CursorLevel = 0;
            }
            
            //Ziel-Gebaeude = Zieleingabe ist aktiv:
            if (GlobalSettings.InputPlacingID == (int)Settings.BuildingEnumerator.Bulldozer)
            {
                // While the placing input is the bulldozer, the HUD describes the building under
                // the cursor. Otherwise it describes the chosen menu entry, and the menu index is
                // cast directly to the building enum.
                GlobalSettings.CursorBuilding = fieldUnderCursor.currentBuilding;
                GlobalSettings.CursorBuildingEnum = fieldUnderCursor.currentBuildingEnum;
            }

            //Normalfall:
            else
            {
                GlobalSettings.CursorBuilding = currentCursor;
                GlobalSettings.CursorBuildingEnum = (Settings.BuildingEnumerator)currentCursor;
            }
            
        }


        /**************************************************************************
         * NewBuilding
        **************************************************************************/
        public void NewBuildingOnRiver(Field fieldUnderCursor, int buildingID)
        {
            // Maps list position buildingID to a menu index, marks that entry available and reads
            // its cost at column 8 + the field's current level. The entry becomes visible only if
            // the field is not under construction and the cost fits the level's money. Otherwise
            // the shared money flag is set, which DrawRadialGUI applies to every hidden slot.
            allMenuEntries[validBuildingsOnRiver[buildingID]].isAvailable = true;
            buildCosts = fieldUnderCursor.currentLevel.settings.buildingSettings[validBuildingsOnRiver[buildingID], 8 + fieldUnderCursor.currentBuildingLevel];

            if (fieldUnderCursor.isUnderConstruction == false)
            {
                if (buildCosts <= fieldUnderCursor.currentLevel.currentMoney)
                {
                    allMenuEntries[validBuildingsOnRiver[buildingID]].isVisible = true;
                }
                else
                {
                    GlobalSettings.CursorHasNotEnoughMoney = true;
                }
            }
        }

        /**************************************************************************
         * NewBuilding
        **************************************************************************/
        public void NewBuildingOnLand(Field fieldUnderCursor, int buildingID)
        {
            // Same rule as NewBuildingOnRiver, using the land list. buildCosts is overwritten by
            // each call.
            allMenuEntries[validBuildingsOnLand[buildingID]].isAvailable = true;
            buildCosts = fieldUnderCursor.currentLevel.settings.buildingSettings[validBuildingsOnLand[buildingID], 8 + fieldUnderCursor.currentBuildingLevel];

            if (fieldUnderCursor.isUnderConstruction == false)
            {
                if (buildCosts <= fieldUnderCursor.currentLevel.currentMoney)
                {
                    allMenuEntries[validBuildingsOnLand[buildingID]].isVisible = true;
                }
                else
                {
                    GlobalSettings.CursorHasNotEnoughMoney = true;
                }
            }
        }

        /**************************************************************************
         * UpgradeBuilding
        **************************************************************************/
        public void UpgradeBuilding(Field fieldUnderCursor)
        {
            // Reads the next level's cost from column 8 + level + 1, so a level-1 building reads
            // column 10. The entry is marked upgradeable even when the upgrade is unaffordable,
            // and in that case only the money flag is set. The caller has already checked that the
            // level is below 3 and the building is finished.
            upgradeCosts = fieldUnderCursor.currentLevel.settings.buildingSettings[fieldUnderCursor.currentBuilding, 8 + fieldUnderCursor.currentBuildingLevel + 1];
            allMenuEntries[fieldUnderCursor.currentBuilding].isUpgradeable = true;
            if (upgradeCosts <= fieldUnderCursor.currentLevel.currentMoney)
            {
                allMenuEntries[fieldUnderCursor.currentBuilding].isVisible = true;
            }
            else
            {
                GlobalSettings.CursorHasNotEnoughMoney = true;
            }
        }
        #endregion

        #region RadialMenu Input
        /**************************************************************************
         * UpdateInputDialMenu wertet RadialMenu-Eingabe aus und ermittelt menuMenuentry-Ungeblendet an einer bestimmeten Stelle
        **************************************************************************/
        public void UpdateRadialInput(GameTime gameTime, float x, float y)
        {
            // Turns a stick vector into a slot and a dot position. Readings of length 0.3 or less
            // change nothing, leaving the selection as it is and the dot at the centre where
            // UpdateRadialMenu put it.
            this.rightStickX = x;
            this.rightStickY = y;

            // An angle of 0 also marks a reading exactly on an axis, which none of the quadrant
            // tests below accepts because they use strict comparisons.
            inputAngle = 0;
            lastInputAngle = 0;

            if (Math.Sqrt(rightStickX * rightStickX + rightStickY * rightStickY) > 0.3f)  // > as long as rs is positioned
            {
                // angles between 0° and 90°
                if (rightStickX > 0 & rightStickY > 0)
                {
                    // inputAngle will be in degrees
                    inputAngle = Math.Atan((double)(rightStickY / rightStickX)) * (180 / Math.PI);
                }
                // angles between 90° and 180°
                else if (rightStickX < 0 & rightStickY > 0)
                {
                    // Atan gives a negative angle here. For (-1, 1), atan(-1) = -45°, so the
                    // result is 90 + (90 - 45) = 135°.
                    inputAngle = 90f + (90f + Math.Atan((double)(rightStickY / rightStickX)) * (180 / Math.PI));
                }
                // angles between 180° and 270°
                else if (rightStickX < 0 & rightStickY < 0)
                {
                    // Both components are negative, so the ratio is positive. For (-1, -1) the
                    // result is 180 + 45 = 225°.
                    inputAngle = 180 + Math.Atan((double)(rightStickY / rightStickX)) * (180 / Math.PI);
                }
                // angles between 270° and 360°
                else if (rightStickX > 0 & rightStickY < 0)
                {
                    // For (1, -1), atan(-1) = -45°, so the result is 270 + (90 - 45) = 315°.
                    inputAngle = 270f + (90 + Math.Atan((double)(rightStickY / rightStickX)) * (180 / Math.PI));
                }

                // Time accumulates while the stick is held, and each 50 ms slice allows one
                // selection update. Subtracting keeps the remainder, so a long frame gives one
                // update and carries the rest forward.
                elapsedSelectionTime += gameTime.ElapsedGameTime;
                if (elapsedSelectionTime >= selectionTimeSpan)
                {
                    elapsedSelectionTime -= selectionTimeSpan;

                    // Each slot owns a sector roughly 30° wide around its direction, with small
                    // gaps between sectors. An angle inside a gap, such as 45° between 42.5 and
                    // 47.5, matches no sector and keeps the previous slot. Slot 3 is right (0°), 6
                    // up (90°), 9 left (180°) and 12 down (270°), matching the icon layout.
                    if (inputAngle > 0 & inputAngle < 10)
                    {
                        //menuItemname selected
                        selectedMenuItem = 3;
                    }
                    else if (inputAngle > 15.5f & inputAngle < 42.5f)
                    {
                        selectedMenuItem = 4;
                    }
                    else if (inputAngle > 47.5f & inputAngle < 75.5f)
                    {
                        selectedMenuItem = 5;
                    }
                    else if (inputAngle > 80 & inputAngle < 100)
                    {
                        selectedMenuItem = 6;
                    }
                    else if (inputAngle > 102.5f & inputAngle < 132.5f)
                    {
                        selectedMenuItem = 7;
                    }
                    else if (inputAngle > 137.5 & inputAngle < 165.5)
                    {
                        selectedMenuItem = 8;
                    }
                    else if (inputAngle > 170 & inputAngle < 190)
                    {
                        selectedMenuItem = 9;
                    }
                    else if (inputAngle > 195.5 & inputAngle < 222.5)
                    {
                        selectedMenuItem = 10;
                    }
                    else if (inputAngle > 227.5f & inputAngle < 245.5f)
                    {
                        selectedMenuItem = 11;
                    }
                    else if (inputAngle > 250 & inputAngle < 270)
                    {
                        selectedMenuItem = 12;
                    }
                    else if (inputAngle > 272.5 & inputAngle < 312.5)
                    {
                        selectedMenuItem = 1;
                    }
                    else if (inputAngle > 317.5 & inputAngle < 345.5)
                    {
                        selectedMenuItem = 2;
                    }
                    else if (inputAngle > 350 & inputAngle < 360)
                    {
                        selectedMenuItem = 3;
                    }

                    else if (lastInputAngle > 0 & lastInputAngle < 10)
                    {
                        selectedMenuItem = 3;
                    }
                    else if (lastInputAngle > 15 & lastInputAngle < 45)
                    {
                        selectedMenuItem = 4;
                    }
                    else if (lastInputAngle > 45 & lastInputAngle < 75)
                    {
                        selectedMenuItem = 5;
                    }
                    else if (lastInputAngle > 80 & lastInputAngle < 100)
                    {
                        selectedMenuItem = 6;
                    }
                    else if (lastInputAngle > 105 & lastInputAngle < 135)
                    {
                        selectedMenuItem = 7;
                    }
                    else if (lastInputAngle > 135 & lastInputAngle < 165)
                    {
                        selectedMenuItem = 8;
                    }
                    else if (lastInputAngle > 170 & lastInputAngle < 190)
                    {
                        selectedMenuItem = 9;
                    }
                    else if (lastInputAngle > 195 & lastInputAngle < 225)
                    {
                        selectedMenuItem = 10;
                    }
                    else if (lastInputAngle > 225 & lastInputAngle < 245)
                    {
                        selectedMenuItem = 11;
                    }
                    else if (lastInputAngle > 250 & lastInputAngle < 270)
                    {
                        selectedMenuItem = 12;
                    }
                    else if (lastInputAngle > 275 & lastInputAngle < 315)
                    {
                        selectedMenuItem = 1;
                    }
                    else if (lastInputAngle > 315 & lastInputAngle < 345)
                    {
                        selectedMenuItem = 2;
                    }
                    else if (lastInputAngle > 350 & lastInputAngle < 360)
                    {
                        selectedMenuItem = 3;
                    }

                    lastInputAngle = inputAngle;

                    // Shifts the stick angle into the screen frame of pointList (0 = down, Sin for
                    // X). For example, 90° up becomes 180°, where Cos = -1 places the dot above
                    // the centre.
                    dotAngle = inputAngle + 90; //da der Punkt einen anderen Ursprung in der Zeichnung hat


                    //Dot-Position, wenn sich selectedMenuItem nicht veraendert hat:
                    if (selectedMenuItem == previousSelectedMenuItem && inputAngle == 0)
                    {
                        // A reading exactly on an axis picks the matching axis slot directly, but
                        // only while the selection equals the last drawn one. Such a reading has
                        // exactly one non-zero component, so exactly one of these tests decides.
                        if (rightStickY > 0)
                        {
                            selectedMenuItem = 6;
                        }
                        else if (rightStickY < 0)
                        {
                            selectedMenuItem = 12;
                        }

                        if (rightStickX > 0)
                        {
                            selectedMenuItem = 3;
                        }
                        else if (rightStickX < 0)
                        {
                            selectedMenuItem = 9;
                        }
                    }

                   
                    // Same axis case for the dot: up gives 180, down 0, right 90 and left 270, the
                    // same +90° shift used for other angles.
                    if (inputAngle == 0)    // dot muss in die richtige Mitte des Menüs wandern
                    {
                        if (rightStickY > 0)
                        {
                            dotAngle = 180;
                        }
                        else if (rightStickY < 0)
                        {
                            dotAngle = 0;
                        }

                        if (rightStickX > 0)
                        {
                            dotAngle = 90;
                        }
                        else if (rightStickX < 0)
                        {
                            dotAngle = 270;
                        }
                    }
                }


                // Recomputed on every call above the threshold from the latest dotAngle, even
                // between 50 ms updates. The -16 and -22 are fixed pixel offsets on the sprite's
                // placement.
                dotPosition.X = pointList[0].X + (float)Math.Round(Math.Sin(dotAngle * degreeToRadian), 4) * dotdistanceFromCenter - 16;
                dotPosition.Y = pointList[0].Y + (float)Math.Round(Math.Cos(dotAngle * degreeToRadian), 4) * dotdistanceFromCenter - 22;
            }
        }
        #endregion

        #region RadialMenu Draw
        /**************************************************************************
         * DrawRadialGui
        **************************************************************************/
        public void DrawRadialGUI(GameTime gameTime)
        {
            // Draws the ring, the selected name and the level pips in one batch sorted by layer
            // depth, faded in over blendTime. Example: 100 ms into the 200 ms blend gives 0.5 ×
            // 255 = 127.5, truncated to 127.
            radialGUIElapsedTime += gameTime.ElapsedGameTime;

            if (radialGUIElapsedTime <= blendTime)
            {
                alpha = (byte)((radialGUIElapsedTime.TotalMilliseconds / blendTime.TotalMilliseconds) * 255);
            }
            else
            {
                alpha = 255;
            }

            // SaveStateMode.SaveState restores the device render state at End, so the frame's
            // other drawing keeps its settings.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.SaveState);

            // Slot 0 is never drawn, only the twelve ring slots.
            for (int i = 1; i <= menuItems; i++)
            {
                color = new Color(Color.LightGray.R, Color.LightGray.G, Color.LightGray.B, alpha);
                // Icon sheet column, each one fifth of the texture width. The base columns are 0
                // for visible, 1 for available but hidden, 4 for hidden while the money flag is
                // set, and 2 for unavailable. An upgrade that is not blocked by the money flag
                // adds 3, so visible and upgradeable gives column 3.
                int rectangleX = 0;


                if (allMenuEntries[i].isAvailable)
                {
                    if (allMenuEntries[i].isVisible == false)
                    {
                        rectangleX += textureRadialMenuBase.Width / 5;
                        if (allMenuEntries[i].isAvailable == false)
                        {
                            rectangleX += textureRadialMenuBase.Width / 5;
                        }
                        else if (GlobalSettings.CursorHasNotEnoughMoney)
                        {
                            rectangleX += (textureRadialMenuBase.Width / 5) * 3;
                        }
                    }

                    if (allMenuEntries[i].isUpgradeable && !GlobalSettings.CursorHasNotEnoughMoney)
                    {
                        rectangleX += (textureRadialMenuBase.Width / 5) * 3;
                    }
                }
                else
                {
                    rectangleX += (textureRadialMenuBase.Width / 5) * 2;
                }

                // Unselected icons are 80 px wide (96 - 16), and the selected one grows to 108 px.
                // The left edge is pointList.X - (128 + newwidth) / 2, which is 56 px left for
                // width 80 and 70 px left for 108. Either way the icon's centre stays 16 px left
                // of and above pointList[i].
                int newwidth = -16;
                int newheight = -16;

                // The selected icon and its overlays use depth 0.8 instead of 0.7, and each
                // overlay adds a small amount so the batch sorts it against its own icon.
                float layerDepth = 0.7f;

                // The highlighted slot becomes currentCursor here, during drawing.
                if (i == selectedMenuItem)
                {
                    color = new Color(Color.White.R, Color.White.G, Color.White.B, alpha);

                    currentCursor = selectedMenuItem;

                    // For up to 250 ms after a change, the icon grows by 28 × elapsed / 250 px; at
                    // 125 ms that is 14 px, giving 94 px. Once the time is up, or no change is
                    // pending, the size is final, the move sound plays once for the change and
                    // previousSelectedMenuItem catches up.
                    if (elapsedGameTime < TimeSpan.FromMilliseconds(250) && selectedMenuItem != previousSelectedMenuItem)
                    {
                        elapsedGameTime += gameTime.ElapsedGameTime;
                        newwidth += (int)((28 * elapsedGameTime.Milliseconds) / 250f);
                        newheight += (int)((28 * elapsedGameTime.Milliseconds) / 250f);
                        layerDepth = 0.8f;
                    }
                    else
                    {
                        if (selectedMenuItem != previousSelectedMenuItem)
                        {
                            GlobalSettings.SoundSystem.Play2DCue("radial_move");
                        }

                        elapsedGameTime = TimeSpan.Zero;
                        previousSelectedMenuItem = selectedMenuItem;
                        newwidth += 28;
                        newheight += 28;
                        layerDepth = 0.8f;
                    }
                }


                //alpha selbst berechnen:
                byte radialMenuAlpha = (byte)(color.A - GlobalSettings.playerSettings.playerGuiTransparency * 255);

                // The player's GUI transparency, scaled to 0..255, is subtracted from the base
                // layer's alpha and clamped at 0 here. For example, alpha 255 with transparency
                // 0.25 gives 191. The top layer and the texts ignore this setting.
                if (color.A < GlobalSettings.playerSettings.playerGuiTransparency * 255)
                    radialMenuAlpha = 0;


                // The base sheet is tinted light grey, or white when selected. Rows are stepped by
                // one fifth of the texture width and are one thirteenth of its height tall, and
                // slot i uses row i.
                spriteBatch.Draw(
                    textureRadialMenuBase,
                    new Rectangle(
                        (int)pointList[i].X - (128 + newwidth) / 2,
                        (int)pointList[i].Y - (128 + newheight) / 2,
                        96 + newwidth,
                        96 + newheight),
                    new Rectangle(
                        rectangleX,
                        i * textureRadialMenuBase.Width / 5,
                        textureRadialMenuBase.Width / 5,
                        textureRadialMenuBase.Height / 13),
                        new Color(color.R, color.G, color.B, radialMenuAlpha),
                    0,
                    Vector2.Zero,
                    SpriteEffects.None,
                    layerDepth);

                // The top sheet uses the same source rectangle, measured on the base texture, and
                // is drawn untinted just above the base layer.
                spriteBatch.Draw(
                    textureRadialMenuTop,
                    new Rectangle(
                        (int)pointList[i].X - (128 + newwidth) / 2,
                        (int)pointList[i].Y - (128 + newheight) / 2,
                        96 + newwidth,
                        96 + newheight),
                    new Rectangle(
                        rectangleX,
                        i * textureRadialMenuBase.Width / 5,
                        textureRadialMenuBase.Width / 5,
                        textureRadialMenuBase.Height / 13),
                        new Color(255, 255, 255, alpha),
                    0,
                    Vector2.Zero,
                    SpriteEffects.None,
                    layerDepth + 0.01f);


                // Name des Menuitems & Baukosten:
                int posOffset = 26;

                if (i == selectedMenuItem && allMenuEntries[selectedMenuItem].isAvailable)
                {

                    // Nameschatten: verschiedene Faelle: links oder rechts vom RadialMenu:
                    if (i > 6 && i < 12)
                    {
                        // Slots 7 to 11 lie on the left half of the ring, so the name goes to the
                        // left: the offset becomes -(26 + text width + 40).
                        posOffset += (int)GlobalSettings.fontLarge.MeasureString(allMenuEntries[i].menuItemName).X + 40;
                        posOffset *= -1;
                    }
                    // weiter frei, die Nameposition soll nur nicht hinter einem anderen Icon erscheinen (knappe Entfaernung)
                    float x = (int)pointList[i].X + posOffset;   // Name
                    float y = (int)pointList[i].Y - 24;

                    // Two black copies shifted one pixel up-left and down-right form the shadow,
                    // then white text is drawn over them.
                    spriteBatch.DrawString(
                        GlobalSettings.fontLarge,
                        allMenuEntries[i].menuItemName,
                        new Vector2(x - 1, y - 1),
                        new Color(Color.Black.R, Color.Black.G, Color.Black.B, alpha),
                       0,
                       Vector2.Zero,
                       1.0f,
                       SpriteEffects.None,
                       layerDepth + 0.05f);

                    spriteBatch.DrawString(
                        GlobalSettings.fontLarge,
                        allMenuEntries[i].menuItemName,
                        new Vector2(x + 1, y + 1),
                        new Color(Color.Black.R, Color.Black.G, Color.Black.B, alpha),
                       0,
                       Vector2.Zero,
                       1.0f,
                       SpriteEffects.None,
                       layerDepth + 0.05f);


                    spriteBatch.DrawString(
                        GlobalSettings.fontLarge,
                        allMenuEntries[i].menuItemName,
                        new Vector2(x, y),
                        new Color(Color.White.R, Color.White.G, Color.White.B, alpha),
                       0,
                       Vector2.Zero,
                       1.0f,
                       SpriteEffects.None,
                       layerDepth + 0.1f);

                    spriteBatch.DrawString(
                        GlobalSettings.fontLarge,
                        allMenuEntries[i].menuItemName,
                        new Vector2(x, y),
                        new Color(Color.White.R, Color.White.G, Color.White.B, alpha),
                       0,
                       Vector2.Zero,
                       1.0f,
                       SpriteEffects.None,
                       layerDepth + 0.15f);
                }// /Selected-MenuItem

                //Build Level Icon
                if (allMenuEntries[i].isAvailable && i != (int)Settings.BuildingEnumerator.Bulldozer)
                {
                    // Up to three level pips, one for each level the limit allows. The limit comes
                    // from the free-mode table or the current level.
                    int maxBuildLevel = 0;
                    if (GlobalSettings.isFreeMode)
                    {
                        maxBuildLevel = GlobalSettings.playerSettings.playerFreeModeBuildLimitations[i];
                    }
                    else
                    {
                        maxBuildLevel = Settings.allLevelSettings[GlobalSettings.CurrentLevelID].buildLimitations[i];
                    }

                    // For the selected slot, CursorLevel (0..3) sets how many pips use frame 1,
                    // and any other value keeps the last pattern; the pips also shift 10 px. Other
                    // slots show every pip with frame 0.
                    if (i == selectedMenuItem)
                    {
                        switch (GlobalSettings.CursorLevel)
                        {
                            case 0:
                                buildLevel[0] = 0;
                                buildLevel[1] = 0;
                                buildLevel[2] = 0;
                                break;
                            case 1:
                                buildLevel[0] = 1;
                                buildLevel[1] = 0;
                                buildLevel[2] = 0;
                                break;
                            case 2:
                                buildLevel[0] = 1;
                                buildLevel[1] = 1;
                                buildLevel[2] = 0;
                                break;
                            case 3:
                                buildLevel[0] = 1;
                                buildLevel[1] = 1;
                                buildLevel[2] = 1;
                                break;
                            default: break;
                        }
                        threeDotsOffset = 10;
                    }
                    else
                    {
                        buildLevel[0] = 0;
                        buildLevel[1] = 0;
                        buildLevel[2] = 0;
                        threeDotsOffset = 0;
                    }



                    // The pips step up and to the left from the icon's upper right, at offsets
                    // (+17, -45), (+9, -60) and (-4, -73).
                    if (maxBuildLevel > 0)
                    {
                        spriteBatch.Draw(
                            textureAvailableBuildLevels,
                            new Rectangle(
                                (int)pointList[i].X + 17 + threeDotsOffset,
                                (int)pointList[i].Y - 45 - threeDotsOffset,
                                32,
                                32),
                            new Rectangle(
                                buildLevel[0] * (textureAvailableBuildLevels.Width / 2),
                                0,
                                textureAvailableBuildLevels.Width / 2,
                                textureAvailableBuildLevels.Height),
                             new Color(255, 255, 255, alpha),
                            0,
                            Vector2.Zero,
                            SpriteEffects.None,
                            layerDepth + 0.02f);
                    }

                    if (maxBuildLevel > 1)
                    {
                        spriteBatch.Draw(
                            textureAvailableBuildLevels,
                            new Rectangle(
                                (int)pointList[i].X + 9 + threeDotsOffset,
                                (int)pointList[i].Y - 60 - threeDotsOffset,
                                32,
                                32),
                            new Rectangle(
                                buildLevel[1] * (textureAvailableBuildLevels.Width / 2),
                                0,
                                textureAvailableBuildLevels.Width / 2,
                                textureAvailableBuildLevels.Height),
                            new Color(255, 255, 255, alpha),
                            0,
                            Vector2.Zero,
                            SpriteEffects.None,
                            layerDepth + 0.02f);
                    }
                    if (maxBuildLevel > 2)
                    {
                        spriteBatch.Draw(
                            textureAvailableBuildLevels,
                            new Rectangle(
                                (int)pointList[i].X - 4 + threeDotsOffset,
                                (int)pointList[i].Y - 73 - threeDotsOffset,
                                32,
                                32),
                            new Rectangle(
                                buildLevel[2] * (textureAvailableBuildLevels.Width / 2),
                                0,
                                textureAvailableBuildLevels.Width / 2,
                                textureAvailableBuildLevels.Height),
                            new Color(255, 255, 255, alpha),
                               0,
                               Vector2.Zero,
                               SpriteEffects.None,
                               layerDepth + 0.02f);
                    }
                }
                // The dot is drawn only when UpdateRadialInput has moved it off the centre this
                // frame. It sits inside the slot loop and uses the current slot's reduced alpha.
                if (dotPosition != pointList[0])
                {
                    spriteBatch.Draw(
                        textureDot,
                        new Rectangle(
                            (int)dotPosition.X - textureDot.Width / 2,
                            (int)dotPosition.Y,
                            textureDot.Width,
                            textureDot.Height),
                        new Rectangle(0, 0, textureDot.Width, textureDot.Height),
                        new Color(Color.IndianRed.R, Color.IndianRed.G, Color.IndianRed.B, radialMenuAlpha),
                        0,
                        Vector2.Zero,
                        SpriteEffects.None,
                        layerDepth);
                }
            }
            // End sorts and draws every sprite queued since Begin.
            spriteBatch.End();
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The finalizer passes false, which releases nothing.
        /// </summary>
        ~RadialGUI()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            // Each texture is released and then set to null, so repeated calls pass the null
            // checks. SuppressFinalize stops the finalizer from running afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Locks on the instance itself while the four textures are released.
                lock (this)
                {
                    if (textureRadialMenuBase != null)
                    {
                        textureRadialMenuBase.Dispose();
                        textureRadialMenuBase = null;
                    }
                    if (textureRadialMenuTop != null)
                    {
                        textureRadialMenuTop.Dispose();
                        textureRadialMenuTop = null;
                    }
                    if (textureDot != null)
                    {
                        textureDot.Dispose();
                        textureDot = null;
                    }
                    if (textureAvailableBuildLevels != null)
                    {
                        textureAvailableBuildLevels.Dispose();
                        textureAvailableBuildLevels = null;
                    }
                }
            }
        }

        #endregion
    }
}
