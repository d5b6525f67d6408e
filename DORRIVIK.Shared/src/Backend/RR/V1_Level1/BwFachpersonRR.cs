/*
 * Serializable link between a Bewohner and a FachPerson. It holds both IDs, an optional
 * FachpBezugID, a Bemerkung, four Info flags, and IsActive with LoschBemerkung.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class BwFachpersonRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public int FachPersonID { get; set; }
        [DataMember]
        public Int32? FachpBezugID { get; set; }
        [DataMember]
        public string Bemerkung { get; set; }
        /// <summary>
        /// The four Info flags pair Verschlecht or Sterben with Tag or Nacht, the same pattern as
        /// the Notif_ flags in BezugsPersonRR.
        /// </summary>
        [DataMember]
        public bool InfoVerschlechtTag { get; set; }
        [DataMember]
        public bool InfoVerschlechtNacht { get; set; }
        [DataMember]
        public bool InfoSterbenTag { get; set; }
        [DataMember]
        public bool InfoSterbenNacht { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
