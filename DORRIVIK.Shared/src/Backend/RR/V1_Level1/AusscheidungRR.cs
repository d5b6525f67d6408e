/*
 * Serializable record tied to one BewohnerID with a required AusscheidungDatum, two optional
 * lookup IDs each followed by a Bemerkung string, and an embedded PflegeberichtRR; like its
 * sibling records it carries IsActive alongside a LoschBemerkung string.
 */
using System;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class AusscheidungRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int BewohnerID { get; set; }

        [DataMember]
        public DateTimeOffset AusscheidungDatum { get; set; }

        [DataMember]
        public int? AusscheidungartID { get; set; }

        [DataMember]
        public string AusscheidungartBemerkung { get; set; }

        [DataMember]
        public int? AusscheidungBemerkungID { get; set; }

        /// <summary>
        /// The free-text AusscheidungBemerkung is separate from the nullable
        /// AusscheidungBemerkungID, and either may be sent without the other.
        /// </summary>
        [DataMember]
        public string AusscheidungBemerkung { get; set; }

        [DataMember]
        public Guid? ReiterTypID { get; set; }

        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
