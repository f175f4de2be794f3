// Stand-in for the XNA Framework 3.1: one parameter of an effect; it keeps the value set.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A named effect parameter. SetValue stores the value and GetValue* returns it.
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
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public bool GetValueBoolean()
        {
            return Get<bool>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public float GetValueSingle()
        {
            return Get<float>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public float[] GetValueSingleArray(int count)
        {
            return Get<float[]>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public Matrix GetValueMatrix()
        {
            return Get<Matrix>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public Matrix[] GetValueMatrixArray(int count)
        {
            return Get<Matrix[]>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public Vector2 GetValueVector2()
        {
            return Get<Vector2>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public Vector2[] GetValueVector2Array(int count)
        {
            return Get<Vector2[]>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public Vector3 GetValueVector3()
        {
            return Get<Vector3>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public Vector4 GetValueVector4()
        {
            return Get<Vector4>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public Texture2D GetValueTexture2D()
        {
            return Get<Texture2D>();
        }

        /// <summary>
        /// The stored value, or the default when none of this type was set.
        /// </summary>
        public TextureCube GetValueTextureCube()
        {
            return Get<TextureCube>();
        }

        /// <summary>
        /// Gives the other parameter this parameter's value (used by Effect.Clone).
        /// </summary>
        internal void CopyValueTo(EffectParameter target)
        {
            target.value = value;
        }

        private T Get<T>()
        {
            if (value is T)
            {
                return (T)value;
            }
            return default(T);
        }
    }
}
