// Stand-in for the XNA Framework 3.1: the CompareFunction enumeration.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Comparison used by the depth test.
    /// </summary>
    public enum CompareFunction
    {
        Never = 1,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }
}
