/*
 * Holds the outcome of a web queue undo as a data contract: its result and, optionally, a failed
 * item ID.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.WebQueue
{
    [DataContract]
    public class WebQueueUndoResult
    {
        public WebQueueUndoResult()
        {
        }

        [DataMember]
        public UndoResult Result { get; set; }
        [DataMember]
        public int? FailedItemID { get; set; }
    }
}
