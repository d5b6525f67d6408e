/*
 * Flag states for web queue items, one bit each from 1 to 32, each with a string value key.
 */
using Zendanix.Belmerel.Shared;
using System;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
    [Flags()]
    public enum QueueItemStateEnum
    {
        [StringValue("QueueItemStateEnum_Waiting")]
        Waiting = 1,
        [StringValue("QueueItemStateEnum_Processing")]
        Processing = 2,
        [StringValue("QueueItemStateEnum_Done")]
        Done = 4,
        [StringValue("QueueItemStateEnum_Failed")]
        Failed = 8,
        [StringValue("QueueItemStateEnum_Postponed")]
        Postponed = 16,
        [StringValue("QueueItemStateEnum_Rejected")]
        Rejected = 32,
        /// <summary>
        /// NotYetDone is 59, the sum 1+2+8+16+32, so it covers every state bit except Done (4).
        /// </summary>
        NotYetDone = 59
    }


}
