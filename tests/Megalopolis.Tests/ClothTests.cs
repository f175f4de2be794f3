/*
 * Checks the soft body two ways. First, a single spring between two unit-mass objects is stepped
 * once with a Verlet integrator, and the two objects must move toward each other by equal amounts.
 * Second, the How to Play screen is driven through TestGame with scripted presses. Its first cloth
 * panel must stay on its two corner pins and sag under gravity, and A must page through the panels
 * until the sixth press closes the screen. The screen's state is read through reflection by field
 * name, so renaming those private fields breaks the second test.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Megalopolis.Main;
using Megalopolis.Primitives;
using Megalopolis.SoftBody.Constraints;
using Megalopolis.SoftBody.ForceGenerators;
using Megalopolis.SoftBody.Integrators;
using Megalopolis.SoftBody.SimObjects;
using Megalopolis.SoftBody.Simulations;
using Xunit;

namespace Megalopolis.Tests
{
    /// <summary>
    /// The soft body behind Help &amp; Options > How to Play: springs and the pinned cloth.
    /// </summary>
    public class ClothTests
    {
        [Fact]
        public void SpringPullsTwoStretchedObjectsTogether()
        {
            GameModel modelA = new GameModel();
            GameModel modelB = new GameModel();
            modelB.Translate = new Vector3(1, 0, 0);
            SimModel a = new SimModel(modelA, 1, SimObjectType.ACTIVE);
            SimModel b = new SimModel(modelB, 1, SimObjectType.ACTIVE);

            Simulation simulation = new Simulation();
            simulation.Integrator = new VerletNoVelocityIntegrator(0);
            simulation.AddSimObject(a);
            simulation.AddSimObject(b);
            // rest length 1, then stretched to 3
            simulation.AddSpring(new Spring(10, 0, a, b));
            // Curr and Prev are set to the same point, so the Verlet step sees no starting motion
            // and only the spring's pull moves b.
            b.CurrPosition = b.PrevPosition = new Vector3(3, 0, 0);

            simulation.Update(new GameTime());

            Assert.True(modelA.Translate.X > 0, modelA.Translate.ToString());
            Assert.True(modelB.Translate.X < 3, modelB.Translate.ToString());
            // The masses are equal and the spring's forces are equal and opposite, so a moves
            // right exactly as far as b moves left. For example, a at 0.4 pairs with b at 2.6, so
            // a.X matches 3 - b.X to 4 decimal places.
            Assert.Equal(modelA.Translate.X, 3 - modelB.Translate.X, 4);
        }

        /// <summary>A private field of the screen.</summary>
        private static T PrivateField<T>(InformationScreen screen, string name)
        {
            // If no field has that name, GetField returns null and the call throws, so a renamed
            // field fails the test loudly.
            return (T)typeof(InformationScreen).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }

        [Fact]
        public void HowToPlayHangsItsPanelFromTheTopCornersAndAPagesThroughTheSixPanels()
        {
            using (TestGame game = new TestGame())
            {
                // Help & Options > How to Play.
                game.ToHelpAndOptions();
                game.Press("A");
                // The screen is found by type in the manager's list. If none is there, `as` yields
                // null and the NotNull check below fails.
                InformationScreen screen = Array.Find(game.Manager.GetScreens(), delegate(GameScreen s) { return s is InformationScreen; }) as InformationScreen;
                Assert.NotNull(screen);
                // The cloth gets 300 ticks to settle under gravity before positions are compared.
                game.Tick(300);

                // The first panel follows its two swaying pins, and gravity has stretched it below
                // its 9 units of height.
                TexturedPlane plane = PrivateField<TexturedPlane[]>(screen, "clothPlane")[0];
                PointConstraint left = PrivateField<PointConstraint[]>(screen, "topLeftCorner")[0];
                PointConstraint right = PrivateField<PointConstraint[]>(screen, "topRightCorner")[0];
                // Vertices 0 and 12 are the two ends of the first 13-vertex row, and each must lie
                // within 0.01 units of its pin.
                Assert.InRange((new Vector3(left.PointX, left.PointY, left.PointZ) - plane.Vertices[0].Position).Length(), 0, 0.01f);
                Assert.InRange((new Vector3(right.PointX, right.PointY, right.PointZ) - plane.Vertices[12].Position).Length(), 0, 0.01f);
                // Index 6 + 7 * 13 = 97 is column 6, the middle of a 13-wide row, in row 7.
                Vector3 bottom = plane.Vertices[6 + 7 * 13].Position;
                // The sagging vertex must hang more than 9.05 below the lower pin, past the
                // panel's 9 units of height.
                Assert.True(bottom.Y < Math.Min(left.PointY, right.PointY) - 9.05f, bottom.ToString());

                game.Press("A");
                Assert.Equal(1, PrivateField<int>(screen, "clothPlaneCurrent"));

                // The sixth A closes the screen, back to Help & Options.
                for (int i = 0; i < 5; i++)
                {
                    game.Press("A");
                }
                // TickUntil gives the screen up to 300 ticks to leave the manager's list.
                Assert.True(game.TickUntil(delegate { return Array.IndexOf(game.Manager.GetScreens(), screen) < 0; }, 300));
                Assert.Contains("How to Play", game.Text);
            }
        }
    }
}
