/*
 * Data contract for one Verordnung of a Bewohner. Besides its date and required VerordnungID, it
 * spans Von and an optional Bis, with AufDauer, an optional Dauer and DauerBemerkung beside them.
 * Three optional stages follow, Abgesetzt, Vorzeitig and Visiert, each with a nullable date and an
 * optional ID; Abgesetzt and Vorzeitig also have a Bemerkung. The record carries a
 * PlaningDescriptor, a nested PflegeberichtRR and the IsActive and LoschBemerkung pair.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class VerordnungRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset VerordnungDatum { get; set; }
        [DataMember]
        public int VerordnungID { get; set; }
        [DataMember]
        public string VerordnungBemerkung { get; set; }
        /// <summary>
        /// AufDauer, Dauer and Bis are separate members. The class keeps nothing in step between
        /// them, so consistency is left to the code that fills and reads them.
        /// </summary>
        [DataMember]
        public bool AufDauer { get; set; }
        [DataMember]
        public int? Dauer { get; set; }
        [DataMember]
        public string DauerBemerkung { get; set; }
        [DataMember]
        public DateTimeOffset Von { get; set; }
        [DataMember]
        public DateTimeOffset? Bis { get; set; }
        [DataMember]
        public int? FachPersonID { get; set; }
        [DataMember]
        public string FachPersonBemerkung { get; set; }
        [DataMember]
        public bool ForceLNVisible { get; set; }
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
        [DataMember]
        public DateTimeOffset? VisiertDatum { get; set; }
        [DataMember]
        public int? VisiertID { get; set; }
        [DataMember]
        public PlaningDescriptor PlaningDescription { get; set; }
        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
