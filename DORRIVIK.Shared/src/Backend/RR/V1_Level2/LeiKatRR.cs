/*
 * Serializable entry keyed by ID, with Typ, Nummer, Bezeichnung and Erlaeuterung text, the
 * external codes FremdKey, GtIn, MiguelCode and PharmaCode, optional numeric attributes, and
 * grouping IDs. Unlike the other Level2 classes, it imports nothing from V1_Level1 and references
 * no other RR types.
 */
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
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
        /// Ansatz and Dauer are nullable decimals, so null means the value was not given and is
        /// distinct from zero; this class fixes no unit for either.
        /// </summary>
        [DataMember]
        public decimal? Ansatz { get; set; }

        [DataMember]
        public decimal? Dauer { get; set; }

        [DataMember]
        public string FremdKey { get; set; }

        /// <summary>
        /// These codes are held as strings, so leading zeros and non-digit characters pass through
        /// serialization unchanged.
        /// </summary>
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
        /// AbbrechenBar and Limitation are plain bools and arrive as false when absent.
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

        [DataMember]
        public int? BetaubungsmittelID { get; set; }

        [DataMember]
        public int? GroupID { get; set; }

        [DataMember]
        public int? ItemGrpID { get; set; }

        [DataMember]
        public int? ListenTypID { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        /// <summary>
        /// MandIDs is a single string rather than a collection; this class does not define how
        /// several values are combined within it.
        /// </summary>
        [DataMember]
        public string MandIDs { get; set; }
    }
}
