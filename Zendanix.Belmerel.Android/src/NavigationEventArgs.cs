/*
 * Carries the navigation mode and an optional list of string parameters to navigation event
 * handlers; both properties stay settable after construction.
 */
using System;
using System.Collections.Generic;

namespace Zendanix.Belmerel.Android
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs()
        {
        }
        public NavigationEventArgs(NavigationMode navigationMode, List<string> parameters)
        {
            NavigationMode = navigationMode;
            Parameters = parameters;
        }

        /// <summary>
        /// Gets the type of navigation that is occurring.
        /// </summary>
        public NavigationMode NavigationMode { get; set; }

        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        public List<string> Parameters { get; set; }
    }
}
