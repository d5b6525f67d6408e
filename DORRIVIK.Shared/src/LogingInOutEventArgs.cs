/*
 * Broadcast event with no data of its own, so the event type itself is the message.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class LogingInOutEventArgs : BroadcastEventArgs
    {        
    }
}
