/*
 * Turns keyboard and gamepad input into a camera view and projection as an XNA GameComponent, and
 * in its default mode also drives the shared cursor and tile position in GlobalSettings. Each
 * Update, unless the game is paused, snapshots input and runs one of two branches chosen by
 * isRightStick. In the cursor branch, the left stick and d-pad move the cursor and the shoulder
 * buttons step a 0-to-1 zoom; in the free 3D branch, keys, sticks and triggers change arc,
 * rotation, distance, camera target and light. Afterwards, unless isRenderingScene is set, it
 * publishes the staged target translation and rebuilds View, Position and Projection, which
 * CameraUpdate can also rebuild on demand.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace Megalopolis
{
    /// <summary>
    /// Game camera with cursor navigation and a free 3D navigation mode
    /// </summary>
    public class Camera : Microsoft.Xna.Framework.GameComponent
    {
        //--- variables
        private const float CameraArcNear = -50.0f;
        /// <summary>
        /// Together with CameraArcNear and CameraDistanceNear these are the endpoints that
        /// ZoomDistance blends between linearly: 0 gives the near arc and distance, 1 the far ones.
        /// </summary>
        private const float CameraArcFar = -65.0f;
        private const float CameraDistanceNear = 200.0f;
        private const float CameraDistanceFar = 300.0f;
        /// <summary>
        /// Set on each unpaused Update to the opposite of isRightStick, so other code can tell when
        /// free 3D navigation is active.
        /// </summary>
        public static bool IsThreeDNaviagtion;
        /// <summary>
        /// While true, Update neither publishes CameraTranslation nor rebuilds View, Position and
        /// Projection; input still changes arc, distance and the staged translation, and these take
        /// effect once the flag is cleared.
        /// </summary>
        public static bool isRenderingScene;
        public float FarPlane = 2500f;
        public Vector3 Position;
        /// <summary>
        /// Near and far clip distances for CreatePerspectiveFieldOfView; Projection is only rebuilt
        /// in Update or CameraUpdate, so a change here shows up at the next rebuild.
        /// </summary>
        public float NearPlane = 1f;
        /// <summary>
        /// Overwritten on every matrix rebuild from the preferred back-buffer size.
        /// </summary>
        public float AspectRatio = 1f;
        /// <summary>
        /// Changed at 0.001 per millisecond by free-mode input; cursor-mode zoom steps and the
        /// right-stick reset set it back to 0.
        /// </summary>
        public float CameraRotation;
        /// <summary>
        /// Starts at the far presets (-65 degrees, 300 units), matching the initial ZoomDistance of
        /// 1; the arc is in degrees and goes through ToRadians when View is built.
        /// </summary>
        public float CameraArc = -65.0f;
        public float CameraDistance = 300.0f;
        /// <summary>
        /// Free-mode toggle flipped by a left-stick click: false lets the left stick move the
        /// camera target, true lets it move the light and enables the d-pad shadow toggles.
        /// </summary>
        private bool isLeftStick;
        public Vector3 CameraTranslation = Vector3.Zero;
        /// <summary>
        /// Staging copy of the target offset; it is copied into CameraTranslation only when not
        /// rendering a scene, so CameraTranslation stays fixed while isRenderingScene is set.
        /// </summary>
        private Vector3 temporaryCameraTranslation = Vector3.Zero;
        /// <summary>
        /// Only X and Z are moved here, by the left stick in free mode with isLeftStick set.
        /// </summary>
        public Vector4 LightTranslation = Vector4.Zero;
        public Matrix View;
        public Matrix Projection;
        /// <summary>
        /// Outside 0..1 the blend formulas extrapolate past the presets, which is why the
        /// right-stick reset clamps it before using it.
        /// </summary>
        public float ZoomDistance = 1.0f;//--- 0=near 1=far

        /// <summary>
        /// Current and previous frame input; testing Pressed now against Released before turns held
        /// buttons into single-press edges. Both pairs advance only on unpaused frames.
        /// </summary>
        private KeyboardState currentKeyboardState = new KeyboardState();
        private GamePadState currentGamePadState = new GamePadState();
        private KeyboardState lastKeyboardState;
        private GamePadState lastGamePadState;

        /// <summary>
        /// True selects cursor mode and false selects free 3D mode; the opposite value is mirrored
        /// into IsThreeDNaviagtion.
        /// </summary>
        private bool isRightStick = true;



        //--- constructor
        public Camera(Game game)
            : base(game)
        {
        }



        //--- XNA functions
        public override void Initialize()
        {
            base.Initialize();
        }



        /// <summary>
        /// All analogue and held-key rates are multiplied by elapsed milliseconds, so movement
        /// speed does not depend on frame rate; for example, 0.1 * 16 ms raises CameraArc by 1.6
        /// degrees in one 60 fps frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            //--- check if game paused
            if (!GlobalSettings.gameIsPaused)
            {
                // Current state must move into last before new state is read; in the reverse order
                // last would equal current and no edge test would ever fire.
                lastGamePadState = currentGamePadState;
                lastKeyboardState = currentKeyboardState;
                currentKeyboardState = Keyboard.GetState();
                currentGamePadState = GamePad.GetState(GlobalSettings.PlayerIndex);

                //--- move camera
                float timeDifference = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                IsThreeDNaviagtion = !isRightStick;

                //--- right stick click resets the camera to the current zoom
                if (currentGamePadState.Buttons.RightStick == ButtonState.Pressed && lastGamePadState.Buttons.RightStick == ButtonState.Released)
                {
                    // A fresh right-stick click clamps ZoomDistance to 0..1 and reapplies the
                    // preset blend. For example, 0.5 gives a distance of 0.5*200+0.5*300 = 250 and
                    // an arc of 0.5*-50+0.5*-65 = -57.5. It then clears rotation and the target
                    // offset.
                    if (this.ZoomDistance < 0.0f)
                    {
                        this.ZoomDistance = 0.0f;
                    }
                    if (this.ZoomDistance > 1.0f)
                    {
                        this.ZoomDistance = 1.0f;
                    }
                    this.CameraDistance = (1.0f - this.ZoomDistance) * CameraDistanceNear + this.ZoomDistance * CameraDistanceFar;
                    this.CameraArc = (1.0f - this.ZoomDistance) * CameraArcNear + this.ZoomDistance * CameraArcFar;
                    CameraRotation = 0.0f;
                    // In cursor mode the X and Z cleared here are overwritten from the cursor a
                    // few lines below in the same frame, so this clearing only persists in free
                    // mode.
                    temporaryCameraTranslation = Vector3.Zero;
                }
                


                // Cursor mode: the camera target follows the cursor, the shoulder buttons step the
                // zoom, and the cursor and tile indices in GlobalSettings are updated and clamped.
                if (isRightStick)
                {
                    //--- set camera target to the cursor
                    temporaryCameraTranslation.X = (GlobalSettings.CursorPositionPoint.X - 496);
                    // Both axes take the cursor offset from 496, so a cursor at 496 centres the
                    // target. With the cursor bounds below, X spans -432..432 and Z spans
                    // -400..432. The cursor value read here is from before this frame's stick and
                    // d-pad movement.
                    temporaryCameraTranslation.Z = (GlobalSettings.CursorPositionPoint.Y - 496) ;



                    //--- take screenshot
                    if (currentKeyboardState.IsKeyDown(Keys.G) && lastKeyboardState.IsKeyUp(Keys.G))
                    {
                        // Edge-triggered on G, so holding the key raises the screenshot request
                        // only once.
                        ThreeD.MakeScreenshot = true;
                    }
                    //--- right shoulder zooms in
                    if (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                    {
                        // A held shoulder button steps ZoomDistance by 0.01 per frame rather than
                        // per millisecond, so crossing the whole range takes 100 frames. A step
                        // can land just past the end of the range, and the else branch snaps it
                        // back on the next held frame.
                        if (this.ZoomDistance > 0.0f)
                        {
                            this.ZoomDistance -= 0.01f;
                            this.CameraDistance = (1.0f - this.ZoomDistance) * CameraDistanceNear + this.ZoomDistance * CameraDistanceFar;
                            this.CameraArc = (1.0f - this.ZoomDistance) * CameraArcNear + this.ZoomDistance * CameraArcFar;
                            CameraRotation = 0.0f;
                        }
                        else
                        {
                            this.ZoomDistance = 0.0f;
                        }

                    }
                    //--- left shoulder zooms out
                    if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                    {
                        // Mirror of the zoom-in step toward the far presets, capped at 1.
                        if (this.ZoomDistance < 1.0f)
                        {
                            this.ZoomDistance += 0.01f;
                            this.CameraDistance = (1.0f - this.ZoomDistance) * CameraDistanceNear + this.ZoomDistance * CameraDistanceFar;
                            this.CameraArc = (1.0f - this.ZoomDistance) * CameraArcNear + this.ZoomDistance * CameraArcFar;
                            CameraRotation = 0.0f;
                        }
                        else
                        {
                            this.ZoomDistance = 1.0f;
                        }
                    }
                    


                    //--- operate cursor-position by sticks
                    if (Math.Sqrt(
                        currentGamePadState.ThumbSticks.Left.X * currentGamePadState.ThumbSticks.Left.X
                        + currentGamePadState.ThumbSticks.Left.Y * currentGamePadState.ThumbSticks.Left.Y
                         ) > 0.0001f)
                    {
                        //--- position
                        GlobalSettings.CursorPositionPoint.X += (currentGamePadState.ThumbSticks.Left.X) * timeDifference *
                            (0.1f + GlobalSettings.playerSettings.playerleftThumbstickSensitivity * 0.5f);
                        // Speed is deflection * milliseconds * (0.1 + sensitivity*0.5). At full
                        // deflection over 16 ms that is 1.6 pixels at sensitivity 0 and 9.6 at
                        // sensitivity 1. Y is subtracted so stick-up lowers Y, matching d-pad Up;
                        // the 0.0001 magnitude check skips a resting stick.
                        GlobalSettings.CursorPositionPoint.Y -= (currentGamePadState.ThumbSticks.Left.Y) * timeDifference *
                            (0.1f + GlobalSettings.playerSettings.playerleftThumbstickSensitivity * 0.5f);
                    }
                    //--- operate cursor-position by dpad
                    if (currentGamePadState.DPad.Right == ButtonState.Pressed && lastGamePadState.DPad.Right == ButtonState.Released)
                    {
                        // The d-pad moves one cell per fresh press; the else-if chain handles at
                        // most one direction per frame, checked in the order Right, Left, Up,
                        // Down.
                        GlobalSettings.CursorPositionPoint.X += GlobalSettings.CellSizeX;
                    }
                    else if (currentGamePadState.DPad.Left == ButtonState.Pressed && lastGamePadState.DPad.Left == ButtonState.Released)
                    {
                        GlobalSettings.CursorPositionPoint.X -= GlobalSettings.CellSizeX;
                    }
                    else if (currentGamePadState.DPad.Up == ButtonState.Pressed && lastGamePadState.DPad.Up == ButtonState.Released)
                    {
                        GlobalSettings.CursorPositionPoint.Y -= GlobalSettings.CellSizeY;
                    }
                    else if (currentGamePadState.DPad.Down == ButtonState.Pressed && lastGamePadState.DPad.Down == ButtonState.Released)
                    {
                        GlobalSettings.CursorPositionPoint.Y += GlobalSettings.CellSizeY;
                    }
                    // Clamped after all movement to 64..928 on X and 96..928 on Y, so neither
                    // stick nor d-pad can push the cursor past these bounds.
                    if (GlobalSettings.CursorPositionPoint.X < 64)
                    {
                        GlobalSettings.CursorPositionPoint.X = 64;
                    }
                    else if (GlobalSettings.CursorPositionPoint.X > 928)
                    {
                        GlobalSettings.CursorPositionPoint.X = 928;
                    }
                    if (GlobalSettings.CursorPositionPoint.Y < 96)
                    {
                        GlobalSettings.CursorPositionPoint.Y = 96;
                    }
                    else if (GlobalSettings.CursorPositionPoint.Y > 928)
                    {
                        GlobalSettings.CursorPositionPoint.Y = 928;
                    }

                    //--- get cursor tile position
                    GlobalSettings.CursorPositionCellX = (int)(Math.Round(GlobalSettings.CursorPositionPoint.X/GlobalSettings.CellSizeX)*GlobalSettings.CellSizeX);
                    // Snaps the cursor to the nearest multiple of the cell size; with a cell size
                    // of 32 and X at 100, round(3.125)*32 gives 96.
                    GlobalSettings.CursorPositionCellY = (int)(Math.Round(GlobalSettings.CursorPositionPoint.Y/GlobalSettings.CellSizeY)*GlobalSettings.CellSizeY);
                    // The tile index divides the snapped position by cell size times back-buffer
                    // scale, then is clamped to 0..31 on each axis.
                    GlobalSettings.CurrentTilePositionX = 
                        (int)(Math.Round(GlobalSettings.CursorPositionCellX / (GlobalSettings.CellSizeX * GlobalSettings.PreferredBackBufferScaleWidth)));
                    GlobalSettings.CurrentTilePositionY = 
                        (int)(Math.Round(GlobalSettings.CursorPositionCellY / (GlobalSettings.CellSizeY * GlobalSettings.PreferredBackBufferScaleHeight)));
                    if (GlobalSettings.CurrentTilePositionX > 31)
                    {
                        GlobalSettings.CurrentTilePositionX = 31;
                    }
                    else if (GlobalSettings.CurrentTilePositionX < 0)
                    {
                        GlobalSettings.CurrentTilePositionX = 0;
                    }
                    if (GlobalSettings.CurrentTilePositionY > 31)
                    {
                        GlobalSettings.CurrentTilePositionY = 31;
                    }
                    else if (GlobalSettings.CurrentTilePositionY < 0)
                    {
                        GlobalSettings.CurrentTilePositionY = 0;
                    }
                }//--- end operations for right stick

                //--- Nav-Mode 3D-Mode
                else //--- 3D Mode For Left Stick
                {


                    // && binds tighter than ||, so this fires on a fresh Space press, or on a
                    // fresh Y press while X is held.
                    if (currentKeyboardState.IsKeyDown(Keys.Space) && lastKeyboardState.IsKeyUp(Keys.Space) ||
                                currentGamePadState.Buttons.Y == ButtonState.Pressed && lastGamePadState.Buttons.Y == ButtonState.Released && currentGamePadState.Buttons.X == ButtonState.Pressed)
                    {
                        ModelSettings.showLevelTexture = !ModelSettings.showLevelTexture;
                    }


                    //--- move camera
                    if (currentKeyboardState.IsKeyDown(Keys.Up) || currentKeyboardState.IsKeyDown(Keys.W))
                    {
                        // Held keys change the arc at 0.1 degrees per millisecond; the right stick
                        // below adds half that rate, and the result is clamped to -90..90 degrees.
                        CameraArc += timeDifference * 0.1f;
                    }
                    if (currentKeyboardState.IsKeyDown(Keys.Down) || currentKeyboardState.IsKeyDown(Keys.S))
                    {
                        CameraArc -= timeDifference * 0.1f;
                    }

                    CameraArc += currentGamePadState.ThumbSticks.Right.Y * timeDifference * 0.05f;

                    if (CameraArc > 90)
                    {
                        CameraArc = 90;
                    }
                    else if (CameraArc < -90)
                    {
                        CameraArc = -90;
                    }

                    if (currentKeyboardState.IsKeyDown(Keys.Right) || currentKeyboardState.IsKeyDown(Keys.D))
                    {
                        // Keys and right stick X both turn at 0.001 per millisecond.
                        CameraRotation += timeDifference * 0.001f;
                    }

                    if (currentKeyboardState.IsKeyDown(Keys.Left) || currentKeyboardState.IsKeyDown(Keys.A))
                    {
                        CameraRotation -= timeDifference * 0.001f;
                    }

                    CameraRotation += currentGamePadState.ThumbSticks.Right.X * timeDifference * 0.001f;

                    if (currentGamePadState.Buttons.LeftStick == ButtonState.Pressed)
                    {
                        if (lastGamePadState.Buttons.LeftStick == ButtonState.Released)
                        {
                            // Flipped only on the press edge, so a held click toggles once.
                            isLeftStick = isLeftStick == true ? false : true;

                        }
                    }

                    if (!isLeftStick)
                    {
                        //--- move camera target
                        temporaryCameraTranslation.X += currentGamePadState.ThumbSticks.Left.X * timeDifference * 0.5f;
                        // The target moves at 0.5 units per millisecond; stick Y is negated so
                        // pushing up lowers Z, the same direction as stick-up in cursor mode,
                        // where cursor Y feeds Z.
                        temporaryCameraTranslation.Z += -currentGamePadState.ThumbSticks.Left.Y * timeDifference * 0.5f;
                    }
                    else//--- move Light/Shadow
                    {
                        //--- move light
                        LightTranslation.X += currentGamePadState.ThumbSticks.Left.X * timeDifference * 0.3f;
                        // The light moves at 0.3 units per millisecond with the same sign
                        // convention as the target.
                        LightTranslation.Z += -currentGamePadState.ThumbSticks.Left.Y * timeDifference * 0.3f;

                        //--- change shadow-settings
                        if (currentGamePadState.DPad.Right == ButtonState.Pressed)
                        {
                            if (lastGamePadState.DPad.Right == ButtonState.Released)
                            {
                                // Each shadow setting flips once per fresh d-pad press and can
                                // only be reached while the left stick is steering the light.
                                ModelSettings.withShadow = ModelSettings.withShadow == true ? false : true;
                            }
                        }

                        if (currentGamePadState.DPad.Left == ButtonState.Pressed)
                        {
                            if (lastGamePadState.DPad.Left == ButtonState.Released)
                            {
                                ModelSettings.withShadowBlur = ModelSettings.withShadowBlur == true ? false : true;
                            }
                        }


                        if (currentGamePadState.DPad.Down == ButtonState.Pressed)
                        {
                            if (lastGamePadState.DPad.Down == ButtonState.Released)
                            {
                                ModelSettings.isShadowRendered = ModelSettings.isShadowRendered == true ? false : true;
                            }
                        }
                    }

                    //--- move camera distance
                    if (currentKeyboardState.IsKeyDown(Keys.Z))
                    {
                        // Z moves the camera away and X pulls it in at 0.25 units per millisecond;
                        // the triggers add analogue control at the same rate, left out and right
                        // in, and 10..5000 is enforced after all four inputs.
                        CameraDistance += timeDifference * 0.25f;
                    }
                    if (currentKeyboardState.IsKeyDown(Keys.X))
                    {
                        CameraDistance -= timeDifference * 0.25f;
                    }

                    CameraDistance += currentGamePadState.Triggers.Left * timeDifference * 0.25f;
                    CameraDistance -= currentGamePadState.Triggers.Right * timeDifference * 0.25f;

                    //--- Check the minimum and maximum camera zoom
                    if (CameraDistance > 5000)
                    {
                        CameraDistance = 5000;
                    }
                    else if (CameraDistance < 10)
                    {
                        CameraDistance = 10;
                    }
                }//--- end operations for left stick
            }

            // Sits outside the pause check, so matrices are still rebuilt on paused frames; the
            // whole block is skipped while isRenderingScene is true.
            if (!isRenderingScene)
            {
                //--- Create the view matrix,see function cameraUpdate()
                CameraTranslation = temporaryCameraTranslation;
                // Points are first rotated about X by CameraArc, then viewed from
                // (0,0,-CameraDistance) toward the origin, so the arc swings the camera around the
                // origin at a fixed distance.
                View = Matrix.CreateRotationX(MathHelper.ToRadians(CameraArc)) *
                       Matrix.CreateLookAt(new Vector3(0, 0, -CameraDistance), Vector3.Zero, Vector3.Up);

                // Transforming the origin by the inverse view gives the camera's world position;
                // with CameraArc 0 this is (0,0,-CameraDistance).
                Position = Vector3.Transform(Vector3.Zero, Matrix.Invert(View));

                // The aspect ratio is read from the preferred back-buffer size on every rebuild,
                // so a resolution change is picked up here; the projection uses a 45-degree field
                // of view.
                AspectRatio = (float)GlobalSettings.PreferredBackBufferWidth / (float)GlobalSettings.PreferredBackBufferHeight;
                Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, AspectRatio, NearPlane, FarPlane);

            }
            base.Update(gameTime);

        }



        /// <summary>
        /// Rebuilds View, Position and Projection from the current arc, distance and clip planes
        /// without reading input or publishing CameraTranslation, and regardless of
        /// isRenderingScene.
        /// </summary>
        public void CameraUpdate()
        {
            //--- Create the view matrix
            View = Matrix.CreateRotationX(MathHelper.ToRadians(CameraArc)) *
                     Matrix.CreateLookAt(new Vector3(0, 0, -CameraDistance), Vector3.Zero, Vector3.Up);

            Position = Vector3.Transform(Vector3.Zero, Matrix.Invert(View));

            AspectRatio = (float)GlobalSettings.PreferredBackBufferWidth / (float)GlobalSettings.PreferredBackBufferHeight;
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, AspectRatio, NearPlane, FarPlane);

        }
    }
}
