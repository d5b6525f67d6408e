/*
 * Holds one access-right record as a data-contract object keyed by Guid: a MandID string, a
 * UserID, an ItemName and nine boolean permission flags. Every setter returns early on an equal
 * value and otherwise stores the field and raises OnPropertyChanged, so listeners see only real
 * changes. Loading goes through the Merge overloads: a ResourceRepresentationBase, whether passed
 * typed or as object, reaches the representation override, and everything else goes to the base
 * merge.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;


namespace DORRIVIK.Shared {
    /// <summary>
    /// The debugger line lists MandID and ItemName, then the name of each true flag with blanks for
    /// false ones; with only Show and Print set, just those two names appear.
    /// </summary>
    [DataContract]
    [DebuggerDisplay( "{GetType()} {MandID} - {ItemName} - {Show ? \"Show\" : string.Empty} {Insert ? \"Insert\" : string.Empty} {Update ? \"Update\" : string.Empty} {Reiterset ? \"Reiterset\" : string.Empty} {Print ? \"Print\" : string.Empty} {Extdok ? \"Extdok\" : string.Empty} {Extins ? \"Extins\" : string.Empty} {Extupd ? \"Extupd\" : string.Empty} {Verordnungvisieren ? \"Verordnungvisieren\" : string.Empty}" )]
    public class AccessRightDefBO : EDKMBOBase<Guid> {

        private string _mandID;
        private Guid _userID;
        private string _itemName;
        private bool _show;
        private bool _insert;
        private bool _update;
        private bool _reiterset;
        private bool _print;
        private bool _extdok;
        private bool _extins;
        private bool _extupd;
        private bool _verordnungvisieren;

        public AccessRightDefBO() { }
        /// <summary>
        /// Merge is virtual, so this call runs the most-derived override before any subclass
        /// constructor body runs.
        /// </summary>
        public AccessRightDefBO(ResourceRepresentationBase rr) { Merge(rr); }

        [DataMember] public string MandID {
            get { return _mandID; }
            set {
                // Strings compare by value and null equals null, so re-assigning the same text or
                // null raises nothing.
                if( MandID == value ) return;

                _mandID = value;

                // These setters pass string literals rather than nameof, so a renamed property
                // needs its literal changed too or notifications carry the old name.
                OnPropertyChanged( "MandID" );
            }
        }

        [DataMember] public Guid UserID {
            get { return _userID; }
            set {
                if( UserID == value ) return;

                _userID = value;

                OnPropertyChanged( "UserID" );
            }
        }

        [DataMember] public string ItemName {
            get { return _itemName; }
            set {
                if( ItemName == value ) return;

                _itemName = value;

                OnPropertyChanged( "ItemName" );
            }
        }

        [DataMember] public bool Show {
            get { return _show; }
            set {
                if( Show == value ) return;

                _show = value;
                
                OnPropertyChanged( "Show" );
            }
        }

        [DataMember] public bool Insert {
            get { return _insert; }
            set {
                if( Insert == value ) return;

                _insert = value;
                
                OnPropertyChanged( "Insert" );
            }
        }

        [DataMember] public bool Update {
            get { return _update; }
            set {
                if( Update == value ) return;

                _update = value;
                
                OnPropertyChanged( "Update" );
            }
        }

        [DataMember] public bool Reiterset {
            get { return _reiterset; }
            set {
                if( Reiterset == value ) return;

                _reiterset = value;
                
                OnPropertyChanged( "Reiterset" );
            }
        }

        [DataMember] public bool Print {
            get { return _print; }
            set {
                if( Print == value ) return;

                _print = value;
                
                OnPropertyChanged( "Print" );
            }
        }

        [DataMember] public bool Extdok {
            get { return _extdok; }
            set {
                if( Extdok == value ) return;

                _extdok = value;
                
                OnPropertyChanged( "Extdok" );
            }
        }

        [DataMember] public bool Extins {
            get { return _extins; }
            set {
                if( Extins == value ) return;

                _extins = value;
                
                OnPropertyChanged( "Extins" );
            }
        }

        [DataMember] public bool Extupd {
            get { return _extupd; }
            set {
                if( Extupd == value ) return;

                _extupd = value;
                
                OnPropertyChanged( "Extupd" );
            }
        }

        [DataMember] public bool Verordnungvisieren {
            get { return _verordnungvisieren; }
            set {
                if( Verordnungvisieren == value ) return;

                _verordnungvisieren = value;
                
                OnPropertyChanged( "Verordnungvisieren" );
            }
        }

        /// <summary>
        /// Hides the base Copy with a typed result; the cast throws InvalidCastException if the
        /// base returns another type, and Clone below does the same.
        /// </summary>
        public AccessRightDefBO Copy() {
            return ( AccessRightDefBO )base.Copy();
        }
        public AccessRightDefBO Clone() {
            return ( AccessRightDefBO )base.Clone();
        }

        public override void Merge( object other ) {
            // The as-cast gives the argument the static type ResourceRepresentationBase, so the
            // call resolves to that override instead of recursing into this object overload.
            if( other is ResourceRepresentationBase ) {
                Merge( other as ResourceRepresentationBase );
                return;
            }

            base.Merge( other );
        }

        public void Merge( AccessRightDefBO other ) {
            base.Merge( other );
        }

        /// <summary>
        /// Passes rr to the base merge unchanged; this class reads none of its own fields from rr.
        /// </summary>
        public override void Merge( ResourceRepresentationBase rr ) {
            base.Merge( rr );
        }
    }
}
