/*
 * Draws a terrain grid of dimension 256 through a shader effect and answers height queries for a
 * 32 by 32 cell map. The constructor picks the ground, height and overlay textures for the current
 * level and builds the border. Initialize creates the grid, and its base call runs LoadContent,
 * which loads the effect and turns the height map into a float texture and array. Update rebuilds
 * the border textures every frame, and Draw feeds camera, light, textures and a pulsing timer into
 * either a shadow-depth or a lit technique. PrecalculateFindHeighestPointInCell fills two static
 * tables from the float array for FindHeighestPointInCell to read, and it and
 * FindLowestPointInCell both need LoadContent to have run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// Class to make the Landscape for the gameplay.
    /// </summary>
    public class Landscape : DrawableGameComponent
    {
        /// <summary>
        /// Passed in by the caller and used to load the effect; UnloadContent unloads everything
        /// loaded through it, including any asset loaded through the same manager elsewhere.
        /// </summary>
        private ContentManager contentManager;
        /// <summary>
        /// Needed to create the single-float height texture in generateLandscapeTexture.
        /// </summary>
        private GraphicsDevice graphicsDevice;

        // Colors
        private ColorX colorX;

        // Game
        private Game game;

        ////////////////////////////////////////////////
        /// PROPERTIES
        ////////////////////////////////////////////////
        public const int kachelSize = 32; // Size of one map tile in world units
        /// <summary>
        /// Filled by PrecalculateFindHeighestPointInCell with the highest of four inset corner
        /// samples per cell, or 25 when those corners differ by more than 10. It is static, so
        /// every Landscape shares one table and the last precalculation wins.
        /// </summary>
        public static float[,] MedianPointInCellTable = new float[32, 32];
        /// <summary>
        /// Filled in the same pass with the highest sample anywhere in the cell, raised to at least
        /// 20; FindHeighestPointInCell reads it when isCursor is true.
        /// </summary>
        public static float[,] HeighestPointInCellTable = new float[32, 32];

        ////////////////////////////////////////////////
        /// VARIABLES
        ////////////////////////////////////////////////
        // All objects needed for the game
        private Level level;
        /// <summary>
        /// Built in the constructor from the level; Update asks it each frame for a fresh cursor
        /// array and both information textures.
        /// </summary>
        public Border border;
        private Grid grid;

        // All textures needed for the game, that aren't cocked inside the effectes
        Effect effect;
        Texture2D sandTexture;
        Texture2D grassTexture;
        Texture2D highlandTexture;
        Texture2D rockTexture;
        Texture2D snowTexture;
        Texture2D asphaltTexture;
        Texture2D desertTexture;
        Texture2D overlayTexture;
        Texture2D heightTexture;
        /// <summary>
        /// Created in LoadContent from the red channel of heightTexture, one Single per pixel, and
        /// handed to the grid. It is static, so each Landscape that loads overwrites it.
        /// </summary>
        public static Texture2D heightSingleFormatTexture;
        /// <summary>
        /// Built once in the constructor and rebuilt on every Update.
        /// </summary>
        Texture2D borderInformationTexture;
        Texture2D borderTexture;
        Texture2D emptyTexture;

        /// <summary>
        /// Only assigned in Update, so it is null until the first Update has run.
        /// </summary>
        Texture2D landscapeInformationTexture;

        /// <summary>
        /// Normalized heights in 0..1, one per height-map pixel, filled by generateLandscapeTexture
        /// and read by both cell-height methods as rows of length 32 * cellSize.
        /// </summary>
        float[] landscapeTextureArray;

        /// <summary>
        /// The class to initlizase the game and parameter for the landscape.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="contentManager">Contents saved in the game.</param>
        /// <param name="graphicsDevice">Graphics System.</param>
        /// <param name="level">Level for the game.</param>
        /// <param name="textureManager">Manager for the general textures.</param>
        /// <param name="textureLandscapeManager">Manager for the landscape textures.</param>
        /// <param name="colorX">Colors settings for the landscape.</param>
        /// <param name="textureSet">Texture set.</param>
        public Landscape(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice, ref Level level, ref TextureManager textureManager, ref TextureLandscapeManager textureLandscapeManager, ref ColorX colorX, int textureSet)
            : base(game)
        {
            this.game = game;
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
            this.level = level;
            this.colorX = colorX;

            // Load the textures
            textureLandscapeManager.GetTexture2D("Sand_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].landscapeTextureNumbers[0], out sandTexture);
            textureLandscapeManager.GetTexture2D("Grass_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].landscapeTextureNumbers[1], out grassTexture);
            textureLandscapeManager.GetTexture2D("Highland_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].landscapeTextureNumbers[2], out highlandTexture);
            textureLandscapeManager.GetTexture2D("Rock_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].landscapeTextureNumbers[3], out rockTexture);
            textureLandscapeManager.GetTexture2D("Snow_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].landscapeTextureNumbers[4], out snowTexture);
            textureLandscapeManager.GetTexture2D("Desert_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].landscapeTextureNumbers[5], out desertTexture);
            textureLandscapeManager.GetTexture2D("Asphalt_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].landscapeTextureNumbers[6], out asphaltTexture);
            // The height map is kept for LoadContent, which converts it to floats, and for the
            // cell methods, which derive cellSize from its height.
            textureLandscapeManager.GetTexture2D("Map_Height_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].heightMapNumber, out heightTexture);

            textureLandscapeManager.GetTexture2D("Map_Overlay_" + Settings.allLevelSettings[GlobalSettings.CurrentLevelID].overlayMapNumber, out overlayTexture);

            // Created here so a border information texture exists straight after construction;
            // Update replaces it every frame.
            border = new Border(ref graphicsDevice, ref level);
            borderInformationTexture = border.GenerateBorderInformationTexture();

            // Border is the normal overlay, and Draw swaps in Empty while a screenshot is being
            // taken.
            textureManager.GetTexture2D("Border", out borderTexture);
            textureManager.GetTexture2D("Empty", out emptyTexture);
        }


        /// <summary>
        /// Initialize the grid.
        /// </summary>
        public override void Initialize()
        {
            // The grid must exist before base.Initialize, because for a DrawableGameComponent that
            // call runs LoadContent, which hands the height texture to the grid.
            grid = new Grid(game);

            grid.CellSize = 4.0f;
            // 256x256 landscape
            grid.Dimension = 256;

            base.Initialize();
        }

        /// <summary>
        /// Load all content for the grid and the landscape effect.
        /// </summary>
        protected override void LoadContent()
        {
            // Loads the Landscape effect.
            effect = contentManager.Load<Effect>(@"Effect\Landscape");
           
            // Generates a texture with one float per pixel.
            generateLandscapeTexture(ref heightTexture, out heightSingleFormatTexture);
           
            // Load the graphics content for the grid
            grid.LoadGraphicsContent(ref heightSingleFormatTexture);
        }

        /// <summary>
        /// Unloads all content
        /// </summary>
        protected override void UnloadContent()
        {
            // Unload all graphics content
            contentManager.Unload();
        }

        /// <summary>
        /// Updates the game logic for the landscape.
        /// </summary>
        /// <param name="gameTime">The gametime XNA gives.</param>
        public override void Update(GameTime gameTime)
        {
            border.GenerateCursorBorderInformationArray();
            borderInformationTexture = border.GenerateBorderInformationTexture();
            landscapeInformationTexture = border.GenerateLandscapeInformationTexture();
                   
            base.Update(gameTime);
        }

        // Scene to texture draw function
        public void Draw(ref Camera camera, ref Light light, ref GameTime gameTime, Boolean isShadow, Texture2D depthTexture)
        {     
            // The shadow pass renders depth from the light. The camera translation is folded into
            // LightView and World stays identity, so the camera rotation is not applied here.
            if (isShadow)
            {
                effect.CurrentTechnique = effect.Techniques["GridDepth"];
                effect.Parameters["LightView"].SetValue(Matrix.CreateTranslation(camera.CameraTranslation) * light.View);
                effect.Parameters["LightProjection"].SetValue(light.Projection); 
                effect.Parameters["UseShadow"].SetValue(false);
                effect.Parameters["World"].SetValue(Matrix.Identity);
            }  
            else
            {
                // The lit pass places the terrain with the camera's Y rotation followed by its
                // translation. depthTexture is bound only when ModelSettings.withShadow is set.
                effect.CurrentTechnique = effect.Techniques["GridDraw"];
                effect.Parameters["View"].SetValue(camera.View);
                effect.Parameters["Projection"].SetValue(camera.Projection);
                if (ModelSettings.withShadow)
                {
                    effect.Parameters["UseShadow"].SetValue(true);
                    effect.Parameters["ShadowTexture"].SetValue(depthTexture);
                }
                else
                {
                    effect.Parameters["UseShadow"].SetValue(false);
                }
                effect.Parameters["World"].SetValue(Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation));                
            }

            // The parameters from here on are set for both techniques.
            effect.Parameters["CameraPosition"].SetValue(camera.Position);

            effect.Parameters["LightPosition"].SetValue(light.Position);
            effect.Parameters["AmbientColor"].SetValue(light.AmbientColor);
            effect.Parameters["DiffuseColor"].SetValue(light.DiffuseColor);
            effect.Parameters["SpecularColor"].SetValue(light.SpecularColor);
            effect.Parameters["SpecularPower"].SetValue(light.SpecularPower);
            effect.Parameters["LightPower"].SetValue(light.Power);
            effect.Parameters["FarPlane"].SetValue(camera.FarPlane);

            // The same ModelSettings.maxHeightLevel scales the 0..1 heights in the cell-height
            // methods.
            effect.Parameters["maxHeight"].SetValue(ModelSettings.maxHeightLevel);

            // The sine has a 2000 ms period, and (sin + 1) / 3 keeps Timer in 0..2/3: it is 1/3 at
            // 0 ms, 2/3 at 500 ms and 0 at 1500 ms.
            float timer = ((float)Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 2000) * 2 * Math.PI) + 1) / 3;
            effect.Parameters["Timer"].SetValue(timer);

            effect.Parameters["BorderRGBY"].SetValue(Border.GetBorderRGBY());
            
            if (!ThreeD.MakeScreenshot)
            {
                effect.Parameters["BorderTexture"].SetValue(borderTexture);
            }
            else
            {
                effect.Parameters["BorderTexture"].SetValue(emptyTexture);
            }

            effect.Parameters["BorderInformationTexture"].SetValue(borderInformationTexture);
            effect.Parameters["LandscapeInformationTexture"].SetValue(landscapeInformationTexture);

            effect.Parameters["SandTexture"].SetValue(sandTexture);
            effect.Parameters["GrassTexture"].SetValue(grassTexture);
            effect.Parameters["HighlandTexture"].SetValue(highlandTexture);
            effect.Parameters["RockTexture"].SetValue(rockTexture);
            effect.Parameters["SnowTexture"].SetValue(snowTexture);
            effect.Parameters["AsphaltTexture"].SetValue(asphaltTexture);
            effect.Parameters["DesertTexture"].SetValue(desertTexture);

            effect.Parameters["ShowLevelTexture"].SetValue(ModelSettings.showLevelTexture);
            effect.Parameters["LevelTexture"].SetValue(overlayTexture);

            // Set the effect variables            
            effect.Begin();

            // Each pass of the chosen technique draws the whole grid once between its Begin and
            // End.
            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                // Start pass
                effect.CurrentTechnique.Passes[i].Begin();
                grid.Draw();
                effect.CurrentTechnique.Passes[i].End();                
            }

            effect.End();
        }

        /// <summary>
        /// Generates a texture with one float per pixel from the landscapeTexture.
        /// </summary>
        /// <param name="heightTexture">Texture to generate the texture</param>
        /// <param name="heightSingleFormatTexture">Generated texture with one float per pixel</param>
        private void generateLandscapeTexture(ref Texture2D heightTexture, out Texture2D heightSingleFormatTexture)
        {
            // Must run before either cell-height method, since both index landscapeTextureArray,
            // which is created here.
            Int32 width = heightTexture.Width;
            Int32 height = heightTexture.Height;
            
            // SurfaceFormat.Single stores one 32-bit float per pixel, matching the float array
            // written below.
            heightSingleFormatTexture = new Texture2D(graphicsDevice, width, height, 0, TextureUsage.None, SurfaceFormat.Single);

            // Array with the normalized height of each pixel
            landscapeTextureArray = new float[width * height];

            Color[] heightArray = new Color[width * height];

            // Reads the source map as Color, but only the red channel is used below.
            heightTexture.GetData<Color>(heightArray);

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // Dividing red by 255 puts each height in 0..1, so R = 128 gives about 0.502.
                    // The index width * i + j walks the array in rows of length width.
                    landscapeTextureArray[width * i + j] = (float)heightArray[width * i + j].R / 255;
                }
            }

            heightSingleFormatTexture.SetData<float>(landscapeTextureArray);
        }

        /// <summary>
        /// Only returns a stored value, so PrecalculateFindHeighestPointInCell must have run. Both
        /// indices must lie in 0..31 and are that method's loop counters, not its mirrored cell
        /// coordinates. isCursor selects the full-cell maximum; otherwise the corner-based value is
        /// returned.
        /// </summary>
        public static float FindHeighestPointInCell(Int32 currentWidth, Int32 currentHeight, Boolean isCursor)
        {
            float returnValue = 0.0f;

            if (isCursor)
            {
                returnValue = HeighestPointInCellTable[currentWidth, currentHeight];
            }
            else
            {
                returnValue = MedianPointInCellTable[currentWidth, currentHeight];
            }

            return returnValue;

        }
        
        /// <summary>
        /// Fills both static 32 by 32 tables in one pass over the cells. It needs
        /// landscapeTextureArray from LoadContent and a height map whose height splits into 32
        /// cells.
        /// </summary>
        public void PrecalculateFindHeighestPointInCell()
        {
            int width = 32;
            int height = 32;

            // Integer division, so a 256-pixel height map gives cellSize 8, and each row of the
            // array is 32 * 8 = 256 samples long.
            int cellSize = heightTexture.Height / height;

            float heighest;
            int currentWidth = 0;
            int currentHeight = 0;

            for (int heightCounter = 0; heightCounter < height; heightCounter++)
            {
                for (int widthCounter = 0; widthCounter < width; widthCounter++)
                {
                    heighest = Int32.MinValue;
                                        
                    // The counters are mirrored, so table entry [0, 0] samples the cell at row 31,
                    // column 31 of the array, and [31, 31] samples cell 0, 0.
                    currentHeight = ((height - 1) - heightCounter);
                    currentWidth  = ((width - 1)  - widthCounter);

                    // Left upper corner
                    float upperLeft = landscapeTextureArray[((currentHeight * cellSize) + 1) * (height * cellSize) + (currentWidth * cellSize) + 1] * ModelSettings.maxHeightLevel;

                    // Right upper corner
                    float upperRight = landscapeTextureArray[((currentHeight * cellSize) + 1) * (height * cellSize) + (currentWidth * cellSize) + (cellSize - 1) - 1] * ModelSettings.maxHeightLevel;
                    
                    // Left lower corner
                    float lowerLeft = landscapeTextureArray[((currentHeight * cellSize) + (cellSize - 1) - 1) * (height * cellSize) + (currentWidth * cellSize) + 1] * ModelSettings.maxHeightLevel;
                    
                    // Right lower corner
                    float lowerRight = landscapeTextureArray[((currentHeight * cellSize) + (cellSize - 1) - 1) * (height * cellSize) + (currentWidth * cellSize) + (cellSize - 1) - 1] * ModelSettings.maxHeightLevel;

                    // Corners are sampled one pixel inside the cell, at offsets 1 and cellSize - 2
                    // on each axis. With cellSize 8, cell 31, 31 has its upper left index at (249
                    // * 256) + 249 = 63993.
                    float firstMax = Math.Max(upperLeft, upperRight);
                    float secondMax = Math.Max(lowerLeft, lowerRight);
                    float maxPoint = Math.Max(firstMax, secondMax);

                    float tolerance = 10.0f;
                    // A cell keeps its corner maximum only if all four corners lie within 10 of
                    // it. Corners 40, 42, 45 and 38 give 45, while 40, 60, 45 and 50 fail because
                    // 60 - 40 = 20, and give 25.
                    if (  Math.Abs(maxPoint - upperLeft) > tolerance ||
                          Math.Abs(maxPoint - upperRight) > tolerance ||
                          Math.Abs(maxPoint - lowerLeft) > tolerance ||
                          Math.Abs(maxPoint - lowerRight) > tolerance )
                    {
                        maxPoint = 25;
                    }
                                                 
                    heighest = maxPoint;
                    
                    // Stored under the unmirrored counters, which FindHeighestPointInCell expects.
                    MedianPointInCellTable[widthCounter, heightCounter] = heighest;
                    
                    // Heighest point - max version
                    heighest = Int32.MinValue;

                    // Scans all cellSize * cellSize pixels, for example 64 when cellSize is 8, and
                    // keeps the highest scaled sample.
                    for (Int32 i = 0; i < cellSize; i++)
                    {
                        for (Int32 j = 0; j < cellSize; j++)
                        {
                            if (heighest < landscapeTextureArray[((currentHeight * cellSize) + i) * (height * cellSize) + ((currentWidth * cellSize) + j)] * ModelSettings.maxHeightLevel)
                            {
                                heighest = landscapeTextureArray[((currentHeight * cellSize) + i) * (height * cellSize) + ((currentWidth * cellSize) + j)] * ModelSettings.maxHeightLevel;
                            }
                        }
                    }

                    // Clamps the result so that no cell's highest point is below 20.
                    if (heighest < 20)
                    {
                        heighest = 20;
                    }

                    // Heightest calculation is done, store this point in a table.
                    HeighestPointInCellTable[widthCounter, heightCounter] = heighest;
                }
            }
        }

        /// <summary>
        /// Computed on every call instead of from a table. cellSize comes from the height argument,
        /// while the cell coordinates are mirrored with the fixed 31 of the precalculation, so the
        /// same cell maps to the same pixels there only when height is 32.
        /// </summary>
        public float FindLowestPointInCell(Int32 width, Int32 height, Int32 currentWidth, Int32 currentHeight)
        {

            Int32 cellSize = heightTexture.Height / height;

            // Translate like in PrecalculateFindHeighestPointInCell.
            currentWidth = (31 - currentWidth);
            currentHeight = (31 - currentHeight);

            // Left upper corner
            float upperLeft = landscapeTextureArray[((currentHeight * cellSize) + 1) * (height * cellSize) + (currentWidth * cellSize) + 1] * ModelSettings.maxHeightLevel;

            // Right upper corner
            float upperRight = landscapeTextureArray[((currentHeight * cellSize) + 1) * (height * cellSize) + (currentWidth * cellSize) + (cellSize - 1) - 1] * ModelSettings.maxHeightLevel;

            // Left lower corner
            float lowerLeft = landscapeTextureArray[((currentHeight * cellSize) + (cellSize - 1) - 1) * (height * cellSize) + (currentWidth * cellSize) + 1] * ModelSettings.maxHeightLevel;

            // Right lower corner
            float lowerRight = landscapeTextureArray[((currentHeight * cellSize) + (cellSize - 1) - 1) * (height * cellSize) + (currentWidth * cellSize) + (cellSize - 1) - 1] * ModelSettings.maxHeightLevel;

            // Takes the lowest of the four inset corner samples, placed as in the precalculation.
            float firstLow = Math.Min(upperLeft, upperRight);
            float secondLow = Math.Min(lowerLeft, lowerRight);
            float lowest = Math.Min(firstLow, secondLow);

            float tolerance = 10.0f;
            // If any corner lies more than 10 above the lowest, 255 is returned instead. Corners
            // 30, 32, 35 and 31 give 30, while 30, 50, 32 and 31 give 255.
            if (Math.Abs(lowest - upperLeft) > tolerance ||
                  Math.Abs(lowest - upperRight) > tolerance ||
                  Math.Abs(lowest - lowerLeft) > tolerance ||
                  Math.Abs(lowest - lowerRight) > tolerance)
            {
                lowest = 255;
            }
            
            return lowest;
        }
    }
}
