/*
 * Stores one AnfallsLeiden record keyed by int: a BewohnerID, the AnfallsDatum and optional
 * EreignisDatum timestamps, lookup IDs, free-text fields, an Inkontinenz flag and linked person
 * IDs with remarks. Each setter ignores an equal value and otherwise stores the field and raises
 * OnPropertyChanged by nameof. Backend data arrives through Merge(ResourceRepresentationBase),
 * which runs the base merge, then requires an AnfallsLeidenRR and copies its fields one by one
 * through the setters; the rr constructor takes the same path.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Zendanix.Belmerel.Shared;
using SQLite;


namespace DORRIVIK.Shared {
    /// <summary>
    /// The debugger line shows the type name, Version and VersionSynced in parentheses, then
    /// AnfallsDatum.
    /// </summary>
    [DataContract]
    [DebuggerDisplay( "{GetType().Name} ({Version}/{VersionSynced}) - {AnfallsDatum}" )]
    public class AnfallsLeidenDefBO : EDKMBOBase<int> {
        private Guid? _reiterTypID;
        private int _bewohnerID;
        private DateTimeOffset _anfallsDatum;
        private DateTimeOffset? _ereignisDatum;
        private int? _anfallsArtID;
        public string _ort;
        public string _vorboten;
        private string _ablauf;
        private decimal? _dauer;
        private string _stadien;
        private string _verletzungen;
        private bool _inkontinenz;
        private int? _bezugsPersonID;
        private string _bezugsPersonBemerkung;
        private int? _fachPersonID;
        private string _fachPersonBemerkung;
        private string _sonstiges;

        public AnfallsLeidenDefBO() { }
        /// <summary>
        /// Merge is virtual, so this runs the override below; an rr that is not an AnfallsLeidenRR
        /// makes construction throw NotSupportedException.
        /// </summary>
        public AnfallsLeidenDefBO(ResourceRepresentationBase rr) { Merge(rr); }

        [DataMember]
        [ReferenceField( ReferenceFieldType.Reiter )]
        public Guid? ReiterTypID {
            get { return _reiterTypID; }
            set {
                if( ReiterTypID == value ) return;

                _reiterTypID = value;

                OnPropertyChanged( nameof( ReiterTypID ) );
            }
        }

        [DataMember]
        [Indexed]
        public int BewohnerID {
            get { return _bewohnerID; }
            set {
                if( BewohnerID == value ) return;

                _bewohnerID = value;

                OnPropertyChanged( nameof( BewohnerID ) );
            }
        }

        [DataMember]
        public DateTimeOffset AnfallsDatum {
            get { return _anfallsDatum; }
            set {
                // DateTimeOffset equality compares instants, so 12:00 +01:00 equals 11:00 +00:00;
                // assigning the second after the first keeps the stored +01:00 offset and raises
                // no notification.
                if( AnfallsDatum == value ) return;

                _anfallsDatum = value;

                OnPropertyChanged( nameof( AnfallsDatum ) );
            }
        }

        [DataMember]
        public DateTimeOffset? EreignisDatum {
            get { return _ereignisDatum; }
            set {
                // Lifted equality: null equals null and two non-null values compare as instants,
                // as for AnfallsDatum.
                if( EreignisDatum == value ) return;

                _ereignisDatum = value;

                OnPropertyChanged( nameof( EreignisDatum ) );
            }
        }

        [DataMember]
        [ReferenceField( LookUpTypeEnum.AnfallsArt )]
        public int? AnfallsArtID {
            get { return _anfallsArtID; }
            set {
                if( AnfallsArtID == value ) return;

                _anfallsArtID = value;

                OnPropertyChanged( nameof( AnfallsArtID ) );
            }
        }

        [DataMember] public string Ort {
            get { return _ort; }
            set {
                if( Ort == value ) return;

                _ort = value;

                OnPropertyChanged( nameof( Ort ) );
            }
        }

        [DataMember] public string Vorboten {
            get { return _vorboten; }
            set {
                if( Vorboten == value ) return;

                _vorboten = value;

                OnPropertyChanged( nameof( Vorboten ) );
            }
        }

        [DataMember] public string Ablauf {
            get { return _ablauf; }
            set {
                if( Ablauf == value ) return;

                _ablauf = value;

                OnPropertyChanged( nameof( Ablauf ) );
            }
        }

        [DataMember] public decimal? Dauer {
            get { return _dauer; }
            set {
                // Decimal equality ignores scale, so assigning 1.50 when 1.5 is stored counts as
                // no change and the stored scale stays.
                if( Dauer == value ) return;

                _dauer = value;

                OnPropertyChanged( nameof( Dauer ) );
            }
        }

        [DataMember] public string Stadien {
            get { return _stadien; }
            set {
                if( Stadien == value ) return;

                _stadien = value;

                OnPropertyChanged( nameof( Stadien ) );
            }
        }

        [DataMember] public string Verletzungen {
            get { return _verletzungen; }
            set {
                if( Verletzungen == value ) return;

                _verletzungen = value;

                OnPropertyChanged( nameof( Verletzungen ) );
            }
        }

        [DataMember] public bool Inkontinenz {
            get { return _inkontinenz; }
            set {
                if( Inkontinenz == value ) return;

                _inkontinenz = value;

                OnPropertyChanged( nameof( Inkontinenz ) );
            }
        }

        [DataMember]
        [ReferenceField( ReferenceFieldType.BezugsPerson )]
        public int? BezugsPersonID {
            get { return _bezugsPersonID; }
            set {
                if( BezugsPersonID == value ) return;

                _bezugsPersonID = value;

                OnPropertyChanged( nameof( BezugsPersonID ) );
            }
        }

        [DataMember]
        public string BezugsPersonBemerkung {
            get { return _bezugsPersonBemerkung; }
            set {
                if( BezugsPersonBemerkung == value ) return;

                _bezugsPersonBemerkung = value;

                OnPropertyChanged( nameof( BezugsPersonBemerkung ) );
            }
        }

        [DataMember]
        [ReferenceField( ReferenceFieldType.FachPerson )]
        public int? FachPersonID {
            get { return _fachPersonID; }
            set {
                if( FachPersonID == value ) return;

                _fachPersonID = value;

                OnPropertyChanged( nameof( FachPersonID ) );
            }
        }

        [DataMember]
        public string FachPersonBemerkung {
            get { return _fachPersonBemerkung; }
            set {
                if( FachPersonBemerkung == value ) return;

                _fachPersonBemerkung = value;

                OnPropertyChanged( nameof( FachPersonBemerkung ) );
            }
        }


        [DataMember]
        public string Sonstiges {
            get { return _sonstiges; }
            set {
                if( Sonstiges == value ) return;

                _sonstiges = value;

                OnPropertyChanged( nameof( Sonstiges ) );
            }
        }

        /// <summary>
        /// Hides the base Copy with a typed result; the cast throws InvalidCastException if the
        /// base returns another type, and Clone below does the same.
        /// </summary>
        public AnfallsLeidenDefBO Copy() {
            return ( AnfallsLeidenDefBO )base.Copy();
        }
        public AnfallsLeidenDefBO Clone() {
            return ( AnfallsLeidenDefBO )base.Clone();
        }

        /// <summary>
        /// Typed overload that adds nothing to the base merge.
        /// </summary>
        public void Merge( AnfallsLeidenDefBO other ) {
            base.Merge( other );
        }

        public override void Merge( ResourceRepresentationBase rr ) {
            // The base merge runs before the type test, so for an unsupported representation its
            // effects are already applied when the exception is thrown, provided base.Merge
            // returns normally.
            base.Merge( rr );

            // The pattern binds theRR with its static type AnfallsLeidenRR, so the call below
            // resolves to the field-copy overload, not back to this one.
            if( rr is AnfallsLeidenRR theRR ) {
                Merge( theRR );
                return;
            }

            // A null rr also fails the is test and ends here, once base.Merge has returned.
            throw new NotSupportedException( "Can merge only AnfallsLeidenRR" );
        }

        public void Merge( AnfallsLeidenRR rr ) {
            // Assigning through the properties means only values that differ raise notifications;
            // ID, GlobalID, IsActive and LoschBemerkung are base-class members set from rr too.
            // Every field is overwritten, null values included, so rr replaces the record rather
            // than filling in gaps.
            ID = rr.ID;
            GlobalID = rr.GlobalID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            AnfallsDatum = rr.AnfallsDatum;
            EreignisDatum = rr.EreignisDatum;
            AnfallsArtID = rr.AnfallsArtID;
            Ort = rr.Ort;
            Vorboten = rr.Vorboten;
            Ablauf = rr.Ablauf;
            Dauer = rr.Dauer;
            Stadien = rr.Stadien;
            Verletzungen = rr.Verletzungen;
            Inkontinenz = rr.Inkontinenz;
            BezugsPersonID = rr.BezugsPersonID;
            BezugsPersonBemerkung = rr.BezugsPersonBemerkung;
            FachPersonID = rr.FachPersonID;
            FachPersonBemerkung = rr.FachPersonBemerkung;
            Sonstiges = rr.Sonstiges;
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }
    }
}
