/*
 * Data contract for one SozBetreu entry of a Bewohner: a date, an optional lookup ID with its
 * Bemerkung text, an optional int Dauer, an optional ReiterTypID Guid, a nested PflegeberichtRR,
 * and the IsActive and LoschBemerkung pair.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class SozBetreuRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset SozBetreuDatum { get; set; }
        [DataMember]
        public int? SozBetreuID { get; set; }
        [DataMember]
        public string SozBetreuBemerkung { get; set; }
        [DataMember]
        public int? Dauer { get; set; }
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
