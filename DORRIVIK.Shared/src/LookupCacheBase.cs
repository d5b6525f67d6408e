/*
 * Base for in-memory lookup caches. A subclass supplies the full list through OnReloadData and a
 * sort key through OrderDelegate. The base loads the list lazily on first access, exposes it as an
 * observable list plus sorted and active-only views, and keeps it current from broadcast list and
 * item change events. Items are matched and merged through reflection on their BO property, whose
 * ID, Merge method and optional ModifiedOn are looked up in the constructor. Loading and merging
 * run under _accesslock, and bulk merges are bracketed by BeginSyncItems and FinishSyncItems so
 * the views are paused while _items changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Zendanix.Belmerel.Shared;
using Belmerel = Zendanix.Belmerel;
namespace DORRIVIK.Shared
{
   
    public abstract class LookupCacheBase<TItem> : IEnumerable<TItem>, INotifyCollectionChanged, IDisposable
        where TItem : class
    {
        #region Variables
        /// <summary>
        /// Looked up in the constructor; when they are null, SyncItems and OnUpdateItem do nothing.
        /// </summary>
        private MethodInfo Merge_mi = null;
        private PropertyInfo BO_pi = null;
        private PropertyInfo ModifiedOn_pi = null;
        private PropertyInfo ID_pi = null;

        /// <summary>
        /// Shared with subclasses; guards initialization, bulk syncs and single-item updates.
        /// </summary>
        protected object _accesslock = new object();
        protected bool _initialized = false;
        /// <summary>
        /// True only while OnInitialize runs; it silences CollectionChanged forwarding and stops
        /// EnsureInitialized from starting another load.
        /// </summary>
        protected bool _initializing = false;
        protected ObservableCollection<TItem> _items = new ObservableCollection<TItem>();
        protected Belmerel.Shared.CollectionView<TItem> _activeItems = null;
        private Belmerel.Shared.CollectionView<TItem> _ordered = null;
        #endregion

        #region Constructor
        public LookupCacheBase()
        {
            BO_pi = typeof(TItem).GetRuntimeProperty("BO");
            // The BO property's type must derive from BOBase; otherwise every reflection handle
            // stays null.
            if (!typeof(BOBase).GetTypeInfo().IsAssignableFrom(BO_pi.PropertyType.GetTypeInfo()))
            {
                BO_pi = null;
            }
            else
            {
                // ModifiedOn is optional; without it SyncItems merges matching items
                // unconditionally.
                ModifiedOn_pi = BO_pi.PropertyType.GetRuntimeProperty("ModifiedOn");
                ID_pi = BO_pi.PropertyType.GetRuntimeProperty("ID");

                Merge_mi = BO_pi.PropertyType.GetRuntimeMethod("Merge", new  Type[]{ BO_pi.PropertyType });

                // Merge and ID are both needed for matching and merging, so missing either one
                // clears all three handles.
                if (Merge_mi == null || ID_pi == null)
                {
                    Merge_mi = null;
                    ID_pi = null;
                    BO_pi = null;
                }
                
            }

            // These subscriptions last for the cache's lifetime; Dispose removes the two
            // broadcaster subscriptions.
            _items.CollectionChanged += new NotifyCollectionChangedEventHandler(_items_CollectionChanged);
            EventBroadcaster.Current.SubscribeEvent<LocalBOListChangedEventArgs>(ListChanged);
            EventBroadcaster.Current.SubscribeEvent<LocalBOChangedEventArgs>(ItemChanged);
        }

       

        #endregion

        #region ICollectionChanged implelemation
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// Forwards _items changes to CollectionChanged with _items as sender, except during
        /// OnInitialize, where the per-item events of the bulk load are replaced by the single
        /// Reset raised from EnsureInitialized.
        /// </summary>
        void _items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(_initializing)
            {
                return;
            }
            if(CollectionChanged != null)
            {
                CollectionChanged(sender,e);
            }
        }
        #endregion

        #region Protected Methods

        protected void EnsureInitialized()
        {
            lock (_accesslock)
            {
                // After a failed load _initialized is still false, so every later access retries
                // OnReloadData.
                if (!_initialized && !_initializing)
                {
                    OnInitialize();
                    // Raised whether or not the load succeeded, because _initializing is false
                    // again by this point.
                    _items_CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }
        /// <summary>
        /// Loads and merges the data, then builds the two views over _items; until a load succeeds,
        /// the views are not built and ActiveItems and Ordered return null.
        /// </summary>
        protected virtual void OnInitialize()
        {
            _initializing = true;
            var ok = this.OnReloadData();
            if (ok != null)
            {
                this.SyncItems(ok);

                _ordered = new Belmerel.Shared.CollectionView<TItem>(this._items);
                _ordered.OrderBy = this.OrderDelegate;

                // Items for which IsActiveDetector returns null, such as those whose BO is not an
                // EDKMBOBase, count as inactive.
                _activeItems = new Belmerel.Shared.CollectionView<TItem>(
                    this._items,
                    x =>
                    {
                        var ok2 = this.IsActiveDetector(x);
                        if (!ok2.HasValue)
                            return false;
                        else
                            return ok2.Value;
                    });

                _activeItems.OrderBy = this.OrderDelegate;

                _initializing = false;
                _initialized = true;
            }
            else
            {
                _initializing = false;
                _initialized = false;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Each access triggers lazy loading; setting an element writes straight into _items and is
        /// forwarded as a CollectionChanged event.
        /// </summary>
        public TItem this[int index]
        {
            get { EnsureInitialized(); return _items[index]; }
            set { EnsureInitialized(); _items[index] = value; }
        }
        #endregion
        #region IEnumerator implelemation
        /// <summary>
        /// Returns the enumerator of _items itself after lazy loading, so the order is the load
        /// order, not the OrderDelegate order of the views.
        /// </summary>
        IEnumerator<TItem> IEnumerable<TItem>.GetEnumerator()
        {
            EnsureInitialized();
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            EnsureInitialized();
            return _items.GetEnumerator();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Returns null when the item's BO is not an EDKMBOBase and false when it is inactive.
        /// Otherwise a missing string MandIDs property, or a null or empty value, means active for
        /// every mandant. A non-empty list is active if, after trimming, it has an empty entry or
        /// the current mandant's MandID. For example, entries ' A' and ' B' give true for mandant B
        /// and false for mandant C.
        /// </summary>
        protected virtual bool? IsActiveDetector(TItem item)
        {
            var bo = item.GetType().GetRuntimeProperties().FirstOrDefault(x => x.Name == "BO").GetValue(item) as EDKMBOBase;
            if (bo != null)
            {
                if (bo.IsActive)
                {
                    var prop_mand_ids = bo.GetType().GetRuntimeProperties().FirstOrDefault(x => x.Name == "MandIDs" && x.PropertyType == typeof(string));

                    if (prop_mand_ids != null)
                    {
                        string mand_ids = (string)prop_mand_ids.GetValue(bo);
                        
						if (!string.IsNullOrEmpty(mand_ids))
                        {
                            var mands = mand_ids.ToListFromDelimitedString(x => x).Select(x => x.Trim());

                            // With no current mandant the second check compares against null, so
                            // only an empty entry can make the item active.
                            if (mands.Contains(String.Empty) || mands.Contains(DORRIVIKApplicationSource.Application.CurrentMandant?.BO.MandID))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Filtered by IsActiveDetector and sorted by OrderDelegate; null until a load has
        /// succeeded.
        /// </summary>
        public Belmerel.Shared.CollectionView<TItem> ActiveItems
        {
            get
            {
                EnsureInitialized();
                return _activeItems;
            }
        }

        /// <summary>
        /// All items sorted by OrderDelegate; null until a load has succeeded.
        /// </summary>
        public Belmerel.Shared.CollectionView<TItem> Ordered
        {
            get
            {
                EnsureInitialized();
                return _ordered;
            }
        }

        /// <summary>
        /// Reacts only to list broadcasts whose BOType is exactly TItem and merges the created
        /// items through SyncItems with the views paused; every CreatedBOs entry must be a TItem or
        /// the cast throws.
        /// </summary>
        private void ListChanged(Type targs, BroadcastEventArgs args)
        {
            if (targs == typeof(LocalBOListChangedEventArgs) && args is LocalBOListChangedEventArgs)
            {
                var x = args as LocalBOListChangedEventArgs;
                if (typeof(TItem) == x.BOType)
                {
                    lock (_accesslock)
                    {
                        this.BeginSyncItems();
                        this.SyncItems(x.CreatedBOs.Cast<TItem>().ToList());
                        this.FinishSyncItems();
                    }
                }
            }
        }

        /// <summary>
        /// Handles each changed BO that is a TItem separately under the lock, without pausing the
        /// views; entries of other types in the same broadcast are skipped.
        /// </summary>
        private void ItemChanged(Type targs, BroadcastEventArgs args)
        {
            if (targs == typeof(LocalBOChangedEventArgs))
            {
                foreach (var bo in (args as LocalBOChangedEventArgs).ChangedBOs)
                {
                    var item = bo as TItem;
                    if (item != null)
                    {
                        lock (_accesslock)
                        {
                            this.OnUpdateItem(item);
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Matches by Equals rather than by ID. On a match the incoming BO is merged into the
        /// cached item's BO, so the cached instance stays in the list; an unmatched item is
        /// appended. Without the reflection handles it only breaks into an attached debugger and
        /// returns.
        /// </summary>
        protected virtual void OnUpdateItem(TItem item)
        {
            if (this.BO_pi == null || this.Merge_mi == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return;
            }

            var ok = _items.FirstOrDefault(x => x.Equals(item));

            if (ok != null)
            {
                var bo = BO_pi.GetValue(ok);
                var newbo = BO_pi.GetValue(item);
                Merge_mi.Invoke(bo, new object[] { newbo });
            }
            else
            {
                _items.Add(item);
            }
        }

        /// <summary>
        /// Pauses the views before a bulk change; both are null before the first successful load,
        /// and then this does nothing. Pair every call with FinishSyncItems.
        /// </summary>
        protected virtual void BeginSyncItems()
        {
            if (_ordered != null)
                _ordered.PauseSourceSync();
            if (_activeItems != null)
                _activeItems.PauseSourceSync();
        }
        /// <summary>
        /// Merges newlist into _items and never removes anything. A null list is ignored, and an
        /// empty cache takes the whole list in one AddRange. Otherwise each incoming item is found
        /// by its BO's ID through a linear search and is either merged into the cached BO or
        /// appended.
        /// </summary>
        protected virtual void SyncItems(IList<TItem> newlist)
        {
            if (this.BO_pi == null || this.Merge_mi == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return;
            }

            if (newlist == null)
                return;

            if (_items.Count == 0)
            {
                _items.AddRange(newlist);
            }
            else
            {
                foreach (var item in newlist)
                {
                    var newbo = BO_pi.GetValue(item);
                    var newitemid = ID_pi.GetValue(newbo);
                    var found = _items.FirstOrDefault(x =>
                        {
                            var ex = BO_pi.GetValue(x);

                            var exitemid = ID_pi.GetValue(ex);

                            if (object.Equals(newitemid, exitemid))
                                return true;
                            return false;
                        });

                    if (found != null)
                    {
                        var bo = BO_pi.GetValue(found);

                        if (ModifiedOn_pi == null)
                        {
                            Merge_mi.Invoke(bo, new object[] { newbo });
                        }
                        else
                        {
                            var ti1 = (DateTimeOffset?)ModifiedOn_pi.GetValue(bo);
                            var ti2 = (DateTimeOffset?)ModifiedOn_pi.GetValue(newbo);

                            // Merges when either timestamp is missing or the cached one is older:
                            // a cached 10:00 with an incoming 10:05 merges, an incoming 09:55 is
                            // dropped, and equal times keep the cached BO.
                            if (!ti1.HasValue || !ti2.HasValue || ti1.Value < ti2.Value)
                            {
                                Merge_mi.Invoke(bo, new object[] { newbo });
                            }
                        }
                    }
                    else
                    {
                        _items.Add(item);
                    }
                }

            }
        }

        /// <summary>
        /// Resumes the views in the reverse order of BeginSyncItems.
        /// </summary>
        protected virtual void FinishSyncItems()
        {
            if(_activeItems!=null)
                _activeItems.ResumeSourceSync();
            if (_ordered != null)
                _ordered.ResumeSourceSync();
        }


        #endregion

        #region Abstract Methods / Properties
        /// <summary>
        /// Sort key used by Ordered and ActiveItems.
        /// </summary>
        protected abstract System.IComparable OrderDelegate(TItem item);

        /// <summary>
        /// Returns the complete current list, or null when loading failed, so that initialization
        /// is retried later.
        /// </summary>
        protected abstract IList<TItem> OnReloadData();
        #endregion



        /// <summary>
        /// Removes the two broadcaster subscriptions made in the constructor; _items and the views
        /// are left as they are.
        /// </summary>
        public void Dispose()
        {
            EventBroadcaster.Current.UnsubscribeEvent<LocalBOListChangedEventArgs>(ListChanged);
            EventBroadcaster.Current.UnsubscribeEvent<LocalBOChangedEventArgs>(ItemChanged);

           
        }
    }
}
