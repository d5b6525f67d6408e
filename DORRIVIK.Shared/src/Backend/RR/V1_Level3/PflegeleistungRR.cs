/*
 * Holds a data-contract view of one planned entry for a BewohnerID. It carries a Von and optional
 * Bis span, Problem, Ressourcen and Ziel texts, Abgesetzt and Vorzeitig end data, classification
 * IDs, and a nested PlaningDescriptor that holds the schedule. RRFactory.GetPflegeleistungRR
 * builds it from a PflegeleistungBO. That method copies scalar fields one to one and fills only
 * the PlaningDescriptor members that match the entry's planning type. GlobalID and the Created and
 * Modified stamps come from ResourceRepresentationBase.
 */
using System;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR.V1_Level3;

namespace DORRIVIK.Shared.Backend.RR.V1_Level3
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

    [DataMember]
    public int? Dauer { get; set; }

    [DataMember]
    public string Beschreibung { get; set; }

    [DataMember]
    public string Begrundung { get; set; }

    [DataMember]
    public DateTimeOffset Von { get; set; }

    /// <summary>
    /// Unlike Von, Bis is nullable, so an entry may have no end; AufDauer is copied separately and
    /// is not derived from Bis.
    /// </summary>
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

    [DataMember]
    public string ExternalZielID { get; set; }
    [DataMember]
    public string ExternalZiel { get; set; }

    [DataMember]
    public DateTimeOffset? ZielUberprufungDatum { get; set; }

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
    public bool Gultig { get; set; }

    /// <summary>
    /// This is a non-nullable int, so the contract always carries a value here, 0 if it was never
    /// set.
    /// </summary>
    [DataMember]
    public int VerlaufIntervall { get; set; }

    [DataMember]
    public string PlanungTyp { get; set; }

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
    /// In objects built by RRFactory this is never null. Only the members that belong to its
    /// PlaningType are set, the other groups stay null, and CustomTabelle is never filled.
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
