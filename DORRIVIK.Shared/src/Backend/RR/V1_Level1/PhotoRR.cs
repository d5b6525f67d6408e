/*
 * Data contract that wraps a single string, Data, as its only serialized member.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class PhotoRR : ResourceRepresentationBase
    {
        [DataMember]
        public string Data { get; set; }
    }
}
