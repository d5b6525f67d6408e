/*
 * Broadcast event payload listing business objects changed locally, starting with an empty list.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class LocalBOChangedEventArgs : BroadcastEventArgs
    {        
        public List<object> ChangedBOs { get; set; } = new List<object>();        
    }
}
