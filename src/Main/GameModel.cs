using Microsoft.Xna.Framework;

namespace Megalopolis.Main
{
    /// <summary>
    /// A model placed in the scene. SimModel moves it by writing its Translate.
    /// </summary>
    public class GameModel
    {
        private Vector3 translate;

        /// <summary>
        /// The position of the model in world space.
        /// </summary>
        public Vector3 Translate
        {
            get { return translate; }
            set { translate = value; }
        }
    }
}
