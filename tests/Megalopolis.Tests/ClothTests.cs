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
            b.CurrPosition = b.PrevPosition = new Vector3(3, 0, 0);

            simulation.Update(new GameTime());

            Assert.True(modelA.Translate.X > 0, modelA.Translate.ToString());
            Assert.True(modelB.Translate.X < 3, modelB.Translate.ToString());
            Assert.Equal(modelA.Translate.X, 3 - modelB.Translate.X, 4);
        }

        [Fact]
        public void ClothPinnedAtItsTopCornersHangsBelowThem()
        {
            using (TestGame test = new TestGame())
            {
                // the panel of InformationScreen: 16 by 9 units, 12 by 7 segments
                TexturedPlane plane = new TexturedPlane(test.Game.GraphicsDevice, 16, 9, 12, 7,
                    @"Texture\HowToPlay\HowToPlay_0", null);
                plane.Initialize();
                ClothSim cloth = new ClothSim(plane, 1, 10, 0.2f, 10, 0.2f, 10, 0.2f);
                cloth.ConstraintIterations = 2;
                cloth.AddGlobalForceGenerator(new Gravity(new Vector3(0, -9.81f, 0)));
                cloth.Integrator = new VerletNoVelocityIntegrator(0.02f);

                PointConstraint left = new PointConstraint(cloth.SimVertices[0].CurrPosition, cloth.SimVertices[0]);
                PointConstraint right = new PointConstraint(cloth.SimVertices[12].CurrPosition, cloth.SimVertices[12]);
                cloth.Constraints.Add(left);
                cloth.Constraints.Add(right);
                left.PointX += -0.1f;
                right.PointX += 0.1f;

                for (int i = 0; i < 300; i++)
                {
                    cloth.Update(new GameTime());
                }

                Assert.Equal(new Vector3(left.PointX, left.PointY, left.PointZ), plane.Vertices[0].Position);
                Assert.Equal(new Vector3(right.PointX, right.PointY, right.PointZ), plane.Vertices[12].Position);

                // The middle of the bottom edge started at y = -9: gravity stretched the cloth
                // below that, and the springs hold it there.
                Vector3 bottom = plane.Vertices[6 + 7 * 13].Position;
                Assert.InRange(bottom.Y, -10.0f, -9.05f);
                Assert.Equal(0, bottom.X, 3);
            }
        }
    }
}
