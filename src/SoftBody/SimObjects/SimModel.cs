/*
 * Mirrors a game model's translation in a simulation object: its position seeds the simulation
 * state, and every Update writes the simulated position back onto the model.
 */
using Microsoft.Xna.Framework;

using Megalopolis.Main;

namespace Megalopolis.SoftBody.SimObjects {
    public sealed class SimModel : SimObject {
        private GameModel model;
        public GameModel Model {
            get { return model; }
            set { model = value; }
        }

        public SimModel(GameModel model, float mass, SimObjectType simObjectType) : base(mass, simObjectType) {
            this.model = model;
            // Both positions start at the model's translation, so the first step begins with no
            // offset between them.
            this.currPosition = model.Translate;
            this.prevPosition = currPosition;
        }

        public override void Update(GameTime gameTime) {
            model.Translate = currPosition;
        }
    }
}
