/*
 * Wraps an AccountDefBO and derives values from it: a service URL normalized to end in the
 * easydokws segment, that URL parsed as an absolute Uri, and true/false views of the connection
 * mode. The notification pairs link each underlying name to the derived names computed from it.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace DORRIVIK.Shared {
    [DataContract]
    [DebuggerDisplay( "{GetType()} {BO.Name} {BO.DAC} {BO.URL}" )]
    public class AccountBO : BOEnhancer<AccountDefBO, Guid> {
        public AccountBO( AccountDefBO origBO )
            : base( origBO ) { }

        protected override IDictionary<string, IList<string>> OnGetNotificationPairs() {
            var pairs = base.OnGetNotificationPairs();

            AddNotificationPair( pairs, nameof( URL ), "Uri" );
            AddNotificationPair( pairs, nameof( BO.ConnectionMode ), "ConnectionModeOnline",
                                                                     nameof( ConnectionModeOccasionally ),
                                                                     nameof( ConnectionModeOffline ) );

            return pairs;
        }

        public string URL {
            get {
                var url = BO.URL;

                // ToLower makes the suffix test case-insensitive: a URL ending in /api becomes
                // /api/easydokws, one ending in /api/ just gets easydokws appended, one ending in
                // /EasyDokWS stays as is, and null stays null.
                if( url != null && !url.ToLower().EndsWith( "easydokws" ) && !url.ToLower().EndsWith( "easydokws/" ) ) {
                    if( url.EndsWith( "/" ) ) {
                        url += "easydokws";
                    }
                    else {
                        url += "/easydokws";
                    }
                }

                return url;
            }
        }

        public Uri Uri {
            get {
                if( string.IsNullOrWhiteSpace( URL ) ) return null;

                // An empty BO.URL still yields /easydokws from URL, which is not absolute; the
                // constructor then throws UriFormatException, a FormatException, so the result is
                // null.
                try {
                    return new Uri( URL, UriKind.Absolute );
                }
                catch( FormatException ) { }

                return null;
            }
        }

        public bool ConnectionModeOccasionally {
            get {
                return ( BO.ConnectionMode == ConnectionModeEnum.OccasionallyConnected );
            }
            set {
                // False is ignored; the mode leaves this value only when another mode is assigned.
                if( value ) {
                    BO.ConnectionMode = ConnectionModeEnum.OccasionallyConnected;
                }
            }
        }

        public bool ConnectionModeOffline {
            get {
                return ( BO.ConnectionMode == ConnectionModeEnum.Offline );
            }
            set {
                if( value ) {
                    BO.ConnectionMode = ConnectionModeEnum.Offline;
                }
            }
        }
    }
}
