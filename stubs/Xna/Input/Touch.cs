// Stand-in for the XNA Framework 3.1: the game imports this namespace but uses none of it.
namespace Microsoft.Xna.Framework.Input.Touch
{
    /// <summary>
    /// Placeholder so the namespace exists in the assembly.
    /// </summary>
    internal static class TouchNamespace
    {
    }
}
