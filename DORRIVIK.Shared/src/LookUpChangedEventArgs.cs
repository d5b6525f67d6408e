/*
 * Broadcast event payload naming several changed lookup types, starting with an empty list.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class LookUpChangedEventArgs : BroadcastEventArgs
    {        
        public List<LookUpTypeEnum> ChangedLookUps { get; set; } = new List<LookUpTypeEnum>();        
    }
}
