/*
 * Broadcast event payload that names a navigation target string.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class BewohnerNavigationRequestEventArgs : BroadcastEventArgs
    {
        public string Target { get; set; }
    }
}
