/*
 * View request with a caption and a list of action entries. Each ActionDescriptor holds an integer
 * ID, a display name, an icon name and Enabled and Selected flags, all settable. Chosen starts
 * false.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BrowseActionArgs : ViewRequestArgs
    {
        public BrowseActionArgs(string caption,List<ActionDescriptor> actions)
        {
            Caption = caption;
            Actions = actions;
        }

        public string Caption { get; set; }


        public List<ActionDescriptor> Actions { get; set; }

        public bool Chosen = false;
    }

    public class ActionDescriptor
    {
        public int ID { get; set; }        
        public string DisplayName { get; set; }
        public string IconName { get; set; }
        public bool Enabled { get; set; }
        public bool Selected { get; set; }
    }

}
