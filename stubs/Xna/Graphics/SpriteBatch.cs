// Stand-in for the XNA Framework 3.1: draws sprites and text. Sprites are not drawn; text is
// recorded into TextOutput, which prints it at Present.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Batches sprites and strings between Begin and End. Only DrawString has an effect: it
    /// records the string for the frame.
    /// </summary>
    public class SpriteBatch : GraphicsResource
    {
        /// <summary>
        /// Creates a sprite batch for the device.
        /// </summary>
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        /// <summary>
        /// Starts a batch with alpha blending.
        /// </summary>
        public void Begin()
        {
        }

        /// <summary>
        /// Starts a batch with the given blending.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode)
        {
        }

        /// <summary>
        /// Starts a batch with the given blending, sorting and state saving.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        /// <summary>
        /// Ends the batch.
        /// </summary>
        public void End()
        {
        }

        /// <summary>
        /// Draws a sprite into a rectangle.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        /// <summary>
        /// Draws part of a texture into a rectangle.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
        }

        /// <summary>
        /// Draws part of a texture into a rectangle, rotated and mirrored.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
        }

        /// <summary>
        /// Draws a sprite at a position.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
        }

        /// <summary>
        /// Draws part of a texture at a position.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
        }

        /// <summary>
        /// Draws part of a texture at a position, rotated, scaled and mirrored.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
        }

        /// <summary>
        /// Draws a string; it is recorded for the frame's text output.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            TextOutput.Record(text);
        }

        /// <summary>
        /// Draws a string rotated, scaled and mirrored; it is recorded for the frame's text output.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            TextOutput.Record(text);
        }
    }
}
