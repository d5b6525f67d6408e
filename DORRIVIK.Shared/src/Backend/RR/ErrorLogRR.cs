/*
 * Serializable error record: correlation GUID, error code, optional reason and message, plus the
 * audit fields and GlobalID it inherits from ResourceRepresentationBase.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR
{
    [DataContract]
    public class ErrorLogRR : ResourceRepresentationBase
    {
        [DataMember]
        public Guid CorrelationID { get; set; }
        [DataMember]
        public ServiceErrorCodeEnum ErrorCode { get; set; }
        [DataMember]
        public ServiceErrorReason? ErrorReason { get; set; }
        [DataMember]
        public String ErrorMessage { get; set; }
    }
}
