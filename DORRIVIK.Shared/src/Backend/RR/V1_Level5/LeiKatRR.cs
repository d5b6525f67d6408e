/*
 * Carries one catalogue entry at contract level 5 as a flat set of serialized members. Optional
 * numbers and references are nullable. The ID and the flags are plain values that are always sent,
 * so a receiver cannot tell an unset flag from false. Code values such as Nummer, PharmaCode and
 * GtIn are kept as strings rather than numbers.
 */
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level5;

namespace DORRIVIK.Shared.Backend.RR.V1_Level5
{
    /// <summary>
    /// Catalogue entry at level 5. It has no user action fields, since those appear from level 7.
    /// </summary>
    [DataContract]
    public class LeiKatRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Typ { get; set; }
        [DataMember]
        public string Nummer { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public string Erlaeuterung { get; set; }
        /// <summary>
        /// This is nullable, so an entry without an amount is sent as null rather than 0. Dauer
        /// below works the same way.
        /// </summary>
        [DataMember]
        public decimal? Ansatz { get; set; }
        [DataMember]
        public decimal? Dauer { get; set; }
        [DataMember]
        public string FremdKey { get; set; }
        [DataMember]
        public string GtIn { get; set; }
        [DataMember]
        public string MiguelCode { get; set; }
        [DataMember]
        public string PharmaCode { get; set; }
        [DataMember]
        public int? Einheit { get; set; }
        [DataMember]
        public int? MedikationsArtID { get; set; }
        [DataMember]
        public int? MediTypID { get; set; }
        /// <summary>
        /// Like Limitation, this is a plain bool, so a value that was never set arrives as false.
        /// </summary>
        [DataMember]
        public bool AbbrechenBar { get; set; }
        [DataMember]
        public bool Limitation { get; set; }
        [DataMember]
        public string Posologie { get; set; }
        [DataMember]
        public string Indikation { get; set; }
        [DataMember]
        public string Kontraindikation { get; set; }
        /// <summary>
        /// This and each of the other int? references that follow may be null independently of one
        /// another.
        /// </summary>
        [DataMember]
        public int? BetaubungsmittelID { get; set; }
        [DataMember]
        public int? GroupID { get; set; }
        [DataMember]
        public int? ItemGrpID { get; set; }
        [DataMember]
        public int? ListenTypID { get; set; }
        [DataMember]
        public int? LeistungsKategorieID { get; set; }
        /// <summary>
        /// A plain bool, so it is always serialized.
        /// </summary>
        [DataMember]
        public bool IsActive { get; set; }
        /// <summary>
        /// Sent as one string.
        /// </summary>
        [DataMember]
        public string MandIDs { get; set; }
    }
}
