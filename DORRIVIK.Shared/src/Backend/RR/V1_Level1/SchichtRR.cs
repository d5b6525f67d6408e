/*
 * Serializable data contract for one Schicht record: keys and texts, a start and an end held as
 * TimeSpan values, an optional MediSort and an IsActive flag. Only the [DataMember] properties are
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class SchichtRR : ResourceRepresentationBase
    {
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public int SchichtID { get; set; }
        [DataMember]
        public string Kuerzel { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public TimeSpan SchichtVon { get; set; }
        [DataMember]
        public TimeSpan SchichtBis { get; set; }
        [DataMember]
        public int? MediSort { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
