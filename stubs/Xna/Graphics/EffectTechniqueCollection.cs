// Stand-in for the XNA Framework 3.1: the techniques of an effect.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Techniques by name; an unknown name makes a new technique, which is kept.
    /// </summary>
    public class EffectTechniqueCollection
    {
        private Dictionary<string, EffectTechnique> byName = new Dictionary<string, EffectTechnique>();

        internal EffectTechniqueCollection()
        {
        }

        /// <summary>
        /// The technique with the given name, made on first use.
        /// </summary>
        public EffectTechnique this[string name]
        {
            get
            {
                lock (byName)
                {
                    EffectTechnique technique;
                    if (!byName.TryGetValue(name, out technique))
                    {
                        technique = new EffectTechnique(name);
                        byName.Add(name, technique);
                    }
                    return technique;
                }
            }
        }
    }
}
