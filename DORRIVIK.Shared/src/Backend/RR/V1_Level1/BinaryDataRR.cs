/*
 * Carries a DataType label and the Data payload, both as strings, so any binary content has to be
 * sent in text form.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class BinaryDataRR : ResourceRepresentationBase
    {
        [DataMember]
        public string DataType { get; set; }
        [DataMember]
        public string Data { get; set; }
    }
}
