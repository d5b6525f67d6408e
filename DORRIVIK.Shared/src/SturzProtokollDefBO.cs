/*
 * Defines SturzProtokollDefBO as a non-partial class. It has a block of backing fields, one
 * change-notifying property for each field, and Merge overloads that fill it from a
 * SturzProtokollRR. Data enters either through the constructor that takes a
 * ResourceRepresentationBase or through Merge(object); both lead to
 * Merge(ResourceRepresentationBase). That method lets the base merge run, then copies every
 * representation field through the public setters, so each changed value raises its own
 * PropertyChanged. Many lookup IDs, tagged with ReferenceField and a LookUpTypeEnum kind, sit
 * beside a free-text Bemerkung field.
 */
using System;
using System.Runtime.Serialization;
using DORRIVIK.Shared;
using System.Diagnostics;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    #region SturzProtokollDefBO
    [DataContract]
    [DebuggerDisplay("{GetType()} {SturzProtokollDatum}")]
    public class SturzProtokollDefBO : EDKMBOBase<int>
    {
        /// <summary>
        /// The first two backing fields are private and the rest are public. Code that writes a
        /// public field directly bypasses the setter, and no PropertyChanged is raised for that
        /// change.
        /// </summary>
        Guid? _reiterTypID;
        int _bewohnerID;
        /// <summary>
        /// Non-nullable, so a fresh instance holds default(DateTimeOffset) until it is set or
        /// merged.
        /// </summary>
        public DateTimeOffset _sturzProtokollDatum;
        public DateTimeOffset? _sturzZeitpunkt;
        public int? _hilfeLeistungsDauer;
        public int? _sturzOrtID;
        public string _sturzOrtBemerkung;
        public int? _sturzArtID;
        public string _sturzArtBemerkung;
        public int? _sturzUrsacheID;
        public string _sturzUrsacheBemerkung;
        public int? _verletzungArtID;
        public string _verletzungArtBemerkung;
        public int? _pflegeIntensitatID;
        public int? _bodenVerhaltnisID;
        public int? _schuhwerkID;
        public int? _bettNiveauID;
        public string _sturzBeschreibung;
        /// <summary>
        /// Plain bool flags default to false, so an unset flag and an explicit false look the same,
        /// unlike the nullable IDs where null marks no selection.
        /// </summary>
        public bool _sturzHosen;
        public int? _bettGitterID;
        public int? _rollenRaderID;
        public int? _sturzFolgenID;
        public string _sturzFolgenBemerkung;
        public int? _spitalEinweisID;
        public int? _risikoID;
        public bool _rufGlockErreichbar;
        public bool _lichtErreichbar;
        public bool _arztbericht;
        public string _arztberichtBemerkung;
        public bool _angehorigebericht;
        public string _angehorigeBemerkung;
        public bool _spitaleinweisung;
        public string _spitaleinweisungBemerkung;
        public int? _risikoMedikamentID;
        public string _risikoMedikamentBemerkung;
        public DateTimeOffset? _arztEintragDatum;
        public string _arztSturzFolgeBemerkung;
        public int? _arztDiagnoseID;
        public int? _sturzRoenID;
        public int? _sturzMarztID;
        public int? _sturzIntenID;
        public int? _sturzMangID;
        public int? _sturzMpdlID;
        public string _arztWeitereMassnahmen;

        /// <summary>
        /// Runs only the base constructor, so every field keeps its default: nulls for nullable
        /// values and strings, false for flags, and default(DateTimeOffset) for
        /// SturzProtokollDatum.
        /// </summary>
        public SturzProtokollDefBO() : base() { }

        /// <summary>
        /// Merges right after the base constructor, so a representation that is not a
        /// SturzProtokollRR makes construction throw NotSupportedException.
        /// </summary>
        public SturzProtokollDefBO(ResourceRepresentationBase rr) : base()
        {
            this.Merge(rr);
        }
        /// <summary>
        /// Guid? comparison treats null and null as equal, so setting an absent ReiterTypID again
        /// raises nothing.
        /// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set
            {
                if (ReiterTypID == value) return;
                _reiterTypID = value;
                OnPropertyChanged("ReiterTypID");
            }
        }
        /// <summary>
        /// Indexed has SQLite-net create an index on BewohnerID; the value stays 0 until it is set
        /// or merged.
        /// </summary>
        [DataMember]
        [Indexed]
        public int BewohnerID
        {
            get { return _bewohnerID; }
            set
            {
                if (BewohnerID == value) return;
                _bewohnerID = value;
                OnPropertyChanged("BewohnerID");
            }
        }
        /// <summary>
        /// Property names are passed here as string literals, not nameof. Renaming a property
        /// therefore also needs the matching string changed, or listeners keep receiving the old
        /// name.
        /// </summary>
        [DataMember]
        public DateTimeOffset SturzProtokollDatum
        {
            get { return _sturzProtokollDatum; }
            set
            {
                if (SturzProtokollDatum == value) return;
                _sturzProtokollDatum = value;
                OnPropertyChanged("SturzProtokollDatum");
            }
        }
        /// <summary>
        /// DateTimeOffset equality compares instants. For example, 14:00+02:00 set over 12:00+00:00
        /// counts as unchanged, so the stored offset stays +00:00 and nothing is raised.
        /// </summary>
        [DataMember]
        public DateTimeOffset? SturzZeitpunkt
        {
            get { return _sturzZeitpunkt; }
            set
            {
                if (SturzZeitpunkt == value) return;
                _sturzZeitpunkt = value;
                OnPropertyChanged("SturzZeitpunkt");
            }
        }
        /// <summary>
        /// Lifted int? equality: null to 0 counts as a change and raises, while 0 to 0 and null to
        /// null do not.
        /// </summary>
        [DataMember]
        public int? HilfeLeistungsDauer
        {
            get { return _hilfeLeistungsDauer; }
            set
            {
                if (HilfeLeistungsDauer == value) return;
                _hilfeLeistungsDauer = value;
                OnPropertyChanged("HilfeLeistungsDauer");
            }
        }
        /// <summary>
        /// ReferenceField names the SturzOrt lookup, and the wrapper resolves this ID to its
        /// Bezeichnung through the matching cache.
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzOrt)]
        public int? SturzOrtID
        {
            get { return _sturzOrtID; }
            set
            {
                if (SturzOrtID == value) return;
                _sturzOrtID = value;
                OnPropertyChanged("SturzOrtID");
            }
        }
        /// <summary>
        /// Ordinal string equality: a case change counts as a change, and an empty string replacing
        /// null also raises a notification.
        /// </summary>
        [DataMember]
        public string SturzOrtBemerkung
        {
            get { return _sturzOrtBemerkung; }
            set
            {
                if (SturzOrtBemerkung == value) return;
                _sturzOrtBemerkung = value;
                OnPropertyChanged("SturzOrtBemerkung");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzArt)]
        public int? SturzArtID
        {
            get { return _sturzArtID; }
            set
            {
                if (SturzArtID == value) return;
                _sturzArtID = value;
                OnPropertyChanged("SturzArtID");
            }
        }
        [DataMember]
        public string SturzArtBemerkung
        {
            get { return _sturzArtBemerkung; }
            set
            {
                if (SturzArtBemerkung == value) return;
                _sturzArtBemerkung = value;
                OnPropertyChanged("SturzArtBemerkung");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzUrsache)]
        public int? SturzUrsacheID
        {
            get { return _sturzUrsacheID; }
            set
            {
                if (SturzUrsacheID == value) return;
                _sturzUrsacheID = value;
                OnPropertyChanged("SturzUrsacheID");
            }
        }
        [DataMember]
        public string SturzUrsacheBemerkung
        {
            get { return _sturzUrsacheBemerkung; }
            set
            {
                if (SturzUrsacheBemerkung == value) return;
                _sturzUrsacheBemerkung = value;
                OnPropertyChanged("SturzUrsacheBemerkung");
            }
        }
        /// <summary>
        /// VerletzungArtID and the lookup IDs after it each name their own LookUpTypeEnum kind in
        /// ReferenceField but follow the same nullable setter pattern.
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.VerlArt)]
        public int? VerletzungArtID
        {
            get { return _verletzungArtID; }
            set
            {
                if (VerletzungArtID == value) return;
                _verletzungArtID = value;
                OnPropertyChanged("VerletzungArtID");
            }
        }
        [DataMember]
        public string VerletzungArtBemerkung
        {
            get { return _verletzungArtBemerkung; }
            set
            {
                if (VerletzungArtBemerkung == value) return;
                _verletzungArtBemerkung = value;
                OnPropertyChanged("VerletzungArtBemerkung");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.PflInten)]
        public int? PflegeIntensitatID
        {
            get { return _pflegeIntensitatID; }
            set
            {
                if (PflegeIntensitatID == value) return;
                _pflegeIntensitatID = value;
                OnPropertyChanged("PflegeIntensitatID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.BodenV)]
        public int? BodenVerhaltnisID
        {
            get { return _bodenVerhaltnisID; }
            set
            {
                if (BodenVerhaltnisID == value) return;
                _bodenVerhaltnisID = value;
                OnPropertyChanged("BodenVerhaltnisID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SchuhW)]
        public int? SchuhwerkID
        {
            get { return _schuhwerkID; }
            set
            {
                if (SchuhwerkID == value) return;
                _schuhwerkID = value;
                OnPropertyChanged("SchuhwerkID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.BettNiv)]
        public int? BettNiveauID
        {
            get { return _bettNiveauID; }
            set
            {
                if (BettNiveauID == value) return;
                _bettNiveauID = value;
                OnPropertyChanged("BettNiveauID");
            }
        }
        [DataMember]
        public string SturzBeschreibung
        {
            get { return _sturzBeschreibung; }
            set
            {
                if (SturzBeschreibung == value) return;
                _sturzBeschreibung = value;
                OnPropertyChanged("SturzBeschreibung");
            }
        }
        /// <summary>
        /// Plain bool with no unset state; every merge overwrites it with the representation's
        /// value.
        /// </summary>
        [DataMember]
        public bool SturzHosen
        {
            get { return _sturzHosen; }
            set
            {
                if (SturzHosen == value) return;
                _sturzHosen = value;
                OnPropertyChanged("SturzHosen");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.BettGi)]
        public int? BettGitterID
        {
            get { return _bettGitterID; }
            set
            {
                if (BettGitterID == value) return;
                _bettGitterID = value;
                OnPropertyChanged("BettGitterID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.RollRae)]
        public int? RollenRaderID
        {
            get { return _rollenRaderID; }
            set
            {
                if (RollenRaderID == value) return;
                _rollenRaderID = value;
                OnPropertyChanged("RollenRaderID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzFolg)]
        public int? SturzFolgenID
        {
            get { return _sturzFolgenID; }
            set
            {
                if (SturzFolgenID == value) return;
                _sturzFolgenID = value;
                OnPropertyChanged("SturzFolgenID");
            }
        }
        [DataMember]
        public string SturzFolgenBemerkung
        {
            get { return _sturzFolgenBemerkung; }
            set
            {
                if (SturzFolgenBemerkung == value) return;
                _sturzFolgenBemerkung = value;
                OnPropertyChanged("SturzFolgenBemerkung");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SpitalWeis)]
        public int? SpitalEinweisID
        {
            get { return _spitalEinweisID; }
            set
            {
                if (SpitalEinweisID == value) return;
                _spitalEinweisID = value;
                OnPropertyChanged("SpitalEinweisID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.StRisiko)]
        public int? RisikoID
        {
            get { return _risikoID; }
            set
            {
                if (RisikoID == value) return;
                _risikoID = value;
                OnPropertyChanged("RisikoID");
            }
        }
        /// <summary>
        /// These two reachability flags and the report flags below are each paired with a Bemerkung
        /// string where one exists. The flag and its text are stored independently, so neither is
        /// checked against the other.
        /// </summary>
        [DataMember]
        public bool RufGlockErreichbar
        {
            get { return _rufGlockErreichbar; }
            set
            {
                if (RufGlockErreichbar == value) return;
                _rufGlockErreichbar = value;
                OnPropertyChanged("RufGlockErreichbar");
            }
        }
        [DataMember]
        public bool LichtErreichbar
        {
            get { return _lichtErreichbar; }
            set
            {
                if (LichtErreichbar == value) return;
                _lichtErreichbar = value;
                OnPropertyChanged("LichtErreichbar");
            }
        }
        [DataMember]
        public bool Arztbericht
        {
            get { return _arztbericht; }
            set
            {
                if (Arztbericht == value) return;
                _arztbericht = value;
                OnPropertyChanged("Arztbericht");
            }
        }
        [DataMember]
        public string ArztberichtBemerkung
        {
            get { return _arztberichtBemerkung; }
            set
            {
                if (ArztberichtBemerkung == value) return;
                _arztberichtBemerkung = value;
                OnPropertyChanged("ArztberichtBemerkung");
            }
        }
        [DataMember]
        public bool Angehorigebericht
        {
            get { return _angehorigebericht; }
            set
            {
                if (Angehorigebericht == value) return;
                _angehorigebericht = value;
                OnPropertyChanged("Angehorigebericht");
            }
        }
        [DataMember]
        public string AngehorigeBemerkung
        {
            get { return _angehorigeBemerkung; }
            set
            {
                if (AngehorigeBemerkung == value) return;
                _angehorigeBemerkung = value;
                OnPropertyChanged("AngehorigeBemerkung");
            }
        }
        [DataMember]
        public bool Spitaleinweisung
        {
            get { return _spitaleinweisung; }
            set
            {
                if (Spitaleinweisung == value) return;
                _spitaleinweisung = value;
                OnPropertyChanged("Spitaleinweisung");
            }
        }
        [DataMember]
        public string SpitaleinweisungBemerkung
        {
            get { return _spitaleinweisungBemerkung; }
            set
            {
                if (SpitaleinweisungBemerkung == value) return;
                _spitaleinweisungBemerkung = value;
                OnPropertyChanged("SpitaleinweisungBemerkung");
            }
        }
        /// <summary>
        /// Unlike the neighbouring IDs, this one is tagged with ReferenceFieldType.LeiKat rather
        /// than a LookUpTypeEnum kind.
        /// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.LeiKat)]
        public int? RisikoMedikamentID
        {
            get { return _risikoMedikamentID; }
            set
            {
                if (RisikoMedikamentID == value) return;
                _risikoMedikamentID = value;
                OnPropertyChanged("RisikoMedikamentID");
            }
        }
        [DataMember]
        public string RisikoMedikamentBemerkung
        {
            get { return _risikoMedikamentBemerkung; }
            set
            {
                if (RisikoMedikamentBemerkung == value) return;
                _risikoMedikamentBemerkung = value;
                OnPropertyChanged("RisikoMedikamentBemerkung");
            }
        }

        /// <summary>
        /// Optional timestamp; SturzProtokollBO splits it into date and time views and announces
        /// those views when it changes.
        /// </summary>
        [DataMember]
        public DateTimeOffset? ArztEintragDatum
        {
            get { return _arztEintragDatum; }
            set
            {
                if (ArztEintragDatum == value) return;
                _arztEintragDatum = value;
                OnPropertyChanged("ArztEintragDatum");
            }
        }
        [DataMember]
        public string ArztSturzFolgeBemerkung
        {
            get { return _arztSturzFolgeBemerkung; }
            set
            {
                if (ArztSturzFolgeBemerkung == value) return;
                _arztSturzFolgeBemerkung = value;
                OnPropertyChanged("ArztSturzFolgeBemerkung");
            }
        }
        /// <summary>
        /// ArztDiagnoseID and the Sturz lookup IDs after it through SturzMpdlID each carry their
        /// own LookUpTypeEnum kind, and null means no selection.
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.ArztDiag)]
        public int? ArztDiagnoseID
        {
            get { return _arztDiagnoseID; }
            set
            {
                if (ArztDiagnoseID == value) return;
                _arztDiagnoseID = value;
                OnPropertyChanged("ArztDiagnoseID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzRoen)]
        public int? SturzRoenID
        {
            get { return _sturzRoenID; }
            set
            {
                if (SturzRoenID == value) return;
                _sturzRoenID = value;
                OnPropertyChanged("SturzRoenID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzMarzt)]
        public int? SturzMarztID
        {
            get { return _sturzMarztID; }
            set
            {
                if (SturzMarztID == value) return;
                _sturzMarztID = value;
                OnPropertyChanged("SturzMarztID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzInten)]
        public int? SturzIntenID
        {
            get { return _sturzIntenID; }
            set
            {
                if (SturzIntenID == value) return;
                _sturzIntenID = value;
                OnPropertyChanged("SturzIntenID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzMang)]
        public int? SturzMangID
        {
            get { return _sturzMangID; }
            set
            {
                if (SturzMangID == value) return;
                _sturzMangID = value;
                OnPropertyChanged("SturzMangID");
            }
        }
        [DataMember]
        [ReferenceField(LookUpTypeEnum.SturzMpdl)]
        public int? SturzMpdlID
        {
            get { return _sturzMpdlID; }
            set
            {
                if (SturzMpdlID == value) return;
                _sturzMpdlID = value;
                OnPropertyChanged("SturzMpdlID");
            }
        }
        [DataMember]
        public string ArztWeitereMassnahmen
        {
            get { return _arztWeitereMassnahmen; }
            set
            {
                if (ArztWeitereMassnahmen == value) return;
                _arztWeitereMassnahmen = value;
                OnPropertyChanged("ArztWeitereMassnahmen");
            }
        }

        #region IEquatable, Copy
        /// <summary>
        /// new hides the base Copy with a typed result, so a base-typed reference still reaches the
        /// base method. The cast throws if the base returns another type.
        /// </summary>
        public new SturzProtokollDefBO Copy()
        {
            return (SturzProtokollDefBO)base.Copy();
        }

        public new SturzProtokollDefBO Clone()
        {
            return (SturzProtokollDefBO)base.Clone();
        }

        /// <summary>
        /// Routes resource representations to Merge(ResourceRepresentationBase). Anything else,
        /// including a SturzProtokollDefBO typed as object, goes to the base merge.
        /// </summary>
        public override void Merge(object other)
        {

            if (other is ResourceRepresentationBase)
                Merge(other as ResourceRepresentationBase);
            else
                base.Merge(other);
        }

        /// <summary>
        /// The cast to BOBase fixes at compile time which base overload handles the merge.
        /// </summary>
        public void Merge(SturzProtokollDefBO other)
        {
            base.Merge((BOBase)other);
        }

        /// <summary>
        /// base.Merge(rr) runs before the type check, so for an unsupported representation its
        /// effects have already happened when NotSupportedException is thrown.
        /// </summary>
        public override void Merge(ResourceRepresentationBase rr)
        {
            base.Merge(rr);
            if (rr is SturzProtokollRR) 
                Merge(rr as SturzProtokollRR);
            else 
                throw new NotSupportedException("Can merge only SturzProtokollRR");
        }

        /// <summary>
        /// Assigns through the public setters, so each differing value raises its own
        /// PropertyChanged while equal values raise nothing. Every field is overwritten, so a null
        /// or false in rr clears or resets the local value.
        /// </summary>
        public void Merge(SturzProtokollRR rr)
        {
            GlobalID = rr.GlobalID;
            ID = rr.ID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            SturzProtokollDatum = rr.SturzProtokollDatum;
            SturzZeitpunkt = rr.SturzZeitpunkt;
            HilfeLeistungsDauer = rr.HilfeLeistungsDauer;
            SturzOrtID = rr.SturzOrtID;
            SturzOrtBemerkung = rr.SturzOrtBemerkung;
            SturzArtID = rr.SturzArtID;
            SturzArtBemerkung = rr.SturzArtBemerkung;
            SturzUrsacheID = rr.SturzUrsacheID;
            SturzUrsacheBemerkung = rr.SturzUrsacheBemerkung;
            VerletzungArtID = rr.VerletzungArtID;
            VerletzungArtBemerkung = rr.VerletzungArtBemerkung;
            PflegeIntensitatID = rr.PflegeIntensitatID;
            BodenVerhaltnisID = rr.BodenVerhaltnisID;
            SchuhwerkID = rr.SchuhwerkID;
            BettNiveauID = rr.BettNiveauID;
            SturzBeschreibung = rr.SturzBeschreibung;
            SturzHosen = rr.SturzHosen;
            BettGitterID = rr.BettGitterID;
            RollenRaderID = rr.RollenRaderID;
            SturzFolgenID = rr.SturzFolgenID;
            SturzFolgenBemerkung = rr.SturzFolgenBemerkung;
            SpitalEinweisID = rr.SpitalEinweisID;
            RisikoID = rr.RisikoID;
            RufGlockErreichbar = rr.RufGlockErreichbar;
            LichtErreichbar = rr.LichtErreichbar;
            Arztbericht = rr.Arztbericht;
            ArztberichtBemerkung = rr.ArztberichtBemerkung;
            Angehorigebericht = rr.Angehorigebericht;
            AngehorigeBemerkung = rr.AngehorigeBemerkung;
            Spitaleinweisung = rr.Spitaleinweisung;
            SpitaleinweisungBemerkung = rr.SpitaleinweisungBemerkung;
            RisikoMedikamentID = rr.RisikoMedikamentID;
            RisikoMedikamentBemerkung = rr.RisikoMedikamentBemerkung;
            ArztEintragDatum = rr.ArztEintragDatum;
            ArztSturzFolgeBemerkung = rr.ArztSturzFolgeBemerkung;
            ArztDiagnoseID = rr.ArztDiagnoseID;
            SturzRoenID = rr.SturzRoenID;
            SturzMarztID = rr.SturzMarztID;
            SturzIntenID = rr.SturzIntenID;
            SturzMangID = rr.SturzMangID;
            SturzMpdlID = rr.SturzMpdlID;
            ArztWeitereMassnahmen = rr.ArztWeitereMassnahmen;
            // IsActive and LoschBemerkung are inherited members and are filled last from the same
            // representation.
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }
        
        #endregion
    }
    #endregion
}
