/*
 * Serializable binary payload whose DataType, Data and AlternativeData are all strings, so the
 * content travels as text.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level7
{
    [DataContract]
    public class BinaryDataRR : ResourceRepresentationBase
    {
        [DataMember]
        public string DataType { get; set; }
        [DataMember]
        public string Data { get; set; }
        [DataMember]
        public string AlternativeData { get; set; }
    }
}
