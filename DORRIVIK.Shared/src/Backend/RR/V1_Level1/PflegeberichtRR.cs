/*
 * Data contract for one entry tied to a resident by BewohnerID. It holds an event date, several
 * code and remark pairs, optional links to other records by id, and an IsActive flag with a
 * LoschBemerkung. It carries no logic, and every member is serialized.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class PflegeberichtRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        /// <summary>
        /// Non-nullable, so a payload that omits it deserializes to default(DateTimeOffset), while
        /// the nullable EreignisDatum2 stays null.
        /// </summary>
        [DataMember]
        public DateTimeOffset EreignisDatum { get; set; }
        /// <summary>
        /// Each nullable code travels with its own remark string; either one may be set without the
        /// other.
        /// </summary>
        [DataMember]
        public int? EreignisCode { get; set; }
        [DataMember]
        public string EreignisBemerkung { get; set; }
        [DataMember]
        public int? AktionCode { get; set; }
        [DataMember]
        public string AktionBemerkung { get; set; }
        [DataMember]
        public int? BesondCode { get; set; }
        [DataMember]
        public string BesondBemerkung { get; set; }
        /// <summary>
        /// A missing value reads as false. The class does not tie LoschBemerkung to this flag.
        /// </summary>
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
        [DataMember]
        public int? BedarfMedikamentID { get; set; }
        [DataMember]
        public int? AnordnungID { get; set; }
        [DataMember]
        public int? MassnahmenID { get; set; }
        [DataMember]
        public string MassnahmenBemerkung { get; set; }
        /// <summary>
        /// decimal? allows fractional values such as 1.5, unlike the int? Dauer in
        /// PflegeleistungRR.
        /// </summary>
        [DataMember]
        public decimal? MassnahmenDauer { get; set; }
        [DataMember]
        public int? MassnahmenErledigt { get; set; }
        [DataMember]
        public int? IQPMassnahmeCode { get; set; }
        [DataMember]
        public string IQPMassnahmeBeschreibung { get; set; }
        [DataMember]
        public int? MedikamentID { get; set; }
        [DataMember]
        public string MedikamentBemerkung { get; set; }
        [DataMember]
        public decimal? MedikamentDauer { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public DateTimeOffset? EreignisDatum2 { get; set; }
        [DataMember]
        public string ReferenceFrom {get;set;}
        [DataMember]
        public Guid? ReferenceGuid {get;set;}
    }
}
