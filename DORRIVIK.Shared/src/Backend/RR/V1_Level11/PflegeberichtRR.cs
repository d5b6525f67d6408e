/*
 * Defines the serializable shapes for care reports, planned care services, recorded care steps and
 * a planning descriptor, plus a factory that fills the first two from business objects.
 * GetPflegeleistungRR copies the flat fields of a PflegeleistungBO and turns its planning type
 * into PlaningTypeEnum. It then fills only the descriptor fields that belong to that type, reading
 * table rows from the object's PlanDescriptor rather than its BO. When the service carries a
 * report, it nests the result of GetPflegeberichtRR. Identity and audit values (GlobalID,
 * CreatedOn, ModifiedOn, CreatedBy, ModifiedBy) are inherited from ResourceRepresentationBase and
 * are set by both factory methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level11
{
    #region Pflegebericht
    /// <summary>
    /// With DataContract on the class, only members marked DataMember are serialized. ID and
    /// BewohnerID are non-nullable and serialize as zero when unset, while the nullable codes,
    /// references and dates may be absent.
    /// </summary>
    [DataContract]
    public class PflegeberichtRR : ResourceRepresentationBase
    {
        [DataMember]
        public System.Int32 ID { get; set; }

        [DataMember]
        public System.Int32 BewohnerID { get; set; }

        [DataMember]
        public DateTimeOffset EreignisDatum { get; set; }

        [DataMember]
        public Nullable<System.Int32> EreignisCode { get; set; }

        [DataMember]
        public String EreignisBemerkung { get; set; }

        [DataMember]
        public Nullable<System.Int32> AktionCode { get; set; }

        [DataMember]
        public String AktionBemerkung { get; set; }

        [DataMember]
        public Nullable<System.Int32> BesondCode { get; set; }

        [DataMember]
        public String BesondBemerkung { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public String LoschBemerkung { get; set; }

        /// <summary>
        /// GetPflegeberichtRR fills this from the same source value as MedikamentID, so the two are
        /// equal on any report built by that factory.
        /// </summary>
        [DataMember]
        public Nullable<System.Int32> BedarfMedikamentID { get; set; }

        [DataMember]
        public Nullable<System.Int32> AnordnungID { get; set; }

        [DataMember]
        public Nullable<System.Int32> MassnahmenID { get; set; }

        [DataMember]
        public String MassnahmenBemerkung { get; set; }

        [DataMember]
        public Nullable<decimal> MassnahmenDauer { get; set; }

        [DataMember]
        public Nullable<System.Int32> MassnahmenErledigt { get; set; }

        [DataMember]
        public Nullable<System.Int32> IQPMassnahmeCode { get; set; }

        [DataMember]
        public String IQPMassnahmeBeschreibung { get; set; }

        [DataMember]
        public Nullable<System.Int32> MedikamentID { get; set; }

        [DataMember]
        public String MedikamentBemerkung { get; set; }

        [DataMember]
        public Nullable<decimal> MedikamentDauer { get; set; }

        [DataMember]
        public Nullable<Guid> ReiterTypID { get; set; }

        /// <summary>
        /// A second, optional date beside the required EreignisDatum; the factory copies it
        /// unchanged, null included.
        /// </summary>
        [DataMember]
        public Nullable<DateTimeOffset> EreignisDatum2 { get; set; }

        [DataMember]
        public String ReferenceFrom { get; set; }

        [DataMember]
        public Nullable<Guid> ReferenceGuid { get; set; }

    }
    #endregion

    #region Leistung
    /// <summary>
    /// Flat copy of a planned service. How it repeats is held separately in PlaningDescription,
    /// whose populated fields depend on its PlaningType.
    /// </summary>
    [DataContract]
    public class PflegeleistungRR : ResourceRepresentationBase
    {
        [DataMember]
        public System.Int32 ID { get; set; }

        [DataMember]
        public int BewohnerID { get; set; }

        [DataMember]
        public System.DateTimeOffset Zeitpunkt { get; set; }

        [DataMember]
        public Nullable<System.Int32> MassnahmeID { get; set; }

        [DataMember]
        public Nullable<System.Int32> AssessKritProblZielID { get; set; }

        [DataMember]
        public Nullable<System.Int32> Dauer { get; set; }

        [DataMember]
        public System.String Beschreibung { get; set; }

        [DataMember]
        public String Begrundung { get; set; }

        [DataMember]
        public System.DateTimeOffset Von { get; set; }

        [DataMember]
        public Nullable<System.DateTimeOffset> Bis { get; set; }

        [DataMember]
        public System.Boolean AufDauer { get; set; }

        [DataMember]
        public Nullable<System.Int32> KriterienID { get; set; }

        [DataMember]
        public Nullable<System.Int32> UnterkriterienID { get; set; }

        [DataMember]
        public String Problem { get; set; }

        [DataMember]
        public String Ressourcen { get; set; }

        [DataMember]
        public String Ziel { get; set; }

        [DataMember]
        public String ExternalZielID { get; set; }

        [DataMember]
        public String ExternalZiel { get; set; }

        [DataMember]
        public Nullable<System.DateTimeOffset> ZielUberprufungDatum { get; set; }

        [DataMember]
        public Nullable<System.DateTimeOffset> AbgesetztDatum { get; set; }

        [DataMember]
        public Nullable<System.Int32> AbgesetztID { get; set; }

        [DataMember]
        public String AbgesetztBemerkung { get; set; }

        [DataMember]
        public Nullable<System.DateTimeOffset> VorzeitigDatum { get; set; }

        [DataMember]
        public Nullable<System.Int32> VorzeitigID { get; set; }

        [DataMember]
        public String VorzeitigBemerkung { get; set; }

        [DataMember]
        public System.Boolean Gultig { get; set; }

        [DataMember]
        public int VerlaufIntervall { get; set; }

        [DataMember]
        public System.String PlanungTyp { get; set; }

        [DataMember]
        public Nullable<System.Int32> MitarbQualifID { get; set; }

        [DataMember]
        public Nullable<System.Int32> LeistungGruppeID { get; set; }

        [DataMember]
        public Nullable<System.Int32> MassnahmentypID { get; set; }

        [DataMember]
        public Nullable<System.Int32> AbrechenbarID { get; set; }

        [DataMember]
        public Nullable<System.Int32> MitwirkungBewohnerID { get; set; }

        [DataMember]
        public Nullable<System.Int32> AnwesenheitID { get; set; }

        [DataMember]
        public Nullable<System.Int32> BeobachtungstypID { get; set; }

        [DataMember]
        public Nullable<System.Int32> BeobachtungVerhaltenID { get; set; }

        [DataMember]
        public Nullable<System.Int32> BeobachtungVerlauf { get; set; }

        [DataMember]
        public String PunktVerlaufBeschreibung { get; set; }

        [DataMember]
        public String ZeitfensterBeschreibung { get; set; }

        [DataMember]
        public String LNErfassungsTyp { get; set; }

        /// <summary>
        /// GetPflegeleistungRR always creates this descriptor, so it is non-null on objects from
        /// that factory, but its optional fields are filled only for the matching planning type.
        /// </summary>
        [DataMember]
        public PlaningDescriptor PlaningDescription { get; set; }

        [DataMember]
        public Nullable<Guid> ReiterTypID { get; set; }

        /// <summary>
        /// Null unless the source object carries a report, in which case it holds the copy made by
        /// GetPflegeberichtRR.
        /// </summary>
        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public String LoschBemerkung { get; set; }

    }
    #endregion

    #region Massnahme
    /// <summary>
    /// Recorded care step with both actual (ZeitVon, ZeitBis, Menge) and planned (SollVon, SollBis,
    /// SollDauer, SollMenge) values. Its source links come as ID and time-slot pairs: MedikationID
    /// with MED_ZeitID, VerordnungID with VERORD_ZeitID, InjektionID with INJ_ZeitID, and
    /// PflegeleistungID with PL_ZeitID.
    /// </summary>
    [DataContract]
    public class PflegenachweisRR : ResourceRepresentationBase
    {
        [DataMember]
        public System.Int32 ID { get; set; }

        [DataMember]
        public int BewohnerID { get; set; }

        [DataMember]
        public System.DateTimeOffset? ZeitVon { get; set; }

        [DataMember]
        public System.DateTimeOffset? ZeitBis { get; set; }

        [DataMember]
        public System.Boolean ZeitPt { get; set; }

        [DataMember]
        public Nullable<System.Int32> MassnahmeID { get; set; }

        [DataMember]
        public Nullable<System.Int32> PflegekriteriumID { get; set; }

        [DataMember]
        public Nullable<System.Int32> PflegeDauer { get; set; }

        [DataMember]
        public System.String Beschreibung { get; set; }

        [DataMember]
        public System.Boolean Erledigt { get; set; }

        [DataMember]
        public System.DateTimeOffset? ErledigtDatum { get; set; }

        [DataMember]
        public String ErledigtBemerkung { get; set; }

        [DataMember]
        public Nullable<System.Int32> PflegeleistungID { get; set; }

        [DataMember]
        public Nullable<System.Int32> PL_ZeitID { get; set; }

        [DataMember]
        public Nullable<DateTimeOffset> SollVon { get; set; }

        [DataMember]
        public Nullable<DateTimeOffset> SollBis { get; set; }

        [DataMember]
        public Nullable<int> SollDauer { get; set; }

        [DataMember]
        public string VerlaufBemerkung { get; set; }

        [DataMember]
        public Nullable<System.Int32> MedikationID { get; set; }

        [DataMember]
        public Nullable<System.Int32> MED_ZeitID { get; set; }

        [DataMember]
        public Nullable<System.Int32> VerordnungID { get; set; }

        [DataMember]
        public Nullable<System.Int32> VERORD_ZeitID { get; set; }

        [DataMember]
        public Nullable<System.Int32> InjektionID { get; set; }

        [DataMember]
        public Nullable<System.Int32> INJ_ZeitID { get; set; }

        [DataMember]
        public Nullable<decimal> Menge { get; set; }

        [DataMember]
        public Nullable<decimal> SollMenge { get; set; }

        [DataMember]
        public Nullable<System.Int32> PflegeberichtID { get; set; }

        [DataMember]
        public String PlanungTyp { get; set; }

        [DataMember]
        public Nullable<System.Int32> ErledigtID { get; set; }

        [DataMember]
        public Nullable<System.Int32> AbrechenbarID { get; set; }

        [DataMember]
        public Nullable<System.Int32> MitarbQualifID { get; set; }

        [DataMember]
        public Nullable<System.Int32> LeistungGruppeID { get; set; }

        [DataMember]
        public Nullable<System.Int32> MassnahmentypID { get; set; }

        [DataMember]
        public String Begrundung { get; set; }

        [DataMember]
        public Nullable<System.Int32> MitwirkungBewohnerID { get; set; }

        [DataMember]
        public String MitwirkungBewohnerErlauterung { get; set; }

        [DataMember]
        public Nullable<System.Int32> AnwesenheitID { get; set; }

        [DataMember]
        public Nullable<System.Int32> MaterialID { get; set; }

        [DataMember]
        public String ErfassungsTyp { get; set; }

        [DataMember]
        public Nullable<Guid> ReiterTypID { get; set; }

        /// <summary>
        /// Optional nested report serialized inside this step; it can be null.
        /// </summary>
        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }
        
        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public String LoschBemerkung { get; set; }

    }
    #endregion

    #region Planung
    /// <summary>
    /// Holds the fields of every planning type in one contract. A consumer must read PlaningType
    /// first, because GetPflegeleistungRR leaves the fields of the other types null.
    /// </summary>
    [DataContract]
    public class PlaningDescriptor
    {
        [DataMember]
        public PlaningTypeEnum PlaningType { get; set; }

        [DataMember]
        public Decimal? BedarfMenge { get; set; }

        [DataMember]
        public Decimal? BedarfMaxMenge { get; set; }

        [DataMember]
        public String BedarfBemerkung { get; set; }

        [DataMember]
        public Nullable<Int32> IntervalEinheitID { get; set; }

        [DataMember]
        public Nullable<Int32> Intervall { get; set; }

        /// <summary>
        /// Nullable TimeSpan bounds used with the interval type; the factory copies both only when
        /// the type is Intervall.
        /// </summary>
        [DataMember]
        public Nullable<TimeSpan> IntervallVon { get; set; }

        [DataMember]
        public Nullable<TimeSpan> IntervallBis { get; set; }

        [DataMember]
        public Nullable<Decimal> IntervallMenge { get; set; }

        [DataMember]
        public Nullable<Boolean> ZeitPunkt { get; set; }

        /// <summary>
        /// Shared by the interval type: the factory fills it from the BO's interval-specific shift
        /// ID.
        /// </summary>
        [DataMember]
        public Nullable<Int32> SchichtID { get; set; }

        /// <summary>
        /// Seven nullable weekday flags, Mo through So, set only for the table planning type.
        /// </summary>
        [DataMember]
        public Nullable<Boolean> TabelleMo { get; set; }

        [DataMember]
        public Nullable<Boolean> TabelleDi { get; set; }

        [DataMember]
        public Nullable<Boolean> TabelleMi { get; set; }

        [DataMember]
        public Nullable<Boolean> TabelleDo { get; set; }

        [DataMember]
        public Nullable<Boolean> TabelleFr { get; set; }

        [DataMember]
        public Nullable<Boolean> TabelleSa { get; set; }

        [DataMember]
        public Nullable<Boolean> TabelleSo { get; set; }

        /// <summary>
        /// For the table type the factory always supplies a list, possibly empty; for every other
        /// type it stays null.
        /// </summary>
        [DataMember]
        public List<PlaningTimeTableItem> ZeitTabelle { get; set; }

        /// <summary>
        /// GetPflegeleistungRR never fills this list, so it is null on objects that factory builds.
        /// </summary>
        [DataMember]
        public List<PlaningCustomTableItem> CustomTabelle { get; set; }


        /// <summary>
        /// Unlike PlaningTimeTableItem, its Von and Bis are full DateTimeOffset values, so each row
        /// carries a concrete date and offset rather than a TimeSpan.
        /// </summary>
        [DataContract]
        public class PlaningCustomTableItem
        {
            [DataMember]
            public int ID { get; set; }

            [DataMember]
            public Guid GlobalID { get; set; }

            [DataMember]
            public int SchichtID { get; set; }

            [DataMember]
            public DateTimeOffset Von { get; set; }

            [DataMember]
            public DateTimeOffset Bis { get; set; }

            [DataMember]
            public decimal Menge { get; set; }
        }

        /// <summary>
        /// Rows copied by the factory get SchichtID, Von, Bis, Menge and ZeitPunkt; ID and GlobalID
        /// are not copied and keep their default values.
        /// </summary>
        [DataContract]
        public class PlaningTimeTableItem
        {
            [DataMember]
            public int ID { get; set; }

            [DataMember]
            public Guid GlobalID { get; set; }

            [DataMember]
            public int SchichtID { get; set; }

            [DataMember]
            public TimeSpan Von { get; set; }

            [DataMember]
            public TimeSpan Bis { get; set; }

            [DataMember]
            public decimal Menge { get; set; }

            [DataMember]
            public bool ZeitPunkt { get; set; }
        }
    }
    #endregion

    /// <summary>
    /// Static conversions from business objects to the serializable types above; no state is kept
    /// between calls, and each call returns a new object.
    /// </summary>
    public static class RRFactory
    {
        #region Pflegebericht
        /// <summary>
        /// Reads every value from pb.BO, so pb must not be null or a NullReferenceException is
        /// thrown.
        /// </summary>
        public static PflegeberichtRR GetPflegeberichtRR(PflegeberichtBO pb)
        {
            PflegeberichtRR rr = new PflegeberichtRR()
            {
                GlobalID = pb.BO.GlobalID,
                ID = pb.BO.ID,
                ReiterTypID = pb.BO.ReiterTypID,
                BewohnerID = pb.BO.BewohnerID,
                EreignisDatum = pb.BO.EreignisDatum,
                EreignisDatum2 = pb.BO.EreignisDatum2,
                EreignisCode = pb.BO.EreignisCode,
                EreignisBemerkung = pb.BO.EreignisBemerkung,
                AktionCode = pb.BO.AktionCode,
                AktionBemerkung = pb.BO.AktionBemerkung,
                BesondCode = pb.BO.BesondCode,
                BesondBemerkung = pb.BO.BesondBemerkung,
                IsActive = pb.BO.IsActive,
                AnordnungID = pb.BO.AnordnungID,
                MassnahmenID = pb.BO.MassnahmenID,
                MassnahmenBemerkung = pb.BO.MassnahmenBemerkung,
                MassnahmenDauer = pb.BO.MassnahmenDauer,
                MassnahmenErledigt = pb.BO.MassnahmenErledigt,
                IQPMassnahmeCode = pb.BO.IQPMassnahmeCode,
                IQPMassnahmeBeschreibung = pb.BO.IQPMassnahmeBeschreibung,
                BedarfMedikamentID = pb.BO.MedikamentID,
                MedikamentID = pb.BO.MedikamentID,
                MedikamentBemerkung = pb.BO.MedikamentBemerkung,
                MedikamentDauer = pb.BO.MedikamentDauer,
                ReferenceFrom = pb.BO.ReferenceFrom,
                ReferenceGuid = pb.BO.ReferenceGuid,
                LoschBemerkung = pb.BO.LoschBemerkung,
                CreatedOn = pb.BO.CreatedOn,
                ModifiedOn = pb.BO.ModifiedOn,
                CreatedBy = pb.BO.CreatedBy,
                ModifiedBy = pb.BO.ModifiedBy
            };
            return rr;
        }
        #endregion

        #region Leistung
        /// <summary>
        /// Builds the result in three stages: copy the flat fields, fill the descriptor by planning
        /// type, then attach the nested report and the audit values.
        /// </summary>
        public static PflegeleistungRR GetPflegeleistungRR(PflegeleistungBO pl)
        {
            // The BO's planning type is converted through its text form, so it is matched by
            // member name or numeric text. For example, "Tabelle" yields PlaningTypeEnum.Tabelle.
            // If the text matches nothing, TryParse returns false, which is ignored here, and
            // planingType keeps the enum's default value zero, which selects whichever member has
            // that value, if any.
            PlaningTypeEnum planingType;
            Enum.TryParse(pl.BO.PlaningType.ToString(), out planingType);

            PflegeleistungRR rr = new PflegeleistungRR()
            {
                ID = pl.BO.ID,
                GlobalID = pl.BO.GlobalID,
                BewohnerID = pl.BO.BewohnerID,
                ReiterTypID = pl.BO.ReiterTypID,
                Zeitpunkt = pl.BO.Zeitpunkt,
                MassnahmeID = pl.BO.MassnahmeID,
                AssessKritProblZielID = pl.BO.AssessKritProblZielID,
                Dauer = pl.BO.Dauer,
                Beschreibung = pl.BO.Beschreibung,
                Begrundung = pl.BO.Begrundung,
                Von = pl.BO.Von,
                Bis = pl.BO.Bis,
                AufDauer = pl.BO.AufDauer,
                KriterienID = pl.BO.KriterienID,
                UnterkriterienID = pl.BO.UnterkriterienID,
                Problem = pl.BO.Problem,
                Ressourcen = pl.BO.Ressourcen,
                Ziel = pl.BO.Ziel,
                ExternalZielID = pl.BO.ExternalZielID,
                ExternalZiel = pl.BO.ExternalZiel,
                ZielUberprufungDatum = pl.BO.ZielUberprufungDatum,
                AbgesetztDatum = pl.BO.AbgesetztDatum,
                AbgesetztID = pl.BO.AbgesetztID,
                AbgesetztBemerkung = pl.BO.AbgesetztBemerkung,
                VorzeitigDatum = pl.BO.VorzeitigDatum,
                VorzeitigID = pl.BO.VorzeitigID,
                VorzeitigBemerkung = pl.BO.VorzeitigBemerkung,
                Gultig = pl.BO.Gultig,
                VerlaufIntervall = pl.BO.VerlaufIntervall,
                MitarbQualifID = pl.BO.MitarbQualifID,
                LeistungGruppeID = pl.BO.LeistungGruppeID,
                MassnahmentypID = pl.BO.MassnahmentypID,
                AbrechenbarID = pl.BO.AbrechenbarID,
                MitwirkungBewohnerID = pl.BO.MitwirkungBewohnerID,
                AnwesenheitID = pl.BO.AnwesenheitID,
                BeobachtungstypID = pl.BO.BeobachtungstypID,
                BeobachtungVerhaltenID = pl.BO.BeobachtungVerhaltenID,
                BeobachtungVerlauf = pl.BO.BeobachtungVerlauf,
                PunktVerlaufBeschreibung = pl.BO.PunktVerlaufBeschreibung,
                ZeitfensterBeschreibung = pl.BO.ZeitfensterBeschreibung,
                LNErfassungsTyp = pl.BO.LNErfassungsTyp,
                PlaningDescription = new PlaningDescriptor()
                {
                    PlaningType = planingType,
                },
                LoschBemerkung = pl.BO.LoschBemerkung,
                IsActive = pl.BO.IsActive,
            };

            // massnahmen
            switch (rr.PlaningDescription.PlaningType)
            {
                // Only the three handled planning types get extra fields; any other value leaves
                // the descriptor holding just PlaningType. Bedarf copies amount, maximum amount
                // and remark, leaving interval and table fields null.
                case PlaningTypeEnum.Bedarf:
                    rr.PlaningDescription.BedarfMenge = pl.BO.BedarfMenge;
                    rr.PlaningDescription.BedarfMaxMenge = pl.BO.BedarfMaxMenge;
                    rr.PlaningDescription.BedarfBemerkung = pl.BO.BedarfBemerkung;
                    break;
                // The BO's interval-specific shift ID and point-in-time flag are written into the
                // descriptor's shared SchichtID and ZeitPunkt fields.
                case PlaningTypeEnum.Intervall:
                    rr.PlaningDescription.Intervall = pl.BO.Intervall;
                    rr.PlaningDescription.IntervalEinheitID = pl.BO.IntervallEinheitID;
                    rr.PlaningDescription.SchichtID = pl.BO.IntervallSchichtID;
                    rr.PlaningDescription.IntervallVon = pl.BO.IntervallVon;
                    rr.PlaningDescription.IntervallBis = pl.BO.IntervallBis;
                    rr.PlaningDescription.IntervallMenge = pl.BO.IntervallMenge;
                    rr.PlaningDescription.ZeitPunkt = pl.BO.IntervallZeitPunkt;
                    break;
                // The weekday flags come from pl.BO, while the time rows below come from
                // pl.PlanDescriptor.
                case PlaningTypeEnum.Tabelle:
                    rr.PlaningDescription.TabelleMo = pl.BO.TabelleMo;
                    rr.PlaningDescription.TabelleDi = pl.BO.TabelleDi;
                    rr.PlaningDescription.TabelleMi = pl.BO.TabelleMi;
                    rr.PlaningDescription.TabelleDo = pl.BO.TabelleDo;
                    rr.PlaningDescription.TabelleFr = pl.BO.TabelleFr;
                    rr.PlaningDescription.TabelleSa = pl.BO.TabelleSa;
                    rr.PlaningDescription.TabelleSo = pl.BO.TabelleSo;
                    // The list is created before the null check, so the table type always carries
                    // a list; a null source table yields an empty list rather than null.
                    rr.PlaningDescription.ZeitTabelle = new List<PlaningDescriptor.PlaningTimeTableItem>();
                    // Only the ZeitTabelle list is null-checked; pl.PlanDescriptor itself must be
                    // non-null or this line throws.
                    if (pl.PlanDescriptor.ZeitTabelle != null)
                    {
                        // Rows with zero Menge are dropped and the rest keep their order; for
                        // example, source rows with Menge 1, 0 and 2.5 give two entries, 1 and
                        // 2.5.
                        foreach (var item in pl.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != 0))
                        {
                            PlaningDescriptor.PlaningTimeTableItem tti = new PlaningDescriptor.PlaningTimeTableItem();
                            tti.SchichtID = item.SchichtID;
                            tti.Von = item.Von;
                            tti.Bis = item.Bis;
                            tti.Menge = item.Menge;
                            tti.ZeitPunkt = item.Zeitpunkt;
                            rr.PlaningDescription.ZeitTabelle.Add(tti);
                        }
                    }
                    break;
            }

            // The nested report is converted by the same factory, which reads its own BO, so the
            // nested copy carries that report's audit values, not this service's.
            if (pl.Pflegebericht != null)
            {
                rr.Pflegebericht = RRFactory.GetPflegeberichtRR(pl.Pflegebericht);
            }

            // Audit values are copied last, from pl.BO, after the descriptor and nested report are
            // in place; none of the earlier steps read them.
            rr.CreatedOn = pl.BO.CreatedOn;
            rr.ModifiedOn = pl.BO.ModifiedOn;
            rr.CreatedBy = pl.BO.CreatedBy;
            rr.ModifiedBy = pl.BO.ModifiedBy;

            return rr;
        }
        #endregion
    }
}
