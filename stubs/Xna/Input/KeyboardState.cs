// Stand-in for the XNA Framework 3.1: one reading of the keyboard.
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The keys held in one frame.
    /// </summary>
    public struct KeyboardState
    {
        private Keys[] keys;

        public KeyboardState(params Keys[] keys)
        {
            this.keys = (Keys[])keys.Clone();
        }

        public bool IsKeyDown(Keys key)
        {
            if (keys == null)
                return false;
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] == key)
                    return true;
            }
            return false;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }
}
