// Stand-in for the XNA Framework 3.1: the icon of a Guide message box.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Icon shown by Guide.BeginShowMessageBox.
    /// </summary>
    public enum MessageBoxIcon
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Alert = 3
    }
}
