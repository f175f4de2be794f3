/*
 * Draws the two-dimensional overlays that sit on the city grid: build and demolition progress
 * dials, fading income, population and CO2 icons above houses, and the animation of a nuclear
 * blast. Each frame Draw walks every cell of level.currentFields. Each draw helper maps the cell's
 * grid position to a world point, projects it through the camera into screen pixels and places a
 * sprite there, all inside one SpriteBatch pass. LoadContent must have run first, since it creates
 * the sprite batch and 101 pre-tinted dial textures. The component reads the shared level, camera
 * and landscape, and writes light.DisasterPower while drawing a blast.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Megalopolis
{

    public class TwoD : Microsoft.Xna.Framework.DrawableGameComponent
    {
        ContentManager contentManager;
        GraphicsDevice graphicsDevice;
        Level level;
        Light light;
        Landscape landscape;
        Camera camera;


        /// <summary>
        /// The ref parameters are only read here. The fields keep the references as they are at
        /// construction, so a later reassignment of the caller's variables is not seen by this
        /// component.
        /// </summary>
        public TwoD(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice, ref Landscape landscape, ref Light light, ref Level level, ref Camera camera)
            : base(game)
        {
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
            this.landscape = landscape;
            this.level = level;
            this.camera = camera;
            this.light=light;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(graphicsDevice);

            textureTimerBorderDown = contentManager.Load<Texture2D>("Texture\\Gameplay\\Timer_Border_Down");
            textureTimerBorderUp = contentManager.Load<Texture2D>("Texture\\Gameplay\\Timer_Border_Up");
            textureSourceTimer = contentManager.Load<Texture2D>("Texture\\Gameplay\\Timer_Circle");

            textureDollarGreen=contentManager.Load<Texture2D>("Texture\\Gameplay\\Dollar_Green");
            textureDollarRed=contentManager.Load<Texture2D>("Texture\\Gameplay\\Dollar_Red");
            texturePopulation = contentManager.Load<Texture2D>("Texture\\Gameplay\\Population");
            textureCO2Reduction = contentManager.Load<Texture2D>("Texture\\Gameplay\\CO2");

            textureNuclearBlast = contentManager.Load<Texture2D>("Texture\\Gameplay\\Animation_Mushroom");

            // One dial per whole percent: entry i is tinted for the fill i/100, so index 50 shows
            // the fill at 0.5. With all 101 built here, drawTimer only indexes the array and no
            // pixels are recolored while drawing.
            textureSourceTimerPercentage = new Texture2D[101];
            for (int counter = 0; counter < textureSourceTimerPercentage.Length; counter++)
            {
                // Each target copies the source's size, level count, usage and format, so the
                // pixel array read from the source fits it exactly when calculateTimerTexture
                // writes it back.
                textureSourceTimerPercentage[counter] = new Texture2D(graphicsDevice, textureSourceTimer.Width,
                    textureSourceTimer.Height, textureSourceTimer.LevelCount, textureSourceTimer.TextureUsage, textureSourceTimer.Format);
                calculateTimerTexture(textureSourceTimer, textureSourceTimerPercentage[counter], (float)counter / 100.0f);

            }

            base.LoadContent();
        }

        /// <summary>
        /// Each release is guarded by a null check and followed by clearing the field, so calling
        /// this again skips what is already released. LoadContent recreates the fields afterwards.
        /// </summary>
        protected override void UnloadContent()
        {
            if (textureTimerBorderDown != null)
            {
                textureTimerBorderDown.Dispose();
                textureTimerBorderDown = null;
            }

            if (textureSourceTimerPercentage != null)
            {
                for (int counter = 0; counter < textureSourceTimerPercentage.Length; counter++)
                {
                    if (textureSourceTimerPercentage[counter] != null)
                    {
                        textureSourceTimerPercentage[counter].Dispose();
                    }
                }
                textureSourceTimerPercentage = null;
            }
            if (textureSourceTimer != null)
            {
                textureSourceTimer.Dispose();
                textureSourceTimer = null;
            }

            if (spriteBatch != null)
            {
                spriteBatch.Dispose();
                spriteBatch = null;
            }
            if(textureDollarGreen!=null)
            {
                textureDollarGreen.Dispose();
                textureDollarGreen = null;
            }
            if(textureDollarRed!=null)
            {
                textureDollarRed.Dispose();
                textureDollarRed = null;
            }
            base.UnloadContent();
        }

        /// <summary>
        /// Dial template read by calculateTimerTexture. drawTimer also takes its width and height
        /// for the source rectangle, so it must stay loaded while dials are drawn.
        /// </summary>
        Texture2D textureSourceTimer;
        /// <summary>
        /// Length 101 matches indices 0..100, so any percentage handed to drawTimer must stay in
        /// that range. LoadContent creates it, again after UnloadContent has dropped it.
        /// </summary>
        Texture2D[] textureSourceTimerPercentage;
        Texture2D textureTimerBorderDown;
        Texture2D textureTimerBorderUp;
        Texture2D textureDollarGreen;
        Texture2D textureDollarRed;
        Texture2D texturePopulation;
        Texture2D textureCO2Reduction;
        Texture2D textureNuclearBlast;
        /// <summary>
        /// Recolors a copy of the template's pixels into the target. Only pixels whose top byte
        /// (alpha) exceeds 1 change; the others keep their source value. A changed pixel becomes
        /// Firebrick when its lowest byte is above the threshold (int)(percentage * 255) and
        /// WhiteSmoke otherwise. With percentage 0.5 the threshold is 127, so a lowest byte of 200
        /// gives Firebrick and 100 gives WhiteSmoke. At 1.0 the threshold is 255, no byte can
        /// exceed it, and every such pixel is WhiteSmoke.
        /// </summary>
        private void calculateTimerTexture(Texture2D textureSourceTimer, Texture2D textureTargetTimer, float percentage)
        {
            // One packed uint per pixel. The same array is recolored in place and then written to
            // the target.
            uint[] data = new uint[textureSourceTimer.Width * textureSourceTimer.Height];
            textureSourceTimer.GetData<uint>(data);


            for (int counter = 0; counter < textureSourceTimer.Width * textureSourceTimer.Height; counter++)
            {

                if (((data[counter] & 0xFF000000) >> 24) > 1)
                {
                    if ((data[counter] & 0x000000FF) > (int)(percentage * 255.0f))
                    {
                        data[counter] = Color.Firebrick.PackedValue;
                    }
                    else
                    {
                        data[counter] = Color.WhiteSmoke.PackedValue;
                    }
                }
            }
            textureTargetTimer.SetData<uint>(data);
        }


        SpriteBatch spriteBatch;

        /// <summary>
        /// Adds nothing to the base update; all overlay state is read from level during Draw.
        /// </summary>
        public override void Update(GameTime gameTime)
        {

            base.Update(gameTime);
        }

        /// <summary>
        /// positionX and positionY arrive as grid column and row, and are reused for screen pixels
        /// after projection. percentage indexes textureSourceTimerPercentage, so it must lie in
        /// 0..100. Flooded cells get no dial.
        /// </summary>
        private void drawTimer(int positionX, int positionY, int percentage, bool isDemolishing)
        {

            if (!level.currentFields[positionY, positionX].isFlooded)
            {
                Vector3 gridInWorldUpperLeft = Vector3.Zero;
                gridInWorldUpperLeft.X = -496.0f;
                gridInWorldUpperLeft.Y = 0.0f;
                gridInWorldUpperLeft.Z = -496.0f;


                Vector3 vecWorld = Vector3.Zero;
                // The grid is mirrored against the world axes: column 31 lands on the corner at
                // -496, and each lower column moves one kachelSize further along X. Rows map to Z
                // the same way. The dial floats at a fixed 40 units, not at the terrain height.
                vecWorld.X = gridInWorldUpperLeft.X + (31 - positionX) * Landscape.kachelSize;
                vecWorld.Y = gridInWorldUpperLeft.Y + 40.0f;
                vecWorld.Z = gridInWorldUpperLeft.Z + (31 - positionY) * Landscape.kachelSize;



                Viewport viewport = graphicsDevice.Viewport;
                // The camera's rotation about Y, its translation and its view are multiplied into
                // the view argument, with an identity world. The result is the point's pixel
                // position in the current viewport; its Z is not used.
                Vector3 vector3ScreenSpace = viewport.Project(vecWorld, camera.Projection,
                    Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation) * camera.View, Matrix.Identity);

                positionX = (int)vector3ScreenSpace.X;
                positionY = (int)vector3ScreenSpace.Y;

                // The dial is drawn 32 by 32 with its top left 48 pixels up and left of the
                // projected point, whatever the template's own size.
                spriteBatch.Draw(textureSourceTimerPercentage[percentage],
                            new Rectangle((int)(positionX - 48.0), (int)(positionY - 48.0), 32, 32),
                            new Rectangle(0, 0, textureSourceTimer.Width, textureSourceTimer.Height),
                            Color.White);
                // The border is drawn at half its texture size, two pixels further up and left
                // than the dial. isDemolishing picks the Down texture, otherwise Up.
                if (isDemolishing)
                {
                    spriteBatch.Draw(textureTimerBorderDown,
                        new Rectangle((int)(positionX - 48.0 - 2.0), (int)(positionY - 48.0 - 2.0), textureTimerBorderDown.Width / 2, textureTimerBorderDown.Height / 2),
                            new Rectangle(0, 0, textureTimerBorderDown.Width, textureTimerBorderDown.Height),
                            Color.White);
                }
                else
                {
                    spriteBatch.Draw(textureTimerBorderUp,
                        new Rectangle((int)(positionX - 48.0 - 2.0), (int)(positionY - 48.0 - 2.0), textureTimerBorderUp.Width / 2, textureTimerBorderUp.Height / 2),
                            new Rectangle(0, 0, textureTimerBorderUp.Width, textureTimerBorderUp.Height),
                            Color.White);
                }
            }

        }
        /// <summary>
        /// Shows a dollar sign over an inhabited House or Slums cell, green when the cell has
        /// income and red otherwise, rising and fading as its info animation runs.
        /// </summary>
        private void drawMoney(int positionX, int positionY)
        {
            if (level.currentFields[positionY, positionX].currentBuildingEnum
                == Settings.BuildingEnumerator.House
                || level.currentFields[positionY, positionX].currentBuildingEnum
                == Settings.BuildingEnumerator.Slums)
            {
                // Grid coordinates are kept here because positionX and positionY are overwritten
                // with screen pixels before the income check.
                int curX = positionX;
                int curZ = positionY;

                if (level.currentFields[positionY, positionX].currentPopulation > 0)
                {
                    Color color;
                    float currentOffsetHeight = 0.0f;
                    // The cast makes this a float division. The ratio is capped at 1 and then
                    // drives both alpha and lift. At 0.5, alpha is (byte)127.5 = 127 and the icon
                    // rises 15 units. At or past 1 it is fully transparent and 30 units up.
                    float offestTimer = (float)level.currentFields[positionY, positionX].animationInfoTimer / level.currentFields[positionY, positionX].animationInfoTimeSpan;
                    if (offestTimer > 1.0f)
                    {
                        offestTimer = 1.0f;
                    }
                    color = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)(255.0f - offestTimer * 255.0f));
                    currentOffsetHeight = offestTimer * 30.0f;





                    Vector3 gridInWorldUpperLeft = Vector3.Zero;
                    gridInWorldUpperLeft.X = -496.0f;
                    gridInWorldUpperLeft.Y = 0.0f;
                    gridInWorldUpperLeft.Z = -496.0f;

                    // Adds the highest terrain point in the cell, so the icon's height is measured
                    // from the ground in that cell and not from world height 0.
                    currentOffsetHeight += Landscape.FindHeighestPointInCell(positionX, positionY, false);

                    Vector3 vecWorld = Vector3.Zero;
                    // The 4-unit shift and the extra 30 units differ from drawPopulation (3, 25)
                    // and drawCo2Reduction (5, 35), so icons on the same cell are drawn at
                    // separate points.
                    vecWorld.X = gridInWorldUpperLeft.X + (31 - positionX) * Landscape.kachelSize + 4.0f;
                    vecWorld.Y = gridInWorldUpperLeft.Y + currentOffsetHeight + 30;
                    vecWorld.Z = gridInWorldUpperLeft.Z + (31 - positionY) * Landscape.kachelSize - 4.0f;



                    Viewport viewport = graphicsDevice.Viewport;
                    Vector3 vector3ScreenSpace = viewport.Project(vecWorld, camera.Projection,
                        Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation) * camera.View, Matrix.Identity);

                    positionX = (int)vector3ScreenSpace.X;
                    positionY = (int)vector3ScreenSpace.Y;







                    // Icons are drawn at their texture's own size with the top left at the
                    // projected point, tinted by the fading color.
                    if (level.currentFields[curZ, curX].hasIncome)
                    {
                        spriteBatch.Draw(textureDollarGreen,
                            new Rectangle(positionX, positionY, textureDollarGreen.Width, textureDollarGreen.Height),
                            new Rectangle(0, 0, textureDollarGreen.Width, textureDollarGreen.Height),
                            color);
                    }
                    else
                    {
                        spriteBatch.Draw(textureDollarRed,
                           new Rectangle(positionX, positionY, textureDollarRed.Width, textureDollarRed.Height),
                            new Rectangle(0, 0, textureDollarRed.Width, textureDollarRed.Height),
                            color);
                    }

                }
            }
        }

        /// <summary>
        /// Only a House with hasPopulationBonus gets this icon. It fades and rises with its own
        /// population bonus timer, computed the same way as in drawMoney.
        /// </summary>
        private void drawPopulation(int positionX, int positionY)
        {
            if (level.currentFields[positionY, positionX].hasPopulationBonus 
                && level.currentFields[positionY, positionX].currentBuildingEnum
                    == Settings.BuildingEnumerator.House)
            {


                Color color;
                float currentOffsetHeight = 0.0f;
                float offestTimer = (float)level.currentFields[positionY, positionX].animationPopulationBonusTimer / level.currentFields[positionY, positionX].animationPopulationBonusTimeSpan;
                if (offestTimer > 1.0f)
                {
                    offestTimer = 1.0f;
                }
                color = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)(255.0f - offestTimer * 255.0f));
                currentOffsetHeight = offestTimer * 30.0f;





                Vector3 gridInWorldUpperLeft = Vector3.Zero;
                gridInWorldUpperLeft.X = -496.0f;
                gridInWorldUpperLeft.Y = 0.0f;
                gridInWorldUpperLeft.Z = -496.0f;

                currentOffsetHeight += Landscape.FindHeighestPointInCell(positionX, positionY, false);

                Vector3 vecWorld = Vector3.Zero;
                vecWorld.X = gridInWorldUpperLeft.X + (31 - positionX) * Landscape.kachelSize + 3.0f;
                vecWorld.Y = gridInWorldUpperLeft.Y + currentOffsetHeight + 25.0f;
                vecWorld.Z = gridInWorldUpperLeft.Z + (31 - positionY) * Landscape.kachelSize - 3.0f;



                Viewport viewport = graphicsDevice.Viewport;
                Vector3 vector3ScreenSpace = viewport.Project(vecWorld, camera.Projection,
                    Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation) * camera.View, Matrix.Identity);

                positionX = (int)vector3ScreenSpace.X;
                positionY = (int)vector3ScreenSpace.Y;



                spriteBatch.Draw(texturePopulation,
                    new Rectangle(positionX, positionY, texturePopulation.Width, texturePopulation.Height),
                    new Rectangle(0, 0, texturePopulation.Width, texturePopulation.Height),
                    color);
            }
        }

        /// <summary>
        /// Same pattern for a House with hasCo2Reduction, driven by the CO2 reduction animation
        /// timer and placed highest of the three icons.
        /// </summary>
        private void drawCo2Reduction(int positionX, int positionY)
        {
            if (level.currentFields[positionY, positionX].hasCo2Reduction
                && level.currentFields[positionY, positionX].currentBuildingEnum
                == Settings.BuildingEnumerator.House)
            {
                Color color;
                float currentOffsetHeight = 0.0f;
                float offestTimer = (float)level.currentFields[positionY, positionX].animationCo2ReductionTimer / level.currentFields[positionY, positionX].animationCo2ReductionTimeSpan;
                if (offestTimer > 1.0f)
                {
                    offestTimer = 1.0f;
                }
                color = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)(255.0f - offestTimer * 255.0f));
                currentOffsetHeight = offestTimer * 30.0f;





                Vector3 gridInWorldUpperLeft = Vector3.Zero;
                gridInWorldUpperLeft.X = -496.0f;
                gridInWorldUpperLeft.Y = 0.0f;
                gridInWorldUpperLeft.Z = -496.0f;

                currentOffsetHeight += Landscape.FindHeighestPointInCell(positionX, positionY, false);

                Vector3 vecWorld = Vector3.Zero;
                vecWorld.X = gridInWorldUpperLeft.X + (31 - positionX) * Landscape.kachelSize + 5.0f;
                vecWorld.Y = gridInWorldUpperLeft.Y + currentOffsetHeight + 35.0f;
                vecWorld.Z = gridInWorldUpperLeft.Z + (31 - positionY) * Landscape.kachelSize - 5.0f;



                Viewport viewport = graphicsDevice.Viewport;
                Vector3 vector3ScreenSpace = viewport.Project(vecWorld, camera.Projection,
                    Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation) * camera.View, Matrix.Identity);

                positionX = (int)vector3ScreenSpace.X;
                positionY = (int)vector3ScreenSpace.Y;



                spriteBatch.Draw(textureCO2Reduction,
                    new Rectangle(positionX, positionY, textureCO2Reduction.Width, textureCO2Reduction.Height),
                    new Rectangle(0, 0, textureCO2Reduction.Width, textureCO2Reduction.Height),
                    color);
            }
        }

        /// <summary>
        /// Plays the blast only while the cell still holds a nuclear plant or its nuclearBlastTimer
        /// is past 100. The ratio t = nuclearBlastTimer / nuclearBlastTimeSpan is not capped here.
        /// </summary>
        private void drawNuclearBlast(int positionX, int positionY)
        {
            if (level.currentFields[positionY, positionX].nuclearBlast)
            {
                if (level.currentFields[positionY, positionX].currentBuildingEnum == Settings.BuildingEnumerator.PowerPlantNuclear
                    || level.currentFields[positionY, positionX].nuclearBlastTimer > 100)
                {
                    float currentOffsetHeight = 0.0f;
                    float offestTimer = (float)level.currentFields[positionY, positionX].nuclearBlastTimer / level.currentFields[positionY, positionX].nuclearBlastTimeSpan;
                    // The sprite is drawn only while t is below 1. The light value set in this
                    // block is assigned again below.
                    if(offestTimer<1)
                    {
                        // sin(t * pi) * 10 rises from 0 to a peak of 10 at t = 0.5 and falls back
                        // toward 0 as t nears 1.
                        light.DisasterPower = (float)System.Math.Sin(offestTimer * MathHelper.Pi) * 10.0f;

                        Vector3 gridInWorldUpperLeft = Vector3.Zero;
                        gridInWorldUpperLeft.X = -496.0f;
                        gridInWorldUpperLeft.Y = 0.0f;
                        gridInWorldUpperLeft.Z = -496.0f;

                        currentOffsetHeight += Landscape.FindHeighestPointInCell(positionX, positionY, false);

                        Vector3 vecWorld = Vector3.Zero;
                        vecWorld.X = gridInWorldUpperLeft.X + (31 - positionX) * Landscape.kachelSize- 2.0f + 5.0f;
                        vecWorld.Y = gridInWorldUpperLeft.Y + currentOffsetHeight + 20.0f;
                        vecWorld.Z = gridInWorldUpperLeft.Z + (31 - positionY) * Landscape.kachelSize- 2.0f;



                        Viewport viewport = graphicsDevice.Viewport;
                        Vector3 vector3ScreenSpace = viewport.Project(vecWorld, camera.Projection,
                            Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation) * camera.View, Matrix.Identity);

                        positionX = (int)vector3ScreenSpace.X;
                        positionY = (int)vector3ScreenSpace.Y;
                        // Picks one of 21 frames from a sheet of 7 columns and 3 rows. For t =
                        // 0.5, (int)10.5 = 10 gives column 10 % 7 = 3 and row 10 / 7 = 1. The
                        // modulo keeps the index in 0..20.
                        int counter = (int)(offestTimer * 21) % 21;

                        // The frame is drawn at 1.5 times its size in the sheet, shifted up and
                        // left from the projected point by 32 pixels plus half a frame.
                        spriteBatch.Draw(textureNuclearBlast,
                            new Rectangle((int)(positionX - 32- textureNuclearBlast.Width / 2.0f / 7.0f),
                                (int)(positionY - 32 - textureNuclearBlast.Height / 2.0f / 3.0f),
                                (int)(textureNuclearBlast.Width / 7 * 1.5f),
                                (int)(textureNuclearBlast.Height / 3 * 1.5f)),
                            new Rectangle((int)(textureNuclearBlast.Width / 7.0f * (counter % 7)), (int)(textureNuclearBlast.Height / 3.0f * (counter / 7)), (int)(textureNuclearBlast.Width / 7.0f),
                                (int)(textureNuclearBlast.Height / 3.0f)),
                            Color.White);
                    }
                    // This assignment decides the final DisasterPower for the cell. It keeps the
                    // sine value until t reaches 0.95 and is 0 from then on, which also covers t
                    // of 1 or more, when no sprite is drawn. Because Draw visits cells in order,
                    // the last blasting cell visited sets the light.
                    if (offestTimer < 0.95f)
                    {
                        light.DisasterPower = (float)System.Math.Sin(offestTimer * MathHelper.Pi) * 10.0f;
                    }
                    else
                    {
                        light.DisasterPower = 0;
                    }


                }
            }
        }

        /// <summary>
        /// Skipped entirely when GlobalSettings.screenShotVersion is set. SaveStateMode.SaveState
        /// puts the device render states back at End, undoing whatever the sprite batch changed.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!GlobalSettings.screenShotVersion)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // Dimension 0 holds the rows, walked as Z, and dimension 1 the columns, walked as
                // X. The helpers take (x, z) and index currentFields[z, x] themselves.
                for (int counterZ = 0; counterZ < level.currentFields.GetLength(0); counterZ++)
                {
                    for (int counterX = 0; counterX < level.currentFields.GetLength(1); counterX++)
                    {
                        // Dials and icons appear only on habitable cells, but the blast check
                        // below runs for every cell.
                        if (level.currentFields[counterZ, counterX].isHabitable)
                        {

                            // The span check keeps the division below from dividing by zero. The
                            // percentage is truncated, so a timer of 37 with a span of 50 gives
                            // 74.
                            if (level.currentFields[counterZ, counterX].isUnderConstruction
                                && level.currentFields[counterZ, counterX].currentBuildTimeSpan > 0)
                            {
                                int percentage = (int)((float)level.currentFields[counterZ, counterX].currentBuildTimer / level.currentFields[counterZ, counterX].currentBuildTimeSpan * 100.0f);
                                drawTimer(counterX, counterZ, percentage, level.currentFields[counterZ, counterX].isDemolishing);
                            }

                            drawMoney(counterX, counterZ);
                            drawPopulation(counterX, counterZ);
                            drawCo2Reduction(counterX, counterZ);
                        }
                        drawNuclearBlast(counterX, counterZ);
                    }
                }


                spriteBatch.End();
            }
        }
    }
}
