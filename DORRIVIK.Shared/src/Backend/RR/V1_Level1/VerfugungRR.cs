/*
 * Data contract for one Verfugung of a Bewohner, spanning Von and an optional Bis. ReanimationID
 * and VerfugungID are required ints, IntensitatID is optional, and each has a Bemerkung next to
 * it. The record also carries an optional ExtDokumentID Guid and the IsActive and LoschBemerkung
 * pair.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class VerfugungRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset Von { get; set; }
        [DataMember]
        public DateTimeOffset? Bis { get; set; }
        /// <summary>
        /// ReanimationID and VerfugungID are non-nullable, so an omitted value arrives as 0 rather
        /// than null.
        /// </summary>
        [DataMember]
        public int ReanimationID { get; set; }
        [DataMember]
        public string ReanimationBemerkung { get; set; }
        [DataMember]
        public int? IntensitatID { get; set; }
        [DataMember]
        public string IntensitatBemerkung { get; set; }
        [DataMember]
        public int VerfugungID { get; set; }
        [DataMember]
        public string VerfugungBemerkung { get; set; }
        [DataMember]
        public Guid? ExtDokumentID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
