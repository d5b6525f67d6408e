/*
 * Serializable binary payload with a string type label, main content and alternative content, plus
 * the inherited audit fields.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level9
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
