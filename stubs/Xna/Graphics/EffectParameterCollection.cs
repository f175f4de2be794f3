// Stand-in for the XNA Framework 3.1: the parameters of an effect.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Parameters by name; an unknown name makes a new parameter, which is kept. Index 0 is the
    /// one element of a parameter array.
    /// </summary>
    public class EffectParameterCollection
    {
        private Dictionary<string, EffectParameter> byName = new Dictionary<string, EffectParameter>();
        private EffectParameter owner;

        internal EffectParameterCollection()
        {
        }

        /// <summary>
        /// The elements of an array parameter: one element.
        /// </summary>
        internal EffectParameterCollection(EffectParameter owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Number of parameters: 1 for the elements of an array parameter, otherwise the number
        /// named so far.
        /// </summary>
        public int Count
        {
            get
            {
                if (owner != null)
                {
                    return 1;
                }
                lock (byName)
                {
                    return byName.Count;
                }
            }
        }

        /// <summary>
        /// The parameter with the given name, made on first use.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                lock (byName)
                {
                    EffectParameter parameter;
                    if (!byName.TryGetValue(name, out parameter))
                    {
                        parameter = new EffectParameter(name);
                        byName.Add(name, parameter);
                    }
                    return parameter;
                }
            }
        }

        /// <summary>
        /// Gives the parameters of the same names in the other collection these values.
        /// </summary>
        internal void CopyValuesTo(EffectParameterCollection target)
        {
            lock (byName)
            {
                foreach (KeyValuePair<string, EffectParameter> pair in byName)
                {
                    pair.Value.CopyValueTo(target[pair.Key]);
                }
            }
        }

        /// <summary>
        /// Element of an array parameter (every array has one element, index 0).
        /// </summary>
        public EffectParameter this[int index]
        {
            get { return this[owner.Name + "[" + index + "]"]; }
        }
    }
}
