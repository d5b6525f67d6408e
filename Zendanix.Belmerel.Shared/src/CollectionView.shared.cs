/*
 * Keeps an observable copy of a source sequence and rebuilds it from scratch: each rebuild clears
 * the items, then applies Filter, an optional OrderBy key (descending when Reverse is set) and the
 * Parity row selection. A rebuild follows each CollectionChanged event of the source and each
 * change of SourceCollection, Filter, OrderBy, Reverse or Parity, and it is announced as one Reset
 * plus a Count property change. The shared _sourceSyncPaused flag lets callers batch changes:
 * after PauseSourceSync the setters only store their values and source events are ignored, and
 * ResumeSourceSync then does one rebuild with its notifications.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
#endregion


namespace Zendanix.Belmerel.Shared
    {
    // A collection with helper overloads for filtering, sorting, limiting
    // results and display odd / even rows only.
    // Be careful: The resulting collection is another collection than the
    // passed collection, any changes must be propagated with the ResumeSourceSync()
    // method.
    public class CollectionView<T>
        : ObservableCollection<T>
        {
             #region Construction
             /// <summary>
             /// Starts with no source and an accept-all filter, so the items stay empty until
             /// SourceCollection is assigned.
             /// </summary>
             public CollectionView()
                 :this(null, x => true)
                {

                }
            
             public CollectionView(IEnumerable<T> collection)
                 : this(collection, x => true)
                 {

                 }
         /// <summary>
         /// Filter is assigned first; while the source is still null its rebuild only clears the
         /// items, and the source assignment then builds the view.
         /// </summary>
         public CollectionView(IEnumerable<T> collection, Predicate<T> filter)
                 {
                
                     Filter = filter;
                     SourceCollection = collection;
                     
                 }

            
            public CollectionView(IEnumerable<T> collection,
                Predicate<T> filter,
                Func<T, IComparable> orderby)

                {
               
                Filter = filter;
                OrderBy = orderby;
                SourceCollection = collection;
               
                }

        public CollectionView(IEnumerable<T> collection, Predicate<T> filter, Func<T, IComparable> orderby, bool reverse)
        {

            Filter = filter;
            OrderBy = orderby;
            Reverse = reverse;
            SourceCollection = collection;

        }

        /// <summary>
        /// Parity is assigned after the source, so this overload rebuilds once for the source and
        /// again for the parity.
        /// </summary>
        public CollectionView(IEnumerable<T> collection, Predicate<T> filter, Func<T, IComparable> orderby, bool reverse, ParityEnum parity)
        {

            Filter = filter;
            OrderBy = orderby;
            Reverse = reverse;
            SourceCollection = collection;
            Parity = parity;

        }
        #endregion
        #region Sourcecollection changed
        private void _collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
            // While paused, source changes are ignored. Otherwise the handler rebuilds, and the
            // ResumeSourceSync call that follows rebuilds once more and raises Reset and Count.
            if (_sourceSyncPaused)
                    return;
            PauseSourceSync();
            Rebuild();
            ResumeSourceSync();
            OnPropertyChanged("Count");
            }
        public void PauseSourceSync()
            {
            _sourceSyncPaused = true;
            }
        public void ResumeSourceSync()
            {
            // Does nothing unless the view is paused, so a second call, or a call without a pause
            // before it, raises no extra notifications.
            if (_sourceSyncPaused)
                    {
                    _sourceSyncPaused = false;
                    Rebuild();
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    OnPropertyChanged("Count");
                    }
            }
                #endregion

        #region Properties
        public IEnumerable<T> SourceCollection
            {
            get { return _sourceCollection; }
            set
                {
                // Assigning the same reference again skips both the resubscription and the
                // rebuild.
                if (_sourceCollection == value)
                    return;
                var oldNotifier = _sourceCollection as INotifyCollectionChanged;
                if (oldNotifier != null)
                    oldNotifier.CollectionChanged -= _collection_CollectionChanged;
                // A null value keeps the previous source; because the new notifier is read from
                // the field, the previous source is subscribed again.
                if (value != null)
                    _sourceCollection = value;
                var newNotifier = _sourceCollection as INotifyCollectionChanged;
                if (newNotifier != null)
                    newNotifier.CollectionChanged += _collection_CollectionChanged;
                // While paused, the new source only becomes visible after ResumeSourceSync.
                if (_sourceSyncPaused == false)
                    {
                    PauseSourceSync();
                    Rebuild();
                    ResumeSourceSync();
                    OnPropertyChanged("Count");
                    OnPropertyChanged("SourceCollection");
                    }
                }
            }
       
        #endregion

        #region Build

        private void Rebuild()
            {
            // Items is the inner list, so clearing and adding here raise no events; each path that
            // calls Rebuild raises a Reset afterwards.
            Items.Clear();
            if (SourceCollection == null)
                return;
            // Filter is never null here: every constructor sets it, and its setter replaces null
            // with an accept-all predicate.
            IEnumerable<T> resource = _sourceCollection.Where(x => Filter(x));

            // LINQ OrderBy is stable, so equal keys keep their source order; without OrderBy the
            // source order stays and Reverse has no effect.
            if (OrderBy != null)
                if (!Reverse)
                    resource = resource.OrderBy(OrderBy);
                else
                    resource = resource.OrderByDescending(OrderBy);

            // index counts the filtered, sorted items from zero. Even indexes (rows 1, 3, ...)
            // pass with the Odd flag and odd indexes pass with the Even flag. Example: [a, b, c,
            // d] gives [a, c] for Odd and [b, d] for Even; a value with both flags keeps every
            // item, and one with neither flag keeps none.
            int index = 0;
            foreach (T item in resource)
                {
                if (index % 2 == 0 && (Parity & ParityEnum.Odd) != 0)
                    Items.Add(item);

                else if (index % 2 == 1 && (Parity & ParityEnum.Even) != 0)
                    Items.Add(item);

                index++;
                }
            }
        #endregion
        #region Filter
        public Predicate<T> Filter
            {
            get { return _filter; }
            set
                {
                // Null becomes an accept-all predicate, which is the rule Rebuild relies on.
                if (value != null)
                    _filter = value;
                else
                    _filter = x => true;
                OnPropertyChanged("Filter");
                if (_sourceSyncPaused == false)
                    {
                    Rebuild();
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    OnPropertyChanged("Count");
                    }
                }
            }
        #endregion
        #region OrderBy
        public Func<T, IComparable> OrderBy
            {
            get { return _orderBy; }
            set
                {
                // Setting null turns sorting off. Like the other option setters, this one rebuilds
                // even when the value is unchanged.
                _orderBy = value;
                OnPropertyChanged("OrderBy");
                if (_sourceSyncPaused == false)
                    {
                    Rebuild();
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    OnPropertyChanged("Count");
                    }
                }
            }
        #endregion
        #region Reverse
        public bool Reverse
            {
            get { return _reverse; }
            set
                {
                _reverse = value;
                OnPropertyChanged("Reverse");
                if (_sourceSyncPaused == false)
                    {
                    Rebuild();
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    OnPropertyChanged("Count");
                    }
                }
            }
        #endregion
        #region Parity

        public ParityEnum Parity
            {
            get { return _parity; }
            set
                {
                _parity = value;
                OnPropertyChanged("Parity");
                if (_sourceSyncPaused == false)
                    {
                    Rebuild();
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    OnPropertyChanged("Count");
                    }
                }
            }
        #endregion
        #region Private members
        private bool _sourceSyncPaused;
        private IEnumerable<T> _sourceCollection;
        private Predicate<T> _filter;
        private Func<T, IComparable> _orderBy;
        private bool _reverse;
        /// <summary>
        /// The default for instances whose constructor does not pass a parity.
        /// </summary>
        private ParityEnum _parity = ParityEnum.All;

        #endregion
        
        /// <summary>
        /// Turns a property name into the event-args overload of the base class; it is used for
        /// Count and for each option property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
            {
            var e = new PropertyChangedEventArgs(propertyName);
            base.OnPropertyChanged(e);
            }

        }
    }
