/*
 * Binds an Android ListView to a collection and to one property of a data object named by a
 * string, keeping the checked rows and that property in step. Each class feeds the collection to a
 * BelmerelItemAdapter built from the caller's render delegate. On each list change it can expand
 * the list with ListViewExtensions.ExpandToAllItems, then refresh the selection. UpdateSelection
 * reads the property by reflection, checks the matching rows and unchecks the rest, while item
 * clicks write the clicked item, or the selector's value from it, back to the property. The
 * constructor needs the data object and name in place before the adapter exists.
 */
using Android.Content;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Android.Views;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// Single-type variant. Unlike the grid bindings, its UpdateSelection both checks matching rows
    /// and unchecks every other row.
    /// </summary>
    public class ListViewBinding<TItem> : BindingBase
    {

        /// <summary>
        /// Its ItemList gives the positions shared by UpdateSelection and the click handler.
        /// </summary>
        BelmerelItemAdapter<TItem> _adapter;
        ListView _listView;

        /// <summary>
        /// Stays null unless the data object implements INotifyPropertyChanged; while null,
        /// selection is neither read nor written.
        /// </summary>
        object _dataObject;
        string _selectedItemPropertyName;

        Context _context;
        IEnumerable<TItem> _itemList;
        Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> _renderItemDelegate;

        /// <summary>
        /// When autoResize is true, every list change calls ListViewExtensions.ExpandToAllItems
        /// before the selection is refreshed.
        /// </summary>
        public ListViewBinding(Context context, ListView listview, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate, 
            object dataObject, string selectedItemPropertyName, bool autoResize = false)
        {
            // listview, dataObject and selectedItemPropertyName are not null-checked here.
            if (context is null) throw new ArgumentNullException("'context' must be non-null.");
            if (collection is null) throw new ArgumentNullException("'collection' must be non-null.");
            if (renderItemDelegate is null) throw new ArgumentNullException("'renderItemDelegate' must be non-null.");

            _context = context;
            _itemList = collection;
            _renderItemDelegate = renderItemDelegate;

            // Must precede adapter creation, because the adapter's callback calls UpdateSelection,
            // which reads both values.
            DataObject = dataObject;
            SelectedItemPropertyName = selectedItemPropertyName;

            // The property setter subscribes ItemClick.
            ListView = listview;

            _adapter = new BelmerelItemAdapter<TItem>(_context, _itemList, _renderItemDelegate , insertNullItem:false, listchangedcallback: () =>
             {
                 // Runs before UpdateSelection, so the rows are expanded before check states are
                 // applied.
                 if (autoResize) ListViewExtensions.ExpandToAllItems(ListView);
                 UpdateSelection();
             });
            ListView.Adapter = _adapter;

            // Calling the handler with the bound name forces one UpdateSelection, showing the
            // property's current value.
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
            // When the type has several public properties with this name, AmbiguousMatchException
            // is caught. An attached debugger is paused, pi stays null, and the method returns.
            try { pi = _dataObject.GetType().GetRuntimeProperty(SelectedItemPropertyName); }
            catch (AmbiguousMatchException)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
            if (pi is null) return;

            object selectedItemVal = pi.GetValue(_dataObject);

            // Every row is visited. Matching rows are checked and all others unchecked, with
            // SetItemChecked called only where the state differs. With a null value, object.Equals
            // is true only for null items, so every non-null row ends unchecked. Duplicate equal
            // items each get SetItemChecked(i, true).
            for (var i = 0; i < _adapter.ItemList.Count; i++)
            {

                if (object.Equals(_adapter.ItemList[i], selectedItemVal))
                {
                    if (!_listView.IsItemChecked(i))
                        _listView.SetItemChecked(i, true);

                }
                else
                {
                    if (_listView.IsItemChecked(i))
                        _listView.SetItemChecked(i, false);
                }
            }
        }

        public override View View
        {
            get
            {
                return ListView;
            }
        }

        public ListView ListView
        {
            get
            {
                return _listView;
            }
            // Moves the ItemClick subscription from the previous list to the new one, so only the
            // current list drives the property.
            protected set
            {
                if (!(_listView is null)) _listView.ItemClick -= _listView_ItemClick;
                _listView = value;
                if (!(_listView is null)) _listView.ItemClick += _listView_ItemClick;
            }
        }

        /// <summary>
        /// Copies the clicked row's item into the bound property, the reverse of UpdateSelection.
        /// </summary>
        private void _listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_dataObject == null) return;

            PropertyInfo pi = null;
            try { pi = !string.IsNullOrEmpty(SelectedItemPropertyName) ? _dataObject.GetType().GetRuntimeProperty(SelectedItemPropertyName) : null; }
            catch (AmbiguousMatchException)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
            if (pi is null) return;

            object selectedItemVal = pi.GetValue(_dataObject);

            // A read-only property is skipped, and the click then leaves the data object
            // unchanged.
            if (pi.CanWrite)
            {
                // The null test avoids calling Equals on null, and an equal value is not written
                // again.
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
                // Removing from the incoming value first keeps the same object, assigned twice,
                // from getting two subscriptions.
                if (value is INotifyPropertyChanged oldN)
                    oldN.PropertyChanged -= _dataObject_PropertyChanged;

                _dataObject = value as INotifyPropertyChanged;
                if (_dataObject is INotifyPropertyChanged n)
                {
                    n.PropertyChanged += _dataObject_PropertyChanged;
                }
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
        /// Unhooks ItemClick and PropertyChanged so neither source calls a disposed binding, then
        /// disposes the adapter.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (!(_listView is null)) _listView.ItemClick -= _listView_ItemClick;

            if (DataObject != null)
                if (_dataObject is INotifyPropertyChanged n)
                    n.PropertyChanged -= _dataObject_PropertyChanged;

            _adapter.Dispose();

        }
    }

    /// <summary>
    /// Value variant: the bound property holds valueSelector(item) instead of the item.
    /// </summary>
    public class ListViewBinding<TItem,TValue> : BindingBase
    {

        BelmerelItemAdapter<TItem> _adapter;
        ListView _listView;

        object _dataObject;
        string _selectedItemPropertyName;

        Context _context;
        IEnumerable<TItem> _itemList;
        Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> _renderItemDelegate;
        /// <summary>
        /// Not null-checked; it is invoked for every row in UpdateSelection and on each click.
        /// </summary>
        Func<TItem, TValue> _valueSelector;

        public ListViewBinding(Context context, ListView listview, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate, 
            object dataObject, string selectedItemPropertyName, Func<TItem, TValue> valueSelector, bool autoResize = false)
        {
            if (context is null) throw new ArgumentNullException("'context' must be non-null.");
            if (collection is null) throw new ArgumentNullException("'collection' must be non-null.");
            if (renderItemDelegate is null) throw new ArgumentNullException("'renderItemDelegate' must be non-null.");

            _context = context;
            _itemList = collection;
            _renderItemDelegate = renderItemDelegate;
            // Stored before the adapter exists, because the adapter's callback may call it through
            // UpdateSelection.
            _valueSelector = valueSelector;

            DataObject = dataObject;
            SelectedItemPropertyName = selectedItemPropertyName;

            ListView = listview;

            _adapter = new BelmerelItemAdapter<TItem>(_context, _itemList, _renderItemDelegate, insertNullItem:false, listchangedcallback: () =>
            {
                if (autoResize) ListViewExtensions.ExpandToAllItems(ListView);
                UpdateSelection();
            });
            ListView.Adapter = _adapter;

            if (DataObject != null)
                _dataObject_PropertyChanged(this, new PropertyChangedEventArgs(SelectedItemPropertyName));

            // Expands once more after the initial sync. The single-type class expands only on list
            // changes.
            if (autoResize) ListViewExtensions.ExpandToAllItems(ListView);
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

            for (var i = 0; i < _adapter.ItemList.Count; i++)
            {

                // Compares each row's selected value with the property value. For example, with
                // item => item.Code and a property holding "B", rows whose Code is "B" are checked
                // and all others unchecked. A null property value matches only rows whose selector
                // returns null.
                if (object.Equals(_valueSelector(_adapter.ItemList[i]), selectedItemVal))
                {
                    if (!_listView.IsItemChecked(i))
                        _listView.SetItemChecked(i, true);

                }
                else
                {
                    if (_listView.IsItemChecked(i))
                        _listView.SetItemChecked(i, false);
                }
            }
        }

        public override View View
        {
            get
            {
                return ListView;
            }
        }

        public ListView ListView
        {
            get
            {
                return _listView;
            }
            protected set
            {
                if (!(_listView is null)) _listView.ItemClick -= _listView_ItemClick;
                _listView = value;
                if (!(_listView is null)) _listView.ItemClick += _listView_ItemClick;
            }
        }

        private void _listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_dataObject == null) return;

            PropertyInfo pi = null;
            try { pi = !string.IsNullOrEmpty(SelectedItemPropertyName) ? _dataObject.GetType().GetRuntimeProperty(SelectedItemPropertyName) : null; }
            catch (AmbiguousMatchException)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
            if (pi is null) return;

            object selectedItemVal = pi.GetValue(_dataObject);

            if (pi.CanWrite)
            {
                // Writes the selector's result, so the property must accept TValue or SetValue
                // throws. An equal existing value is not rewritten.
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
                {
                    n.PropertyChanged += _dataObject_PropertyChanged;
                }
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
        /// Same teardown as the single-type class: detach both handlers, then dispose the adapter.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (!(_listView is null)) _listView.ItemClick -= _listView_ItemClick;

            if (DataObject != null)
                if (_dataObject is INotifyPropertyChanged n)
                    n.PropertyChanged -= _dataObject_PropertyChanged;

            _adapter.Dispose();

        }
    }
}
