/*
 * Serializable record tied to a Bewohner. It carries DokumentDatum, DokumentName,
 * DokumentUrsprung, optional category and VerfugungTyp IDs, and the Content inline as a single
 * string.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class ExtDokumentRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        /// <summary>
        /// DokumentDatum and Bis are both optional and are not checked against each other here.
        /// </summary>
        [DataMember]
        public DateTimeOffset? DokumentDatum { get; set; }
        [DataMember]
        public string DokumentName { get; set; }
        [DataMember]
        public string DokumentUrsprung { get; set; }
        [DataMember]
        public DateTimeOffset? Bis { get; set; }
        /// <summary>
        /// ReadOnly is only a transported flag. The type itself does not block changes to its own
        /// properties.
        /// </summary>
        [DataMember]
        public bool ReadOnly { get; set; }
        [DataMember]
        public Int32? DokumentKategorieID { get; set; }
        [DataMember]
        public Int32? VerfugungTypID { get; set; }
        [DataMember]
        public string Content { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
