using System;
using System.Linq;

namespace Megalopolis
{
    /// <summary>
    /// One map tile. UpdateField runs every frame and drives the construction, demolition,
    /// population, disaster and animation timers. The Calculate methods turn the current building,
    /// level and population into income, running costs and CO2. buildingSettings columns are read
    /// at a fixed base plus the building level (1..3): growth -1, max population 2, CO2 5, build
    /// cost 8, income 17, running cost 20, build time 23, demolition time 26. For example, a level
    /// 2 building reads its max population from column 4.
    /// </summary>
    public class Field
    {
        /*--- Public ---*/

        private static int count;       // Count of how many Field Objects exist

        public int fieldID;             // ID
        public int positionX;           // Array index of the tile
        public int positionY;           // Array index of the tile
        public bool floodArea;          // Is this field water or a flood area?
        public bool isFlooded;          // Is the field currently under water?
        public bool isHabitable = true; // Status if the field can be built on or not
        public bool hasPower;           // Has the tile power?
        public bool hasWater;           // Has the tile water?
        public bool hasEnvironment;     // Has the tile a environment factory?
        public bool hasConsumergoods;   // Has the tile a consumer goods factory?
        public bool hasFuturePower;     // Has the planned building power?
        public bool hasFutureWater;     // Has the planned building water?
        public bool hasFutureConsumergoods; // Has the planned building a consumer goods factory?
        public bool hasFutureEnvironment;   // Has the planned building a environment factory?

        public Level currentLevel;      // Reference for use of methods
        public int currentPopulation;   // Current population of the building
        public int currentMaxPopulation; // Maximum population for the field
        public int maxMaxPopulation;    // Maximum population for the field but with consumer goods for max. 9 marker
        public bool reGrowSlums;        // Re-growing slums?
        private int reGrowSlumsTimer;   // Timer for re growing slums

        public int currentBuilding;     // Current building
        public Settings.BuildingEnumerator currentBuildingEnum; // Current building as readable enum
        public int previousBuilding;    // Previous building
        public Settings.BuildingEnumerator previousBuildingEnum; // Previous building as readable enum
        public Settings.BuildingEnumerator futureBuildingEnum; // Future building as readable enum
        public bool isUnderConstruction;// Status if the building is under construction
        public bool isUpgrading;        // Status if the current building is upgraded
        public bool isDemolishing;      // Status if the current building is being demolish
        public int currentBuildTimeSpan; // Time span between construction phases
        public int currentBuildTimer;   // Timer to keep track

        public int currentFieldType;    // Current field type
        public Settings.FieldTypes currentFieldTypeEnum; // Current field type as readable enum
        public int previousFieldType;   // Previous field type
        public Settings.FieldTypes previousFieldTypeEnum; // Previous field type as readable enum

        private int[,] surroundingFields; // Array for handling the surrounding fields of this field object

        public int currentIncome;       // Current income for the building
        public int currentCo2Output;    // Current CO2 output of the building
        private int buildCosts;         // Costs for building something
        private int upgradeCosts;       // Costs to upgrade a building

        public bool hasIncome;          // If the building has any working citizen, it has income
        public bool hasPopulationBonus; // Does the building have an bonus for the income because of consumer goods?
        public bool hadPopulationBonusBefore; // Did the building had previously the bonus before? If so, do not show the status again
        public int animationPopulationBonusTimer; // Timer for the status animation for the population bonus
        public int animationPopulationBonusTimeSpan = 3000; // Time span until the animation is finished
        
        public bool hasCo2Reduction;    // Does the tile has an CO2 reducing because of environment factories?
        public bool hadCo2ReductionBefore; // Did the building has previously the bonus before? If so, do not show the status again
        public int animationCo2ReductionTimer; // Timer for the status animation for the co2 reduction
        public int animationCo2ReductionTimeSpan = 3000; // Time span until the animation is finished

        private double buildingTimer;   // Timer for the upgrade time
        public int animationTimer;      // Time for the animation of some buildings
        public int animationTimeSpan = 500; // Time span until running the next animation frame

        public int animationInfoTimer;  // Timer for resetting the animation for the info for money for houses and slums
        public int animationInfoTimeSpan = 3000; // Time span until running the next animation frame

        public bool nuclearBlast;       // Did the player build a atomic power plant on water?
        public int nuclearBlastTimer;   // Timer for showing the effect of this after removing this field
        /// <summary>
        /// Re-armed to true only by ResetField, which runs after the blast timer has expired.
        /// </summary>
        private bool startNuclearBlast = true; // This bool make sure the nuclear blast is only called once
        public int nuclearBlastTimeSpan = 4000; // Timespan for the effect

        private double populationTimer; // Timer for handling the population
        private int populationPassTimer; // Timer for handling the passing of one citizen to another building
        private int populationPassDirection; // Direction for the population pass.
        private bool populationWasPassed; // bool for passing the population
        private int populationPassCounter; // Counter for passing the population
        public bool populationMovement; // Status if there is a movement going on or not
        public int populationMovementTimer; // Timer for slowing down the population movement
        public int populationMovementTimeSpan = 5000; // Move time for the animation of moving citizens
        public Settings.Directions populationMovementDirection = new Settings.Directions(); // Direction for the moving citizens

        public bool spreadDesert;                // Spread some desert to the surrounding fields
        public int desertPassDirection;           // Direction of the passage move
        public int desertTimer;                 // Timer for the passage move

        public bool isOnFire;                   // Field is on fire?
        public bool spreadFire;                 // Spread the fire to the surrounding fields?
        public int forestFirePassDirection;       // Direction of the fire spread
        private int forestTimer;                // Timer for the spreading the fire

        public bool isStorm;                    // Field is currently in a storm
        /// <summary>
        /// Makes sure a storm costs a building only one level. It is cleared on the first frame
        /// without a storm, so the next storm can downgrade again.
        /// </summary>
        private bool wasDowngraded;
        private bool level4Bonus;              // bonus for consumer goods
        public bool level4Environment;          // bonus for environment sector
        public bool level4Mall;                 // bonus for consumer goods sector

        public bool canBuildOn = true;          // Control if the tile is facing a corner or edge

        public int futureBuilding = -1;         // Future building
        public int futureBuildingLevel = 1;     // Future building level
        public int currentBuildingLevel = 1;    // Current building level
        /*------------------------------------------------------------------------*/

        /// <summary>
        /// Main constructor, fills the object with data
        /// </summary>
        /// <param name="fieldType">Current field type of the object</param>
        /// <param name="x">x-array index</param>
        /// <param name="y">y-array index</param>
        /// <param name="level">inherit from which level were the field object is created</param>
        public Field(int fieldType, int x, int y, Level level)
        {
            currentLevel = level;                           // Inherit the current level
            fieldID = count;                                // ID for the Field. Handy for debugging
            count++;                                        // Counting how many Fields objects in the level
            currentFieldType = fieldType;                   // Fieldtype as integer
            currentFieldTypeEnum = (Settings.FieldTypes)fieldType;  // Fieldtype as enum

            if (currentFieldTypeEnum == Settings.FieldTypes.river ||
                currentFieldTypeEnum == Settings.FieldTypes.floodArea)
            {
                floodArea = true;
            }

            /*--- Array adjustments ---*/
            positionX = x;                  // x-index. 
            positionY = y;                  // y-index.

            // The eight neighbours, clockwise from the top-left. Each row holds [y, x], the same
            // order as the currentFields[y, x] indexing. Row 0 is (positionY - 1, positionX - 1),
            // and row 7 is the tile to the left.
            surroundingFields = new int[8, 2];
            surroundingFields[0, 0] = positionY - 1;
            surroundingFields[0, 1] = positionX - 1;
            surroundingFields[1, 0] = positionY - 1;
            surroundingFields[1, 1] = positionX;
            surroundingFields[2, 0] = positionY - 1;
            surroundingFields[2, 1] = positionX + 1;
            surroundingFields[3, 0] = positionY;
            surroundingFields[3, 1] = positionX + 1;
            surroundingFields[4, 0] = positionY + 1;
            surroundingFields[4, 1] = positionX + 1;
            surroundingFields[5, 0] = positionY + 1;
            surroundingFields[5, 1] = positionX;
            surroundingFields[6, 0] = positionY + 1;
            surroundingFields[6, 1] = positionX - 1;
            surroundingFields[7, 0] = positionY;
            surroundingFields[7, 1] = positionX - 1;
            /*------------------------------------------------------------------------*/
        }

        /// <summary>
        /// Update method for this field object. Is called each frame.
        /// Important for animations and so on
        /// </summary>
        /// <param name="elapsed">value of the elapsed time</param>
        /// 

        public void UpdateField(int elapsed)
        {
            // The integer fields can be set from outside, so the enum copies are rebuilt from them
            // every frame before anything compares them.
            currentBuildingEnum = (Settings.BuildingEnumerator)currentBuilding;
            futureBuildingEnum = (Settings.BuildingEnumerator)futureBuilding;
            previousBuildingEnum = (Settings.BuildingEnumerator)previousBuilding;
            currentFieldTypeEnum = (Settings.FieldTypes)currentFieldType;

            // Only the frame on which the tile turns into desert or sea counts. A nuclear plant on
            // such a tile starts the meltdown instead of being cleared.
            if ((currentFieldTypeEnum == Settings.FieldTypes.desert && previousFieldTypeEnum != Settings.FieldTypes.desert)
                || (currentFieldTypeEnum == Settings.FieldTypes.sea && previousFieldTypeEnum != Settings.FieldTypes.sea)) // Every new desert has grass and trees
            {
                if (currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantNuclear) // Except nuclear power plants cause a fun nuclear meltdown!
                {
                    nuclearBlast = true;
                }
                else
                {
                    ResetField();
                }
            }

            // Field type values below 30 are unhabitable. The flag is worked out again every frame
            // from the type alone, so setting it anywhere else has no lasting effect.
            if ((int)currentFieldTypeEnum < 30)             // look out! Unhabitable fields!
            {
                isHabitable = false;

            }
            else
            {
                isHabitable = true;                         // Habitable field like grass or dirt
            }



            if (nuclearBlast == true)
            {
                // Sound, explosion and rumble must run only once per blast, even though
                // nuclearBlast stays true for the whole 4000 ms. After nuclearBlastTimeSpan has
                // passed, ResetField clears the tile and re-arms startNuclearBlast.
                if (startNuclearBlast == true)
                {
                    GlobalSettings.SoundSystem.Play2DCue("gau_explosion");
                    NuclearExplosion();
                    startNuclearBlast = false;
                    // Add rumble effect to controller
                    Rumble.StartRumble(nuclearBlastTimeSpan, currentLevel.nuclearBlastRumble, currentLevel.nuclearBlastRumble, true);
                }
                nuclearBlastTimer += elapsed;

                if (nuclearBlastTimer > nuclearBlastTimeSpan)
                {
                    ResetField();
                }
            }

            // Storm handling
            if (isStorm == true)
            {
                // Storms animate at 2000 ms per cycle. The habitable branch below can set
                // animationTimeSpan again on the same frame, and advances the timer itself there.
                animationTimeSpan = 2000;
                if (isHabitable == false)
                {
                    animationTimer += elapsed;
                }

                if (animationTimer > animationTimeSpan)
                {
                    animationTimer = 0;
                }
            }

            // Flood handling
            if (isFlooded == true)
            {
                // A flooded tile is held in a demolition state every frame. The construction block
                // below therefore counts down the demolition time and leaves stubbed land, and new
                // orders are refused while the flood lasts.
                isUnderConstruction = true;
                isDemolishing = true;
            }

            if (isHabitable == true)
            {
                // Stubbed land always runs at level 1. Code that indexes tables by level, such as
                // buildingSettings and influenceRadi, therefore never sees a level left over from
                // a removed building.
                if (currentBuildingEnum == Settings.BuildingEnumerator.StubbedLand) // Resetting levels to 1 so nothing break anywhere :D
                {
                    currentBuildingLevel = 1;
                    futureBuildingLevel = 1;
                    isOnFire = false;                   // Some times the fire spread to slums which leads to havoc in animations
                }

                /*--- Storm handling ---*/
                if (isStorm == true)
                {
                    if (wasDowngraded == false)
                    {
                        wasDowngraded = true;

                        // A level 1 building drops to level 0 here, and level 0 is not a valid
                        // table level. A nuclear plant is put back to level 1 so that
                        // NuclearExplosion reads a valid influenceRadi entry. Any other building
                        // is cleared.
                        currentBuildingLevel--;

                        if (currentBuildingLevel == 0)
                        {
                            if (currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantNuclear)
                            {
                                nuclearBlast = true;
                                currentBuildingLevel = 1;
                            }
                            else
                            {
                                ResetField();
                            }
                        }
                    }
                }
                else
                {
                    wasDowngraded = false;
                }
                /*------------------------------------------------------------------------*/

                if (currentBuildingEnum >= Settings.BuildingEnumerator.ChimneyStackCoal && currentBuildingEnum <= Settings.BuildingEnumerator.FactoryEnvironment) // Re growing slums
                {
                    // Tiles holding a building in this enum range are marked as able to take in
                    // slums later.
                    reGrowSlums = true;                     // Set the queue to regrow slums
                }

                // Animation speed
                if (currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantWind ||
                    futureBuildingEnum == Settings.BuildingEnumerator.PowerPlantWind)
                {
                    animationTimeSpan = 500;
                }
                else if (isStorm == true)
                {
                    animationTimeSpan = 2000;
                }
                else if (currentBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment ||
                         futureBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment)
                {
                    animationTimeSpan = 2000;
                }
                else if (currentBuildingEnum == Settings.BuildingEnumerator.WaterTower ||
                   futureBuildingEnum == Settings.BuildingEnumerator.WaterTower)
                {
                    animationTimeSpan = 2000;
                }
                else
                {
                    animationTimeSpan = 500;
                }

                // Increment timer for animation
                animationTimer += elapsed;                  // animationTimer for showing an animation for some buildings like powerplants
                // The timer restarts once it passes the span. Drawing code reads animationTimer as
                // the position inside the current cycle.
                if (animationTimer > animationTimeSpan)     // reset animation timer at the end of one animation cycle
                {
                    animationTimer = 0;
                }

                if (currentBuildingEnum == Settings.BuildingEnumerator.House | currentBuildingEnum == Settings.BuildingEnumerator.Slums)
                {
                    animationInfoTimer += elapsed;
                    if (animationInfoTimer >= animationInfoTimeSpan)
                    {
                        // The info display uses a random pause. On reaching 3000 ms, a timer still
                        // at or below 4000 gets a random 1000..6999 added, for example 3016 + 5000
                        // = 8016. It is then past 4000 and is not bumped again, and it returns to
                        // 0 once it reaches 13000.
                        if (animationInfoTimer <= 4000)
                        {
                            animationInfoTimer += GlobalSettings.random.Next(1000, 7000);
                        }
                        else if (animationInfoTimer >= 13000)
                        {
                            animationInfoTimer = 0;
                        }
                    }

                    if (hasCo2Reduction == true)
                    {
                        animationCo2ReductionTimer += elapsed;
                        // Each indicator is shown only for its time span. The matching "hadBefore"
                        // flag stops it from starting again.
                        if (animationCo2ReductionTimer > animationCo2ReductionTimeSpan)
                        {
                            hasCo2Reduction = false;
                        }
                    }
                    if (hasPopulationBonus == true)
                    {
                        animationPopulationBonusTimer += elapsed;
                        if (animationPopulationBonusTimer > animationPopulationBonusTimeSpan)
                        {
                            hasPopulationBonus = false;
                        }
                    }
                }


                // A flooded nuclear plant melts down rather than being demolished quietly by the
                // flood handling.
                if (isFlooded == true && currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantNuclear) // If nuclear power plant is flooded -> BOOM!
                {
                    nuclearBlast = true;
                }

                /*--- Increment some timers ---*/
                if (currentPopulation > 0)
                {
                    populationTimer += elapsed;             // Timer for incrementing the population
                }

                if (currentBuildingEnum != Settings.BuildingEnumerator.StubbedLand)
                {
                    // Counts how long the current building has stood. Slums use it to decide when
                    // to upgrade, and it is zeroed when population is passed into a tile.
                    buildingTimer += elapsed;               // Timer for upgrading the building. Needed for slums
                }
                /*------------------------------------------------------------------------*/

                if (isUnderConstruction == true)            // A building with construction is planned
                {
                    if (isDemolishing == true)
                    {
                        // The span is in milliseconds, with table values in seconds. Demolition
                        // uses the current building and level: at level 2 the time comes from
                        // column 28, so 5 would give 5000 ms. A build uses the future building and
                        // level, so an upgrade to level 3 reads column 26.
                        currentBuildTimeSpan = currentLevel.settings.buildingSettings[currentBuilding, 26 + currentBuildingLevel] * 1000;
                    }
                    else
                    {
                        currentBuildTimeSpan = currentLevel.settings.buildingSettings[futureBuilding, 23 + futureBuildingLevel] * 1000;
                    }
                    
                    currentBuildTimer += elapsed;
                    if (currentBuildTimer > currentBuildTimeSpan)
                    {
                        if (isUpgrading == true)            // If all is okay, upgrade the building and finished the construction
                        {
                            // An upgrade keeps the same building. Only the level rises once the
                            // timer runs out.
                            currentBuildingLevel++;
                            isUnderConstruction = false;
                            isUpgrading = false;
                        }
                        else if (isDemolishing == true)     // If a building is being removed
                        {
                            if (currentBuildingEnum == Settings.BuildingEnumerator.Forest) // Add / sub money for removing trees (1 for newborn trees and 1 for old trees)
                            {
                                // Clearing a forest adds the treeIncome entry for its level to the
                                // player's money, or takes it away.
                                currentLevel.currentMoney += Settings.treeIncome[currentBuildingLevel];
                            }

                            // After demolition the tile returns to level 1 stubbed land with no
                            // population and no pending order. reGrowSlums is cleared so the 10000
                            // ms regrowth wait starts again.
                            previousBuilding = currentBuilding;
                            previousBuildingEnum = (Settings.BuildingEnumerator)previousBuilding;
                            currentBuildingLevel = 1;
                            currentBuilding = (int)Settings.BuildingEnumerator.StubbedLand;
                            currentBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
                            currentPopulation = 0;
                            populationTimer = 0;
                            futureBuilding = -1;
                            reGrowSlums = false;
                            isUnderConstruction = false;
                            isDemolishing = false;
                        }
                        else                            // If not, build a new building
                        {
                            previousBuilding = currentBuilding;
                            currentBuilding = futureBuilding;
                            currentBuildingEnum = (Settings.BuildingEnumerator)futureBuilding;
                            futureBuilding = -1;
                            isUnderConstruction = false;
                            if (currentBuildingEnum >= Settings.BuildingEnumerator.ChimneyStackCoal
                                && currentBuildingEnum <= Settings.BuildingEnumerator.PowerPlantWater)
                            {
                                GlobalSettings.SoundSystem.Play2DCue("powerplant_online");
                            }
                            if (currentBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment)
                            {
                                GlobalSettings.SoundSystem.Play2DCue("ecologic");
                            }
                            if (currentBuildingEnum == Settings.BuildingEnumerator.FactoryConsumergoods)
                            {
                                GlobalSettings.SoundSystem.Play2DCue("mall_ready");
                            }
                            if (currentBuildingEnum == Settings.BuildingEnumerator.WaterTower)
                            {
                                GlobalSettings.SoundSystem.Play2DCue("watertower_online");
                            }

                        }
                        // Both values are reset so the next order starts from zero instead of
                        // finishing at once.
                        currentBuildTimeSpan = 0;
                        currentBuildTimer = 0;
                    }
                }
                
                // Empty land waits more than 10000 ms before it can take in slums again, and holds
                // no population while waiting.
                if (!reGrowSlums && currentBuildingEnum == Settings.BuildingEnumerator.StubbedLand)
                {
                    reGrowSlumsTimer += elapsed;
                    currentMaxPopulation = 0;
                    if (reGrowSlumsTimer > 10000)
                    {
                       reGrowSlums = true; 
                       reGrowSlumsTimer = 0;
                    }
                }
                else
                {
                    currentMaxPopulation = currentLevel.settings.buildingSettings[currentBuilding, 2 + currentBuildingLevel];
                }
                
                if (populationMovement)
                {
                    populationMovementTimer += elapsed;
                    if (populationMovementTimer > populationMovementTimeSpan)
                    {
                        populationMovement = false;
                        populationMovementTimer = 0;
                    }
                }

                // This cap is three above the base capacity but never more than 9. For example, a
                // base of 7 gives 9 instead of 10.
                maxMaxPopulation = currentMaxPopulation + 3;
                if (maxMaxPopulation > 9)
                {
                    maxMaxPopulation = 9;
                }

                // This building adds the coverage map values for consumer goods, water and power
                // to its capacity, and the total is capped at 9.
                if (currentBuilding == (int)Settings.BuildingEnumerator.House)
                {
                    if (hasConsumergoods == true)
                    {
                        currentMaxPopulation += currentLevel.consumerTileMap[positionY, positionX];
                    }
                    if (hasWater == true)
                    {
                        currentMaxPopulation += currentLevel.waterTileMap[positionY, positionX];
                    }
                    if (hasPower == true)
                    {
                        currentMaxPopulation += currentLevel.powerTileMap[positionY, positionX];
                    }
                    if (currentMaxPopulation > 9)
                    {
                        currentMaxPopulation = 9;
                    }
                }
                /*------------------------------------------------------------------------*/

                if (currentPopulation > 0)                  // Field is occupied
                {
                    // A partly filled tile grows every 3000 ms by the growth column for its level,
                    // column 0 at level 1. The clamp that follows keeps any overshoot from
                    // staying.
                    if (currentPopulation > 0 && currentPopulation < currentMaxPopulation && populationTimer > 3000)   // Field is occupied but not at maximum
                    {                                       // Upgrade or downgrade the population
                        currentPopulation += currentLevel.settings.buildingSettings[currentBuilding, -1 + currentBuildingLevel];
                        populationTimer = 0;
                    }
                    
                    if (currentPopulation > currentMaxPopulation) // If max population is reached, limit it
                    {
                        currentPopulation = currentMaxPopulation;
                    }

                    if (currentPopulation > 0 && currentPopulation == currentMaxPopulation) // Building is occupied and its population maxed out, now pass the population
                    {
                        // A full tile tries to hand one citizen to a neighbour every 3000 ms.
                        // Directions are tried in the order up, right, down, left, one per
                        // attempt, and populationPassDirection keeps its value between passes so
                        // the next pass carries on from there. At most three attempts are made per
                        // pass.
                        populationPassCounter = 0;
                        populationWasPassed = false;
                        populationPassTimer += elapsed;
                        if (populationPassTimer > 3000)
                        {
                            do
                            {
                                int newPositionX = 0;
                                int newPositionY = 0;

                                switch (populationPassDirection)
                                {
                                    case 0:                     // Up
                                        newPositionX = positionX;
                                        newPositionY = positionY - 1;
                                        populationPassDirection = 1;
                                        break;
                                    case 1:                     // Right
                                        newPositionX = positionX + 1;
                                        newPositionY = positionY;
                                        populationPassDirection = 2;
                                        break;
                                    case 2:                     // Down
                                        newPositionX = positionX;
                                        newPositionY = positionY + 1;
                                        populationPassDirection = 3;
                                        break;
                                    case 3:                     // Left
                                        newPositionX = positionX - 1;
                                        newPositionY = positionY;
                                        populationPassDirection = 0;
                                        break;
                                }

                                // The map is treated as 32 by 32 tiles. Clamping turns an off-map
                                // neighbour into the border tile, so at an edge the attempt can
                                // hit this tile, which already has population and is skipped.
                                if (newPositionX < 0)
                                {
                                    newPositionX = 0;
                                }
                                if (newPositionX > 31)
                                {
                                    newPositionX = 31;
                                }
                                if (newPositionY < 0)
                                {
                                    newPositionY = 0;
                                }
                                if (newPositionY > 31)
                                {
                                    newPositionY = 31;
                                }

                                populationMovement = false;

                                // A target must be empty, have water, be habitable, be ready to
                                // regrow slums and have no construction. It starts with one
                                // citizen, and its timers are zeroed so it does not grow or
                                // upgrade at once.
                                if (currentLevel.currentFields[newPositionY, newPositionX].currentPopulation == 0 &&
                                    currentLevel.currentFields[newPositionY, newPositionX].hasWater == true &&
                                    currentLevel.currentFields[newPositionY, newPositionX].isHabitable == true &&
                                    currentLevel.currentFields[newPositionY, newPositionX].reGrowSlums &&
                                    currentLevel.currentFields[newPositionY, newPositionX].isUnderConstruction == false)
                                {
                                    currentLevel.currentFields[newPositionY, newPositionX].currentPopulation = 1;
                                    currentLevel.currentFields[newPositionY, newPositionX].populationTimer = 0;
                                    currentLevel.currentFields[newPositionY, newPositionX].buildingTimer = 0;
                                    populationWasPassed = true;
                                    populationMovement = true;
                                    populationMovementDirection = (Settings.Directions)populationPassDirection - 1;
                                }
                                populationPassCounter++;

                                if (populationPassCounter == 3) // No other field found ... escape the do-while loop
                                {
                                    populationWasPassed = true;
                                }

                            } while (populationWasPassed == false);

                            populationPassTimer = 0; // Time to reset the timer

                        }
                    }

                    // Slums upgrade on their own, only up to level 3. They must be full and must
                    // have stood longer than the build time in column 23 + level.
                    if (currentBuildingEnum == Settings.BuildingEnumerator.Slums && currentBuildingLevel < 3 && currentPopulation >= currentMaxPopulation
                        && buildingTimer > currentLevel.settings.buildingSettings[currentBuilding , 23 + currentBuildingLevel] * 1000) // Slums maxed out, now it can upgrade
                    {
                        currentBuildingLevel++;
                        buildingTimer = 0;
                        populationTimer = 0;
                    }

                    // Free spot in slums or forest? Expand slums!
                    if (currentPopulation > 0)
                    {
                        // A populated tile of empty land or forest that is ready to regrow becomes
                        // level 1 slums, and any pending order on it is dropped.
                        if (currentBuildingEnum == Settings.BuildingEnumerator.StubbedLand || currentBuildingEnum == Settings.BuildingEnumerator.Forest)
                        {
                            if (reGrowSlums == true)
                            {
                                currentBuilding = (int)Settings.BuildingEnumerator.Slums;
                                currentBuildingEnum = Settings.BuildingEnumerator.Slums;
                                currentBuildingLevel = 1;
                                populationTimer = 0;
                                isOnFire = false;
                                isUnderConstruction = false;
                                isUpgrading = false;
                                isDemolishing = false;
                            }
                        }
                    }

                    // Adds one citizen each frame. The capacity clamp in the next frame limits
                    // this to the tile's maximum.
                    if (level4Mall == true)
                    {
                        currentPopulation++;
                    }

                }

                if (currentBuildingEnum == Settings.BuildingEnumerator.Forest && isOnFire == true)
                {
                    forestTimer += elapsed;

                    // A burning forest turns into empty land after 40000 ms.
                    if (forestTimer > 40000)
                    {
                        isOnFire = false;
                        currentPopulation = 0;
                        currentBuilding = (int)Settings.BuildingEnumerator.StubbedLand;
                        currentBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
                        forestTimer = 0;
                    }
                }

            }

            /*--- Update status of field type ---*/
            hasWater = false;
            hasPower = false;
            hasConsumergoods = false;
            hasEnvironment = false;

            hasFutureWater = false;
            hasFuturePower = false;
            hasFutureConsumergoods = false;
            hasFutureEnvironment = false;

            if (isHabitable == true)
            {
                if (currentFieldType == (int)Settings.FieldTypes.river)
                {
                    hasWater = true;
                }
                if (currentLevel.waterTileMap[positionY, positionX] == 1)
                {
                    hasWater = true;
                }
                if (currentLevel.powerTileMap[positionY, positionX] == 1)
                {
                    hasPower = true;
                }
                if (currentLevel.consumerTileMap[positionY, positionX] > 0)
                {
                    hasConsumergoods = true;
                    // Consumer goods coverage shows the population bonus indicator only once per
                    // house tile, because hadPopulationBonusBefore is never cleared here.
                    if (hadPopulationBonusBefore == false && currentBuildingEnum == Settings.BuildingEnumerator.House)
                    {
                        hasPopulationBonus = true;
                        hadPopulationBonusBefore = true; // Set the flag to true for not showing the indicator again
                    }
                }
                if (currentLevel.environmentTileMap[positionY, positionX] == 1)
                {
                    hasEnvironment = true;
                    if (hadCo2ReductionBefore == false && currentBuildingEnum == Settings.BuildingEnumerator.House)
                    {
                        hasCo2Reduction = true;
                        hadCo2ReductionBefore = true; // Set the flag to true for not showing the indicator again
                    }
                }
                /*--- Update status of the field type --- */

                /*--- Update the status of the new future type ---*/
                if (currentLevel.futureWaterTileMap[positionY, positionX] == 1)
                {
                    hasFutureWater = true;
                }
                if (currentLevel.futurePowerTileMap[positionY, positionX] == 1)
                {
                    hasFuturePower = true;
                }
                if (currentLevel.futureConsumerTileMap[positionY, positionX] > 0)
                {
                    hasFutureConsumergoods = true;
                }

                if (currentLevel.futureEnvironmentTileMap[positionY, positionX] == 1)
                {
                    hasFutureEnvironment = true;
                }
                /*--- Update the status of the new future type ---*/

                if (currentPopulation > 0 && hasWater == false) // no water field, no life; let the dead rest in peace
                {
                    currentPopulation = 0;
                }

                // Level 4 handling
                if (currentBuildingEnum == Settings.BuildingEnumerator.FactoryConsumergoods ||
                    currentBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment)
                {
                    level4Bonus = true;
                    // The level 4 bonus holds only while all eight neighbours are houses.
                    // Otherwise it is taken away from all eight. The result is written again every
                    // frame.
                    for (int index1 = 0; index1 < surroundingFields.GetLength(0); index1++)
                    {
                        if (currentLevel.currentFields[surroundingFields[index1, 0], surroundingFields[index1, 1]].currentBuildingEnum !=
                            Settings.BuildingEnumerator.House)
                        {
                            level4Bonus = false;
                        }
                    }

                    if (level4Bonus == true)
                    {
                        for (int index1 = 0; index1 < surroundingFields.GetLength(0); index1++)
                        {
                            if (currentBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment)
                            {
                                currentLevel.currentFields[surroundingFields[index1, 0], surroundingFields[index1, 1]].level4Environment = true;
                            }
                            if (currentBuildingEnum == Settings.BuildingEnumerator.FactoryConsumergoods)
                            {
                                currentLevel.currentFields[surroundingFields[index1, 0], surroundingFields[index1, 1]].level4Mall = true;
                            }
                        }
                    }
                    else
                    {
                        for (int index1 = 0; index1 < surroundingFields.GetLength(0); index1++)
                        {
                            if (currentBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment)
                            {
                                currentLevel.currentFields[surroundingFields[index1, 0], surroundingFields[index1, 1]].level4Environment = false;
                            }
                            if (currentBuildingEnum == Settings.BuildingEnumerator.FactoryConsumergoods)
                            {
                                currentLevel.currentFields[surroundingFields[index1, 0], surroundingFields[index1, 1]].level4Mall = false;
                            }
                        }
                    }
                }
                /*------------------------------------------------------------------------*/
            }
            /*------------------------------------------------------------------------*/

        }

        /// <summary>
        /// Method for the nuclear blast, regarding the surrounding fields
        /// </summary>
        public void NuclearExplosion()
        {
            int newPositionX = 0;
            int newPositionY = 0;

            // Nuclear meltdown
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    // Each Settings.influenceRadi entry is a 5x5 mask for this building and level.
                    // Settings.radiiMapping turns a mask index into a tile offset. Targets are
                    // clamped to 0..31, so near an edge the cells off the map fall onto the border
                    // tile.
                    if (Settings.influenceRadi[currentBuildingLevel][currentBuilding][x, y] == 1)
                    {
                        newPositionX = Settings.radiiMapping[x] + positionX;
                        newPositionY = Settings.radiiMapping[y] + positionY;

                        if (newPositionX >= 32)
                        {
                            newPositionX = 31;
                        }
                        if (newPositionX < 0)
                        {
                            newPositionX = 0;
                        }
                        if (newPositionY >= 32)
                        {
                            newPositionY = 31;
                        }
                        if (newPositionY < 0)
                        {
                            newPositionY = 0;
                        }

                        // Only the building, the population and the fire flag are changed on hit
                        // tiles. Level and timers are left as they are.
                        currentLevel.currentFields[newPositionY, newPositionX].currentBuilding = (int)Settings.BuildingEnumerator.StubbedLand;
                        currentLevel.currentFields[newPositionY, newPositionX].currentPopulation = 0;
                        currentLevel.currentFields[newPositionY, newPositionX].isOnFire = false;
                    }
                }
            }
        }

        /// <summary>
        /// Calculator for income
        /// </summary>
        /// <returns>current Income as integer</returns>
        public int CalculateIncome()
        {
            currentIncome = 0;
            if (hasPower == true && currentBuildingEnum == Settings.BuildingEnumerator.House)
            {
                // Only powered houses earn money: population times the income column. For example,
                // 4 citizens at a rate of 3 give 12.
                currentIncome = currentPopulation * currentLevel.settings.buildingSettings[currentBuilding, 17 + currentBuildingLevel];
            }
            if (currentIncome > 0)
            {
                hasIncome = true;
            }
            else
            {
                hasIncome = false;
            }
            return currentIncome;
        }

        /// <summary>
        /// Calculator for building costs
        /// </summary>
        /// <returns>calculated costs</returns>
        public int CalculateCosts()
        {
            // Houses and slums have no running cost. Every other building pays the column 20 +
            // level value, which does not depend on population.
            if (currentBuildingEnum == Settings.BuildingEnumerator.House | currentBuildingEnum == Settings.BuildingEnumerator.Slums)
            {
                return 0;
            }
            else
            {
                return currentLevel.settings.buildingSettings[currentBuilding, 20 + currentBuildingLevel];
            }
        }

        /// <summary>
        /// Calculator for Co2
        /// </summary>
        /// <returns>calculated co2</returns>
        public int CalculateCo2()
        {
            currentCo2Output = 0;
            // The base output is population times the per-citizen column. A house with environment
            // coverage also adds the environment factory's column for the same level, and the
            // level 4 bonus takes off 2 per citizen. Buildings other than empty land, slums,
            // houses and environment factories use a flat value from the table instead of the
            // population product.
            currentCo2Output = currentPopulation * currentLevel.settings.buildingSettings[currentBuilding, 5 + currentBuildingLevel];
            if (hasEnvironment && currentBuilding == (int)Settings.BuildingEnumerator.House)
            {
                currentCo2Output += currentPopulation * currentLevel.settings.buildingSettings[(int)Settings.BuildingEnumerator.FactoryEnvironment, 5 + currentBuildingLevel];
                if (level4Environment == true)
                {
                    currentCo2Output -= currentPopulation * 2;
                }
            }
            else if (currentBuilding != (int)Settings.BuildingEnumerator.StubbedLand &&
                currentBuilding != (int)Settings.BuildingEnumerator.Slums &&
                currentBuilding != (int)Settings.BuildingEnumerator.House &&
                currentBuilding != (int)Settings.BuildingEnumerator.FactoryEnvironment)
            {
                currentCo2Output = currentLevel.settings.buildingSettings[currentBuilding, 5 + currentBuildingLevel];
            }
            return currentCo2Output;
        }

        /// <summary>
        /// Resetting field, to restore buildings into the original state when the world gets flooded
        /// </summary>
        public void ResetField()
        {
            // Puts the tile back to clean level 1 stubbed land. Disasters and the field type
            // change use it. It also re-arms the nuclear blast so a later plant can explode again.
            currentBuilding = (int)Settings.BuildingEnumerator.StubbedLand;
            currentBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
            currentBuildingLevel = 1;
            futureBuildingLevel = 1;
            currentPopulation = 0;
            isOnFire = false;
            isUnderConstruction = false;
            isUpgrading = false;
            isDemolishing = false;
            reGrowSlums = false;
            populationMovement = false;
            futureBuilding = (int)Settings.BuildingEnumerator.StubbedLand;
            futureBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
            currentBuildTimer = 0;
            nuclearBlast = false;
            startNuclearBlast = true;
            nuclearBlastTimer = 0;
            animationInfoTimer = 0;
        }

        /// <summary>
        /// method for building / upgrading / removing buildings.
        /// important distinction if the field is free 
        /// or just an upgrade to a building is requested
        /// </summary>
        /// <param name="newBuilding">Building to place as readable enum</param>
        /// <returns>returns a state for the game instance to play a sound or show a graphic to the player</returns>
        public Settings.PlacingStates PlaceNewBuilding(Settings.BuildingEnumerator newBuilding)
        {
            // Both costs are looked up at the current level. Build cost is column 8 + level and
            // upgrade cost is the next column, so level 1 reads columns 9 and 10. BuildNewBuilding
            // and UpgradeBuilding read these cached values, so they should be reached through this
            // method.
            buildCosts = currentLevel.settings.buildingSettings[(int)newBuilding, 8 + currentBuildingLevel];
            upgradeCosts = currentLevel.settings.buildingSettings[(int)newBuilding, 8 + currentBuildingLevel + 1];

            // Nothing can be placed on field types below 30.
            if ((int)currentFieldTypeEnum >= 30) // flooded buildings do not exist!
            {
                // The same building chosen again means an upgrade, but only below level 3 and
                // below the mode's limit for that building. A limit of 0 blocks the building
                // entirely.
                if (currentBuildingEnum == newBuilding && currentBuildingLevel < 3 && 
                    newBuilding != Settings.BuildingEnumerator.Slums) 
                {   // We want to upgrade, if there is currently a building that is not level 3 and its not a slum
                    if (GlobalSettings.isFreeMode)
                    {
                            if (currentBuildingLevel < GlobalSettings.playerSettings.playerFreeModeBuildLimitations[(int)newBuilding] && GlobalSettings.playerSettings.playerFreeModeBuildLimitations[(int)newBuilding] != 0) // Upgrade the building
                            {
                                return UpgradeBuilding();
                            }
                    }
                    else
                    {
                        if (currentBuildingLevel < Settings.allLevelSettings[currentLevel.levelID].buildLimitations[(int)newBuilding] && Settings.allLevelSettings[currentLevel.levelID].buildLimitations[(int)newBuilding] != 0) // Upgrade the building
                        {
                            return UpgradeBuilding();
                        }
                    }

                }
                
                if(currentBuildingEnum == Settings.BuildingEnumerator.StubbedLand) // We build something on free land
                {
                    // On river tiles only a house, a water power plant or stubbed land can be
                    // placed. The water power plant is allowed only on river tiles.
                    if(currentFieldTypeEnum == Settings.FieldTypes.river) // Because we place it on a river field, we can only build water related buildings and stubbed land
                    {
                        if (newBuilding == Settings.BuildingEnumerator.House || 
                            newBuilding == Settings.BuildingEnumerator.PowerPlantWater || 
                            newBuilding == Settings.BuildingEnumerator.StubbedLand)
                        { // Some more limitations for creating buildings
                            if (GlobalSettings.isFreeMode)
                            {
                                if (GlobalSettings.playerSettings.playerFreeModeBuildLimitations[(int)newBuilding] != 0)
                                {
                                    return BuildNewBuilding(newBuilding);
                                }
                            }
                            else
                            {
                                if (Settings.allLevelSettings[currentLevel.levelID].buildLimitations[(int)newBuilding] != 0)
                                {
                                    return BuildNewBuilding(newBuilding);
                                }
                            }

                        }
                    }
                    else if(newBuilding != Settings.BuildingEnumerator.Slums && 
                            newBuilding != Settings.BuildingEnumerator.PowerPlantWater)
                    {
                        if (GlobalSettings.isFreeMode)
                        {
                            if (GlobalSettings.playerSettings.playerFreeModeBuildLimitations[(int)newBuilding] != 0)
                            {
                                return BuildNewBuilding(newBuilding);
                            }
                        }
                        else
                        {
                            if (Settings.allLevelSettings[currentLevel.levelID].buildLimitations[(int)newBuilding] != 0)
                            {
                                return BuildNewBuilding(newBuilding);
                            }
                        }
                    }
                }
                
                // Choosing slums is treated as a removal order. It is allowed only when the level
                // permits stubbed land.
                if (newBuilding == Settings.BuildingEnumerator.Slums && Settings.allLevelSettings[currentLevel.levelID].buildLimitations[(int)Settings.BuildingEnumerator.StubbedLand] != 0) // We want to remove a building 
                {
                    return RemoveBuilding();
                }
            }
            return Settings.PlacingStates.Impossible;       // Building building placement, requested status for the game instance to play a sound
        }

        /// <summary>
        /// Method for upgrading or placing new buildings
        /// </summary>
        /// <param name="newBuilding"></param>
        /// <returns></returns>
        public Settings.PlacingStates PlaceNewBuilding(int newBuilding)
        {
            // Integer overload. The value is cast to the enum without a range check.
            return PlaceNewBuilding((Settings.BuildingEnumerator)newBuilding);
        }

        /// <summary>
        /// Method for upgrading current building
        /// </summary>
        /// <returns></returns>
        public Settings.PlacingStates UpgradeBuilding()
        {
            // Money is checked before the construction state, so a player short of money gets
            // NotEnoughMoney even while building. The cost is paid up front, at the start.
            if (upgradeCosts <= currentLevel.currentMoney)
            {
                if (!isUnderConstruction && !isUpgrading)
                {
                    isUnderConstruction = true;
                    isUpgrading = true;
                    futureBuildingLevel = currentBuildingLevel + 1;
                    futureBuilding = currentBuilding;
                    futureBuildingEnum = (Settings.BuildingEnumerator)currentBuilding;
                    currentLevel.currentMoney -= upgradeCosts;
                    if (currentBuildingEnum != Settings.BuildingEnumerator.Forest)
                    {
                        GlobalSettings.SoundSystem.Play2DCue("construction");
                    }
                    return Settings.PlacingStates.Ok;
                }
                else
                {
                    return Settings.PlacingStates.UnderConstruction;
                }
            }
            else
            {
                return Settings.PlacingStates.NotEnoughMoney;
            }
        }

        /// <summary>
        /// Method for building a new building
        /// </summary>
        /// <param name="newBuilding">building to build as readable enum</param>
        /// <returns></returns>
        public Settings.PlacingStates BuildNewBuilding(Settings.BuildingEnumerator newBuilding)
        {
            if (buildCosts <= currentLevel.currentMoney)
            {
                // A new order is accepted only when no construction is running. The new building
                // always starts at level 1.
                if (!isUnderConstruction)
                {
                    isUnderConstruction = true;
                    futureBuilding = (int)newBuilding;
                    futureBuildingLevel = 1;
                    currentLevel.currentMoney -= buildCosts;
                    if (newBuilding != Settings.BuildingEnumerator.Forest)
                    {
                        GlobalSettings.SoundSystem.Play2DCue("construction");
                    }
                    return Settings.PlacingStates.Ok;
                }
                else
                {
                    return Settings.PlacingStates.UnderConstruction;
                }
            }
            else
            {
                return Settings.PlacingStates.NotEnoughMoney;
            }
        }

        /// <summary>
        /// Method for removing a building
        /// </summary>
        /// <returns></returns>
        public Settings.PlacingStates RemoveBuilding()
        {
            // Removal is free and goes through the demolition timer. Burning tiles, tiles with a
            // running order and empty land cannot be removed.
            if (isUnderConstruction == false && isDemolishing == false && isOnFire == false && currentBuildingEnum != Settings.BuildingEnumerator.StubbedLand)
            {
                if (currentBuildingEnum == Settings.BuildingEnumerator.Forest)
                {
                    GlobalSettings.SoundSystem.Play2DCue("woodcutting");
                }
                else
                {
                    GlobalSettings.SoundSystem.Play2DCue("demolition");
                }
                futureBuilding = (int)Settings.BuildingEnumerator.StubbedLand;
                futureBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
                isUnderConstruction = true;
                isDemolishing = true;

                return Settings.PlacingStates.Ok;
            }
            else if (isOnFire)
            {
                return Settings.PlacingStates.FieldOneFire;
            }
            else if (isUnderConstruction | isDemolishing)
            {
                return Settings.PlacingStates.UnderConstruction;
            }
            else
            {
                return Settings.PlacingStates.Impossible;
            }
        }
    }
}
