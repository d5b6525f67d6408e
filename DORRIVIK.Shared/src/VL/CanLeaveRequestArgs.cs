/*
 * Request arguments carrying a CanLeave flag that the handler can set.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class CanLeaveRequestArgs : ViewRequestArgs
    {
        public bool CanLeave { get; set; }
    }
}
