using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Megalopolis.Sound;


namespace Megalopolis
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display
    /// menu entries in different ways. This also provides an event that will be
    /// raised when the menu entry is selected.
    /// </summary>
    internal class MenuEntry
    {

        #region Fields

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // With no handler attached, selecting plays the invalid-placement cue instead.
            if (Selected != null)
            {
                Selected(this, new PlayerIndexEventArgs(playerIndex));
            }
            else
            {
                GlobalSettings.SoundSystem.Play2DCue("invalid_placement");
            }
        }

        #endregion
        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }

        #region Update and Draw

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                                   GameTime gameTime)
        {
            // Fade in and out the selection effect of the menu entry.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // At 4 per second a full fade takes 0.25 s, about 0.067 per frame at 60 fps. The value
            // is clamped to [0, 1].
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                 bool isSelected, GameTime gameTime)
        {
            // Draw the selected entry in one color, all others in another.
            Color color = isSelected ? GlobalSettings.GUISelectColorRed : GlobalSettings.GUIColorGray;

            // scaleBack below runs from 0.9 when the fade is 0 to 1.1 when it is 1.
            float textScale = 1;

            // Slightly scale down the menu entry.
            float scaleBack = 1 + (textScale * 0.2f) * selectionFade - 0.1f;

            // Draw text, centered on the middle of each line.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;



            // A vertical origin of half the line spacing makes position.Y the vertical centre of
            // the line.
            Vector2 origin = new Vector2(0, GlobalSettings.fontLarge.LineSpacing / 2);

            // Shifts the text by 16 times (1 - scale): +1.6 px at 0.9 and -1.6 px at 1.1, on both
            // axes.
            float offset = 16 - 16 * scaleBack;

            // Two black copies, offset +1 and -1 px, are drawn first so they form an outline
            // behind the coloured text drawn last.
            spriteBatch.DrawString(GlobalSettings.fontLarge, text, new Vector2(position.X + 1 + offset, position.Y + 1 + offset), new Color(Color.Black.R, Color.Black.G, Color.Black.B, screen.TransitionAlpha), 0, origin, scaleBack, SpriteEffects.None, 0);


            spriteBatch.DrawString(GlobalSettings.fontLarge, text, new Vector2(position.X - 1 + offset, position.Y - 1 + offset), new Color(Color.Black.R, Color.Black.G, Color.Black.B, screen.TransitionAlpha), 0, origin, scaleBack, SpriteEffects.None, 0);

            // The selection colour keeps its RGB values, and its alpha follows the screen
            // transition.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);
            
            spriteBatch.DrawString(GlobalSettings.fontLarge, text, new Vector2(position.X + offset, position.Y + offset), color, 0, origin, scaleBack, SpriteEffects.None, 0);
        }



        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Height does not change with the selection scale.
            return GlobalSettings.fontLarge.LineSpacing;
        }

        /// <summary>
        /// Queries how wide the entry is, used for centering on the screen.
        /// </summary>
        public virtual Vector2 GetWidth(MenuScreen screen)
        {
            // Returns the full measured size, height included.
            return GlobalSettings.fontLarge.MeasureString(text);
        }

        #endregion
    }
}
