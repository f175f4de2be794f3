using Microsoft.Xna.Framework.Content;

namespace Megalopolis
{
    /// <summary>
    /// Reads a ModelX for ContentManager.Load&lt;ModelX&gt;. The file layout is described in
    /// ModelXPart.
    /// </summary>
    public class ModelXReader : ContentTypeReader<ModelX>
    {
        protected override ModelX Read(ContentReader input, ModelX existingInstance)
        {
            return new ModelX(input);
        }
    }
}
