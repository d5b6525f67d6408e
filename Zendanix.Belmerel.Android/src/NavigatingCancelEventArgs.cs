using System;

namespace Zendanix.Belmerel.Android
{
    public class NavigatingCancelEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the type of navigation that is occurring.
        /// </summary>
        public NavigationMode NavigationMode { get; set; }
        /// <summary>
        /// Writable so that handlers can report back to whoever raised the event.
        /// </summary>
        public bool Cancel { get;set;}
    }
}
