/*
 * Binds an Android GridView to a collection and to one property of a data object, named by a
 * string, keeping the grid's checked row and that property in step in both directions. Each class
 * wraps the collection in a BelmerelItemAdapter whose rows come from the caller's render delegate.
 * When the list changes, or the data object raises PropertyChanged for the named property,
 * UpdateSelection reads the property by reflection and checks the matching position. A click
 * writes back to that property: the clicked item itself, or, in the two-argument class, the value
 * the selector takes from it. OnDispose undoes the event wiring and disposes the adapter.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// Single-type variant: the bound property holds an item of the collection itself, compared
    /// with object.Equals.
    /// </summary>
    public class GridViewBinding<TItem> : BindingBase
    {
        /// <summary>
        /// Built in the constructor over _itemList; its ItemList supplies the positions used both
        /// for checking rows and for looking up a clicked item.
        /// </summary>
        BelmerelItemAdapter<TItem> _adapter;
        GridView _gridView;

        /// <summary>
        /// Holds the data object only if it implements INotifyPropertyChanged; any other value
        /// leaves this null, and the binding then neither reads nor writes a property.
        /// </summary>
        object _dataObject;
        string _selectedItemPropertyName;

        Context _context;
        IEnumerable<TItem> _itemList;
        Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> _renderItemDelegate;

        /// <summary>
        /// Only context, collection and renderItemDelegate are null-checked; gridview, dataObject
        /// and selectedItemPropertyName are taken as given.
        /// </summary>
        public GridViewBinding(Context context, GridView gridview, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate, object dataObject, string selectedItemPropertyName)
        {
            if (context is null) throw new ArgumentNullException("'context' must be non-null.");
            if (collection is null) throw new ArgumentNullException("'collection' must be non-null.");
            if (renderItemDelegate is null) throw new ArgumentNullException("'renderItemDelegate' must be non-null.");

            _context = context;
            _itemList = collection;
            _renderItemDelegate = renderItemDelegate;

            // These must be set before the adapter is built, because the adapter's list-changed
            // callback runs UpdateSelection, which reads both.
            DataObject = dataObject;
            SelectedItemPropertyName = selectedItemPropertyName;

            // Assigning through the property subscribes ItemClick on the grid.
            GridView = gridview;

            _adapter = new BelmerelItemAdapter<TItem>(_context, _itemList, _renderItemDelegate,insertNullItem: false, listchangedcallback: () =>
            {
                UpdateSelection();
            });
            GridView.Adapter = _adapter;

            // Passing the bound name makes the handler's name test pass, so the grid shows the
            // property's current value at once.
            if (DataObject != null)
                _dataObject_PropertyChanged(this, new PropertyChangedEventArgs(SelectedItemPropertyName));

        }

        void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the bound property, matched by exact ordinal string comparison,
            // refreshes the selection.
            if (e.PropertyName == SelectedItemPropertyName)
            {
                UpdateSelection();
            }

        }

        void UpdateSelection()
        {
            if (string.IsNullOrEmpty(SelectedItemPropertyName) || _dataObject is null)
                return;

            PropertyInfo pi = null;
            // GetRuntimeProperty throws AmbiguousMatchException when the type has more than one
            // public property of that name. The catch pauses an attached debugger and leaves pi
            // null, so the method returns without changing anything.
            try { pi = _dataObject.GetType().GetRuntimeProperty(SelectedItemPropertyName); }
            catch (AmbiguousMatchException)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
            if (pi is null) return;

            object selectedItemVal = pi.GetValue(_dataObject);

            // Checks the first position whose item equals the property value and stops. If nothing
            // matches, including a null value with no null item, the grid's check state is left as
            // it was.
            for (var i = 0; i < _adapter.ItemList.Count; i++)
            {

                if (object.Equals(_adapter.ItemList[i], selectedItemVal))
                {
                    _gridView.SetItemChecked(i, true);
                    return;
                }
            }

        }

        public override View View
        {
            get
            {
                return GridView;
            }
        }

        /// <summary>
        /// The setter moves the ItemClick subscription from the old grid to the new one, so clicks
        /// are handled once and only from the current grid.
        /// </summary>
        public GridView GridView
        {
            get
            {
                return _gridView;
            }
            protected set
            {
                if (!(_gridView is null)) _gridView.ItemClick -= _gridView_ItemClick;
                _gridView = value;
                if (!(_gridView is null)) _gridView.ItemClick += _gridView_ItemClick;
            }
        }

        /// <summary>
        /// Reverse of UpdateSelection: copies the clicked row's item into the bound property.
        /// </summary>
        void _gridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_dataObject == null) return;

            PropertyInfo pi = null;
            try { pi = !string.IsNullOrEmpty(_selectedItemPropertyName) ? _dataObject.GetType().GetRuntimeProperty(_selectedItemPropertyName) : null; }
            catch (AmbiguousMatchException)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
            if (pi is null) return;

            object selectedItemVal = pi.GetValue(_dataObject);
            // Read-only properties are left alone, and the click then changes nothing in the data
            // object.
            if (pi.CanWrite)
            {
                // The null branch keeps Equals from being called on null. An equal value is not
                // written again, so the data object is not asked to set what it already holds.
                if (selectedItemVal == null) pi.SetValue(_dataObject, _adapter.ItemList[e.Position]);
                else if (!selectedItemVal.Equals(_adapter.ItemList[e.Position]))
                {
                    pi.SetValue(_dataObject, _adapter.ItemList[e.Position]);
                }
            }
        }

        public object DataObject
        {
            get
            {
                return _dataObject;
            }
            protected set
            {
                // Removing the handler from the incoming value before adding it keeps the same
                // object, set twice, from being subscribed twice.
                if (value is INotifyPropertyChanged oldN)
                    oldN.PropertyChanged -= _dataObject_PropertyChanged;

                _dataObject = value as INotifyPropertyChanged;
                if (_dataObject is INotifyPropertyChanged n)
                    n.PropertyChanged += _dataObject_PropertyChanged;
            }
        }

        public string SelectedItemPropertyName
        {
            get
            {
                return _selectedItemPropertyName;
            }
            protected set
            {
                _selectedItemPropertyName = value;
            }
        }

        /// <summary>
        /// Detaches the click and PropertyChanged handlers, so neither the grid nor the data object
        /// calls into a disposed binding, then disposes the adapter.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (!(GridView is null)) GridView.ItemClick -= _gridView_ItemClick;

            if (DataObject != null)
                if (_dataObject is INotifyPropertyChanged n)
                    n.PropertyChanged -= _dataObject_PropertyChanged;

            _adapter.Dispose();
        }
    }

    /// <summary>
    /// Value variant: the bound property holds valueSelector(item), for example an item's key,
    /// rather than the item itself.
    /// </summary>
    public class GridViewBinding<TItem,TValue> : BindingBase
    {
        BelmerelItemAdapter<TItem> _adapter;
        GridView _gridView;

        object _dataObject;
        string _selectedItemPropertyName;

        Context _context;
        IEnumerable<TItem> _itemList;
        Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> _renderItemDelegate;
        /// <summary>
        /// Not null-checked; it is invoked for each row in UpdateSelection and again on every
        /// click.
        /// </summary>
        Func<TItem,TValue> _valueSelector;

        public GridViewBinding(Context context, GridView gridview, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate, object dataObject, string selectedItemPropertyName, Func<TItem, TValue> valueSelector)
        {
            if (context is null) throw new ArgumentNullException("'context' must be non-null.");
            if (collection is null) throw new ArgumentNullException("'collection' must be non-null.");
            if (renderItemDelegate is null) throw new ArgumentNullException("'renderItemDelegate' must be non-null.");

            _context = context;
            _itemList = collection;
            _renderItemDelegate = renderItemDelegate;
            // Stored before the adapter is created, because the adapter's callback can run
            // UpdateSelection, which calls it.
            _valueSelector = valueSelector;

            DataObject = dataObject;
            SelectedItemPropertyName = selectedItemPropertyName;

            GridView = gridview;

            _adapter = new BelmerelItemAdapter<TItem>(_context, _itemList, _renderItemDelegate, insertNullItem: false, listchangedcallback: () =>
            {
                UpdateSelection();
            });
            GridView.Adapter = _adapter;

            // Runs one sync straight away, so a value the property already holds is reflected in
            // the grid.
            if (DataObject != null)
                _dataObject_PropertyChanged(this, new PropertyChangedEventArgs(SelectedItemPropertyName));

        }

        void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == SelectedItemPropertyName)
            {
                UpdateSelection();
            }

        }

        void UpdateSelection()
        {
            if (string.IsNullOrEmpty(SelectedItemPropertyName) || _dataObject is null)
                return;

            PropertyInfo pi = null;
            try { pi = _dataObject.GetType().GetRuntimeProperty(SelectedItemPropertyName); }
            catch (AmbiguousMatchException)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
            if (pi is null) return;

            object selectedItemVal = pi.GetValue(_dataObject);

            // A non-null value checks the first row whose selected value equals it. For example,
            // with item => item.Id and a property holding 7, the row whose Id is 7 is checked.
            // Because object.Equals compares boxed values, an int 7 never matches a long 7L. A
            // null value unchecks every row.
            if (!(selectedItemVal is null))
            {
                for (var i = 0; i < _adapter.ItemList.Count; i++)
                {

                    if (object.Equals(_valueSelector(_adapter.ItemList[i]), selectedItemVal))
                    {
                        _gridView.SetItemChecked(i, true);
                        return;
                    }
                }
            }
            else
            {
                for (var i = 0; i < _adapter.ItemList.Count; i++)
                {
                    _gridView.SetItemChecked(i, false);
                }

            }

        }

        public override View View
        {
            get
            {
                return GridView;
            }
        }

        public GridView GridView
        {
            get
            {
                return _gridView;
            }
            protected set
            {
                if (!(_gridView is null)) _gridView.ItemClick -= _gridView_ItemClick;
                _gridView = value;
                // Subscribing here rather than in the constructor means any later reassignment
                // also moves the handler.
                if (!(_gridView is null)) _gridView.ItemClick += _gridView_ItemClick;
            }
        }

        void _gridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_dataObject == null) return;

            PropertyInfo pi = null;
            try { pi = !string.IsNullOrEmpty(_selectedItemPropertyName) ? _dataObject.GetType().GetRuntimeProperty(_selectedItemPropertyName) : null; }
            catch (AmbiguousMatchException)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
            if (pi is null) return;

            object selectedItemVal = pi.GetValue(_dataObject);
            if (pi.CanWrite)
            {
                // Writes the selector's result, not the item, so SetValue needs a property type
                // that accepts TValue.
                if (selectedItemVal == null) pi.SetValue(_dataObject, _valueSelector(_adapter.ItemList[e.Position]));
                else if (!selectedItemVal.Equals(_valueSelector(_adapter.ItemList[e.Position])))
                {
                    pi.SetValue(_dataObject, _valueSelector(_adapter.ItemList[e.Position]));
                }
            }
        }

        public object DataObject
        {
            get
            {
                return _dataObject;
            }
            protected set
            {
                if (value is INotifyPropertyChanged oldN)
                    oldN.PropertyChanged -= _dataObject_PropertyChanged;

                _dataObject = value as INotifyPropertyChanged;
                if (_dataObject is INotifyPropertyChanged n)
                    n.PropertyChanged += _dataObject_PropertyChanged;
            }
        }

        public string SelectedItemPropertyName
        {
            get
            {
                return _selectedItemPropertyName;
            }
            protected set
            {
                _selectedItemPropertyName = value;
            }
        }

        /// <summary>
        /// Same teardown as the single-type class: unhook both events, then dispose the adapter.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (!(GridView is null)) GridView.ItemClick -= _gridView_ItemClick;

            if (DataObject != null)
                if (_dataObject is INotifyPropertyChanged n)
                    n.PropertyChanged -= _dataObject_PropertyChanged;

            _adapter.Dispose();
        }
    }
}
