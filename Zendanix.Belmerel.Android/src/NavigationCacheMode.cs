namespace Zendanix.Belmerel.Android
{
    // Specifies the caching behaviour of a page
    public enum NavigationCacheMode
    {
        /// <summary>
        /// Numeric values are fixed explicitly; reordering members keeps each one's stored number.
        /// </summary>
        Disabled = 0,
        Required = 1,
        Enabled = 2,
    }
}
