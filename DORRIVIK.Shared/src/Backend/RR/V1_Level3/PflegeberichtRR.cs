/*
 * Holds a data-contract snapshot of one report entry for a BewohnerID at EreignisDatum. It pairs
 * codes with Bemerkung texts for Ereignis, Aktion and Besond, and adds optional links to
 * Massnahmen, Medikament, Anordnung and a ReferenceFrom and ReferenceGuid pair.
 * RRFactory.GetPflegeberichtRR fills it from a PflegeberichtBO. The GlobalID and the Created and
 * Modified stamps set there are members inherited from ResourceRepresentationBase.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level3
{

  [DataContract]
  public class PflegeberichtRR : ResourceRepresentationBase
  {

    [DataMember]
    public int ID { get; set; }

    [DataMember]
    public int BewohnerID { get; set; }

    [DataMember]
    public DateTimeOffset EreignisDatum { get; set; }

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
    /// RRFactory copies IsActive and LoschBemerkung unchanged from the business object, and nothing
    /// here ties the two together.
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

    /// <summary>
    /// Optional second date that sits beside the required EreignisDatum, which is not nullable.
    /// </summary>
    [DataMember]
    public DateTimeOffset? EreignisDatum2 { get; set; }

    [DataMember]
    public string ReferenceFrom { get; set; }

    /// <summary>
    /// Paired with ReferenceFrom; both are optional and RRFactory copies them unchanged.
    /// </summary>
    [DataMember]
    public Guid? ReferenceGuid { get; set; }
  }
}
