/*
 * Draws the in-game overlay each frame: a cursor info panel over the selected tile, a bottom bar
 * with the CO2 meter, money, population and time, a timed tooltip box, four colored area button
 * glyphs and a growing, fading banner with icons for natural disasters. DrawAllGUIElements is the
 * single per-frame entry point; it advances the tooltip and disaster timers, opens one SpriteBatch
 * pass and calls the draw helpers in a fixed order, so later elements appear over earlier ones.
 * Almost all values it shows are read from GlobalSettings and the current level.
 * CalculateCo2Information stores its result in fields that DrawCursor reads right after calling
 * it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Megalopolis
{
    class GUI:IDisposable
    {
        private SpriteBatch spriteBatch;
        private SpriteFont ledFont;
        private SpriteFont ledFontSmall;
        private SpriteFont gameFontBig;
        /// <summary>
        /// Screen size taken from the preferred back buffer settings rather than the device
        /// viewport; the tooltip and button layouts are computed from it.
        /// </summary>
        private Vector2 viewportSize = new Vector2(GlobalSettings.PreferredBackBufferWidth, GlobalSettings.PreferredBackBufferHeight);
        private Viewport viewport;
        private Texture2D co2GUI_red;
        private Texture2D co2GUI_green;
        private Texture2D co2_barGUI;
        private Texture2D co2_bar_backGUI;
        private Texture2D moneyGUI_red;
        private Texture2D moneyGUI_green;
        private Texture2D populationGUI;
        private Texture2D timeGUI;
        private Texture2D cursorGUI;
        private Texture2D gradientTexture;

        private Texture2D icon_Desert;
        private Texture2D icon_Fire;
        private Texture2D icon_Storm;

        /// <summary>
        /// How long a natural disaster banner stays up; once the running span below passes it, the
        /// disaster flag is cleared.
        /// </summary>
        private System.TimeSpan naturalDesasterTimeSpan = System.TimeSpan.FromSeconds(GlobalSettings.NaturalDesasterTimeSpan);
        private System.TimeSpan naturalDesasterCurrentTimeSpan = System.TimeSpan.Zero;

        private Vector2 guiPosition = new Vector2(0, 0);
        /// <summary>
        /// Added to the cursor panel position to place the build cost text; the population text is
        /// then placed a further populationOffset below it.
        /// </summary>
        private Vector2 moneyOffset = new Vector2(150, 155);
        private Vector2 populationOffset = new Vector2(0, 33);
        private Color color = Color.White;

        private Color colorOn;
        private Color colorOff;
        private Color co2_barColor;

        /// <summary>
        /// Alpha used for the on/off button colors and the tooltip box; it is never changed here,
        /// so these stay fully opaque.
        /// </summary>
        private byte TransitionAlpha = 255;
        /// <summary>
        /// Milliseconds counted toward the next tooltip; it keeps growing while a tooltip is shown
        /// and is reset to zero only when that tooltip ends.
        /// </summary>
        private int toolTipCounterVisible = 0;
        /// <summary>
        /// Milliseconds the current tooltip has been on screen; it only counts once
        /// toolTipCounterVisible has passed 30000.
        /// </summary>
        private int toolTipCounterDuration = 0;
        private bool showToolsTips = false;
        /// <summary>
        /// True until a new tooltip has been requested for the current cycle, so GetInGameToolTip
        /// runs once per cycle and not every frame.
        /// </summary>
        private bool change = true;

        /// <summary>
        /// Percentage of the usable bar texture width to draw, from 40 to 135; it can exceed 100,
        /// which stretches the source rectangle into the 56 pixel tail of the texture.
        /// </summary>
        private int co2BarWidth = 0;
        private int currentCo2Output = 0;

        private Color textColor;
        /// <summary>
        /// Column of the cursor info sprite sheet, either 0 or half the texture width; set by
        /// CalculateCo2Information.
        /// </summary>
        private int textureOffset;
        /// <summary>
        /// Row of the cursor info sprite sheet, from 0 to 5; each row is one sixth of the texture
        /// height.
        /// </summary>
        private int co2Level;

        /// <summary>
        /// Milliseconds summed over all frames; drives the pulsing scale of the disaster icons.
        /// </summary>
        int pulseTimer;

        /// <summary>
        /// Loads every font and texture up front and keeps the caller's SpriteBatch, which Dispose
        /// later disposes as well. The viewport is copied once, so a later change of the device
        /// viewport is not seen by the cursor projection.
        /// </summary>
        public GUI(ref ContentManager contentManager, ref GraphicsDevice graphicsDevice, ref SpriteBatch spriteBatch)
        {
            this.spriteBatch = spriteBatch;
            ledFont = contentManager.Load<SpriteFont>("Font\\Transistor");
            ledFontSmall = contentManager.Load<SpriteFont>("Font\\Transistor_small");
            gameFontBig = contentManager.Load<SpriteFont>("Font\\Miramonte_huge");
            co2GUI_red = contentManager.Load<Texture2D>("Texture\\GUI\\Bottom_CO2_Red");
            co2GUI_green = contentManager.Load<Texture2D>("Texture\\GUI\\Bottom_CO2_Green");
            co2_barGUI = contentManager.Load<Texture2D>("Texture\\GUI\\Bottom_CO2_Bar");
            co2_bar_backGUI = contentManager.Load<Texture2D>("Texture\\GUI\\Bottom_CO2_Bar_Background");
            moneyGUI_red = contentManager.Load<Texture2D>("Texture\\GUI\\Bottom_Cash_Red");
            moneyGUI_green = contentManager.Load<Texture2D>("Texture\\GUI\\Bottom_Cash_Green");
            populationGUI = contentManager.Load<Texture2D>("Texture\\GUI\\Bottom_Population");
            timeGUI = contentManager.Load<Texture2D>("Texture\\GUI\\Bottom_Time");
            gradientTexture = contentManager.Load<Texture2D>("Texture\\Menu\\Background_MessageBox");
            cursorGUI = contentManager.Load<Texture2D>("Texture\\GUI\\GUI_Info");
            
            icon_Desert = contentManager.Load<Texture2D>("Texture\\GUI\\Icon_Desert");
            icon_Fire = contentManager.Load<Texture2D>("Texture\\GUI\\Icon_Fire");
            icon_Storm = contentManager.Load<Texture2D>("Texture\\GUI\\Icon_Storm");

            viewport = graphicsDevice.Viewport;
            colorOn = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
            colorOff = new Color((byte)128, (byte)128, (byte)128, TransitionAlpha);

        }
        /// <summary>
        /// Must be called once per frame between the scene draw and the present; the timers advance
        /// by the frame time passed in, so skipping calls pauses the tooltip cycle and the disaster
        /// fade.
        /// </summary>
        public void DrawAllGUIElements(ref GameTime gameTime)
        {

            // Takes the millisecond component of the frame time, which for the usual sub-second
            // frame equals the frame length.
            int deltaTime = gameTime.ElapsedGameTime.Milliseconds;
            pulseTimer += deltaTime;

            if (GlobalSettings.toolTipSystemEnabled)
            {
                toolTipCounterVisible += deltaTime;
                // Tooltip cycle: nothing for the first 30000 ms, then a tooltip is fetched and
                // shown; once it has been visible for more than 10000 ms all counters reset and
                // the next 30 second wait starts.
                if (toolTipCounterVisible > 30000)
                {
                    toolTipCounterDuration += deltaTime;

                    if (change)
                    {
                        GlobalSettings.toolTipSystem.GetInGameToolTip();
                        showToolsTips = true;
                        change = false;
                    }

                    if (toolTipCounterDuration > 10000)
                    {
                        toolTipCounterDuration = 0;
                        toolTipCounterVisible = 0;
                        change = true;
                        showToolsTips = false;
                    }

                }
            }


            // While a disaster is active its elapsed time grows each frame; when it exceeds the
            // configured span the timer is zeroed, the flag cleared and the name replaced, which
            // ends both the banner and its fade.
            if (GlobalSettings.NaturalDesaster) {
                //naturaldesaster
                naturalDesasterCurrentTimeSpan += gameTime.ElapsedGameTime;
                if (naturalDesasterCurrentTimeSpan > naturalDesasterTimeSpan) {
                    naturalDesasterCurrentTimeSpan = System.TimeSpan.Zero;
                    GlobalSettings.NaturalDesaster = false;
                    GlobalSettings.NaturalDesasterName = "no natural desaster !";
                }
            }

            // Immediate mode draws each sprite as it is submitted, so the order of the calls below
            // decides what overlaps what; SaveState restores the device render state at End for
            // the 3D scene.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            // The cursor panel is hidden while the radial menu is open and in the level with ID 0.
            if (!GlobalSettings.showRadialMenu && GlobalSettings.currentLevel.levelID != 0)
            {
                DrawCursor(GlobalSettings.CursorPositionPoint.X, GlobalSettings.CursorPositionPoint.Y, GlobalSettings.CursorPositionHeight);
            }        

            DrawGUI(ref gameTime);

            if (GlobalSettings.playerSettings.playerToolTipSystemEnabled && showToolsTips)
            {
                DrawToolTips();
            }
            DrawButtons();

            DrawNaturalDisasterText();
            spriteBatch.End();

        } // END: DrawAllGUIElements

        /// <summary>
        /// Projects the selected tile into screen space and draws its CO2 sprite, build cost and
        /// population next to it. Only tiles whose field type is Forest or later in the enumeration
        /// get a panel, so this depends on the enum order.
        /// </summary>
        private void DrawCursor(float positionX, float positionY, float positionZ)
        {
            if (GlobalSettings.currentLevel.currentFields[GlobalSettings.CurrentTilePositionY, GlobalSettings.CurrentTilePositionX].currentFieldTypeEnum >= Settings.FieldTypeEnumerator.Forest)
            {
                //position 2d for sprite batch
                Vector2 cursorInfoScreenPosition = Vector2.Zero;
                cursorInfoScreenPosition.X = positionX;
                cursorInfoScreenPosition.Y = positionY;

                //position 3d for projection
                Vector3 positionInWorld = Vector3.Zero;
            //position deffinitions
                Vector3 translationAreaCenter = Vector3.Zero;
                // Centers the 992 unit play area on the world origin: -(1024 - 32) / 2 = -496.
                translationAreaCenter.X = -496; //-(1024 - 32) / 2;
                translationAreaCenter.Y = 50;
                translationAreaCenter.Z = -496;

                //update position 
                positionInWorld.X = translationAreaCenter.X + 992 - positionX - 2;
                positionInWorld.Y = translationAreaCenter.Y + positionZ;
                positionInWorld.Z = translationAreaCenter.Z + 992 - positionY - 2;

                //calculate projected screen position of 3d-position
                Vector3 projectedPosition = viewport.Project(positionInWorld,
                    GlobalSettings.camera.Projection,
                    Matrix.CreateRotationY(GlobalSettings.camera.CameraRotation) * Matrix.CreateTranslation(GlobalSettings.camera.CameraTranslation) * GlobalSettings.camera.View,
                    Matrix.Identity);


                cursorInfoScreenPosition.X = (int)projectedPosition.X;
                cursorInfoScreenPosition.Y = (int)projectedPosition.Y;

                // Shifts the panel 100 pixels down and right at zoom 0 and not at all at zoom 1,
                // so it moves away from the tile as the camera comes closer.
                cursorInfoScreenPosition.X = cursorInfoScreenPosition.X + 100 * (1 - GlobalSettings.camera.ZoomDistance);
                cursorInfoScreenPosition.Y = cursorInfoScreenPosition.Y + 100 * (1 - GlobalSettings.camera.ZoomDistance);


                // If the right half of the panel would pass the right screen edge, the panel is
                // moved left by half the texture width.
                if (cursorInfoScreenPosition.X + cursorGUI.Width / 2 > GlobalSettings.PreferredBackBufferWidth)
                {
                    // X = 800-15 + 100*(1-0) => correction needed
                    cursorInfoScreenPosition.X = cursorInfoScreenPosition.X - cursorGUI.Width / 2;
                }


                CalculateCo2Information();

                // The sheet is two columns wide and six rows high; one cell (half width, one sixth
                // height) picked by textureOffset and co2Level is drawn at that cell size, offset
                // by a sixth of the texture from the projected point.
                spriteBatch.Draw(cursorGUI, new Rectangle((int)(cursorInfoScreenPosition.X + cursorGUI.Width / 6f), (int)(cursorInfoScreenPosition.Y + cursorGUI.Height / 6f), cursorGUI.Width / 2, cursorGUI.Height / 6),
                    new Rectangle(textureOffset, co2Level * (cursorGUI.Height / 6), cursorGUI.Width / 2, cursorGUI.Height / 6), Color.White, 0, Vector2.Zero, SpriteEffects.None, 1);

                // money

                cursorInfoScreenPosition = cursorInfoScreenPosition + moneyOffset;

                // A cost above zero is shown green; zero or a negative value is shown red.
                if (GlobalSettings.CursorBuildCosts > 0)
                {
                    textColor = GlobalSettings.GUIColorGreen;
                }
                else
                {
                    textColor = GlobalSettings.GUIColorRed;
                }

                spriteBatch.DrawString(ledFontSmall, GlobalSettings.CursorBuildCostsString, cursorInfoScreenPosition, Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(ledFontSmall, GlobalSettings.CursorBuildCostsString, cursorInfoScreenPosition, Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                // The colored copy is drawn last, so it lies on top of the black copies.
                spriteBatch.DrawString(ledFontSmall, GlobalSettings.CursorBuildCostsString, cursorInfoScreenPosition, textColor, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

                // population
                cursorInfoScreenPosition = cursorInfoScreenPosition + populationOffset;

                spriteBatch.DrawString(ledFontSmall, GlobalSettings.CursorPopulation, cursorInfoScreenPosition, Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(ledFontSmall, GlobalSettings.CursorPopulation, cursorInfoScreenPosition, Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(ledFontSmall, GlobalSettings.CursorPopulation, cursorInfoScreenPosition, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Maps the cursor's CO2 value to a sprite sheet cell: positive values use the left column
        /// with a row for each 100 step, negative values use the right column, and zero uses row 5
        /// unless the tile holds an environment factory. Reads the current tile, so the tile
        /// indices must be inside currentFields.
        /// </summary>
        public void CalculateCo2Information()
        {
            textureOffset = 0;
            co2Level = 0;

            if (GlobalSettings.CursorCo2 > 0)
            {
                // Positive bands: 1..99 stays row 0, 100..199 row 1, 200..299 row 2, 300..399 row
                // 3, 400 and above row 4. For example, 250 gives row 2.
                if (GlobalSettings.CursorCo2 > 99 && GlobalSettings.CursorCo2 < 200)
                {
                    co2Level = 1;
                }
                else if (GlobalSettings.CursorCo2 > 199 && GlobalSettings.CursorCo2 < 300)
                {
                    co2Level = 2;
                }
                else if (GlobalSettings.CursorCo2 > 299 && GlobalSettings.CursorCo2 < 400)
                {
                    co2Level = 3;
                }
                else if (GlobalSettings.CursorCo2 > 399)
                {
                    co2Level = 4;
                }
            }
            else if (GlobalSettings.CursorCo2 < 0)
            {
                // Only the exact values -20, -30 and -40 pick rows 0, 1 and 2; any other negative
                // value keeps row 0 in the right column.
                textureOffset = textureOffset + cursorGUI.Width / 2;

                if (GlobalSettings.CursorCo2 == -20)
                {
                    co2Level = 0;
                }
                else if (GlobalSettings.CursorCo2 == -30)
                {
                    co2Level = 1;
                }
                else if (GlobalSettings.CursorCo2 == -40)
                {
                    co2Level = 2;
                }
            }
            else
            {
                if (GlobalSettings.CursorCo2 == -10 && GlobalSettings.currentLevel.currentFields[GlobalSettings.CurrentTilePositionY, GlobalSettings.CurrentTilePositionX].currentBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment)
                {
                    textureOffset = textureOffset + cursorGUI.Width / 2;

                    int buildingLevel = GlobalSettings.currentLevel.currentFields[GlobalSettings.CurrentTilePositionY, GlobalSettings.CurrentTilePositionX].currentBuildingLevel;

                    switch (buildingLevel)
                    {
                        case 1: co2Level = 2; break;
                        case 2: co2Level = 3; break;
                        case 3: co2Level = 4; break;
                    }
                }
                else if (GlobalSettings.CursorCo2 == 0)
                {
                    // A zero value on most tiles shows row 5 of the left column.
                    co2Level = 5;

                    // An environment factory with zero CO2 switches to the right column, with
                    // building level 1, 2 or 3 giving row 2, 3 or 4; any other level keeps row 5.
                    if (GlobalSettings.currentLevel.currentFields[GlobalSettings.CurrentTilePositionY, GlobalSettings.CurrentTilePositionX].currentBuildingEnum == Settings.BuildingEnumerator.FactoryEnvironment)
                    {
                        textureOffset = textureOffset + cursorGUI.Width / 2;

                        int buildingLevel = GlobalSettings.currentLevel.currentFields[GlobalSettings.CurrentTilePositionY, GlobalSettings.CurrentTilePositionX].currentBuildingLevel;
                        switch (buildingLevel)
                        {
                            case 1: co2Level = 2; break;
                            case 2: co2Level = 3; break;
                            case 3: co2Level = 4; break;
                        }
                    }
                }

            }
        }





        public void DrawGUI(ref GameTime gameTime)
        {
            guiPosition.X = 0;
            guiPosition.Y = GlobalSettings.PreferredBackBufferHeight - 55;

            // Text is drawn this far above the line so the LED font sits vertically centered on
            // the icons.
            int textOffset = 14; // = ledfont.height / 2

            guiPosition.X += 128; // start of text, differs if its draw from right

            guiPosition.X *= GlobalSettings.PreferredBackBufferScaleWidth;

            // from green to red
            if (GlobalSettings.currentLevel.totalCo2Output < -6000)
            {
                co2_barColor = new Color((byte)(50), (byte)(255), (byte)(50), (byte)(220));
            }
            else if (GlobalSettings.currentLevel.totalCo2Output >= 0)
            {
                co2_barColor = new Color((byte)(255), (byte)(50), (byte)(50), (byte)(220));
            }
            else if (GlobalSettings.currentLevel.totalCo2Output >= -6000 && GlobalSettings.currentLevel.totalCo2Output < -3000)
            {
                // From -6000 to -3000 the ratio falls from 1 to 0 and red rises while green stays
                // full. For -4500, ratio is 0.5 and red is 50 + 205 * 0.5 = 152.
                float ratio = (GlobalSettings.currentLevel.totalCo2Output + 3000f) / 3000f;
                ratio *= -1;
                co2_barColor = new Color((byte)(50 + (255 - 50) * (1 - ratio)), (byte)(255), (byte)(50), (byte)(220));
            }
            else
            {
                // From -3000 to 0 the ratio falls from 1 to 0 and green drops while red stays
                // full. For -1500, ratio is 0.5 and green is 255 - 205 * 0.5 = 152; near zero
                // green approaches 50.
                float ratio = GlobalSettings.currentLevel.totalCo2Output/3000f;
                ratio *= -1;
                co2_barColor = new Color((byte)(255), (byte)(255 - (255 - 50) * (1 - ratio)), (byte)(50), (byte)(220));
            }

            currentCo2Output = 0;
            co2BarWidth = 0;

            // Clamps the output to the range -6000 to 2000 before it is turned into a bar width.
            if (GlobalSettings.currentLevel.totalCo2Output > 2000)
            {
                currentCo2Output = 2000;
            }
            else if (GlobalSettings.currentLevel.totalCo2Output < -6000)
            {
                currentCo2Output = -6000;
            }
            else
            {
                currentCo2Output = GlobalSettings.currentLevel.totalCo2Output;
            }

            if (currentCo2Output >= 0)
            {
                // Non-negative outputs map to 85..135: 0 gives 85 and 2000 gives 2000 / 40 + 85 =
                // 135.
                co2BarWidth = (int)((currentCo2Output / 40f)) + 85; // from 85 to 135 plus offset in texture of 56px
            }
            else if (currentCo2Output < 0)
            {
                // Negative outputs map to 40..82: -6000 gives 0 + 40 = 40, -3000 gives (int)(3000
                // / 140) + 40 = 61, and -1 gives 82.
                co2BarWidth = (int)((6000 - Math.Abs(currentCo2Output)) / 140f) + 40;
            }

            // draw

            spriteBatch.Draw(co2_bar_backGUI, new Vector2(guiPosition.X, guiPosition.Y - co2_bar_backGUI.Height / 2),
                new Rectangle(0, 0, co2_bar_backGUI.Width, co2_bar_backGUI.Height), Color.White);

            // Above -400 the bar pulses once per second between its color and
            // Color.TransparentWhite, the sine being shifted into the range 0..1. At 0.25 s
            // pulsate is 1 and the plain color shows; at 0.75 s it is 0 and the bar is fully
            // transparent.
            if (currentCo2Output > -400)
            {            
                float pulsate = (float)(Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 1000) * 2 * MathHelper.Pi) + 1) / 2;
                Color alpha = Color.TransparentWhite;
                Color pulsateColor = new Color((byte)(co2_barColor.R * pulsate + alpha.R * (1-pulsate)), (byte)(co2_barColor.G * pulsate + alpha.G * (1 - pulsate)), (byte)(co2_barColor.B * pulsate + alpha.B * (1 - pulsate)), (byte)(co2_barColor.A * pulsate + alpha.A * (1 - pulsate)));

                // The bar's source width is co2BarWidth percent of the texture width minus 56
                // pixels, so a wider source rectangle shows more of the bar.
                spriteBatch.Draw(co2_barGUI, new Vector2(guiPosition.X, guiPosition.Y - co2_barGUI.Height / 2),
                    new Rectangle(0, 0, (int)((co2_barGUI.Width - 56) * co2BarWidth / 100f), co2_barGUI.Height), pulsateColor);
            }
            else
            {
                spriteBatch.Draw(co2_barGUI, new Vector2(guiPosition.X, guiPosition.Y - co2_barGUI.Height / 2),
                    new Rectangle(0, 0, (int)((co2_barGUI.Width - 56) * co2BarWidth / 100f), co2_barGUI.Height), co2_barColor);
            }
           

            // The CO2 icon is red while the level's CO2 total is above zero and green otherwise.
            if (GlobalSettings.currentLevel.totalCo2perLevel > 0)
            {
                spriteBatch.Draw(co2GUI_red, new Vector2(guiPosition.X, guiPosition.Y - co2GUI_red.Height / 2), new Rectangle(0, 0, co2GUI_red.Width, co2GUI_red.Height), Color.White);
            }
            else
            {
                spriteBatch.Draw(co2GUI_green, new Vector2(guiPosition.X, guiPosition.Y - co2GUI_green.Height / 2), new Rectangle(0, 0, co2GUI_green.Width, co2GUI_green.Height), Color.White);
            }

            // money

            guiPosition.X += 300 * GlobalSettings.PreferredBackBufferScaleWidth;

            // The money icon turns red when costs exceed income.
            if (GlobalSettings.currentLevel.totalIncome - GlobalSettings.currentLevel.totalCosts < 0)
            {
                spriteBatch.Draw(moneyGUI_red, new Vector2(guiPosition.X, guiPosition.Y - moneyGUI_red.Height / 2), new Rectangle(0, 0, moneyGUI_red.Width, moneyGUI_red.Height), Color.White);
            }
            else
            {
                spriteBatch.Draw(moneyGUI_green, new Vector2(guiPosition.X, guiPosition.Y - moneyGUI_green.Height / 2), new Rectangle(0, 0, moneyGUI_green.Width, moneyGUI_green.Height), Color.White);
            }

            guiPosition.X += 68;

            // Only the balance text checks currentMoney itself; a negative balance is red,
            // otherwise white.
            if (GlobalSettings.currentLevel.currentMoney < 0)
            {
                spriteBatch.DrawString(ledFont, GlobalSettings.currentLevel.currentMoneyString, new Vector2(guiPosition.X, guiPosition.Y - textOffset),
                GlobalSettings.GUIColorRed, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.DrawString(ledFont, GlobalSettings.currentLevel.currentMoneyString, new Vector2(guiPosition.X, guiPosition.Y - textOffset),
                Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            }

            guiPosition.X += 150;

            // Income text is green when income covers costs, including break-even, and red
            // otherwise.
            if (GlobalSettings.currentLevel.totalIncome - GlobalSettings.currentLevel.totalCosts >= 0)
            {
                color = GlobalSettings.GUIColorGreen;
            }
            else
            {
                color = GlobalSettings.GUIColorRed;
            }

            spriteBatch.DrawString(ledFont, GlobalSettings.currentLevel.overallIncomeString, new Vector2(guiPosition.X, guiPosition.Y - textOffset),
                color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            // population

            guiPosition.X += 180 * GlobalSettings.PreferredBackBufferScaleWidth;

            spriteBatch.Draw(populationGUI, new Vector2(guiPosition.X, guiPosition.Y - populationGUI.Height / 2), new Rectangle(0, 0, populationGUI.Width, populationGUI.Height), Color.White);

            guiPosition.X += 53;

            spriteBatch.DrawString(ledFont, GlobalSettings.currentLevel.totalPopulationString, new Vector2(guiPosition.X, guiPosition.Y - textOffset),
                Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            // time

            guiPosition.X += 130 * GlobalSettings.PreferredBackBufferScaleWidth;

            spriteBatch.Draw(timeGUI, new Vector2(guiPosition.X, guiPosition.Y - timeGUI.Height / 2), new Rectangle(0, 0, timeGUI.Width, timeGUI.Height), Color.White);

            guiPosition.X += 60;

            // Time text turns red once less than one minute is left.
            if (GlobalSettings.currentLevel.timeMinutes < 1)
            {
                color = GlobalSettings.GUIColorRed;
            }
            else
            {
                color = GlobalSettings.GUIColorGreen;
            }

            spriteBatch.DrawString(ledFont, GlobalSettings.currentLevel.timeString, new Vector2(guiPosition.X, guiPosition.Y - textOffset),
                color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

        }

        /// <summary>
        /// Draws the current tooltip text centered on a point at 1/1.3 of the screen width and 10%
        /// of its height, over the message box background.
        /// </summary>
        public void DrawToolTips()
        {
            Vector2 toolTipSize = GlobalSettings.fontSmall.MeasureString(GlobalSettings.toolTipSystem.currentToolTipString);

            Vector2 textPositionVector = Vector2.Zero;
            textPositionVector.X = (viewportSize.X / 1.3f) - toolTipSize.X / 2;
            textPositionVector.Y = viewportSize.Y * 0.1f;

            // The background extends 28 pixels left, 12 above, and is 56 wider and 24 taller than
            // the text (48 - 20, 32 - 20, 48 * 2 - 40, 32 * 2 - 40), so it frames the text evenly.
            Rectangle gradientRectangle = new Rectangle((int)textPositionVector.X - 48 + 20, (int)textPositionVector.Y - 32 + 20,
                (int)toolTipSize.X + 48 * 2 - 40, (int)toolTipSize.Y + 32 * 2 - 40);

            Color color = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
            spriteBatch.Draw(gradientTexture, gradientRectangle, color);

            spriteBatch.DrawString(GlobalSettings.fontSmall, GlobalSettings.toolTipSystem.currentToolTipString, textPositionVector,
                Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws four controller glyphs in a diamond starting at 10% of the width plus 25 and 5% of
        /// the height: yellow on top, blue left, red right and green at the bottom, each 25 pixels
        /// apart. Each is bright when its area flag is set and grey otherwise. Both coordinates are
        /// multiplied by the width scale.
        /// </summary>
        public void DrawButtons()
        {
            Vector2 buttonPos;
            buttonPos = new Vector2(viewportSize.X * 0.1f, viewportSize.Y * 0.05f);

            color = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);

            buttonPos.X += 25;

            if (GlobalSettings.IsAreaYellow) spriteBatch.DrawString(GlobalSettings.fontController, "(", buttonPos * GlobalSettings.PreferredBackBufferScaleWidth, colorOn, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            else spriteBatch.DrawString(GlobalSettings.fontController, "(", buttonPos * GlobalSettings.PreferredBackBufferScaleWidth, colorOff, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);

            buttonPos.X -= 25; buttonPos.Y += 25;

            if (GlobalSettings.IsAreaBlue) spriteBatch.DrawString(GlobalSettings.fontController, "&", buttonPos * GlobalSettings.PreferredBackBufferScaleWidth, colorOn, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            else spriteBatch.DrawString(GlobalSettings.fontController, "&", buttonPos * GlobalSettings.PreferredBackBufferScaleWidth, colorOff, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);

            buttonPos.X += 50;

            if (GlobalSettings.IsAreaRed) spriteBatch.DrawString(GlobalSettings.fontController, ")", buttonPos * GlobalSettings.PreferredBackBufferScaleWidth, colorOn, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            else spriteBatch.DrawString(GlobalSettings.fontController, ")", buttonPos * GlobalSettings.PreferredBackBufferScaleWidth, colorOff, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);

            buttonPos.X -= 25; buttonPos.Y += 25;

            if (GlobalSettings.IsAreaGreen) spriteBatch.DrawString(GlobalSettings.fontController, "'", buttonPos * GlobalSettings.PreferredBackBufferScaleWidth, colorOn, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            else spriteBatch.DrawString(GlobalSettings.fontController, "'", buttonPos * GlobalSettings.PreferredBackBufferScaleWidth, colorOff, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);

        }

        /// <summary>
        /// While a disaster is active its name is drawn in the screen center, growing and fading
        /// over the disaster span; the icons of the current level's disasters are drawn near the
        /// top on every call.
        /// </summary>
        public void DrawNaturalDisasterText() {


            float scale;
            if (GlobalSettings.NaturalDesaster) {
                // Scale starts at 0.5 and gains 0.5 per second, so after 2 s the text is drawn at
                // 1.5 times its size.
                scale = 0.5f + 0.5f * ((float)naturalDesasterCurrentTimeSpan.TotalMilliseconds / 1000);

                Vector2 normSize = gameFontBig.MeasureString(GlobalSettings.NaturalDesasterName);
                Vector2 measure = normSize * scale;

                // The size is measured after scaling so the text stays centered as it grows.
                Vector2 pos = new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - measure.X / 2, GlobalSettings.PreferredBackBufferHeight / 2 - measure.Y / 2);
                // Alpha falls linearly from 255 to 0 over the span; halfway through it is 127.
                byte alpha = (byte)(255d - (255d * (naturalDesasterCurrentTimeSpan.TotalMilliseconds / naturalDesasterTimeSpan.TotalMilliseconds)));
                Color red = new Color(255, 0, 0, alpha);
                Color white = new Color(255, 255, 255, alpha);
                // White copies offset one pixel up-left and down-right give the red text an
                // outline; the red copy is drawn last so it lies on top.
                spriteBatch.DrawString(gameFontBig, GlobalSettings.NaturalDesasterName, new Vector2(pos.X - 1, pos.Y - 1), white, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                spriteBatch.DrawString(gameFontBig, GlobalSettings.NaturalDesasterName, new Vector2(pos.X + 1, pos.Y + 1), white, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                spriteBatch.DrawString(gameFontBig, GlobalSettings.NaturalDesasterName, pos, red, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            // A pulse between 0 and 0.1 that repeats every 1000 ms, since the absolute value
            // halves the 2000 ms sine period.
            float linearSmooth = (float)Math.Abs(Math.Sin(2 * Math.PI * pulseTimer / 2000)) / 10;

            if (GlobalSettings.currentLevel.desert) {
                // Each icon is scaled by 1 plus the pulse and moved up-left by 20 times the pulse,
                // so it swells around a near-fixed spot. The desert icon is centered, fire sits
                // one icon width plus 10 to the right, storm the same distance to the left.
                spriteBatch.Draw(icon_Desert, new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - icon_Desert.Width / 2 - linearSmooth * 20, GlobalSettings.PreferredBackBufferHeight * 0.1f - linearSmooth * 20), new Rectangle(0, 0, icon_Desert.Width, icon_Desert.Height), Color.White, 0, Vector2.Zero, 1 + linearSmooth, SpriteEffects.None, 0);
            }
            if (GlobalSettings.currentLevel.forestFire) {
                spriteBatch.Draw(icon_Fire, new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 + icon_Fire.Width + 10 - icon_Fire.Width / 2 - linearSmooth * 20, GlobalSettings.PreferredBackBufferHeight * 0.1f - linearSmooth * 20), new Rectangle(0, 0, icon_Fire.Width, icon_Fire.Height), Color.White, 0, Vector2.Zero, 1 + linearSmooth, SpriteEffects.None, 0);
            }
            if (GlobalSettings.currentLevel.storm) {
                spriteBatch.Draw(icon_Storm, new Vector2(GlobalSettings.PreferredBackBufferWidth / 2 - icon_Storm.Width - 10 - icon_Storm.Width / 2 - linearSmooth * 20, GlobalSettings.PreferredBackBufferHeight * 0.1f - linearSmooth * 20), new Rectangle(0, 0, icon_Storm.Width, icon_Storm.Height), Color.White, 0, Vector2.Zero, 1 + linearSmooth, SpriteEffects.None, 0);
            }
        }


        #region Dispose

        /// <summary>
        /// The finalizer passes false, which releases nothing here; textures are freed only through
        /// an explicit Dispose call.
        /// </summary>
        ~GUI()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes the textures and the shared SpriteBatch, then stops the finalizer from running.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Each resource is disposed and set to null, so a second call finds the fields null and
        /// skips them. The SpriteBatch passed into the constructor is disposed here too, so its
        /// owner must not use it afterwards.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    if (co2GUI_red != null)
                    {
                        co2GUI_red.Dispose();
                        co2GUI_red = null;
                    }
                    if (co2GUI_green != null)
                    {
                        co2GUI_green.Dispose();
                        co2GUI_green = null;
                    }
                    if (co2_barGUI != null)
                    {
                        co2_barGUI.Dispose();
                        co2_barGUI = null;
                    }
                    if (co2_bar_backGUI != null)
                    {
                        co2_bar_backGUI.Dispose();
                        co2_bar_backGUI = null;
                    }
                    if (moneyGUI_red != null)
                    {
                        moneyGUI_red.Dispose();
                        moneyGUI_red = null;
                    }
                    if (moneyGUI_green != null)
                    {
                        moneyGUI_green.Dispose();
                        moneyGUI_green = null;
                    }
                    if (populationGUI != null)
                    {
                        populationGUI.Dispose();
                        populationGUI = null;
                    }
                    if (timeGUI != null)
                    {
                        timeGUI.Dispose();
                        timeGUI = null;
                    }
                    if (gradientTexture != null)
                    {
                        gradientTexture.Dispose();
                        gradientTexture = null;
                    }
                    if (cursorGUI != null)
                    {
                        cursorGUI.Dispose();
                        cursorGUI = null;
                    }

                    if (spriteBatch != null)
                    {
                        spriteBatch.Dispose();
                        spriteBatch = null;
                    }
                }
            }
        }
        #endregion
    }
}
