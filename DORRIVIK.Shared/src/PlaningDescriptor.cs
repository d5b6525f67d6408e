/*
 * Describes a planning requirement as a serializable, change-notifying object: a planning type,
 * required amounts and a remark, interval settings, seven nullable weekday flags, and two item
 * tables. The time table holds items whose Von and Bis are times of day; it also gets a lazily
 * built CollectionView behind a per-instance lock. The custom table holds items with full
 * DateTimeOffset start and end. A grouped copy of the custom table, one tuple per calendar date,
 * is rebuilt from scratch whenever that collection changes. The grouped copy is not serialized, so
 * both the constructor and the after-deserialization hook wire up the rebuild and build the
 * initial grouping.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    public class PlaningDescriptor : INotifyPropertyChanged
    {
        PlaningTypeEnum _planingType;
        /// <summary>
        /// The private collection fields are the data members, not the getter-only properties, so
        /// the serializer writes them and restores them directly.
        /// </summary>
        [DataMember]
        private ObservableCollection<PlaningTimeTableItem> _zeitTabelle = new ObservableCollection<PlaningTimeTableItem>();
        [DataMember]
        private ObservableCollection<PlaningCustomTableItem> _customTabelle = new ObservableCollection<PlaningCustomTableItem>();

        /// <summary>
        /// These private auto-properties act as the backing store for BedarfMenge, BedarfMaxMenge
        /// and BedarfBemerkung; they are not data members themselves.
        /// </summary>
        decimal? _bedarfMenge { get; set; }
        decimal? _bedarfMaxMenge { get; set; }
        public string _bedarfBemerkung { get; set; }
        int? _intervallEinheitID;
        int? _intervall;
        TimeSpan? _intervallVon;
        TimeSpan? _intervallBis;
        decimal? _intervallMenge;
        bool? _intervallZeitPunkt;
        public Int32? _intervallSchichtID;
        /// <summary>
        /// Each weekday flag is a nullable bool, so it has three states, and null is kept apart
        /// from false.
        /// </summary>
        bool? _tabelleMo;
        bool? _tabelleDi;
        bool? _tabelleMi;
        bool? _tabelleDo;
        bool? _tabelleFr;
        bool? _tabelleSa;
        bool? _tabelleSo;
        /// <summary>
        /// Neither the view nor its lock is a data member; both are created on first access to
        /// ZeitTabelleView.
        /// </summary>
        CollectionView<PlaningTimeTableItem> _zeitTabelleView;
        object _zeitTabelleView_lock;
        /// <summary>
        /// Derived from CustomTabelle and never serialized; it is rebuilt in the constructor, after
        /// deserialization and on every collection change.
        /// </summary>
        ObservableCollection<Tuple<DateTime, List<PlaningCustomTableItem>>> _customTabelleGrouped;
        /// <summary>
        /// One static object shared by every instance, handed to LockHelper when the per-instance
        /// view lock is obtained.
        /// </summary>
        private static object _lockForLocks = new object();

        /// <summary>
        /// Hooks the rebuild handler onto the custom table and builds the initial grouping, which
        /// is empty because the new collection has no items.
        /// </summary>
        public PlaningDescriptor()
        {
            this.CustomTabelle.CollectionChanged += CustomTabelle_CollectionChanged;
            _customTabelleGrouped = new ObservableCollection<Tuple<DateTime, List<PlaningCustomTableItem>>>(
                CustomTabelle.GroupBy(x => x.Von.Date).Select(x => new Tuple<DateTime, List<PlaningCustomTableItem>>(x.Key, new List<PlaningCustomTableItem>(x))));
        }

        /// <summary>
        /// Rebuilds the whole grouping on any add, remove, replace, move or reset. Changing Von on
        /// an item already in the list does not trigger it, because only CollectionChanged is
        /// observed.
        /// </summary>
        void CustomTabelle_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            CustomTabelleGrouped.Clear();

            // GroupBy keys on Von.Date, the date in the item's own offset, and keeps groups in the
            // order their keys first appear. Items on day A, day B, then day A give two tuples: A
            // with two items, then B with one.
            CustomTabelleGrouped.AddRange(
                CustomTabelle.GroupBy(x => x.Von.Date).Select(x => new Tuple<DateTime, List<PlaningCustomTableItem>>(x.Key, new List<PlaningCustomTableItem>(x))));
        }

        /// <summary>
        /// Serializers such as DataContractSerializer skip constructors, so this hook repeats the
        /// constructor's wiring on the restored CustomTabelle instance and groups the items it
        /// already contains.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            this.CustomTabelle.CollectionChanged += CustomTabelle_CollectionChanged;
            _customTabelleGrouped = new ObservableCollection<Tuple<DateTime, List<PlaningCustomTableItem>>>(
                CustomTabelle.GroupBy(x => x.Von.Date).Select(x => new Tuple<DateTime, List<PlaningCustomTableItem>>(x.Key, new List<PlaningCustomTableItem>(x))));
        }

        [DataMember]
        public PlaningTypeEnum PlaningType
        {
            get { return _planingType; }
            set
            {
                // Every setter here compares before storing, so assigning the current value raises
                // no PropertyChanged event.
                if (_planingType == value) return;
                _planingType = value;
                OnPropertyChanged("PlaningType");
            }
        }
        [DataMember]
        public decimal? BedarfMenge
        {
            get { return _bedarfMenge; }
            set
            {
                // Lifted nullable comparison: null == null is true and gives no notification,
                // while null against 0 is not equal, so changing between them notifies.
                if (_bedarfMenge == value) return;
                _bedarfMenge = value;
                OnPropertyChanged("BedarfMenge");
            }
        }
        [DataMember]
        public decimal? BedarfMaxMenge
        {
            get { return _bedarfMaxMenge; }
            set
            {
                if (_bedarfMaxMenge == value) return;
                _bedarfMaxMenge = value;
                OnPropertyChanged("BedarfMaxMenge");
            }
        }
        [DataMember]
        public string BedarfBemerkung
        {
            get { return _bedarfBemerkung; }
            set
            {
                if (_bedarfBemerkung == value) return;
                _bedarfBemerkung = value;
                OnPropertyChanged("BedarfBemerkung");
            }
        }
        [DataMember]
        public Int32? IntervallEinheitID
        {
            get { return _intervallEinheitID; }
            set
            {
                if (_intervallEinheitID == value) return;
                _intervallEinheitID = value;
                OnPropertyChanged("IntervallEinheitID");
            }
        }
        [DataMember]
        public Int32? Intervall
        {
            get { return _intervall; }
            set
            {
                if (_intervall == value) return;
                _intervall = value;
                OnPropertyChanged("Intervall");
            }
        }
        [DataMember]
        public TimeSpan? IntervallVon
        {
            get { return _intervallVon; }
            set
            {
                if (_intervallVon == value) return;
                _intervallVon = value;
                OnPropertyChanged("IntervallVon");
            }
        }
        [DataMember]
        public TimeSpan? IntervallBis
        {
            get { return _intervallBis; }
            set
            {
                if (_intervallBis == value) return;
                _intervallBis = value;
                OnPropertyChanged("IntervallBis");
            }
        }
        [DataMember]
        public decimal? IntervallMenge
        {
            get { return _intervallMenge; }
            set
            {
                if (_intervallMenge == value) return;
                _intervallMenge = value;
                OnPropertyChanged("IntervallMenge");
            }
        }
        [DataMember]
        public Boolean? IntervallZeitPunkt
        {
            get { return _intervallZeitPunkt; }
            set
            {
                if (_intervallZeitPunkt == value) return;
                _intervallZeitPunkt = value;
                OnPropertyChanged("IntervallZeitPunkt");
            }
        }
        [DataMember]
        public Int32? IntervallSchichtID
        {
            get { return _intervallSchichtID; }
            set
            {
                if (_intervallSchichtID == value) return;
                _intervallSchichtID = value;
                OnPropertyChanged("IntervallSchichtID");
            }
        }
        [DataMember]
        public Boolean? TabelleMo
        {
            get { return _tabelleMo; }
            set
            {
                // Going from null to false counts as a change and notifies, since nullable
                // equality tells the two apart.
                if (_tabelleMo == value) return;
                _tabelleMo = value;
                OnPropertyChanged("TabelleMo");
            }
        }
        [DataMember]
        public Boolean? TabelleDi
        {
            get { return _tabelleDi; }
            set
            {
                if (_tabelleDi == value) return;
                _tabelleDi = value;
                OnPropertyChanged("TabelleDi");
            }
        }
        [DataMember]
        public Boolean? TabelleMi
        {
            get { return _tabelleMi; }
            set
            {
                if (_tabelleMi == value) return;
                _tabelleMi = value;
                OnPropertyChanged("TabelleMi");
            }
        }
        [DataMember]
        public Boolean? TabelleDo
        {
            get { return _tabelleDo; }
            set
            {
                if (_tabelleDo == value) return;
                _tabelleDo = value;
                OnPropertyChanged("TabelleDo");
            }
        }
        [DataMember]
        public Boolean? TabelleFr
        {
            get { return _tabelleFr; }
            set
            {
                if (_tabelleFr == value) return;
                _tabelleFr = value;
                OnPropertyChanged("TabelleFr");
            }
        }
        [DataMember]
        public Boolean? TabelleSa
        {
            get { return _tabelleSa; }
            set
            {
                if (_tabelleSa == value) return;
                _tabelleSa = value;
                OnPropertyChanged("TabelleSa");
            }
        }
        [DataMember]
        public Boolean? TabelleSo
        {
            get { return _tabelleSo; }
            set
            {
                if (_tabelleSo == value) return;
                _tabelleSo = value;
                OnPropertyChanged("TabelleSo");
            }
        }

        /// <summary>
        /// The property is getter-only, so callers can change the contents but cannot swap the
        /// instance that the view and the serializer use.
        /// </summary>
        public ObservableCollection<PlaningTimeTableItem> ZeitTabelle
        {
            get { return _zeitTabelle; }
        }
        /// <summary>
        /// Builds the view over ZeitTabelle on first read and returns that same view on every later
        /// read.
        /// </summary>
        public CollectionView<PlaningTimeTableItem> ZeitTabelleView
        {
            get
            {
                // The null check and the creation happen while the lock is held, so concurrent
                // first readers cannot each build their own view.
                lock (LockHelper.GetOrCreateLock(ref _zeitTabelleView_lock, _lockForLocks))
                {
                    if (_zeitTabelleView == null)
                        _zeitTabelleView = new CollectionView<PlaningTimeTableItem>(ZeitTabelle);

                    return _zeitTabelleView;
                }
            }
        }

        /// <summary>
        /// Getter-only, so the CollectionChanged subscription made in the constructor or after
        /// deserialization stays attached to the only instance this object exposes.
        /// </summary>
        public ObservableCollection<PlaningCustomTableItem> CustomTabelle
        {
            get { return _customTabelle; }
        }

        /// <summary>
        /// Each tuple pairs a date (Item1) with a fresh list of that day's custom items (Item2);
        /// editing those lists does not change CustomTabelle.
        /// </summary>
        public ObservableCollection<Tuple<DateTime, List<PlaningCustomTableItem>>> CustomTabelleGrouped
        {
            get { return _customTabelleGrouped; }
        }

        /// <summary>
        /// Event raised when a property is changed on a component.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; it does nothing when there are no
        /// subscribers.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// One time-table row: an identity pair (ID, GlobalID), a SchichtID, a start and end as
        /// TimeSpan values with no date part, a Menge, and the Zeitpunkt flag.
        /// </summary>
        [DataContract]
        public class PlaningTimeTableItem : INotifyPropertyChanged
        {
            [DataMember]
            public Int32 ID
            {
                get { return _ID; }
                set
                {
                    // The same compare-then-notify pattern as the outer class: unchanged
                    // assignments are ignored.
                    if (_ID == value)
                        return;

                    _ID = value;
                    OnPropertyChanged("ID");
                }
            }
            Int32 _ID;

            [DataMember]
            public Guid GlobalID
            {
                get { return _globalID; }
                set
                {
                    if (_globalID == value)
                        return;

                    _globalID = value;
                    OnPropertyChanged("GlobalID");
                }
            }
            Guid _globalID;

            [DataMember]
            public Int32 SchichtID
            {
                get { return _schichtID; }
                set
                {
                    if (_schichtID == value)
                        return;

                    _schichtID = value;
                    OnPropertyChanged("SchichtID");
                }
            }
            Int32 _schichtID;

            [DataMember]
            public TimeSpan Von
            {
                get { return _von; }
                set
                {
                    if (_von == value)
                        return;

                    _von = value;
                    OnPropertyChanged("Von");
                }
            }
            TimeSpan _von;

            [DataMember]
            public TimeSpan Bis
            {
                get { return _bis; }
                set
                {
                    if (_bis == value)
                        return;

                    _bis = value;
                    OnPropertyChanged("Bis");
                }
            }
            TimeSpan _bis;

            [DataMember]
            public decimal Menge
            {
                get { return _menge; }
                set
                {
                    if (_menge == value)
                        return;

                    _menge = value;
                    OnPropertyChanged("Menge");
                }
            }
            decimal _menge;

            [DataMember]
            public bool Zeitpunkt
            {
                get { return _zeitpunkt; }
                set
                {
                    if (_zeitpunkt == value)
                        return;

                    _zeitpunkt = value;
                    OnPropertyChanged("Zeitpunkt");
                }
            }
            /// <summary>
            /// This backing field is public, so assigning it directly skips the equality check and
            /// the Zeitpunkt notification.
            /// </summary>
            public bool _zeitpunkt;

            /// <summary>
            /// Event raised when a property is changed on a component.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One custom-table row: like the time-table row, but Von and Bis are full DateTimeOffset
        /// values, and the time-of-day parts are also exposed as VonTime and BisTime.
        /// </summary>
        [DataContract]
        public class PlaningCustomTableItem : INotifyPropertyChanged
        {
            [DataMember]
            public Int32 ID
            {
                get { return _ID; }
                set
                {
                    if (_ID == value)
                        return;

                    _ID = value;
                    OnPropertyChanged("ID");
                }
            }
            Int32 _ID;

            [DataMember]
            public Guid GlobalID
            {
                get { return _globalID; }
                set
                {
                    if (_globalID == value)
                        return;

                    _globalID = value;
                    OnPropertyChanged("GlobalID");
                }
            }
            Guid _globalID;

            [DataMember]
            public Int32 SchichtID
            {
                get { return _schichtID; }
                set
                {
                    if (_schichtID == value)
                        return;

                    _schichtID = value;
                    OnPropertyChanged("SchichtID");
                }
            }
            Int32 _schichtID;

            /// <summary>
            /// The outer class groups rows by the date part of this value when they are added, so
            /// the grouping reflects Von as it was at that time.
            /// </summary>
            [DataMember]
            public DateTimeOffset Von
            {
                get { return _von; }
                set
                {
                    if (_von == value)
                        return;

                    _von = value;
                    OnPropertyChanged("Von");
                    // VonTime is derived from Von, so listeners bound to it are told of every
                    // change to Von as well.
                    OnPropertyChanged("VonTime");
                }
            }
            DateTimeOffset _von;

            /// <summary>
            /// The getter returns the time of day in Von's own offset. The setter keeps the date
            /// and replaces the time, by going through the Von setter.
            /// </summary>
            public TimeSpan VonTime
            {
                get { return Von.TimeOfDay; }
                set
                {
                    // Von.Date is a DateTime without an offset, so the sum is converted implicitly
                    // and takes the local time zone's offset instead of the old one. A value past
                    // 24 hours spills into the next day: 25 hours gives 01:00 on the following
                    // date.
                    Von = Von.Date + value;
                }
            }

            [DataMember]
            public DateTimeOffset Bis
            {
                get { return _bis; }
                set
                {
                    if (_bis == value)
                        return;

                    _bis = value;
                    OnPropertyChanged("Bis");
                    // Bis raises BisTime too, because BisTime is read from Bis.
                    OnPropertyChanged("BisTime");
                }
            }
            DateTimeOffset _bis;

            /// <summary>
            /// Same as VonTime, applied to Bis. Nothing here checks that Bis stays after Von.
            /// </summary>
            public TimeSpan BisTime
            {
                get { return Bis.TimeOfDay; }
                set
                {
                    // As with VonTime, the rebuilt value takes the local offset, and a TimeSpan of
                    // 24 hours or more moves Bis to a later date.
                    Bis = Bis.Date + value;
                }
            }

            [DataMember]
            public decimal Menge
            {
                get { return _menge; }
                set
                {
                    if (_menge == value)
                        return;

                    _menge = value;
                    OnPropertyChanged("Menge");
                }
            }
            decimal _menge;

            /// <summary>
            /// Event raised when a property is changed on a component.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Each row raises its own PropertyChanged. The outer descriptor does not subscribe to
            /// it, so edits to rows never reach CustomTabelleGrouped.
            /// </summary>
            protected void OnPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
