/*
 * Serializable binary payload; RRFactory fills DataType via GetStringValue and passes the content
 * strings through unchanged.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level8
{
    [DataContract]
    public class BinaryDataRR: ResourceRepresentationBase
    {
        [DataMember]
        public string DataType { get; set; }
        [DataMember]
        public string Data { get; set; }
        [DataMember]
        public string AlternativeData { get; set; }
    }
}
