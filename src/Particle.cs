/*
 * Emits fire and smoke particles above the city's buildings by reading the level grid about every
 * 33 ms and handing positions to a set of particle systems. The constructor creates one fire
 * system and 22 smoke-plume systems and registers them with the game, so the game updates and
 * draws them as components of their own. LoadContent then gives each plume its own colours, wind
 * and sizes by index. Update throttles calls to UpdateNewSmokePlume, which passes the current
 * camera matrices to every system, walks each field of the level, picks plume indices by building
 * type and level, and adds particles at offsets from the cell's position. Dispose takes the
 * systems back out of the game's component list.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Megalopolis
{
    /// <summary>
    /// The plume array's index layout is shared by LoadContent and UpdateNewSmokePlume and must
    /// stay in step between them: 0–2 house chimneys, 3–5 factory, 6–8 nuclear (8 also takes the
    /// coal plants' cooling plumes), 9–11 coal stacks, 12–14 gas stacks, 15–17 slums, 18–20 forest
    /// fire smoke. Changing an index in one method without the other gives a building the wrong
    /// colours and sizes.
    /// </summary>
    public class Particle : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Length of the plume array. The group ranges in LoadContent end at 20, so index 21 falls
        /// into the catch-all settings; every index used in UpdateNewSmokePlume must stay below
        /// this count.
        /// </summary>
        private const int smokePlumeParticlesNumber = 22;
        /// <summary>
        /// The caller's content manager; the same instance is given to every particle system, so
        /// UnloadContent here unloads everything loaded through that instance, not only this
        /// component's assets.
        /// </summary>
        private ContentManager contentManager;
        private GraphicsDevice graphicsDevice;
        private TimeSpan gameTimeElapsed = TimeSpan.Zero;
        /// <summary>
        /// Per-instance generator used for the plume wind settings and for the position jitter on
        /// coal, nuclear and forest emitters; the slum emitters draw from GlobalSettings.random
        /// instead.
        /// </summary>
        private Random random = new Random();
        private ModelManager modelManager;
        /// <summary>
        /// Single fire system shared by every burning forest field.
        /// </summary>
        private ParticleSystem fireParticle;
        /// <summary>
        /// One smoke system per plume index, filled in the constructor and configured in
        /// LoadContent.
        /// </summary>
        private ParticleSystem[] smokePlumeParticles;
        private Camera camera;
        private Landscape landscape;
        private Level level;
        /// <summary>
        /// Accumulator for the 33 ms throttle in Update; it keeps the remainder after each tick, so
        /// the long-run rate stays near one plume pass per 33 ms.
        /// </summary>
        private TimeSpan elapsedSmokePlumeTime = TimeSpan.Zero;

        /// <summary>
        /// Scratch position rebuilt for each emitting field in UpdateNewSmokePlume; inside one
        /// building case each emission adds to the previous point, so the order of the offset lines
        /// matters.
        /// </summary>
        private Vector3 vectorPosition;
        /// <summary>
        /// Scratch value recomputed for every emitting field; it always comes out at (−496, 0,
        /// −496).
        /// </summary>
        private Vector3 origin;

        /// <summary>
        /// The ref parameters are only read and copied into fields; nothing is assigned back, so
        /// the caller's variables are left as they were. Adding each particle system to
        /// game.Components makes the game update and draw them itself; this class only feeds them
        /// positions and camera data.
        /// </summary>
        public Particle(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice, ref Landscape landscape, ref ModelManager modelManager, ref Camera camera, ref Level level)
            : base(game)
        {
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;

            this.landscape = landscape;
            this.modelManager = modelManager;
            this.camera = camera;
            this.level = level;

            // The fire and every plume get DrawOrder 1; the game draws components in ascending
            // DrawOrder, so they come after components left at the default of 0.
            fireParticle = new ParticleFire(game, contentManager);
            fireParticle.DrawOrder = 1;
            game.Components.Add(fireParticle);

            // Each plume needs its own system because LoadContent gives every index different
            // settings; plumes with different looks cannot share one.
            smokePlumeParticles = new ParticleSystem[smokePlumeParticlesNumber];
            for (int i = 0; i < smokePlumeParticlesNumber; i++)
            {
                smokePlumeParticles[i] = new ParticleSmokePlume(game, contentManager);
                smokePlumeParticles[i].DrawOrder = 1;
                game.Components.Add(smokePlumeParticles[i]);
            }
        }
        /// <summary>
        /// Only forwards to the base; in XNA's DrawableGameComponent that call leads to
        /// LoadContent, which is where the plume settings are applied.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// Adjusts each plume once: first a random wind shift for every index, then group colours
        /// and size factors by index range, then UpdateParticleEffect. The group factors multiply
        /// or divide values that already carry the random shift, so plumes of the same group still
        /// differ from run to run.
        /// </summary>
        protected override void LoadContent()
        {
            // only smoke Particles

            for (int i = 0; i < smokePlumeParticlesNumber; i++)
            {
                // individual wind setting
                smokePlumeParticles[i].settings.Gravity.X -= random.Next(200) / 20.0f;
                // With the line above, Gravity.X drops by 0 to 9.95 (random.Next(200) gives 0–199,
                // divided by 20) and Gravity.Y by 0 to 0.99; both shifts only ever lower the
                // values.
                smokePlumeParticles[i].settings.Gravity.Y -= random.Next(100) / 100.0f;
                // random.Next(200) / 200 − 1 lies between −1.0 and −0.005, so EndVelocity always
                // goes down a little; a roll of 100 gives 0.5 − 1 = −0.5.
                smokePlumeParticles[i].settings.EndVelocity += random.Next(200) / 200.0f - 1.0f;

                // individual smoke setting
                if (i >= 3 && i <= 5)  // Factory Mall
                {
                    // Factory plumes 3–5 keep MinEndSize and raise MaxEndSize by ×1.0, ×1.2 and
                    // ×1.5. Level-3 factories emit on index 5 and level-1 factories only on 3, so
                    // higher levels get the larger plumes.
                    smokePlumeParticles[i].settings.MaxColor = Color.Gray;
                    smokePlumeParticles[i].settings.MinColor = Color.DarkRed;
                    switch (i)
                    {
                        case 3:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.0f;
                            break;
                        case 4:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.2f;
                            break;
                        case 5:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.5f;
                            break;
                    }
                }
                else if (i >= 9 && i <= 11)  // Coal Powerplant
                {
                    // Coal stack plumes 9–11 scale both end sizes: 9 unchanged, 10 by 1.2 and 1.5,
                    // 11 by 1.3 and 1.7. Levels 1 and 2 start on 9, level 3 starts on 11, and 10
                    // serves the second stack of levels 2 and 3.
                    smokePlumeParticles[i].settings.MaxColor = Color.Black;
                    smokePlumeParticles[i].settings.MinColor = Color.DarkGray;
                    switch (i)
                    {
                        case 9:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.0f;
                            break;
                        case 10:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.2f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.5f;
                            break;
                        case 11:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.3f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.7f;
                            break;
                    }
                }
                else if (i >= 15 && i <= 17)  // Slums
                {
                    // Slum plumes get a quarter of the sideways Gravity.X, double Gravity.Y and
                    // double EndVelocity, all applied after the random wind step; a Gravity.X of
                    // −8 after that step becomes −2.
                    smokePlumeParticles[i].settings.MaxColor = Color.DarkOliveGreen;
                    smokePlumeParticles[i].settings.MinColor = Color.Black;
                    smokePlumeParticles[i].settings.Gravity.X /= 4.0f;
                    smokePlumeParticles[i].settings.Gravity.Y *= 2.0f;
                    smokePlumeParticles[i].settings.EndVelocity *= 2.0f;
                    switch (i)
                    {
                        case 15:
                            // Index 15 (level-1 slums) halves both end sizes and 16 divides them
                            // by 1.5, while 17 keeps them, so level-3 slums give the largest smoke
                            // of the three.
                            smokePlumeParticles[i].settings.MinEndSize /= 2.0f;
                            smokePlumeParticles[i].settings.MaxEndSize /= 2.0f;
                            break;
                        case 16:
                            smokePlumeParticles[i].settings.MinEndSize /= 1.5f;
                            smokePlumeParticles[i].settings.MaxEndSize /= 1.5f;
                            break;
                        case 17:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.0f;
                            break;
                    }
                }
                else if (i >= 12 && i <= 14)  // Gas Powerplant
                {
                    // Gas stack plumes 12–14 keep MinEndSize and raise MaxEndSize by ×1.0, ×1.1
                    // and ×1.2, matching the order in which higher gas levels use them.
                    smokePlumeParticles[i].settings.MaxColor = Color.Gray;
                    smokePlumeParticles[i].settings.MinColor = Color.LightGray;
                    switch (i)
                    {
                        case 12:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.0f;
                            break;
                        case 13:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.1f;
                            break;
                        case 14:
                            smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                            smokePlumeParticles[i].settings.MaxEndSize *= 1.2f;
                            break;
                    }
                }
                else if (i >= 6 && i <= 8)  // Nuclear Powerplant
                {
                    // Plumes 6–8 get near-white colours, larger end sizes and a strong vertical
                    // pull: Gravity.X is cut to a fifth, Gravity.Y multiplied by 5 and EndVelocity
                    // halved.
                    smokePlumeParticles[i].settings.MaxColor = Color.WhiteSmoke;
                    smokePlumeParticles[i].settings.MinColor = Color.TransparentWhite;
                    smokePlumeParticles[i].settings.MinEndSize *= 1.5f;
                    smokePlumeParticles[i].settings.MaxEndSize *= 2.0f;
                    smokePlumeParticles[i].settings.Gravity.X /=5.0f;
                    smokePlumeParticles[i].settings.Gravity.Y *= 5.0f;
                    smokePlumeParticles[i].settings.EndVelocity /= 2.0f;
                    //Exception for third cooling plume
                    if (i == 8)
                    {
                        // Index 8 is scaled a second time, so its end sizes finish at 1.5 × 1.5 =
                        // 2.25 and 2 × 2 = 4 times the base values. Coal plants also emit their
                        // cooling plumes on index 8, so those share this look.
                        smokePlumeParticles[i].settings.MinEndSize *= 1.5f;
                        smokePlumeParticles[i].settings.MaxEndSize *= 2.0f;
                    }
                }else if (i >= 18 && i <= 20)  // Forest fire
                {
                    // Fire smoke plumes 18–20 widen the start-size range (MaxStartSize ×3), end at
                    // 2 to 4 times the base size, and multiply Gravity.X by 3, Gravity.Y by 5 and
                    // EndVelocity by 2, on top of the random wind values.
                    smokePlumeParticles[i].settings.MaxColor = Color.LightGray;
                    smokePlumeParticles[i].settings.MinColor = Color.WhiteSmoke;
                    smokePlumeParticles[i].settings.MinStartSize *= 1.0f;
                    smokePlumeParticles[i].settings.MaxStartSize *= 3.0f;
                    smokePlumeParticles[i].settings.MinEndSize *= 2f;
                    smokePlumeParticles[i].settings.MaxEndSize *= 4f;
                    smokePlumeParticles[i].settings.Gravity.X *= 3f;
                    smokePlumeParticles[i].settings.Gravity.Y *= 5f;
                    smokePlumeParticles[i].settings.EndVelocity *= 2.0f;
                }
                else // All Other
                {
                    // Indices 0–2 (house chimneys) and 21 land here: grey to white-smoke colours
                    // and sizes left as they were.
                    smokePlumeParticles[i].settings.MaxColor = Color.Gray;
                    smokePlumeParticles[i].settings.MinColor = Color.WhiteSmoke;
                    smokePlumeParticles[i].settings.MinEndSize *= 1.0f;
                    smokePlumeParticles[i].settings.MaxEndSize *= 1.0f;
                }
                // Runs once per plume after all of that plume's settings have been changed; any
                // setting altered after this point would not go through this call.
                smokePlumeParticles[i].UpdateParticleEffect();
            }
        }
        protected override void UnloadContent()
        {
            // ContentManager.Unload releases every asset loaded through this manager; because the
            // instance came from the caller and was also handed to each particle system, the
            // effect reaches past this component.
            contentManager.Unload();
        }
        protected override void Dispose(bool disposing)
        {
            // Removes the fire and every plume from the game's component list before disposing
            // this component; left in the list, the game would keep updating and drawing them with
            // nothing feeding them new positions.
            for (int i = 0; i < smokePlumeParticlesNumber; i++)
            {
                base.Game.Components.Remove(smokePlumeParticles[i]);
            }
            base.Game.Components.Remove(fireParticle);
            base.Dispose(disposing);
        }
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            // Only forwards to the base. Disabling this component stops Update, and with it the
            // plume pass, but the particle systems are separate components and are not disabled by
            // this.
            base.OnEnabledChanged(sender, args);
        }
        /// <summary>
        /// Returns a new vector with X and Z exchanged and Y kept; the ref argument itself is not
        /// modified. Example: (1, 2, 3) gives (3, 2, 1).
        /// </summary>
        private Vector3 swapVectorPositionXwithZ(ref Vector3 vectorPosition)
        {
            Vector3 retVector3 = Vector3.Zero;
            retVector3.X = vectorPosition.Z;
            retVector3.Y = vectorPosition.Y;
            retVector3.Z = vectorPosition.X;

            return retVector3;
        }
        /// <summary>
        /// Run from Update at most once per frame. Each call re-sends the camera to all 23 systems,
        /// then adds a few particles for every qualifying field, so how dense a plume looks depends
        /// on how often this runs.
        /// </summary>
        private void UpdateNewSmokePlume()
        {
            // Scale applied to offsets measured on the building models; a 98-unit stack height
            // becomes 98 × 0.32 = 31.36 world units above the cell.
            float modelScale = 0.32f;
            for (int i = 0; i < smokePlumeParticlesNumber; i++)
            {
                // Every system receives the same product: a Y rotation by CameraRotation, then a
                // translation by CameraTranslation, then the camera's View, in XNA's row-vector
                // order, together with the camera's projection.
                smokePlumeParticles[i].SetCamera(Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation) * camera.View, camera.Projection);
            }
            // The fire system gets the same matrices as the plumes, so fire and smoke stay
            // aligned.
            fireParticle.SetCamera(Matrix.CreateRotationY(camera.CameraRotation) * Matrix.CreateTranslation(camera.CameraTranslation) * camera.View, camera.Projection);
            
            // Reset before the grid walk; every emitting field overwrites X, Y and Z before adding
            // offsets, so no position carries over from one field to the next.
            vectorPosition = Vector3.Zero;
            
            // y walks the first dimension of currentFields and x the second, so fields are indexed
            // [y, x] throughout.
            for (int y = 0; y < level.currentFields.GetLength(0); y++)
            {
                for (int x = 0; x < level.currentFields.GetLength(1); x++)
                {
                    // Field types below Basic are skipped entirely.
                    if (level.currentFields[y, x].currentFieldTypeEnum >= Settings.FieldTypes.Basic)
                    {
                        // Once level.StartFlood is set, only types above river pass; fields whose
                        // type is not above river stop smoking during a flood.
                        if (level.currentFields[y, x].currentFieldTypeEnum > Settings.FieldTypes.river || !(level.StartFlood))
                        {
                            // Houses and slums with no population emit nothing; every other
                            // building type emits regardless of population.
                            if (!(level.currentFields[y, x].currentPopulation == 0 && level.currentFields[y, x].currentBuildingEnum == Settings.BuildingEnumerator.House))
                            {
                                if (!(level.currentFields[y, x].currentPopulation == 0 && level.currentFields[y, x].currentBuildingEnum == Settings.BuildingEnumerator.Slums))
                                {
                                    // Combined with the next test, a field emits only when it is
                                    // neither under construction nor upgrading: an upgrading field
                                    // passes this check but fails the one below.
                                    if (!level.currentFields[y, x].isUnderConstruction || level.currentFields[y, x].isUpgrading)
                                    {
                                        if (!level.currentFields[y, x].isUpgrading)
                                        {
                                            // pre calc
                                            origin = Vector3.Zero;
                                            // −(16 × 32) / 1 + 16 = −496, the same value for X and
                                            // Z.
                                            origin.X = -((16 * 32) / 1) + (1 * 16);
                                            origin.Y = 0;
                                            origin.Z = -((16 * 32) / 1) + (1 * 16);

                                            // The grid is mirrored: column x = 31 lands at X =
                                            // −496 and each smaller x moves one
                                            // Landscape.kachelSize toward +X; rows map to Z the
                                            // same way.
                                            vectorPosition.X = origin.X + (31 - x) * Landscape.kachelSize;
                                            vectorPosition.Y = origin.Y + 0;
                                            vectorPosition.Z = origin.Z + (31 - y) * Landscape.kachelSize;

                                            // Zero-based building level, used only to choose
                                            // forest plume 18, 19 or 20.
                                            int currentBuildingLevel = level.currentFields[y, x].currentBuildingLevel - 1;
                                            float HeightOffset = 0;

                                            // Height of the cell's terrain; every building emitter
                                            // below adds it to Y, so smoke starts relative to the
                                            // ground under the cell.
                                            HeightOffset = Landscape.FindHeighestPointInCell(x, y, false);
                                            
                                            // River fields use the stilts height instead of the
                                            // terrain. This is reached only while no flood runs,
                                            // since the flood test above drops river fields once
                                            // StartFlood is set.
                                            if (level.currentFields[y, x].currentFieldTypeEnum == Settings.FieldTypes.river)
                                                HeightOffset = ModelManager.StiltsHeight;

                                            // Only the listed building types emit; any other
                                            // building value falls through this switch with no
                                            // particles.
                                            switch (level.currentFields[y, x].currentBuildingEnum)
                                            {
                                                // Powerplant Coal
                                                case Settings.BuildingEnumerator.PowerPlantCoal:
                                                    // Each coal level first places the stack relative to
                                                    // the model's centre, subtracting the X and Z terms;
                                                    // later emissions in the same case are steps
                                                    // relative to the previous point.
                                                    switch (level.currentFields[y, x].currentBuildingLevel)
                                                    {
                                                        // Level 1
                                                        case 1:
                                                            // only 1 coal stack
                                                            vectorPosition.X -= (39.45f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Coal_1")].Center.X) * modelScale;
                                                            // Stack tip at 98 × 0.32 = 31.36 above HeightOffset.
                                                            // With a model centre X of 0, the stack sits 39.45 ×
                                                            // 0.32 ≈ 12.62 units toward −X from the cell
                                                            // position.
                                                            vectorPosition.Y += 98 * modelScale + HeightOffset;
                                                            vectorPosition.Z -= (86.74f + modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Coal_1")].Center.Z) * modelScale;
                                                            smokePlumeParticles[9].AddParticle(vectorPosition, Vector3.Zero);
                                                            // extato adds
                                                            vectorPosition.X += random.Next(-4, 5);
                                                            // Random.Next(-4, 5) yields −4 to 4, so whatever is
                                                            // emitted after this in the case, here the cooling
                                                            // plume, shifts by up to 4 units on X and Z,
                                                            // re-rolled on every pass.
                                                            vectorPosition.Z += random.Next(-4, 5);
                                                            // Cooling plume 1
                                                            vectorPosition.X -= -18.470001f * modelScale;
                                                            vectorPosition.Y += -20 * modelScale;
                                                            vectorPosition.Z -= -62.619995f * modelScale;
                                                            // The cooling plume sits 20 × 0.32 = 6.4 units below
                                                            // the stack and goes to plume 8, which LoadContent
                                                            // gives the nuclear group's colours and a second
                                                            // size increase.
                                                            smokePlumeParticles[8].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;

                                                        // Level 2
                                                        case 2:
                                                            // first coal stack
                                                            vectorPosition.X -= (39.45f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Coal_2")].Center.X) * modelScale;
                                                            vectorPosition.Y += 98 * modelScale + HeightOffset;
                                                            vectorPosition.Z -= (86.74f + modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Coal_2")].Center.Z) * modelScale;
                                                            smokePlumeParticles[9].AddParticle(vectorPosition, Vector3.Zero);
                                                            // Cooling plume 2
                                                            vectorPosition.X -= -27.830002f * modelScale;
                                                            // Subtracting −27.83 × 0.32 moves about 8.91 toward
                                                            // +X from the first stack; this second stack uses
                                                            // plume 10.
                                                            smokePlumeParticles[10].AddParticle(vectorPosition, Vector3.Zero);
                                                            // extato adds
                                                            vectorPosition.X += random.Next(-4, 5);
                                                            vectorPosition.Z += random.Next(-4, 5);
                                                            // Cooling plume1
                                                            vectorPosition.X -= 9.36f * modelScale;
                                                            vectorPosition.Y += -20 * modelScale;
                                                            vectorPosition.Z -= -62.619995f * modelScale;
                                                            // The step here (X −9.36 × 0.32 ≈ −2.995) starts
                                                            // from the second stack, so after 8.906 − 2.995 ≈
                                                            // 5.91 the cooling plume lands at the same X offset
                                                            // from the first stack as level 1's +18.47 × 0.32 ≈
                                                            // 5.91, jitter aside.
                                                            smokePlumeParticles[8].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;

                                                        // Level 3
                                                        case 3:
                                                            // first coal stack
                                                            vectorPosition.X -= (39.45f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Coal_3")].Center.X) * modelScale;
                                                            vectorPosition.Y += 98 * modelScale + HeightOffset;
                                                            vectorPosition.Z -= (86.74f + modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Coal_3")].Center.Z) * modelScale;
                                                            // Level 3 puts the first and third stacks on plume
                                                            // 11 and the middle one on plume 10.
                                                            smokePlumeParticles[11].AddParticle(vectorPosition, Vector3.Zero);
                                                            // cooling plume 2
                                                            vectorPosition.X -= -27.830002f * modelScale;
                                                            smokePlumeParticles[10].AddParticle(vectorPosition, Vector3.Zero);
                                                            // 2nd cooling plume 2
                                                            vectorPosition.X -= 13.920001f * modelScale;
                                                            vectorPosition.Z -= -18.409996f * modelScale;
                                                            smokePlumeParticles[11].AddParticle(vectorPosition, Vector3.Zero);
                                                            // extato adds
                                                            vectorPosition.X += random.Next(-4, 5);
                                                            vectorPosition.Z += random.Next(-4, 5);
                                                            // Cooling plume1
                                                            vectorPosition.X -= -5.3999996f * modelScale;
                                                            vectorPosition.Y += -20 * modelScale;
                                                            vectorPosition.Z -= -44.21f * modelScale;
                                                            smokePlumeParticles[8].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                // Powerplant Gas
                                                case Settings.BuildingEnumerator.PowerPlantGas:
                                                    // Gas offsets are added rather than subtracted, so
                                                    // positive constants move toward +X and +Z; gas
                                                    // stacks get no random jitter.
                                                    switch (level.currentFields[y, x].currentBuildingLevel)
                                                    {
                                                        // Level 1
                                                        case 1:
                                                            // only 1 gas stack
                                                            vectorPosition.X += (29.54f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Gas_1")].Center.X) * modelScale;
                                                            // Stack tip at 95.55 × 0.32 ≈ 30.58 above the cell
                                                            // height.
                                                            vectorPosition.Y += 95.550003f * modelScale + HeightOffset;
                                                            vectorPosition.Z += (63.329998f + modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Gas_1")].Center.Z) * modelScale;
                                                            smokePlumeParticles[12].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;

                                                        // Level 2 
                                                        case 2:
                                                            // first gas stack
                                                            vectorPosition.X += (43.45f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Gas_2")].Center.X) * modelScale;
                                                            vectorPosition.Y += 95.550003f * modelScale + HeightOffset;
                                                            vectorPosition.Z += (86.739998f + modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Gas_2")].Center.Z) * modelScale;
                                                            // Level 2 emits its first stack on plume 13, then
                                                            // steps 27.83 × 0.32 ≈ 8.91 toward −X for a second
                                                            // one on plume 12.
                                                            smokePlumeParticles[13].AddParticle(vectorPosition, Vector3.Zero);
                                                            // 2nd gas plume
                                                            vectorPosition.X += -27.830002f * modelScale;
                                                            smokePlumeParticles[12].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;

                                                        // Level 3
                                                        case 3:
                                                            // first gas stack
                                                            vectorPosition.X += (43.45f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Gas_3")].Center.X) * modelScale;
                                                            vectorPosition.Y += 95.550003f * modelScale + HeightOffset;
                                                            vectorPosition.Z += (86.770004f + modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Gas_3")].Center.Z) * modelScale;
                                                            // Level 3 emits on 14, then on 13 one step toward
                                                            // −X, then on 14 again after a further X +13.83 ×
                                                            // 0.32 and Z −18.41 × 0.32 step.
                                                            smokePlumeParticles[14].AddParticle(vectorPosition, Vector3.Zero);
                                                            // 2nd gas plume
                                                            vectorPosition.X += -27.830002f * modelScale;
                                                            smokePlumeParticles[13].AddParticle(vectorPosition, Vector3.Zero);
                                                            // 3rd
                                                            vectorPosition.X += 13.830001f * modelScale;
                                                            vectorPosition.Z += -18.409996f * modelScale;
                                                            smokePlumeParticles[14].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                // Powerplant Nuclear
                                                case Settings.BuildingEnumerator.PowerPlantNuclear:
                                                    // Level 1 emits one plume at 49 × 0.32 = 15.68 above
                                                    // the cell; levels 2 and 3 start higher, at 97 ×
                                                    // 0.32 = 31.04.
                                                    switch (level.currentFields[y, x].currentBuildingLevel)
                                                    {
                                                        // Level 1
                                                        case 1:
                                                            // nuclear plant + cooling plume 2
                                                            vectorPosition.X += (-1.390000f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Nuclear_1")].Center.X) * modelScale;
                                                            vectorPosition.Y += 49 * modelScale + HeightOffset;
                                                            vectorPosition.Z += (modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Nuclear_1")].Center.Z + -32.669998f) * modelScale;
                                                            smokePlumeParticles[6].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;
                                                        // Level 2
                                                        case 2:
                                                            // first plume + cooling plume 2
                                                            vectorPosition.X += (-29.230000f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Nuclear_2")].Center.X) * modelScale;
                                                            vectorPosition.Y += 97 * modelScale + HeightOffset;
                                                            vectorPosition.Z += (modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Nuclear_2")].Center.Z + -21.490000f) * modelScale;
                                                            smokePlumeParticles[6].AddParticle(vectorPosition, Vector3.Zero);
                                                            // cooling plume 1
                                                            vectorPosition.X += 20.880001f * modelScale;
                                                            // The next plume sits 20.88 × 0.32 ≈ 6.68 further
                                                            // along +X, on plume 7.
                                                            smokePlumeParticles[7].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;
                                                        // Level 3
                                                        case 3:
                                                            // first plume + cooling plume 2
                                                            vectorPosition.X += (-39.230000f - modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Nuclear_3")].Center.X) * modelScale;
                                                            vectorPosition.Y += 97 * modelScale + HeightOffset;
                                                            vectorPosition.Z += (modelManager.modelX[modelManager.GetModelXNumber("Powerplant_Nuclear_3")].Center.Z + -31.490000f) * modelScale;
                                                            smokePlumeParticles[6].AddParticle(vectorPosition, Vector3.Zero);
                                                            // cooling plume 1
                                                            vectorPosition.X += 20.880001f * modelScale;
                                                            smokePlumeParticles[7].AddParticle(vectorPosition, Vector3.Zero);
                                                            // 2nd plume
                                                            vectorPosition.X += 21.380001f * modelScale;
                                                            smokePlumeParticles[6].AddParticle(vectorPosition, Vector3.Zero);
                                                            // extatoss
                                                            vectorPosition.X += random.Next(-4, 5);
                                                            // The −4 to 4 jitter affects only the cooling plume
                                                            // added after it.
                                                            vectorPosition.Z += random.Next(-4, 5);
                                                            // cooling plume 3
                                                            vectorPosition.X += 24.41f * modelScale;
                                                            vectorPosition.Y += -30 * modelScale;
                                                            vectorPosition.Z += 48.029999f * modelScale;
                                                            // The third cooling plume lies 30 × 0.32 = 9.6 below
                                                            // the previous point and goes to plume 8, the index
                                                            // sized largest in LoadContent.
                                                            smokePlumeParticles[8].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                // House
                                                case Settings.BuildingEnumerator.House:
                                                    // does it matter if it is x or y? no, just visual random for the smoke
                                                    int randomType = (y + x) % 3;
                                                    // for inverting x & z
                                                    int even = (y + x) % 2;
                                                    // Podium model and mirroring both come from y + x,
                                                    // so a given cell always looks the same; cell y = 2,
                                                    // x = 3 gives 5 % 3 = 2 (third podium) and 5 % 2 = 1
                                                    // (mirrored). As 2 and 3 share no factor, the pair
                                                    // repeats only every 6 steps of y + x.
                                                    float mult1 = 0;
                                                    float mult2 = 0;
                                                    // Both multipliers take the same sign, +1 on even
                                                    // sums and −1 on odd, flipping the X and Z offsets
                                                    // together; Y is never mirrored.
                                                    switch (even)
                                                    {
                                                        case 0:
                                                            mult1 = 1;
                                                            mult2 = 1;
                                                            break;
                                                        case 1:
                                                            mult1 = -1;
                                                            mult2 = -1;
                                                            break;
                                                    }

                                                    // The cases match the building level directly;
                                                    // levels outside 1-3 emit nothing.
                                                    switch (level.currentFields[y, x].currentBuildingLevel)
                                                    {
                                                        // Level 1
                                                        case 1:
                                                            // Level-1 houses emit one chimney on plume 0, at a
                                                            // height and offset that depend on which of the
                                                            // three podium models the cell uses.
                                                            switch (randomType)
                                                            {
                                                                // first podium
                                                                case 0:
                                                                    // With mult1 = −1 the offset flips: for a model
                                                                    // centre X of 0 the chimney moves 48.58 × 0.32 ≈
                                                                    // 15.55 toward −X instead of +X.
                                                                    vectorPosition.X += (48.58f - modelManager.modelX[modelManager.GetModelXNumber("House_1_1")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 59.6f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (44.32f + modelManager.modelX[modelManager.GetModelXNumber("House_1_1")].Center.Z) * modelScale * mult2;
                                                                    smokePlumeParticles[0].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                // second podium
                                                                case 1:
                                                                    vectorPosition.X += (63.78f - modelManager.modelX[modelManager.GetModelXNumber("House_1_2")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 68.11f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (65.31f + modelManager.modelX[modelManager.GetModelXNumber("House_1_2")].Center.Z) * modelScale * mult2;
                                                                    smokePlumeParticles[0].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                // third podium
                                                                case 2:
                                                                    vectorPosition.X += (40.05f - modelManager.modelX[modelManager.GetModelXNumber("House_1_3")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 47.93f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (52.76f + modelManager.modelX[modelManager.GetModelXNumber("House_1_3")].Center.Z) * modelScale * mult2;
                                                                    smokePlumeParticles[0].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                            break;
                                                        // Level 2
                                                        case 2:
                                                            switch (randomType)
                                                            {
                                                                // first podium
                                                                case 0:
                                                                    vectorPosition.X += (57.16f - modelManager.modelX[modelManager.GetModelXNumber("House_2_1")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 93.790001f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (78.4f + modelManager.modelX[modelManager.GetModelXNumber("House_2_1")].Center.Z) * modelScale * mult2;
                                                                    // Level-2 houses emit two chimneys, the first on
                                                                    // plume 1, then a relative step to a second on plume
                                                                    // 0; the step stays mirrored through mult1 and
                                                                    // mult2.
                                                                    smokePlumeParticles[1].AddParticle(vectorPosition, Vector3.Zero);
                                                                    vectorPosition.X += (-2f) * modelScale * mult1;
                                                                    vectorPosition.Y += -25.959999f * modelScale;
                                                                    vectorPosition.Z -= (-2f) * modelScale * mult2;
                                                                    smokePlumeParticles[0].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                // second podium
                                                                case 1:
                                                                    vectorPosition.X += (33.11f - modelManager.modelX[modelManager.GetModelXNumber("House_2_2")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 59.60f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (74.75f + modelManager.modelX[modelManager.GetModelXNumber("House_2_2")].Center.Z) * modelScale * mult2;
                                                                    smokePlumeParticles[1].AddParticle(vectorPosition, Vector3.Zero);
                                                                    vectorPosition.X += (26.169998f) * modelScale * mult1;
                                                                    vectorPosition.Y += 41.190002f * modelScale;
                                                                    vectorPosition.Z -= (-34.46f) * modelScale * mult2;
                                                                    smokePlumeParticles[0].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                // third podium
                                                                case 2:
                                                                    vectorPosition.X += (56.700001f - modelManager.modelX[modelManager.GetModelXNumber("House_2_3")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 91.059998f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (64.690002f + modelManager.modelX[modelManager.GetModelXNumber("House_2_3")].Center.Z) * modelScale * mult2;
                                                                    smokePlumeParticles[1].AddParticle(vectorPosition, Vector3.Zero);
                                                                    // Only Z moves in this step: Z −= −36 × 0.32 ×
                                                                    // mult2, which is +11.52 on even cells and −11.52 on
                                                                    // odd ones.
                                                                    vectorPosition.X += (0f) * modelScale * mult1;
                                                                    vectorPosition.Y += (0f) * modelScale;
                                                                    vectorPosition.Z -= (-36f) * modelScale * mult2;
                                                                    smokePlumeParticles[0].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                            break;
                                                        // Level 3
                                                        case 3:
                                                            switch (randomType)
                                                            {
                                                                // first podium
                                                                case 0:
                                                                    vectorPosition.X += (45.16f - modelManager.modelX[modelManager.GetModelXNumber("House_3_1")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 163f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (59.78f + modelManager.modelX[modelManager.GetModelXNumber("House_3_1")].Center.Z) * modelScale * mult2;
                                                                    // Level-3 houses emit three chimneys, in the order
                                                                    // plume 2, plume 1, plume 2.
                                                                    smokePlumeParticles[2].AddParticle(vectorPosition, Vector3.Zero);
                                                                    vectorPosition.X += (0f) * modelScale * mult1;
                                                                    vectorPosition.Y += (1f) * modelScale;
                                                                    vectorPosition.Z -= (-41.629997f) * modelScale * mult2;
                                                                    smokePlumeParticles[1].AddParticle(vectorPosition, Vector3.Zero);
                                                                    vectorPosition.X += (47.549999f) * modelScale * mult1;
                                                                    vectorPosition.Y += (0f) * modelScale;
                                                                    vectorPosition.Z -= (0f) * modelScale * mult2;
                                                                    smokePlumeParticles[2].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                // second podium
                                                                case 1:
                                                                    vectorPosition.X += (35.04f - modelManager.modelX[modelManager.GetModelXNumber("House_3_2")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 61.340000f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (75.779999f + modelManager.modelX[modelManager.GetModelXNumber("House_3_2")].Center.Z) * modelScale * mult2;
                                                                    smokePlumeParticles[2].AddParticle(vectorPosition, Vector3.Zero);
                                                                    vectorPosition.X += (31.580002f) * modelScale * mult1;
                                                                    // Y steps are not multiplied by mult1 or mult2, so
                                                                    // the chimneys keep their relative heights on
                                                                    // mirrored cells.
                                                                    vectorPosition.Y += (56.119999f) * modelScale;
                                                                    vectorPosition.Z -= (13.209999f) * modelScale * mult2;
                                                                    smokePlumeParticles[1].AddParticle(vectorPosition, Vector3.Zero);
                                                                    vectorPosition.X += (12.169998f) * modelScale * mult1;
                                                                    vectorPosition.Y += (56.200005f) * modelScale;
                                                                    vectorPosition.Z -= (-42.499996f) * modelScale * mult2;
                                                                    smokePlumeParticles[2].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                // third podium
                                                                case 2:
                                                                    vectorPosition.X += (45.509998f - modelManager.modelX[modelManager.GetModelXNumber("House_3_3")].Center.X) * modelScale * mult1;
                                                                    vectorPosition.Y += 165f * modelScale + HeightOffset;
                                                                    vectorPosition.Z -= (59.779999f + modelManager.modelX[modelManager.GetModelXNumber("House_3_3")].Center.Z) * modelScale * mult2;
                                                                    smokePlumeParticles[2].AddParticle(vectorPosition, Vector3.Zero);
                                                                    vectorPosition.X += (16.390003f) * modelScale * mult1;
                                                                    vectorPosition.Y += (-25f) * modelScale;
                                                                    vectorPosition.Z -= (-31.709999f) * modelScale * mult2;
                                                                    smokePlumeParticles[1].AddParticle(vectorPosition, Vector3.Zero);
                                                                    vectorPosition.X += (30.720001f) * modelScale * mult1;
                                                                    vectorPosition.Y += (-25f) * modelScale;
                                                                    vectorPosition.Z -= (40.559998f) * modelScale * mult2;
                                                                    smokePlumeParticles[2].AddParticle(vectorPosition, Vector3.Zero);
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                // Forest
                                                case Settings.BuildingEnumerator.Forest:
                                                    // Burning forest cells only. Fire and smoke
                                                    // positions are re-rolled on each pass within −8 to
                                                    // 8 units on X and Z, not scaled by modelScale.
                                                    if (level.currentFields[y, x].isOnFire)
                                                    {
                                                        vectorPosition.X += random.Next(-8, 9);
                                                        vectorPosition.Z += random.Next(-8, 9);
                                                        // Fire starts 3 units above the terrain and the
                                                        // smoke 10 units above the fire, on plume 18 for
                                                        // level 1, 19 for level 2 and 20 for level 3.
                                                        vectorPosition.Y += HeightOffset + 3;
                                                        fireParticle.AddParticle(vectorPosition, Vector3.Zero);
                                                        vectorPosition.Y += 10;
                                                        smokePlumeParticles[18 + currentBuildingLevel].AddParticle(vectorPosition, Vector3.Zero);
                                                    }
                                                    break;
                                                // Factory
                                                case Settings.BuildingEnumerator.FactoryConsumergoods:
                                                    // Factory offsets add the model centre on both X and
                                                    // Z; all three levels start from the same constants
                                                    // (−6.25, 117, 83.52) before scaling, with the model
                                                    // name choosing the centre.
                                                    switch (level.currentFields[y, x].currentBuildingLevel)
                                                    {
                                                        // Level 1
                                                        case 1:
                                                            vectorPosition.X += (-6.25f + modelManager.modelX[modelManager.GetModelXNumber("Factory_Mall_1")].Center.X) * modelScale;
                                                            // Stack tip at 117 × 0.32 = 37.44 above the cell.
                                                            vectorPosition.Y += 117 * modelScale + HeightOffset;
                                                            vectorPosition.Z += (83.519997f + modelManager.modelX[modelManager.GetModelXNumber("Factory_Mall_1")].Center.Z) * modelScale;
                                                            smokePlumeParticles[3].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;
                                                        // Level 2
                                                        case 2:
                                                            vectorPosition.X += (-6.25f + modelManager.modelX[modelManager.GetModelXNumber("Factory_Mall_2")].Center.X) * modelScale;
                                                            vectorPosition.Y += 117f * modelScale + HeightOffset;
                                                            vectorPosition.Z += (83.519997f + modelManager.modelX[modelManager.GetModelXNumber("Factory_Mall_2")].Center.Z) * modelScale;
                                                            // Level 2 emits on plume 4, then steps 1.05 × 0.32 ≈
                                                            // 0.34 toward −X and 38.56 × 0.32 ≈ 12.34 toward −Z
                                                            // for plume 3.
                                                            smokePlumeParticles[4].AddParticle(vectorPosition, Vector3.Zero);
                                                            vectorPosition.X += (-1.0500002f) * modelScale;
                                                            vectorPosition.Z -= (38.559998f) * modelScale;
                                                            smokePlumeParticles[3].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;
                                                        // Level 3
                                                        case 3:
                                                            vectorPosition.X += (-6.25f + modelManager.modelX[modelManager.GetModelXNumber("Factory_Mall_3")].Center.X) * modelScale;
                                                            vectorPosition.Y += 117f * modelScale + HeightOffset;
                                                            vectorPosition.Z += (83.519997f + modelManager.modelX[modelManager.GetModelXNumber("Factory_Mall_3")].Center.Z) * modelScale;
                                                            // Level 3 chains three stacks on plumes 5, 4 and 5,
                                                            // each step going about 9–10 units toward −Z.
                                                            smokePlumeParticles[5].AddParticle(vectorPosition, Vector3.Zero);
                                                            vectorPosition.X += (-2f) * modelScale;
                                                            vectorPosition.Z -= (30.199997f) * modelScale;
                                                            smokePlumeParticles[4].AddParticle(vectorPosition, Vector3.Zero);
                                                            vectorPosition.X += (0.9499998f) * modelScale;
                                                            vectorPosition.Z -= (27.719999f) * modelScale;
                                                            smokePlumeParticles[5].AddParticle(vectorPosition, Vector3.Zero);
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                // Slums
                                                case Settings.BuildingEnumerator.Slums:
                                                    // River slums choose one of four corner offsets on
                                                    // every pass, so their smoke hops between spots;
                                                    // inland slums use a fixed −50/+50 base with ±30
                                                    // jitter instead.
                                                    if (level.currentFields[y, x].currentFieldTypeEnum == Settings.FieldTypes.river)
                                                    {
                                                        // Randomize each horvood and weatherside
                                                        int type = GlobalSettings.random.Next(0, 4);
                                                        // The four types give (slumsMult1, slumsMult2) =
                                                        // (90, 10), (30, 10), (30, 70) or (90, 70); X
                                                        // subtracts slumsMult1 and Z adds slumsMult2.
                                                        float slumsMult1 = 50;
                                                        float slumsMult2 = 50;
                                                        switch (type)
                                                        {
                                                            case 0:
                                                                slumsMult1 += 40;
                                                                slumsMult2 -= 40;
                                                                break;
                                                            case 1:
                                                                slumsMult1 -= 20;
                                                                slumsMult2 -= 40;
                                                                break;
                                                            case 2:
                                                                slumsMult1 -= 20;
                                                                slumsMult2 += 20;
                                                                break;
                                                            case 3:
                                                                slumsMult1 += 40;
                                                                slumsMult2 += 20;
                                                                break;
                                                        }
                                                        switch (level.currentFields[y, x].currentBuildingLevel)
                                                        {
                                                            // Level 1
                                                            case 1:
                                                                // GlobalSettings.random.Next(5, 21) adds 5 to 20
                                                                // before scaling; type 0, a roll of 10 and a centre
                                                                // X of 0 give (−90 + 10) × 0.32 = −25.6 on X.
                                                                vectorPosition.X += (-slumsMult1 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_1")].Center.X + GlobalSettings.random.Next(5, 21)) * modelScale;
                                                                // Slum smoke starts only 2 unscaled units above
                                                                // HeightOffset, which on river fields is the stilts
                                                                // height.
                                                                vectorPosition.Y += HeightOffset + 2;
                                                                vectorPosition.Z += (slumsMult2 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_1")].Center.Z + GlobalSettings.random.Next(5, 21)) * modelScale;
                                                                smokePlumeParticles[15].AddParticle(vectorPosition, Vector3.Zero);
                                                                break;
                                                            // Level 2
                                                            case 2:
                                                                vectorPosition.X += (-slumsMult1 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_2")].Center.X + GlobalSettings.random.Next(5, 21)) * modelScale;
                                                                vectorPosition.Y += HeightOffset + 2;
                                                                vectorPosition.Z += (slumsMult2 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_2")].Center.Z + GlobalSettings.random.Next(5, 21)) * modelScale;
                                                                smokePlumeParticles[16].AddParticle(vectorPosition, Vector3.Zero);
                                                                break;
                                                            // Level 3
                                                            case 3:
                                                                // Level 3 reuses the Slums_Inland_2 model centre, as
                                                                // level 2 does, but emits on plume 17.
                                                                vectorPosition.X += (-slumsMult1 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_2")].Center.X + GlobalSettings.random.Next(5, 21)) * modelScale;
                                                                vectorPosition.Y += HeightOffset + 2;
                                                                vectorPosition.Z += (slumsMult2 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_2")].Center.Z + GlobalSettings.random.Next(5, 21)) * modelScale;
                                                                smokePlumeParticles[17].AddParticle(vectorPosition, Vector3.Zero);
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Randomize each horvood and weatherside
                                                        switch (level.currentFields[y, x].currentBuildingLevel)
                                                        {
                                                            // Level 1
                                                            case 1:
                                                                // Next(-30, 31) gives −30 to 30, so the inland
                                                                // emitter wanders over a 60-unit span, 19.2 world
                                                                // units after scaling, around the −50/+50 base.
                                                                vectorPosition.X += (-50f + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_1")].Center.X + GlobalSettings.random.Next(-30, 31)) * modelScale;
                                                                vectorPosition.Y += HeightOffset + 2f;
                                                                vectorPosition.Z += (50f + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_1")].Center.Z + GlobalSettings.random.Next(-30, 31)) * modelScale;
                                                                smokePlumeParticles[15].AddParticle(vectorPosition, Vector3.Zero);
                                                                break;
                                                            // Level 2
                                                            case 2:
                                                                vectorPosition.X += (-50 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_2")].Center.X + GlobalSettings.random.Next(-30, 31)) * modelScale;
                                                                vectorPosition.Y += HeightOffset + 2;
                                                                vectorPosition.Z += (50 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_2")].Center.Z + GlobalSettings.random.Next(-30, 31)) * modelScale;
                                                                smokePlumeParticles[16].AddParticle(vectorPosition, Vector3.Zero);
                                                                break;
                                                            // Level 3
                                                            case 3:
                                                                vectorPosition.X += (-50 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_2")].Center.X + GlobalSettings.random.Next(-30, 31)) * modelScale;
                                                                vectorPosition.Y += HeightOffset + 2;
                                                                vectorPosition.Z += (50 + modelManager.modelX[modelManager.GetModelXNumber("Slums_Inland_2")].Center.Z + GlobalSettings.random.Next(-30, 31)) * modelScale;
                                                                smokePlumeParticles[17].AddParticle(vectorPosition, Vector3.Zero);
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                    }
                                                    break;
                                            }//switch building
                                        }//level.currentFields
                                    }//!level.currentFields
                                }//level.currentFields
                            }//level.currentFields
                        }//level.currentFields
                    }//level.currentFields
                }
            }
        }
        public override void Update(GameTime gameTime)
        {
            // Adds the frame time and runs the plume pass once the total exceeds 33 ms; at 60 fps
            // (about 16.7 ms frames) the second frame reaches 33.3 ms, runs it and keeps 0.3 ms,
            // so the pass comes about every other frame.
            elapsedSmokePlumeTime += gameTime.ElapsedGameTime;
            // Strictly greater, so exactly 33 ms waits one more frame. Only one pass runs per
            // Update: a 100 ms frame leaves 67 ms, which later frames drain one 33 ms step at a
            // time.
            if (elapsedSmokePlumeTime > TimeSpan.FromMilliseconds(33))
            {
                // 30 fps smokePlume
                elapsedSmokePlumeTime -= TimeSpan.FromMilliseconds(33);
                UpdateNewSmokePlume();
            }

            // Only the latest frame's duration is kept; it is not accumulated.
            gameTimeElapsed = gameTime.ElapsedGameTime;
            // The particle systems are components of their own, so the game updates them; this
            // call covers only this component's base behaviour.
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // After the base draw, vertex stream 0 is left with no vertex buffer bound, so drawing
            // that follows starts without whatever buffer was set there.
            graphicsDevice.Vertices[0].SetSource(null, 0, 0);
        }
    }
}
