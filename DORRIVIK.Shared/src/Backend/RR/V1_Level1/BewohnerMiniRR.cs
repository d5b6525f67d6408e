/*
 * A reduced, serializable data contract holding a Bewohner's identity and placement fields: ID,
 * StammID, names, Geburtsdatum, HausID, StationID, Zimmer, Bett and IsActive.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class BewohnerMiniRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string StammID { get; set; }
        [DataMember]
        public string Nachname { get; set; }
        [DataMember]
        public string Vorname { get; set; }
        [DataMember]
        public DateTimeOffset? Geburtsdatum { get; set; }
        /// <summary>
        /// HausID and StationID are nullable here. BewohnerRR declares them as plain Int32, so a
        /// null here has no direct counterpart there.
        /// </summary>
        [DataMember]
        public Int32? HausID { get; set; }
        [DataMember]
        public Int32? StationID { get; set; }
        [DataMember]
        public string Zimmer { get; set; }
        [DataMember]
        public string Bett { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
