/*
 * Tests the 3D scene through TestGame instances. A played level must have a shadow depth texture,
 * and a forest fire must emit particles. The overlay must survive an unload and a load, and a
 * fully forested map must reach its picture grab. Smaller tests check Grid's vertex heights,
 * ModelX boxes read by the content reader, the Border texture for one water tower and a particle's
 * lifetime. Private state is reached by reflection on field and method names, and ActiveParticles
 * counts live particles from the particle ring's two indices.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Megalopolis.Tests
{
    /// <summary>
    /// The 3D scene: a played level's shadow pass, fire, overlay reload and forested overview, the
    /// terrain grid's heights, models read by the game's reader, the supply borders and the
    /// particle lifetime.
    /// </summary>
    public class SceneTests
    {
        [Fact]
        public void PlayedLevelDrawsTheShadowPassAndBurnsAForestFire()
        {
            using (TestGame game = new TestGame())
            {
                // True picks free mode, where level 2 is open in the trial.
                game.ToLevelList(true);
                // The second level is open in the trial.
                game.PlayLevel(2);
                Assert.NotNull(GlobalSettings.Shadow.depthTexture);

                ParticleFire fire = null;
                // The ParticleFire is found among the game's components, and the last match is
                // kept.
                foreach (object component in game.Game.Components)
                {
                    if (component is ParticleFire) fire = (ParticleFire)component;
                }
                Assert.Equal(0, ActiveParticles(fire));
                Assert.True(GlobalSettings.currentLevel.StartForestFire());
                // The fire gets up to 60 ticks to put a particle into the ring.
                Assert.True(game.TickUntil(delegate { return ActiveParticles(fire) > 0; }, 60));

                // A new graphics device unloads the overlay's content and loads it again.
                foreach (object component in game.Game.Components)
                {
                    if (component is TwoD)
                    {
                        // The protected content methods are invoked in the order a device reset
                        // uses: unload first, then load again.
                        typeof(TwoD).GetMethod("UnloadContent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(component, null);
                        typeof(TwoD).GetMethod("LoadContent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(component, null);
                    }
                }
                // Two ticks draw with the reloaded content.
                game.Tick(2);

                // Grown forests, three trees a cell, all over the map that the level's last two
                // seconds show whole for the highscore screen.
                foreach (Field field in GlobalSettings.currentLevel.currentFields)
                {
                    field.currentBuilding = (int)Settings.BuildingEnumerator.Forest;
                    field.currentBuildingEnum = Settings.BuildingEnumerator.Forest;
                    // Building level 3 is the grown forest, with three trees a cell.
                    field.currentBuildingLevel = 3;
                }
                // The clock is set to the level's last two seconds, and the picture must be
                // grabbed within 300 ticks.
                GlobalSettings.currentLevel.elapsedGameTime = TimeSpan.FromSeconds(Settings.allLevelSettings[2].timeLimit - 2);
                Assert.True(game.TickUntil(delegate { return ThreeD.PictureGrabbed; }, 300));
            }
        }

        [Fact]
        public void GridLiftsEveryVertexIncludingTheLastRowAndColumn()
        {
            using (TestGame test = new TestGame())
            {
                // A grid of 4 by 4 cells on a height texture of 4 by 4 texels, all at half height.
                Grid grid = new Grid(test.Game);
                grid.Dimension = 4;
                // SurfaceFormat.Single stores one float a texel, so a 4 × 4 texture takes the 16
                // floats below.
                Texture2D heights = new Texture2D(test.Game.GraphicsDevice, 4, 4, 1, TextureUsage.None, SurfaceFormat.Single);
                heights.SetData(new float[] { 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f });
                grid.LoadGraphicsContent(ref heights);

                VertexPositionNormalTexture[] vertices = (VertexPositionNormalTexture[])typeof(Grid).GetField("vertices", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid);
                // A 4 × 4 cell grid has 5 × 5 = 25 vertices, and the count includes the last row
                // and column.
                Assert.Equal(25, vertices.Length);
                foreach (VertexPositionNormalTexture vertex in vertices)
                {
                    // Each vertex is lifted to its texel's value times maxHeightLevel, so all sit
                    // at half height.
                    Assert.Equal(0.5f * ModelSettings.maxHeightLevel, vertex.Position.Y);
                }
            }
        }

        [Fact]
        public void PlaceholderModelLoadsWithItsBoxAndCenter()
        {
            using (TestGame test = new TestGame())
            {
                // Loading through the game's Content uses the game's ModelX reader.
                ModelX model = test.Game.Content.Load<ModelX>("Model\\Watertower_1");

                Assert.Single(model.modelXParts);
                Assert.Equal(new Vector3(-16, 0, -16), model.BoundingBox.Min);
                Assert.Equal(new Vector3(16, 32, 16), model.BoundingBox.Max);
                // The center is the box's midpoint: (-16 + 16) / 2 = 0 and (0 + 32) / 2 = 16.
                Assert.Equal(new Vector3(0, 16, 0), model.Center);
            }
        }

        [Fact]
        public void ModelBoxJoinsThePartsAfterTheirVertices()
        {
            // A fresh folder for each run keeps the written file apart from earlier runs.
            string folder = Path.Combine(Path.GetTempPath(), "MegalopolisTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(folder, "Two.xnb"))))
            {
                // The file holds the part count, then for each part its box (min x, y, z, then
                // max), its vertex count, 8 floats a vertex, its index count and the indices.
                writer.Write(2);
                // A part with one triangle: box, 3 vertices of 8 floats, 3 indices.
                foreach (float value in new float[] { -6, -4, 0, -2, 8, 10 }) writer.Write(value);
                writer.Write(3);
                for (int i = 0; i < 3 * 8; i++) writer.Write((float)i);
                writer.Write(3);
                writer.Write(0); writer.Write(1); writer.Write(2);
                // A blank part.
                foreach (float value in new float[] { -10, -2, 2, -3, 1, 12 }) writer.Write(value);
                writer.Write(0);
                writer.Write(0);
            }

            using (TestGame test = new TestGame())
            {
                // The content manager is rooted at the folder, so "Two" resolves to Two.xnb.
                ContentManager content = new ContentManager(test.Game.Services, folder);
                ModelX model = content.Load<ModelX>("Two");

                // The joined box takes the smaller min and larger max of each axis: min (-10, -4,
                // 0) and max (-2, 8, 12). The center is their midpoint, (-6, 2, 6).
                Assert.Equal(new Vector3(-10, -4, 0), model.BoundingBox.Min);
                Assert.Equal(new Vector3(-2, 8, 12), model.BoundingBox.Max);
                Assert.Equal(new Vector3(-6, 2, 6), model.Center);
            }
        }

        [Fact]
        public void BorderMarksExactlyTheTilesOfOneWaterTower()
        {
            using (TestGame test = new TestGame())
            {
                // The loading screen's load, then a level of plain terrain with nothing on it but
                // one water tower at row 10, column 12.
                GlobalSettings.LoadGameData();
                Level level = new Level(1);
                foreach (Field field in level.currentFields)
                {
                    field.currentFieldType = (int)Settings.FieldTypes.terrain;
                    field.currentFieldTypeEnum = Settings.FieldTypes.terrain;
                    field.currentBuilding = 0;
                    field.currentBuildingEnum = Settings.BuildingEnumerator.StubbedLand;
                    field.currentBuildingLevel = 1;
                    field.futureBuilding = 0;
                }
                level.currentFields[10, 12].currentBuilding = (int)Settings.BuildingEnumerator.WaterTower;
                // All resources are cleared and recomputed, so only the single tower's coverage
                // remains.
                level.DeleteAllResources();
                level.UpdateResources();

                GraphicsDevice device = test.Game.GraphicsDevice;
                Border border = new Border(ref device, ref level);
                // The texture has one texel per field, 32 × 32, with a field at row * 32 + column.
                Color[] texels = new Color[32 * 32];
                border.GenerateBorderInformationTexture().GetData(texels);

                int[,] mask = Settings.influenceRadi[1][(int)Settings.BuildingEnumerator.WaterTower];
                for (int row = 0; row < 32; row++)
                {
                    for (int column = 0; column < 32; column++)
                    {
                        // Adding 2 turns the offset from the tower into a mask index from 0 to 4.
                        // For example, column 12 and row 10 give (2, 2), the center.
                        int x = column - 12 + 2;
                        int y = row - 10 + 2;
                        bool covered = x >= 0 && x < 5 && y >= 0 && y < 5 && mask[x, y] == 1;
                        Color texel = texels[row * 32 + column];
                        // A covered field has blue at 255, and any other field has blue at 0. Red,
                        // green and alpha stay at 0 everywhere.
                        Assert.True(covered ? texel.B == 255 : texel.B == 0, "row " + row + ", column " + column);
                        Assert.Equal(0, texel.R + texel.G + texel.A);
                    }
                }
            }
        }

        [Fact]
        public void ParticleIsGoneAfterItsDuration()
        {
            using (TestGame test = new TestGame())
            {
                ParticleFire fire = new ParticleFire(test.Game, test.Game.Content);
                fire.Initialize();
                // Each step is 0.6 of the particle's duration: after one step it is alive, and
                // after two steps, 1.2 of its duration, it is gone.
                TimeSpan step = TimeSpan.FromSeconds(fire.settings.Duration.TotalSeconds * 0.6);

                fire.AddParticle(Vector3.Zero, Vector3.Zero);
                fire.Update(new GameTime(step, step, step, step));
                Assert.Equal(1, ActiveParticles(fire));

                fire.Update(new GameTime(step + step, step, step + step, step));
                Assert.Equal(0, ActiveParticles(fire));
            }
        }

        /// <summary>
        /// Particles between the first active one and the first free one of the ring.
        /// </summary>
        static int ActiveParticles(ParticleSystem system)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            int first = (int)typeof(ParticleSystem).GetField("firstActiveParticle", flags).GetValue(system);
            int free = (int)typeof(ParticleSystem).GetField("firstFreeParticle", flags).GetValue(system);
            // Adding MaxParticles keeps the difference positive after the ring wraps. For example,
            // with 100 slots, first 98 and free 3, (3 - 98 + 100) % 100 = 5.
            return (free - first + system.settings.MaxParticles) % system.settings.MaxParticles;
        }
    }
}
