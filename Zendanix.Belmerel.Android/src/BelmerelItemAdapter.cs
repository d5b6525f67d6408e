/*
 * Feeds a list of items to an Android adapter view through a caller-supplied render delegate,
 * optionally putting a default(T) entry first. The adapter keeps its own copy of the items. When
 * the source raises collection-change events, it mirrors inserts, removals and resets into both
 * that copy and the base ArrayAdapter so their positions stay aligned. GetView and GetDropDownView
 * reuse a recycled view only when it is still tracked as showing the same item; otherwise they
 * render a new one. In both cases they measure the view and record its height by position.
 * Data-set notifications forget the tracked views, and Dispose unsubscribes from the source.
 */
using System;
using Android.Widget;
using System.Collections.Generic;
using Android.Views;
using Android.Content;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using System.Linq;
using System.Collections.Specialized;

namespace Zendanix.Belmerel.Android
{
    public class BelmerelItemAdapter<T> : ArrayAdapter<T>
    {
        /// <summary>
        /// When true, index 0 of _itemList holds default(T), and every source index maps to that
        /// index plus one in the adapter.
        /// </summary>
        bool _insertNullItem;

        Context _context;

        /// <summary>
        /// Working copy indexed by adapter position. GetView reads from it, so it must stay in step
        /// with the items added to the base ArrayAdapter.
        /// </summary>
        List<T> _itemList;
        /// <summary>
        /// Measured height of the last view produced for each position, exposed through
        /// HeightCache.
        /// </summary>
        Dictionary<int, int> _heightCache = new Dictionary<int, int>();
        IEnumerable<T> _sourceItemList;
        /// <summary>
        /// Pairs each view handed out with the item it shows. Weak references let views the list no
        /// longer holds be collected, and the dead entries are pruned during GetView and
        /// GetDropDownView.
        /// </summary>
        List<(WeakReference<View> ViewRef, T ItemValue)> _viewItems = new List<(WeakReference<View> ViewRef, T ItemValue)>();
        Dictionary<T, View> _itemCache = new Dictionary<T, View>();

        Func<T, int, IEnumerable<T>, View, ViewGroup, View> _renderItemDelegate;
        Action _listChangedCallBack;

        public Dictionary<int, int> HeightCache
        {
            get { return _heightCache; }
        }

        #region Constructors

        /// <summary>
        /// The layout id passed to the base is only a default, because rendering goes through
        /// renderItemDelegate. listchangedcallback may be null.
        /// </summary>
        public BelmerelItemAdapter(Context context, 
            IEnumerable<T> itemList, 
            Func<T, int, IEnumerable<T>, View, ViewGroup, View> renderItemDelegate,
            bool insertNullItem,
            Action listchangedcallback)
            :base(context, global::Android.Resource.Layout.SimpleSpinnerItem)
        {
            if (context == null)
            {
                throw new ArgumentNullException("'context' must be non-null.");
            }
            if (itemList == null)
            {
                throw new ArgumentNullException("'collection' must be non-null.");
            }
            if(renderItemDelegate == null)
            {
                throw new ArgumentNullException("'renderItemDelegate' must be non-null.");
            }

            this._insertNullItem = insertNullItem;

            this._context = context;

            this._sourceItemList = itemList;

            this._listChangedCallBack = listchangedcallback;

            if (this._insertNullItem)
            {
                this._itemList = new List<T>();
                this._itemList.Add(default(T));
                this._itemList.AddRange(this._sourceItemList);
            }
            else
            {
                this._itemList = new List<T>(this._sourceItemList);
            }

            // Each item is also added to the base adapter so that its Count matches _itemList.
            foreach (var item in _itemList)
            {
                this.Add(item);
            }

            // Only observable sources are tracked; a plain enumerable is copied once, and later
            // changes to it are not reflected.
            if (_sourceItemList is System.Collections.Specialized.INotifyCollectionChanged)
            {
                (_sourceItemList as System.Collections.Specialized.INotifyCollectionChanged).CollectionChanged += SourceCollection_CollectionChanged;
            }

            this._renderItemDelegate = renderItemDelegate;
        }

        /// <summary>
        /// Clearing the tracked views makes the next GetView for every position call the render
        /// delegate instead of reusing a recycled view.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
            this._viewItems.Clear();
        }

        public override void NotifyDataSetInvalidated()
        {
            base.NotifyDataSetInvalidated();
            this._viewItems.Clear();
        }

        /// <summary>
        /// Translates source indices into adapter indices and updates _itemList and the base
        /// adapter in the same order. Example with insertNullItem true: two items added at source
        /// index 2 go to adapter indices 3 and 4. Removals match by equality and drop only the
        /// first equal entry. The callback runs after Add, Remove, Replace and Reset.
        /// </summary>
        void SourceCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var s = sender as System.Collections.Specialized.INotifyCollectionChanged;

            var action = e.Action;

            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        this._itemList.Insert(i + e.NewStartingIndex + (this._insertNullItem ? 1 : 0), (T)e.NewItems[i]);
                        this.Insert((T)e.NewItems[i], i + e.NewStartingIndex + (this._insertNullItem ? 1 : 0));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (T item in e.OldItems)
                    {
                        this._itemList.Remove(item);
                        this.Remove(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    throw new NotImplementedException("Not yet implemented :-(.");
                case NotifyCollectionChangedAction.Replace:
                    // Replace is applied as a removal of the old items by value, followed by an
                    // insertion of the new items at the event's starting index.
                    foreach (T item in e.OldItems)
                    {
                        this._itemList.Remove(item);
                        this.Remove(item);
                    }

                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        this._itemList.Insert(i + e.NewStartingIndex + (this._insertNullItem ? 1 : 0), (T)e.NewItems[i]);
                        this.Insert((T)e.NewItems[i], i + e.NewStartingIndex + (this._insertNullItem ? 1 : 0));
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset carries no item lists, so both copies are rebuilt from the current
                    // contents of the source, restoring the leading default(T) entry when it is
                    // enabled.
                    this.Clear();
                    this._itemList = new List<T>();
                    if (this._insertNullItem)
                    {
                        _itemList.Add(default(T));
                    }
                    this._itemList.AddRange(this._sourceItemList);
                    foreach (var item in _itemList)
                    {
                        this.Add(item);
                    }
                    break;
                default:
                    break;
            }
            if (this._listChangedCallBack != null)
            {
                this._listChangedCallBack();
            }
        }
        #endregion

        /// <summary>
        /// Exposes the working copy, including any leading default(T) entry. Changing it directly
        /// bypasses the base adapter.
        /// </summary>
        public IList<T> ItemList
        {
            get
            {
                return _itemList;
            }
        }


        /// <summary>
        /// Returns the recycled view unchanged when it is a live tracked view still bound to the
        /// same item, which skips re-rendering. Otherwise the delegate renders the item, possibly
        /// reusing convertView. The tracking list is then cleaned of entries for the same view,
        /// entries for the same item and collected views before the new pair is recorded, so each
        /// view and each item appear in it at most once.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = null;
            var item = this._itemList[position];

            if (convertView != null)
            {
                // Iterates over a copy because dead entries are removed from _viewItems inside the
                // loop.
                var viewList = this._viewItems.ToList();
                foreach (var vi in viewList)
                {
                    View v;
                    if (vi.ViewRef.TryGetTarget(out v))
                    {
                        if (v != convertView)
                            continue;
                        if (!object.Equals(vi.ItemValue, item))
                            continue;
                        // Measure(0, 0) passes unspecified measure specs, so the recorded height
                        // is the view's natural height.
                        v.Measure(0, 0);
                        this._heightCache.Set(position, v.MeasuredHeight);
                        return v;

                    }
                    else
                    {
                        //We have a reference to a view that has been garbage collected
                        this._viewItems.Remove(vi);
                    }
                }
            }
            view = this._renderItemDelegate(item, position, this._itemList, convertView, parent);
            view.Measure(0, 0);
            this._heightCache.Set(position, view.MeasuredHeight);
            foreach (var vi in this._viewItems.ToList())
            {
                View v;
                if (vi.ViewRef.TryGetTarget(out v))
                {
                    if (v == view)
                    {
                        this._viewItems.Remove(vi);
                    }
                    else if (object.Equals(vi.ItemValue, item))
                    {
                        this._viewItems.Remove(vi);
                    }
                }
                else
                {
                    this._viewItems.Remove(vi);
                }
            }
            this._viewItems.Add((new WeakReference<View>(view), item));


            return view;
        }

        /// <summary>
        /// Same reuse, render and tracking logic as GetView, applied to drop-down rows. Both
        /// methods share _viewItems and the height cache.
        /// </summary>
        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            View view = null;
            var item = this._itemList[position];

            if (convertView != null)
            {
                var viewList = this._viewItems.ToList();
                foreach (var vi in viewList)
                {
                    View v;
                    if (vi.ViewRef.TryGetTarget(out v))
                    {
                        if (v != convertView)
                            continue;
                        if (!object.Equals(vi.ItemValue, item))
                            continue;
                        v.Measure(0, 0);
                        this._heightCache.Set(position, v.MeasuredHeight);
                        return v;

                    }
                    else
                    {
                        //We have a reference to a view that has been garbage collected
                        this._viewItems.Remove(vi);
                    }
                }
            }
            view = this._renderItemDelegate(item, position, this._itemList, convertView, parent);
            view.Measure(0, 0);
            this._heightCache.Set(position, view.MeasuredHeight);
            foreach (var vi in this._viewItems.ToList())
            {
                View v;
                if (vi.ViewRef.TryGetTarget(out v))
                {
                    if (v == view)
                    {
                        this._viewItems.Remove(vi);
                    }
                    else if (object.Equals(vi.ItemValue, item))
                    {
                        this._viewItems.Remove(vi);
                    }
                }
                else
                {
                    this._viewItems.Remove(vi);
                }
            }
            this._viewItems.Add((new WeakReference<View>(view), item));

            return view;
        }

        /// <summary>
        /// Unsubscribes before clearing the caches so a later source change cannot call back into a
        /// disposed adapter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_sourceItemList is System.Collections.Specialized.INotifyCollectionChanged)
            {
                (_sourceItemList as System.Collections.Specialized.INotifyCollectionChanged).CollectionChanged -= SourceCollection_CollectionChanged;
            }

            this._heightCache.Clear();
            this._viewItems.Clear();
            base.Dispose(disposing);
        }
    }
}
