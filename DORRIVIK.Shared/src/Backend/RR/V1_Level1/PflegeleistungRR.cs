/*
 * Data contract for one planned entry for a resident. It holds start data (Zeitpunkt, Von and an
 * optional Bis), descriptive texts, and two optional end states, Abgesetzt and Vorzeitig, each
 * stored as a date, an id and a remark. It also carries many optional classification ids and an
 * embedded PlaningDescriptor. All members are serialized, and no rule among them is enforced here.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class PflegeleistungRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset Zeitpunkt { get; set; }
        [DataMember]
        public int? MassnahmeID { get; set; }
        [DataMember]
        public int? AssessKritProblZielID { get; set; }
        /// <summary>
        /// Holds whole numbers only; a value such as 1.5 cannot be stored here.
        /// </summary>
        [DataMember]
        public int? Dauer { get; set; }
        [DataMember]
        public string Beschreibung { get; set; }
        [DataMember]
        public string Begrundung { get; set; }
        /// <summary>
        /// Von cannot be null and becomes default(DateTimeOffset) when it is absent. Bis may be
        /// null, and AufDauer is a separate flag that this class does not reconcile with Bis.
        /// </summary>
        [DataMember]
        public DateTimeOffset Von { get; set; }
        [DataMember]
        public DateTimeOffset? Bis { get; set; }
        [DataMember]
        public bool AufDauer { get; set; }
        [DataMember]
        public int? KriterienID { get; set; }
        [DataMember]
        public int? UnterkriterienID { get; set; }
        [DataMember]
        public string Problem { get; set; }
        [DataMember]
        public string Ressourcen { get; set; }
        [DataMember]
        public string Ziel { get; set; }
        /// <summary>
        /// A string rather than an int, so unlike the surrounding ids it is not limited to numeric
        /// values.
        /// </summary>
        [DataMember]
        public string ExternalZielID { get; set; }
        [DataMember]
        public string ExternalZiel { get; set; }
        [DataMember]
        public DateTimeOffset? ZielUberprufungDatum { get; set; }
        /// <summary>
        /// The date, id and remark of each end state are set independently; nothing here requires
        /// all three together.
        /// </summary>
        [DataMember]
        public DateTimeOffset? AbgesetztDatum { get; set; }
        [DataMember]
        public int? AbgesetztID { get; set; }
        [DataMember]
        public string AbgesetztBemerkung { get; set; }
        [DataMember]
        public DateTimeOffset? VorzeitigDatum { get; set; }
        [DataMember]
        public int? VorzeitigID { get; set; }
        [DataMember]
        public string VorzeitigBemerkung { get; set; }
        /// <summary>
        /// Gultig and IsActive are separate flags, and both read false when they are missing from a
        /// payload.
        /// </summary>
        [DataMember]
        public bool Gultig { get; set; }
        /// <summary>
        /// Non-nullable, so an absent value becomes 0.
        /// </summary>
        [DataMember]
        public int VerlaufIntervall { get; set; }
        [DataMember]
        public int? PlanungTypID { get; set; }
        [DataMember]
        public int? MitarbQualifID { get; set; }
        [DataMember]
        public int? LeistungGruppeID { get; set; }
        [DataMember]
        public int? MassnahmentypID { get; set; }
        [DataMember]
        public int? AbrechenbarID { get; set; }
        [DataMember]
        public int? MitwirkungBewohnerID { get; set; }
        [DataMember]
        public int? AnwesenheitID { get; set; }
        [DataMember]
        public int? BeobachtungstypID { get; set; }
        [DataMember]
        public int? BeobachtungVerhaltenID { get; set; }
        [DataMember]
        public int? BeobachtungVerlauf { get; set; }
        [DataMember]
        public string PunktVerlaufBeschreibung { get; set; }
        [DataMember]
        public string ZeitfensterBeschreibung { get; set; }
        /// <summary>
        /// A nested schedule object that may be null; when present, its members are serialized
        /// together with this record.
        /// </summary>
        [DataMember]
        public PlaningDescriptor PlaningDescription { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
