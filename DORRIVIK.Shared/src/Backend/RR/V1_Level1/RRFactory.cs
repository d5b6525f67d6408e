/*
 * Converts stored business-object wrappers into the flat data-contract transfer objects of the
 * level 1 namespace. There is one static method per record kind, and each builds a new result and
 * copies fields from the wrapper's `BO` record. Beyond `BO`, wrappers can supply linked parts: a
 * nested care report, a schedule descriptor, review entries, appointment resources or a recurrence
 * series. Several mappers hand a present care report to `GetPflegeberichtRR`, so that one method
 * shapes every nested report. The medication, injection, prescription and care service mappers
 * share one schedule routine: parse the stored planning type, create a descriptor, then fill only
 * the section for that type. The class holds no state of its own and no method needs another to
 * run first; the care record mapper is the only one that reads outside state, a lookup cache.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using System;
using System.Diagnostics;
using System.Linq;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    /// <summary>
    /// Builds flat transfer objects from stored business objects. Each method reads through the
    /// wrapped record in the `BO` property and returns a new object, leaving the source untouched.
    /// </summary>
    public static class RRFactory
    {
        #region pflegebericht

        /// <summary>
        /// Maps a care report one field at a time. Other mappers reuse this method to embed a
        /// linked report, so a field added here also appears in those nested reports.
        /// </summary>
        public static PflegeberichtRR GetPflegeberichtRR(PflegeberichtBO pb)
        {
            // The result starts with default values, and each line below overwrites one of them,
            // so any field not listed here reaches the receiver at its default. `pb` and its `BO`
            // record must be non-null, or the first read throws `NullReferenceException`.
            var pflegeberichtRR = new PflegeberichtRR();

            pflegeberichtRR.GlobalID = pb.BO.GlobalID;
            pflegeberichtRR.ID = pb.BO.ID;
            pflegeberichtRR.ReiterTypID = pb.BO.ReiterTypID;
            pflegeberichtRR.BewohnerID = pb.BO.BewohnerID;
            // The two event dates are copied side by side and never compared, so an
            // `EreignisDatum2` earlier than `EreignisDatum` passes through unchanged.
            pflegeberichtRR.EreignisDatum = pb.BO.EreignisDatum;
            pflegeberichtRR.EreignisDatum2 = pb.BO.EreignisDatum2;
            // Event, action and `Besond` data arrive as code and remark pairs. Each half is copied
            // on its own, so a code without a remark, or a remark without a code, is sent as
            // stored.
            pflegeberichtRR.EreignisCode = pb.BO.EreignisCode;
            pflegeberichtRR.EreignisBemerkung = pb.BO.EreignisBemerkung;
            pflegeberichtRR.AktionCode = pb.BO.AktionCode;
            pflegeberichtRR.AktionBemerkung = pb.BO.AktionBemerkung;
            pflegeberichtRR.BesondCode = pb.BO.BesondCode;
            pflegeberichtRR.BesondBemerkung = pb.BO.BesondBemerkung;
            pflegeberichtRR.IsActive = pb.BO.IsActive;
            // `AnordnungID` and the `Massnahmen` fields link the report to other records by ID
            // only; the linked records are neither loaded nor embedded here.
            pflegeberichtRR.AnordnungID = pb.BO.AnordnungID;
            pflegeberichtRR.MassnahmenID = pb.BO.MassnahmenID;
            pflegeberichtRR.MassnahmenBemerkung = pb.BO.MassnahmenBemerkung;
            pflegeberichtRR.MassnahmenDauer = pb.BO.MassnahmenDauer;
            pflegeberichtRR.MassnahmenErledigt = pb.BO.MassnahmenErledigt;
            // The IQP code and description are copied as stored, with no lookup against any
            // catalogue.
            pflegeberichtRR.IQPMassnahmeCode = pb.BO.IQPMassnahmeCode;
            pflegeberichtRR.IQPMassnahmeBeschreibung = pb.BO.IQPMassnahmeBeschreibung;
            // `BedarfMedikamentID` and `MedikamentID` are both filled from the source's
            // `MedikamentID`, so every result of this method carries equal values in the two
            // fields.
            pflegeberichtRR.BedarfMedikamentID = pb.BO.MedikamentID;
            pflegeberichtRR.MedikamentID = pb.BO.MedikamentID;
            pflegeberichtRR.MedikamentBemerkung = pb.BO.MedikamentBemerkung;
            pflegeberichtRR.MedikamentDauer = pb.BO.MedikamentDauer;
            pflegeberichtRR.ReiterTypID = pb.BO.ReiterTypID;
            // `ReferenceFrom` and `ReferenceGuid` are copied unchanged and are not resolved to the
            // record they point at.
            pflegeberichtRR.ReferenceFrom = pb.BO.ReferenceFrom;
            pflegeberichtRR.ReferenceGuid = pb.BO.ReferenceGuid;
            pflegeberichtRR.IsActive = pb.BO.IsActive;
            pflegeberichtRR.LoschBemerkung = pb.BO.LoschBemerkung;
            // Audit fields are copied from the stored record rather than stamped with the current
            // time or user, so the receiver sees the creation and modification data that the
            // source holds.
            pflegeberichtRR.CreatedOn = pb.BO.CreatedOn;
            pflegeberichtRR.ModifiedOn = pb.BO.ModifiedOn;
            pflegeberichtRR.CreatedBy = pb.BO.CreatedBy;
            pflegeberichtRR.ModifiedBy = pb.BO.ModifiedBy;
            // Each call returns a new object, so two calls for the same report give two
            // independent results.
            return pflegeberichtRR;
        }
        #endregion

        #region Medikation

        /// <summary>
        /// Maps a medication record together with its planning schedule. Only the schedule fields
        /// for the parsed planning type are filled; all other schedule fields keep their default
        /// values.
        /// </summary>
        public static MedikationRR GetMedikationRR(MedikationBO medikation)
        {
            // `medikation` and its `BO` must be non-null. `PlanDescriptor` is read only in the
            // `Tabelle` and `Custom` branches, and `Pflegebericht` only after a null check, so
            // both may be absent for other schedule types.
            var medikationRR = new MedikationRR();
            medikationRR.ID = medikation.BO.ID;
            medikationRR.GlobalID = medikation.BO.GlobalID;
            medikationRR.BewohnerID = medikation.BO.BewohnerID;
            medikationRR.ReiterTypID = medikation.BO.ReiterTypID;
            // The medication date is copied as stored; the `Von` and `Bis` range further down
            // consists of separate fields and is not derived from it.
            medikationRR.MedikationDatum = medikation.BO.MedikationDatum;
            // `MedikamentID` must be set on the source record. If it is null, `.Value` throws
            // `InvalidOperationException` and nothing is returned.
            medikationRR.MedikamentID = medikation.BO.MedikamentID.Value;
            medikationRR.MedikamentBemerkung = medikation.BO.MedikamentBemerkung;
            // `AufDauer`, `Dauer` and `DauerBemerkung` are copied as a group with no check between
            // them, so whatever combination is stored reaches the receiver.
            medikationRR.AufDauer = medikation.BO.AufDauer;
            medikationRR.Dauer = medikation.BO.Dauer;
            medikationRR.DauerBemerkung = medikation.BO.DauerBemerkung;
            medikationRR.Von = medikation.BO.Von;
            medikationRR.Bis = medikation.BO.Bis;
            // The professional is sent as an ID plus a remark; the person record itself is not
            // embedded.
            medikationRR.FachPersonID = medikation.BO.FachPersonID;
            medikationRR.FachPersonBemerkung = medikation.BO.FachPersonBemerkung;
            medikationRR.ApplikationID = medikation.BO.ApplikationID;
            medikationRR.MedikationArtID = medikation.BO.MedikationArtID;
            medikationRR.RichtInfoID = medikation.BO.RichtInfoID;
            // `ForceLNVisible` belongs to medication only; neither the injection mapper nor the
            // prescription mapper below sets such a field.
            medikationRR.ForceLNVisible = medikation.BO.ForceLNVisible;
            // `Abgesetzt` and `Vorzeitig` data arrive as remark, date and ID triplets, and
            // `Visiert` data as date and ID. All are copied as stored, and none of these dates is
            // compared with `Von` or `Bis`.
            medikationRR.AbgesetztBemerkung = medikation.BO.AbgesetztBemerkung;
            medikationRR.AbgesetztDatum = medikation.BO.AbgesetztDatum;
            medikationRR.AbgesetztID = medikation.BO.AbgesetztID;
            medikationRR.VorzeitigBemerkung = medikation.BO.VorzeitigBemerkung;
            medikationRR.VorzeitigDatum = medikation.BO.VorzeitigDatum;
            medikationRR.VorzeitigID = medikation.BO.VorzeitigID;
            medikationRR.VisiertDatum = medikation.BO.VisiertDatum;
            medikationRR.VisiertID = medikation.BO.VisiertID;

            // The planning type is round-tripped through its string form. If parsing fails,
            // `TryParse` sets the out value to the enum's default (zero), not to `Tabelle`. A
            // numeric string is also accepted, even when it is not a defined member.
            var planungsformtyp = PlaningTypeEnum.Tabelle;
            // Because the result of `TryParse` is ignored, an unparsable or undefined value falls
            // through to a type that may match no case below. In that case the descriptor carries
            // only its type.
            Enum.TryParse<PlaningTypeEnum>(medikation.BO.PlaningType.ToString(), out planungsformtyp);
            // A fresh descriptor is created on every call before the branch is chosen, so
            // receivers always get a non-null `PlaningDescription`, even when the parsed type
            // matches no case.
            medikationRR.PlaningDescription = new PlaningDescriptor();
            // The type goes onto the descriptor first because the switch below reads it back from
            // the descriptor rather than from the local variable.
            medikationRR.PlaningDescription.PlaningType = planungsformtyp;

            // The deletion remark and the active flag are copied for inactive records too; the
            // factory neither skips nor blanks out deactivated entries.
            medikationRR.LoschBemerkung = medikation.BO.LoschBemerkung;
            medikationRR.IsActive = medikation.BO.IsActive;

            // Exactly one branch runs. For example, a `Bedarf` record carries only the three
            // `Bedarf` values; its interval and table values are not sent even if they are stored.
            switch (medikationRR.PlaningDescription.PlaningType)
            {
                // `Bedarf` uses only the three stored `Bedarf` values; `PlanDescriptor` is not
                // touched in this branch, so it may be null here.
                case PlaningTypeEnum.Bedarf:
                    {
                        // `BedarfMenge` and `BedarfMaxMenge` are copied without checking that the
                        // first is not larger than the second.
                        medikationRR.PlaningDescription.BedarfMenge = medikation.BO.BedarfMenge;
                        medikationRR.PlaningDescription.BedarfMaxMenge = medikation.BO.BedarfMaxMenge;
                        medikationRR.PlaningDescription.BedarfBemerkung = medikation.BO.BedarfBemerkung;
                    }
                    break;
                // Interval fields change names on the way. `IntervallEinheitID` becomes
                // `IntervalEinheitID`, `IntervallSchichtID` becomes `SchichtID` and
                // `IntervallZeitPunkt` becomes `ZeitPunkt` on the descriptor.
                case PlaningTypeEnum.Intervall:
                    {
                        medikationRR.PlaningDescription.Intervall = medikation.BO.Intervall;
                        medikationRR.PlaningDescription.IntervalEinheitID = medikation.BO.IntervallEinheitID;
                        medikationRR.PlaningDescription.SchichtID = medikation.BO.IntervallSchichtID;
                        // `IntervallVon` and `IntervallBis` pass through unchecked, so an end
                        // earlier than the start is not corrected here.
                        medikationRR.PlaningDescription.IntervallVon = medikation.BO.IntervallVon;
                        medikationRR.PlaningDescription.IntervallBis = medikation.BO.IntervallBis;
                        medikationRR.PlaningDescription.IntervallMenge = medikation.BO.IntervallMenge;
                        medikationRR.PlaningDescription.ZeitPunkt = medikation.BO.IntervallZeitPunkt;
                    }
                    break;
                // `Tabelle` combines the per-weekday values from the stored record with the slot
                // list from `PlanDescriptor`; the two sources are read independently.
                case PlaningTypeEnum.Tabelle:
                    {
                        // The seven weekday values are copied Monday through Sunday, one field
                        // each, and none of them filters the slot list below.
                        medikationRR.PlaningDescription.TabelleMo = medikation.BO.TabelleMo;
                        medikationRR.PlaningDescription.TabelleDi = medikation.BO.TabelleDi;
                        medikationRR.PlaningDescription.TabelleMi = medikation.BO.TabelleMi;
                        medikationRR.PlaningDescription.TabelleDo = medikation.BO.TabelleDo;
                        medikationRR.PlaningDescription.TabelleFr = medikation.BO.TabelleFr;
                        medikationRR.PlaningDescription.TabelleSa = medikation.BO.TabelleSa;
                        medikationRR.PlaningDescription.TabelleSo = medikation.BO.TabelleSo;

                        // The list is always created, so receivers get an empty list rather than
                        // null when the source has no time table.
                        medikationRR.PlaningDescription.ZeitTabelle = new System.Collections.Generic.List<PlaningDescriptor.PlaningTimeTableItem>();
                        // Only the slot list is null-checked. `PlanDescriptor` itself must be set
                        // when the type is `Tabelle`, because reading a member through a null
                        // reference throws `NullReferenceException`.
                        if (medikation.PlanDescriptor.ZeitTabelle != null)
                        {
                            // Slots with a quantity of zero are dropped. For example, slots with
                            // `Menge` 1, 0 and 2 produce two items. A negative quantity is not
                            // zero and is kept.
                            foreach (var item in medikation.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != 0))
                            {
                                // Each kept slot becomes a new transfer item, so the result holds
                                // no reference to the source slot objects.
                                var newItem = new PlaningDescriptor.PlaningTimeTableItem();
                                newItem.GlobalID = item.GlobalID;
                                newItem.ID = item.ID;
                                newItem.SchichtID = item.SchichtID;
                                newItem.Von = item.Von;
                                newItem.Bis = item.Bis;
                                newItem.Menge = item.Menge;
                                // The source member `Zeitpunkt` feeds the item's `ZeitPunkt`; the
                                // two names differ only in casing.
                                newItem.ZeitPunkt = item.Zeitpunkt;
                                // Items are appended in the order the filter yields them, which is
                                // the source order with the dropped slots removed.
                                medikationRR.PlaningDescription.ZeitTabelle.Add(newItem);
                            }
                        }
                    }
                    break;
                // `Custom` takes its slots from `PlanDescriptor.CustomTabelle`, and the weekday
                // values are not copied in this branch.
                case PlaningTypeEnum.Custom:
                    {
                        // Same rule as the time table: the list is always present, and
                        // zero-quantity slots are skipped.
                        medikationRR.PlaningDescription.CustomTabelle = new System.Collections.Generic.List<PlaningDescriptor.PlaningCustomTableItem>();
                        // As in the `Tabelle` branch, only the list is checked, so a null
                        // `PlanDescriptor` throws here.
                        if (medikation.PlanDescriptor.CustomTabelle != null)
                        {
                            foreach (var item in medikation.PlanDescriptor.CustomTabelle.Where(x => x.Menge != 0))
                            {
                                // Unlike time-table items, custom items get no time point; only
                                // identity, shift, times and quantity are carried over.
                                var newItem = new PlaningDescriptor.PlaningCustomTableItem();
                                newItem.GlobalID = item.GlobalID;
                                newItem.ID = item.ID;
                                newItem.SchichtID = item.SchichtID;
                                newItem.Von = item.Von;
                                newItem.Bis = item.Bis;
                                newItem.Menge = item.Menge;
                                medikationRR.PlaningDescription.CustomTabelle.Add(newItem);
                            }
                        }
                    }
                    break;
            }

            // The linked care report is optional. When absent, the nested report stays null
            // instead of being mapped.
            if (medikation.Pflegebericht != null)
            {
                // Reusing the shared report mapper keeps a nested report field-for-field equal to
                // the same report mapped on its own.
                medikationRR.Pflegebericht = GetPflegeberichtRR(medikation.Pflegebericht);
            }

            // Audit fields are set last. Their position does not change the result, because no
            // earlier step reads them.
            medikationRR.CreatedOn = medikation.BO.CreatedOn;
            medikationRR.ModifiedOn = medikation.BO.ModifiedOn;
            medikationRR.CreatedBy = medikation.BO.CreatedBy;
            medikationRR.ModifiedBy = medikation.BO.ModifiedBy;
            return medikationRR;
        }



        #endregion Medikation

        #region Injektion

        /// <summary>
        /// Mirrors the medication mapping for injections. It carries `ApplikationArtID` but has no
        /// early-stop fields and no nested care report.
        /// </summary>
        public static InjektionRR GetInjektionRR(InjektionBO injektion)
        {
            // `injektion` and its `BO` must be non-null. `PlanDescriptor` is read only for
            // `Tabelle` and `Custom` schedules, so other types may leave it null.
            var injektionRR = new InjektionRR();
            injektionRR.ID = injektion.BO.ID;
            injektionRR.GlobalID = injektion.BO.GlobalID;
            injektionRR.BewohnerID = injektion.BO.BewohnerID;
            injektionRR.ReiterTypID = injektion.BO.ReiterTypID;
            injektionRR.InjektionDatum = injektion.BO.InjektionDatum;
            // `MedikamentID` must not be null here; `.Value` throws otherwise.
            injektionRR.MedikamentID = injektion.BO.MedikamentID.Value;
            injektionRR.MedikamentBemerkung = injektion.BO.MedikamentBemerkung;
            injektionRR.AufDauer = injektion.BO.AufDauer;
            injektionRR.Dauer = injektion.BO.Dauer;
            injektionRR.DauerBemerkung = injektion.BO.DauerBemerkung;
            injektionRR.Von = injektion.BO.Von;
            injektionRR.Bis = injektion.BO.Bis;
            injektionRR.FachPersonID = injektion.BO.FachPersonID;
            injektionRR.FachPersonBemerkung = injektion.BO.FachPersonBemerkung;
            injektionRR.ApplikationID = injektion.BO.ApplikationID;
            // `ApplikationArtID` is copied next to `ApplikationID`, independently and with no
            // check that the two fit together.
            injektionRR.ApplikationArtID = injektion.BO.ApplikationArtID;
            injektionRR.AbgesetztBemerkung = injektion.BO.AbgesetztBemerkung;
            injektionRR.AbgesetztDatum = injektion.BO.AbgesetztDatum;
            injektionRR.AbgesetztID = injektion.BO.AbgesetztID;
            // Only the `Visiert` date and ID are carried; this mapping has no matching remark
            // field.
            injektionRR.VisiertDatum = injektion.BO.VisiertDatum;
            injektionRR.VisiertID = injektion.BO.VisiertID;

            // Same parsing rule as for medication: a failed parse yields the enum's default, not
            // `Tabelle`.
            var planungsformtyp = PlaningTypeEnum.Tabelle;
            Enum.TryParse<PlaningTypeEnum>(injektion.BO.PlaningType.ToString(), out planungsformtyp);
            // A new descriptor is created on each call, so even an unmatched type yields a
            // non-null `PlaningDescription` that holds only its type.
            injektionRR.PlaningDescription = new PlaningDescriptor();
            injektionRR.PlaningDescription.PlaningType = planungsformtyp;

            injektionRR.LoschBemerkung = injektion.BO.LoschBemerkung;
            injektionRR.IsActive = injektion.BO.IsActive;

            // One branch fills the schedule section for the parsed type, and every other section
            // of the descriptor keeps its default.
            switch (injektionRR.PlaningDescription.PlaningType)
            {
                // `Bedarf` schedules carry quantity, maximum quantity and remark only;
                // `PlanDescriptor` is not read here.
                case PlaningTypeEnum.Bedarf:
                    {
                        injektionRR.PlaningDescription.BedarfMenge = injektion.BO.BedarfMenge;
                        injektionRR.PlaningDescription.BedarfMaxMenge = injektion.BO.BedarfMaxMenge;
                        injektionRR.PlaningDescription.BedarfBemerkung = injektion.BO.BedarfBemerkung;
                    }
                    break;
                // As in the medication mapping, the stored `Intervall...` names are written to
                // `IntervalEinheitID`, `SchichtID` and `ZeitPunkt` on the descriptor.
                case PlaningTypeEnum.Intervall:
                    {
                        injektionRR.PlaningDescription.Intervall = injektion.BO.Intervall;
                        injektionRR.PlaningDescription.IntervalEinheitID = injektion.BO.IntervallEinheitID;
                        injektionRR.PlaningDescription.SchichtID = injektion.BO.IntervallSchichtID;
                        injektionRR.PlaningDescription.IntervallVon = injektion.BO.IntervallVon;
                        injektionRR.PlaningDescription.IntervallBis = injektion.BO.IntervallBis;
                        injektionRR.PlaningDescription.IntervallMenge = injektion.BO.IntervallMenge;
                        injektionRR.PlaningDescription.ZeitPunkt = injektion.BO.IntervallZeitPunkt;
                    }
                    break;
                // Weekday values come from the stored record and slots from `PlanDescriptor`,
                // which must then be non-null.
                case PlaningTypeEnum.Tabelle:
                    {
                        injektionRR.PlaningDescription.TabelleMo = injektion.BO.TabelleMo;
                        injektionRR.PlaningDescription.TabelleDi = injektion.BO.TabelleDi;
                        injektionRR.PlaningDescription.TabelleMi = injektion.BO.TabelleMi;
                        injektionRR.PlaningDescription.TabelleDo = injektion.BO.TabelleDo;
                        injektionRR.PlaningDescription.TabelleFr = injektion.BO.TabelleFr;
                        injektionRR.PlaningDescription.TabelleSa = injektion.BO.TabelleSa;
                        injektionRR.PlaningDescription.TabelleSo = injektion.BO.TabelleSo;

                        // The list is always present. Zero-quantity slots are left out.
                        injektionRR.PlaningDescription.ZeitTabelle = new System.Collections.Generic.List<PlaningDescriptor.PlaningTimeTableItem>();
                        if (injektion.PlanDescriptor.ZeitTabelle != null)
                        {
                            // Example: stored slots with `Menge` 2, 0, 0 and 1 produce a list of
                            // two items, with quantities 2 and 1 in that order.
                            foreach (var item in injektion.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != 0))
                            {
                                var newItem = new PlaningDescriptor.PlaningTimeTableItem();
                                newItem.GlobalID = item.GlobalID;
                                newItem.ID = item.ID;
                                newItem.SchichtID = item.SchichtID;
                                newItem.Von = item.Von;
                                newItem.Bis = item.Bis;
                                newItem.Menge = item.Menge;
                                newItem.ZeitPunkt = item.Zeitpunkt;
                                injektionRR.PlaningDescription.ZeitTabelle.Add(newItem);
                            }
                        }
                    }
                    break;
                case PlaningTypeEnum.Custom:
                    {
                        // The list is always present. Zero-quantity slots are left out.
                        injektionRR.PlaningDescription.CustomTabelle = new System.Collections.Generic.List<PlaningDescriptor.PlaningCustomTableItem>();
                        // Custom slots are read from `PlanDescriptor.CustomTabelle`; since only
                        // the list is checked, a null `PlanDescriptor` throws here.
                        if (injektion.PlanDescriptor.CustomTabelle != null)
                        {
                            foreach (var item in injektion.PlanDescriptor.CustomTabelle.Where(x => x.Menge != 0))
                            {
                                var newItem = new PlaningDescriptor.PlaningCustomTableItem();
                                newItem.GlobalID = item.GlobalID;
                                newItem.ID = item.ID;
                                newItem.SchichtID = item.SchichtID;
                                newItem.Von = item.Von;
                                newItem.Bis = item.Bis;
                                newItem.Menge = item.Menge;
                                injektionRR.PlaningDescription.CustomTabelle.Add(newItem);
                            }
                        }
                    }
                    break;
            }

            // Audit fields are copied as stored, not set to the current time or user.
            injektionRR.CreatedOn = injektion.BO.CreatedOn;
            injektionRR.ModifiedOn = injektion.BO.ModifiedOn;
            injektionRR.CreatedBy = injektion.BO.CreatedBy;
            injektionRR.ModifiedBy = injektion.BO.ModifiedBy;
            return injektionRR;
        }

        #endregion Injektion

        #region Verordnung

        /// <summary>
        /// Maps a prescription together with its planning schedule. It follows the same per-type
        /// rules as the medication mapping.
        /// </summary>
        public static VerordnungRR GetVerordnungRR(VerordnungBO verord)
        {
            // `verord` and its `BO` must be non-null; the schedule and care report parts follow
            // the same null rules as in the medication mapping.
            var verordRR = new VerordnungRR();
            verordRR.ID = verord.BO.ID;
            verordRR.GlobalID = verord.BO.GlobalID;
            verordRR.BewohnerID = verord.BO.BewohnerID;
            verordRR.ReiterTypID = verord.BO.ReiterTypID;
            // The prescription carries its own date plus a separate `Von`/`Bis` range, and the
            // three are copied without comparison.
            verordRR.VerordnungDatum = verord.BO.VerordnungDatum;
            // The stored `VerordnungID` must have a value; `.Value` throws on null.
            verordRR.VerordnungID = verord.BO.VerordnungID.Value;
            // Unlike medication and injection, no application field is set here; the prescription
            // is identified by `VerordnungID` and its remark.
            verordRR.VerordnungBemerkung = verord.BO.VerordnungBemerkung;
            verordRR.AufDauer = verord.BO.AufDauer;
            verordRR.Dauer = verord.BO.Dauer;
            verordRR.DauerBemerkung = verord.BO.DauerBemerkung;
            verordRR.Von = verord.BO.Von;
            verordRR.Bis = verord.BO.Bis;
            verordRR.FachPersonID = verord.BO.FachPersonID;
            verordRR.FachPersonBemerkung = verord.BO.FachPersonBemerkung;
            verordRR.AbgesetztBemerkung = verord.BO.AbgesetztBemerkung;
            verordRR.AbgesetztDatum = verord.BO.AbgesetztDatum;
            verordRR.AbgesetztID = verord.BO.AbgesetztID;
            verordRR.VorzeitigBemerkung = verord.BO.VorzeitigBemerkung;
            verordRR.VorzeitigDatum = verord.BO.VorzeitigDatum;
            verordRR.VorzeitigID = verord.BO.VorzeitigID;
            verordRR.VisiertDatum = verord.BO.VisiertDatum;
            verordRR.VisiertID = verord.BO.VisiertID;

            // A failed parse gives the enum's default, not `Tabelle`.
            var planungsformtyp = PlaningTypeEnum.Tabelle;
            // Example: if the stored type's string form is `Intervall`, parsing gives
            // `PlaningTypeEnum.Intervall` and the interval branch below runs.
            Enum.TryParse<PlaningTypeEnum>(verord.BO.PlaningType.ToString(), out planungsformtyp);
            verordRR.PlaningDescription = new PlaningDescriptor();
            verordRR.PlaningDescription.PlaningType = planungsformtyp;

            verordRR.LoschBemerkung = verord.BO.LoschBemerkung;
            verordRR.IsActive = verord.BO.IsActive;

            // The branch is chosen from the value stored on the descriptor, so any change to the
            // parsing step above also changes which fields are copied.
            switch (verordRR.PlaningDescription.PlaningType)
            {
                case PlaningTypeEnum.Bedarf:
                    {
                        verordRR.PlaningDescription.BedarfMenge = verord.BO.BedarfMenge;
                        verordRR.PlaningDescription.BedarfMaxMenge = verord.BO.BedarfMaxMenge;
                        verordRR.PlaningDescription.BedarfBemerkung = verord.BO.BedarfBemerkung;
                    }
                    break;
                case PlaningTypeEnum.Intervall:
                    {
                        verordRR.PlaningDescription.Intervall = verord.BO.Intervall;
                        verordRR.PlaningDescription.IntervalEinheitID = verord.BO.IntervallEinheitID;
                        verordRR.PlaningDescription.SchichtID = verord.BO.IntervallSchichtID;
                        verordRR.PlaningDescription.IntervallVon = verord.BO.IntervallVon;
                        verordRR.PlaningDescription.IntervallBis = verord.BO.IntervallBis;
                        verordRR.PlaningDescription.IntervallMenge = verord.BO.IntervallMenge;
                        verordRR.PlaningDescription.ZeitPunkt = verord.BO.IntervallZeitPunkt;
                    }
                    break;
                case PlaningTypeEnum.Tabelle:
                    {
                        verordRR.PlaningDescription.TabelleMo = verord.BO.TabelleMo;
                        verordRR.PlaningDescription.TabelleDi = verord.BO.TabelleDi;
                        verordRR.PlaningDescription.TabelleMi = verord.BO.TabelleMi;
                        verordRR.PlaningDescription.TabelleDo = verord.BO.TabelleDo;
                        verordRR.PlaningDescription.TabelleFr = verord.BO.TabelleFr;
                        verordRR.PlaningDescription.TabelleSa = verord.BO.TabelleSa;
                        verordRR.PlaningDescription.TabelleSo = verord.BO.TabelleSo;

                        // The list is always present. Zero-quantity slots are left out.
                        verordRR.PlaningDescription.ZeitTabelle = new System.Collections.Generic.List<PlaningDescriptor.PlaningTimeTableItem>();
                        // The slot list is guarded against null but `PlanDescriptor` is not, so it
                        // must be present when the prescription uses a time table.
                        if (verord.PlanDescriptor.ZeitTabelle != null)
                        {
                            // Filtering runs before copying, so fewer slots can be sent than are
                            // stored; for example, three stored slots, one of them with quantity
                            // zero, give two items.
                            foreach (var item in verord.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != 0))
                            {
                                var newItem = new PlaningDescriptor.PlaningTimeTableItem();
                                newItem.GlobalID = item.GlobalID;
                                newItem.ID = item.ID;
                                newItem.SchichtID = item.SchichtID;
                                newItem.Von = item.Von;
                                newItem.Bis = item.Bis;
                                newItem.Menge = item.Menge;
                                newItem.ZeitPunkt = item.Zeitpunkt;
                                verordRR.PlaningDescription.ZeitTabelle.Add(newItem);
                            }
                        }
                    }
                    break;
                case PlaningTypeEnum.Custom:
                    {
                        // The list is always present. Zero-quantity slots are left out.
                        verordRR.PlaningDescription.CustomTabelle = new System.Collections.Generic.List<PlaningDescriptor.PlaningCustomTableItem>();
                        // Custom slots follow the same guard: the list may be null, the descriptor
                        // may not.
                        if (verord.PlanDescriptor.CustomTabelle != null)
                        {
                            foreach (var item in verord.PlanDescriptor.CustomTabelle.Where(x => x.Menge != 0))
                            {
                                var newItem = new PlaningDescriptor.PlaningCustomTableItem();
                                newItem.GlobalID = item.GlobalID;
                                newItem.ID = item.ID;
                                newItem.SchichtID = item.SchichtID;
                                newItem.Von = item.Von;
                                newItem.Bis = item.Bis;
                                newItem.Menge = item.Menge;
                                verordRR.PlaningDescription.CustomTabelle.Add(newItem);
                            }
                        }
                    }
                    break;
            }

            // The linked report is optional; when it is missing, `Pflegebericht` stays null rather
            // than becoming an empty report.
            if (verord.Pflegebericht != null)
            {
                verordRR.Pflegebericht = GetPflegeberichtRR(verord.Pflegebericht);
            }

            verordRR.CreatedOn = verord.BO.CreatedOn;
            verordRR.ModifiedOn = verord.BO.ModifiedOn;
            verordRR.CreatedBy = verord.BO.CreatedBy;
            verordRR.ModifiedBy = verord.BO.ModifiedBy;
            return verordRR;
        }

        #endregion Verordnung

        #region Fragen

        /// <summary>
        /// Maps a question/contact record. A linked care report is embedded only when one is
        /// present.
        /// </summary>
        public static FragenRR GetFragenRR(FragenBO frg)
        {
            // `frg` and its `BO` must be non-null; only `Pflegebericht` may be missing.
            var rr = new FragenRR();
            rr.ID = frg.BO.ID;
            rr.GlobalID = frg.BO.GlobalID;
            rr.BewohnerID = frg.BO.BewohnerID;
            rr.ReiterTypID = frg.BO.ReiterTypID;
            // Three person references travel side by side as plain IDs, and none of them is
            // resolved to a person record here.
            rr.FachpersonID = frg.BO.FachpersonID;
            rr.BezugpersonID = frg.BO.BezugpersonID;
            rr.MitarbeiterID = frg.BO.MitarbeiterID;
            rr.KontaktID = frg.BO.KontaktID;
            // Contact, question and completion each keep their own date and person fields. Nothing
            // here checks their order, for example that `ErledigtDatum` follows `FragenDatum`.
            rr.KontaktDatum = frg.BO.KontaktDatum;
            rr.KontaktBemerkung = frg.BO.KontaktBemerkung;
            // `Thema`, `Masshnahmen`, `Fragen` and `Antwort` are free text copied as stored, with
            // no trimming or length limit applied here.
            rr.Thema = frg.BO.Thema;
            rr.Masshnahmen = frg.BO.Masshnahmen;
            rr.Fragen = frg.BO.Fragen;
            rr.FragenMitarbeiterID = frg.BO.FragenMitarbeiterID;
            rr.FragenDatum = frg.BO.FragenDatum;
            rr.ErledigtDatum = frg.BO.ErledigtDatum;
            rr.ErledigtMitarbeiterID = frg.BO.ErledigtMitarbeiterID;
            rr.Antwort = frg.BO.Antwort;
            rr.LoschBemerkung = frg.BO.LoschBemerkung;
            rr.IsActive = frg.BO.IsActive;

            // The nested report is built with the shared care report mapper, and only when the
            // wrapper holds one.
            if (frg.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(frg.Pflegebericht);
            }

            rr.CreatedOn = frg.BO.CreatedOn;
            rr.ModifiedOn = frg.BO.ModifiedOn;
            rr.CreatedBy = frg.BO.CreatedBy;
            rr.ModifiedBy = frg.BO.ModifiedBy;
            return rr;
        }

        #endregion Fragen

        #region Schmerzprotokol

        /// <summary>
        /// Maps a pain record, including wound number and position. A linked care report is nested
        /// only when one is present.
        /// </summary>
        public static SchmerzprotRR GetSchmerzprotRR(SchmerzprotBO schmerzprot)
        {
            // `schmerzprot` and its `BO` must be non-null; only the linked care report may be
            // missing.
            var newRR = new SchmerzprotRR();
            newRR.ID = schmerzprot.BO.ID;
            newRR.GlobalID = schmerzprot.BO.GlobalID;
            newRR.BewohnerID = schmerzprot.BO.BewohnerID;
            newRR.ReiterTypID = schmerzprot.BO.ReiterTypID;
            // `SchmerzprotDatum`, `GultigBis` and `SchmerzenSeit` are copied independently, with
            // no check on their order.
            newRR.SchmerzprotDatum = schmerzprot.BO.SchmerzprotDatum;
            newRR.GultigBis = schmerzprot.BO.GultigBis;
            newRR.SchmerzenSeit = schmerzprot.BO.SchmerzenSeit;
            newRR.HauptschmerzenID = schmerzprot.BO.HauptschmerzenID;
            newRR.HauptschmerzenBemerkung = schmerzprot.BO.HauptschmerzenBemerkung;
            // `VAS` and `ECPA` pass through unchanged. No range is enforced here, so any stored
            // value reaches the receiver.
            newRR.VAS = schmerzprot.BO.VAS;
            newRR.ECPA = schmerzprot.BO.ECPA;
            newRR.SchmerzDauerBemerkung = schmerzprot.BO.SchmerzDauerBemerkung;
            newRR.SchmerzauslID = schmerzprot.BO.SchmerzauslID;
            newRR.SchmerzauslBemerkung = schmerzprot.BO.SchmerzauslBemerkung;
            newRR.SchmerzlindID = schmerzprot.BO.SchmerzlindID;
            newRR.SchmerzlindBemerkung = schmerzprot.BO.SchmerzlindBemerkung;
            // The nine `Is...` flags are copied one by one; `BegleitErschKommentar` after them is
            // separate free text and is not tied to any flag.
            newRR.IsNausea = schmerzprot.BO.IsNausea;
            newRR.IsEmesis = schmerzprot.BO.IsEmesis;
            newRR.IsKonstipation = schmerzprot.BO.IsKonstipation;
            newRR.IsBenommenheit = schmerzprot.BO.IsBenommenheit;
            newRR.IsHalluzinationen = schmerzprot.BO.IsHalluzinationen;
            newRR.IsAngst = schmerzprot.BO.IsAngst;
            newRR.IsDepression = schmerzprot.BO.IsDepression;
            newRR.IsSchlafrig = schmerzprot.BO.IsSchlafrig;
            newRR.IsAktivitat = schmerzprot.BO.IsAktivitat;
            newRR.BegleitErschKommentar = schmerzprot.BO.BegleitErschKommentar;
            newRR.SchmerzdurchBruche = schmerzprot.BO.SchmerzdurchBruche;
            // `WundNr`, `WundX` and `WundY` carry the same field names as in the wound record
            // mapping below and are copied without bounds checks.
            newRR.WundNr = schmerzprot.BO.WundNr;
            newRR.WundX = schmerzprot.BO.WundX;
            newRR.WundY = schmerzprot.BO.WundY;
            newRR.IsActive = schmerzprot.BO.IsActive;
            newRR.LoschBemerkung = schmerzprot.BO.LoschBemerkung;

            if (schmerzprot.Pflegebericht != null)
            {
                newRR.Pflegebericht = GetPflegeberichtRR(schmerzprot.Pflegebericht);
            }

            newRR.CreatedOn = schmerzprot.BO.CreatedOn;
            newRR.ModifiedOn = schmerzprot.BO.ModifiedOn;
            newRR.CreatedBy = schmerzprot.BO.CreatedBy;
            newRR.ModifiedBy = schmerzprot.BO.ModifiedBy;
            return newRR;
        }

        #endregion Schmerzprotokol

        #region Vitalwerte

        /// <summary>
        /// Maps vital signs. Each measured value travels with its own companion ID field, and the
        /// two are copied as a pair.
        /// </summary>
        public static VitalwerteRR GetVitalwerteRR(VitalwerteBO vw)
        {
            // `vw` and its `BO` must be non-null. Measured values are copied as stored, with no
            // unit conversion and no range check.
            var rr = new VitalwerteRR();
            rr.ID = vw.BO.ID;
            rr.GlobalID = vw.BO.GlobalID;
            rr.BewohnerID = vw.BO.BewohnerID;
            rr.ReiterTypID = vw.BO.ReiterTypID;
            rr.VitalwerteDatum = vw.BO.VitalwerteDatum;
            rr.MessungDatum = vw.BO.MessungDatum;
            // Example: `Puls` and `PulsID` are written next to each other, so a receiver reading a
            // pulse value finds its companion ID in the same object.
            rr.Puls = vw.BO.Puls;
            rr.PulsID = vw.BO.PulsID;
            rr.Temperatur = vw.BO.Temperatur;
            rr.TemperaturID = vw.BO.TemperaturID;
            // `BlutdruckSys` and `BlutdruckDia` share the single `BlutdruckID`; every other
            // measurement has exactly one value per ID field.
            rr.BlutdruckSys = vw.BO.BlutdruckSys;
            rr.BlutdruckDia = vw.BO.BlutdruckDia;
            rr.BlutdruckID = vw.BO.BlutdruckID;
            rr.Blutzucker = vw.BO.Blutzucker;
            rr.BlutzuckerID = vw.BO.BlutzuckerID;
            rr.Gewicht = vw.BO.Gewicht;
            rr.GewichtID = vw.BO.GewichtID;
            rr.Grosse = vw.BO.Grosse;
            rr.GrosseID = vw.BO.GrosseID;
            rr.AtemFreq = vw.BO.AtemFreq;
            rr.AtemFreqID = vw.BO.AtemFreqID;
            rr.O2 = vw.BO.O2;
            rr.O2ID = vw.BO.O2ID;
            rr.Kniehohe = vw.BO.Kniehohe;
            rr.KniehoheID = vw.BO.KniehoheID;
            rr.Quickwert = vw.BO.Quickwert;
            rr.QuickwertID = vw.BO.QuickwertID;
            // `Customwert` and `CustomwertID` are passed on like the fixed measurements; this
            // mapper gives them no special handling.
            rr.Customwert = vw.BO.Customwert;
            rr.CustomwertID = vw.BO.CustomwertID;
            rr.IsActive = vw.BO.IsActive;
            rr.LoschBemerkung = vw.BO.LoschBemerkung;


            // The care report is nested only when the wrapper holds one; otherwise `Pflegebericht`
            // stays null.
            if (vw.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(vw.Pflegebericht);
            }

            rr.CreatedOn = vw.BO.CreatedOn;
            rr.ModifiedOn = vw.BO.ModifiedOn;
            rr.CreatedBy = vw.BO.CreatedBy;
            rr.ModifiedBy = vw.BO.ModifiedBy;
            return rr;
        }

        #endregion Vitalwerte

        #region Wunddoku

        /// <summary>
        /// Maps a wound record. A linked care report is nested only when one is present.
        /// </summary>
        public static WunddokuRR GetWunddokuRR(WunddokuBO wd)
        {
            // `wd` and its `BO` must be non-null. The wound record has no schedule part; its only
            // linked part is the optional nested report.
            var rr = new WunddokuRR();
            rr.ID = wd.BO.ID;
            rr.GlobalID = wd.BO.GlobalID;
            rr.BewohnerID = wd.BO.BewohnerID;
            rr.ReiterTypID = wd.BO.ReiterTypID;
            // The wound number and the two position values are copied as stored, with no bounds
            // check on `WundX` or `WundY`.
            rr.WundNr = wd.BO.WundNr;
            rr.WundX = wd.BO.WundX;
            rr.WundY = wd.BO.WundY;
            // `WunddokuDatum`, `GultigVonDatum`, `GultigBisDatum` and `VerheiltDatum` are copied
            // independently, and nothing here puts them in order.
            rr.WunddokuDatum = wd.BO.WunddokuDatum;
            rr.GultigVonDatum = wd.BO.GultigVonDatum;
            rr.GultigBisDatum = wd.BO.GultigBisDatum;
            rr.VerheiltDatum = wd.BO.VerheiltDatum;
            rr.WundtypID = wd.BO.WundtypID;
            rr.HerkunfttypID = wd.BO.HerkunfttypID;
            rr.LokalisationBemerkung = wd.BO.LokalisationBemerkung;
            rr.KlassifikationID = wd.BO.KlassifikationID;
            // `Flache` and `Tiefe` each travel with a unit ID and a remark. The numbers are not
            // converted, so a receiver needs the unit ID to read them.
            rr.Flache = wd.BO.Flache;
            rr.FlacheEinheitID = wd.BO.FlacheEinheitID;
            rr.FlacheBemerkung = wd.BO.FlacheBemerkung;
            rr.Tiefe = wd.BO.Tiefe;
            rr.TiefeEinheitID = wd.BO.TiefeEinheitID;
            rr.TiefeBemerkung = wd.BO.TiefeBemerkung;
            rr.Tachenbildung = wd.BO.Tachenbildung;
            rr.Unterminierung = wd.BO.Unterminierung;
            // The ID fields from here on are lookup references copied as plain numbers; none is
            // resolved to a lookup entry here.
            rr.NekroseID = wd.BO.NekroseID;
            rr.InfektionzeichenID = wd.BO.InfektionzeichenID;
            rr.ExsudationID = wd.BO.ExsudationID;
            rr.GranulationID = wd.BO.GranulationID;
            rr.EpithelbildungID = wd.BO.EpithelbildungID;
            rr.WundgeruchID = wd.BO.WundgeruchID;
            rr.WundgeruchBemerkung = wd.BO.WundgeruchBemerkung;
            rr.WundumgebungID = wd.BO.WundumgebungID;
            // Care steps arrive as ID and remark pairs, each half copied on its own, so an ID
            // without a remark, or the reverse, is sent as stored.
            rr.WundpflegeBemerkung = wd.BO.WundpflegeBemerkung;
            rr.WundreinigungID = wd.BO.WundreinigungID;
            rr.WundreinigungBemerkung = wd.BO.WundreinigungBemerkung;
            rr.LokaleDesinfektionID = wd.BO.LokaleDesinfektionID;
            rr.LokaleDesinfektionBemerkung = wd.BO.LokaleDesinfektionBemerkung;
            rr.WundfullerID = wd.BO.WundfullerID;
            rr.WundfullerBemerkung = wd.BO.WundfullerBemerkung;
            rr.WundabdeckerID = wd.BO.WundabdeckerID;
            rr.WundabdeckerBemerkung = wd.BO.WundabdeckerBemerkung;
            rr.VakuumversiegelungID = wd.BO.VakuumversiegelungID;
            rr.VakuumversiegelungBemerkung = wd.BO.VakuumversiegelungBemerkung;
            rr.WundrandschutzID = wd.BO.WundrandschutzID;
            rr.WundrandschutzBemerkung = wd.BO.WundrandschutzBemerkung;
            rr.EinbindenID = wd.BO.EinbindenID;
            rr.EinbindenBemerkung = wd.BO.EinbindenBemerkung;
            rr.IsActive = wd.BO.IsActive;
            rr.LoschBemerkung = wd.BO.LoschBemerkung;

            if (wd.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(wd.Pflegebericht);
            }

            rr.CreatedOn = wd.BO.CreatedOn;
            rr.ModifiedOn = wd.BO.ModifiedOn;
            rr.CreatedBy = wd.BO.CreatedBy;
            rr.ModifiedBy = wd.BO.ModifiedBy;
            return rr;
        }

        #endregion Wunddoku

        #region Wundphoto

        /// <summary>
        /// Maps wound photo metadata only. The image content is handled through the binary data
        /// mapping.
        /// </summary>
        public static WundPhotoRR GetWundPhotoRR(WundPhotoBO wp)
        {
            // The result is built with an object initializer. Only the listed properties are set,
            // so any other property of the result keeps its default, and no care report is read.
            var newItem = new WundPhotoRR
            {
                ID = wp.BO.ID,
                GlobalID = wp.BO.GlobalID,
                BewohnerID = wp.BO.BewohnerID,
                WundNr = wp.BO.WundNr,
                WundGUID = wp.BO.WundGUID,
                Bezeichnung = wp.BO.Bezeichnung,
                IsActive = wp.BO.IsActive,
                CreatedOn = wp.BO.CreatedOn,
                ModifiedOn = wp.BO.ModifiedOn,
                CreatedBy = wp.BO.CreatedBy,
                ModifiedBy = wp.BO.ModifiedBy,
            };
            return newItem;
        }

        #endregion Wundphoto

        #region Ausscheidung

        /// <summary>
        /// Maps an `Ausscheidung` record field by field and nests its care report when one is
        /// present; `aussch` and its `BO` must be non-null.
        /// </summary>
        public static AusscheidungRR GetAusscheidungRR(AusscheidungBO aussch)
        {
            var rr = new AusscheidungRR();
            rr.ID = aussch.BO.ID;
            rr.GlobalID = aussch.BO.GlobalID;
            rr.BewohnerID = aussch.BO.BewohnerID;
            rr.ReiterTypID = aussch.BO.ReiterTypID;
            rr.AusscheidungDatum = aussch.BO.AusscheidungDatum;
            // The `Ausscheidungart` and `AusscheidungBemerkung` data each arrive as an ID plus
            // free text, and the two halves are copied independently.
            rr.AusscheidungartID = aussch.BO.AusscheidungartID;
            rr.AusscheidungartBemerkung = aussch.BO.AusscheidungartBemerkung;
            rr.AusscheidungBemerkungID = aussch.BO.AusscheidungBemerkungID;
            rr.AusscheidungBemerkung = aussch.BO.AusscheidungBemerkung;
            rr.IsActive = aussch.BO.IsActive;
            rr.LoschBemerkung = aussch.BO.LoschBemerkung;

            if (aussch.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(aussch.Pflegebericht);
            }

            rr.CreatedOn = aussch.BO.CreatedOn;
            rr.ModifiedOn = aussch.BO.ModifiedOn;
            rr.CreatedBy = aussch.BO.CreatedBy;
            rr.ModifiedBy = aussch.BO.ModifiedBy;
            return rr;
        }

        #endregion Ausscheidung

        #region Bewohner_GesundheitInfo

        /// <summary>
        /// The resident record is itself the health-info source, so both `ID` and `BewohnerID` take
        /// the resident's own ID.
        /// </summary>
        public static BewohnerGesundheitInfoRR GetBewohnerGesundheitInfoRR(BewohnerBO bew)
        {
            // The source's `MedikamentenAllergie` is written to `MedikamentAllerie`. No
            // `ReiterTypID` or `LoschBemerkung` is set, and the audit fields are those of the
            // resident record itself.
            var newItem = new BewohnerGesundheitInfoRR
            {
                ID = bew.BO.ID,
                GlobalID = bew.BO.GlobalID,
                BewohnerID = bew.BO.ID,
                MedikamentAllerie = bew.BO.MedikamentenAllergie,
                BlutGruppeID = bew.BO.BlutGruppeID,
                RHesusFaktorID = bew.BO.RHesusFaktorID,
                IsActive = bew.BO.IsActive,
                CreatedOn = bew.BO.CreatedOn,
                ModifiedOn = bew.BO.ModifiedOn,
                CreatedBy = bew.BO.CreatedBy,
                ModifiedBy = bew.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion Bewohner_GesundheitInfo

        #region Gesprache

        /// <summary>
        /// Maps a `Gesprache` record and nests its care report when present. The source's `ThemaID`
        /// and `ThemaBemerkung` are written to `ThemeID` and `ThemeBemerkung`.
        /// </summary>
        public static GespracheRR GetGespracheRR(GespracheBO gespr)
        {
            var rr = new GespracheRR();
            rr.ID = gespr.BO.ID;
            rr.GlobalID = gespr.BO.GlobalID;
            rr.BewohnerID = gespr.BO.BewohnerID;
            rr.ReiterTypID = gespr.BO.ReiterTypID;
            rr.GespracheDatum = gespr.BO.GespracheDatum;
            rr.ThemeID = gespr.BO.ThemaID;
            rr.ThemeBemerkung = gespr.BO.ThemaBemerkung;
            // `Teilnehmende`, `Ist`, `Soll` and `Prozedere` are copied as stored, and `Dauer` is
            // passed on unconverted.
            rr.Teilnehmende = gespr.BO.Teilnehmende;
            rr.Ist = gespr.BO.Ist;
            rr.Soll = gespr.BO.Soll;
            rr.Prozedere = gespr.BO.Prozedere;
            rr.Dauer = gespr.BO.Dauer;
            rr.IsActive = gespr.BO.IsActive;
            rr.LoschBemerkung = gespr.BO.LoschBemerkung;

            if (gespr.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(gespr.Pflegebericht);
            }

            rr.CreatedOn = gespr.BO.CreatedOn;
            rr.ModifiedOn = gespr.BO.ModifiedOn;
            rr.CreatedBy = gespr.BO.CreatedBy;
            rr.ModifiedBy = gespr.BO.ModifiedBy;
            return rr;
        }

        #endregion Gesprache

        #region Bezugsperson

        /// <summary>
        /// Maps a `BezugsPerson` record with its contact, address, function and notification fields
        /// in one initializer; nothing is nested, and `bezpers` with its `BO` must be non-null.
        /// </summary>
        public static BezugsPersonRR GetBezugsPersonRR(BezugsPersonBO bezpers)
        {
            // The five `Funktion` slots and four `Notif_` flags are copied one by one. `AbwVon`
            // and `AbwBis` are not compared, and `PrimaryPerson` is copied as stored, with no
            // check across other related persons.
            var newItem = new BezugsPersonRR
            {
                ID = bezpers.BO.ID,
                GlobalID = bezpers.BO.GlobalID,
                BewohnerID = bezpers.BO.BewohnerID,
                AnredeID = bezpers.BO.AnredeID,
                AngehorigeRolleID = bezpers.BO.AngehorigeRolleID,
                BezugID = bezpers.BO.BezugID,
                Name = bezpers.BO.Name,
                Vorname = bezpers.BO.Vorname,
                TelefonPrivat = bezpers.BO.TelefonPrivat,
                TelefonDienstlich = bezpers.BO.TelefonDienstlich,
                Fax = bezpers.BO.Fax,
                Mobiltelefon = bezpers.BO.Mobiltelefon,
                Email = bezpers.BO.Email,
                PrimaryPerson = bezpers.BO.PrimaryPerson,
                Strasse = bezpers.BO.Strasse,
                PLZ = bezpers.BO.PLZ,
                Ort = bezpers.BO.Ort,
                Bemerkung = bezpers.BO.Bemerkung,
                Funktion1 = bezpers.BO.Funktion1,
                Funktion2 = bezpers.BO.Funktion2,
                Funktion3 = bezpers.BO.Funktion3,
                Funktion4 = bezpers.BO.Funktion4,
                Funktion5 = bezpers.BO.Funktion5,
                Notif_Verschlechterung_Tag = bezpers.BO.Notif_Verschlechterung_Tag,
                Notif_Verschlechterung_Nacht = bezpers.BO.Notif_Verschlechterung_Nacht,
                Notif_Sterben_Tag = bezpers.BO.Notif_Sterben_Tag,
                Notif_Sterben_Nacht = bezpers.BO.Notif_Sterben_Nacht,
                AbwVon = bezpers.BO.AbwVon,
                AbwBis = bezpers.BO.AbwBis,
                AbwBemerkung = bezpers.BO.AbwBemerkung,
                IsActive = bezpers.BO.IsActive,
                LoschBemerkung = bezpers.BO.LoschBemerkung,
                CreatedOn = bezpers.BO.CreatedOn,
                ModifiedOn = bezpers.BO.ModifiedOn,
                CreatedBy = bezpers.BO.CreatedBy,
                ModifiedBy = bezpers.BO.ModifiedBy,
            };
            return newItem;
        }

        #endregion Bezugsperson

        #region FreiheitEinschrankung

        /// <summary>
        /// Maps a restriction-of-freedom measure together with all of its review entries.
        /// </summary>
        public static FreiheitMassnahmeRR GetFreiheitMassnahmeRR(FreiheitMassnahmeBO freiheitmassnahme)
        {
            // `freiheitmassnahme` and its `BO` must be non-null, and so must `DetailEntries`; only
            // the care report is optional.
            var rr = new FreiheitMassnahmeRR();
            rr.ID = freiheitmassnahme.BO.ID;
            rr.GlobalID = freiheitmassnahme.BO.GlobalID;
            rr.BewohnerID = freiheitmassnahme.BO.BewohnerID;
            rr.ReiterTypID = freiheitmassnahme.BO.ReiterTypID;
            // `Nr`, the `Von`/`Bis` range and `UberprufungDatum` are copied as stored. This review
            // date is separate from the dates in the review entries below and is not derived from
            // them.
            rr.Nr = freiheitmassnahme.BO.Nr;
            rr.Von = freiheitmassnahme.BO.Von;
            rr.Bis = freiheitmassnahme.BO.Bis;
            rr.UberprufungDatum = freiheitmassnahme.BO.UberprufungDatum;
            // Each `Einschr...` aspect arrives as an ID and remark pair, with both halves copied
            // independently.
            rr.EinschrGrundID = freiheitmassnahme.BO.EinschrGrundID;
            rr.EinschrGrundBemerkung = freiheitmassnahme.BO.EinschrGrundBemerkung;
            rr.EinschrArtID = freiheitmassnahme.BO.EinschrArtID;
            rr.EinschrArtBemerkung = freiheitmassnahme.BO.EinschrArtBemerkung;
            rr.EinschrEinwillID = freiheitmassnahme.BO.EinschrEinwillID;
            rr.EinschrEinwillBemerkung = freiheitmassnahme.BO.EinschrEinwillBemerkung;
            rr.EinschrEinwillOrtID = freiheitmassnahme.BO.EinschrEinwillOrtID;
            rr.EinschrEinwillOrtBemerkung = freiheitmassnahme.BO.EinschrEinwillOrtBemerkung;
            // `VerhaltenIDs`, `UrsacheIDs`, `AlternativeIDs` and `BeglMassnahmeIDs` are assigned
            // directly from the source in whatever form it stores them, with no parsing here.
            rr.VerhaltenIDs = freiheitmassnahme.BO.VerhaltenIDs;
            rr.VerhaltenBemerkung = freiheitmassnahme.BO.VerhaltenBemerkung;
            rr.UrsacheIDs = freiheitmassnahme.BO.UrsacheIDs;
            rr.UrsacheBemerkung = freiheitmassnahme.BO.UrsacheBemerkung;
            rr.AlternativeIDs = freiheitmassnahme.BO.AlternativeIDs;
            rr.AlternativeBemerkung = freiheitmassnahme.BO.AlternativeBemerkung;
            rr.BeglMassnahmeIDs = freiheitmassnahme.BO.BeglMassnahmeIDs;
            rr.BeglMassnahmeBemerkung = freiheitmassnahme.BO.BeglMassnahmeBemerkung;
            // Six signature slots, each an ID and a name, are copied in order. No slot is required
            // here, so empty slots pass through as stored.
            rr.EinschrUnterschrift1ID = freiheitmassnahme.BO.EinschrUnterschrift1ID;
            rr.EinschrUnterschrift1Name = freiheitmassnahme.BO.EinschrUnterschrift1Name;
            rr.EinschrUnterschrift2ID = freiheitmassnahme.BO.EinschrUnterschrift2ID;
            rr.EinschrUnterschrift2Name = freiheitmassnahme.BO.EinschrUnterschrift2Name;
            rr.EinschrUnterschrift3ID = freiheitmassnahme.BO.EinschrUnterschrift3ID;
            rr.EinschrUnterschrift3Name = freiheitmassnahme.BO.EinschrUnterschrift3Name;
            rr.EinschrUnterschrift4ID = freiheitmassnahme.BO.EinschrUnterschrift4ID;
            rr.EinschrUnterschrift4Name = freiheitmassnahme.BO.EinschrUnterschrift4Name;
            rr.EinschrUnterschrift5ID = freiheitmassnahme.BO.EinschrUnterschrift5ID;
            rr.EinschrUnterschrift5Name = freiheitmassnahme.BO.EinschrUnterschrift5Name;
            rr.EinschrUnterschrift6ID = freiheitmassnahme.BO.EinschrUnterschrift6ID;
            rr.EinschrUnterschrift6Name = freiheitmassnahme.BO.EinschrUnterschrift6Name;
            // The `Vorzeitig` remark, date and ID follow the same pattern as in the medication and
            // prescription mappings.
            rr.VorzeitigBemerkung = freiheitmassnahme.BO.VorzeitigBemerkung;
            rr.VorzeitigDatum = freiheitmassnahme.BO.VorzeitigDatum;
            rr.VorzeitigID = freiheitmassnahme.BO.VorzeitigID;
            rr.IsActive = freiheitmassnahme.BO.IsActive;
            rr.LoschBemerkung = freiheitmassnahme.BO.LoschBemerkung;

            // The list is always created, so a measure with no reviews sends an empty list.
            rr.Details = new System.Collections.Generic.List<FreiheitMassnahmeDetail>();
            // `DetailEntries` must not be null; enumerating null throws. Entries are copied in
            // source order, with no filtering by `IsActive`.
            foreach (var detailEntrie in freiheitmassnahme.DetailEntries)
            {
                // Each review entry becomes a new detail item, filled from that entry's own `BO`
                // record rather than from the parent measure.
                var rrDetailEntrie = new FreiheitMassnahmeDetail();
                rrDetailEntrie.GlobalID = detailEntrie.BO.GlobalID;
                rrDetailEntrie.ID = detailEntrie.BO.ID;
                // The source's `FreiheitMassnahmeGuid` is written to `FreiMassnahmeGuid` on the
                // detail.
                rrDetailEntrie.FreiMassnahmeGuid = detailEntrie.BO.FreiheitMassnahmeGuid;
                rrDetailEntrie.ReiterTypID = detailEntrie.BO.ReiterTypID;
                // `UberprufungDatum` and `NachsteUberprufungDatum` are copied without checking
                // that the next review date lies after the current one.
                rrDetailEntrie.UberprufungDatum = detailEntrie.BO.UberprufungDatum;
                rrDetailEntrie.NachsteUberprufungDatum = detailEntrie.BO.NachsteUberprufungDatum;
                rrDetailEntrie.BeteiligtePersonen = detailEntrie.BO.BeteiligtePersonen;
                rrDetailEntrie.WasGepruft = detailEntrie.BO.WasGepruft;
                rrDetailEntrie.Entscheidung = detailEntrie.BO.Entscheidung;
                rrDetailEntrie.IsActive = detailEntrie.BO.IsActive;
                rrDetailEntrie.LoschBemerkung = detailEntrie.BO.LoschBemerkung;
                // Each entry keeps its own audit fields, independent of the parent measure's audit
                // fields set below.
                rrDetailEntrie.CreatedOn = detailEntrie.BO.CreatedOn;
                rrDetailEntrie.ModifiedOn = detailEntrie.BO.ModifiedOn;
                rrDetailEntrie.CreatedBy = detailEntrie.BO.CreatedBy;
                rrDetailEntrie.ModifiedBy = detailEntrie.BO.ModifiedBy;
                rr.Details.Add(rrDetailEntrie);
            }

            // The nested report is attached after the details; the order has no effect, since
            // neither step reads what the other writes.
            if (freiheitmassnahme.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(freiheitmassnahme.Pflegebericht);
            }

            rr.CreatedOn = freiheitmassnahme.BO.CreatedOn;
            rr.ModifiedOn = freiheitmassnahme.BO.ModifiedOn;
            rr.CreatedBy = freiheitmassnahme.BO.CreatedBy;
            rr.ModifiedBy = freiheitmassnahme.BO.ModifiedBy;
            return rr;
        }

        #endregion FreiheitEinschrankung

        #region Zusatzblatt

        /// <summary>
        /// Maps a `Zusatzblatt` record: identity, the free-text `Bemerkung`, `IsActive`,
        /// `LoschBemerkung`, an optional nested care report and audit fields. `zusblatt` and its
        /// `BO` must be non-null.
        /// </summary>
        public static ZusatzblattRR GetZusatzblattRR(ZusatzblattBO zusblatt)
        {
            var rr = new ZusatzblattRR();
            rr.ID = zusblatt.BO.ID;
            rr.GlobalID = zusblatt.BO.GlobalID;
            rr.BewohnerID = zusblatt.BO.BewohnerID;
            rr.ReiterTypID = zusblatt.BO.ReiterTypID;
            rr.Bemerkung = zusblatt.BO.Bemerkung;
            rr.IsActive = zusblatt.BO.IsActive;
            rr.LoschBemerkung = zusblatt.BO.LoschBemerkung;

            if (zusblatt.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(zusblatt.Pflegebericht);
            }

            rr.CreatedOn = zusblatt.BO.CreatedOn;
            rr.ModifiedOn = zusblatt.BO.ModifiedOn;
            rr.CreatedBy = zusblatt.BO.CreatedBy;
            rr.ModifiedBy = zusblatt.BO.ModifiedBy;
            return rr;
        }

        #endregion Zusatzblatt

        #region ArztBefunde

        /// <summary>
        /// Maps an `ArztBefund` record and nests its care report when present; `arztbef` and its
        /// `BO` must be non-null.
        /// </summary>
        public static ArztBefundRR GetArztBefundRR(ArztBefundBO arztbef)
        {
            var rr = new ArztBefundRR();
            rr.ID = arztbef.BO.ID;
            rr.GlobalID = arztbef.BO.GlobalID;
            rr.BewohnerID = arztbef.BO.BewohnerID;
            rr.ReiterTypID = arztbef.BO.ReiterTypID;
            rr.ArztBefundDatum = arztbef.BO.ArztBefundDatum;
            rr.FachPersonID = arztbef.BO.FachPersonID;
            rr.ArztKontaktID = arztbef.BO.ArztKontaktID;
            rr.ArztKontaktBemerkung = arztbef.BO.ArztKontaktBemerkung;
            // `Eintritt` and `Relevant` are copied as stored, and no result is dropped because of
            // their values.
            rr.Eintritt = arztbef.BO.Eintritt;
            rr.Relevant = arztbef.BO.Relevant;
            rr.BefundID = arztbef.BO.BefundID;
            rr.BefundBemerkung = arztbef.BO.BefundBemerkung;
            // `DiagnoseKategorieID` and `UnterDiagnoseKategorieID` are copied independently, with
            // no check tying the second to the first.
            rr.DiagnoseKategorieID = arztbef.BO.DiagnoseKategorieID;
            rr.DiagnoseKategorieBemerkung = arztbef.BO.DiagnoseKategorieBemerkung;
            rr.UnterDiagnoseKategorieID = arztbef.BO.UnterDiagnoseKategorieID;
            rr.UnterDiagnoseKategorieBemerkung = arztbef.BO.UnterDiagnoseKategorieBemerkung;
            rr.BehandlungID = arztbef.BO.BehandlungID;
            rr.BehandlungBemerkung = arztbef.BO.BehandlungBemerkung;
            rr.Notiz = arztbef.BO.Notiz;
            rr.AbgesetztDatum = arztbef.BO.AbgesetztDatum;
            rr.AbgesetztID = arztbef.BO.AbgesetztID;
            rr.AbgesetztBemerkung = arztbef.BO.AbgesetztBemerkung;
            // `MMS` is passed through unchanged, with no range check.
            rr.MMS = arztbef.BO.MMS;
            rr.IsActive = arztbef.BO.IsActive;
            rr.LoschBemerkung = arztbef.BO.LoschBemerkung;

            if (arztbef.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(arztbef.Pflegebericht);
            }

            rr.CreatedOn = arztbef.BO.CreatedOn;
            rr.ModifiedOn = arztbef.BO.ModifiedOn;
            rr.CreatedBy = arztbef.BO.CreatedBy;
            rr.ModifiedBy = arztbef.BO.ModifiedBy;
            return rr;
        }

        #endregion ArztBefunde

        #region ExtDokument

        /// <summary>
        /// Maps the metadata of an `ExtDokument` in one initializer. No document content is read
        /// here, no care report is attached, and `ReadOnly` is copied but not enforced.
        /// </summary>
        public static ExtDokumentRR GetExtDokumentRR(ExtDokumentBO dok)
        {
            var newItem = new ExtDokumentRR
            {
                ID = dok.BO.ID,
                GlobalID = dok.BO.GlobalID,
                BewohnerID = dok.BO.BewohnerID,
                DokumentDatum = dok.BO.DokumentDatum,
                DokumentName = dok.BO.DokumentName,
                DokumentUrsprung = dok.BO.DokumentUrsprung,
                Bis = dok.BO.Bis,
                ReadOnly = dok.BO.ReadOnly,
                DokumentKategorieID = dok.BO.DokumentKategorieID,
                VerfugungTypID = dok.BO.VerfugungTypID,
                IsActive = dok.BO.IsActive,
                LoschBemerkung = dok.BO.LoschBemerkung,
                CreatedOn = dok.BO.CreatedOn,
                ModifiedOn = dok.BO.ModifiedOn,
                CreatedBy = dok.BO.CreatedBy,
                ModifiedBy = dok.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion ExtDokument

        #region Verfuegung

        /// <summary>
        /// Maps a `Verfugung` record. `ExtDokumentID` is sent as a plain ID, so the referenced
        /// document is neither mapped nor embedded, and no care report is read.
        /// </summary>
        public static VerfugungRR GetVerfugungRR(VerfugungBO verfugung)
        {
            var rr = new VerfugungRR();
            rr.ID = verfugung.BO.ID;
            rr.GlobalID = verfugung.BO.GlobalID;
            rr.BewohnerID = verfugung.BO.BewohnerID;
            rr.Von = verfugung.BO.Von;
            rr.Bis = verfugung.BO.Bis;
            // `Reanimation`, `Intensitat` and `Verfugung` data each arrive as an ID plus remark
            // and are copied as stored; `Von` and `Bis` above are not compared.
            rr.ReanimationID = verfugung.BO.ReanimationID;
            rr.ReanimationBemerkung = verfugung.BO.ReanimationBemerkung;
            rr.IntensitatID = verfugung.BO.IntensitatID;
            rr.IntensitatBemerkung = verfugung.BO.IntensitatBemerkung;
            rr.VerfugungID = verfugung.BO.VerfugungID;
            rr.VerfugungBemerkung = verfugung.BO.VerfugungBemerkung;
            rr.ExtDokumentID = verfugung.BO.ExtDokumentID;
            rr.IsActive = verfugung.BO.IsActive;
            rr.LoschBemerkung = verfugung.BO.LoschBemerkung;
            rr.CreatedOn = verfugung.BO.CreatedOn;
            rr.ModifiedOn = verfugung.BO.ModifiedOn;
            rr.CreatedBy = verfugung.BO.CreatedBy;
            rr.ModifiedBy = verfugung.BO.ModifiedBy;
            return rr;
        }

        #endregion Verfuegung

        #region SozDienst

        /// <summary>
        /// Maps a `SozDienst` record in one initializer. `SozDienstDatum` and `BisDatum` are copied
        /// without comparison, and nothing is nested.
        /// </summary>
        public static SozDienstRR GetSozDienstRR(SozDienstBO sozdienst)
        {
            var newItem = new SozDienstRR
            {
                ID = sozdienst.BO.ID,
                GlobalID = sozdienst.BO.GlobalID,
                ReiterTypID = sozdienst.BO.ReiterTypID,
                BewohnerID = sozdienst.BO.BewohnerID,
                SozDienstDatum = sozdienst.BO.SozDienstDatum,
                BisDatum = sozdienst.BO.BisDatum,
                SozDienstID = sozdienst.BO.SozDienstID,
                SozDienstBemerkung = sozdienst.BO.SozDienstBemerkung,
                Dauer = sozdienst.BO.Dauer,
                Bemerkung = sozdienst.BO.Bemerkung,
                IsActive = sozdienst.BO.IsActive,
                LoschBemerkung = sozdienst.BO.LoschBemerkung,
                CreatedOn = sozdienst.BO.CreatedOn,
                ModifiedOn = sozdienst.BO.ModifiedOn,
                CreatedBy = sozdienst.BO.CreatedBy,
                ModifiedBy = sozdienst.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion SozDienst

        #region EP_Mass_Anfaelle

        /// <summary>
        /// Maps an `AnfallsLeiden` record. `AnfallsDatum` and `EreignisDatum` are separate fields
        /// copied independently, and the free-text fields pass through as stored.
        /// </summary>
        public static AnfallsLeidenRR GetAnfallsLeidenRR(AnfallsLeidenBO anfall)
        {
            var newItem = new AnfallsLeidenRR
            {
                ID = anfall.BO.ID,
                GlobalID = anfall.BO.GlobalID,
                ReiterTypID = anfall.BO.ReiterTypID,
                BewohnerID = anfall.BO.BewohnerID,
                AnfallsDatum = anfall.BO.AnfallsDatum,
                EreignisDatum = anfall.BO.EreignisDatum,
                AnfallsArtID = anfall.BO.AnfallsArtID,
                Ort = anfall.BO.Ort,
                Vorboten = anfall.BO.Vorboten,
                Ablauf = anfall.BO.Ablauf,
                Dauer = anfall.BO.Dauer,
                Stadien = anfall.BO.Stadien,
                Verletzungen = anfall.BO.Verletzungen,
                Inkontinenz = anfall.BO.Inkontinenz,
                BezugsPersonID = anfall.BO.BezugsPersonID,
                BezugsPersonBemerkung = anfall.BO.BezugsPersonBemerkung,
                FachPersonID = anfall.BO.FachPersonID,
                FachPersonBemerkung = anfall.BO.FachPersonBemerkung,
                Sonstiges = anfall.BO.Sonstiges,
                IsActive = anfall.BO.IsActive,
                LoschBemerkung = anfall.BO.LoschBemerkung,
                CreatedOn = anfall.BO.CreatedOn,
                ModifiedOn = anfall.BO.ModifiedOn,
                CreatedBy = anfall.BO.CreatedBy,
                ModifiedBy = anfall.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion EP_Mass_Anfaelle

        #region EP_Mass_Betr

        /// <summary>
        /// Maps a `SozBetreu` record in one initializer with no nested parts; `Dauer` is passed on
        /// as stored.
        /// </summary>
        public static SozBetreuRR GetSozBetreuRR(SozBetreuBO sozbetreu)
        {
            var newItem = new SozBetreuRR
            {
                ID = sozbetreu.BO.ID,
                GlobalID = sozbetreu.BO.GlobalID,
                ReiterTypID = sozbetreu.BO.ReiterTypID,
                BewohnerID = sozbetreu.BO.BewohnerID,
                SozBetreuDatum = sozbetreu.BO.SozBetreuDatum,
                SozBetreuID = sozbetreu.BO.SozBetreuID,
                SozBetreuBemerkung = sozbetreu.BO.SozBetreuBemerkung,
                Dauer = sozbetreu.BO.Dauer,
                IsActive = sozbetreu.BO.IsActive,
                LoschBemerkung = sozbetreu.BO.LoschBemerkung,
                CreatedOn = sozbetreu.BO.CreatedOn,
                ModifiedOn = sozbetreu.BO.ModifiedOn,
                CreatedBy = sozbetreu.BO.CreatedBy,
                ModifiedBy = sozbetreu.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion EP_Mass_Betr

        #region Bw_FachPersonen

        /// <summary>
        /// Maps a `BwFachperson` record. `FachPersonID` refers to the professional by ID only, and
        /// the four `Info...` flags are copied one by one.
        /// </summary>
        public static BwFachpersonRR GetBwFachpersonRR(BwFachpersonBO bwfp)
        {
            var newItem = new BwFachpersonRR
            {
                ID = bwfp.BO.ID,
                GlobalID = bwfp.BO.GlobalID,
                BewohnerID = bwfp.BO.BewohnerID,
                FachPersonID = bwfp.BO.FachPersonID,
                FachpBezugID = bwfp.BO.FachpBezugID,
                Bemerkung = bwfp.BO.Bemerkung,
                InfoVerschlechtTag = bwfp.BO.InfoVerschlechtTag,
                InfoVerschlechtNacht = bwfp.BO.InfoVerschlechtNacht,
                InfoSterbenTag = bwfp.BO.InfoSterbenTag,
                InfoSterbenNacht = bwfp.BO.InfoSterbenNacht,
                IsActive = bwfp.BO.IsActive,
                LoschBemerkung = bwfp.BO.LoschBemerkung,
                CreatedOn = bwfp.BO.CreatedOn,
                ModifiedOn = bwfp.BO.ModifiedOn,
                CreatedBy = bwfp.BO.CreatedBy,
                ModifiedBy = bwfp.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion Bw_FachPersonen

        #region EP_Mass_Protokolle

        /// <summary>
        /// Maps a `SturzProtokoll` record in a single initializer. `sp` and its `BO` must be
        /// non-null, and no care report is read, unlike several other mappers in this class.
        /// </summary>
        public static SturzProtokollRR GetSturzProtokollRR(SturzProtokollBO sp)
        {


            // Most fields are lookup IDs or ID and remark pairs copied one to one;
            // `SturzZeitpunkt` and `SturzProtokollDatum` are separate fields and are not compared.
            var newItem = new SturzProtokollRR
            {
                ID = sp.BO.ID,
                GlobalID = sp.BO.GlobalID,
                BewohnerID = sp.BO.BewohnerID,
                ReiterTypID = sp.BO.ReiterTypID,
                SturzZeitpunkt = sp.BO.SturzZeitpunkt,
                SturzProtokollDatum = sp.BO.SturzProtokollDatum,
                HilfeLeistungsDauer = sp.BO.HilfeLeistungsDauer,
                SturzOrtID = sp.BO.SturzOrtID,
                SturzOrtBemerkung = sp.BO.SturzOrtBemerkung,
                SturzArtID = sp.BO.SturzArtID,
                SturzArtBemerkung = sp.BO.SturzArtBemerkung,
                SturzUrsacheID = sp.BO.SturzUrsacheID,
                SturzUrsacheBemerkung = sp.BO.SturzUrsacheBemerkung,
                VerletzungArtID = sp.BO.VerletzungArtID,
                VerletzungArtBemerkung = sp.BO.VerletzungArtBemerkung,
                PflegeIntensitatID = sp.BO.PflegeIntensitatID,
                BodenVerhaltnisID = sp.BO.BodenVerhaltnisID,
                SchuhwerkID = sp.BO.SchuhwerkID,
                BettNiveauID = sp.BO.BettNiveauID,
                SturzBeschreibung = sp.BO.SturzBeschreibung,
                SturzHosen = sp.BO.SturzHosen,
                BettGitterID = sp.BO.BettGitterID,
                RollenRaderID = sp.BO.RollenRaderID,
                SturzFolgenID = sp.BO.SturzFolgenID,
                SturzFolgenBemerkung = sp.BO.SturzFolgenBemerkung,
                SpitalEinweisID = sp.BO.SpitalEinweisID,
                RisikoID = sp.BO.RisikoID,
                RufGlockErreichbar = sp.BO.RufGlockErreichbar,
                LichtErreichbar = sp.BO.LichtErreichbar,
                Arztbericht = sp.BO.Arztbericht,
                ArztberichtBemerkung = sp.BO.ArztberichtBemerkung,
                Angehorigebericht = sp.BO.Angehorigebericht,
                AngehorigeBemerkung = sp.BO.AngehorigeBemerkung,
                Spitaleinweisung = sp.BO.Spitaleinweisung,
                SpitaleinweisungBemerkung = sp.BO.SpitaleinweisungBemerkung,
                RisikoMedikamentID = sp.BO.RisikoMedikamentID,
                RisikoMedikamentBemerkung = sp.BO.RisikoMedikamentBemerkung,
                ArztEintragDatum = sp.BO.ArztEintragDatum,
                ArztSturzFolgeBemerkung = sp.BO.ArztSturzFolgeBemerkung,
                ArztDiagnoseID = sp.BO.ArztDiagnoseID,
                SturzRoenID = sp.BO.SturzRoenID,
                SturzMarztID = sp.BO.SturzMarztID,
                SturzIntenID = sp.BO.SturzIntenID,
                SturzMangID = sp.BO.SturzMangID,
                SturzMpdlID = sp.BO.SturzMpdlID,
                ArztWeitereMassnahmen = sp.BO.ArztWeitereMassnahmen,
                IsActive = sp.BO.IsActive,
                LoschBemerkung = sp.BO.LoschBemerkung,
                CreatedOn = sp.BO.CreatedOn,
                ModifiedOn = sp.BO.ModifiedOn,
                CreatedBy = sp.BO.CreatedBy,
                ModifiedBy = sp.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion EP_Mass_Protokolle

        #region Pflegenachweis

        /// <summary>
        /// Maps a care record entry. The stored planning type is a value name and is translated to
        /// a lookup ID here.
        /// </summary>
        public static PflegenachweisRR GetPflegenachweisRR(PflegenachweisBO pn)
        {

            // The lookup cache is fetched on every call, and the application source must be
            // initialised before this method runs.
            var planungsTypCache = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.PlanungTyp);
            // The cache is read before any field is copied. If it comes back null, the
            // `FirstOrDefault` lookup below throws `ArgumentNullException`, and no partly filled
            // result escapes.
            var newItem = new PflegenachweisRR();

            newItem.ID = pn.BO.ID;
            newItem.GlobalID = pn.BO.GlobalID;
            newItem.ReiterTypID = pn.BO.ReiterTypID;
            newItem.BewohnerID = pn.BO.BewohnerID;
            // `ZeitVon`, `ZeitBis` and `ZeitPt` are copied as stored; `SollVon` and `SollBis`
            // further down are independent of them.
            newItem.ZeitVon = pn.BO.ZeitVon;
            newItem.ZeitBis = pn.BO.ZeitBis;
            newItem.ZeitPt = pn.BO.ZeitPt;
            newItem.MassnahmeID = pn.BO.MassnahmeID;
            newItem.PflegekriteriumID = pn.BO.PflegekriteriumID;
            newItem.PflegeDauer = pn.BO.PflegeDauer;
            newItem.Beschreibung = pn.BO.Beschreibung;
            // `Erledigt`, `ErledigtDatum` and `ErledigtBemerkung` are copied without any
            // cross-check between them.
            newItem.Erledigt = pn.BO.Erledigt;
            newItem.ErledigtDatum = pn.BO.ErledigtDatum;
            newItem.ErledigtBemerkung = pn.BO.ErledigtBemerkung;
            newItem.PflegeleistungID = pn.BO.PflegeleistungID;
            newItem.PL_ZeitID = pn.BO.PL_ZeitID;
            newItem.SollVon = pn.BO.SollVon;
            newItem.SollBis = pn.BO.SollBis;
            newItem.SollDauer = pn.BO.SollDauer;
            newItem.VerlaufBemerkung = pn.BO.VerlaufBemerkung;
            // Each link to a medication, prescription or injection is paired with its own time
            // slot ID (`MED_ZeitID`, `VERORD_ZeitID`, `INJ_ZeitID`), and each pair is copied
            // unchanged.
            newItem.MedikationID = pn.BO.MedikationID;
            newItem.MED_ZeitID = pn.BO.MED_ZeitID;
            newItem.VerordnungID = pn.BO.VerordnungID;
            newItem.VERORD_ZeitID = pn.BO.VERORD_ZeitID;
            newItem.InjektionID = pn.BO.InjektionID;
            newItem.INJ_ZeitID = pn.BO.INJ_ZeitID;
            // `Menge` and `SollMenge` are passed on without being compared.
            newItem.Menge = pn.BO.Menge;
            newItem.SollMenge = pn.BO.SollMenge;
            newItem.PflegeberichtID = pn.BO.PflegeberichtID;
            // The name is matched exactly. With duplicate names the first match wins. With no
            // match, `PlanungTypID` keeps its default value.
            var planungsTyp = planungsTypCache.FirstOrDefault(x => x.BO.ValueName == pn.BO.PlanungTyp);
            // Example: with cache entries named `A` (ID 4) and `B` (ID 7), a stored `B` gives
            // `PlanungTypID` 7, while `b` finds nothing because string equality is case-sensitive.
            if (planungsTyp != null)
            {
                // Only the matched entry's `ID` is sent; the name itself is not copied to the
                // result.
                newItem.PlanungTypID = planungsTyp.BO.ID;
            }

            // The remaining lookup IDs are copied as stored, without checking them against any
            // cache.
            newItem.ErledigtID = pn.BO.ErledigtID;
            newItem.AbrechenbarID = pn.BO.AbrechenbarID;
            newItem.MitarbQualifID = pn.BO.MitarbQualifID;
            newItem.LeistungGruppeID = pn.BO.LeistungGruppeID;
            newItem.MassnahmentypID = pn.BO.MassnahmentypID;
            newItem.Begrundung = pn.BO.Begrundung;
            newItem.MitwirkungBewohnerID = pn.BO.MitwirkungBewohnerID;
            newItem.MitwirkungBewohnerErlauterung = pn.BO.MitwirkungBewohnerErlauterung;
            newItem.AnwesenheitID = pn.BO.AnwesenheitID;
            newItem.MaterialID = pn.BO.MaterialID;
            newItem.IsActive = pn.BO.IsActive;
            newItem.LoschBemerkung = pn.BO.LoschBemerkung;
            newItem.CreatedOn = pn.BO.CreatedOn;
            newItem.ModifiedOn = pn.BO.ModifiedOn;
            newItem.CreatedBy = pn.BO.CreatedBy;
            newItem.ModifiedBy = pn.BO.ModifiedBy;

            return newItem;
        }

        #endregion Pflegenachweis

        #region Pflegeleistung

        /// <summary>
        /// Maps a care service. Its schedule is carried over the same way as for medication.
        /// </summary>
        public static PflegeleistungRR GetPflegeleistungRR(PflegeleistungBO pl)
        {
            // `pl` and its `BO` must be non-null; `PlanDescriptor` is read only when the schedule
            // type is `Tabelle`.
            var pflegeleistungRR = new PflegeleistungRR();
            pflegeleistungRR.ID = pl.BO.ID;
            pflegeleistungRR.GlobalID = pl.BO.GlobalID;
            pflegeleistungRR.BewohnerID = pl.BO.BewohnerID;
            pflegeleistungRR.ReiterTypID = pl.BO.ReiterTypID;
            pflegeleistungRR.Zeitpunkt = pl.BO.Zeitpunkt;
            pflegeleistungRR.MassnahmeID = pl.BO.MassnahmeID;
            // `AssessKritProblZielID`, `KriterienID` and `UnterkriterienID` are plain references
            // and are not resolved here.
            pflegeleistungRR.AssessKritProblZielID = pl.BO.AssessKritProblZielID;
            pflegeleistungRR.Dauer = pl.BO.Dauer;
            pflegeleistungRR.Beschreibung = pl.BO.Beschreibung;
            pflegeleistungRR.Begrundung = pl.BO.Begrundung;
            pflegeleistungRR.Von = pl.BO.Von;
            pflegeleistungRR.Bis = pl.BO.Bis;
            pflegeleistungRR.AufDauer = pl.BO.AufDauer;
            pflegeleistungRR.KriterienID = pl.BO.KriterienID;
            pflegeleistungRR.UnterkriterienID = pl.BO.UnterkriterienID;
            // `Problem`, `Ressourcen` and `Ziel` are free text; `ExternalZielID` and
            // `ExternalZiel` travel next to them unchanged.
            pflegeleistungRR.Problem = pl.BO.Problem;
            pflegeleistungRR.Ressourcen = pl.BO.Ressourcen;
            pflegeleistungRR.Ziel = pl.BO.Ziel;
            pflegeleistungRR.ExternalZielID = pl.BO.ExternalZielID;
            pflegeleistungRR.ExternalZiel = pl.BO.ExternalZiel;
            pflegeleistungRR.ZielUberprufungDatum = pl.BO.ZielUberprufungDatum;
            pflegeleistungRR.AbgesetztDatum = pl.BO.AbgesetztDatum;
            pflegeleistungRR.AbgesetztID = pl.BO.AbgesetztID;
            pflegeleistungRR.AbgesetztBemerkung = pl.BO.AbgesetztBemerkung;
            pflegeleistungRR.VorzeitigDatum = pl.BO.VorzeitigDatum;
            pflegeleistungRR.VorzeitigID = pl.BO.VorzeitigID;
            pflegeleistungRR.VorzeitigBemerkung = pl.BO.VorzeitigBemerkung;
            pflegeleistungRR.Gultig = pl.BO.Gultig;
            pflegeleistungRR.VerlaufIntervall = pl.BO.VerlaufIntervall;
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
            pflegeleistungRR.MitarbQualifID = pl.BO.MitarbQualifID;
            pflegeleistungRR.LeistungGruppeID = pl.BO.LeistungGruppeID;
            pflegeleistungRR.MassnahmentypID = pl.BO.MassnahmentypID;
            pflegeleistungRR.AbrechenbarID = pl.BO.AbrechenbarID;
            pflegeleistungRR.MitwirkungBewohnerID = pl.BO.MitwirkungBewohnerID;
            pflegeleistungRR.AnwesenheitID = pl.BO.AnwesenheitID;
            // The `Beobachtung` fields and the two description texts are copied as stored, with no
            // lookup.
            pflegeleistungRR.BeobachtungstypID = pl.BO.BeobachtungstypID;
            pflegeleistungRR.BeobachtungVerhaltenID = pl.BO.BeobachtungVerhaltenID;
            pflegeleistungRR.BeobachtungVerlauf = pl.BO.BeobachtungVerlauf;
            pflegeleistungRR.PunktVerlaufBeschreibung = pl.BO.PunktVerlaufBeschreibung;
            pflegeleistungRR.ZeitfensterBeschreibung = pl.BO.ZeitfensterBeschreibung;

            // A failed parse yields the enum's default, not `Tabelle`.
            var planungsformtyp = PlaningTypeEnum.Tabelle;
            Enum.TryParse<PlaningTypeEnum>(pl.BO.PlaningType.ToString(), out planungsformtyp);
            // The descriptor is created on every call, so it is non-null even when no case below
            // matches.
            pflegeleistungRR.PlaningDescription = new PlaningDescriptor();
            pflegeleistungRR.PlaningDescription.PlaningType = planungsformtyp;

            pflegeleistungRR.LoschBemerkung = pl.BO.LoschBemerkung;
            pflegeleistungRR.IsActive = pl.BO.IsActive;

            // Only `Bedarf`, `Intervall` and `Tabelle` have a case here. A `Custom` type, like any
            // unmatched value, leaves the descriptor with just its type and no custom table.
            switch (pflegeleistungRR.PlaningDescription.PlaningType)
            {
                case PlaningTypeEnum.Bedarf:
                    {
                        pflegeleistungRR.PlaningDescription.BedarfMenge = pl.BO.BedarfMenge;
                        pflegeleistungRR.PlaningDescription.BedarfMaxMenge = pl.BO.BedarfMaxMenge;
                        pflegeleistungRR.PlaningDescription.BedarfBemerkung = pl.BO.BedarfBemerkung;
                    }
                    break;
                case PlaningTypeEnum.Intervall:
                    {
                        // The stored `Intervall...` names are written to the descriptor's
                        // `IntervalEinheitID`, `SchichtID` and `ZeitPunkt`, as in the medication
                        // mapping.
                        pflegeleistungRR.PlaningDescription.Intervall = pl.BO.Intervall;
                        pflegeleistungRR.PlaningDescription.IntervalEinheitID = pl.BO.IntervallEinheitID;
                        pflegeleistungRR.PlaningDescription.SchichtID = pl.BO.IntervallSchichtID;
                        pflegeleistungRR.PlaningDescription.IntervallVon = pl.BO.IntervallVon;
                        pflegeleistungRR.PlaningDescription.IntervallBis = pl.BO.IntervallBis;
                        pflegeleistungRR.PlaningDescription.IntervallMenge = pl.BO.IntervallMenge;
                        pflegeleistungRR.PlaningDescription.ZeitPunkt = pl.BO.IntervallZeitPunkt;
                    }
                    break;
                case PlaningTypeEnum.Tabelle:
                    {
                        pflegeleistungRR.PlaningDescription.TabelleMo = pl.BO.TabelleMo;
                        pflegeleistungRR.PlaningDescription.TabelleDi = pl.BO.TabelleDi;
                        pflegeleistungRR.PlaningDescription.TabelleMi = pl.BO.TabelleMi;
                        pflegeleistungRR.PlaningDescription.TabelleDo = pl.BO.TabelleDo;
                        pflegeleistungRR.PlaningDescription.TabelleFr = pl.BO.TabelleFr;
                        pflegeleistungRR.PlaningDescription.TabelleSa = pl.BO.TabelleSa;
                        pflegeleistungRR.PlaningDescription.TabelleSo = pl.BO.TabelleSo;

                        // The list is always present. Zero-quantity slots are left out. Only the
                        // slot's shift, times, quantity and time point are copied.
                        pflegeleistungRR.PlaningDescription.ZeitTabelle = new System.Collections.Generic.List<PlaningDescriptor.PlaningTimeTableItem>();
                        // `PlanDescriptor` must be non-null for a `Tabelle` schedule, because only
                        // its slot list is null-checked.
                        if (pl.PlanDescriptor.ZeitTabelle != null)
                        {
                            foreach (var item in pl.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != 0))
                            {
                                // Example: a stored slot with `Menge` 3 becomes an item with
                                // `Menge` 3, while one with `Menge` 0 produces no item.
                                var newItem = new PlaningDescriptor.PlaningTimeTableItem();
                                newItem.SchichtID = item.SchichtID;
                                newItem.Von = item.Von;
                                newItem.Bis = item.Bis;
                                newItem.Menge = item.Menge;
                                newItem.ZeitPunkt = item.Zeitpunkt;
                                // Kept slots are appended in source order.
                                pflegeleistungRR.PlaningDescription.ZeitTabelle.Add(newItem);
                            }
                        }
                    }
                    break;
            }

            pflegeleistungRR.CreatedOn = pl.BO.CreatedOn;
            pflegeleistungRR.ModifiedOn = pl.BO.ModifiedOn;
            pflegeleistungRR.CreatedBy = pl.BO.CreatedBy;
            pflegeleistungRR.ModifiedBy = pl.BO.ModifiedBy;
            return pflegeleistungRR;
        }

        #endregion Pflegeleistung

        #region ComburTest

        public static ComburTestRR GetComburTestRR(ComburTestBO comburtest)
        {
            var newItem = new ComburTestRR
            {
                ID = comburtest.BO.ID,
                GlobalID = comburtest.BO.GlobalID,
                ReiterTypID = comburtest.BO.ReiterTypID,
                BewohnerID = comburtest.BO.BewohnerID,
                ComburTestDatum = comburtest.BO.ComburTestDatum,
                MitarbeiterID = comburtest.BO.MitarbeiterID,
                FachPersonID = comburtest.BO.FachPersonID,
                Lc = comburtest.BO.Lc,
                Nitrit = comburtest.BO.Nitrit,
                PH = comburtest.BO.PH,
                Eiweiss = comburtest.BO.Eiweiss,
                Glucose = comburtest.BO.Glucose,
                Keton = comburtest.BO.Keton,
                Urobilinogen = comburtest.BO.Urobilinogen,
                Bilirubin = comburtest.BO.Bilirubin,
                Blut = comburtest.BO.Blut,
                Haemoglobin = comburtest.BO.Haemoglobin,
                LcID = comburtest.BO.LcID,
                NitritID = comburtest.BO.NitritID,
                PHID = comburtest.BO.PHID,
                EiweissID = comburtest.BO.EiweissID,
                GlucoseID = comburtest.BO.GlucoseID,
                KetonID = comburtest.BO.KetonID,
                UrobilinogenID = comburtest.BO.UrobilinogenID,
                BilirubinID = comburtest.BO.BilirubinID,
                BlutID = comburtest.BO.BlutID,
                HaemoglobinID = comburtest.BO.HaemoglobinID,
                Bemerkung = comburtest.BO.Bemerkung,
                IsActive = comburtest.BO.IsActive,
                LoschBemerkung = comburtest.BO.LoschBemerkung,
                CreatedOn = comburtest.BO.CreatedOn,
                ModifiedOn = comburtest.BO.ModifiedOn,
                CreatedBy = comburtest.BO.CreatedBy,
                ModifiedBy = comburtest.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion ComburTest

        #region MatErf

        public static MatErfRR GetMatErfRR(MatErfBO materf)
        {
            var newItem = new MatErfRR
            {
                ID = materf.BO.ID,
                GlobalID = materf.BO.GlobalID,
                ReiterTypID = materf.BO.ReiterTypID,
                BewohnerID = materf.BO.BewohnerID,
                MatErfDatum = materf.BO.MatErfDatum,
                MaterialID = materf.BO.MaterialID,
                Menge = materf.BO.Menge,
                Bemerkung = materf.BO.Bemerkung,
                IsActive = materf.BO.IsActive,
                LoschBemerkung = materf.BO.LoschBemerkung,
                CreatedOn = materf.BO.CreatedOn,
                ModifiedOn = materf.BO.ModifiedOn,
                CreatedBy = materf.BO.CreatedBy,
                ModifiedBy = materf.BO.ModifiedBy
            };
            return newItem;
        }

        #endregion MatErf

        #region Termine
        /// <summary>
        /// Maps an appointment with its resources and, when present, its recurrence series.
        /// </summary>
        public static TerminRR GetTerminRR(TerminBO termin)
        {
            // `termin` and its `BO` must be non-null; resources and series are optional and are
            // checked separately below.
            var rr = new TerminRR();
            rr.ID = termin.BO.ID;
            rr.GlobalID = termin.BO.GlobalID;
            rr.ReiterTypID = termin.BO.ReiterTypID;
            rr.BewohnerID = termin.BO.BewohnerID;
            // `TerminVon` and `TerminBis` are copied without comparison, and `TerminkatID` and
            // `Gruppennbr` pass through as stored.
            rr.TerminVon = termin.BO.TerminVon;
            rr.TerminBis = termin.BO.TerminBis;
            rr.TerminkatID = termin.BO.TerminkatID;
            rr.Gruppennbr = termin.BO.Gruppennbr;
            rr.Bemerkung = termin.BO.Bemerkung;
            rr.IsActive = termin.BO.IsActive;
            rr.LoschBemerkung = termin.BO.LoschBemerkung;
            rr.CreatedOn = termin.BO.CreatedOn;
            rr.ModifiedOn = termin.BO.ModifiedOn;
            rr.CreatedBy = termin.BO.CreatedBy;
            rr.ModifiedBy = termin.BO.ModifiedBy;

            // The list is always created, so receivers get an empty list when there are no
            // resources.
            rr.Resources = new System.Collections.Generic.List<TerminResourceRR>();
            // A null resource collection leaves the empty list in place. A present one is
            // projected item by item in source order.
            if (termin.Resources != null)
            {
                // Each resource's `ID` is read from the wrapper itself, while every other field
                // comes from its `BO` record. Every resource item must be non-null, or the
                // projection throws.
                rr.Resources.AddRange(termin.Resources.Select(x => new TerminResourceRR
                {
                    ID = x.ID,
                    FachPersonID = x.BO.FachPersonID,
                    MitarbeiterID = x.BO.MitarbeiterID,
                    RaumGeratID = x.BO.RaumGeratID,
                    GlobalID = x.BO.GlobalID,
                    ModifiedBy = x.BO.ModifiedBy,
                    ModifiedOn = x.BO.ModifiedOn,
                    CreatedBy = x.BO.CreatedBy,
                    CreatedOn = x.BO.CreatedOn,
                    IsActive = x.BO.IsActive,
                    LoschBemerkung = x.BO.LoschBemerkung
                }));
            }


            // The series is optional and stays null when the appointment does not belong to one.
            if (termin.Serie != null)
            {
                // The series' `GlobalID` is read from the wrapper and everything else from its
                // `BO` record; no numeric series ID is set.
                rr.Serie = new TerminSerieRR();
                rr.Serie.GlobalID = termin.Serie.GlobalID;
                rr.Serie.IsActive = termin.Serie.BO.IsActive;
                rr.Serie.LoschBemerkung = termin.Serie.BO.LoschBemerkung;
                rr.Serie.CreatedOn = termin.Serie.BO.CreatedOn;
                rr.Serie.ModifiedOn = termin.Serie.BO.ModifiedOn;
                rr.Serie.CreatedBy = termin.Serie.BO.CreatedBy;
                rr.Serie.ModifiedBy = termin.Serie.BO.ModifiedBy;
                // `ZeitVon`, `ZeitBis`, `BeginnDatum`, `EndDatum`, `Dauer` and `Serienanzahl` are
                // copied as stored, with no check that `EndDatum` follows `BeginnDatum`.
                rr.Serie.ZeitVon = termin.Serie.BO.ZeitVon;
                rr.Serie.ZeitBis = termin.Serie.BO.ZeitBis;
                rr.Serie.BeginnDatum = termin.Serie.BO.BeginnDatum;
                rr.Serie.EndDatum = termin.Serie.BO.EndDatum;
                rr.Serie.Dauer = termin.Serie.BO.Dauer;
                rr.Serie.Serienanzahl = termin.Serie.BO.Serienanzahl;
                // The stored recurrence enum and the transfer enum are separate types, so each
                // member is mapped explicitly. The stored yearly member `J` becomes `Y`. Any other
                // value leaves `Wiederholung` at its default.
                switch (termin.Serie.BO.Wiederholung)
                {
                    case DORRIVIK.Shared.TerminWiederholungTypeEnum.T:
                        rr.Serie.Wiederholung = DORRIVIK.Shared.Backend.RR.V1_Level1.TerminWiederholungTypeEnum.T;
                        break;
                    case DORRIVIK.Shared.TerminWiederholungTypeEnum.W:
                        rr.Serie.Wiederholung = DORRIVIK.Shared.Backend.RR.V1_Level1.TerminWiederholungTypeEnum.W;
                        break;
                    case DORRIVIK.Shared.TerminWiederholungTypeEnum.M:
                        rr.Serie.Wiederholung = DORRIVIK.Shared.Backend.RR.V1_Level1.TerminWiederholungTypeEnum.M;
                        break;
                    case DORRIVIK.Shared.TerminWiederholungTypeEnum.J:
                        rr.Serie.Wiederholung = DORRIVIK.Shared.Backend.RR.V1_Level1.TerminWiederholungTypeEnum.Y;
                        break;
                    default:
                        break;
                }

                // All day, week, month and year settings are copied whatever the recurrence type,
                // so receivers must select the settings that match `Wiederholung`.
                rr.Serie.T_Alle_Arbtage = termin.Serie.BO.T_Alle_Arbtage;
                rr.Serie.T_Alle_N_Tage = termin.Serie.BO.T_Alle_N_Tage;

                // The seven weekday flags are copied one at a time. `W_Sa` is assigned after
                // `W_So`, which changes nothing, because each flag is a separate field.
                rr.Serie.W_Alle_N_Wochen = termin.Serie.BO.W_Alle_N_Wochen;
                rr.Serie.W_Mo = termin.Serie.BO.W_Mo;
                rr.Serie.W_Di = termin.Serie.BO.W_Di;
                rr.Serie.W_Mi = termin.Serie.BO.W_Mi;
                rr.Serie.W_Do = termin.Serie.BO.W_Do;
                rr.Serie.W_Fr = termin.Serie.BO.W_Fr;
                rr.Serie.W_So = termin.Serie.BO.W_So;
                rr.Serie.W_Sa = termin.Serie.BO.W_Sa;

                // The `M_` settings are copied as stored, with no range check on `M_Am_N_Tag` or
                // `M_Jedes_N_Monat`.
                rr.Serie.M_Am_Anz_Id = termin.Serie.BO.M_Am_Anz_Id;
                rr.Serie.M_Am_N_Tag = termin.Serie.BO.M_Am_N_Tag;
                rr.Serie.M_Am_Tag_Id = termin.Serie.BO.M_Am_Tag_Id;
                rr.Serie.M_Jedes_N_Monat = termin.Serie.BO.M_Jedes_N_Monat;

                // The `Y_` settings match the transfer enum member `Y`, which the stored yearly
                // member `J` is translated to above.
                rr.Serie.Y_Am_Anz_Id = termin.Serie.BO.Y_Am_Anz_Id;
                rr.Serie.Y_Am_Tag_Id = termin.Serie.BO.Y_Am_Tag_Id;
                rr.Serie.Y_Monat_Id = termin.Serie.BO.Y_Monat_Id;
                rr.Serie.Y_Monat_Tag = termin.Serie.BO.Y_Monat_Tag;
            }

            // Resources and series are attached after the audit fields; the order does not change
            // the result, since no step reads another's output.
            return rr;
        }
        #endregion

        #region BinaryData
        /// <summary>
        /// Wraps binary content that the caller has already prepared as a string. The data type is
        /// sent as its string value rather than as the enum.
        /// </summary>
        public static BinaryDataRR GetBinaryDataRR(BinaryDataBO bo, string content, string alternativecontent)
        {
            // `bo` and its `BO` must be non-null. Only the fields below are set, so the result has
            // no `ID` or `IsActive` value from the stored record.
            var rr = new BinaryDataRR();
            rr.GlobalID = bo.BO.GlobalID;
            rr.DataType = bo.BO.DataType.GetStringValue();
            // `content` is stored as passed, with no encoding or check applied here; a null
            // `content` gives a null `Data`.
            rr.Data = content;
            // Audit fields come from the stored record, so the result reports the stored creation
            // and modification data, not the time of mapping.
            rr.CreatedOn = bo.BO.CreatedOn;
            rr.ModifiedOn = bo.BO.ModifiedOn;
            rr.CreatedBy = bo.BO.CreatedBy;
            rr.ModifiedBy = bo.BO.ModifiedBy;

            return rr;
        }
        #endregion
    }
}
