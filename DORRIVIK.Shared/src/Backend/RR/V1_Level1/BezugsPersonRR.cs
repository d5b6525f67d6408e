/*
 * Serializable record of a BezugsPerson linked to one Bewohner through BewohnerID. It holds name,
 * address and phone fields, five Funktion text slots, four Notif_ flags, an Abw date range, and
 * IsActive with LoschBemerkung.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class BezugsPersonRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        /// <summary>
        /// Only ID and BewohnerID are required ints. BezugID, AngehorigeRolleID and AnredeID may be
        /// null.
        /// </summary>
        [DataMember]
        public Int32? BezugID { get; set; }
        [DataMember]
        public Int32? AngehorigeRolleID { get; set; }
        [DataMember]
        public Int32? AnredeID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Vorname { get; set; }
        [DataMember]
        public string TelefonPrivat { get; set; }
        [DataMember]
        public string TelefonDienstlich { get; set; }
        [DataMember]
        public string Fax { get; set; }
        [DataMember]
        public string Mobiltelefon { get; set; }
        [DataMember]
        public string Email { get; set; }
        /// <summary>
        /// PrimaryPerson is a per-record bool. Nothing in this type limits how many records for the
        /// same BewohnerID have it set to true.
        /// </summary>
        [DataMember]
        public bool PrimaryPerson { get; set; }
        [DataMember]
        public string Strasse { get; set; }
        [DataMember]
        public string PLZ { get; set; }
        [DataMember]
        public string Ort { get; set; }
        [DataMember]
        public string Bemerkung { get; set; }
        [DataMember]
        public string Funktion1 { get; set; }
        [DataMember]
        public string Funktion2 { get; set; }
        [DataMember]
        public string Funktion3 { get; set; }
        [DataMember]
        public string Funktion4 { get; set; }
        [DataMember]
        public string Funktion5 { get; set; }
        /// <summary>
        /// The four Notif_ flags cover each combination of Verschlechterung or Sterben with Tag or
        /// Nacht, and each is set independently.
        /// </summary>
        [DataMember]
        public bool Notif_Verschlechterung_Tag { get; set; }
        [DataMember]
        public bool Notif_Verschlechterung_Nacht { get; set; }
        [DataMember]
        public bool Notif_Sterben_Tag { get; set; }
        [DataMember]
        public bool Notif_Sterben_Nacht { get; set; }
        /// <summary>
        /// AbwVon and AbwBis are both optional, so either end of the range can be open. This type
        /// does not check that AbwVon precedes AbwBis.
        /// </summary>
        [DataMember]
        public DateTimeOffset? AbwVon { get; set; }
        [DataMember]
        public DateTimeOffset? AbwBis { get; set; }
        [DataMember]
        public string AbwBemerkung { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
        /// <summary>
        /// LoschBemerkung is a free-text field that travels beside IsActive.
        /// </summary>
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
