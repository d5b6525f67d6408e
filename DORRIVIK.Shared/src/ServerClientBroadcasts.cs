/*
 * Event argument types: a broadcast carrying a BewohnerID and a view request carrying a TypeName.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class OpenBewohnerEventArgs : BroadcastEventArgs
    {
        public int BewohnerID { get;set; }
    }

    public class OpenPageEventArgs : ViewRequestArgs
    {
        /// Page Item ggf mit Parameter
        public string TypeName { get; set; }
    }
}
