/*
 * Data contract for one entry made of an integer ID, a MandID string, a Bezeichnung text and an
 * IsActive flag, all serialized.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class PflegeStufeRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
