/*
 * Describes one injection record for a BewohnerID: the medication, its duration, the FachPerson,
 * the Applikation look-ups, the Abgesetzt and Visiert data, and a plan whose detail fields depend
 * on PlaningType. Every property is a DataContract member whose setter raises PropertyChanged only
 * on a real change. Data comes in through Merge. The ResourceRepresentationBase overload runs the
 * base merge, accepts only an InjektionRR, and then copies its fields, filling the Bedarf,
 * Intervall or weekday Tabelle group according to the plan type. Typed Copy and Clone wrap the
 * base versions.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Diagnostics;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {MedikationDatum} - {PlaningType} - {MedikamentID} - {MedikamentBemerkung}")]
    public class InjektionDefBO : EDKMBOBase<int>
    {
        #region Properties

        /// <summary>
        /// Nullable IDs such as this one use null for "no reference"; lifted == treats null and
        /// null as equal, so assigning null twice raises no notification.
        /// </summary>
        Guid? _reiterTypID;
        [DataMember]
        [ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set
            {
                if (ReiterTypID == value)
                    return;

                _reiterTypID = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// [Indexed] has SQLite index BewohnerID, so all records with one BewohnerID can be fetched
        /// without a full scan.
        /// </summary>
        int _bewohnerID;
        [DataMember]
        [Indexed]
        public int BewohnerID
        {
            get { return _bewohnerID; }
            set
            {
                if (BewohnerID == value)
                    return;

                _bewohnerID = value;
                OnPropertyChanged();
            }
        }

        DateTimeOffset _injektionDatum;
        [DataMember]
        public DateTimeOffset InjektionDatum
        {
            get { return _injektionDatum; }
            set
            {
                if (InjektionDatum == value)
                    return;

                _injektionDatum = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// MedikamentID is tagged with the LeiKat reference type; MedikamentBemerkung below keeps
        /// free text beside it.
        /// </summary>
        int? _medikamentID;
        [DataMember]
        [ReferenceField(ReferenceFieldType.LeiKat)]
        public int? MedikamentID
        {
            get { return _medikamentID; }
            set
            {
                if (MedikamentID == value)
                    return;

                _medikamentID = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// [MaxLength(250)] sets the SQLite column length only; the setter itself neither truncates
        /// nor rejects longer strings.
        /// </summary>
        string _medikamentBemerkung;
        [DataMember]
        [MaxLength(250)]
        public string MedikamentBemerkung
        {
            get { return _medikamentBemerkung; }
            set 
            {
                // String == compares by value, so assigning an equal string held in a different
                // instance raises no notification.
                if (MedikamentBemerkung == value)
                    return;

                _medikamentBemerkung = value;
                OnPropertyChanged();
            }
        }

        bool _aufDauer;
        [DataMember]
        public bool AufDauer
        {
            get { return _aufDauer; }
            set
            {
                if (AufDauer == value)
                    return;

                _aufDauer = value;
                OnPropertyChanged();
            }
        }

        int? _dauer;
        [DataMember]
        [MaxLength(250)]
        public int? Dauer
        {
            get { return _dauer; }
            set
            {
                if (Dauer == value)
                    return;

                _dauer = value;
                OnPropertyChanged();
            }
        }

        string _dauerBemerkung;
        [DataMember]
        [MaxLength(250)]
        public string DauerBemerkung
        {
            get { return _dauerBemerkung; }
            set
            {
                if (DauerBemerkung == value)
                    return;

                _dauerBemerkung = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Von is a required DateTimeOffset while Bis is nullable, so Bis can stay null when no end
        /// is set.
        /// </summary>
        DateTimeOffset _von;
        [DataMember]
        public DateTimeOffset Von
        {
            get { return _von; }
            set
            {
                if (Von == value)
                    return;

                _von = value;
                OnPropertyChanged();
            }
        }

        DateTimeOffset? _bis;
        [DataMember]
        public DateTimeOffset? Bis
        {
            get { return _bis; }
            set
            {
                if (Bis == value)
                    return;

                _bis = value;
                OnPropertyChanged();
            }
        }

        int? _fachPersonID;
        [DataMember]
        [ReferenceField(ReferenceFieldType.FachPerson)]
        public int? FachPersonID
        {
            get { return _fachPersonID; }
            set
            {
                if (FachPersonID == value)
                    return;

                _fachPersonID = value;
                OnPropertyChanged();
            }
        }

        string _fachPersonBemerkung;
        [DataMember]
        [MaxLength(250)]
        public string FachPersonBemerkung
        {
            get { return _fachPersonBemerkung; }
            set
            {
                if (FachPersonBemerkung == value)
                    return;

                _fachPersonBemerkung = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// ApplikationID and ApplikationArtID are tagged with LookUpTypeEnum look-up lists rather
        /// than ReferenceFieldType entries.
        /// </summary>
        int? _applikationID;
        [DataMember]
        [ReferenceField(LookUpTypeEnum.Applikation)]
        public int? ApplikationID
        {
            get { return _applikationID; }
            set
            {
                if (ApplikationID == value)
                    return;

                _applikationID = value;
                OnPropertyChanged();
            }
        }

        int? _applikationArtID;
        [DataMember]
        [ReferenceField(LookUpTypeEnum.ApplikationArt)]
        public int? ApplikationArtID
        {
            get { return _applikationArtID; }
            set
            {
                if (ApplikationArtID == value)
                    return;

                _applikationArtID = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Abgesetzt date, ID and note are three separate nullable members; Merge copies each one
        /// from the InjektionRR without checking them against each other.
        /// </summary>
        DateTimeOffset? _abgesetztDatum;
        [DataMember]
        public DateTimeOffset? AbgesetztDatum
        {
            get { return _abgesetztDatum; }
            set
            {
                if (AbgesetztDatum == value)
                    return;

                _abgesetztDatum = value;
                OnPropertyChanged();
            }
        }

        int? _abgesetztID;
        [DataMember]
        public int? AbgesetztID
        {
            get { return _abgesetztID; }
            set
            {
                if (AbgesetztID == value)
                    return;

                _abgesetztID = value;
                OnPropertyChanged();
            }
        }

        string _abgesetztBemerkung;
        [DataMember]
        public string AbgesetztBemerkung
        {
            get { return _abgesetztBemerkung; }
            set
            {
                if (AbgesetztBemerkung == value)
                    return;

                _abgesetztBemerkung = value;
                OnPropertyChanged();
            }
        }

        DateTimeOffset? _visiertDatum;
        [DataMember]
        public DateTimeOffset? VisiertDatum
        {
            get { return _visiertDatum; }
            set
            {
                if (VisiertDatum == value)
                    return;

                _visiertDatum = value;
                OnPropertyChanged();
            }
        }

        int? _viesiertID;
        [DataMember]
        [ReferenceField(ReferenceFieldType.Mitarbeiter)]
        public int? VisiertID
        {
            get { return _viesiertID; }
            set
            {
                if (VisiertID == value)
                    return;

                _viesiertID = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is stored as an int, not as a PlaningTypeEnum; Merge casts between the two. The
        /// value selects which of the Bedarf, Intervall or Tabelle groups below Merge fills.
        /// </summary>
        int _planingType;
        [DataMember]
        public int PlaningType
        {
            get { return _planingType; }
            set
            {
                if (PlaningType == value)
                    return;

                _planingType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The Bedarf fields are written by Merge only when the plan type is Bedarf.
        /// </summary>
        decimal? _bedarfMenge;
        [DataMember]
        public decimal? BedarfMenge
        {
            get { return _bedarfMenge; }
            set
            {
                if (BedarfMenge == value)
                    return;

                _bedarfMenge = value;
                OnPropertyChanged();
            }
        }

        decimal? _bedarfMaxMenge;
        [DataMember]
        public decimal? BedarfMaxMenge
        {
            get { return _bedarfMaxMenge; }
            set
            {
                if (BedarfMaxMenge == value)
                    return;

                _bedarfMaxMenge = value;
                OnPropertyChanged();
            }
        }

        string _bedarfBemerkung;
        [DataMember]
        public string BedarfBemerkung
        {
            get { return _bedarfBemerkung; }
            set
            {
                if (BedarfBemerkung == value)
                    return;

                _bedarfBemerkung = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The Intervall fields are written by Merge only when the plan type is Intervall.
        /// </summary>
        int? _intervalSchichtID;
        [DataMember]
        [ReferenceField(ReferenceFieldType.Schicht)]
        public int? IntervallSchichtID
        {
            get { return _intervalSchichtID; }
            set
            {
                if (IntervallSchichtID == value)
                    return;

                _intervalSchichtID = value;
                OnPropertyChanged();
            }
        }

        int? _intervallEinheitID;
        [DataMember]
        [ReferenceField(LookUpTypeEnum.IntervallEinheit)]
        public int? IntervallEinheitID
        {
            get { return _intervallEinheitID; }
            set
            {
                if (IntervallEinheitID == value)
                    return;

                _intervallEinheitID = value;
                OnPropertyChanged();
            }
        }

        int? _intervall;
        [DataMember]
        public int? Intervall
        {
            get { return _intervall; }
            set
            {
                if (Intervall == value)
                    return;

                _intervall = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These are time-of-day bounds as TimeSpan, unlike the DateTimeOffset Von and Bis of the
        /// whole record.
        /// </summary>
        TimeSpan? _intervallVon;
        [DataMember]
        public TimeSpan? IntervallVon
        {
            get { return _intervallVon; }
            set
            {
                if (IntervallVon == value)
                    return;

                _intervallVon = value;
                OnPropertyChanged();
            }
        }

        TimeSpan? _intervallBis;
        [DataMember]
        public TimeSpan? IntervallBis
        {
            get { return _intervallBis; }
            set
            {
                if (IntervallBis == value)
                    return;

                _intervallBis = value;
                OnPropertyChanged();
            }
        }

        decimal? _intervallMenge;
        [DataMember]
        public decimal? IntervallMenge
        {
            get { return _intervallMenge; }
            set
            {
                if (IntervallMenge == value)
                    return;

                _intervallMenge = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Merge fills this from PlaningDescription.ZeitPunkt.
        /// </summary>
        bool? _intervallZeitPunkt;
        [DataMember]
        public bool? IntervallZeitPunkt
        {
            get { return _intervallZeitPunkt; }
            set
            {
                if (IntervallZeitPunkt == value)
                    return;

                _intervallZeitPunkt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// There is one nullable flag per weekday, Mo through So; Merge fills all seven only for
        /// the Tabelle plan type.
        /// </summary>
        bool? _tabelleMo;
        [DataMember]
        public bool? TabelleMo
        {
            get { return _tabelleMo; }
            set
            {
                if (TabelleMo == value)
                    return;

                _tabelleMo = value;
                OnPropertyChanged();
            }
        }

        bool? _tabelleDi;
        [DataMember]
        public bool? TabelleDi
        {
            get { return _tabelleDi; }
            set
            {
                if (TabelleDi == value)
                    return;

                _tabelleDi = value;
                OnPropertyChanged();
            }
        }

        bool? _tabelleMi;
        [DataMember]
        public bool? TabelleMi
        {
            get { return _tabelleMi; }
            set
            {
                if (TabelleMi == value)
                    return;

                _tabelleMi = value;
                OnPropertyChanged();
            }
        }

        bool? _tabelleDo;
        [DataMember]
        public bool? TabelleDo
        {
            get { return _tabelleDo; }
            set
            {
                if (TabelleDo == value)
                    return;

                _tabelleDo = value;
                OnPropertyChanged();
            }
        }

        bool? _tabelleFr;
        [DataMember]
        public bool? TabelleFr
        {
            get { return _tabelleFr; }
            set
            {
                if (TabelleFr == value)
                    return;

                _tabelleFr = value;
                OnPropertyChanged();
            }
        }

        bool? _tabelleSa;
        [DataMember]
        public bool? TabelleSa
        {
            get { return _tabelleSa; }
            set
            {
                if (TabelleSa == value)
                    return;

                _tabelleSa = value;
                OnPropertyChanged();
            }
        }

        bool? _tabelleSo;
        [DataMember]
        public bool? TabelleSo
        {
            get { return _tabelleSo; }
            set
            {
                if (TabelleSo == value)
                    return;

                _tabelleSo = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region ctors
        /// <summary>
        /// Leaves every field at its default: PlaningType 0, bools false, nullables null.
        /// </summary>
        public InjektionDefBO()
        {
        }

        /// <summary>
        /// Merge here dispatches to the override below, so passing anything other than an
        /// InjektionRR makes this constructor throw NotSupportedException.
        /// </summary>
        public InjektionDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }
        #endregion

        #region Merge
        /// <summary>
        /// Hands other to BOBase's Merge(object) overload; the two casts keep overload resolution
        /// from choosing this class's typed Merge methods.
        /// </summary>
        public void Merge(VerordnungDefBO other)
        {
            ((BOBase)this).Merge((object)other);
        }

        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs before the type check, so base.Merge has already run when the
            // exception below is thrown.
            base.Merge(rr);
            // as yields null for any other type, which sends the call to the throw; a null rr
            // reaches base.Merge first.
            var typedRR = rr as InjektionRR;
            if (typedRR != null)
                Merge(typedRR);
            else
                throw new NotSupportedException("Can merge only InjektionRR");
        }

        public void Merge(InjektionRR rr)
        {
            // These are plain copies in a fixed order; each one goes through its setter, so only
            // fields whose value differs raise PropertyChanged.
            ID = rr.ID;
            GlobalID = rr.GlobalID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            InjektionDatum = rr.InjektionDatum;
            MedikamentID = rr.MedikamentID;
            MedikamentBemerkung = rr.MedikamentBemerkung;
            AufDauer = rr.AufDauer;
            Dauer = rr.Dauer;
            DauerBemerkung = rr.DauerBemerkung;
            Von = rr.Von;
            Bis = rr.Bis;
            FachPersonID = rr.FachPersonID;
            FachPersonBemerkung = rr.FachPersonBemerkung;
            ApplikationID = rr.ApplikationID;
            ApplikationArtID = rr.ApplikationArtID;
            AbgesetztBemerkung = rr.AbgesetztBemerkung;
            AbgesetztDatum = rr.AbgesetztDatum;
            AbgesetztID = rr.AbgesetztID;
            VisiertDatum = rr.VisiertDatum;
            VisiertID = rr.VisiertID;
            // PlaningDescription is dereferenced here and in the switch, so a null
            // PlaningDescription throws NullReferenceException after the fields above have already
            // been copied.
            PlaningType = (int)rr.PlaningDescription.PlaningType;
            // IsActive and LoschBemerkung are base members and are also overwritten from rr.
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
            // Only the group matching the plan type is written, and the other groups keep what
            // they held. For example, merging an Intervall rr into an object that had Bedarf
            // values leaves BedarfMenge unchanged.
            switch ((PlaningTypeEnum)rr.PlaningDescription.PlaningType)
            {
                case PlaningTypeEnum.Bedarf:
                    BedarfMenge = rr.PlaningDescription.BedarfMenge;
                    BedarfMaxMenge = rr.PlaningDescription.BedarfMaxMenge;
                    BedarfBemerkung = rr.PlaningDescription.BedarfBemerkung;
                    break;
                case PlaningTypeEnum.Intervall:
                    Intervall = rr.PlaningDescription.Intervall;
                    IntervallEinheitID = rr.PlaningDescription.IntervalEinheitID;
                    // Source and target names differ here: SchichtID maps to IntervallSchichtID,
                    // IntervalEinheitID to IntervallEinheitID, and ZeitPunkt to
                    // IntervallZeitPunkt.
                    IntervallSchichtID = rr.PlaningDescription.SchichtID;
                    IntervallVon = rr.PlaningDescription.IntervallVon;
                    IntervallBis = rr.PlaningDescription.IntervallBis;
                    IntervallMenge = rr.PlaningDescription.IntervallMenge;
                    IntervallZeitPunkt = rr.PlaningDescription.ZeitPunkt;
                    break;
                case PlaningTypeEnum.Tabelle:
                    TabelleMo = rr.PlaningDescription.TabelleMo;
                    TabelleDi = rr.PlaningDescription.TabelleDi;
                    TabelleMi = rr.PlaningDescription.TabelleMi;
                    TabelleDo = rr.PlaningDescription.TabelleDo;
                    TabelleFr = rr.PlaningDescription.TabelleFr;
                    TabelleSa = rr.PlaningDescription.TabelleSa;
                    TabelleSo = rr.PlaningDescription.TabelleSo;
                    break;
                // Custom and any unknown plan type copy no plan fields; only PlaningType itself
                // was stored above.
                case PlaningTypeEnum.Custom:
                    break;
                default:
                    break;
            }           
        }

        #endregion

        #region Copy

        /// <summary>
        /// Creates a shallow copy of this instance and returns the new copy.
        /// </summary>
        /// <returns></returns>
        public new InjektionDefBO Copy()
        {
            // new hides the base Copy and casts the result to this class, assuming the base
            // returns an instance of the runtime type.
            return (InjektionDefBO)base.Copy();
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates a deep copy of this instance and returns the new clone.
        /// </summary>
        /// <returns></returns>
        public new InjektionDefBO Clone()
        {
            // Typed wrapper over the base Clone, with the same cast assumption as Copy.
            return (InjektionDefBO)base.Clone();
        }
        #endregion
    }
}
