namespace Zendanix.Belmerel.Shared
{
    using System.Collections.Generic;

    /// <summary>
    /// Assuming there is a request to navigate to an app view, this class provides the details to it.
    /// </summary>
    public class GlobalNavigationRequestArgs : ViewRequestArgs
    {
        /// <summary>
        /// The parameter dictionary is stored by reference, not copied.
        /// </summary>
        public GlobalNavigationRequestArgs(string viewid, Dictionary<string, string> parameter)
        {
            ViewID = viewid;
            Parameters = parameter;
        }
        public string ViewID { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
    }
}
