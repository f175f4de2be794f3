/*
 * Loads every model named in modelXNames, files each under its name and under the category marker
 * that precedes it, then turns the game state into per-model lists of world matrices each frame.
 * LoadContent fills the modelX array and the name tables. The Connect methods then link each model
 * to its _Trans, _Add and _Anim companions and to its texture, and they have to run before
 * InitializeModels uses those companions. InitializeModels places the cursor, the arrow and a 32
 * by 32 grid of level fields. Each placement goes through InitializeModel, which builds a matrix,
 * culls it against the camera frustum and appends it to the model's InstanceTransforms.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// A game component whose Draw adds nothing of its own; its output is the instance data that
    /// InitializeModels leaves on each loaded model. Most working values live in fields shared by
    /// InitializeModels and InitializeModel, so calls to the two must never overlap or interleave.
    /// </summary>
    public class ModelManager : DrawableGameComponent
    {
        /// <summary>
        /// Stored by the constructor. LoadContent loads every model through it and UnloadContent
        /// releases everything it holds.
        /// </summary>
        ContentManager contentManager;
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Loaded models, one per non-marker name and in list order, so a model's index is its list
        /// position minus the number of '@' markers before it. Index arithmetic such as
        /// Powerplant_Coal_1 plus level minus one depends on the three levels, and the three house
        /// variants per level, sitting next to each other in modelXNames.
        /// </summary>
        public ModelX[] modelX;
        /// <summary>
        /// Per-model count of placements that passed the frustum test in the current
        /// InitializeModels pass, indexed like modelX. It is cleared at the start of each pass,
        /// raised in InitializeModel and copied into each model's InstanceTransformsLength at the
        /// end.
        /// </summary>
        public int[] modelXAmountArray;

        /// <summary>
        /// Maps every loaded name, plus the level aliases made from '_123' names, to its index in
        /// modelX; GetModelX and GetModelXNumber read only this table. The load factor of 0.2 keeps
        /// the table sparse, trading memory for fewer collisions. Hashtable.Add throws on a
        /// repeated key, so names in modelXNames, aliases included, must be unique.
        /// </summary>
        private Hashtable modelXHashtable = new Hashtable(500, 0.2f);

        /// <summary>
        /// Per-category tables filled by LoadContent. They map the same names to the same indexes
        /// as modelXHashtable but hold only the models listed under one marker.
        /// </summary>
        private Hashtable modelXBasicHashtable = new Hashtable(500, 0.2f);
        private Hashtable modelXTransparentHashtable = new Hashtable(100, 0.2f);
        private Hashtable modelXAdditionalHashtable = new Hashtable(100, 0.2f);
        private Hashtable modelXAnimationHashtable = new Hashtable(100, 0.2f);

        // Models XNA Content
        private string[] modelXNames = 
        { 
            // Models basic
            "@Basic",

            "Arrow_Red_Trans",
                "Arrow_Green_Trans",
                "Arrow_Blue_Trans",
                "Arrow_Yellow_Trans",

            "Bulldozer",  //000

            "Human", // 012
            "Stilts",

            "Vegetation_Tree_1",
            "Vegetation_Tree_2",
            "Vegetation_Tree_3",  //011

            "Powerplant_Coal_1",
            "Powerplant_Coal_2",
            "Powerplant_Coal_3", // 012
            "Powerplant_Gas_1",
            "Powerplant_Gas_2",
            "Powerplant_Gas_3", // 012
            "Powerplant_Wind_1",
            "Powerplant_Wind_2",
            "Powerplant_Wind_3", // 012
            "Powerplant_Nuclear_1",
            "Powerplant_Nuclear_2",
            "Powerplant_Nuclear_3", // 012
            "Powerplant_Solar_1",
            "Powerplant_Solar_2",
            "Powerplant_Solar_3", // 012
            "Powerplant_River_1",
            "Powerplant_River_2",
            "Powerplant_River_3", // 012
            "Watertower_1",
            "Watertower_2",
            "Watertower_3", // 012

            "House_1_1",
            "House_1_2",
            "House_1_3", // 012
            "House_2_1",
            "House_2_2",
            "House_2_3", // 012
            "House_3_1",
            "House_3_2",
            "House_3_3", // 012

            "Factory_Mall_1",
            "Factory_Mall_2",
            "Factory_Mall_3", // 012
            "Factory_Ecologic_1",
            "Factory_Ecologic_2",
            "Factory_Ecologic_3", // 012

            "Slums_Inland_1",
            "Slums_Inland_2",
            "Slums_Inland_3", // 012

            "Slums_River_1",
            "Slums_River_2",
            "Slums_River_3", // 012

                "Powerplant_Wind_1_Static",
                "Powerplant_Wind_2_Static",
                "Powerplant_Wind_3_Static", // 012
                "Powerplant_River_1_Static",
                "Powerplant_River_2_Static",
                "Powerplant_River_3_Static", // 012
                "Factory_Mall_1_Static",
                "Factory_Mall_2_Static",
                "Factory_Mall_3_Static", // 012

            // Models with Transparencies
            "@Transparent",
                "Cross_Black_Trans",
                "Cursor_Red_Trans",
                "Cursor_Green_Trans",
                "Cursor_Yellow_Trans",
                "Stilts_Trans",

            "Vegetation_Tree_1_Trans",
            "Vegetation_Tree_2_Trans",
            "Vegetation_Tree_3_Trans",

            "Factory_Ecologic_1_Trans",
            "Factory_Ecologic_2_Trans",
            "Factory_Ecologic_3_Trans",

            "House_1_1_Trans",
            "House_1_2_Trans",
            "House_1_3_Trans",
            "House_2_1_Trans",
            "House_2_2_Trans",
            "House_2_3_Trans",
            "House_3_1_Trans",
            "House_3_2_Trans",
            "House_3_3_Trans",

            "Watertower_1_Trans",
            "Watertower_2_Trans",
            "Watertower_3_Trans",

                "Tornado_Cone_Big",
                "Tornado_Cone_Small",

                // Models with Additionals
                "@Additional",

                "House_1_1_Add",
                "House_1_2_Add",
                "House_1_3_Add",
                "House_2_1_Add",
                "House_2_2_Add",
                "House_2_3_Add",
                "House_3_1_Add",
                "House_3_2_Add",
                "House_3_3_Add",

                "Slums_River_1_Add",
                "Slums_River_2_Add",
                "Slums_River_3_Add",

                "Powerplant_Wind_1_Add",
                "Powerplant_Wind_2_Add",
                "Powerplant_Wind_3_Add",

                // Models with Animations
                "@Animation",

                "Powerplant_Wind_123_Anim",
                "Powerplant_River_123_Anim",
                "Factory_Mall_123_Anim"
        };

        /// <summary>
        /// Fixed height for things on river cells: humans and storms are set to it, buildings stand
        /// on it and water power plants sit 15 below it. As a public static, a change here moves
        /// every river placement at once.
        /// </summary>
        public static float StiltsHeight = 27f;
        public static int ModelXAmount = 0;
        /// <summary>
        /// Holds "category: name" of the model whose load has just completed, for example "Basic:
        /// Human"; as a public static it can be read from outside the class.
        /// </summary>
        public static string CurrentLoadingModel = "";


        private Game game;

        /// <summary>
        /// Last GameTime passed to Update. It stays null until the first Update, and every
        /// time-driven spin, bob and animation in InitializeModels is skipped while it is null.
        /// </summary>
        private GameTime gameTime;

        /// <summary>
        /// False until the first InitializeModels call allocates the instance arrays and the count
        /// array, then true for the rest of the component's life.
        /// </summary>
        private bool firstTime = false;

        // translation without additional X and Z offset
        private Vector3 modelXCenterTranslation = Vector3.Zero;

        // translation with additional X and Z offset    
        private Vector3 modelXCenterTranslationPlusOffset = Vector3.Zero;

        // initial translation of model            
        private Vector3 modelXOrigin = Vector3.Zero;

        /// <summary>
        /// Offset of the current grid cell from modelXOrigin, advanced cell by cell in the
        /// InitializeModels loop. InitializeModel reads its X and Z to vary trees, so a tree placed
        /// outside the loop sees the values set at the start of the pass.
        /// </summary>
        private Vector3 modelXTranslation = Vector3.Zero;
        /// <summary>
        /// Origin plus cell offset, summed once per cell. The animation and Factory_Ecologic
        /// branches shift it in place, so parts drawn after them in the same cell start from the
        /// shifted point.
        /// </summary>
        private Vector3 modelXOriginPlusTranslation = Vector3.Zero;

        /// <summary>
        /// Lighting grades written into house instance matrices. One is used when the field has
        /// power and the other when it has none; the unused one is 0.
        /// </summary>
        private int populationGradeWithLight;
        private int populationGradeWithoutLight;

        /// <summary>
        /// Only Y is used: the rising offset of the tree an upgrading forest adds, kept apart from
        /// modelXCenterTranslation so the existing trees stay at rest.
        /// </summary>
        private Vector3 modelXFutureCenterTranslation = Vector3.Zero;
        private Vector3 modelXFutureCenterTranslationPlusOffset = Vector3.Zero;
        private Vector3 modelXFutureOrigin = Vector3.Zero;
        private Vector3 modelXFutureTranslation = Vector3.Zero;
        private Vector3 modelXFutureOriginPlusTranslation = Vector3.Zero;

        /// <summary>
        /// Scratch positions for the arrow, the cursor, humans and storms; each is fully rewritten
        /// before it is passed by ref to InitializeModel.
        /// </summary>
        private Vector3 arrowPosition = Vector3.Zero;
        private Vector3 cursorPosition = Vector3.Zero;
        private Vector3 humanPosition = Vector3.Zero;
        private Vector3 stormPosition = Vector3.Zero;

        /// <summary>
        /// Rebuilt from the camera's View times Projection at the start of each InitializeModels
        /// call; InitializeModel tests every placement against it.
        /// </summary>
        private BoundingFrustum viewFrustum;
        /// <summary>
        /// Reused culling sphere whose center and radius are rewritten in every InitializeModel
        /// call.
        /// </summary>
        private BoundingSphere intersectSphere;
        private ContainmentType intersectResult;

        // frustum vars
        private Vector3 transformedCenter = Vector3.Zero;

        // pre-calcuted matrices for memory reducing
        private Matrix modelXCenterTranslationMatrix = Matrix.Identity;
        /// <summary>
        /// Scratch matrices overwritten in every InitializeModel call. Nothing carries over from
        /// one call to the next, but because they are fields, two calls must not run at once.
        /// </summary>
        private Matrix modelXRotationXMatrix = Matrix.Identity;
        private Matrix modelXRotationYMatrix = Matrix.Identity;
        private Matrix modelXRotationZMatrix = Matrix.Identity;
        private Matrix scaleMatrix = Matrix.Identity;
        private Matrix translationMatrix = Matrix.Identity;

        /// <summary>
        /// Intermediate products of the matrix chain. multiplicatonResultMatrix ends up as the
        /// instance's world matrix, and the first two slots are reused for the camera-adjusted
        /// transform once the world matrix is done.
        /// </summary>
        private Matrix multiplicatonFactorOneMatrix = Matrix.Identity;
        private Matrix multiplicatonFactorTwoMatrix = Matrix.Identity;
        private Matrix multiplicatonFactorThreeMatrix = Matrix.Identity;
        private Matrix multiplicatonFactorFourMatrix = Matrix.Identity;
        private Matrix multiplicatonResultMatrix = Matrix.Identity;


        // tree variables
        private float treeColor;


        /// <summary>
        /// Keeps the game, the content manager and the graphics device. Nothing is loaded here;
        /// LoadContent does that when the component is initialized.
        /// </summary>
        public ModelManager(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice)
            : base(game)
        {
            this.game = game;
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
        }

        /// <summary>
        /// Creates the frustum and the sphere before base.Initialize, which for a
        /// DrawableGameComponent leads on to LoadContent. The identity matrix is a placeholder that
        /// InitializeModels replaces with the camera's matrices.
        /// </summary>
        public override void Initialize()
        {
            // create view frustum for using frustum culling
            this.viewFrustum = new BoundingFrustum(Matrix.Identity);
            this.intersectSphere = new BoundingSphere();

            base.Initialize();
        }

        /// <summary>
        /// Loads each model in list order and files it. A name starting with '@' loads nothing and
        /// only switches the current category, so every model after a marker belongs to it until
        /// the next marker. The loaded count i falls behind the list index j by one per marker, and
        /// the array is trimmed to i at the end.
        /// </summary>
        protected override void LoadContent()
        {
            // Sized to the whole name list, markers included, because the number of real models is
            // not known until the loop ends.
            modelX = new ModelX[modelXNames.Length];

            int i = 0;
            string modelXCategory = "";
            for (int j = 0; j < modelXNames.Length; j++)
            {
                // A marker such as '@Animation' becomes the category 'Animation' once its leading
                // '@' is dropped.
                if (modelXNames[j].StartsWith("@"))
                {
                    modelXCategory = modelXNames[j].Substring(1, modelXNames[j].Length - 1);

                    if (modelXCategory == "Transparent")
                    {
                        // At this marker j counts the single @Basic marker plus every basic model
                        // before it, so j - 1 is the number of basic models.
                        ModelXAmount = j - 1;
                    }
                }
                else
                {
                    // The asset path is "Model\\" plus the list name. A missing asset makes
                    // ContentManager.Load throw ContentLoadException, which ends the loop.
                    modelX[i] = contentManager.Load<ModelX>("Model\\" + modelXNames[j]);
                    modelX[i].Name = modelXNames[j];
                    CurrentLoadingModel = modelXCategory + ": " + modelXNames[j];

                    foreach (ModelXPart modelXPart in modelX[i].modelXParts)
                    {
                        modelXPart.Name = modelX[i].Name;
                    }

                    // The table stores the index into modelX rather than the model, so every
                    // lookup goes through the array.
                    modelXHashtable.Add(modelXNames[j], i);

                    // A name with '_123' stands for one model shared by levels 1 to 3.
                    // 'Powerplant_Wind_123_Anim' also registers 'Powerplant_Wind_1_Anim',
                    // '_2_Anim' and '_3_Anim', all pointing at the same index.
                    if (modelXNames[j].Contains("_123"))
                    {
                        modelXHashtable.Add(modelXNames[j].Replace("_123", "_1"), i);
                        modelXHashtable.Add(modelXNames[j].Replace("_123", "_2"), i);
                        modelXHashtable.Add(modelXNames[j].Replace("_123", "_3"), i);
                    }

                    // Sets the category flag and fills the category table. InitializeModels later
                    // draws a cell's main model only when its Basic or Transparent flag is set.
                    if (modelXCategory == "Basic")
                    {
                        modelX[i].Basic = true;
                        modelXBasicHashtable.Add(modelXNames[j], i);
                    }
                    else if (modelXCategory == "Additional")
                    {
                        modelX[i].Additional = true;
                        modelXAdditionalHashtable.Add(modelXNames[j], i);
                    }
                    else if (modelXCategory == "Animation")
                    {
                        modelX[i].Animation = true;
                        modelXAnimationHashtable.Add(modelXNames[j], i);

                        if (modelXNames[j].Contains("_123"))
                        {
                            modelXAnimationHashtable.Add(modelXNames[j].Replace("_123", "_1"), i);
                            modelXAnimationHashtable.Add(modelXNames[j].Replace("_123", "_2"), i);
                            modelXAnimationHashtable.Add(modelXNames[j].Replace("_123", "_3"), i);
                        }
                    }
                    else if (modelXCategory == "Transparent")
                    {
                        modelX[i].Transparent = true;
                        modelXTransparentHashtable.Add(modelXNames[j], i);
                    }

                    // building rotations
                    if (modelXNames[j] == "Powerplant_Coal_1" || modelXNames[j] == "Powerplant_Coal_2" || modelXNames[j] == "Powerplant_Coal_3")
                    {
                        // Building types get a fixed yaw here. InitializeModels reads RotationY
                        // for a cell's model, and every non-house building keeps it.
                        modelX[i].BuildingType = "Powerplant_Coal";
                        modelX[i].RotationY = MathHelper.PiOver2;
                    }
                    if (modelXNames[j] == "Powerplant_Gas_1" || modelXNames[j] == "Powerplant_Gas_2" || modelXNames[j] == "Powerplant_Gas_3")
                    {
                        modelX[i].BuildingType = "Powerplant_Gas";
                        modelX[i].RotationY = -MathHelper.PiOver2;
                    }
                    if (modelXNames[j] == "Powerplant_Wind_1" || modelXNames[j] == "Powerplant_Wind_2" || modelXNames[j] == "Powerplant_Wind_3")
                    {
                        modelX[i].BuildingType = "Powerplant_Wind";
                        modelX[i].RotationY = MathHelper.Pi;
                        // Wind plants get a fixed Center of X 50 and Z -50 in place of the loaded
                        // one. Every centering step that negates Center, and the culling center,
                        // then use these values.
                        modelX[i].Center.X = 50f;
                        modelX[i].Center.Z = -50f;
                    }
                    if (modelXNames[j] == "Powerplant_Nuclear_1" || modelXNames[j] == "Powerplant_Nuclear_2" || modelXNames[j] == "Powerplant_Nuclear_3")
                    {
                        modelX[i].BuildingType = "Powerplant_Nuclear";
                        modelX[i].RotationY = MathHelper.PiOver2;
                    }
                    if (modelXNames[j] == "Powerplant_Solar_1" || modelXNames[j] == "Powerplant_Solar_2" || modelXNames[j] == "Powerplant_Solar_3")
                    {
                        modelX[i].BuildingType = "Powerplant_Solar";
                        modelX[i].RotationY = MathHelper.Pi;
                    }
                    if (modelXNames[j] == "Powerplant_River_1" || modelXNames[j] == "Powerplant_River_2" || modelXNames[j] == "Powerplant_River_3")
                    {
                        // River plants are given a building type but no rotation here.
                        modelX[i].BuildingType = "Powerplant_River";
                    }
                    if (modelXNames[j] == "Watertower_1" || modelXNames[j] == "Watertower_2" || modelXNames[j] == "Watertower_3")
                    {
                        modelX[i].BuildingType = "Watertower";
                        modelX[i].RotationY = MathHelper.Pi;
                    }
                    if (modelXNames[j] == "Factory_Ecologic_1" || modelXNames[j] == "Factory_Ecologic_2" || modelXNames[j] == "Factory_Ecologic_3")
                    {
                        modelX[i].BuildingType = "Factory_Ecologic";
                        modelX[i].RotationY = MathHelper.Pi;
                    }
                    if (modelXNames[j] == "Factory_Mall_1" || modelXNames[j] == "Factory_Mall_2" || modelXNames[j] == "Factory_Mall_3")
                    {
                        modelX[i].BuildingType = "Factory_Mall";
                        modelX[i].RotationY = MathHelper.Pi;
                    }
                    // Only the nine house models are typed House. This type decides the house
                    // rotation, the lighting grades and the consumer-goods and environment parts
                    // in InitializeModels.
                    if (modelX[i].Name == "House_1_1" || modelX[i].Name == "House_1_2" || modelX[i].Name == "House_1_3" || modelX[i].Name == "House_2_1" || modelX[i].Name == "House_2_2" || modelX[i].Name == "House_2_3" || modelX[i].Name == "House_3_1" || modelX[i].Name == "House_3_2" || modelX[i].Name == "House_3_3")
                    {
                        modelX[i].BuildingType = "House";
                    }

                    // The tree type goes on the _Trans variants, which are the models placed for
                    // forests and roof trees, and it switches on the per-cell tint and tilt in
                    // InitializeModel.
                    if (modelXNames[j] == "Vegetation_Tree_1_Trans" || modelXNames[j] == "Vegetation_Tree_2_Trans" || modelXNames[j] == "Vegetation_Tree_3_Trans")
                    {
                        modelX[i].BuildingType = "Vegetation_Tree";
                    }

                    i++;
                }
            }

            // Trims the trailing slots left unused by the marker entries, so modelX.Length is the
            // number of loaded models.
            Array.Resize<ModelX>(ref modelX, i);
        }

        protected override void UnloadContent()
        {
            // Unloads every asset loaded through this ContentManager. It was passed in from
            // outside and may hold content besides the models.
            contentManager.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            // Only stored here; InitializeModels reads TotalGameTime from it to drive the cursor,
            // the arrow and the animated parts.
            this.gameTime = gameTime;

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // No drawing happens here; other code has to render the instance data that
            // InitializeModels leaves on each model.
            base.Draw(gameTime);
        }

        /// <summary>
        /// Rebuilds every model's instance list for the current frame from the camera, the cursor
        /// and arrow settings in GlobalSettings and the state of each level field. It needs
        /// LoadContent and the Connect methods to have run first, since several companion parts are
        /// used without a null check. Order: cursor and preview building, then arrow and cross,
        /// then one pass over the 32 by 32 grid placing humans, storms, buildings and trees per
        /// cell.
        /// </summary>
        public void InitializeModels(ref Landscape landscape, ref Level level)
        {
            // update view frustum (for refreshing)
            viewFrustum.Matrix = GlobalSettings.camera.View * GlobalSettings.camera.Projection;

            // only for first time
            if (!firstTime)
            {
                for (int i = 0; i < modelX.Length; i++)
                {
                    // Instance arrays are created once, on the first call, with room for 1000
                    // placements per model to begin with. LoadContent must already have filled
                    // modelX.
                    modelX[i].InstanceTransforms = new Matrix[1000];
                }
                // Set only after every model has its array, so later calls never reallocate, and
                // arrays that InitializeModel has grown keep their size.
                firstTime = true;

                // create the transform aray of the models
                modelXAmountArray = new int[modelX.Length];
            }

            //reseting
            Array.Clear(modelXAmountArray, 0, modelX.Length);

            //Initialize modelXorigin
            int maxI = 32, maxJ = 32;
            // Row spacing along Z comes from the landscape's cell size, while column spacing along
            // X uses modelScale.
            float kachelSize = Landscape.kachelSize;

            // Column spacing along X and the numerator of the base model scale.
            float modelScale = 32f;

            // Divisor of the base model scale.
            float landscapeScale = 100f;

            // Starting offset for the first grid row: X 0, Y 10, which each cell replaces with its
            // terrain height, and Z at 31 rows, stepping down one kachelSize per row until row 31
            // reaches Z 0.
            modelXTranslation.X = 0;
            modelXTranslation.Y = 10;
            modelXTranslation.Z = (maxJ - 1) * kachelSize;

            // Centers the grid on the world origin: X starts at -32 * 32 / 2 + 16 = -496, so
            // column offsets of 0 to 992 span -496 to 496. Z does the same with kachelSize,
            // spanning -15.5 to 15.5 cells.
            modelXOrigin.X = (-maxI) * modelScale / 2 + modelScale / 2;
            modelXOrigin.Y = 0;
            modelXOrigin.Z = (-maxJ) * kachelSize / 2 + kachelSize / 2;

            // 32 / 100 = 0.32. Every placement multiplies it by its own factor, for example cursor
            // 0.32 * 1.4 = 0.448 and humans 0.32 * 10 = 3.2.
            float modelXScale = modelScale / landscapeScale;

            // Per-placement scale multipliers, reassigned before most uses; scaleFactorUpgrade is
            // also reset to 1.5 at each grid cell.
            float scaleFactorUpgrade;
            float scaleFactorCursorBuilding;

            //Render special models

            float modelXRotationX = 0f;
            // Rotations in radians passed to InitializeModel. modelXRotationY serves the arrow
            // spin and then each cell's building; X and Z change only in the river and wind
            // animations, which pass them only to those animation draws.
            float modelXRotationY = 0f;
            float modelXRotationZ = 0f;

            // Spin angle for the cursor and its preview building, reused later as the spin of the
            // storm cones.
            float cursorRotationY = 0f;

            // Model indexes chosen per placement, where 0 means nothing chosen; index 0 holds
            // Arrow_Red_Trans, which no preview or building uses. currentHabitableModelNumber is
            // not an index: it is the lighting grade for the house preview and, in the grid, the
            // parity that mirrors roof trees.
            int currentHabitableModelNumber = 0;
            int modelHumanActualNumber = 0;
            int modelArrowActualNumber = 0;
            int modelCursorActualNumber = 0;

            // Depth in world units by which water power plants sit below StiltsHeight: 27 - 15 =
            // 12.
            float stormHeightPlus = 15f;

            // Index of the model placed as a cell's current building; the switch in the grid loop
            // assigns it per cell.
            int modelXBasicNumberDefaultTree = 0;
            // Index of Vegetation_Tree_1. The small trees on houses and ecological factories use
            // it whatever tree type the level has.
            int modelXNumberDefaultTree = GetModelXNumber("Vegetation_Tree_1");
            // Index of the forest tree model for this level, chosen by treeType below; a treeType
            // matching no case keeps Vegetation_Tree_1.
            int modelTransparentNumberTree = GetModelXNumber("Vegetation_Tree_1");

            switch (level.treeType)
            {
                case Settings.TreeType.FirTree:
                    modelTransparentNumberTree = GetModelXNumber("Vegetation_Tree_1");
                    break;
                case Settings.TreeType.PalmTree:
                    modelTransparentNumberTree = GetModelXNumber("Vegetation_Tree_2");
                    break;
                case Settings.TreeType.SnowTree:
                    modelTransparentNumberTree = GetModelXNumber("Vegetation_Tree_3");
                    break;
            }


            // cursor rendering
            if (GlobalSettings.ShowCursor)
            {
                // init cursor color
                if (GlobalSettings.CursorIsUseable)
                {
                    // Green when the cursor can be used, else yellow when money is short, else
                    // red. The usable check comes first, so a usable cursor stays green whatever
                    // the money flag says.
                    modelCursorActualNumber = GetModelXNumber("Cursor_Green_Trans");
                }
                else if (GlobalSettings.CursorHasNotEnoughMoney)
                {
                    modelCursorActualNumber = GetModelXNumber("Cursor_Yellow_Trans");
                }
                else
                {
                    modelCursorActualNumber = GetModelXNumber("Cursor_Red_Trans");
                }

                // cursor rotation
                if (gameTime != null)
                {
                    // TotalMilliseconds / 1000 gives seconds, and times 2π times 0.1 gives a tenth
                    // of a turn per second, so one full turn every 10 seconds.
                    cursorRotationY = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.1f;
                }

                // The cursor ring is drawn at 1.4 times base scale, 0.32 * 1.4 = 0.448.
                scaleFactorCursorBuilding = 1.4f;

                // Negating Center on X and Z, and BoundingBox.Min on Y, moves the model so its
                // horizontal center and its lowest point sit at the origin before rotation and
                // scaling. Every placement below follows this pattern.
                modelXCenterTranslation.X = -modelX[modelCursorActualNumber].Center.X;
                modelXCenterTranslation.Y = -modelX[modelCursorActualNumber].BoundingBox.Min.Y;
                modelXCenterTranslation.Z = -modelX[modelCursorActualNumber].Center.Z;

                // As in the grid loop, where column i sits at X offset 992 - 32 * i, a larger
                // cursor value here gives a smaller world coordinate.
                cursorPosition.X = modelXOrigin.X + 992f - GlobalSettings.CursorPositionCellX;
                cursorPosition.Y = modelXOrigin.Y;
                cursorPosition.Z = modelXOrigin.Z + 992f - GlobalSettings.CursorPositionCellY;

                // The X and Y values divided by kachelSize give the cell indexes for the terrain
                // lookup. The cursor sits 0.1 above the highest point, and that height is also
                // written to GlobalSettings.CursorPositionHeight.
                cursorPosition.Y = Landscape.FindHeighestPointInCell(GlobalSettings.CursorPositionCellX / Landscape.kachelSize, GlobalSettings.CursorPositionCellY / Landscape.kachelSize,  true) + 0.1f;
                GlobalSettings.CursorPositionHeight = cursorPosition.Y;

                // The ring gets the cursor spin, no lighting grade and no tint.
                InitializeModel(ref modelX[modelCursorActualNumber], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, 0, 0);

                // modelHumanActualNumber is still 0 from its declaration, so a placing mode with
                // no case draws no preview. currentHabitableModelNumber goes back to 0 so only the
                // house preview gets a lighting grade.
                currentHabitableModelNumber = 0;
                modelCursorActualNumber = 0;

                // Preview buildings use base scale; only the forest case changes it.
                scaleFactorCursorBuilding = 1;

                // A preview is shown only when a building is available for the cursor and the
                // field under it is habitable. The field array is indexed [row, column], with the
                // cursor's Y cell first.
                if (GlobalSettings.isCursorBuildingAvailable && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable)
                {
                    // Each case follows one rule. If the field holds the same building type or
                    // none (enum 0) and is buildable (field type above a threshold, habitable, not
                    // under construction, level below 3), the preview steps up by a level;
                    // otherwise it shows the level 1 model.
                    switch (GlobalSettings.InputPlacingID)
                    {
                        // Houses need only a field type above 0.
                        case 8:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.House || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 0 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    // Houses have three variants per level, so each level step is
                                    // three indexes: CursorLevel 2 gives House_1_1 + 6, which is
                                    // House_3_1. The preview also gets lighting grade 1.
                                    modelHumanActualNumber = GetModelXNumber("House_1_1") + GlobalSettings.CursorLevel * 3;
                                    currentHabitableModelNumber = 1;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("House_1_1");
                                    currentHabitableModelNumber = 1;
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("House_1_1");
                                currentHabitableModelNumber = 1;
                            }
                            break;

                        // Unlike the other cases, the step comes from the field's own current
                        // building level, so a field with a level 1 river plant previews
                        // Powerplant_River_2.
                        case 4:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 0 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_River_1") + level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_River_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Powerplant_River_1");
                            }
                            break;

                        // Coal and the cases after it need a field type above 30, stricter than
                        // the above-0 test used for houses and river plants.
                        case 1:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantCoal || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    // CursorLevel is added directly, so 0, 1 and 2 select
                                    // Powerplant_Coal_1, _2 and _3; a value of 3 would reach the
                                    // next entry in the list, Powerplant_Gas_1.
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Coal_1") + GlobalSettings.CursorLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Coal_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Powerplant_Coal_1");
                            }
                            break;

                        // Gas, nuclear, solar, wind, ecological factory, mall and water tower
                        // cases repeat the coal rule with their own building enum and level 1
                        // model.
                        case 2:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantGas || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Gas_1") + GlobalSettings.CursorLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Gas_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Powerplant_Gas_1");
                            }
                            break;

                        case 3:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantNuclear || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Nuclear_1") + GlobalSettings.CursorLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Nuclear_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Powerplant_Nuclear_1");
                            }
                            break;

                        case 5:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantSolar || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Solar_1") + GlobalSettings.CursorLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Solar_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Powerplant_Solar_1");
                            }
                            break;

                        case 6:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantWind || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Wind_1") + GlobalSettings.CursorLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Powerplant_Wind_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Powerplant_Wind_1");
                            }
                            break;

                        case 11:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction && 
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = GetModelXNumber("Factory_Ecologic_1") + GlobalSettings.CursorLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Factory_Ecologic_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Factory_Ecologic_1");
                            }
                            break;

                        case 10:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.FactoryConsumergoods || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = GetModelXNumber("Factory_Mall_1") + GlobalSettings.CursorLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Factory_Mall_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Factory_Mall_1");
                            }
                            break;

                        // The forest preview places the level's basic tree model in every branch,
                        // whatever the field state.
                        case 9:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.Forest || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = modelTransparentNumberTree;
                                    // Multiplication binds first, so this is CursorLevel / 3 +
                                    // 1.5: tree previews grow from 1.5 at level 0 to about 1.83 at
                                    // level 1 and 2.17 at level 2.
                                    scaleFactorCursorBuilding = ((float)GlobalSettings.CursorLevel) / 3 + 1 * 1.5f;
                                }
                                else
                                {
                                    modelHumanActualNumber = modelTransparentNumberTree;
                                    scaleFactorCursorBuilding = ((float)GlobalSettings.CursorLevel) / 3 + 1 * 1.5f;
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = modelTransparentNumberTree;
                                scaleFactorCursorBuilding = ((float)GlobalSettings.CursorLevel) / 3 + 1 * 1.5f;
                            }
                            break;

                        case 7:
                            if (level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == Settings.BuildingEnumerator.WaterTower || (int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingEnum == 0)
                            {
                                if ((int)level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentFieldTypeEnum > 30 && level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isHabitable && !level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].isUnderConstruction &&
                                    level.currentFields[GlobalSettings.CursorPositionCellY / Landscape.kachelSize, GlobalSettings.CursorPositionCellX / Landscape.kachelSize].currentBuildingLevel < 3)
                                {
                                    modelHumanActualNumber = GetModelXNumber("Watertower_1") + GlobalSettings.CursorLevel;
                                }
                                else
                                {
                                    modelHumanActualNumber = GetModelXNumber("Watertower_1");
                                }
                            }
                            else
                            {
                                modelHumanActualNumber = GetModelXNumber("Watertower_1");
                            }
                            break;
                        case 12:
                            // The bulldozer preview ignores the field state and uses base scale.
                            modelHumanActualNumber = GetModelXNumber("Bulldozer");
                            break;
                    }
                }

                // 0 means no preview was chosen.
                if (modelHumanActualNumber > 0)
                {
                    modelXCenterTranslation.X = -modelX[modelHumanActualNumber].Center.X;
                    // The +50 lifts the preview 50 model units above the cursor before scaling,
                    // which is 50 * 0.32 = 16 world units at base scale.
                    modelXCenterTranslation.Y = -modelX[modelHumanActualNumber].BoundingBox.Min.Y + 50;
                    modelXCenterTranslation.Z = -modelX[modelHumanActualNumber].Center.Z;

                    // The preview shares the cursor spin, and currentHabitableModelNumber gives it
                    // the house lighting grade.
                    InitializeModel(ref modelX[modelHumanActualNumber], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);

                    // Multi-part buildings add their companions at the same place and spin: wind
                    // plants their _Add part and matching _Static model, river plants and malls
                    // their _Static model, ecological factories and water towers their _Trans
                    // part.
                    if (modelX[modelHumanActualNumber].BuildingType == "Powerplant_Wind")
                    {
                        // The wind preview uses modelXAdditional directly, so
                        // ConnectModelsWithAdditionalModels must have run; every wind level has an
                        // _Add entry in the list.
                        InitializeModel(ref modelX[modelHumanActualNumber].modelXAdditional, ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);

                        // Static parts are found by name for each level because they are separate
                        // list entries, not linked companions.
                        if (modelX[modelHumanActualNumber].Name == "Powerplant_Wind_1")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Powerplant_Wind_1_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                        else if(modelX[modelHumanActualNumber].Name == "Powerplant_Wind_2")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Powerplant_Wind_2_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                        else if(modelX[modelHumanActualNumber].Name == "Powerplant_Wind_3")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Powerplant_Wind_3_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                    }
                    else if (modelX[modelHumanActualNumber].BuildingType == "Powerplant_River")
                    {
                        if (modelX[modelHumanActualNumber].Name == "Powerplant_River_1")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Powerplant_River_1_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                        else if (modelX[modelHumanActualNumber].Name == "Powerplant_River_2")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Powerplant_River_2_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                        else if (modelX[modelHumanActualNumber].Name == "Powerplant_River_3")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Powerplant_River_3_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                    }
                    else if (modelX[modelHumanActualNumber].BuildingType == "Factory_Mall")
                    {
                        if (modelX[modelHumanActualNumber].Name == "Factory_Mall_1")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Factory_Mall_1_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                        else if (modelX[modelHumanActualNumber].Name == "Factory_Mall_2")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Factory_Mall_2_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                        else if (modelX[modelHumanActualNumber].Name == "Factory_Mall_3")
                        {
                            InitializeModel(ref modelX[GetModelXNumber("Factory_Mall_3_Static")], ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                        }
                    }
                    else if (modelX[modelHumanActualNumber].BuildingType == "Factory_Ecologic")
                    {
                        // Factory_Ecologic and Watertower previews rely on
                        // ConnectModelsWithTransparentModels having linked each level to its
                        // _Trans model.
                        InitializeModel(ref modelX[modelHumanActualNumber].modelXTransparent, ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                    }
                    else if (modelX[modelHumanActualNumber].BuildingType == "Watertower")
                    {
                        InitializeModel(ref modelX[modelHumanActualNumber].modelXTransparent, ref cursorPosition, ref modelXCenterTranslation, modelXRotationX, cursorRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, currentHabitableModelNumber, 0);
                    }
                }
            }

            // arrow rendering
            if (GlobalSettings.ShowArrow)
            {
                // init arrow color
                switch (GlobalSettings.ArrowColor)
                {
                    // An ArrowColor outside these cases leaves index 0, which is Arrow_Red_Trans
                    // anyway.
                    case ArrowColor.Red:
                        modelArrowActualNumber = GetModelXNumber("Arrow_Red_Trans");
                        break;
                    case ArrowColor.Green:
                        modelArrowActualNumber = GetModelXNumber("Arrow_Green_Trans");
                        break;
                    case ArrowColor.Blue:
                        modelArrowActualNumber = GetModelXNumber("Arrow_Blue_Trans");
                        break;
                    case ArrowColor.Yellow:
                        modelArrowActualNumber = GetModelXNumber("Arrow_Yellow_Trans");
                        break;
                }

                // arrow rotation
                if (gameTime != null)
                {
                    // 0.02 turns per second, one full turn every 50 seconds. The grid loop later
                    // sets modelXRotationY again for each cell.
                    modelXRotationY = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.02f;
                }

                // The arrow and the cross use base scale.
                scaleFactorCursorBuilding = 1f;

                // The arrow hovers 120 model units above the ground, 120 * 0.32 = 38.4 world
                // units.
                modelXCenterTranslation.X = -modelX[modelArrowActualNumber].Center.X;
                modelXCenterTranslation.Y = -modelX[modelArrowActualNumber].BoundingBox.Min.Y + 120;
                modelXCenterTranslation.Z = -modelX[modelArrowActualNumber].Center.Z;

                // Unlike the cursor, the arrow position is a cell index and is multiplied by
                // kachelSize before it is subtracted from 992.
                arrowPosition.X = modelXOrigin.X + 992f - GlobalSettings.ArrowPositionX * Landscape.kachelSize;
                arrowPosition.Y = modelXOrigin.Y;
                arrowPosition.Z = modelXOrigin.Z + 992f - GlobalSettings.ArrowPositionY * Landscape.kachelSize;

                if (gameTime != null)
                {
                    // TotalGameTime.Milliseconds is only the 0 to 999 part of the current second,
                    // so the sine argument runs from 0 to π each second. The arrow rises by up to
                    // 30 model units and back once a second and never drops below its base height.
                    modelXCenterTranslation.Y += (float)Math.Sin((double)(gameTime.TotalGameTime.Milliseconds / 1000f * MathHelper.Pi)) * 30f;
                }

                // The cell indexes go to the terrain lookup directly, and the arrow gets no extra
                // 0.1 as the cursor does.
                arrowPosition.Y = Landscape.FindHeighestPointInCell(GlobalSettings.ArrowPositionX, GlobalSettings.ArrowPositionY, true);

                InitializeModel(ref modelX[modelArrowActualNumber], ref arrowPosition, ref modelXCenterTranslation, modelXRotationX, modelXRotationY, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, 0, 0);

                // A black cross marks the arrow's cell, 1 model unit above the ground and without
                // spin.
                modelArrowActualNumber = GetModelXNumber("Cross_Black_Trans");

                modelXCenterTranslation.X = -modelX[modelArrowActualNumber].Center.X;
                modelXCenterTranslation.Y = -modelX[modelArrowActualNumber].BoundingBox.Min.Y + 1;
                modelXCenterTranslation.Z = -modelX[modelArrowActualNumber].Center.Z;

                InitializeModel(ref modelX[modelArrowActualNumber], ref arrowPosition, ref modelXCenterTranslation, modelXRotationX, 0f, modelXRotationZ, modelXScale * scaleFactorCursorBuilding, 0, 0);
            }


            //models rendering
            for (int j = 0; j < maxJ; j++)
            {
                // Columns run from 31 down to 0 while modelXTranslation.X grows by modelScale per
                // step, so column i sits at X offset (31 - i) * 32: 0 for column 31 and 992 for
                // column 0. Row j sits at Z offset (31 - j) * kachelSize.
                for (int i = maxI - 1; i >= 0; i--)
                {
                    // humans
                    if (level.currentFields[i, j].populationMovement)
                    {
                        // Humans and storms read currentFields[i, j], while the building part of
                        // the cell reads currentFields[j, i].
                        float dx = 0f;
                        float dz = 0f;
                        float modelHumanRotation = 0f;

                        // Fraction of the walk done: a timer of 500 in a 2000 span gives 0.25,
                        // moving the human a quarter cell along its direction.
                        float popMovementWertetabelle = (float)level.currentFields[i, j].populationMovementTimer / (float)level.currentFields[i, j].populationMovementTimeSpan;

                        // North and south move along Z, west and east along X, and the figure
                        // turns 0, π/2, π or 3π/2 to face its way; an unmatched direction leaves
                        // it unmoved and unturned.
                        switch (level.currentFields[i, j].populationMovementDirection)
                        {
                            case (Settings.Directions.north):
                                //norden
                                dz = popMovementWertetabelle * Landscape.kachelSize;
                                modelHumanRotation = 0f;
                                break;
                            case (Settings.Directions.west):
                                //westen
                                dx = popMovementWertetabelle * Landscape.kachelSize;
                                modelHumanRotation = MathHelper.PiOver2;
                                break;
                            case (Settings.Directions.south):
                                //süden
                                dz = -popMovementWertetabelle * Landscape.kachelSize;
                                modelHumanRotation = MathHelper.Pi;
                                break;
                            case (Settings.Directions.east):
                                //osten
                                dx = -popMovementWertetabelle * Landscape.kachelSize;
                                modelHumanRotation = 3f * MathHelper.PiOver2;
                                break;
                        }

                        // Humans are drawn at ten times base scale, 3.2.
                        scaleFactorCursorBuilding = 10f;

                        // init HumanModel
                        modelHumanActualNumber = GetModelXNumber("Human");

                        modelXCenterTranslation.X = -modelX[modelHumanActualNumber].Center.X;
                        modelXCenterTranslation.Y = -modelX[modelHumanActualNumber].BoundingBox.Min.Y;
                        modelXCenterTranslation.Z = -modelX[modelHumanActualNumber].Center.Z;

                        // Writing the column value into Z and the row value into X matches the
                        // transposed [i, j] index, so field [a, b] lands where the building of
                        // field [a, b] does as long as kachelSize equals modelScale.
                        humanPosition.Z = modelXOrigin.X + modelXTranslation.X + dx;
                        humanPosition.X = modelXOrigin.Z + modelXTranslation.Z + dz;
                        humanPosition.Y = modelXOrigin.Y;

                        // On river cells humans stand at the stilt height; elsewhere they stand 6
                        // above the highest terrain point in the cell.
                        if (level.currentFields[i, j].currentFieldTypeEnum == Settings.FieldTypes.river)
                        {
                            humanPosition.Y = StiltsHeight - 0f;
                        }
                        else
                        {
                            humanPosition.Y += Landscape.FindHeighestPointInCell(i, j, true) + 6f;
                        }

                        InitializeModel(ref modelX[modelHumanActualNumber], ref humanPosition, ref modelXCenterTranslation, 0f, modelHumanRotation, 0f, modelXScale * scaleFactorCursorBuilding, 0, 0);
                    }

                    // init storm
                    if (level.currentFields[i, j].isStorm)
                    {
                        // The storm offset depends only on level-wide timers and direction, so
                        // every stormy field drifts the same way.
                        float dx = 0f;
                        float dz = 0f;

                        // stormMovementTimer over 5000 gives the fraction of the current storm
                        // step; 2500 gives 0.5, half a cell along the storm direction.
                        float scaleFactor = (float)level.stormMovementTimer / 5000f;

                        // Eight compass directions: north moves +Z, west +X, and the diagonals
                        // combine both axes, as northEast is -X and +Z; an unmatched direction
                        // leaves the storm centered.
                        switch (level.stormDirection)
                        {
                            case Settings.StormDirections.northWest:
                                dx = scaleFactor * Landscape.kachelSize;
                                dz = scaleFactor * Landscape.kachelSize;
                                break;
                            case Settings.StormDirections.north:
                                dz = scaleFactor * Landscape.kachelSize;
                                break;
                            case Settings.StormDirections.northEast:
                                dx = -scaleFactor * Landscape.kachelSize;
                                dz = scaleFactor * Landscape.kachelSize;
                                break;
                            case Settings.StormDirections.east:
                                dx = -scaleFactor * Landscape.kachelSize;
                                break;
                            case Settings.StormDirections.southEast:
                                dx = -scaleFactor * Landscape.kachelSize;
                                dz = -scaleFactor * Landscape.kachelSize;
                                break;
                            case Settings.StormDirections.south:
                                dz = -scaleFactor * Landscape.kachelSize;
                                break;
                            case Settings.StormDirections.southWest:
                                dx = +scaleFactor * Landscape.kachelSize;
                                dz = -scaleFactor * Landscape.kachelSize;
                                break;
                            case Settings.StormDirections.west:
                                dx = +scaleFactor * Landscape.kachelSize;
                                break;
                        }

                        // After stormTimer passes 25100 the storm shrinks with step progress, to 1
                        // - 0.5 = 0.5 halfway through a step; before that it keeps scale 1.
                        if (level.stormTimer > 25100)
                        {
                            scaleFactorCursorBuilding = 1f - scaleFactor;
                        }
                        else
                        {
                            scaleFactorCursorBuilding = 1f;
                        }
                        // The small cone below reuses this centering, computed from the big cone's
                        // Center and bounding box.
                        modelArrowActualNumber = GetModelXNumber("Tornado_Cone_Big");

                        modelXCenterTranslation.X = -modelX[modelArrowActualNumber].Center.X;
                        modelXCenterTranslation.Y = -modelX[modelArrowActualNumber].BoundingBox.Min.Y;
                        modelXCenterTranslation.Z = -modelX[modelArrowActualNumber].Center.Z;

                        // Same transposed placement as for humans: column value into Z, row value
                        // into X.
                        stormPosition.Z = modelXOrigin.X + modelXTranslation.X + dz;
                        stormPosition.X = modelXOrigin.Z + modelXTranslation.Z + dx;
                        stormPosition.Y = modelXOrigin.Y;

                        // Storms follow the human height rule: stilt height on river fields,
                        // otherwise 6 above the cell's terrain.
                        if (level.currentFields[i, j].currentFieldTypeEnum == Settings.FieldTypes.river)
                        {
                            stormPosition.Y = StiltsHeight - 0f;
                        }
                        else
                        {
                            stormPosition.Y += Landscape.FindHeighestPointInCell(i, j, false) + 6f;
                        }

                        // The big cone makes 4 full turns per storm step and the small cone 3.9,
                        // so the two slowly shift against each other.
                        cursorRotationY = scaleFactor * MathHelper.Pi * 2 * 4;

                        InitializeModel(ref modelX[modelArrowActualNumber], ref stormPosition, ref modelXCenterTranslation, 0, cursorRotationY, 0, modelXScale * scaleFactorCursorBuilding, 0, 0);

                        modelArrowActualNumber = GetModelXNumber("Tornado_Cone_Small");

                        cursorRotationY = scaleFactor * MathHelper.Pi * 2 * 3.9f;

                        InitializeModel(ref modelX[modelArrowActualNumber], ref stormPosition, ref modelXCenterTranslation, 0, cursorRotationY, 0, modelXScale * scaleFactorCursorBuilding, 0, 0);
                    }

                    // Reset for each cell before the tree parts below assign or multiply it.
                    scaleFactorUpgrade = 1.5f;

                    // buildings simplied
                    switch (level.currentFields[j, i].currentBuildingEnum)
                    {
                        // Each building type takes its level 1 model plus level minus one, so
                        // level 2 coal gives Powerplant_Coal_1 + 1 = Powerplant_Coal_2; a level
                        // outside 1 to 3 reaches a neighbouring list entry.
                        case Settings.BuildingEnumerator.PowerPlantCoal:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Powerplant_Coal_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantGas:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Powerplant_Gas_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantNuclear:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Powerplant_Nuclear_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantWater:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Powerplant_River_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantSolar:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Powerplant_Solar_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantWind:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Powerplant_Wind_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.WaterTower:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Watertower_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.House:
                            // Houses pick a variant from the cell position, (j + i) % 3: cell j 4,
                            // i 7 gives 11 % 3 = 2, the third variant of its level, and a given
                            // cell always shows the same variant.
                            switch (level.currentFields[j, i].currentBuildingLevel)
                            {
                                case (1):
                                    modelXBasicNumberDefaultTree = GetModelXNumber("House_1_1") + (j + i) % 3;
                                    break;
                                case (2):
                                    modelXBasicNumberDefaultTree = GetModelXNumber("House_2_1") + (j + i) % 3;
                                    break;
                                case (3):
                                    modelXBasicNumberDefaultTree = GetModelXNumber("House_3_1") + (j + i) % 3;
                                    break;
                                // An unknown house level falls back to index 0, which the drawing
                                // checks below skip.
                                default:
                                    modelXBasicNumberDefaultTree = GetModelXNumber("Arrow_Red_Trans");
                                    break;
                            }
                            break;
                        // Forest fields use the level's basic tree model; its name sends the cell
                        // to the tree branch further down, which draws the _Trans companion.
                        case Settings.BuildingEnumerator.Forest:
                            modelXBasicNumberDefaultTree = modelTransparentNumberTree;
                            break;
                        case Settings.BuildingEnumerator.FactoryConsumergoods:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Factory_Mall_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.FactoryEnvironment:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Factory_Ecologic_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            break;
                        // Slums choose inland or river models by the field type, then add level
                        // minus one.
                        case Settings.BuildingEnumerator.Slums:
                            if (level.currentFields[j, i].currentFieldTypeEnum != Settings.FieldTypes.river)
                            {
                                modelXBasicNumberDefaultTree = GetModelXNumber("Slums_Inland_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            }
                            else
                            {
                                modelXBasicNumberDefaultTree = GetModelXNumber("Slums_River_1") + (level.currentFields[j, i].currentBuildingLevel - 1);
                            }
                            break;
                        case Settings.BuildingEnumerator.StubbedLand:
                            break;
                        // Any other building enum, 0 included, falls back to index 0, which the
                        // drawing checks below skip.
                        default:
                            modelXBasicNumberDefaultTree = GetModelXNumber("Arrow_Red_Trans");
                            break;
                    }

                    // init future model number
                    int modelXNumberFuture = 0;
                    // Same lookup for the building the field is turning into, using
                    // futureBuildingLevel; slums still test the current field type. This number
                    // starts at 0 for every cell.
                    switch (level.currentFields[j, i].futureBuildingEnum)
                    {
                        case Settings.BuildingEnumerator.PowerPlantCoal:
                            modelXNumberFuture = GetModelXNumber("Powerplant_Coal_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantGas:
                            modelXNumberFuture = GetModelXNumber("Powerplant_Gas_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantNuclear:
                            modelXNumberFuture = GetModelXNumber("Powerplant_Nuclear_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantWater:
                            modelXNumberFuture = GetModelXNumber("Powerplant_River_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantSolar:
                            modelXNumberFuture = GetModelXNumber("Powerplant_Solar_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.PowerPlantWind:
                            modelXNumberFuture = GetModelXNumber("Powerplant_Wind_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.WaterTower:
                            modelXNumberFuture = GetModelXNumber("Watertower_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.House:
                            switch (level.currentFields[j, i].futureBuildingLevel)
                            {
                                case (1):
                                    modelXNumberFuture = GetModelXNumber("House_1_1") + (j + i) % 3;
                                    break;
                                case (2):
                                    modelXNumberFuture = GetModelXNumber("House_2_1") + (j + i) % 3;
                                    break;
                                case (3):
                                    modelXNumberFuture = GetModelXNumber("House_3_1") + (j + i) % 3;
                                    break;
                                default:
                                    modelXNumberFuture = GetModelXNumber("Arrow_Red_Trans");
                                    break;
                            }
                            break;
                        case Settings.BuildingEnumerator.Forest:
                            modelXNumberFuture =  modelTransparentNumberTree;
                            break;
                        case Settings.BuildingEnumerator.FactoryConsumergoods:
                            modelXNumberFuture = GetModelXNumber("Factory_Mall_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.FactoryEnvironment:
                            modelXNumberFuture = GetModelXNumber("Factory_Ecologic_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            break;
                        case Settings.BuildingEnumerator.Slums:
                            if (level.currentFields[j, i].currentFieldTypeEnum != Settings.FieldTypes.river)
                            {
                                modelXNumberFuture = GetModelXNumber("Slums_Inland_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            }
                            else
                            {
                                modelXNumberFuture = GetModelXNumber("Slums_River_1") + (level.currentFields[j, i].futureBuildingLevel - 1);
                            }
                            break;
                        case Settings.BuildingEnumerator.StubbedLand:
                            break;
                        default:
                            modelXNumberFuture = GetModelXNumber("Arrow_Red_Trans");
                            break;
                    }
                    // init future model number END

                    // if nothing make current model = future model
                    if ((int)level.currentFields[j, i].currentBuildingEnum == 0 && level.currentFields[j, i].isUnderConstruction)
                    {
                        // A field with no building yet but under construction shows its future
                        // building, which then rises out of the ground below.
                        modelXBasicNumberDefaultTree = modelXNumberFuture;
                    }


                    // calc actual modelYTranslation
                    modelXTranslation.Y = Landscape.FindHeighestPointInCell(i, j, false);
                    // The cell's terrain height becomes its Y offset, and its yaw is the model's
                    // fixed RotationY, replaced below for houses.
                    modelXRotationY = modelX[modelXBasicNumberDefaultTree].RotationY;
                    // River cells ignore terrain: buildings stand at StiltsHeight 27, and a field
                    // holding or getting a water power plant sits lower at 27 - 15 = 12.
                    if (level.currentFields[j, i].currentFieldTypeEnum == Settings.FieldTypes.river)
                    {
                        if (level.currentFields[j, i].currentBuildingEnum != Settings.BuildingEnumerator.PowerPlantWater && level.currentFields[j, i].futureBuildingEnum != Settings.BuildingEnumerator.PowerPlantWater)
                        {
                            modelXTranslation.Y = StiltsHeight;
                        }
                        else
                        {
                            modelXTranslation.Y = StiltsHeight - stormHeightPlus;
                        }
                    }

                    // pre-calculate additions
                    modelXOriginPlusTranslation.X = modelXOrigin.X + modelXTranslation.X;
                    modelXOriginPlusTranslation.Y = modelXOrigin.Y + modelXTranslation.Y;
                    modelXOriginPlusTranslation.Z = modelXOrigin.Z + modelXTranslation.Z;

                    if (modelX[modelXBasicNumberDefaultTree].BuildingType == "House")
                    {
                        // very simple basic house rotation
                        modelXRotationY = ((float)j + (float)i) * MathHelper.Pi;

                        // This parity matches the house rotation above: (j + i) * π is a whole
                        // number of turns for even sums and a half turn for odd ones. The roof
                        // trees use the parity to mirror their offsets.
                        currentHabitableModelNumber = (j + i) % 2;

                        // The grade is computed only when a maximum population exists, which also
                        // keeps the division from dividing by zero.
                        if (level.currentFields[j, i].maxMaxPopulation > 0)
                        {

                            if (level.currentFields[j, i].hasPower)
                            {
                                // Integer arithmetic gives a grade from 1 to 4: population 50 of
                                // 100 gives 150 / 100 + 1 = 2, full gives 4 and empty gives 1.
                                // With power the grade goes to the lit slot and the other slot is
                                // 0.
                                populationGradeWithLight = level.currentFields[j, i].currentPopulation * 3 / level.currentFields[j, i].maxMaxPopulation + 1;
                                populationGradeWithoutLight = 0;
                            }
                            else
                            {
                                populationGradeWithoutLight = level.currentFields[j, i].currentPopulation * 3 / level.currentFields[j, i].maxMaxPopulation + 1;
                                populationGradeWithLight = 0;
                            }
                        }
                    }
                    else
                    {
                        // Non-house models carry no lighting grade.
                        populationGradeWithLight = 0;
                        populationGradeWithoutLight = 0;
                    }

                    // Field type 0 shows no building.
                    if ((int)level.currentFields[j, i].currentFieldTypeEnum != 0)
                    {
                        // A building must be standing or under construction.
                        if ((int)level.currentFields[j, i].currentBuildingEnum != 0 || level.currentFields[j, i].isUnderConstruction)
                        {
                            // basic case
                            if (modelX[modelXBasicNumberDefaultTree].Basic || modelX[modelXBasicNumberDefaultTree].Transparent)
                            {
                                // check if feasible to remove
                                if (modelXTranslation.Y != 255)
                                {
                                    // Plain tree models are drawn by the forest branch below
                                    // rather than as buildings, and index 0 is skipped by both
                                    // branches.
                                    if (modelX[modelXBasicNumberDefaultTree].Name != "Vegetation_Tree_1" && modelX[modelXBasicNumberDefaultTree].Name != "Vegetation_Tree_2" && modelX[modelXBasicNumberDefaultTree].Name != "Vegetation_Tree_3" && modelXBasicNumberDefaultTree > 0)
                                    {
                                        modelXCenterTranslation.X = -modelX[modelXBasicNumberDefaultTree].Center.X;
                                        modelXCenterTranslation.Y = -modelX[modelXBasicNumberDefaultTree].BoundingBox.Min.Y;
                                        modelXCenterTranslation.Z = -modelX[modelXBasicNumberDefaultTree].Center.Z;

                                        // On river cells other than slums, the rise and sink
                                        // distance is the model height plus StiltsHeight in model
                                        // units, so a building can emerge from below the stilts.
                                        float riverIncrement = 0f;

                                        // river
                                        if (level.currentFields[j, i].currentFieldTypeEnum == Settings.FieldTypes.river && level.currentFields[j, i].currentBuildingEnum != Settings.BuildingEnumerator.Slums)
                                        {
                                            riverIncrement = StiltsHeight;
                                        }

                                        // if running power plant down to river
                                        if (level.currentFields[j, i].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater || level.currentFields[j, i].futureBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater)
                                        {
                                            modelXTranslation.Y = StiltsHeight - stormHeightPlus;
                                        }

                                        // A finished field, or one whose build timer is still 0,
                                        // shows the model at rest.
                                        if (!level.currentFields[j, i].isUnderConstruction || level.currentFields[j, i].currentBuildTimer == 0)
                                        {
                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree], ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                        }
                                        else if ((int)level.currentFields[j, i].currentBuildingEnum == 0)
                                        {
                                            if (level.currentFields[j, i].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater || level.currentFields[j, i].futureBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater)
                                            {
                                                modelXTranslation.Y = StiltsHeight - stormHeightPlus;
                                            }

                                            // New construction: the model is pushed down by
                                            // (height + riverIncrement) times (1 - timer / span).
                                            // With a height of 100, no river and the timer at a
                                            // quarter of the span, it sits 75 model units lower.
                                            modelXCenterTranslation.Y = -modelX[modelXBasicNumberDefaultTree].BoundingBox.Min.Y - (modelX[modelXBasicNumberDefaultTree].BoundingBox.Max.Y - modelX[modelXBasicNumberDefaultTree].BoundingBox.Min.Y + riverIncrement) * (1 - (float)level.currentFields[j, i].currentBuildTimer / (float)level.currentFields[j, i].currentBuildTimeSpan);

                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree], ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                            // During construction houses add their consumer-goods
                                            // and environment parts with the same lowered offset,
                                            // so the parts move with the house.
                                            if (modelX[modelXBasicNumberDefaultTree].modelXAdditional != null && modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasConsumergoods)
                                            {
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAdditional, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                            }
                                            if (modelX[modelXBasicNumberDefaultTree].modelXTransparent != null && modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasEnvironment)
                                            {
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                            }
                                        }
                                        else if (level.currentFields[j, i].isUpgrading)
                                        {
                                            // Upgrade: the old model sinks by timer / span of its
                                            // height while the new one rises by 1 - timer / span,
                                            // so halfway through each is half hidden.
                                            if (level.currentFields[j, i].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater || level.currentFields[j, i].futureBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater)
                                            {
                                                modelXTranslation.Y = StiltsHeight - stormHeightPlus;
                                            }

                                            modelXCenterTranslation.X = -modelX[modelXBasicNumberDefaultTree].Center.X;
                                            modelXCenterTranslation.Z = -modelX[modelXBasicNumberDefaultTree].Center.Z;

                                            modelXCenterTranslation.Y = -modelX[modelXBasicNumberDefaultTree].BoundingBox.Min.Y - (modelX[modelXBasicNumberDefaultTree].BoundingBox.Max.Y - modelX[modelXBasicNumberDefaultTree].BoundingBox.Min.Y + riverIncrement) * ((float)level.currentFields[j, i].currentBuildTimer / (float)level.currentFields[j, i].currentBuildTimeSpan);

                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree], ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);

                                            if (modelX[modelXBasicNumberDefaultTree].modelXAdditional != null && modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasConsumergoods)
                                            {
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAdditional, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                            }
                                            if (modelX[modelXBasicNumberDefaultTree].modelXTransparent != null && modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasEnvironment)
                                            {
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                            }

                                            // With no future model, index 0, only the sinking
                                            // current model is drawn.
                                            if (modelXNumberFuture > 0)
                                            {
                                                modelXCenterTranslation.X = -modelX[modelXNumberFuture].Center.X;
                                                modelXCenterTranslation.Z = -modelX[modelXNumberFuture].Center.Z;

                                                modelXCenterTranslation.Y = -modelX[modelXNumberFuture].BoundingBox.Min.Y - (modelX[modelXNumberFuture].BoundingBox.Max.Y - modelX[modelXNumberFuture].BoundingBox.Min.Y + riverIncrement) * (1 - (float)level.currentFields[j, i].currentBuildTimer / (float)level.currentFields[j, i].currentBuildTimeSpan);

                                                InitializeModel(ref modelX[modelXNumberFuture], ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);

                                                if (modelX[modelXBasicNumberDefaultTree].modelXAdditional != null && modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasConsumergoods)
                                                {
                                                    InitializeModel(ref modelX[modelXNumberFuture].modelXAdditional, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                                }
                                                if (modelX[modelXBasicNumberDefaultTree].modelXTransparent != null && modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasEnvironment)
                                                {
                                                    InitializeModel(ref modelX[modelXNumberFuture].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                                }
                                            }

                                            // Sets the vertical offset back to the future model's
                                            // resting value before the parts drawn after this
                                            // branch.
                                            modelXCenterTranslation.Y = -modelX[modelXNumberFuture].BoundingBox.Min.Y;
                                        }
                                        else if (level.currentFields[j, i].isDemolishing)
                                        {
                                            // Demolition: the model sinks by timer / span of its
                                            // height and is fully hidden when the timer reaches
                                            // the span.
                                            if (level.currentFields[j, i].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater || level.currentFields[j, i].futureBuildingEnum == Settings.BuildingEnumerator.PowerPlantWater)
                                            {
                                                modelXTranslation.Y = StiltsHeight - stormHeightPlus;
                                            }

                                            modelXCenterTranslation.Y = -modelX[modelXBasicNumberDefaultTree].BoundingBox.Min.Y - (modelX[modelXBasicNumberDefaultTree].BoundingBox.Max.Y - modelX[modelXBasicNumberDefaultTree].BoundingBox.Min.Y + riverIncrement) * ((float)level.currentFields[j, i].currentBuildTimer / (float)level.currentFields[j, i].currentBuildTimeSpan);

                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree], ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                            if (modelX[modelXBasicNumberDefaultTree].modelXAdditional != null && modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasConsumergoods)
                                            {
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAdditional, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                            }
                                            if (modelX[modelXBasicNumberDefaultTree].modelXTransparent != null && modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasEnvironment)
                                            {
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, populationGradeWithLight, populationGradeWithoutLight);
                                            }
                                        }

                                        // get og
                                        if (modelX[modelXBasicNumberDefaultTree].Name.Contains("Light"))
                                        {
                                            modelXBasicNumberDefaultTree = GetModelXNumber(modelX[modelXBasicNumberDefaultTree].Name.Substring(0, modelX[modelXBasicNumberDefaultTree].Name.Length - 7));
                                        }

                                        // additional case
                                        if (modelX[modelXBasicNumberDefaultTree].modelXAdditional != null)
                                        {
                                            // Houses show their additional part only while the
                                            // field has consumer goods; while a build timer runs
                                            // the branches above have placed it already. Every
                                            // other building with an additional part always shows
                                            // it.
                                            if (modelX[modelXBasicNumberDefaultTree].BuildingType == "House")
                                            {
                                                if (level.currentFields[j, i].hasConsumergoods && (!level.currentFields[j, i].isUnderConstruction || level.currentFields[j, i].currentBuildTimer == 0))
                                                {
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAdditional, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);
                                                }
                                            }
                                            else
                                            {
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAdditional, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);
                                            }
                                        }

                                        // animation state
                                        if (modelX[modelXBasicNumberDefaultTree].modelXAnimation != null && !level.currentFields[j, i].isUnderConstruction)
                                        {
                                            // Powerplant_Wind_123_Anim
                                            if (modelX[modelXBasicNumberDefaultTree].BuildingType == "Powerplant_Wind" && gameTime != null)
                                            {
                                                // Rotors spin about Z at 0.2, 0.3 and 0.1 turns per
                                                // second for levels 1, 2 and 3. Centering is zeroed
                                                // so each rotor turns about its own origin, which is
                                                // moved 11, 78 and 30 model units from the cell
                                                // origin; 78 * 0.32 = 24.96 world units up.
                                                if (modelX[modelXBasicNumberDefaultTree].Name == "Powerplant_Wind_1")
                                                {
                                                    //rotation
                                                    modelXRotationZ = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.2f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += 11 * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 78 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += 30 * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, modelXRotationZ, modelXScale, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "Powerplant_Wind_2")
                                                {
                                                    //rotation
                                                    modelXRotationZ = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.3f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += 11 * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 78 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += 30 * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, modelXRotationZ, modelXScale, 0, 0);

                                                    // Level 2 adds a second rotor, stepped -23 on X and
                                                    // -28 on Z from the first.
                                                    modelXOriginPlusTranslation.X -= 23 * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= 28 * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, modelXRotationZ, modelXScale, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "Powerplant_Wind_3")
                                                {
                                                    //rotation
                                                    modelXRotationZ = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.1f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += 11 * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 78 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += 30 * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, modelXRotationZ, modelXScale, 0, 0);

                                                    modelXOriginPlusTranslation.X -= 23 * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= 28 * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, modelXRotationZ, modelXScale, 0, 0);

                                                    // Level 3 adds a third rotor, another 11.5 on X, 52
                                                    // up and -18 on Z from the second.
                                                    modelXOriginPlusTranslation.X += 11.5f * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 52 * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= 18 * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, modelXRotationZ, modelXScale, 0, 0);
                                                }
                                            }
                                            else if (modelX[modelXBasicNumberDefaultTree].BuildingType == "Factory_Mall" && gameTime != null)
                                            {
                                                // Mall animations spin about Y at 0.07, 0.09 and
                                                // 0.05 turns per second and overwrite
                                                // modelXRotationY for the rest of this cell. The
                                                // pivot sits at -90 + Center.X on X and 55.3, 25.3
                                                // or 6.1 plus Center.Z on Z, in model units.
                                                if (modelX[modelXBasicNumberDefaultTree].Name == "Factory_Mall_1")
                                                {
                                                    //rotation
                                                    modelXRotationY = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.07f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += (-90f + modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += (55.3f + modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "Factory_Mall_2")
                                                {
                                                    //rotation
                                                    modelXRotationY = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.09f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += (-90f + modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += (25.3f + modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "Factory_Mall_3")
                                                {
                                                    //rotation
                                                    modelXRotationY = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.05f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += (-90f + modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += (6.1f + modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);
                                                }
                                            }
                                            else if (modelX[modelXBasicNumberDefaultTree].BuildingType == "Powerplant_River" && gameTime != null)
                                            {
                                                // River plant animations spin about X at 0.14, 0.12
                                                // and 0.1 turns per second, are placed at -50 +
                                                // Center.X and 45.3 + Center.Z model units from the
                                                // cell origin, and get no yaw.
                                                if (modelX[modelXBasicNumberDefaultTree].Name == "Powerplant_River_1")
                                                {
                                                    //rotation
                                                    modelXRotationX = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.14f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += (-50f + modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += (45.3f + modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, modelXRotationX, 0f, 0f, modelXScale, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "Powerplant_River_2")
                                                {
                                                    //rotation
                                                    modelXRotationX = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.12f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += (-50f + modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += (45.3f + modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, modelXRotationX, 0f, 0f, modelXScale, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "Powerplant_River_3")
                                                {
                                                    //rotation
                                                    modelXRotationX = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000 * 2 * (float)Math.PI * 1f * 0.1f;

                                                    modelXCenterTranslation.X = 0;
                                                    modelXCenterTranslation.Y = 0;
                                                    modelXCenterTranslation.Z = 0;

                                                    modelXOriginPlusTranslation.X += (-50f + modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z += (45.3f + modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXAnimation, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, modelXRotationX, 0f, 0f, modelXScale, 0, 0);
                                                }
                                            }
                                        }

                                        // Transparent companions: houses with environment add
                                        // their part plus small roof trees, ecological factories
                                        // add theirs plus trees, and water towers add theirs
                                        // alone. Houses and factories also need the field not to
                                        // be under construction.
                                        if (modelX[modelXBasicNumberDefaultTree].modelXTransparent != null)
                                        {
                                            if (modelX[modelXBasicNumberDefaultTree].BuildingType == "House" && level.currentFields[j, i].hasEnvironment && !level.currentFields[j, i].isUnderConstruction)
                                            {
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);

                                                // Roof trees are placed from a separate vector so
                                                // modelXOriginPlusTranslation stays unchanged for
                                                // the stilts below; it starts 3 model units below
                                                // the cell origin.
                                                Vector3 modelOffset = Vector3.Zero;
                                                modelOffset.X = modelXOriginPlusTranslation.X;
                                                modelOffset.Y = modelXOriginPlusTranslation.Y - 3 * modelXScale;
                                                modelOffset.Z = modelXOriginPlusTranslation.Z;

                                                float mirrorX = 0;
                                                float mirrorZ = 0;

                                                // The mirror sign follows the house's turn parity:
                                                // even cells use +1 and odd cells -1, so offsets
                                                // written for the unturned house land on the same
                                                // roof spot after a half turn.
                                                switch (currentHabitableModelNumber)
                                                {
                                                    case 0:
                                                        mirrorX = 1f;
                                                        mirrorZ = 1f;
                                                        break;
                                                    case 1:
                                                        mirrorX = -1f;
                                                        mirrorZ = -1f;
                                                        break;
                                                }

                                                if (modelX[modelXBasicNumberDefaultTree].Name == "House_1_1")
                                                {
                                                    // From here the index points to Vegetation_Tree_1,
                                                    // and its _Trans companion is placed. Offsets are a
                                                    // house-space spot minus the house's Center, times
                                                    // base scale and mirror sign; for House_1_1 the tree
                                                    // sits 40.04 * 0.32 ≈ 12.8 world units above
                                                    // modelOffset, at 0.35 times base scale.
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorUpgrade = 0.35f;

                                                    modelOffset.X += (42.58f - modelX[GetModelXNumber("House_1_1")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 40.04f * modelXScale;
                                                    modelOffset.Z += (-38.79f - modelX[GetModelXNumber("House_1_1")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "House_1_2")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorCursorBuilding = 0.35f;

                                                    modelOffset.X += (64.13f - modelX[GetModelXNumber("House_1_2")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 49.78f * modelXScale;
                                                    modelOffset.Z += (-76.69f - modelX[GetModelXNumber("House_1_2")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorCursorBuilding, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "House_1_3")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorUpgrade = 0.35f;

                                                    modelOffset.X += (31.31f - modelX[GetModelXNumber("House_1_3")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 28.8f * modelXScale;
                                                    modelOffset.Z += (-55.12f - modelX[GetModelXNumber("House_1_3")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "House_2_1")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorUpgrade = 0.35f;

                                                    modelOffset.X += (56.19f - modelX[GetModelXNumber("House_2_1")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 51f * modelXScale;
                                                    modelOffset.Z += (-56.65f - modelX[GetModelXNumber("House_2_1")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    // A second tree, placed relative to the first: each
                                                    // step adds to modelOffset, so the order of these
                                                    // blocks matters.
                                                    modelOffset.X += 16.579998f * modelXScale * mirrorX;
                                                    modelOffset.Y += 20f * modelXScale;
                                                    modelOffset.Z += 15 * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "House_2_2")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorUpgrade = 0.35f;

                                                    modelOffset.X += (24.35f - modelX[GetModelXNumber("House_2_2")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 71f * modelXScale;
                                                    modelOffset.Z += (-18.78f - modelX[GetModelXNumber("House_2_2")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelOffset.X += 52.520004f * modelXScale * mirrorX;
                                                    modelOffset.Y += 0f * modelXScale;
                                                    modelOffset.Z += -19.960001f * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "House_2_3")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorUpgrade = 0.35f;

                                                    modelOffset.X += (41.63f - modelX[GetModelXNumber("House_2_3")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 71f * modelXScale;
                                                    modelOffset.Z += (-20.7f - modelX[GetModelXNumber("House_2_3")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelOffset.X += 30.09f * modelXScale * mirrorX;
                                                    modelOffset.Y += 0f * modelXScale;
                                                    modelOffset.Z += -34 * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "House_3_1")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorUpgrade = 0.35f;

                                                    modelOffset.X += (30.16f - modelX[GetModelXNumber("House_3_1")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 151f * modelXScale;
                                                    modelOffset.Z += (-59.78f - modelX[GetModelXNumber("House_3_1")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelOffset.X += 0 * modelXScale * mirrorX;
                                                    modelOffset.Y += 1 * modelXScale;
                                                    modelOffset.Z += 41.629997f * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelOffset.X += 41.55f * modelXScale * mirrorX;
                                                    modelOffset.Y += 0f * modelXScale;
                                                    modelOffset.Z += 0f * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "House_3_2")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorUpgrade = 0.35f;

                                                    modelOffset.X += (46.31f - modelX[GetModelXNumber("House_3_2")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 53f * modelXScale;
                                                    modelOffset.Z += (-67.2f - modelX[GetModelXNumber("House_3_2")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelOffset.X += 20.069996f * modelXScale * mirrorX;
                                                    modelOffset.Y += 50f * modelXScale;
                                                    modelOffset.Z += -0.060005188f * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelOffset.X += -10.069996f * modelXScale * mirrorX;
                                                    modelOffset.Y += 50f * modelXScale;
                                                    modelOffset.Z += 30.060001f * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "House_3_3")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;
                                                    scaleFactorUpgrade = 0.35f;

                                                    modelOffset.X += (30.16f - modelX[GetModelXNumber("House_3_3")].Center.X) * modelXScale * mirrorX;
                                                    modelOffset.Y += 153f * modelXScale;
                                                    modelOffset.Z += (-59.78f - modelX[GetModelXNumber("House_3_3")].Center.Z) * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelOffset.X += 14.060001f * modelXScale * mirrorX;
                                                    modelOffset.Y += -25f * modelXScale;
                                                    modelOffset.Z += 41.629997f * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelOffset.X += 32.059998f * modelXScale * mirrorX;
                                                    modelOffset.Y += -25f * modelXScale;
                                                    modelOffset.Z += -32.840004f * modelXScale * mirrorZ;

                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelOffset, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                            }
                                            else if (modelX[modelXBasicNumberDefaultTree].BuildingType == "Factory_Ecologic" && !level.currentFields[j, i].isUnderConstruction)
                                            {
                                                // The factory's own transparent part comes first;
                                                // the tree steps after it move
                                                // modelXOriginPlusTranslation in place.
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);

                                                if (modelX[modelXBasicNumberDefaultTree].Name == "Factory_Ecologic_1")
                                                {
                                                    // After this switch to Vegetation_Tree_1, Center in
                                                    // the steps below is the tree's Center, not the
                                                    // factory's.
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;

                                                    // The first tree is at half base scale, 0.16, raised
                                                    // 96.58 model units; the second is at 0.6 times base
                                                    // scale, 0.192, and 92.58 lower, 4 model units above
                                                    // the cell origin.
                                                    scaleFactorUpgrade = 0.5f;

                                                    modelXOriginPlusTranslation.X -= (49.81f - modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 96.58f * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= (-84.34f - modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    scaleFactorUpgrade = 0.6f;

                                                    modelXOriginPlusTranslation.X -= 3.1899986f * modelXScale;
                                                    modelXOriginPlusTranslation.Y += -92.58f * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= 47.999996f * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "Factory_Ecologic_2")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;

                                                    scaleFactorUpgrade = 0.5f;

                                                    modelXOriginPlusTranslation.X -= (49.81f - modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 96.58f * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= (-86.34f - modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    scaleFactorUpgrade = 0.6f;

                                                    modelXOriginPlusTranslation.X -= 4.1899986f * modelXScale;
                                                    modelXOriginPlusTranslation.Y += -92.58f * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= 49.999996f * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    // Further trees continue from the one before, each
                                                    // step relative to the last.
                                                    modelXOriginPlusTranslation.X -= 24.269997f * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= -12f * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                                else if (modelX[modelXBasicNumberDefaultTree].Name == "Factory_Ecologic_3")
                                                {
                                                    modelXBasicNumberDefaultTree = modelXNumberDefaultTree;

                                                    scaleFactorUpgrade = 0.5f;

                                                    modelXOriginPlusTranslation.X -= (52.81f - modelX[modelXBasicNumberDefaultTree].Center.X) * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 96.58f * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= (-86.34f - modelX[modelXBasicNumberDefaultTree].Center.Z) * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    scaleFactorUpgrade = 0.6f;

                                                    modelXOriginPlusTranslation.X -= 2.1899986f * modelXScale;
                                                    modelXOriginPlusTranslation.Y += -92.58f * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= 49.999996f * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelXOriginPlusTranslation.X -= 29.269997f * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= -12f * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);

                                                    modelXOriginPlusTranslation.X -= -63.549995f * modelXScale;
                                                    modelXOriginPlusTranslation.Y += 0 * modelXScale;
                                                    modelXOriginPlusTranslation.Z -= 0f * modelXScale;
                                                    InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                                }
                                            }
                                            else if (modelX[modelXBasicNumberDefaultTree].BuildingType == "Watertower")
                                            {
                                                // Water towers add their transparent part with the
                                                // same transform and no extra trees.
                                                InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);
                                            }
                                        }

                                        // additional river stilts
                                        if (level.currentFields[j, i].currentFieldTypeEnum == Settings.FieldTypes.river && level.currentFields[j, i].currentBuildingEnum != Settings.BuildingEnumerator.Slums && level.currentFields[j, i].currentBuildingEnum != Settings.BuildingEnumerator.PowerPlantWater && level.currentFields[j, i].futureBuildingEnum != Settings.BuildingEnumerator.PowerPlantWater)
                                        {
                                            // Stilts go under every river building except slums
                                            // and water power plants. The index variable is reused
                                            // here, so nothing later in the cell may rely on it
                                            // still naming the building.
                                            modelXBasicNumberDefaultTree = GetModelXNumber("Stilts");

                                            // Stilt height is 3 + (27 - 20) = 10, set as an
                                            // absolute Y because modelXOrigin.Y is 0; X and Z stay
                                            // at the cell, including any shift made by the
                                            // animation or factory tree steps above.
                                            modelXTranslation.Y = 3f + (StiltsHeight - 20f);
                                            modelXRotationY = 0;

                                            modelXOriginPlusTranslation.Y = modelXTranslation.Y;
                                            // Only X and Z are recentered on the stilts; Y keeps
                                            // the vertical offset left by the building above.
                                            modelXCenterTranslation.X = -modelX[modelXBasicNumberDefaultTree].Center.X;
                                            modelXCenterTranslation.Z = -modelX[modelXBasicNumberDefaultTree].Center.Z;
                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree], ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);

                                            // The stilts' _Trans part is used directly, so
                                            // ConnectModelsWithTransparentModels must have linked
                                            // Stilts_Trans.
                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslation, 0f, modelXRotationY, 0f, modelXScale, 0, 0);
                                        }
                                    }
                                    else if (modelXBasicNumberDefaultTree > 0)
                                    {
                                        // Forest branch: trees come from the basic tree model's
                                        // _Trans companion, up to three per field by building
                                        // level.
                                        modelXCenterTranslation.X = -modelX[modelXBasicNumberDefaultTree].modelXTransparent.Center.X;
                                        modelXCenterTranslation.Y = -modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Min.Y;
                                        modelXCenterTranslation.Z = -modelX[modelXBasicNumberDefaultTree].modelXTransparent.Center.Z;

                                        if ((int)level.currentFields[j, i].currentBuildingEnum == 0)
                                        {
                                            // A new forest rises: its trees sit lower by their
                                            // height times 1 - timer / span.
                                            modelXCenterTranslation.Y = -modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Min.Y - (modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Max.Y - modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Min.Y) * (1 - (float)level.currentFields[j, i].currentBuildTimer / (float)level.currentFields[j, i].currentBuildTimeSpan);
                                        }
                                        else if (level.currentFields[j, i].isUpgrading && level.currentFields[j, i].currentBuildTimer > 0)
                                        {
                                            // An upgrading forest keeps its trees at rest and
                                            // keeps the rising offset separate for the one tree
                                            // the upgrade adds.
                                            modelXFutureCenterTranslation.Y = -modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Min.Y - (modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Max.Y - modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Min.Y) * (1 - (float)level.currentFields[j, i].currentBuildTimer / (float)level.currentFields[j, i].currentBuildTimeSpan);
                                        }
                                        else if (level.currentFields[j, i].isDemolishing && level.currentFields[j, i].currentBuildTimer > 0)
                                        {
                                            // A demolished forest sinks by timer / span of the
                                            // tree height.
                                            modelXCenterTranslation.Y = -modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Min.Y - (modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Max.Y - modelX[modelXBasicNumberDefaultTree].modelXTransparent.BoundingBox.Min.Y) * ((float)level.currentFields[j, i].currentBuildTimer / (float)level.currentFields[j, i].currentBuildTimeSpan);
                                        }

                                        // The first tree uses the shared vertical offset; the
                                        // later ones may take the future offset instead.
                                        modelXCenterTranslationPlusOffset.Y = modelXCenterTranslation.Y;

                                        if (level.currentFields[j, i].currentBuildingLevel > 0)
                                        {
                                            // The first tree is 1.4 times base scale, 0.448,
                                            // shifted on X by a cell-dependent amount: for j 2, i
                                            // 5, (7 * 7) % 5 = 4 gives 8, minus 4 * Math.Sign(3)
                                            // gives 4 model units; Z is shifted 2.
                                            scaleFactorUpgrade = 1.4f;

                                            modelXCenterTranslationPlusOffset.X = modelXCenterTranslation.X + ((j + i) * 7 % 5) * 2f - 4f * Math.Sign(i - j);
                                            modelXCenterTranslationPlusOffset.Z = modelXCenterTranslation.Z + 2f;

                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslationPlusOffset, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                        }

                                        // A second tree appears at level 2 and above, or during
                                        // the upgrade from level 1, when it takes the rising
                                        // offset.
                                        if (level.currentFields[j, i].currentBuildingLevel > 1 || (level.currentFields[j, i].currentBuildingLevel > 0 && level.currentFields[j, i].isUpgrading))
                                        {
                                            // 1.4 * 1.1 = 1.54 times base scale.
                                            scaleFactorUpgrade *= 1.1f;
                                            if (level.currentFields[j, i].currentBuildingLevel == 1)
                                            {
                                                modelXCenterTranslationPlusOffset.Y = modelXFutureCenterTranslation.Y;
                                            }

                                            // Integer division makes (i - j) / 3 zero within two
                                            // cells of the diagonal, so the 16 shift applies only
                                            // farther out; for j 2, i 9, 7 / 3 = 2 gives -16. Z is
                                            // shifted 16.
                                            modelXCenterTranslationPlusOffset.X = modelXCenterTranslation.X + ((j + i) * 9 % 9) * 2f * Math.Sign(i - j) - 16f * Math.Sign((i - j) / 3);
                                            modelXCenterTranslationPlusOffset.Z = modelXCenterTranslation.Z + 16f;

                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslationPlusOffset, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                        }

                                        // A third tree appears at level 3, or during the upgrade
                                        // from level 2, at 1.54 * 1.1 = 1.694 times base scale, 12
                                        // back on Z and shifted 20 on X, negative when i exceeds j
                                        // by five or more, positive when j exceeds i by five or
                                        // more.
                                        if (level.currentFields[j, i].currentBuildingLevel > 2 || (level.currentFields[j, i].currentBuildingLevel > 1 && level.currentFields[j, i].isUpgrading))
                                        {
                                            scaleFactorUpgrade *= 1.1f;
                                            if (level.currentFields[j, i].currentBuildingLevel == 2)
                                            {
                                                modelXCenterTranslationPlusOffset.Y = modelXFutureCenterTranslation.Y;
                                            }

                                            modelXCenterTranslationPlusOffset.X = modelXCenterTranslation.X + ((j + i) * 5 % 11) * 2f * Math.Sign(i - j) - 20f * Math.Sign((i - j) / 5);
                                            modelXCenterTranslationPlusOffset.Z = modelXCenterTranslation.Z - 12f;

                                            InitializeModel(ref modelX[modelXBasicNumberDefaultTree].modelXTransparent, ref modelXOriginPlusTranslation, ref modelXCenterTranslationPlusOffset, 0f, modelXRotationY, 0f, modelXScale * scaleFactorUpgrade, 0, 0);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // shift x pos
                    modelXTranslation.X += modelScale;
                }
                // shift x pos back and increment y pos
                modelXTranslation.X = 0;
                // After each row, X returns to the first column and Z steps down one kachelSize
                // for the next row.
                modelXTranslation.Z -= kachelSize;
            }

            // save counter
            for (int i = 0; i < modelX.Length; i++)
            {
                // Publishes the counts: each model's first InstanceTransformsLength entries are
                // this frame's placements, and any entries past that are left over from earlier
                // frames.
                modelX[i].InstanceTransformsLength = modelXAmountArray[i];
            }
        }

        /// <summary>
        /// Builds one instance's world matrix, culls it and, if it is visible, stores it in the
        /// model's next free InstanceTransforms slot counted in modelXAmountArray. The transform
        /// applies, in order, the centering offset, rotations about X, Y and Z, the uniform scale
        /// and the world translation. Lighting grades and a tree tint travel in the matrix's fourth
        /// column.
        /// </summary>
        private void InitializeModel(ref ModelX modelX, ref Vector3 translation, ref Vector3 modelXCenterTranslation ,float modelXRotationX, float modelXRotationY, float modelXRotationZ, float scale, int populationGradeLight, int populationGradeWithoutLight)
        {
            // for tree prettify
            if (modelX.BuildingType == "Vegetation_Tree")
            {
                // Trees vary by cell through modelXTranslation, the grid cell of the current loop
                // step, not the translation argument. With non-negative X and Z, X * Z % 100 is 0
                // to under 100, so treeColor runs from 0.2 down to just above -0.3; for example 64
                // * 96 = 6144, % 100 = 44, gives 0.2 - 0.22 = -0.02.
                treeColor = 0.2f - (modelXTranslation.X * modelXTranslation.Z % 100) / 200;
                // Small tilts from (X - Z) % 19 / 200, under 0.095 radians; since C# remainders
                // keep the sign of the dividend, X and Z tilt in opposite senses.
                modelXRotationX += ((modelXTranslation.X - modelXTranslation.Z) % 19) / 200;
                modelXRotationZ += ((modelXTranslation.Z - modelXTranslation.X) % 19) / 200;

                // Scale changes by under 0.3 percent, from (X - Z) % 3 / 1000.
                scale *= 1f + ((modelXTranslation.X - modelXTranslation.Z) % 3) / 1000;
            }
            else
            {
                // Every non-tree instance gets tint 0.
                treeColor = 0f;
            }


            // pre-calculate matrices
            Matrix.CreateTranslation(ref modelXCenterTranslation, out modelXCenterTranslationMatrix);
            Matrix.CreateRotationX(modelXRotationX, out modelXRotationXMatrix);
            Matrix.CreateRotationY(modelXRotationY, out modelXRotationYMatrix);
            Matrix.CreateRotationZ(modelXRotationZ, out modelXRotationZMatrix);
            Matrix.CreateScale(scale, out scaleMatrix);
            Matrix.CreateTranslation(ref translation, out translationMatrix);

            // calculate matrix transformation
            Matrix.Multiply(ref modelXCenterTranslationMatrix, ref modelXRotationXMatrix, out multiplicatonFactorOneMatrix);
            // XNA multiplies row vectors, so this chain applies its factors left to right: center
            // offset first, then rotation about X, Y and Z, then scale, and the world translation
            // last. Reordering the multiplies changes where models land.
            Matrix.Multiply(ref multiplicatonFactorOneMatrix, ref modelXRotationYMatrix, out multiplicatonFactorTwoMatrix);
            Matrix.Multiply(ref multiplicatonFactorTwoMatrix, ref modelXRotationZMatrix, out multiplicatonFactorThreeMatrix);
            Matrix.Multiply(ref multiplicatonFactorThreeMatrix, ref scaleMatrix, out multiplicatonFactorFourMatrix);
            Matrix.Multiply(ref multiplicatonFactorFourMatrix, ref translationMatrix, out multiplicatonResultMatrix);

            // pre-calculate matrix transformation
            Matrix.CreateRotationY(GlobalSettings.camera.CameraRotation, out modelXRotationYMatrix);
            // The camera's yaw and translation are applied after the world matrix only for the
            // culling test; the stored instance matrix does not include them.
            Matrix.CreateTranslation(ref GlobalSettings.camera.CameraTranslation, out translationMatrix);
            Matrix.Multiply(ref modelXRotationYMatrix, ref translationMatrix, out multiplicatonFactorOneMatrix);

            // calculate matrix transformation
            Matrix.Multiply(ref multiplicatonResultMatrix, ref multiplicatonFactorOneMatrix, out multiplicatonFactorTwoMatrix);
            // The model's Center is carried into that camera-adjusted space, and the sphere around
            // it is what the frustum test sees.
            Vector3.Transform(ref modelX.Center, ref multiplicatonFactorTwoMatrix, out transformedCenter);


            // Frustum Culling for performance gain  ***  must be done inside loop ***
            intersectSphere.Center.X = transformedCenter.X;
            intersectSphere.Center.Y = transformedCenter.Y;
            intersectSphere.Center.Z = transformedCenter.Z;
            // One radius for every model: 75 model units times the instance scale, for example 75
            // * 0.32 = 24 for a building at base scale.
            intersectSphere.Radius = 75f * scale;

            // Intersects and Contains both keep the instance, so anything touching the frustum is
            // kept.
            viewFrustum.Contains(ref intersectSphere, out intersectResult);

            if (intersectResult != ContainmentType.Disjoint)
            {
                // The index is looked up by name, so a companion such as a _Trans part counts
                // under its own entry; the name has to be in modelXHashtable or GetModelXNumber
                // throws.
                int index = GetModelXNumber(modelX.Name);
                modelXAmountArray[index]++; // counting next run

                // give argument to world matrix vertex shader
                multiplicatonResultMatrix.M14 = populationGradeLight;
                // The affine matrices built here have 0 in M14, M24 and M34, so these slots can
                // carry the lit grade, the unlit grade and the tree tint without touching the
                // transform in the other columns.
                multiplicatonResultMatrix.M24 = populationGradeWithoutLight;
                multiplicatonResultMatrix.M34 = treeColor;

                // Each model starts with 1000 instance slots, allocated on the first
                // InitializeModels call. A model with more visible instances in one frame, such
                // as a tree in a wide forest, gets twice the slots.
                if (modelXAmountArray[index] > modelX.InstanceTransforms.Length)
                {
                    // The count grows by one per call, so one doubling per overflow is enough:
                    // 1000 slots become 2000 at the 1001st instance.
                    Array.Resize(ref modelX.InstanceTransforms, modelX.InstanceTransforms.Length * 2);
                }
                // The count is already incremented, so the new instance goes into slot count - 1.
                modelX.InstanceTransforms[modelXAmountArray[index] - 1] = multiplicatonResultMatrix;
            }
        }

        /// <summary>
        /// Links each model to the list entry named after it plus '_Trans', so House_1_1_Trans
        /// becomes House_1_1's modelXTransparent. Entries whose base name is not a model, such as
        /// Arrow_Red_Trans or Cursor_Red_Trans, are passed over. Needs LoadContent first, and
        /// InitializeModels needs it to have run.
        /// </summary>
        public void ConnectModelsWithTransparentModels()
        {
            for (int i = 0; i < modelXNames.Length; i++)
            {
                if (modelXNames[i].EndsWith("_Trans"))
                {
                    ModelX modelX;
                    // The base name is everything before the first '_Trans'.
                    bool success = GetModelX(modelXNames[i].Substring(0, modelXNames[i].IndexOf("_Trans")), out modelX);
                    if (success)
                    {
                        // GetModelX writes straight into the field, which becomes null if the
                        // companion name is not found.
                        GetModelX(modelXNames[i], out modelX.modelXTransparent);
                    }
                }
            }
        }

        /// <summary>
        /// Same linking for '_Add' entries into modelXAdditional; the list has them for houses,
        /// river slums and wind plants.
        /// </summary>
        public void ConnectModelsWithAdditionalModels()
        {
            for (int i = 0; i < modelXNames.Length; i++)
            {
                if (modelXNames[i].EndsWith("_Add"))
                {
                    ModelX modelX;
                    bool success = GetModelX(modelXNames[i].Substring(0, modelXNames[i].IndexOf("_Add")), out modelX);
                    if (success)
                    {
                        GetModelX(modelXNames[i], out modelX.modelXAdditional);
                    }
                }
            }
        }

        /// <summary>
        /// Links '_Anim' entries into modelXAnimation. A '_123_Anim' name has no model of its own
        /// base, such as 'Powerplant_Wind_123', so the else branch gives the one animation model to
        /// levels _1, _2 and _3. Any '_Anim' name whose base is not a model must contain
        /// '_123_Anim', or IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public void ConnectModelsWithAnimationModels()
        {
            for (int i = 0; i < modelXNames.Length; i++)
            {
                if (modelXNames[i].EndsWith("_Anim"))
                {
                    ModelX modelX;

                    bool success = GetModelX(modelXNames[i].Substring(0, modelXNames[i].IndexOf("_Anim")), out modelX);

                    // if model without levels is found
                    if (success)
                    {
                        GetModelX(modelXNames[i], out modelX.modelXAnimation);
                    }
                    else
                    {
                        // distribute to level 1
                        success = GetModelX(modelXNames[i].Substring(0, modelXNames[i].IndexOf("_123_Anim")) + "_1", out modelX);
                        if (success)
                        {
                            GetModelX(modelXNames[i], out modelX.modelXAnimation);
                        }

                        // distribute to level 2
                        success = GetModelX(modelXNames[i].Substring(0, modelXNames[i].IndexOf("_123_Anim")) + "_2", out modelX);
                        if (success)
                        {
                            GetModelX(modelXNames[i], out modelX.modelXAnimation);
                        }

                        // distribute to level 3
                        success = GetModelX(modelXNames[i].Substring(0, modelXNames[i].IndexOf("_123_Anim")) + "_3", out modelX);
                        if (success)
                        {
                            GetModelX(modelXNames[i], out modelX.modelXAnimation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each model the texture registered under its own name; a model with no such texture
        /// keeps whatever Texture it had.
        /// </summary>
        public void ConnectModelsWithTextures(ref TextureManager textureManager)
        {
            Texture2D texture2D;
            for (int i = 0; i < modelX.Length; i++)
            {
                bool success = textureManager.GetTexture2D(modelX[i].Name, out texture2D);

                if (success)
                {
                    modelX[i].Texture = texture2D;
                }
            }
        }

        /// <summary>
        /// Reports whether the name is known and outputs the model at its stored index, or null
        /// when it is not. Level aliases made from '_123' names resolve to the shared model.
        /// </summary>
        public bool GetModelX(string name, out ModelX modelXOut)
        {
            bool result = modelXHashtable.ContainsKey(name);
            if (result)
            {
                modelXOut = modelX[(int)modelXHashtable[name]];
            }
            else
            {
                // return null; if error occured
                modelXOut = null;
            }

            return result;
        }

        public int GetModelXNumber(string name)
        {
            // No check here: for an unknown name the Hashtable returns null, and unboxing null to
            // int throws NullReferenceException, so callers must pass names from modelXNames or
            // their level aliases.
            return (int)modelXHashtable[name];
        }

    }
}
