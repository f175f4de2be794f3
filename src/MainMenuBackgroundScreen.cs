/*
 * Draws the shared backdrop behind every menu and, on the main menu, an animated logo intro. The
 * constructor sets the fade times, LoadContent takes the shared sprite batch and textures from
 * GlobalSettings, and Update plays the welcome cue once. Draw chooses which background layers to
 * draw by comparing the static GameScreen.MenuTitle with known title strings. Because of this, the
 * foreground menus only need to set MenuTitle to change what appears behind them.
 */
namespace Megalopolis {

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

// Background screen on all the menu screens
internal class MainMenuBackgroundScreen : GameScreen {
    /// <summary>
    /// Not a popup, so it counts as a full screen; it fades in over two seconds and out over one.
    /// </summary>
    public MainMenuBackgroundScreen() {
        this.IsPopup = false;
        this.TransitionOnTime = TimeSpan.FromSeconds (2.0);
        this.TransitionOffTime = TimeSpan.FromSeconds (1.0);
    }

    // Load graphics content
    public override void LoadContent() {
        // The sprite batch is the screen manager's shared instance, not one owned by this screen.
        this.spriteBatch = this.ScreenManager.SpriteBatch;

        // Create a new content manager to load content used just by this screen
        if (this.contentManager == null)
            this.contentManager = new ContentManager(this.ScreenManager.Game.Services, "Content");

        // These textures are shared references from GlobalSettings, not loaded through
        // contentManager.
        this.textureBackground = GlobalSettings.TextureBackground;
        this.textureLogo = GlobalSettings.TextureLogo;
        this.textureLogoChars = GlobalSettings.TextureLogoChars;
    }

    // Unload graphics content
    public override void UnloadContent() {
        this.contentManager.Unload();
    }

    // Updates the background screen
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
        // A TransitionAlpha above 1 means the fade-in has started. Clearing playInitialWelcome
        // afterwards makes the cue play only once per game run.
        if (GlobalSettings.playIntro && GlobalSettings.playInitialWelcome && base.TransitionAlpha > 1)
        {
            // Play announcer's welcome when game starts
            GlobalSettings.SoundSystem.Play2DCue("welcome");
            GlobalSettings.playInitialWelcome = false;
        }

        // Passing false for coveredByOtherScreen keeps the background from transitioning off when
        // menus are stacked on top of it.
        base.Update (gameTime, otherScreenHasFocus, false);
    }

    // Draws the background screen
    public override void Draw(GameTime gameTime) {
        Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
        Rectangle screenRect = new Rectangle (0, 0, viewport.Width, viewport.Height);
        // Alpha grows from 0 to 255 while the screen fades in, and drives both the grey tint and
        // the logo zoom below.
        byte alpha = base.TransitionAlpha;

        this.spriteBatch.Begin (SpriteBlendMode.AlphaBlend);
        // Layer 0 is tinted grey by alpha, with its own alpha channel set to 100 + gamma*100. For
        // example, a playerGamma of 0.5 gives 150 and a gamma of 1 gives 200.
        if (GameScreen.MenuTitle == GlobalSettings.titleMainMenu) // A common background picture
            this.spriteBatch.Draw (this.textureBackground [0],
                                   screenRect,
                                   new Color (alpha, alpha, alpha, (byte)(100f + GlobalSettings.playerSettings.playerGamma * 100)));
        else if (GameScreen.MenuTitle == GlobalSettings.titleSelectGameMode) {
            this.spriteBatch.Draw (this.textureBackground [0],
                                   screenRect,
                                   new Color (alpha, alpha, alpha, (byte)(100f + GlobalSettings.playerSettings.playerGamma * 100)));
            // Layer 4 is drawn untinted over the base picture, only for game-mode selection.
            this.spriteBatch.Draw (this.textureBackground [4],
                                   screenRect,
                                   Color.White);
        } else if (GameScreen.MenuTitle == GlobalSettings.titleSelectLevelMenu + " (in Free Mode)") { // Another background picture
            this.spriteBatch.Draw (this.textureBackground [0],
                                   screenRect,
                                   new Color (alpha, alpha, alpha, (byte)(100f + GlobalSettings.playerSettings.playerGamma * 100)));
            // The level-select screens in both modes and the settings menu share overlay layer 3.
            this.spriteBatch.Draw (this.textureBackground [3],
                                   screenRect,
                                   Color.White);
        } else if (GameScreen.MenuTitle == GlobalSettings.titleSelectLevelMenu + " (in Story Mode)") { // Another background picture
            this.spriteBatch.Draw (this.textureBackground [0],
                                   screenRect,
                                   new Color (alpha, alpha, alpha, (byte)(100f + GlobalSettings.playerSettings.playerGamma * 100)));
            this.spriteBatch.Draw (this.textureBackground [3],
                                   screenRect,
                                   Color.White);
        } else if (GameScreen.MenuTitle == GlobalSettings.titleHelpAndOptions)
            this.spriteBatch.Draw (this.textureBackground [0],
                                   screenRect,
                                   new Color (alpha, alpha, alpha, (byte)(100f + GlobalSettings.playerSettings.playerGamma * 100)));
        else if (GameScreen.MenuTitle == GlobalSettings.titleSettingsMenu) {
            this.spriteBatch.Draw (this.textureBackground [0],
                                   screenRect,
                                   new Color (alpha, alpha, alpha, (byte)(100f + GlobalSettings.playerSettings.playerGamma * 100)));
            this.spriteBatch.Draw (this.textureBackground [3],
                                   screenRect,
                                   Color.White);
        }

        // The intro logo is drawn only on the main menu while playIntro is set and the fade has
        // begun.
        if (GlobalSettings.playIntro && base.TransitionAlpha > 1 && GameScreen.MenuTitle == GlobalSettings.titleMainMenu) { // Draw the logo on the main menu animated
            // Each side grows by (255-alpha)*5, and half of that growth is subtracted from the
            // position, so the logo stays centred while it shrinks. At alpha 155 it is 500 pixels
            // larger per side; at 255 it is drawn at its natural size, 65 pixels below centre.
            this.spriteBatch.Draw (this.textureLogo, 
                                   new Rectangle ((GlobalSettings.PreferredBackBufferWidth - this.textureLogo.Width - (255 - alpha) * 5) / 2, // position.X
                                                  (GlobalSettings.PreferredBackBufferHeight - this.textureLogo.Height + 130 - (255 - alpha) * 5) / 2, // position.Y
                                                  this.textureLogo.Width + (255 - alpha) * 5, // width
                                                  this.textureLogo.Height + (255 - alpha) * 5), // height
                new Rectangle? (new Rectangle (0, 0, this.textureLogo.Width, this.textureLogo.Height)),
                new Color (alpha, alpha, alpha));

            // Layer 2 is pinned to the bottom-right corner, but its size and source rectangle come
            // from layer 1's dimensions.
            this.spriteBatch.Draw (this.textureBackground [2],
                new Rectangle (GlobalSettings.PreferredBackBufferWidth - textureBackground [1].Width,
                               GlobalSettings.PreferredBackBufferHeight - textureBackground [1].Height,
                               textureBackground [1].Width, textureBackground [1].Height),
                new Rectangle? (new Rectangle (0, 0, this.textureBackground [1].Width, this.textureBackground [1].Height)),
                new Color (alpha, alpha, alpha));

            // textureLogoChars is cut into 11 equal horizontal strips, and strip n is drawn from
            // row n.
            for(int n = 0; n < 11; n++) {
                // At TransitionPosition 0 this is sin(3π/2) = -1, so 1/multiply² is 1 and the
                // width factor (1+n-5.5)/(n-4.5) equals 1, giving every strip full size. At
                // position 1 it is -√2/2, so 1/multiply² is 2. The denominator n-4.5 is never zero
                // for integer n.
                float multiply = (float)Math.Sin (MathHelper.PiOver4 * (5f + (1f - base.TransitionPosition)));
                // Horizontal spread scales with (n-6)*200*TransitionPosition, and the vertical
                // offset with 200*TransitionPosition. Both reach 0 when the transition finishes,
                // leaving the strips stacked centrally.
                this.spriteBatch.Draw (this.textureLogoChars,
                    new Rectangle ((int)((GlobalSettings.PreferredBackBufferWidth - this.textureLogoChars.Width) / 2 + (base.TransitionPosition * (n - 6) * 200)), // position.X
                    (int)((GlobalSettings.PreferredBackBufferHeight - this.textureLogo.Height + 40) / 2 + (this.textureLogo.Height - this.textureLogoChars.Height / 11) - 450 + (200f * base.TransitionPosition)), // position.Y
                    (int)(this.textureLogoChars.Width * ((1 / multiply / multiply) + n - 5.5) / (n + 1 - (5.5)) + 500 * base.TransitionPosition), // width
                    (int)((this.textureLogoChars.Height / 11) * ((1 / multiply / multiply) + n - 5.5) / (n + 1 - (5.5)) + 1000 * base.TransitionPosition)), // height
                    new Rectangle? (new Rectangle (0, n * textureLogoChars.Height / 11, this.textureLogoChars.Width, this.textureLogoChars.Height / 11)),
                    new Color (alpha, alpha, alpha));
            }
        }
        // End must follow every Begin, even when no branch above drew anything.
        this.spriteBatch.End ();
    }

    // Fields region begin
    ContentManager contentManager;
    SpriteBatch spriteBatch;
    /// <summary>
    /// The array is indexed by fixed slots: 0 is the base picture, 1 gives the corner size, 2 is
    /// the corner image, and 3 and 4 are menu overlays.
    /// </summary>
    Texture2D[] textureBackground;
    Texture2D textureLogo;
    Texture2D textureLogoChars;
    // Fields region end
}

}
