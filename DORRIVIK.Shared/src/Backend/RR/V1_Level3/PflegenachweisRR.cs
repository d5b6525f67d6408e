/*
 * Holds a data-contract record of one documented item for a BewohnerID. It keeps actual values
 * (ZeitVon, ZeitBis, PflegeDauer, Menge) beside Soll values (SollVon, SollBis, SollDauer,
 * SollMenge) and records completion through the Erledigt fields. It can point back to its source
 * through pairs of an ID and a matching _ZeitID: PflegeleistungID and PL_ZeitID, MedikationID and
 * MED_ZeitID, VerordnungID and VERORD_ZeitID, InjektionID and INJ_ZeitID.
 * RRFactory.GetPflegenachweisRR copies it field by field from a PflegenachweisBO.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level3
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
    /// Erledigt is a plain bool while ErledigtDatum, ErledigtBemerkung and ErledigtID are optional,
    /// so nothing here requires a date when Erledigt is true.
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
    /// Menge and SollMenge are decimal?, like the quantities in PlaningDescriptor, while the
    /// durations PflegeDauer and SollDauer are int?.
    /// </summary>
    [DataMember]
    public decimal? Menge { get; set; }
    [DataMember]
    public decimal? SollMenge { get; set; }

    [DataMember]
    public int? PflegeberichtID { get; set; }

    [DataMember]
    public string PlanungTyp { get; set; }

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
    public int? AnwesenheitID { get; set; }

    [DataMember]
    public int? MaterialID { get; set; }

    [DataMember]
    public Guid? ReiterTypID { get; set; }

    /// <summary>
    /// RRFactory.GetPflegenachweisRR does not set this, so objects built there carry only
    /// PflegeberichtID and a null Pflegebericht.
    /// </summary>
    [DataMember]
    public PflegeberichtRR Pflegebericht { get; set; }

    [DataMember]
    public bool IsActive { get; set; }

    [DataMember]
    public string LoschBemerkung { get; set; }
  }
}
