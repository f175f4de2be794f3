/*
 * Draws a debug overlay of frame rate, observed garbage collections and managed memory in
 * kilobytes, plus a tinted safe-area frame, each switched on and off by a flag that a
 * debug-console command flips. Update refreshes a value only while its flag is set, and Draw
 * renders whatever text the last Update produced. The frame rate needs both methods: Draw counts
 * frames and Update adds up time, rolling the count into the shown rate once a second. Collections
 * are noticed through a weak reference to a throwaway object, which is replaced each time it is
 * found collected.
 */
namespace Megalopolis
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    public class FrameRateCounter : DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        private SpriteFont spriteFont;
        private ContentManager contentManager;

        /// <summary>
        /// Top-left of the first text row; the GC and memory rows sit one and two lineSpaceing
        /// below it.
        /// </summary>
        private Vector2 drawPosition = new Vector2(70, 30);

        public bool showFPS;
        public bool showGC;
        public bool showMemory;
        public bool showSafeArea;

        //line spacing
        private int lineSpaceing;

        //show safearea
        private Texture2D safeAreaTexture;
        /// <summary>
        /// dx and dy are 5% of the viewport width and height, set in LoadContent; for 1280x720 they
        /// come to 64 and 36.
        /// </summary>
        private int viewPortWidth, viewPortHeight, dx, dy;
        /// <summary>
        /// Both safe-area tints have alpha 20 out of 255, so the bands barely cover the scene under
        /// them.
        /// </summary>
        private Color notActionSafeColor = new Color(255, 100, 100, 20);  //Transparent Red
        private Color notTitleSafeColor = new Color(255, 255, 100, 20);   //Transparent Yellow

        //FPS info
        private TimeSpan elapsedTime = TimeSpan.Zero;
        private string fps = "FPS: 60";
        /// <summary>
        /// frameCounter is raised by Draw; frameRate is the count for the last full second;
        /// previosFrameRate lets Update skip rebuilding the string when the rate has not changed.
        /// </summary>
        private int frameRate, previosFrameRate, frameCounter;
        private TimeSpan oneSecond = TimeSpan.FromSeconds(1);

        //GC info
        private WeakReference gcTracker = new WeakReference(new object());
        private string garbageCollectorCalls = "GC: 0";
        /// <summary>
        /// Number of collections noticed so far; it only grows while showGC is set.
        /// </summary>
        private int gcCalls;

        //Memory info
        private string memory = "TM: 0";
        /// <summary>
        /// Kilobytes, held from one Update to the next so the text is rebuilt only when the value
        /// changes.
        /// </summary>
        private long memoryUsage;
        private long previousMemoryUsage;

        public FrameRateCounter(Game game)
            : base(game)
        {
            // The component uses its own ContentManager over the game's services, so UnloadContent
            // can unload the font without touching the game's shared content.
            contentManager = new ContentManager((Game.Services));
        }

        protected override void LoadContent()
        {
            spriteFont = contentManager.Load<SpriteFont>(@"Content\Font\Miramonte_small");
            // Row height is the measured height of "0" in this font, and every row offset in Draw
            // is a multiple of it.
            lineSpaceing = (int)spriteFont.MeasureString("0").Y;

            spriteBatch = new SpriteBatch(Game.GraphicsDevice);

            // A 1x1 white texture that Draw stretches over each band and tints with the colour
            // passed to the draw call.
            safeAreaTexture = new Texture2D(Game.GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            safeAreaTexture.SetData(new[] { Color.White });

            // The viewport size is read only here, so the safe-area bands match the size at load
            // time.
            viewPortWidth = Game.GraphicsDevice.Viewport.Width;
            viewPortHeight = Game.GraphicsDevice.Viewport.Height;

            dx = (int)(viewPortWidth * 0.05f);
            dy = (int)(viewPortHeight * 0.05f);

            // Each handler ignores its arguments and just toggles one flag, so typing the same
            // command again hides the item again.
            GlobalSettings.debugConsole.BindCommandHandler("show_fps",
                 (time, args) =>
                 {
                     showFPS = !showFPS;
                 });

            GlobalSettings.debugConsole.BindCommandHandler("show_gc",
                 (time, args) =>
                 {
                     showGC = !showGC;
                 });

            GlobalSettings.debugConsole.BindCommandHandler("show_mem",
                 (time, args) =>
                 {
                     showMemory = !showMemory;
                 });

            GlobalSettings.debugConsole.BindCommandHandler("show_safearea",
                (time, args) =>
                {
                    showSafeArea = !showSafeArea;
                });
        }

        protected override void UnloadContent()
        {
            // Releases the font through the private content manager, then the batch and the
            // texture created in LoadContent.
            this.contentManager.Unload();
            this.spriteBatch.Dispose();
            this.safeAreaTexture.Dispose();
        }

        public override void Update(GameTime gameTime)
        {
            // The tracked object has no other references, so once a collection reclaims it IsAlive
            // turns false; it is then counted and replaced. At most one collection is counted per
            // Update, and none are counted while showGC is off.
            if (this.showGC)
            {
                //garbage collector calls
                if (!this.gcTracker.IsAlive)
                {
                    this.gcCalls += 1;
                    this.garbageCollectorCalls = this.gcCalls.ToString();
                    this.gcTracker = new WeakReference(new object());
                }
            }

            if (this.showFPS)
            {
                //frames per second
                elapsedTime += gameTime.ElapsedGameTime;
                // Subtracting one second instead of resetting keeps the overshoot; for example
                // 1.016 s leaves 0.016 s toward the next second, so the one-second windows do not
                // drift.
                if (elapsedTime > oneSecond)
                {
                    elapsedTime -= oneSecond;
                    previosFrameRate = frameRate;
                    // Frames drawn since the last rollover become the shown rate, and counting
                    // starts again from zero.
                    frameRate = frameCounter;
                    frameCounter = 0;
                    if (frameRate != previosFrameRate)
                    {
                        this.fps = frameRate.ToString();
                    }
                }
            }

            if (this.showMemory)
            {
                //total memory
                previousMemoryUsage = memoryUsage;
                // Passing false reads the current managed heap size without forcing a collection;
                // dividing by 1024 gives kilobytes, so 5,242,880 bytes shows as 5120.
                memoryUsage = GC.GetTotalMemory(false) / 1024;
                if (memoryUsage != previousMemoryUsage)
                {
                    this.memory = memoryUsage.ToString();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Frames are counted only while the rate is shown, as Update sums the time only then.
            if (this.showFPS)
            {
                frameCounter++;
            }
            // SaveStateMode.SaveState makes End restore the device state that was in place before
            // Begin, so the overlay does not change state for later rendering.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            if (this.showFPS)
            {
                // Shadow
                spriteBatch.DrawString(spriteFont, this.fps, new Vector2(drawPosition.X + 2, drawPosition.Y + 2), Color.Black);

                //Outline
                spriteBatch.DrawString(spriteFont, this.fps, this.drawPosition, Color.Black);
                // Black at +2 and at +0, then white at +1 on top, leaves a dark edge on both sides
                // of the white text.
                spriteBatch.DrawString(spriteFont, this.fps, new Vector2(drawPosition.X + 1, drawPosition.Y + 1), Color.White);
            }

            if (this.showGC)
            {
                // Shadow
                spriteBatch.DrawString(spriteFont, this.garbageCollectorCalls, new Vector2(drawPosition.X + 2, drawPosition.Y + lineSpaceing + 2), Color.Black);

                //Outline
                spriteBatch.DrawString(spriteFont, this.garbageCollectorCalls, new Vector2(drawPosition.X, drawPosition.Y + lineSpaceing), Color.Black);
                // Same three-pass drawing as the frame rate, moved down one row.
                spriteBatch.DrawString(spriteFont, this.garbageCollectorCalls, new Vector2(drawPosition.X + 1, drawPosition.Y + lineSpaceing + 1), Color.White);
            }

            if (this.showMemory)
            {
                // Shadow
                spriteBatch.DrawString(spriteFont, this.memory, new Vector2(drawPosition.X + 2, drawPosition.Y + lineSpaceing * 2 + 2), Color.Black);

                //Outline
                spriteBatch.DrawString(spriteFont, this.memory, new Vector2(drawPosition.X, drawPosition.Y + lineSpaceing * 2), Color.Black);
                // Memory row, moved down two rows.
                spriteBatch.DrawString(spriteFont, this.memory, new Vector2(drawPosition.X + 1, drawPosition.Y + lineSpaceing * 2 + 1), Color.White);
            }

            if (this.showSafeArea)
            {
                // The outer 5% ring is drawn as four bands: top and bottom span the full width,
                // while left and right span only the height between them, so no area is tinted
                // twice.
                spriteBatch.Draw(safeAreaTexture, new Rectangle(0, 0, viewPortWidth, dy), notActionSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(0, viewPortHeight - dy, viewPortWidth, dy), notActionSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(0, dy, dx, viewPortHeight - 2 * dy), notActionSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(viewPortWidth - dx, dy, dx, viewPortHeight - 2 * dy), notActionSafeColor);

                // The inner ring runs from 5% to 10% inward; at 1280x720 its top band covers x 64
                // to 1216 and y 36 to 72.
                spriteBatch.Draw(safeAreaTexture, new Rectangle(dx, dy, viewPortWidth - 2 * dx, dy), notTitleSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(dx, viewPortHeight - 2 * dy, viewPortWidth - 2 * dx, dy), notTitleSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(dx, 2 * dy, dx, viewPortHeight - 4 * dy), notTitleSafeColor);
                spriteBatch.Draw(safeAreaTexture, new Rectangle(viewPortWidth - 2 * dx, 2 * dy, dx, viewPortHeight - 4 * dy), notTitleSafeColor);
            }

            if (GlobalSettings.DebugModus)
            {
                // Draws a small dark red dot near the top-left corner while DebugModus is set.
                spriteBatch.DrawString(this.spriteFont, ".", new Vector2(9, 9), Color.DarkRed);
            }

            spriteBatch.End();
        }
    }
}
