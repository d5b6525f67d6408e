using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    /// <summary>
    /// Observation period for one resident, nested in the level 1 resident record; same fields as level 2.
    /// </summary>
    [DataContract]
    public class BewohnerBeobachtungRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset Von { get; set; }
        [DataMember]
        public DateTimeOffset Bis { get; set; }
        [DataMember]
        public int? BeobachtungTypID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
