// Stand-in for the XNA Framework 3.1: one parameter of an effect; it keeps the value set.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A named effect parameter. SetValue stores the value; Effect.Clone copies it.
    /// </summary>
    public class EffectParameter
    {
        private string name;
        private object value;
        private EffectParameterCollection elements;

        internal EffectParameter(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Name of the parameter.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The elements of the parameter as an array: one element.
        /// </summary>
        public EffectParameterCollection Elements
        {
            get
            {
                if (elements == null)
                {
                    elements = new EffectParameterCollection(this);
                }
                return elements;
            }
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(bool value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(float value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(float[] value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(Matrix value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(Matrix[] value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(Vector2 value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(Vector2[] value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(Vector3 value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(Vector4 value)
        {
            this.value = value;
        }

        /// <summary>
        /// Stores the value.
        /// </summary>
        public void SetValue(Texture value)
        {
            this.value = value;
        }

        /// <summary>
        /// Gives the other parameter this parameter's value (used by Effect.Clone).
        /// </summary>
        internal void CopyValueTo(EffectParameter target)
        {
            target.value = value;
        }
    }
}
