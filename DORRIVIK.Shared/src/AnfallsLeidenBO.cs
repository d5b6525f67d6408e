/*
 * Wraps an AnfallsLeidenDefBO for display and editing and carries an optional PflegeberichtBO
 * built from a definition passed to the constructor. It splits AnfallsDatum and EreignisDatum into
 * separate date and time properties, resolves AnfallsArtID and ReiterTypID through application
 * caches, and returns fixed sample values in design mode. The notification pairs link each
 * underlying name to the derived names computed from it.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Zendanix.Belmerel.Shared;


namespace DORRIVIK.Shared {
    [DataContract]
    [DebuggerDisplay( "{GetType()} {BO.AnfallsDatum} - {CreatedBy}" )]
    public class AnfallsLeidenBO : BOEnhancer<AnfallsLeidenDefBO, int> {
        [DataMember] private PflegeberichtBO _pflegebericht;

        public AnfallsLeidenBO( AnfallsLeidenDefBO origBO, PflegeberichtDefBO pb )
            : base( origBO ) {
            // The object cast forces a reference null test, bypassing any == operator the
            // definition type declares.
            if( ( object )pb != null ) {
                Pflegebericht = new PflegeberichtBO( pb );
            }
            else {
                // _pflegebericht is already null here, so the setter returns early and only a
                // non-null definition raises a notification during construction.
                Pflegebericht = null;
            }
        }

        protected override IDictionary<string, IList<string>> OnGetNotificationPairs() {
            var pairs = base.OnGetNotificationPairs();

            AddNotificationPair( pairs, "MandID", "MandID" );
            // nameof(BO.BewohnerID) yields just BewohnerID, so key and dependent name are the same
            // string.
            AddNotificationPair( pairs, nameof( BewohnerID ), nameof( BO.BewohnerID ) );
            AddNotificationPair( pairs, nameof( BO.ReiterTypID ), nameof( ReiterTyp ) );
            AddNotificationPair( pairs, nameof( AnfallsDatum ), nameof( AnfallsDate ), nameof( AnfallsTime ) );
            AddNotificationPair( pairs, nameof( EreignisDatum ), nameof( EreignisDate ), nameof( EreignisTime ) );
            AddNotificationPair( pairs, "ThemaID", "ThemaName" );

            return pairs;
        }

        public int BewohnerID {
            get { return BO.BewohnerID; }
            set { BO.BewohnerID = value; }
        }

        public DateTimeOffset AnfallsDatum {
            get { return BO.AnfallsDatum; }
            set { BO.AnfallsDatum = value; }
        }

        public TimeSpan AnfallsTime {
            get { return BO.AnfallsDatum.ExtractLocalTime(); }
            // The current AnfallsDatum is passed into SetLocalTime and the result stored, so the
            // new value is built from the existing one rather than from the time alone; the date
            // and Ereignis forms below do the same.
            set { BO.AnfallsDatum = BO.AnfallsDatum.SetLocalTime( value ); }
        }

        public DateTimeOffset AnfallsDate {
            get { return BO.AnfallsDatum.ExtractLocalDate(); }
            set { BO.AnfallsDatum = BO.AnfallsDatum.SetLocalDate( value ); }
        }

        public DateTimeOffset? EreignisDatum {
            get { return BO.EreignisDatum; }
            set { BO.EreignisDatum = value; }
        }

        public TimeSpan? EreignisTime {
            get { return BO.EreignisDatum.ExtractLocalTime(); }
            set { BO.EreignisDatum = BO.EreignisDatum.SetLocalTime( value ); }
        }

        public DateTimeOffset? EreignisDate {
            get { return BO.EreignisDatum.ExtractLocalDate(); }
            set { BO.EreignisDatum = BO.EreignisDatum.SetLocalDate( value ); }
        }

        public string AnfallsArtName {
            get {
                if( EDKMApplicationSource.IsDesignMode ) return "AnfallsArtName";

                // Takes the first cached item whose ID equals BO.AnfallsArtID; with no match the
                // name is string.Empty.
                var item = EDKMApplicationSource.Application.GetLookUpItemCache( LookUpTypeEnum.AnfallsArt ).FirstOrDefault( x => x.ID == BO.AnfallsArtID );
                if( item != null ) return item.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public ReiterTypBO ReiterTyp {
            get {
                if( EDKMApplicationSource.IsDesignMode ) return new ReiterTypBO( new ReiterTypDefBO {
                    Kuerzel = "TR",
                    Color = -4128769,
                    Bezeichnung = "Test Reiter",
                } );

                var reiterTyp = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault( x => x.GlobalID == BO.ReiterTypID );
                if( reiterTyp != null ) return reiterTyp;

                return null;
            }
        }

        public PflegeberichtBO Pflegebericht {
            get { return _pflegebericht; }
            set {
                // The object cast compares references, so only assigning a different instance or
                // null raises a notification.
                if( ( object )_pflegebericht == value ) return;

                _pflegebericht = value;

                OnPropertyChanged( nameof( Pflegebericht ) );
            }
        }
    }
}
