/*
 * Data contract for one SozDienst entry of a Bewohner, shaped like SozBetreuRR. It adds an
 * optional BisDatum and a second, general Bemerkung next to SozDienstBemerkung.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class SozDienstRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset SozDienstDatum { get; set; }
        /// <summary>
        /// Null leaves the entry without a BisDatum. SozDienstDatum is non-nullable and always
        /// holds a value, even when the sender omits it.
        /// </summary>
        [DataMember]
        public DateTimeOffset? BisDatum { get; set; }
        [DataMember]
        public int? SozDienstID { get; set; }
        [DataMember]
        public string SozDienstBemerkung { get; set; }
        [DataMember]
        public int? Dauer { get; set; }
        [DataMember]
        public string Bemerkung { get; set; }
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
