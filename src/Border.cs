using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Megalopolis
{
    /// <summary>
    /// Builds the per-tile information the landscape shader draws the supply borders and the
    /// ground from. One texel stands for one tile: x is the column and y the row of
    /// level.currentFields.
    /// 
    /// Border information, one channel per supply, in the order of the shader's BorderRGBY:
    /// R consumer goods, G environment, B water, A power. 255 marks a tile the level's supply map
    /// covers, 128 a tile only the building under the cursor would cover, 0 no supply.
    /// 
    /// Landscape information: R is the tile's field type (0 sea, 10 desert, 30 river, 40 flood
    /// area, 50 terrain), A is 255.
    /// </summary>
    public class Border
    {
        private const byte Covered = 255;
        private const byte CoveredByCursor = 128;

        private GraphicsDevice graphicsDevice;
        private Level level;
        private int rows;
        private int columns;

        /// <summary>
        /// What the building chosen in the radial menu would supply if it were placed under the
        /// cursor, in the channel layout of the border information.
        /// </summary>
        private Color[] cursorBorderInformation;

        private Texture2D borderInformationTexture;
        private Texture2D landscapeInformationTexture;

        public Border(ref GraphicsDevice graphicsDevice, ref Level level)
        {
            this.graphicsDevice = graphicsDevice;
            this.level = level;
            this.rows = level.currentFields.GetLength(0);
            this.columns = level.currentFields.GetLength(1);
            this.cursorBorderInformation = new Color[this.rows * this.columns];
        }

        /// <summary>
        /// The shader's BorderRGBY: 1 for each coverage overlay that is on, in the order consumer
        /// goods (red), environment (green), water (blue), power (yellow).
        /// </summary>
        public static Vector4 GetBorderRGBY()
        {
            return new Vector4(GlobalSettings.IsAreaRed ? 1f : 0f,
                               GlobalSettings.IsAreaGreen ? 1f : 0f,
                               GlobalSettings.IsAreaBlue ? 1f : 0f,
                               GlobalSettings.IsAreaYellow ? 1f : 0f);
        }

        /// <summary>
        /// Refreshes the cursor's part: the tiles the chosen building would cover at the cursor
        /// tile, with the influence mask of the level it would get there (the next one, at most
        /// 3). Nothing is marked while no building can be placed or the building supplies
        /// nothing.
        /// </summary>
        public void GenerateCursorBorderInformationArray()
        {
            Array.Clear(this.cursorBorderInformation, 0, this.cursorBorderInformation.Length);

            if (!GlobalSettings.isCursorBuildingAvailable)
            {
                return;
            }

            int building = GlobalSettings.InputPlacingID;
            int row = GlobalSettings.CurrentTilePositionY;
            int column = GlobalSettings.CurrentTilePositionX;
            int buildingLevel = MathHelper.Clamp(GlobalSettings.CursorLevel + 1, 1, 3);

            // The same codes as Level.UpdateAllTileMaps: 7 water, 1 to 6 power, 10 consumer
            // goods, 11 environment.
            Color supply;
            if (building == 7)
            {
                supply = new Color((byte)0, (byte)0, CoveredByCursor, (byte)0);
            }
            else if (building >= 1 && building <= 6)
            {
                supply = new Color((byte)0, (byte)0, (byte)0, CoveredByCursor);
            }
            else if (building == 10)
            {
                supply = new Color(CoveredByCursor, (byte)0, (byte)0, (byte)0);
            }
            else if (building == 11)
            {
                supply = new Color((byte)0, CoveredByCursor, (byte)0, (byte)0);
            }
            else
            {
                return;
            }

            // As in Level.UpdateInfluenceRadius: the building's own tile, and every habitable
            // tile of its mask, clamped to the map.
            this.cursorBorderInformation[row * this.columns + column] = supply;
            for (int radiusX = 0; radiusX < 5; radiusX++)
            {
                for (int radiusY = 0; radiusY < 5; radiusY++)
                {
                    if (Settings.influenceRadi[buildingLevel][building][radiusX, radiusY] != 1)
                    {
                        continue;
                    }

                    int targetColumn = MathHelper.Clamp(Settings.radiiMapping[radiusX] + column, 0, this.columns - 1);
                    int targetRow = MathHelper.Clamp(Settings.radiiMapping[radiusY] + row, 0, this.rows - 1);

                    if (this.level.currentFields[targetRow, targetColumn].isHabitable)
                    {
                        this.cursorBorderInformation[targetRow * this.columns + targetColumn] = supply;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the border information texture from the level's supply maps and the cursor's
        /// part. The texture made by the previous call is released.
        /// </summary>
        public Texture2D GenerateBorderInformationTexture()
        {
            Color[] data = new Color[this.rows * this.columns];
            for (int row = 0; row < this.rows; row++)
            {
                for (int column = 0; column < this.columns; column++)
                {
                    Color cursor = this.cursorBorderInformation[row * this.columns + column];
                    data[row * this.columns + column] = new Color(
                        Channel(this.level.consumerTileMap[row, column], cursor.R),
                        Channel(this.level.environmentTileMap[row, column], cursor.G),
                        Channel(this.level.waterTileMap[row, column], cursor.B),
                        Channel(this.level.powerTileMap[row, column], cursor.A));
                }
            }

            if (this.borderInformationTexture != null)
            {
                this.borderInformationTexture.Dispose();
            }
            this.borderInformationTexture = new Texture2D(this.graphicsDevice, this.columns, this.rows, 1, TextureUsage.None, SurfaceFormat.Color);
            this.borderInformationTexture.SetData<Color>(data);
            return this.borderInformationTexture;
        }

        /// <summary>
        /// A supply map value above 0 covers the tile; otherwise the cursor's value stands.
        /// </summary>
        private static byte Channel(int supplyLevel, byte cursor)
        {
            if (supplyLevel > 0)
            {
                return Covered;
            }
            return cursor;
        }

        /// <summary>
        /// Makes the landscape information texture from the field types. The texture made by the
        /// previous call is released.
        /// </summary>
        public Texture2D GenerateLandscapeInformationTexture()
        {
            Color[] data = new Color[this.rows * this.columns];
            for (int row = 0; row < this.rows; row++)
            {
                for (int column = 0; column < this.columns; column++)
                {
                    data[row * this.columns + column] = new Color((byte)this.level.currentFields[row, column].currentFieldType, (byte)0, (byte)0, (byte)255);
                }
            }

            if (this.landscapeInformationTexture != null)
            {
                this.landscapeInformationTexture.Dispose();
            }
            this.landscapeInformationTexture = new Texture2D(this.graphicsDevice, this.columns, this.rows, 1, TextureUsage.None, SurfaceFormat.Color);
            this.landscapeInformationTexture.SetData<Color>(data);
            return this.landscapeInformationTexture;
        }
    }
}
