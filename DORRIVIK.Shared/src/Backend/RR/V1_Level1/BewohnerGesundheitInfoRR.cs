/*
 * Serializable record keyed by BewohnerID and ID that holds the MedikamentAllerie text and the
 * optional BlutGruppeID and RHesusFaktorID; BewohnerRR carries the same two IDs, but stores its
 * allergy text under the different member name MedikamentenAllergie.
 */
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class BewohnerGesundheitInfoRR : ResourceRepresentationBase
    {
        [DataMember]
        public int BewohnerID { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string MedikamentAllerie { get; set; }

        [DataMember]
        public string LoschBemerkung { get; set; }

        [DataMember]
        public int? BlutGruppeID { get; set; }

        [DataMember]
        public int? RHesusFaktorID { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
    }
}
