// Stand-in for the XNA Framework 3.1: a shader effect (the content loader hands out blank ones).

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// An effect that answers every parameter and technique name: each is made on first use and
    /// kept. Every technique has one pass. Nothing is drawn.
    /// </summary>
    public class Effect : GraphicsResource
    {
        private EffectParameterCollection parameters = new EffectParameterCollection();
        private EffectTechniqueCollection techniques = new EffectTechniqueCollection();
        private EffectTechnique currentTechnique;

        /// <summary>
        /// Creates the placeholder effect handed out by the content manager.
        /// </summary>
        internal Effect(GraphicsDevice graphicsDevice)
        {
            currentTechnique = techniques["Default"];
        }

        /// <summary>
        /// The parameters, by name.
        /// </summary>
        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// The techniques, by name.
        /// </summary>
        public EffectTechniqueCollection Techniques
        {
            get { return techniques; }
        }

        /// <summary>
        /// The technique drawn with.
        /// </summary>
        public EffectTechnique CurrentTechnique
        {
            get { return currentTechnique; }
            set { currentTechnique = value; }
        }

        /// <summary>
        /// A copy of the effect with the same parameter values and current technique.
        /// </summary>
        public Effect Clone(GraphicsDevice device)
        {
            Effect clone = new Effect(device);
            parameters.CopyValuesTo(clone.parameters);
            clone.currentTechnique = clone.techniques[currentTechnique.Name];
            return clone;
        }

        /// <summary>
        /// Starts drawing with the effect.
        /// </summary>
        public void Begin()
        {
        }

        /// <summary>
        /// Ends drawing with the effect.
        /// </summary>
        public void End()
        {
        }

        /// <summary>
        /// Applies parameter changes made inside a pass.
        /// </summary>
        public void CommitChanges()
        {
        }
    }
}
