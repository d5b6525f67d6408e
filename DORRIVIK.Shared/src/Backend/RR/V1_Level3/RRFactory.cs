/*
 * Converts business objects into their serializable RR counterparts by copying each value from the
 * object's BO property onto a new RR instance. GetPflegeberichtRR and GetPflegenachweisRR are flat
 * copies, including GlobalID and the Created and Modified fields inherited from
 * ResourceRepresentationBase. GetPflegeleistungRR also builds a nested PlaningDescriptor: it maps
 * the BO's planning type to PlaningTypeEnum by name, then copies only the fields for that type,
 * taking table rows from the object's PlanDescriptor. The class holds no fields, so the methods
 * can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace DORRIVIK.Shared.Backend.RR.V1_Level3
{

  public static class RRFactory
  {


    /// <summary>
    /// Every value is read through pb.BO, so a null pb or a null BO throws NullReferenceException;
    /// each call returns a new PflegeberichtRR.
    /// </summary>
    public static PflegeberichtRR GetPflegeberichtRR(PflegeberichtBO pb)
    {
      var pbRR = new PflegeberichtRR();

      pbRR.GlobalID = pb.BO.GlobalID;
      pbRR.ID = pb.BO.ID;
      pbRR.ReiterTypID = pb.BO.ReiterTypID;
      pbRR.BewohnerID = pb.BO.BewohnerID;
      pbRR.EreignisDatum = pb.BO.EreignisDatum;
      pbRR.EreignisDatum2 = pb.BO.EreignisDatum2;
      pbRR.EreignisCode = pb.BO.EreignisCode;
      pbRR.EreignisBemerkung = pb.BO.EreignisBemerkung;
      pbRR.AktionCode = pb.BO.AktionCode;
      pbRR.AktionBemerkung = pb.BO.AktionBemerkung;
      pbRR.BesondCode = pb.BO.BesondCode;
      pbRR.BesondBemerkung = pb.BO.BesondBemerkung;
      pbRR.IsActive = pb.BO.IsActive;
      pbRR.AnordnungID = pb.BO.AnordnungID;
      pbRR.MassnahmenID = pb.BO.MassnahmenID;
      pbRR.MassnahmenBemerkung = pb.BO.MassnahmenBemerkung;
      pbRR.MassnahmenDauer = pb.BO.MassnahmenDauer;
      pbRR.MassnahmenErledigt = pb.BO.MassnahmenErledigt;
      pbRR.IQPMassnahmeCode = pb.BO.IQPMassnahmeCode;
      pbRR.IQPMassnahmeBeschreibung = pb.BO.IQPMassnahmeBeschreibung;
      pbRR.BedarfMedikamentID = pb.BO.MedikamentID;
      pbRR.MedikamentID = pb.BO.MedikamentID;
      pbRR.MedikamentBemerkung = pb.BO.MedikamentBemerkung;
      pbRR.MedikamentDauer = pb.BO.MedikamentDauer;
      pbRR.ReiterTypID = pb.BO.ReiterTypID;
      pbRR.ReferenceFrom = pb.BO.ReferenceFrom;
      pbRR.ReferenceGuid = pb.BO.ReferenceGuid;

      pbRR.IsActive = pb.BO.IsActive;
      pbRR.LoschBemerkung = pb.BO.LoschBemerkung;

      // The audit fields go into the ResourceRepresentationBase members, so the RR keeps the BO's
      // own timestamps and user values rather than new ones.
      pbRR.CreatedOn = pb.BO.CreatedOn;
      pbRR.ModifiedOn = pb.BO.ModifiedOn;
      pbRR.CreatedBy = pb.BO.CreatedBy;
      pbRR.ModifiedBy = pb.BO.ModifiedBy;

      return pbRR;
    }

    /// <summary>
    /// This is the same flat copy as GetPflegeberichtRR, written as an object initializer.
    /// Pflegebericht is not assigned, so the nested report stays null and only PflegeberichtID
    /// links to it.
    /// </summary>
    public static PflegenachweisRR GetPflegenachweisRR(PflegenachweisBO pn)
    {
      var pnRR = new PflegenachweisRR
      {
        ID = pn.BO.ID,
        GlobalID = pn.BO.GlobalID,
        ReiterTypID = pn.BO.ReiterTypID,
        BewohnerID = pn.BO.BewohnerID,
        ZeitVon = pn.BO.ZeitVon,
        ZeitBis = pn.BO.ZeitBis,
        ZeitPt = pn.BO.ZeitPt,
        MassnahmeID = pn.BO.MassnahmeID,
        PflegekriteriumID = pn.BO.PflegekriteriumID,
        PflegeDauer = pn.BO.PflegeDauer,
        Beschreibung = pn.BO.Beschreibung,
        Erledigt = pn.BO.Erledigt,
        ErledigtDatum = pn.BO.ErledigtDatum,
        ErledigtBemerkung = pn.BO.ErledigtBemerkung,
        PflegeleistungID = pn.BO.PflegeleistungID,
        PL_ZeitID = pn.BO.PL_ZeitID,
        SollVon = pn.BO.SollVon,
        SollBis = pn.BO.SollBis,
        SollDauer = pn.BO.SollDauer,
        VerlaufBemerkung = pn.BO.VerlaufBemerkung,
        MedikationID = pn.BO.MedikationID,
        MED_ZeitID = pn.BO.MED_ZeitID,
        VerordnungID = pn.BO.VerordnungID,
        VERORD_ZeitID = pn.BO.VERORD_ZeitID,
        InjektionID = pn.BO.InjektionID,
        INJ_ZeitID = pn.BO.INJ_ZeitID,
        Menge = pn.BO.Menge,
        SollMenge = pn.BO.SollMenge,
        PflegeberichtID = pn.BO.PflegeberichtID,
        PlanungTyp = pn.BO.PlanungTyp,
        ErledigtID = pn.BO.ErledigtID,
        AbrechenbarID = pn.BO.AbrechenbarID,
        MitarbQualifID = pn.BO.MitarbQualifID,
        LeistungGruppeID = pn.BO.LeistungGruppeID,
        MassnahmentypID = pn.BO.MassnahmentypID,
        Begrundung = pn.BO.Begrundung,
        MitwirkungBewohnerID = pn.BO.MitwirkungBewohnerID,
        MitwirkungBewohnerErlauterung = pn.BO.MitwirkungBewohnerErlauterung,
        AnwesenheitID = pn.BO.AnwesenheitID,
        MaterialID = pn.BO.MaterialID,
        IsActive = pn.BO.IsActive,
        LoschBemerkung = pn.BO.LoschBemerkung,

        CreatedOn = pn.BO.CreatedOn,
        ModifiedOn = pn.BO.ModifiedOn,
        CreatedBy = pn.BO.CreatedBy,
        ModifiedBy = pn.BO.ModifiedBy,
      };

      return pnRR;
    }

    /// <summary>
    /// Copies the scalar fields, then builds PlaningDescription in two steps: it resolves the
    /// planning type, then copies the member group that type uses. It reads pl.BO throughout, and
    /// it reads pl.PlanDescriptor only for Tabelle.
    /// </summary>
    public static PflegeleistungRR GetPflegeleistungRR(PflegeleistungBO pl)
    {
      var plRR = new PflegeleistungRR();

      plRR.ID = pl.BO.ID;
      plRR.GlobalID = pl.BO.GlobalID;
      plRR.BewohnerID = pl.BO.BewohnerID;
      plRR.ReiterTypID = pl.BO.ReiterTypID;
      plRR.Zeitpunkt = pl.BO.Zeitpunkt;
      plRR.MassnahmeID = pl.BO.MassnahmeID;
      plRR.AssessKritProblZielID = pl.BO.AssessKritProblZielID;
      plRR.Dauer = pl.BO.Dauer;
      plRR.Beschreibung = pl.BO.Beschreibung;
      plRR.Begrundung = pl.BO.Begrundung;
      plRR.Von = pl.BO.Von;
      plRR.Bis = pl.BO.Bis;
      plRR.AufDauer = pl.BO.AufDauer;
      plRR.KriterienID = pl.BO.KriterienID;
      plRR.UnterkriterienID = pl.BO.UnterkriterienID;
      plRR.Problem = pl.BO.Problem;
      plRR.Ressourcen = pl.BO.Ressourcen;
      plRR.Ziel = pl.BO.Ziel;
      plRR.ExternalZielID = pl.BO.ExternalZielID;
      plRR.ExternalZiel = pl.BO.ExternalZiel;
      plRR.ZielUberprufungDatum = pl.BO.ZielUberprufungDatum;
      plRR.AbgesetztDatum = pl.BO.AbgesetztDatum;
      plRR.AbgesetztID = pl.BO.AbgesetztID;
      plRR.AbgesetztBemerkung = pl.BO.AbgesetztBemerkung;
      plRR.VorzeitigDatum = pl.BO.VorzeitigDatum;
      plRR.VorzeitigID = pl.BO.VorzeitigID;
      plRR.VorzeitigBemerkung = pl.BO.VorzeitigBemerkung;
      plRR.Gultig = pl.BO.Gultig;
      plRR.VerlaufIntervall = pl.BO.VerlaufIntervall;
      if (Debugger.IsAttached)
      {
        Debugger.Break();
      }
      plRR.MitarbQualifID = pl.BO.MitarbQualifID;
      plRR.LeistungGruppeID = pl.BO.LeistungGruppeID;
      plRR.MassnahmentypID = pl.BO.MassnahmentypID;
      plRR.AbrechenbarID = pl.BO.AbrechenbarID;
      plRR.MitwirkungBewohnerID = pl.BO.MitwirkungBewohnerID;
      plRR.AnwesenheitID = pl.BO.AnwesenheitID;
      plRR.BeobachtungstypID = pl.BO.BeobachtungstypID;
      plRR.BeobachtungVerhaltenID = pl.BO.BeobachtungVerhaltenID;
      plRR.BeobachtungVerlauf = pl.BO.BeobachtungVerlauf;
      plRR.PunktVerlaufBeschreibung = pl.BO.PunktVerlaufBeschreibung;
      plRR.ZeitfensterBeschreibung = pl.BO.ZeitfensterBeschreibung;

      PlaningTypeEnum pt;
      // The BO's planning type is converted through its ToString text, so it maps onto the
      // PlaningTypeEnum member with the same case-sensitive name; Enum.TryParse also accepts a
      // numeric string. For example, the text "Intervall" gives PlaningTypeEnum.Intervall and
      // selects the Intervall case. The boolean result is not used. When parsing fails, pt holds
      // default(PlaningTypeEnum), the zero value, and the switch copies only the group whose case
      // equals that value, if there is one.
      Enum.TryParse(pl.BO.PlaningType.ToString(), out pt);
      // A descriptor is created for every type, so PlaningDescription is never null in the result
      // even when no case matches.
      plRR.PlaningDescription = new PlaningDescriptor();
      plRR.PlaningDescription.PlaningType = pt;
      plRR.LoschBemerkung = pl.BO.LoschBemerkung;
      plRR.IsActive = pl.BO.IsActive;

      

      // Only one member group is copied; the members of the other groups keep their null defaults.
      switch (plRR.PlaningDescription.PlaningType)
      {
        case PlaningTypeEnum.Bedarf:
          // BedarfMenge and BedarfMaxMenge are copied as given, with no check between them.
          plRR.PlaningDescription.BedarfMenge = pl.BO.BedarfMenge;
          plRR.PlaningDescription.BedarfMaxMenge = pl.BO.BedarfMaxMenge;
          plRR.PlaningDescription.BedarfBemerkung = pl.BO.BedarfBemerkung;
          break;
        case PlaningTypeEnum.Intervall:
          plRR.PlaningDescription.Intervall = pl.BO.Intervall;
          // Names differ between the two sides here: IntervallEinheitID goes to IntervalEinheitID,
          // IntervallSchichtID to SchichtID and IntervallZeitPunkt to ZeitPunkt.
          plRR.PlaningDescription.IntervalEinheitID = pl.BO.IntervallEinheitID;
          plRR.PlaningDescription.SchichtID = pl.BO.IntervallSchichtID;
          plRR.PlaningDescription.IntervallVon = pl.BO.IntervallVon;
          plRR.PlaningDescription.IntervallBis = pl.BO.IntervallBis;
          plRR.PlaningDescription.IntervallMenge = pl.BO.IntervallMenge;
          plRR.PlaningDescription.ZeitPunkt = pl.BO.IntervallZeitPunkt;
          break;
        case PlaningTypeEnum.Tabelle:
          plRR.PlaningDescription.TabelleMo = pl.BO.TabelleMo;
          plRR.PlaningDescription.TabelleDi = pl.BO.TabelleDi;
          plRR.PlaningDescription.TabelleMi = pl.BO.TabelleMi;
          plRR.PlaningDescription.TabelleDo = pl.BO.TabelleDo;
          plRR.PlaningDescription.TabelleFr = pl.BO.TabelleFr;
          plRR.PlaningDescription.TabelleSa = pl.BO.TabelleSa;
          plRR.PlaningDescription.TabelleSo= pl.BO.TabelleSo;

          // The list is created before the null check, so for Tabelle the result has an empty list
          // rather than null when the source table is null.
          plRR.PlaningDescription.ZeitTabelle = new List<PlaningDescriptor.PlaningTimeTableItem>();
          // Only ZeitTabelle is null-checked; pl.PlanDescriptor itself is read directly, so a null
          // PlanDescriptor throws NullReferenceException here.
          if (pl.PlanDescriptor.ZeitTabelle != null)
          {
            // Rows with Menge 0 are dropped and the rest keep their order. For example, source
            // rows with Menge 1, 0 and 3 give two items, with Menge 1 and 3. The source field
            // Zeitpunkt maps to ZeitPunkt.
            foreach (var zi in pl.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != 0))
            {
              var PlaningTimeTableItem = new PlaningDescriptor.PlaningTimeTableItem();
              PlaningTimeTableItem.SchichtID = zi.SchichtID;
              PlaningTimeTableItem.Von = zi.Von;
              PlaningTimeTableItem.Bis = zi.Bis;
              PlaningTimeTableItem.Menge = zi.Menge;
              PlaningTimeTableItem.ZeitPunkt = zi.Zeitpunkt;
              plRR.PlaningDescription.ZeitTabelle.Add(PlaningTimeTableItem);
            }
          }
          break;
      }


      // The audit fields are copied last, into the ResourceRepresentationBase members, just as in
      // the other two methods.
      plRR.CreatedOn = pl.BO.CreatedOn;
      plRR.ModifiedOn = pl.BO.ModifiedOn;
      plRR.CreatedBy = pl.BO.CreatedBy;
      plRR.ModifiedBy = pl.BO.ModifiedBy;

      return plRR;
    }
  }
}
