/*
 * Broadcast event payload carrying an activity message text, which is empty unless set.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class ActivityMessageChangedEventArgs : BroadcastEventArgs
    {
        public string Message { get; set; } = string.Empty;

        public ActivityMessageChangedEventArgs(string message)
        {
            Message = message;
        }
    }
}
