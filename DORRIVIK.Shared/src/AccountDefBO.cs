/*
 * Holds one stored account definition: its display name, server address, DAC, the mandant, user
 * and planning type last used, last use time, connection mode, several flags and a maximum API
 * version. Every property setter ignores an assignment equal to the current value, and otherwise
 * stores it and raises a change notification under the property's own name. An instance is built
 * either empty, keeping the field defaults, or from a server representation that is merged in. The
 * typed Copy, Clone and Merge methods wrap the base operations.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;


namespace DORRIVIK.Shared {
    [DataContract]
    [DebuggerDisplay( "{GetType()} {Name} {URL}" )]
    public class AccountDefBO : EDKMBOBase<Guid> {
        /// <summary>
        /// Each backing field is written in this class only through its property setter, so every
        /// change made here raises a notification.
        /// </summary>
        private string _name;
        private string _url;
        private string _dac;
        private string _lastMandant;
        private string _lastUser;
        private string _lastPlanungTyp;
        private DateTimeOffset? _lastTimeUsed;
        private bool _isDefault;
        /// <summary>
        /// New accounts start in occasionally-connected mode.
        /// </summary>
        private ConnectionModeEnum _operationModeEnum = ConnectionModeEnum.OccasionallyConnected;
        private bool _fixedConnectionMode;
        private bool _ignoreSSLError;
        private string _autoLoginName;
        private string _customerInfo;
        private string _preferredWLAN;
        /// <summary>
        /// Defaults to 1, matching the lower bound that the setter enforces.
        /// </summary>
        private int _apiVersion = (int)ApiVersionEnum.V1;

        public AccountDefBO() { }
        /// <summary>
        /// The field defaults apply first and the representation is merged over them, so any value
        /// the merge leaves alone keeps its default, e.g. ConnectionMode stays
        /// OccasionallyConnected.
        /// </summary>
        public AccountDefBO(ResourceRepresentationBase rr) { Merge(rr); }

        [DataMember] public string Name {
            get { return _name; }
            set {
                // String equality is ordinal and by value, so assigning the same text raises
                // nothing, while "abc" to "ABC" or null to an empty string counts as a change.
                if( Name == value ) return;

                _name = value;

                OnPropertyChanged( nameof( Name ) );
            }
        }

        [DataMember] public string URL {
            get { return _url; }
            set {
                if( URL == value ) return;

                _url = value;

                OnPropertyChanged( nameof( URL ) );
            }
        }

        [DataMember] public string DAC {
            get { return _dac; }
            set {
                if( DAC == value ) return;

                _dac = value;

                OnPropertyChanged( nameof( DAC ) );
            }
        }

        /// <summary>
        /// The serialized name MaxApiVersion is backed by _apiVersion, e.g. setting 5 on a stored 1
        /// stores 5 and notifies.
        /// </summary>
        [DataMember] public int MaxApiVersion {
            get { return _apiVersion; }
            set {
                if( MaxApiVersion == value ) return;

                // The value is clamped after the equality check, so setting 0 on a stored 1 still
                // raises a notification even though the stored value stays 1.
                _apiVersion = value;

                // Any value below 1 is stored as 1, e.g. setting -3 or 0 leaves 1.
                if( _apiVersion < (int)ApiVersionEnum.V1 ) _apiVersion = (int)ApiVersionEnum.V1;

                // The notification is raised only after the field is stored, so handlers reading
                // the property see the new value.
                OnPropertyChanged( nameof( MaxApiVersion ) );
            }
        }

        [DataMember] public string LastMandant {
            get { return _lastMandant; }
            set {
                if( LastMandant == value ) return;

                _lastMandant = value;

                OnPropertyChanged( nameof( LastMandant ) );
            }
        }

        [DataMember] public string LastUser {
            get { return _lastUser; }
            set {
                if( LastUser == value ) return;

                _lastUser = value;

                OnPropertyChanged( nameof( LastUser ) );
            }
        }

        [DataMember] public string LastPlanungTyp {
            get { return _lastPlanungTyp; }
            set {
                if( LastPlanungTyp == value ) return;

                _lastPlanungTyp = value;

                OnPropertyChanged( nameof( LastPlanungTyp ) );
            }
        }

        /// <summary>
        /// Null means the account has not been used yet; the setter compares nullable values, so
        /// null to null raises nothing.
        /// </summary>
        [DataMember] public DateTimeOffset? LastTimeUsed {
            get { return _lastTimeUsed; }
            set {
                if( LastTimeUsed == value ) return;

                _lastTimeUsed = value;

                OnPropertyChanged( nameof( LastTimeUsed ) );
            }
        }

        /// <summary>
        /// The serialized name ConnectionMode is backed by _operationModeEnum, so a saved account
        /// restores its last chosen mode.
        /// </summary>
        [DataMember] public ConnectionModeEnum ConnectionMode {
            get { return _operationModeEnum; }
            set {
                if( ConnectionMode == value ) return;

                _operationModeEnum = value;

                OnPropertyChanged( nameof( ConnectionMode ) );
            }
        }

        [DataMember]
        public bool IsDefault {
            get { return _isDefault; }
            set {
                if( IsDefault == value ) return;

                _isDefault = value;

                OnPropertyChanged( nameof( IsDefault ) );
            }
        }

        /// <summary>
        /// This flag is only stored; nothing in this class stops ConnectionMode from changing while
        /// it is set.
        /// </summary>
        [DataMember] public bool FixedConnectionMode {
            get { return _fixedConnectionMode; }
            set {
                if( FixedConnectionMode == value ) return;

                _fixedConnectionMode = value;

                OnPropertyChanged( nameof( FixedConnectionMode ) );
            }
        }

        /// <summary>
        /// Like the other flags, this value is only stored and reported here; no connection is made
        /// in this class.
        /// </summary>
        [DataMember] public bool IgnoreSSLError {
            get { return _ignoreSSLError; }
            set {
                if( IgnoreSSLError == value ) return;

                _ignoreSSLError = value;

                OnPropertyChanged( nameof( IgnoreSSLError ) );
            }
        }

        [DataMember] public string AutoLoginName {
            get { return _autoLoginName; }
            set {
                if( AutoLoginName == value ) return;

                _autoLoginName = value;

                OnPropertyChanged( nameof( AutoLoginName ) );
            }
        }

        [DataMember] public string CustomerInfo {
            get { return _customerInfo; }
            set {
                if( CustomerInfo == value ) return;

                _customerInfo = value;

                OnPropertyChanged( nameof( CustomerInfo ) );
            }
        }

        [DataMember] public string PreferredWLAN {
            get { return _preferredWLAN; }
            set {
                if( PreferredWLAN == value ) return;

                _preferredWLAN = value;

                OnPropertyChanged( nameof( PreferredWLAN ) );
            }
        }

        /// <summary>
        /// Returns this type so callers need no cast; the same rule on the base copy applies as in
        /// the other business objects.
        /// </summary>
        public AccountDefBO Copy() {
            return ( AccountDefBO )base.Copy();
        }
        /// <summary>
        /// This casts the base clone back to this type, as Copy does for the base copy.
        /// </summary>
        public AccountDefBO Clone() {
            return ( AccountDefBO )base.Clone();
        }

        /// <summary>
        /// Merges only from another account; this class adds no merge from a server representation.
        /// </summary>
        public void Merge( AccountDefBO other ) { base.Merge( other ); }
    }
}
