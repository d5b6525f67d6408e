/*
 * An empty BroadcastEventArgs subclass whose type alone marks this broadcast; it carries no data.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.WebQueue
{
    public class WebQueueChangedEventArgs : BroadcastEventArgs
    {
        public WebQueueChangedEventArgs() { }
    }
}
