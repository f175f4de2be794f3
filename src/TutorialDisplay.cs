/*
 * Shows one tutorial message at a time in a box near the bottom right of the screen, with an
 * animated robot and, for some messages, a pulsing "Press ... to Continue" prompt. parseString
 * picks the marked-up string for GlobalSettings.tutorialText and splits it on '@' into tokens.
 * Update re-parses when that value changes, restarts the fade when GlobalSettings.fadeOutTutorial
 * is found false, and advances the robot clock. Draw hands the tokens to drawSplittedTextBox,
 * where each token draws text, a controller glyph or a number from
 * level.settings.buildingSettings, or changes colour, scale, tab or line.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Megalopolis
{
    /// <summary>
    /// Runs as a DrawableGameComponent, so the game drives Update and Draw each frame once it is
    /// registered. Nothing in the class reads input, so moving to another message is done by
    /// changing GlobalSettings.tutorialText elsewhere.
    /// </summary>
    public class TutorialDisplay : Microsoft.Xna.Framework.DrawableGameComponent
    {
        // ********** Constants ********** //
        public enum TutorialText
        {
            /// <summary>
            /// Text01 is pinned to 0, so the messages run from 0 to 55 and TextLast is 56.
            /// </summary>
            Text01 = 0,
            Text02,
            Text03,
            Text04,
            Text05,
            Text06,
            Text07,
            Text08,
            Text09,
            Text10,
            Text11,
            Text12,
            Text13,
            Text14,
            Text15,
            Text16,
            Text17,
            Text18,
            Text19,
            Text20,
            Text21,
            Text22,
            Text23,
            Text24,
            Text25,
            Text26,
            Text27,
            Text28,
            Text29,
            Text30,
            Text31,
            Text32,
            Text33,
            Text34,
            Text35,
            Text36,
            Text37,
            Text38,
            Text39,
            Text40,
            Text41,
            Text42,
            Text43,
            Text44,
            Text45,
            Text46,
            Text47,
            Text48,
            Text49,
            Text50,
            Text51,
            Text52,
            Text53,
            Text54,
            Text55,
            Text56,

            /// <summary>
            /// TextLast has no case in parseString. The string stays empty, Split gives one empty
            /// token, and the box draws only a line break while showRightShoulderButtonInfo keeps
            /// its previous value.
            /// </summary>
            TextLast,
        }


        // ********** Variables ********** //
        ContentManager contentManager;
        /// <summary>
        /// The device and content manager are handed in by the caller. LoadContent builds the
        /// SpriteBatch on this device and loads both textures through this manager.
        /// </summary>
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Created in LoadContent. Draw goes through it, so it must exist before the first Draw.
        /// </summary>
        SpriteBatch spriteBatch;
        /// <summary>
        /// Background of the box. Its size sets the screen position of the whole display, and it is
        /// drawn 15 percent wider than the texture.
        /// </summary>
        Texture2D textureTutorialBackground;
        /// <summary>
        /// Horizontal strip of eight equal robot frames. Its height is also used to place the
        /// continue prompt vertically.
        /// </summary>
        Texture2D textureRobot;
        /// <summary>
        /// Read only through level.settings.buildingSettings, which the LC.. and LN.. tokens print
        /// from.
        /// </summary>
        Level level;
        
        /// <summary>
        /// Position within the robot's 500 ms animation cycle. Update wraps it to zero once it
        /// passes 500 ms. It stops advancing once GlobalSettings.robotWholeElapsedTime reaches ten
        /// seconds, which leaves the robot on its current frame.
        /// </summary>
        TimeSpan robotElapsedTime = TimeSpan.Zero;
        /// <summary>
        /// Time since the current fade started. It starts equal to blendTime, so a Draw before any
        /// reset paints the box at alpha 0. Once it passes blendTime, Draw paints nothing at all.
        /// </summary>
        TimeSpan tutorialElapsedTime = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Length of the fade from alpha 255 down to 0.
        /// </summary>
        TimeSpan blendTime = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Whether the pulsing continue prompt is drawn. parseString sets it for every message
        /// value that has a case, so anything written here from outside lasts only until the next
        /// parse.
        /// </summary>
        public bool showRightShoulderButtonInfo = true;
        /// <summary>
        /// Millisecond component of the total game time, from 0 to 999. Update stores it and the
        /// prompt's pulse reads it.
        /// </summary>
        int showRightShoulderButtonTime;

        /// <summary>
        /// Last fade alpha, recomputed by Draw from tutorialElapsedTime every time the box is
        /// painted.
        /// </summary>
        byte alpha = 0;
        /// <summary>
        /// Tokens of the current message, split on '@'. An empty token stands for a line break.
        /// </summary>
        string[] splittedText;
        /// <summary>
        /// Message that Update last parsed. Its default is Text01, so when the first message is
        /// Text01 Update sees no change and relies on LoadContent having parsed it already.
        /// </summary>
        TutorialText previousTutorialText;

        /// <summary>
        /// Only stores the references. Textures, the SpriteBatch and the token list are created
        /// later in LoadContent.
        /// </summary>
        public TutorialDisplay(Game game, ContentManager contentManager, GraphicsDevice graphicsDevice, Level level) 
            : base(game) 
        {
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
            this.level = level;
        }

        /// <summary>
        /// Must run before the first Draw, because the SpriteBatch, both textures and the first
        /// token list are all used by drawSplittedTextBox.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
            textureTutorialBackground = contentManager.Load<Texture2D>(@"Texture\Menu\Background_Tutorial");
            textureRobot = contentManager.Load<Texture2D>(@"Texture\GUI\Animation_Robot");
            // Parses the message that is current at load time, so splittedText is filled before
            // the first Draw even if Update never sees a change.
            parseString(GlobalSettings.tutorialText);
            
            base.LoadContent();
        }
        
        public override void Initialize()
        {
            base.Initialize();
        }
        
        protected override void UnloadContent()
        {
            base.UnloadContent();
        }
        
        /// <summary>
        /// Each frame, in this order: record the pulse time, handle a pending fade restart,
        /// re-parse the message if it changed, then advance the robot clocks. Draw only reads what
        /// this sets.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // TimeSpan.Milliseconds is the 0..999 component, not the total, so this value wraps
            // every second. For example, 12.345 s of game time stores 345.
            showRightShoulderButtonTime = gameTime.TotalGameTime.Milliseconds;

            // GlobalSettings.fadeOutTutorial works as a one-shot request. Other code sets it false
            // to show the box again. This branch takes the request by zeroing the fade clock and
            // setting the flag back to true, so the fade starts over only once per request.
            if (!GlobalSettings.fadeOutTutorial)
            {
                tutorialElapsedTime = TimeSpan.Zero;
                GlobalSettings.fadeOutTutorial = true;
            }
            else
            {
                // While the fade runs, the clock keeps growing. Past blendTime it still grows, but
                // Draw stops painting the box.
                tutorialElapsedTime = tutorialElapsedTime + gameTime.ElapsedGameTime;
            }

            // Comparing with the last parsed value avoids re-splitting the string every frame.
            // Each change triggers one parse, and a change of message does not by itself restart
            // the fade.
            if (previousTutorialText != GlobalSettings.tutorialText)
            {
                parseString(GlobalSettings.tutorialText);
                // Recorded after parsing, so the next frame sees no change unless the global moves
                // again.
                previousTutorialText = GlobalSettings.tutorialText;
            }

            // animate robot for the first 10 seconds

            GlobalSettings.robotWholeElapsedTime = GlobalSettings.robotWholeElapsedTime + gameTime.ElapsedGameTime;

            // GlobalSettings.robotWholeElapsedTime grows every frame and is not reset here. Once
            // it reaches ten seconds the robot stays on its last frame unless other code resets
            // the global.
            if (GlobalSettings.robotWholeElapsedTime < TimeSpan.FromMilliseconds(10000))
            {
                robotElapsedTime =robotElapsedTime + gameTime.ElapsedGameTime;
                // The test is > rather than >=, so the clock can sit at exactly 500 ms for one
                // frame. The frame formula's % 8 maps that value to frame 0.
                if (robotElapsedTime > TimeSpan.FromMilliseconds(500))
                {
                    // Resets to zero instead of subtracting 500, so any overshoot is dropped. For
                    // example, 496 ms plus a 16 ms step gives 512, which becomes 0.
                    robotElapsedTime = TimeSpan.Zero;
                }

            }

            

            base.Update(gameTime);
        }

        /// <summary>
        /// Paints the box only while the fade clock is within blendTime. After that the component
        /// draws nothing until the next fade restart.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Uses <=, so the frame at exactly 500 ms still draws, at alpha 0.
            if (tutorialElapsedTime <= blendTime)
            {
                // Linear fade, alpha = 255 - (t / 500) * 255, truncated to a byte. At t = 0 it is
                // 255, at t = 250 ms it is 127.5 and becomes 127, and at t = 500 ms it is 0. The
                // guard above keeps t within blendTime, so the value is never negative before the
                // cast.
                alpha = (byte)(255 - (tutorialElapsedTime.TotalMilliseconds / blendTime.TotalMilliseconds) * 255);
                // A white tint keeps each texture's own colours and changes only opacity.
                // drawSplittedTextBox also copies this alpha into the dark default text colour and
                // the black prompt shadows.
                Color color = new Color(255, 255, 255, alpha);

                // Anchors the box to the right edge of the back buffer: X = width - background
                // width - 412. With a 1280-wide buffer and a 400-wide background, X is 468.
                int positionX = GlobalSettings.PreferredBackBufferWidth - textureTutorialBackground.Width - 16 - 460 + 64;
                // Anchors to the bottom edge: Y = height - background height - 96. With a 720-high
                // buffer and a 150-high background, Y is 474.
                int positionY = GlobalSettings.PreferredBackBufferHeight - textureTutorialBackground.Height - 64 - 32;

                // Everything in the box is positioned from this corner.
                drawSplittedTextBox(positionX, positionY, color, splittedText);
            }
        }

        /// <summary>
        /// Draws the background, one robot frame, the optional continue prompt and then the message
        /// tokens in a single SpriteBatch pass. Text layout keeps a pen at (localPositionX,
        /// localPositionY) relative to the text origin. Drawing tokens advance X by their width, an
        /// empty token moves down one line and back to X = 0, and colour, scale and tab tokens
        /// change state for the tokens after them.
        /// </summary>
        private void drawSplittedTextBox(int positionX, int positionY, Color color, string[] splittedText)
        {
            // Deferred sorting draws in call order, so background, robot, prompt and text stack in
            // that order. SaveStateMode.SaveState restores the device's render state at End, so
            // this pass leaves other components' settings as they were.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Text starts 24 pixels right of and 14 pixels below the box's top-left corner.
            int textPositionX = positionX + 34 - 10, textPositionY = positionY + 14;

            //Texture
            spriteBatch.Draw(textureTutorialBackground,
                            new Rectangle(positionX,
                                        positionY,
                                        (int)((float)(textureTutorialBackground.Width) * 1.15f),
                                        (int)((float)(textureTutorialBackground.Height) * 1.0f)),
                                        new Rectangle(0, 0, textureTutorialBackground.Width, textureTutorialBackground.Height), color);


            // Robot
            int animationRobotPositionX = positionX - 282 + 64, animationRobotPositionY = positionY - 72 - 48;

            // The robot texture is treated as a strip of eight equal frames. The 500 ms cycle of
            // robotElapsedTime picks the frame, so each shows for 62.5 ms.
            spriteBatch.Draw(
                textureRobot,
                new Rectangle(animationRobotPositionX, animationRobotPositionY, textureRobot.Width / 8, textureRobot.Height),
                new Rectangle((int)(robotElapsedTime.TotalMilliseconds * 8 / 500) % 8 * (textureRobot.Width / 8), 0, textureRobot.Width / 8, textureRobot.Height), color);

            // Press TSR to Continue
            if (showRightShoulderButtonInfo)
            {
                // Pulse between 0 and 0.125, computed as |sin(2π·t/2000)| / 8 with t from 0 to 999
                // ms. At t = 0 it is 0, at t = 500 it is 1/8 = 0.125, and near t = 999 it is
                // almost 0 again, so the prompt swells and shrinks once per second.
                float pulseValue = (Math.Abs((float)Math.Sin(2 * Math.PI * (float)showRightShoulderButtonTime / 2000)) / 8.0f);


                // Lifts the prompt above the box. With the further offsets in each call, the
                // prompt's Y becomes the original positionY + robot height - 324.
                positionY = positionY - 180;
                // offsetX is where "Press" starts relative to the box. offsetXY is the further
                // step to the controller glyph and to "   to Continue", whose leading spaces leave
                // room for that glyph.
                int offsetX = 136, offsetXY = 88;
                //Shadow
                spriteBatch.DrawString(GlobalSettings.fontLarge, "Press",
                        new Vector2((float)(positionX + offsetX - 1 - pulseValue * 70), (float)(positionY - 72 - 24 + textureRobot.Height - 1 - 48)),
                        new Color(Color.Black.R, Color.Black.G, Color.Black.B, color.A), 0, Vector2.Zero, 1f + pulseValue, SpriteEffects.None, 0);
                // Each word gets two black copies, one up-left and one down-right by a pixel, to
                // outline it. The shadows take color.A, so they fade with the box.
                spriteBatch.DrawString(GlobalSettings.fontLarge, "Press",
                        new Vector2((float)(positionX + offsetX + 1 - pulseValue * 70), (float)(positionY - 72 - 24 + textureRobot.Height + 1 - 48)),
                        new Color(Color.Black.R, Color.Black.G, Color.Black.B, color.A), 0, Vector2.Zero, 1f + pulseValue, SpriteEffects.None, 0);
                // Subtracting pulseValue * 70 moves the words left as they grow by a factor of 1 +
                // pulseValue. At the full pulse of 0.125 they sit about 9 pixels further left and
                // are 12.5 percent larger.
                spriteBatch.DrawString(GlobalSettings.fontLarge, "   to Continue",
                        new Vector2((float)(positionX + offsetX + offsetXY - 1 - pulseValue * 70), (float)(positionY - 72 - 24 + textureRobot.Height - 1 - 48)),
                        new Color(Color.Black.R, Color.Black.G, Color.Black.B, color.A), 0, Vector2.Zero, 1f + pulseValue, SpriteEffects.None, 0);
                // Second outline copy of the second word, mirrored one pixel down-right like the
                // first word's pair.
                spriteBatch.DrawString(GlobalSettings.fontLarge, "   to Continue",
                        new Vector2((float)(positionX + offsetX + offsetXY + 1 - pulseValue * 70), (float)(positionY - 72 - 24 + textureRobot.Height + 1 - 48)),
                        new Color(Color.Black.R, Color.Black.G, Color.Black.B, color.A), 0, Vector2.Zero, 1f + pulseValue, SpriteEffects.None, 0);

                //Text
                spriteBatch.DrawString(GlobalSettings.fontLarge, "Press",
                        new Vector2((float)(positionX + offsetX - pulseValue * 70), (float)(positionY - 72 - 24 + textureRobot.Height - 48)),
                        Color.White, 0, Vector2.Zero, 1f + pulseValue, SpriteEffects.None, 0);
                // The glyph between the two words is the same controller-font character the BTL
                // token draws. It uses a smaller scale of 0.3 to about 0.33 and a smaller sideways
                // shift of pulseValue * 50, and it is tinted with the fading colour.
                spriteBatch.DrawString(GlobalSettings.fontController, ",",
                        new Vector2((float)(positionX + offsetX + offsetXY - pulseValue * 50), (float)(positionY - 72 - 32 + textureRobot.Height - 48)),
                        color, 0, Vector2.Zero, 0.3f + pulseValue / 4f, SpriteEffects.None, 0);
                // The white fills of both words are drawn after their shadows so they sit on top.
                // They use Color.White at full alpha rather than the fade tint.
                spriteBatch.DrawString(GlobalSettings.fontLarge, "   to Continue",
                        new Vector2((float)(positionX + offsetX + offsetXY - pulseValue * 70), (float)(positionY - 72 - 24 + textureRobot.Height - 48)),
                        Color.White, 0, Vector2.Zero, 1f + pulseValue, SpriteEffects.None, 0);

                // Rotate back
                positionY = positionY + 200;
            }


            // Message text defaults to dark grey but keeps the fade alpha. For example, alpha 127
            // midway through the fade gives (32, 32, 32, 127).
            color = new Color(32, 32, 32, color.A);

            // Print text
            int localPositionX = 0;
            // Pen offsets from the text origin. X goes back to 0 at each line break and is set
            // directly by the tab tokens.
            int localPositionY = 0;
            // Scale applies to the text-font tokens (plain text, level numbers, CLEV, NLEV) and to
            // line height. The controller glyphs use their own fixed scales.
            float scale = 1.0f;

            // Tokens are handled strictly in order. A colour, scale or tab token affects only what
            // follows it, up to the next token of the same kind, and a line break resets neither
            // colour nor scale.
            for (int i = 0; i < splittedText.Length; i += 1)
            {
                // Token names are matched exactly and case-sensitively. Any string not listed
                // here, including a token name with surrounding spaces, falls to the default case
                // and is printed as text.
                switch (splittedText[i])
                {
                    // Glyph tokens draw one character from GlobalSettings.fontController at a
                    // fixed scale, raised by a fixed offset. They then advance X by a fixed pixel
                    // width rather than a measured one, so changing a glyph's scale needs a
                    // matching change to its advance or the next word will overlap or leave a gap.
                    case "TSL":
                        spriteBatch.DrawString(GlobalSettings.fontController, " ", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 8)), color, 0, Vector2.Zero, 0.25f, SpriteEffects.None, 0);
                        localPositionX += 44;
                        break;

                    // Same scale, lift and 44-pixel advance as TSL, with a different character.
                    case "TSR":
                        spriteBatch.DrawString(GlobalSettings.fontController, "\"", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 8)), color, 0, Vector2.Zero, 0.25f, SpriteEffects.None, 0);
                        localPositionX += 44;
                        break;

                    // The two trigger tokens use scale 0.25 and advance 24. BTR is raised by 4 and
                    // BTL by 8, so they sit lower and closer to the text than the stick glyphs.
                    case "BTR":
                        spriteBatch.DrawString(GlobalSettings.fontController, "+", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 4)), color, 0, Vector2.Zero, 0.25f, SpriteEffects.None, 0);
                        localPositionX += 24;
                        break;

                    // BSR and BSL draw larger, at scale 0.35, so they are raised by 16 and advance
                    // 68.
                    case "BSR":
                        spriteBatch.DrawString(GlobalSettings.fontController, "*", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 16)), color, 0, Vector2.Zero, 0.35f, SpriteEffects.None, 0);
                        localPositionX += 68;
                        break;

                    case "BTL":
                        spriteBatch.DrawString(GlobalSettings.fontController, ",", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 8)), color, 0, Vector2.Zero, 0.25f, SpriteEffects.None, 0);
                        localPositionX += 24;
                        break;

                    case "BSL":
                        spriteBatch.DrawString(GlobalSettings.fontController, "-", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 16)), color, 0, Vector2.Zero, 0.35f, SpriteEffects.None, 0);
                        localPositionX += 68;
                        break;

                    // DP uses scale 0.25, a lift of 8 and a 42-pixel advance.
                    case "DP":
                        spriteBatch.DrawString(GlobalSettings.fontController, "!", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 8)), color, 0, Vector2.Zero, 0.25f, SpriteEffects.None, 0);
                        localPositionX += 42;
                        break;

                    // BBa and BSt draw at scale 0.45 with a lift of 24, while BGu uses 0.25 with a
                    // lift of 14. All three advance 36.
                    case "BBa":
                        spriteBatch.DrawString(GlobalSettings.fontController, "#", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 24)), color, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
                        localPositionX += 36;
                        break;

                    case "BGu":
                        spriteBatch.DrawString(GlobalSettings.fontController, "$", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 14)), color, 0, Vector2.Zero, 0.25f, SpriteEffects.None, 0);
                        localPositionX += 36;
                        break;

                    case "BSt":
                        spriteBatch.DrawString(GlobalSettings.fontController, "%", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 24)), color, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
                        localPositionX += 36;
                        break;

                    // BX, BA, BY and BB share scale 0.45, a lift of 24 and a 38-pixel advance.
                    case "BX":
                        spriteBatch.DrawString(GlobalSettings.fontController, "&", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 24)), color, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
                        localPositionX += 38;
                        break;

                    case "BA":
                        spriteBatch.DrawString(GlobalSettings.fontController, "'", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 24)), color, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
                        localPositionX += 38;
                        break;

                    case "BY":
                        spriteBatch.DrawString(GlobalSettings.fontController, "(", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 24)), color, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
                        localPositionX += 38;
                        break;

                    case "BB":
                        spriteBatch.DrawString(GlobalSettings.fontController, ")", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY - 24)), color, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
                        localPositionX += 38;
                        break;

                    // Each colour token replaces colour and alpha together with a fully opaque
                    // named colour. The colour holds until the next colour token, across line
                    // breaks.
                    case "CR":
                        color = Color.OrangeRed;
                        break;

                    case "CG":
                        color = Color.Lime;
                        break;

                    case "CY":
                        color = Color.Yellow;
                        break;

                    case "CB":
                        color = Color.DodgerBlue;
                        break;

                    case "CW":
                        color = Color.White;
                        break;

                    // CH and CW both set white. Every message in parseString begins with CH@FB@,
                    // so the text starts white at scale 1.0 rather than in the dark grey default.
                    case "CH":
                        color = Color.White;
                        break;

                    case "CE":
                        color = Color.PaleGreen;
                        break;

                    // CS switches to black, still fully opaque.
                    case "CS":
                        color = Color.Black;
                        break;

                    // Tab tokens set X to an absolute offset from the line start, 40 pixels per
                    // tab level, so they can move the pen left as well as right.
                    case "TAB1":
                        localPositionX = 40;
                        break;

                    case "TAB2":
                        localPositionX = 80;
                        break;

                    case "TAB3":
                        localPositionX = 120;
                        break;

                    case "TAB4":
                        localPositionX = 160;
                        break;

                    // LC.. tokens print the value for the cursor's current level from
                    // buildingSettings[CursorBuilding, base + CursorLevel - 1]. The base is 0, 3,
                    // 6 and so on up to 27 for the ten token pairs, so each pair owns three
                    // columns. With CursorLevel 2 and LCMP the column is 3 + 1 = 4.
                    case "LCPG":
                        // Level 0 has no column of its own, so the guard keeps the index from
                        // dropping into the previous pair's range, and "0" is printed instead.
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            // The value is turned into text with ToString and measured with the
                            // same font and scale, so the pen advances by exactly its drawn width.
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // LN.. tokens print the next level's value from column base + CursorLevel
                    // while CursorLevel is below 3. At level 3 there is no further column in the
                    // pair, so a fixed string is printed. With CursorLevel 2 and LNMP the column
                    // is 3 + 2 = 5, the last one in that pair.
                    case "LNPG":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 3: current levels 1 to 3 read columns 3 to 5.
                    case "LCMP":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 3 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 3 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 3: next-level reads use columns 3 to 5 for CursorLevel 0 to 2.
                    case "LNMP":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 3 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 3 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 6: CursorLevel 1 reads column 6 and CursorLevel 3 reads column 8.
                    case "LCCE":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 6 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 6 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 6: CursorLevel 0 reads column 6 and CursorLevel 2 reads column 8.
                    case "LNCE":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 6 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 6 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 9: current levels 1 to 3 read columns 9 to 11.
                    case "LCCO":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 9 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 9 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 9: next-level reads use columns 9 to 11 for CursorLevel 0 to 2.
                    case "LNCO":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 9 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 9 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 12: current levels 1 to 3 read columns 12 to 14.
                    case "LCRA":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 12 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 12 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 12: next-level reads use columns 12 to 14.
                    case "LNRA":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 12 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 12 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 15: current levels 1 to 3 read columns 15 to 17.
                    case "LCPB":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 15 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 15 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 15: next-level reads use columns 15 to 17.
                    case "LNPB":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 15 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 15 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 18: current levels 1 to 3 read columns 18 to 20.
                    case "LCIN":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 18 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 18 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 18: next-level reads use columns 18 to 20.
                    case "LNIN":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 18 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 18 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 21: current levels 1 to 3 read columns 21 to 23.
                    case "LCFC":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 21 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 21 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 21: next-level reads use columns 21 to 23.
                    case "LNFC":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 21 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 21 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 24: current levels 1 to 3 read columns 24 to 26.
                    case "LCBT":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 24 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 24 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 24: next-level reads use columns 24 to 26.
                    case "LNBT":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 24 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 24 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 27: current levels 1 to 3 read columns 27 to 29. Column 29 is the
                    // highest any token reads, so buildingSettings needs at least 30 columns per
                    // building for these tokens to stay in range.
                    case "LCDT":
                        if (GlobalSettings.CursorLevel > 0)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 27 + GlobalSettings.CursorLevel - 1].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 27 + GlobalSettings.CursorLevel - 1].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Base 27: next-level reads use columns 27 to 29 for CursorLevel 0 to 2.
                    case "LNDT":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, level.settings.buildingSettings[GlobalSettings.CursorBuilding, 27 + GlobalSettings.CursorLevel].ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(level.settings.buildingSettings[GlobalSettings.CursorBuilding, 27 + GlobalSettings.CursorLevel].ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "3", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("3").X * scale);
                        }
                        break;

                    // CLEV prints CursorLevel with no guard, so values 0 to 3 appear as they are.
                    case "CLEV":
                        spriteBatch.DrawString(GlobalSettings.fontMediumLarge, GlobalSettings.CursorLevel.ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(GlobalSettings.CursorLevel.ToString()).X * scale);
                        break;

                    // NLEV prints CursorLevel + 1 for levels 0 to 2, so level 2 shows "3". At
                    // level 3 it prints "0".
                    case "NLEV":
                        if (GlobalSettings.CursorLevel < 3)
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, (GlobalSettings.CursorLevel + 1).ToString(), new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString((GlobalSettings.CursorLevel + 1).ToString()).X * scale);
                        }
                        else
                        {
                            spriteBatch.DrawString(GlobalSettings.fontMediumLarge, "0", new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                            localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString("0").X * scale);
                        }
                        break;

                    // Scale tokens affect the text drawn after them and the height of the next
                    // line break. For example, after FS a word 200 pixels wide at scale 1 is drawn
                    // and advanced by 120 pixels.
                    case "FS":
                        scale = 0.6f;
                        break;

                    case "FM":
                        scale = 0.8f;
                        break;

                    case "FB":
                        scale = 1.0f;
                        break;

                    // An empty token comes from "@@" in the source string: splitting "a@@b" on '@'
                    // gives "a", "", "b".
                    case "":
                        // Line height is the font's height for a space plus 5, times the current
                        // scale, then truncated. A 30-pixel height at scale 0.6 gives (30 + 5) *
                        // 0.6 = 21. Because scale is read at the break, a scale token placed
                        // before it sets that line's spacing.
                        localPositionY = localPositionY + (int)((GlobalSettings.fontMediumLarge.MeasureString(" ").Y + 5.0f) * scale);
                        // Returning X to 0 undoes any tab, so each new line starts at the text
                        // origin.
                        localPositionX = 0;
                        break;

                    // Any other token is literal text. Spaces inside the token are kept and
                    // measured, which is how the messages space words around colour and glyph
                    // tokens.
                    default:
                        spriteBatch.DrawString(GlobalSettings.fontMediumLarge, splittedText[i], new Vector2((float)(localPositionX + textPositionX), (float)(localPositionY + textPositionY)), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                        // Width is measured at the same scale used to draw it and truncated to
                        // whole pixels before being added to X.
                        localPositionX += (int)(GlobalSettings.fontMediumLarge.MeasureString(splittedText[i]).X * scale);

                        break;
                }
            }

            // End flushes the deferred batch in call order and restores the saved device state.
            spriteBatch.End();

        }

        /// <summary>
        /// Maps a message value to its marked-up string and splits it into splittedText. It also
        /// sets showRightShoulderButtonInfo, so each call can change whether the prompt is drawn.
        /// Inside the string, tokens such as CH, FB, CE, CW, TSL or BTL between '@' signs switch
        /// colour or scale or insert a glyph, and two '@' in a row break the line.
        /// </summary>
        private void parseString(TutorialText tutorial)
        {
            // Starts empty, so a value with no case splits into a single empty token and draws no
            // text.
            string theTutorialText = "";

            // Every case sets both the string and the prompt flag. There is no default, so an
            // unknown value changes neither the flag nor anything but splittedText.
            switch (tutorial)
            {
                case TutorialText.Text01: {theTutorialText = "CH@FB@Welcome, I am your guide CO2-PO. @@Please follow my instructions: Use the@@CE@left@CH@ trigger @CW@BTL@CH@ to advance in the tutorial."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text02: {theTutorialText = "CH@FB@The goal of the game is to reach a@@maximum population while keeping your@@environment intact."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text03: {theTutorialText = "CH@FB@You reach this goal by building houses,@@water towers, powerplants & factories.@@You loose if all humans are dead."; showRightShoulderButtonInfo = true; } break;

                // Here the TSL glyph sits inside a sentence. The trailing space in "Moving the
                // left thumbstick " and the leading space in " lets you " give the gaps on either
                // side, because glyph tokens add no spacing of their own.
                case TutorialText.Text04: {theTutorialText = "CH@FB@Moving the left thumbstick @CW@TSL@CH@ lets you @@move the cursor. Move it to the @CE@right@CH@ @@until you reach the green arrow."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text05: {theTutorialText = "CH@FB@Good. Let's build a house for your @@humans. I will make it easier and get @@rid of this tree for you."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text06: {theTutorialText = "CH@FB@Move your cursor under the green arrow.@@Without trees interfering you can@@already build here."; showRightShoulderButtonInfo = false; } break;

                case TutorialText.Text07: {theTutorialText = "CH@FB@By holding your right stick @CW@TSR@CH@ in any@@direction you open up your building@@options menu."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text08: {theTutorialText = "CH@FB@To select an option, simply let go of@@the right stick @CW@TSR@CH@, while the option@@is highlighted."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text09: {theTutorialText = "CH@FB@Choose a house from the build menu. It is@@the only icon available. It will only@@show up on the emptied field."; showRightShoulderButtonInfo = false; } break;

                case TutorialText.Text10: {theTutorialText = "CH@FB@The right trigger button @CW@BTR@CH@ activates@@the selected option. This way you can@@CE@build@CH@, @CE@upgrade@CH@ or @CE@demolish@CH@ objects."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text11: {theTutorialText = "CH@FB@With the house selected press the right@@trigger @CW@BTR@CH@ under the field with the yellow@@arrow to start the construction of a building."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text12: {theTutorialText = "CH@FB@Nicely done. The house is being built@@now. The little clock shows the @@construction progress."; showRightShoulderButtonInfo = false; } break;

                case TutorialText.Text13: {theTutorialText = "CH@FB@It is done. But nobody can live here - yet.@@Humans need water to live.@@So how do you supply them with it?"; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text14: {theTutorialText = "CH@FB@Let's build a water tower at the@@position of the arrow. Move @@the cursor to the green arrow."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text15: {theTutorialText = "CH@FB@Before you can build something you need@@to empty a square. Select the @CE@bulldozer@CH@@icon and @CE@activate@CH@ it over the tree field."; showRightShoulderButtonInfo = false; } break;

                case TutorialText.Text16: {theTutorialText = "CH@FB@Now select the @CE@water tower@CH@ from the@@build menu and @CE@build@CH@ it on the empty@@square."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text17: {theTutorialText = "CH@FB@1 0! The water tower is under@@construction. Each building has a @@different construction time."; showRightShoulderButtonInfo = false; } break;
                // BX sits just before " Button.", so the glyph's fixed 38-pixel advance plus that
                // leading space separate it from the word.
                case TutorialText.Text18: {theTutorialText = "CH@FB@Hmm...the radius covered by the tower is @@too small. To see which fields have@@water supply press the @CW@BX@CH@ Button."; showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text19: {theTutorialText = "CH@FB@To extend the radius of the tower we@@need to @CE@upgrade@CH@ it!"; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text20: {theTutorialText = "CH@FB@Select the water tower from the build@@menu and build another one on top@@of the existing one."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text21: {theTutorialText = "CH@FB@Each building can be upgraded up to@@two times. The green triangles at@@the icons indicate an upgrade possibility."; showRightShoulderButtonInfo = false; } break;

                case TutorialText.Text22: {theTutorialText = "CH@FB@The radius is bigger now and the@@humans will move into the house @@(Just take a closer look at the windows)."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text23: {theTutorialText = "CH@FB@If you provide water to a field without@@a house and humans are living next to@@it they will move there and build huts."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text24: {theTutorialText = "CH@FB@Let me show you how these huts look@@like."; showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text25: {theTutorialText = "CH@FB@Huts will cost you money and they@@pollute a lot. Try to avoid them."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text26: {theTutorialText = "CH@FB@To avoid huts build houses fast enough.@@Get rid of them with the bulldozer when@@they appear."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text27: {theTutorialText = "CH@FB@Now you know how to spread life on the@@island. But you will need money.@@I will show you how..."; showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text28: {theTutorialText = "CH@FB@Notice the red bills appearing on top@@of your houses? They indicate that the@@people living there cost you money."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text29: {theTutorialText = "CH@FB@Let's change costs into income (green@@bills) by building a powerplant. Only@@humans with power will pay any rent."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text30: {theTutorialText = "CH@FB@Build a wind powerplant at the position@@of the green arrow. Move the cursor@@to the arrow."; showRightShoulderButtonInfo = false; } break;

                case TutorialText.Text31: {theTutorialText = "CH@FB@Remove the tree with the bulldozer@@and build a wind powerplant at this@@position."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text32: {theTutorialText = "CH@FB@Only houses within the power radius@@(check with @CW@BY@CH@) will pay any rent."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text33: {theTutorialText = "CH@FB@Now the house in the middle has power@@(see the lights) and the humans living@@there will pay you rent."; showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text34: {theTutorialText = "CH@FB@To increase your income, upgrade the@@wind powerplant to the next level."; showRightShoulderButtonInfo = false; } break;
                case TutorialText.Text35: {theTutorialText = "CH@FB@Congratulations! You have learned the@@very basics of Megalopolis. But there is@@more. Let me give you an overview:"; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text36: {theTutorialText = "CH@FB@One of the most important elements of@@the game are trees. Only trees will@@absorb CO2."; showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text37: {theTutorialText = "CH@FB@To reduce a high CO2 ouput you need to@@plant new trees. You can also plant more@@trees on a field using the upgrade function"; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text38: {theTutorialText = "CH@FB@You should always keep a certain amount@@of trees on your island, but cutting down@@trees can give a huge amount of cash."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text39: {theTutorialText = "CH@FB@There are different displays in the game:@@permanent gui, build menu,@@cursor hud and influence spheres.";showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text40: {theTutorialText = "CH@FB@The @CE@permanent gui@CH@ at the bottom@@shows your CO2, money and income,@@population & remaining time."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text41: {theTutorialText = "CH@FB@The @CE@build menu@CH@ @CW@TSR@CH@shows you your@@building options. All buildings and @@trees are upgradable up to two times.";showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text42: {theTutorialText = "CH@FB@The @CE@cursor hud@CH@ shows all relevant data@@about the field under your cursor. It's not@@enabled in the tutorial but in the game.";showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text43: {theTutorialText = "CH@FB@With @CW@BX@CH@, @CW@BY@CH@, @CW@BB@CH@ & @CW@BA@CH@ you can show@@or hide the @CE@influence spheres@CH@ of the@@different types of buildings.";showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text44: {theTutorialText = "CH@FB@Blue @CW@BX@CH@ shows water supply.@@Only if a field has water,@@humans can live there.";showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text45: {theTutorialText = "CH@FB@Yellow @CW@BY@CH@ shows power supply.@@Only humans supplied with power@@will pay for rent.";showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text46: {theTutorialText = "CH@FB@Red @CW@BB@CH@ shows luxury goods.@@More people will live in houses with@@access to luxury goods.";showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text47: {theTutorialText = "CH@FB@Green @CW@BA@CH@ shows green technology.@@People using green technology@@will not pollute so much.";showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text48: {theTutorialText = "CH@FB@If you use all this information wisely,@@you should have no problem beating@@the highscore. But if you don't...";showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text49: {theTutorialText = "CH@FB@...the CO2 bar will reach the red line@@turning the green light at the bar red.@@This means you are in serious trouble.";showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text50: {theTutorialText = "CH@FB@Let me give you a tour of the@@catastrophes you might unleash upon your@@island:";showRightShoulderButtonInfo = true; } break;
                // Sets the prompt flag to false, like the other messages that are not followed by
                // the continue prompt.
                case TutorialText.Text51: {theTutorialText = "CH@FB@A storm. Very nasty indeed. Each@@building a storm passes will be damaged.@@Luckily it's only over the sea right now."; showRightShoulderButtonInfo = false; } break;

                case TutorialText.Text52: {theTutorialText = "CH@FB@A forest fire. It can destroy a lot of @@forest. You can't stop the fire in this@@tutorial but in the other levels."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text53: {theTutorialText = "CH@FB@To stop a fire you should quickly cut@@down trees around it. Now let me tell@@you more about natural disasters."; showRightShoulderButtonInfo = true; } break;

                case TutorialText.Text54: {theTutorialText = "CH@FB@If your Co2 output is very very high,@@global warming will cause a flood and@@change the face of your island forever."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text55: {theTutorialText = "CH@FB@To see the impact of the flood and to@@CE@end@CH@ the tutorial press the Left Trigger @CW@BTL@CH@."; showRightShoulderButtonInfo = true; } break;
                case TutorialText.Text56: {theTutorialText = "CH@FB@Now try one of the levels. There is@@much more to see in Megalopolis.@@Good bye."; showRightShoulderButtonInfo = false; } break;
            }

            // Split keeps empty entries, so each "@@" becomes an empty token, and a string ending
            // in '@' would end with one. The result replaces the previous token array outright.
            splittedText = theTutorialText.Split('@');
        }

    }
}
