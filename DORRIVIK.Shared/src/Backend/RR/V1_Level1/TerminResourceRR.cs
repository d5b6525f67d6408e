/*
 * Data contract for one entry of TerminRR.Resources. It holds three optional references,
 * FachPersonID, MitarbeiterID and RaumGeratID, any of which may be null, plus IsActive and
 * LoschBemerkung.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class TerminResourceRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int? FachPersonID { get; set; }
        [DataMember]
        public int? MitarbeiterID { get; set; }
        [DataMember]
        public int? RaumGeratID { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
