// Stand-in for the XNA Framework 3.1: what a profile may do.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Privileges of the local profile. It may purchase, though the marketplace is not available.
    /// </summary>
    public sealed class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }
}
