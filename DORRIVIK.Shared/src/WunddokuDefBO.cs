/*
 * Holds one wound documentation entry for a resident: dates, wound number and position,
 * measurements, lookup IDs for wound findings and care steps, and free-text remarks, all marked
 * for data-contract serialization. Each property setter follows one pattern: it compares with the
 * current value, returns early when equal, and otherwise stores into the backing field and raises
 * a change notification under the property's name. Data enters through the Merge overloads:
 * Merge(Object) and the constructor route a resource representation to
 * Merge(ResourceRepresentationBase), which runs the base merge and then accepts only WunddokuRR,
 * whose fields Merge(WunddokuRR) copies one by one through the setters.
 */
using System;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Wunddokumentationen für Bewohner
    /// </summary>
    /// <remarks>
    /// Änderungsdatum: 2019.03.07
    /// </remarks>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {WundNr} {WunddokuDatum} - {GultigVonDatum} - {GultigBisDatum}")]
    public class WunddokuDefBO : EDKMBOBase<int>
	{
        /// <summary>
        /// Own fields start at their type defaults: BewohnerID 0, WunddokuDatum
        /// default(DateTimeOffset), both flags false and every nullable member null.
        /// </summary>
        public WunddokuDefBO()
        {
        }
        /// <summary>
        /// Calls the virtual Merge(ResourceRepresentationBase) during construction, so the base
        /// merge runs first; any representation other than WunddokuRR then throws
        /// NotSupportedException out of the constructor.
        /// </summary>
        public WunddokuDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }
        #region eigene Eigenschaften
        /// <summary>
        /// SQLite's Indexed attribute puts a database index on this column; the resident ID is
        /// stored as given and is not checked here.
        /// </summary>
        [DataMember, Indexed]
        public int BewohnerID
        {
            get { return _bewohnerID; }
            set
            {
                // Comparing before storing means that reassigning the same value raises no
                // notification; every setter in this class uses this guard, so listeners only see
                // real changes.
                if (BewohnerID == value) return;
                _bewohnerID = value;
                OnPropertyChanged("BewohnerID");
            }
        }
        int _bewohnerID;

        /// <summary>
        /// This reference field is of kind Reiter rather than a LookUpTypeEnum list, and it is the
        /// only Guid-typed ID in the class.
        /// </summary>
        [DataMember, ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set
            {
                // Lifted equality on Guid? treats null against null as equal and returns early,
                // while null against any Guid counts as a change.
                if (ReiterTypID == value) return;
                _reiterTypID = value;
                OnPropertyChanged("ReiterTypID");
            }
        }
        Guid? _reiterTypID;

        /// <summary>
        /// Datum der Wunddokumentation
        /// </summary>
        [DataMember]
        public DateTimeOffset WunddokuDatum
        {
            get { return _wunddokuDatum; }
            set
            {
                // DateTimeOffset equality compares the UTC instant, so assigning the same moment
                // with another offset (10:00 +01:00 over 09:00 +00:00) returns early and the
                // stored offset stays the old one.
                if (WunddokuDatum == value) return;
                _wunddokuDatum = value;
                OnPropertyChanged("WunddokuDatum");
            }
        }
        /// <summary>
        /// Until a value is set, this holds DateTimeOffset.MinValue at offset zero.
        /// </summary>
        DateTimeOffset _wunddokuDatum;

        /// <summary>
        /// Nullable start of validity; no check relates it to GultigBisDatum, so either end may be
        /// null or set on its own.
        /// </summary>
        [DataMember]
        public DateTimeOffset? GultigVonDatum
        {
            get { return _gultigVonDatum; }
            set
            {
                if (GultigVonDatum == value) return;
                _gultigVonDatum = value;
                OnPropertyChanged("GultigVonDatum");
            }
        }
        DateTimeOffset? _gultigVonDatum;

        [DataMember]
        public DateTimeOffset? GultigBisDatum
        {
            get { return _gultigBisDatum; }
            set
            {
                if (GultigBisDatum == value) return;
                _gultigBisDatum = value;
                OnPropertyChanged("GultigBisDatum");
            }
        }
        DateTimeOffset? _gultigBisDatum;

        /// <summary>
        /// Stays null until a value is assigned or merged; nothing here derives it from the other
        /// dates.
        /// </summary>
        [DataMember]
        public DateTimeOffset? VerheiltDatum
        {
            get { return _verheiltDatum; }
            set
            {
                if (VerheiltDatum == value) return;
                _verheiltDatum = value;
                OnPropertyChanged("VerheiltDatum");
            }
        }
        DateTimeOffset? _verheiltDatum;

        /// <summary>
        /// Nullable wound number; this class does not check it for uniqueness per resident.
        /// </summary>
        [DataMember]
        public int? WundNr
        {
            get { return _wundNr; }
            set
            {
                if (WundNr == value) return;
                _wundNr = value;
                OnPropertyChanged("WundNr");
            }
        }
        int? _wundNr;

        /// <summary>
        /// WundX and WundY are nullable integer coordinates taken as given; no range is enforced
        /// here, and one may be set while the other stays null.
        /// </summary>
        [DataMember]
        public int? WundX
        {
            get { return _wundX; }
            set
            {
                if (WundX == value) return;
                _wundX = value;
                OnPropertyChanged("WundX");
            }
        }
        int? _wundX;

        [DataMember]
        public int? WundY
        {
            get { return _wundY; }
            set
            {
                if (WundY == value) return;
                _wundY = value;
                OnPropertyChanged("WundY");
            }
        }
        int? _wundY;

        /// <summary>
        /// ReferenceField ties the ID to the Wundtyp lookup list, but the setter stores any integer
        /// without checking that it exists there; the same holds for every lookup-backed ID below.
        /// </summary>
        [DataMember, ReferenceField(LookUpTypeEnum.Wundtyp)]
        public int? WundtypID
        {
            get { return _wundtypID; }
            set
            {
                if (WundtypID == value) return;
                _wundtypID = value;
                OnPropertyChanged("WundtypID");
            }
        }
        int? _wundtypID;

        [DataMember, ReferenceField(LookUpTypeEnum.WundHerkunft)]
        public int? HerkunfttypID
        {
            get { return _herkunfttypID; }
            set
            {
                if (HerkunfttypID == value) return;
                _herkunfttypID = value;
                OnPropertyChanged("HerkunfttypID");
            }
        }
        int? _herkunfttypID;

        /// <summary>
        /// Free text stored as given, null included; no length limit is applied here.
        /// </summary>
        [DataMember]
        public String LokalisationBemerkung
        {
            get { return _lokalisationBemerkung; }
            set
            {
                // String == is ordinal and case-sensitive, so "a" over "A" counts as a change, and
                // null and the empty string are different values.
                if (LokalisationBemerkung == value) return;
                _lokalisationBemerkung = value;
                OnPropertyChanged("LokalisationBemerkung");
            }
        }
        String _lokalisationBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundKlassifikation)]
        public int? KlassifikationID
        {
            get { return _klassifikationID; }
            set
            {
                if (KlassifikationID == value) return;
                _klassifikationID = value;
                OnPropertyChanged("KlassifikationID");
            }
        }
        int? _klassifikationID;

        /// <summary>
        /// Decimal equality compares the numeric value, not the scale: assigning 2.50 over 2.5
        /// returns early, so the stored scale stays the old one.
        /// </summary>
        [DataMember]
        public decimal? Flache
        {
            get { return _flache; }
            set
            {
                if (Flache == value) return;
                _flache = value;
                OnPropertyChanged("Flache");
            }
        }
        decimal? _flache;

        /// <summary>
        /// Unit for Flache, stored separately from the amount; the two are not checked against each
        /// other.
        /// </summary>
        [DataMember, ReferenceField(LookUpTypeEnum.WundFlacheEinheit)]
        public int? FlacheEinheitID
        {
            get { return _flacheEinheitID; }
            set
            {
                // Both sides are converted to decimal? before comparing; int to decimal is exact,
                // so the outcome matches a direct int? comparison: 3 against 3 is equal, and null
                // against 3 is a change.
                if ((decimal?)FlacheEinheitID == (decimal?)value) return;
                _flacheEinheitID = value;
                OnPropertyChanged("FlacheEinheitID");
            }
        }
        int? _flacheEinheitID;

        [DataMember]
        public String FlacheBemerkung
        {
            get { return _flacheBemerkung; }
            set
            {
                if (FlacheBemerkung == value) return;
                _flacheBemerkung = value;
                OnPropertyChanged("FlacheBemerkung");
            }
        }
        String _flacheBemerkung;

        /// <summary>
        /// Depth amount, compared like Flache, so assigning 1.00 over 1.0 raises nothing.
        /// </summary>
        [DataMember]
        public decimal? Tiefe
        {
            get { return _tiefe; }
            set
            {
                if (Tiefe == value) return;
                _tiefe = value;
                OnPropertyChanged("Tiefe");
            }
        }
        decimal? _tiefe;

        [DataMember, ReferenceField(LookUpTypeEnum.WundTiefeEinheit)]
        public int? TiefeEinheitID
        {
            get { return _tiefeEinheitID; }
            set
            {
                // Uses the same decimal? conversion as FlacheEinheitID, with the same result as
                // comparing the int? values directly.
                if ((decimal?)TiefeEinheitID == (decimal?)value) return;
                _tiefeEinheitID = value;
                OnPropertyChanged("TiefeEinheitID");
            }
        }
        int? _tiefeEinheitID;

        [DataMember]
        public String TiefeBemerkung
        {
            get { return _tiefeBemerkung; }
            set
            {
                if (TiefeBemerkung == value) return;
                _tiefeBemerkung = value;
                OnPropertyChanged("TiefeBemerkung");
            }
        }
        String _tiefeBemerkung;

        /// <summary>
        /// Non-nullable flag, so false is both the default and an explicit answer; unlike the
        /// nullable IDs, it has no unset state.
        /// </summary>
        [DataMember]
        public Boolean Tachenbildung
        {
            get { return _tachenbildung; }
            set
            {
                if (Tachenbildung == value) return;
                _tachenbildung = value;
                OnPropertyChanged("Tachenbildung");
            }
        }
        Boolean _tachenbildung;

        [DataMember]
        public Boolean Unterminierung
        {
            get { return _unterminierung; }
            set
            {
                if (Unterminierung == value) return;
                _unterminierung = value;
                OnPropertyChanged("Unterminierung");
            }
        }
        Boolean _unterminierung;

        /// <summary>
        /// Each lookup ID from here through EinbindenID follows the WundtypID pattern: it is
        /// nullable and accepts any integer.
        /// </summary>
        [DataMember, ReferenceField(LookUpTypeEnum.WundNekrose)]
        public int? NekroseID
        {
            get { return _nekroseID; }
            set
            {
                if (NekroseID == value) return;
                _nekroseID = value;
                OnPropertyChanged("NekroseID");
            }
        }
        int? _nekroseID;

        [DataMember, ReferenceField(LookUpTypeEnum.WundInfektZeich)]
        public int? InfektionzeichenID
        {
            get { return _infektionzeichenID; }
            set
            {
                if (InfektionzeichenID == value) return;
                _infektionzeichenID = value;
                OnPropertyChanged("InfektionzeichenID");
            }
        }
        int? _infektionzeichenID;

        [DataMember, ReferenceField(LookUpTypeEnum.WundExsudation)]
        public int? ExsudationID
        {
            get { return _exsudationID; }
            set
            {
                if (ExsudationID == value) return;
                _exsudationID = value;
                OnPropertyChanged("ExsudationID");
            }
        }
        int? _exsudationID;

        [DataMember, ReferenceField(LookUpTypeEnum.WundGranulation)]
        public int? GranulationID
        {
            get { return _granulationID; }
            set
            {
                if (GranulationID == value) return;
                _granulationID = value;
                OnPropertyChanged("GranulationID");
            }
        }
        int? _granulationID;

        [DataMember, ReferenceField(LookUpTypeEnum.WundEpithelbildung)]
        public int? EpithelbildungID
        {
            get { return _epithelbildungID; }
            set
            {
                if (EpithelbildungID == value) return;
                _epithelbildungID = value;
                OnPropertyChanged("EpithelbildungID");
            }
        }
        int? _epithelbildungID;

        [DataMember, ReferenceField(LookUpTypeEnum.WundGeruch)]
        public int? WundgeruchID
        {
            get { return _wundgeruchID; }
            set
            {
                if (WundgeruchID == value) return;
                _wundgeruchID = value;
                OnPropertyChanged("WundgeruchID");
            }
        }
        /// <summary>
        /// Declared public, unlike most backing fields here, so code outside the class can write it
        /// directly; such a write passes neither the equality guard nor OnPropertyChanged.
        /// </summary>
        public int? _wundgeruchID;

        [DataMember]
        public String WundgeruchBemerkung
        {
            get { return _wundgeruchBemerkung; }
            set
            {
                if (WundgeruchBemerkung == value) return;
                _wundgeruchBemerkung = value;
                OnPropertyChanged("WundgeruchBemerkung");
            }
        }
        String _wundgeruchBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundUmgebung)]
        public int? WundumgebungID
        {
            get { return _wundumgebungID; }
            set
            {
                if (WundumgebungID == value) return;
                _wundumgebungID = value;
                OnPropertyChanged("WundumgebungID");
            }
        }
        int? _wundumgebungID;

        [DataMember]
        public String WundpflegeBemerkung
        {
            get { return _wundpflegeBemerkung; }
            set
            {
                if (WundpflegeBemerkung == value) return;
                _wundpflegeBemerkung = value;
                OnPropertyChanged("WundpflegeBemerkung");
            }
        }
        String _wundpflegeBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundReinigung)]
        public int? WundreinigungID
        {
            get { return _wundreinigungID; }
            set
            {
                if (WundreinigungID == value) return;
                _wundreinigungID = value;
                OnPropertyChanged("WundreinigungID");
            }
        }
        int? _wundreinigungID;

        [DataMember]
        public String WundreinigungBemerkung
        {
            get { return _wundreinigungBemerkung; }
            set
            {
                if (WundreinigungBemerkung == value) return;
                _wundreinigungBemerkung = value;
                OnPropertyChanged("WundreinigungBemerkung");
            }
        }
        String _wundreinigungBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundLokDesinf)]
        public int? LokaleDesinfektionID
        {
            get { return _lokaleDesinfektionID; }
            set
            {
                if (LokaleDesinfektionID == value) return;
                _lokaleDesinfektionID = value;
                OnPropertyChanged("LokaleDesinfektionID");
            }
        }
        int? _lokaleDesinfektionID;

        [DataMember]
        public String LokaleDesinfektionBemerkung
        {
            get { return _lokaleDesinfektionBemerkung; }
            set
            {
                if (LokaleDesinfektionBemerkung == value) return;
                _lokaleDesinfektionBemerkung = value;
                OnPropertyChanged("LokaleDesinfektionBemerkung");
            }
        }
        String _lokaleDesinfektionBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundFuller)]
        public int? WundfullerID
        {
            get { return _wundfullerID; }
            set
            {
                if (WundfullerID == value) return;
                _wundfullerID = value;
                OnPropertyChanged("WundfullerID");
            }
        }
        /// <summary>
        /// Also public, so a direct write skips OnPropertyChanged just as with _wundgeruchID.
        /// </summary>
        public int? _wundfullerID;

        [DataMember]
        public String WundfullerBemerkung
        {
            get { return _wundfullerBemerkung; }
            set
            {
                if (WundfullerBemerkung == value) return;
                _wundfullerBemerkung = value;
                OnPropertyChanged("WundfullerBemerkung");
            }
        }
        String _wundfullerBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundAbdecker)]
        public int? WundabdeckerID
        {
            get { return _wundabdeckerID; }
            set
            {
                if (WundabdeckerID == value) return;
                _wundabdeckerID = value;
                OnPropertyChanged("WundabdeckerID");
            }
        }
        int? _wundabdeckerID;

        [DataMember]
        public String WundabdeckerBemerkung
        {
            get { return _wundabdeckerBemerkung; }
            set
            {
                if (WundabdeckerBemerkung == value) return;
                _wundabdeckerBemerkung = value;
                OnPropertyChanged("WundabdeckerBemerkung");
            }
        }
        String _wundabdeckerBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundVakuumversiegelung)]
        public int? VakuumversiegelungID
        {
            get { return _vakuumversiegelungID; }
            set
            {
                if (VakuumversiegelungID == value) return;
                _vakuumversiegelungID = value;
                OnPropertyChanged("VakuumversiegelungID");
            }
        }
        int? _vakuumversiegelungID;

        [DataMember]
        public String VakuumversiegelungBemerkung
        {
            get { return _vakuumversiegelungBemerkung; }
            set
            {
                if (VakuumversiegelungBemerkung == value) return;
                _vakuumversiegelungBemerkung = value;
                OnPropertyChanged("VakuumversiegelungBemerkung");
            }
        }
        String _vakuumversiegelungBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundRandschutz)]
        public int? WundrandschutzID
        {
            get { return _wundrandschutzID; }
            set
            {
                if (WundrandschutzID == value) return;
                _wundrandschutzID = value;
                OnPropertyChanged("WundrandschutzID");
            }
        }
        int? _wundrandschutzID;

        [DataMember]
        public String WundrandschutzBemerkung
        {
            get { return _wundrandschutzBemerkung; }
            set
            {
                if (WundrandschutzBemerkung == value) return;
                _wundrandschutzBemerkung = value;
                OnPropertyChanged("WundrandschutzBemerkung");
            }
        }
        String _wundrandschutzBemerkung;

        [DataMember, ReferenceField(LookUpTypeEnum.WundEinbinden)]
        public int? EinbindenID
        {
            get { return _einbindenID; }
            set
            {
                if (EinbindenID == value) return;
                _einbindenID = value;
                OnPropertyChanged("EinbindenID");
            }
        }
        /// <summary>
        /// Public as well, so assigning it directly leaves listeners unaware of the change.
        /// </summary>
        public int? _einbindenID;

        [DataMember]
        public String EinbindenBemerkung
        {
            get { return _einbindenBemerkung; }
            set
            {
                if (EinbindenBemerkung == value) return;
                _einbindenBemerkung = value;
                OnPropertyChanged("EinbindenBemerkung");
            }
        }
        String _einbindenBemerkung;
        #endregion eigene Eigenschaften

        #region reserved
        /// <summary>
        /// Hides the base Copy with a typed result; the cast throws InvalidCastException if the
        /// base returns an object of another type, and Clone below works the same way.
        /// </summary>
        public new WunddokuDefBO Copy() { return (WunddokuDefBO)base.Copy(); }
        public new WunddokuDefBO Clone() { return (WunddokuDefBO)base.Clone(); }
        /// <summary>
        /// Entry point for untyped merges: representations go to the overload below, which is
        /// virtual so a subclass override is reached, and anything else goes to the base merge
        /// unchanged.
        /// </summary>
        public override void Merge(Object other)
        {
            if (other is ResourceRepresentationBase)
                Merge(other as ResourceRepresentationBase);
            else
                base.Merge(other);
        }
        /// <summary>
        /// Typed overload that hands straight to the base merge; this method copies no field
        /// itself.
        /// </summary>
        public void Merge(WunddokuDefBO other) { base.Merge(other); }
        public override void Merge(ResourceRepresentationBase rr)
        {
            // Runs before the type check, so the base merge has already been applied to the object
            // when a non-WunddokuRR then throws NotSupportedException.
            base.Merge(rr);
            if (rr is WunddokuRR)
                Merge(rr as WunddokuRR);
            else
                throw new NotSupportedException("Can merge only WunddokuRR");
        }
        /// <summary>
        /// Copies every own field, plus the base IDs, the activity flag and the deletion remark,
        /// from the representation through the public setters, so a notification fires only for
        /// each field whose value differs; if only Tiefe changed, a single Tiefe notification
        /// results. A null rr throws NullReferenceException at the first assignment.
        /// </summary>
        public void Merge(WunddokuRR rr)
        {
            GlobalID = rr.GlobalID;
            // ID and GlobalID are overwritten from the representation, so merging another entry's
            // data changes this object's identity as well.
            ID = rr.ID;
            ReiterTypID = rr.ReiterTypID;
            BewohnerID = rr.BewohnerID;
            WundNr = rr.WundNr;
            WundX = rr.WundX;
            WundY = rr.WundY;
            WunddokuDatum = rr.WunddokuDatum;
            GultigVonDatum = rr.GultigVonDatum;
            GultigBisDatum = rr.GultigBisDatum;
            VerheiltDatum = rr.VerheiltDatum;
            // Null IDs in the representation are copied as null and clear any value held here;
            // this merge never keeps a local value over the incoming one.
            WundtypID = rr.WundtypID;
            HerkunfttypID = rr.HerkunfttypID;
            LokalisationBemerkung = rr.LokalisationBemerkung;
            KlassifikationID = rr.KlassifikationID;
            Flache = rr.Flache;
            FlacheEinheitID = rr.FlacheEinheitID;
            FlacheBemerkung = rr.FlacheBemerkung;
            Tiefe = rr.Tiefe;
            TiefeEinheitID = rr.TiefeEinheitID;
            TiefeBemerkung = rr.TiefeBemerkung;
            // The flags are copied unconditionally too, so a false in the representation
            // overwrites a true here.
            Tachenbildung = rr.Tachenbildung;
            Unterminierung = rr.Unterminierung;
            NekroseID = rr.NekroseID;
            InfektionzeichenID = rr.InfektionzeichenID;
            ExsudationID = rr.ExsudationID;
            GranulationID = rr.GranulationID;
            EpithelbildungID = rr.EpithelbildungID;
            WundgeruchID = rr.WundgeruchID;
            WundgeruchBemerkung = rr.WundgeruchBemerkung;
            WundumgebungID = rr.WundumgebungID;
            WundpflegeBemerkung = rr.WundpflegeBemerkung;
            WundreinigungID = rr.WundreinigungID;
            WundreinigungBemerkung = rr.WundreinigungBemerkung;
            LokaleDesinfektionID = rr.LokaleDesinfektionID;
            LokaleDesinfektionBemerkung = rr.LokaleDesinfektionBemerkung;
            WundfullerID = rr.WundfullerID;
            WundfullerBemerkung = rr.WundfullerBemerkung;
            WundabdeckerID = rr.WundabdeckerID;
            WundabdeckerBemerkung = rr.WundabdeckerBemerkung;
            VakuumversiegelungID = rr.VakuumversiegelungID;
            VakuumversiegelungBemerkung = rr.VakuumversiegelungBemerkung;
            WundrandschutzID = rr.WundrandschutzID;
            WundrandschutzBemerkung = rr.WundrandschutzBemerkung;
            EinbindenID = rr.EinbindenID;
            EinbindenBemerkung = rr.EinbindenBemerkung;
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }
        #endregion reserved
    }
}
