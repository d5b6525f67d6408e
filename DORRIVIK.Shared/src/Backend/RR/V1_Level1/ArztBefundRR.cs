/*
 * Serializable record tied to one BewohnerID and dated by ArztBefundDatum, built mostly from
 * optional nullable IDs that each sit beside a free-text string with the same stem plus Bemerkung.
 * An embedded PflegeberichtRR is serialized together with it, and IsActive comes with a
 * LoschBemerkung string.
 */
using System;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class ArztBefundRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int BewohnerID { get; set; }

        [DataMember]
        public DateTimeOffset ArztBefundDatum { get; set; }

        [DataMember]
        public int? FachPersonID { get; set; }

        [DataMember]
        public int? ArztKontaktID { get; set; }

        [DataMember]
        public string ArztKontaktBemerkung { get; set; }

        /// <summary>
        /// Eintritt and Relevant are plain bools, so values that are not sent arrive as false and
        /// cannot be told apart from an explicit false.
        /// </summary>
        [DataMember]
        public bool Eintritt { get; set; }

        [DataMember]
        public bool Relevant { get; set; }

        [DataMember]
        public int? BefundID { get; set; }

        [DataMember]
        public string BefundBemerkung { get; set; }

        [DataMember]
        public int? DiagnoseKategorieID { get; set; }

        [DataMember]
        public string DiagnoseKategorieBemerkung { get; set; }

        [DataMember]
        public int? UnterDiagnoseKategorieID { get; set; }

        [DataMember]
        public string UnterDiagnoseKategorieBemerkung { get; set; }

        [DataMember]
        public int? BehandlungID { get; set; }

        [DataMember]
        public string BehandlungBemerkung { get; set; }

        [DataMember]
        public string Notiz { get; set; }

        /// <summary>
        /// AbgesetztDatum, AbgesetztID and AbgesetztBemerkung are all optional and can be set
        /// independently; nothing in this class requires them to appear together.
        /// </summary>
        [DataMember]
        public DateTimeOffset? AbgesetztDatum { get; set; }

        [DataMember]
        public int? AbgesetztID { get; set; }

        [DataMember]
        public string AbgesetztBemerkung { get; set; }

        /// <summary>
        /// MMS is a nullable decimal, so a missing value stays null instead of becoming zero.
        /// </summary>
        [DataMember]
        public decimal? MMS { get; set; }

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
