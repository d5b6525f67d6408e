/*
 * Holds one pain-protocol record as a change-notifying business object that is serialized through
 * data contracts and can be stored with SQLite. Each public property writes its private backing
 * field only when the new value differs from the current one, then raises OnPropertyChanged with
 * the property's name, so listeners get one notification per real change. Records that arrive as
 * SchmerzprotRR are loaded through the Merge overloads. Any resource representation is routed to a
 * typed overload that copies every value across through the property setters, while other inputs
 * go to the base class Merge.
 */
using System;
using System.Diagnostics;
using Zendanix.Belmerel.Shared;
using System.Runtime.Serialization;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// The debugger shows the runtime type, the protocol date and the main-pain remark, which helps
    /// tell records apart while stepping through lists of them.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {SchmerzprotDatum} {HauptschmerzenBemerkung}")]
    public class SchmerzprotDefBO : EDKMBOBase<int>
    {
        #region fields

        #region _reiterTypID
        /// <summary>
        /// The backing fields carry no [DataMember], so data-contract serialization reads and
        /// writes the record only through the public properties and their setters.
        /// </summary>
        private Nullable<Guid> _reiterTypID;
        #endregion

        #region _bewohnerID
        private int _bewohnerID;
        #endregion

        #region _schmerzprotDatum
        /// <summary>
        /// Stays at default(DateTimeOffset), which is DateTimeOffset.MinValue, until a value is
        /// assigned or merged in.
        /// </summary>
        private DateTimeOffset _schmerzprotDatum;
        #endregion

        #region _gultigBis
        private Nullable<DateTimeOffset> _gultigBis;
        #endregion

        #region _schmerzenSeit
        private string _schmerzenSeit;
        #endregion

        #region _hauptschmerzenID
        private Nullable<int> _hauptschmerzenID;
        #endregion

        #region _hauptschmerzenBemerkung
        private string _hauptschmerzenBemerkung;
        #endregion

        #region _schmerzDauerBemerkung
        private string _schmerzDauerBemerkung;
        #endregion

        #region _VAS
        /// <summary>
        /// No range is enforced here: any decimal or null is accepted as is, and the same holds for
        /// ECPA below.
        /// </summary>
        private Nullable<decimal> _VAS;
        #endregion

        #region _ECPA
        private Nullable<decimal> _ECPA;
        #endregion

        #region _schmerzauslID
        private Nullable<int> _schmerzauslID;
        #endregion

        #region _schmerzauslBemerkung
        private string _schmerzauslBemerkung;
        #endregion

        #region _schmerzlindID
        private Nullable<int> _schmerzlindID;
        #endregion

        #region _schmerzlindBemerkung
        private string _schmerzlindBemerkung;
        #endregion

        #region _isNausea
        private bool _isNausea;
        #endregion

        #region _isEmesis
        private bool _isEmesis;
        #endregion

        #region _isKonstipation
        private bool _isKonstipation;
        #endregion

        #region _isBenommenheit
        private bool _isBenommenheit;
        #endregion

        #region _isHalluzinationen
        public bool _isHalluzinationen;
        #endregion

        #region _isAngst
        private bool _isAngst;
        #endregion

        #region _isDepression
        private bool _isDepression;
        #endregion

        #region _isSchlafrig
        private bool _isSchlafrig;
        #endregion

        #region _isAktivitat
        private bool _isAktivitat;
        #endregion

        #region _begleitErschKommentar
        private string _begleitErschKommentar;
        #endregion

        #region _schmerzdurchBruche
        private string _schmerzdurchBruche;
        #endregion

        #region _wundX
        /// <summary>
        /// WundX, WundY and WundNr are plain nullable ints with no bounds checks; null means no
        /// value was supplied.
        /// </summary>
        private Nullable<int> _wundX;
        #endregion

        #region _wundY
        private Nullable<int> _wundY;
        #endregion

        #region _wundNr
        private Nullable<int> _wundNr;
        #endregion
        #endregion

        #region ctor
        /// <summary>
        /// Leaves every field at its default (null, false, 0 or MinValue); sqlite-net materializes
        /// rows through a public parameterless constructor.
        /// </summary>
        public SchmerzprotDefBO() { }
        /// <summary>
        /// Binds to the Merge(ResourceRepresentationBase) overload, so anything but a SchmerzprotRR
        /// throws NotSupportedException and construction fails; each value that differs from its
        /// default raises a change notification during construction.
        /// </summary>
        public SchmerzprotDefBO( ResourceRepresentationBase rr ) { Merge( rr ); }        
        #endregion

        #region public properties

        #region ReiterTypID
        [DataMember]
        [ReferenceField( ReferenceFieldType.Reiter )]
        public Nullable<Guid> ReiterTypID
        {
            get { return _reiterTypID; }
            // Every setter in this class follows the same pattern: it compares through the getter,
            // returns early when the values are equal, and otherwise stores the value and then
            // notifies. Because the field is updated first, handlers that read the property
            // already see the new value.
            set
            {
                // Nullable equality treats two nulls as equal and null versus any Guid as unequal,
                // so clearing an already-null ID raises nothing.
                if (ReiterTypID == value)
                    return;

                _reiterTypID = value;

                OnPropertyChanged( "ReiterTypID" );
            }
        }
        #endregion

        #region BewohnerID
        [DataMember]
        [Indexed]
        public int BewohnerID
        {
            get { return _bewohnerID; }
            set
            {
                // On a fresh object the field is 0, so assigning 0 returns early and raises no
                // notification.
                if (BewohnerID == value)
                    return;

                _bewohnerID = value;

                OnPropertyChanged( "BewohnerID" );
            }
        }
        #endregion

        #region SchmerzprotDatum
        [DataMember]
        public DateTimeOffset SchmerzprotDatum
        {
            get { return _schmerzprotDatum; }
            set
            {
                // DateTimeOffset equality compares UTC instants. If the stored value is 10:00
                // +02:00 and 08:00 +00:00 is assigned, the two are equal, the setter returns, and
                // the old offset is kept.
                if (SchmerzprotDatum == value)
                    return;

                _schmerzprotDatum = value;

                OnPropertyChanged( "SchmerzprotDatum" );
            }
        }
        #endregion

        #region GultigBis
        [DataMember]
        public Nullable<DateTimeOffset> GultigBis
        {
            get { return _gultigBis; }
            set
            {
                // A null stored value against any date counts as a change, and so does a date
                // against null; two nulls do not.
                if (GultigBis == value)
                    return;

                _gultigBis = value;

                OnPropertyChanged( "GultigBis" );
            }
        }
        #endregion

        #region SchmerzenSeit
        [DataMember]
        public string SchmerzenSeit
        {
            get { return _schmerzenSeit; }
            set
            {
                // String equality is ordinal and case-sensitive, so "abc" to "ABC" counts as a
                // change. Null and "" also differ, so setting "" on a null field raises a
                // notification.
                if (SchmerzenSeit == value)
                    return;

                _schmerzenSeit = value;

                OnPropertyChanged( "SchmerzenSeit" );
            }
        }
        #endregion

        #region HauptschmerzenID
        [DataMember]
        [ReferenceField( LookUpTypeEnum.Hauptschmerz )]
        public Nullable<int> HauptschmerzenID
        {
            get { return _hauptschmerzenID; }
            set
            {
                if (HauptschmerzenID == value)
                    return;

                _hauptschmerzenID = value;

                OnPropertyChanged( "HauptschmerzenID" );
            }
        }
        #endregion

        #region HauptschmerzenBemerkung
        [DataMember]
        public string HauptschmerzenBemerkung
        {
            get { return _hauptschmerzenBemerkung; }
            set
            {
                if (HauptschmerzenBemerkung == value)
                    return;

                _hauptschmerzenBemerkung = value;

                OnPropertyChanged( "HauptschmerzenBemerkung" );
            }
        }
        #endregion

        #region SchmerzDauerBemerkung
        [DataMember]
        public string SchmerzDauerBemerkung
        {
            get { return _schmerzDauerBemerkung; }
            set
            {
                if (SchmerzDauerBemerkung == value)
                    return;

                _schmerzDauerBemerkung = value;

                OnPropertyChanged( "SchmerzDauerBemerkung" );
            }
        }
        #endregion

        #region VAS
        [DataMember]
        public Nullable<decimal> VAS
        {
            get { return _VAS; }
            set
            {
                // Decimal equality ignores scale: with 1.0 stored, assigning 1.00 returns early,
                // and the stored value keeps scale 1.
                if (VAS == value)
                    return;

                _VAS = value;

                OnPropertyChanged( "VAS" );
            }
        }
        #endregion

        #region ECPA
        [DataMember]
        public Nullable<decimal> ECPA
        {
            get { return _ECPA; }
            set
            {
                if (ECPA == value)
                    return;

                _ECPA = value;

                OnPropertyChanged( "ECPA" );
            }
        }
        #endregion

        #region SchmerzauslID
        [DataMember]
        [ReferenceField( LookUpTypeEnum.Schmerzausl )]
        public Nullable<int> SchmerzauslID
        {
            get { return _schmerzauslID; }
            set
            {
                if (SchmerzauslID == value)
                    return;

                _schmerzauslID = value;

                OnPropertyChanged( "SchmerzauslID" );
            }
        }
        #endregion

        #region SchmerzauslBemerkung
        [DataMember]
        public string SchmerzauslBemerkung
        {
            get { return _schmerzauslBemerkung; }
            set
            {
                if (SchmerzauslBemerkung == value)
                    return;

                _schmerzauslBemerkung = value;

                OnPropertyChanged( "SchmerzauslBemerkung" );
            }
        }
        #endregion

        #region SchmerzlindID
        [DataMember]
        [ReferenceField( LookUpTypeEnum.Schmerzlind )]
        public Nullable<int> SchmerzlindID
        {
            get { return _schmerzlindID; }
            set
            {
                if (SchmerzlindID == value)
                    return;

                _schmerzlindID = value;

                OnPropertyChanged( "SchmerzlindID" );
            }
        }
        #endregion

        #region SchmerzlindBemerkung
        [DataMember]
        public string SchmerzlindBemerkung
        {
            get { return _schmerzlindBemerkung; }
            set
            {
                if (SchmerzlindBemerkung == value)
                    return;

                _schmerzlindBemerkung = value;

                OnPropertyChanged( "SchmerzlindBemerkung" );
            }
        }
        #endregion

        #region IsNausea
        [DataMember]
        public bool IsNausea
        {
            get { return _isNausea; }
            set
            {
                // Bool setters only notify on a real flip; assigning false to a fresh object
                // raises nothing.
                if (IsNausea == value)
                    return;

                _isNausea = value;

                OnPropertyChanged( "IsNausea" );
            }
        }
        #endregion

        #region IsEmesis
        [DataMember]
        public bool IsEmesis
        {
            get { return _isEmesis; }
            set
            {
                if (IsEmesis == value)
                    return;

                _isEmesis = value;

                OnPropertyChanged( "IsEmesis" );
            }
        }
        #endregion

        #region IsKonstipation
        [DataMember]
        public bool IsKonstipation
        {
            get { return _isKonstipation; }
            set
            {
                if (IsKonstipation == value)
                    return;

                _isKonstipation = value;

                OnPropertyChanged( "IsKonstipation" );
            }
        }
        #endregion

        #region IsBenommenheit
        [DataMember]
        public bool IsBenommenheit
        {
            get { return _isBenommenheit; }
            set
            {
                if (IsBenommenheit == value)
                    return;

                _isBenommenheit = value;

                OnPropertyChanged( "IsBenommenheit" );
            }
        }
        #endregion

        #region IsHalluzinationen
        [DataMember]
        public bool IsHalluzinationen
        {
            get { return _isHalluzinationen; }
            set
            {
                if (IsHalluzinationen == value)
                    return;

                _isHalluzinationen = value;

                OnPropertyChanged( "IsHalluzinationen" );
            }
        }
        #endregion

        #region IsAngst
        [DataMember]
        public bool IsAngst
        {
            get { return _isAngst; }
            set
            {
                if (IsAngst == value)
                    return;

                _isAngst = value;

                OnPropertyChanged( "IsAngst" );
            }
        }
        #endregion

        #region IsDepression
        [DataMember]
        public bool IsDepression
        {
            get { return _isDepression; }
            set
            {
                if (IsDepression == value)
                    return;

                _isDepression = value;

                OnPropertyChanged( "IsDepression" );
            }
        }
        #endregion

        #region IsSchlafrig
        [DataMember]
        public bool IsSchlafrig
        {
            get { return _isSchlafrig; }
            set
            {
                if (IsSchlafrig == value)
                    return;

                _isSchlafrig = value;

                OnPropertyChanged( "IsSchlafrig" );
            }
        }
        #endregion

        #region IsAktivitat
        [DataMember]
        public bool IsAktivitat
        {
            get { return _isAktivitat; }
            set
            {
                if (IsAktivitat == value)
                    return;

                _isAktivitat = value;

                OnPropertyChanged( "IsAktivitat" );
            }
        }
        #endregion

        #region BegleitErschKommentar
        [DataMember]
        public string BegleitErschKommentar
        {
            get { return _begleitErschKommentar; }
            set
            {
                if (BegleitErschKommentar == value)
                    return;

                _begleitErschKommentar = value;

                OnPropertyChanged( "BegleitErschKommentar" );
            }
        }
        #endregion

        #region SchmerzdurchBruche
        [DataMember]
        public string SchmerzdurchBruche
        {
            get { return _schmerzdurchBruche; }
            set
            {
                if (SchmerzdurchBruche == value)
                    return;

                _schmerzdurchBruche = value;

                OnPropertyChanged( "SchmerzdurchBruche" );
            }
        }
        #endregion


        #region WundX
        [DataMember]
        public Nullable<int> WundX
        {
            get { return _wundX; }
            set
            {
                // Each coordinate notifies on its own, so setting both X and Y raises two separate
                // notifications.
                if (WundX == value)
                    return;

                _wundX = value;

                OnPropertyChanged( "WundX" );
            }
        }
        #endregion

        #region WundY
        [DataMember]
        public Nullable<int> WundY
        {
            get { return _wundY; }
            set
            {
                if (WundY == value)
                    return;

                _wundY = value;

                OnPropertyChanged( "WundY" );
            }
        }
        #endregion

        #region WundNr
        [DataMember]
        public Nullable<int> WundNr
        {
            get { return _wundNr; }
            set
            {
                if (WundNr == value)
                    return;

                _wundNr = value;

                OnPropertyChanged( "WundNr" );
            }
        }
        #endregion
        #endregion

        #region public methods

        /// <summary>
        /// Hides the base Copy to return the concrete type; the cast assumes the base returns an
        /// instance of SchmerzprotDefBO.
        /// </summary>
        public new SchmerzprotDefBO Copy()
        {
            return (SchmerzprotDefBO)base.Copy();
        }

        /// <summary>
        /// Same typed wrapper for Clone, with the same assumption about the base result's runtime
        /// type.
        /// </summary>
        public new SchmerzprotDefBO Clone()
        {
            return (SchmerzprotDefBO)base.Clone();
        }

        #region Merge

        /// <summary>
        /// Entry point for untyped merges. A ResourceRepresentationBase is sent to the overload
        /// that validates it and copies its fields, and everything else, including null, which
        /// fails the is test, goes to the base class.
        /// </summary>
        public override void Merge( object other )
        {
            if (other is ResourceRepresentationBase)
                Merge( other as ResourceRepresentationBase );
            else
                base.Merge( other );
        }

        /// <summary>
        /// The cast to object makes the call bind to the base's object overload. This path skips
        /// this class's Merge(object) override, so a SchmerzprotDefBO is never routed through the
        /// resource-representation check.
        /// </summary>
        public new void Merge( SchmerzprotDefBO other )
        {
            base.Merge( (object)other );
        }

        /// <summary>
        /// The base merge runs before the type check. Whatever it does therefore still happens when
        /// the NotSupportedException is thrown afterwards, including for a null rr.
        /// </summary>
        public override void Merge( ResourceRepresentationBase rr )
        {
            base.Merge( rr );

            // Only SchmerzprotRR carries the pain-protocol fields copied below; any other
            // representation is rejected.
            if (rr is SchmerzprotRR)
                Merge( rr as SchmerzprotRR );
            else
                throw new NotSupportedException("Can merge only SchmerzprotRR");
        }

        /// <summary>
        /// Copies every value from the representation through the setters, so only values that
        /// really differ raise notifications, in the order listed. A null rr throws
        /// NullReferenceException on the first line before anything is changed.
        /// </summary>
        public void Merge( SchmerzprotRR rr )
        {
            // The identity fields are copied first, so handlers reacting to later notifications
            // already see the record's IDs.
            GlobalID = rr.GlobalID;
            ID = rr.ID;
            
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            SchmerzprotDatum = rr.SchmerzprotDatum;
            GultigBis = rr.GultigBis;
            SchmerzenSeit = rr.SchmerzenSeit;
            HauptschmerzenID = rr.HauptschmerzenID;
            HauptschmerzenBemerkung = rr.HauptschmerzenBemerkung;
            VAS = rr.VAS;
            ECPA = rr.ECPA;
            SchmerzDauerBemerkung = rr.SchmerzDauerBemerkung;
            SchmerzauslID = rr.SchmerzauslID;
            SchmerzauslBemerkung = rr.SchmerzauslBemerkung;
            SchmerzlindID = rr.SchmerzlindID;
            SchmerzlindBemerkung = rr.SchmerzlindBemerkung;                        
            // Flags are copied unconditionally, so a false in rr clears a true already stored on
            // this object.
            IsNausea = rr.IsNausea;
            IsEmesis = rr.IsEmesis;
            IsKonstipation = rr.IsKonstipation;
            IsBenommenheit = rr.IsBenommenheit;
            IsHalluzinationen = rr.IsHalluzinationen;
            IsAngst = rr.IsAngst;
            IsDepression = rr.IsDepression;
            IsSchlafrig = rr.IsSchlafrig;
            IsAktivitat = rr.IsAktivitat;
            BegleitErschKommentar = rr.BegleitErschKommentar;
            SchmerzdurchBruche = rr.SchmerzdurchBruche;
            WundNr = rr.WundNr;
            WundX = rr.WundX;
            WundY = rr.WundY;
            // IsActive and LoschBemerkung come from the base type and are set last, after all
            // pain-protocol values.
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }         

        #endregion
        #endregion
    }
}
