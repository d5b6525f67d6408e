/*
 * Serializable record for a Bewohner holding the participant IDs, KontaktDatum and
 * KontaktBemerkung, Thema, Masshnahmen, and the Fragen text with its date and Mitarbeiter. It also
 * holds the Erledigt date and Mitarbeiter and the Antwort. Like ComburTestRR, it can carry a
 * nested PflegeberichtRR and a ReiterTypID.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class FragenRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        /// <summary>
        /// All four participant IDs are nullable, so a record may fill any subset of FachpersonID,
        /// BezugpersonID, MitarbeiterID and KontaktID.
        /// </summary>
        [DataMember]
        public Int32? FachpersonID { get; set; }
        [DataMember]
        public Int32? BezugpersonID { get; set; }
        [DataMember]
        public Int32? MitarbeiterID { get; set; }
        [DataMember]
        public Int32? KontaktID { get; set; }
        /// <summary>
        /// KontaktDatum is required, while FragenDatum and ErledigtDatum below are nullable and can
        /// stay empty.
        /// </summary>
        [DataMember]
        public DateTimeOffset KontaktDatum { get; set; }
        [DataMember]
        public string KontaktBemerkung { get; set; }
        [DataMember]
        public string Thema { get; set; }
        [DataMember]
        public string Masshnahmen { get; set; }
        [DataMember]
        public string Fragen { get; set; }
        [DataMember]
        public DateTimeOffset? FragenDatum { get; set; }
        [DataMember]
        public Int32? FragenMitarbeiterID { get; set; }
        [DataMember]
        public DateTimeOffset? ErledigtDatum { get; set; }
        [DataMember]
        public Int32? ErledigtMitarbeiterID { get; set; }
        [DataMember]
        public string Antwort { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeberichtRR Pflegebericht { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
