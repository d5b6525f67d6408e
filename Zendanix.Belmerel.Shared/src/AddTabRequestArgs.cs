/*
 * Carries the data for a request to open a tab: tab and view identifiers, caption, icon, string
 * parameters and a delayed-load flag. All of these are settable properties, so it can be built by
 * a constructor or property by property.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;



namespace Zendanix.Belmerel.Shared
{
    public class AddTabRequestArgs : ViewRequestArgs
    {
        #region Constructors

        public AddTabRequestArgs()
        {

        }

        /// <summary>
        /// DelayedLoad keeps its default of false here.
        /// </summary>
        public AddTabRequestArgs(string tabID, string caption, string icon, string viewID, Dictionary<string,string> parameters)
        {
            TabID = tabID;
            Caption = caption;
            Icon = icon;
            ViewID = viewID;
            Parameters = parameters;
        }

        public AddTabRequestArgs(string tabID, string caption, string icon, string viewID, Dictionary<string, string> parameters, bool delayedLoad)
        {
            TabID = tabID;
            Caption = caption;
            Icon = icon;
            ViewID = viewID;
            Parameters = parameters;
            DelayedLoad = delayedLoad;
        }

        #endregion

        #region Public Properties

        public string TabID { get; set; }
        public string Caption { get; set; }
        public string Icon { get; set; }
        public string ViewID { get; set; }
        /// <summary>
        /// Holds the caller's dictionary reference, so later changes to it by the caller show
        /// through.
        /// </summary>
        public Dictionary<string, string> Parameters { get; set;}
        public bool DelayedLoad { get; set; }

        #endregion
  
    }
}
