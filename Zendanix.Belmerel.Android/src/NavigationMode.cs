namespace Zendanix.Belmerel.Android
{
    // Specifies the kind of a navigation
    public enum NavigationMode
    {
        /// <summary>
        /// Explicit numbers keep each navigation kind's value stable if members are reordered.
        /// </summary>
        New = 0,
        Back = 1,
        Forward = 2,
        Refresh = 3,
    }
}
