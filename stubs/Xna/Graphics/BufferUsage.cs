// Stand-in for the XNA Framework 3.1: the BufferUsage enumeration.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How a vertex or index buffer is used.
    /// </summary>
    [Flags]
    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 8,
        Points = 64
    }
}
