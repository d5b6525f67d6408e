/*
 * Broadcast event payload naming the single lookup type whose cache changed.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class LookUpCacheChangedEventArgs : BroadcastEventArgs
    {        
        public LookUpTypeEnum ChangedLookUp { get; set; }
    }
}
