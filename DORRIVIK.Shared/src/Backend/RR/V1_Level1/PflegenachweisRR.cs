/*
 * Data contract for one documented execution for a resident. Actual times and amounts sit beside
 * their Soll counterparts. Completion is recorded in Erledigt, ErledigtDatum, ErledigtID and
 * ErledigtBemerkung. The optional source ids PflegeleistungID, MedikationID, VerordnungID and
 * InjektionID each come with their own matching ZeitID member, and a full PflegeberichtRR may be
 * embedded.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class PflegenachweisRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset? ZeitVon { get; set; }
        [DataMember]
        public DateTimeOffset? ZeitBis { get; set; }
        /// <summary>
        /// ZeitPt is a plain bool beside the nullable ZeitVon and ZeitBis, and it reads false when
        /// a payload omits it.
        /// </summary>
        [DataMember]
        public bool ZeitPt { get; set; }
        [DataMember]
        public int? MassnahmeID { get; set; }
        [DataMember]
        public int? PflegekriteriumID { get; set; }
        [DataMember]
        public int? PflegeDauer { get; set; }
        [DataMember]
        public string Beschreibung { get; set; }
        /// <summary>
        /// Erledigt, ErledigtDatum and ErledigtID are independent members. Setting Erledigt to true
        /// does not fill in the date or the id.
        /// </summary>
        [DataMember]
        public bool Erledigt { get; set; }
        [DataMember]
        public DateTimeOffset? ErledigtDatum { get; set; }
        [DataMember]
        public string ErledigtBemerkung { get; set; }
        [DataMember]
        public int? PflegeleistungID { get; set; }
        [DataMember]
        public int? PL_ZeitID { get; set; }
        /// <summary>
        /// The Soll values are stored apart from the actual ZeitVon, ZeitBis, PflegeDauer and
        /// Menge, so a single record holds both sides for comparison.
        /// </summary>
        [DataMember]
        public DateTimeOffset? SollVon { get; set; }
        [DataMember]
        public DateTimeOffset? SollBis { get; set; }
        [DataMember]
        public int? SollDauer { get; set; }
        [DataMember]
        public string VerlaufBemerkung { get; set; }
        [DataMember]
        public int? MedikationID { get; set; }
        [DataMember]
        public int? MED_ZeitID { get; set; }
        [DataMember]
        public int? VerordnungID { get; set; }
        [DataMember]
        public int? VERORD_ZeitID { get; set; }
        [DataMember]
        public int? InjektionID { get; set; }
        [DataMember]
        public int? INJ_ZeitID { get; set; }
        /// <summary>
        /// decimal? allows fractional amounts, for example a Menge of 0.5 against a SollMenge of 1.
        /// </summary>
        [DataMember]
        public decimal? Menge { get; set; }
        [DataMember]
        public decimal? SollMenge { get; set; }
        [DataMember]
        public int? PflegeberichtID { get; set; }
        [DataMember]
        public int? PlanungTypID { get; set; }
        [DataMember]
        public int? ErledigtID { get; set; }
        [DataMember]
        public int? AbrechenbarID { get; set; }
        [DataMember]
        public int? MitarbQualifID { get; set; }
        [DataMember]
        public int? LeistungGruppeID { get; set; }
        [DataMember]
        public int? MassnahmentypID { get; set; }
        [DataMember]
        public string Begrundung { get; set; }
        [DataMember]
        public int? MitwirkungBewohnerID { get; set; }
        [DataMember]
        public string MitwirkungBewohnerErlauterung { get; set; }
        [DataMember]
        public int ? AnwesenheitID { get; set; }
        [DataMember]
        public int? MaterialID { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        /// <summary>
        /// Holds the whole PflegeberichtRR in addition to PflegeberichtID, and this class does not
        /// keep the two in agreement.
        /// </summary>
        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
