/*
 * Serializable catalog entry with an integer ID, type and number strings, descriptive texts,
 * optional decimal Ansatz and Dauer, several code strings, optional integer IDs for grouping and
 * classification, two boolean flags, an active flag and a MandIDs string.
 */
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend.RR.V1_Level7
{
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
        /// Ansatz and Dauer are nullable decimals, so a missing value stays null rather than
        /// becoming zero.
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
        /// AbbrechenBar, Limitation and IsActive are plain bools and default to false when not set.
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
        /// These integer references are all nullable, so an entry may lack any of them.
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
        [DataMember]
        public int? UserActionID { get; set; }
        [DataMember]
        public int? UserActionTypeID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string MandIDs { get; set; }
    }
}
