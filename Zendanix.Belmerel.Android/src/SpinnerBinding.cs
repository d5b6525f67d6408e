using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// Binds a Spinner's selected entry to a named property on a view model, both ways. With
    /// insertNullItem the first entry stands for "nothing selected" (a null property value).
    /// </summary>
    public class SpinnerBinding<TItem> : BindingBase
    {

        BelmerelItemAdapter<TItem> _adapter;
        Spinner _spinner;

        object _dataObject;
        string _selectedItemPropertyName;

        Context _context;
        IEnumerable<TItem> _itemList;
        Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> _renderItemDelegate;

        /// <summary>
        /// Set while this binding selects an entry itself, so the ItemSelected it raises is not
        /// written back into the property.
        /// </summary>
        bool _settingViewValue = false;

        public SpinnerBinding(Context context, Spinner spinner, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            object dataObject, string selectedItemPropertyName, bool insertNullItem)
        {
            if (context is null) throw new ArgumentNullException("'context' must be non-null.");
            if (collection is null) throw new ArgumentNullException("'collection' must be non-null.");
            if (renderItemDelegate is null) throw new ArgumentNullException("'renderItemDelegate' must be non-null.");

            _context = context;
            _itemList = collection;
            _renderItemDelegate = renderItemDelegate;

            DataObject = dataObject;
            SelectedItemPropertyName = selectedItemPropertyName;

            Spinner = spinner;

            // A reload can shift the entries, so the selection is restored after every change.
            _adapter = new BelmerelItemAdapter<TItem>(_context, _itemList, _renderItemDelegate, insertNullItem: insertNullItem, listchangedcallback: UpdateSelection);
            Spinner.Adapter = _adapter;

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

        /// <summary>
        /// Selects the first entry equal to the property value. A value found in no entry leaves
        /// the selection as it is.
        /// </summary>
        protected void UpdateSelection()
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

            var position = IndexOf(selectedItemVal);
            if (position >= 0)
            {
                _settingViewValue = true;
                _spinner.SetSelection(position);
                _settingViewValue = false;
            }
        }

        protected virtual int IndexOf(object selectedItemVal)
        {
            for (var i = 0; i < _adapter.ItemList.Count; i++)
            {
                if (object.Equals(_adapter.ItemList[i], selectedItemVal))
                    return i;
            }
            return -1;
        }

        public override View View { get { return Spinner; } }

        public Spinner Spinner
        {
            get { return _spinner; }
            protected set
            {
                if (!(_spinner is null)) _spinner.ItemSelected -= _spinner_ItemSelected;
                _spinner = value;
                if (!(_spinner is null)) _spinner.ItemSelected += _spinner_ItemSelected;
            }
        }

        /// <summary>
        /// Copies the chosen entry into the bound property when the property has a setter and the
        /// value differs.
        /// </summary>
        private void _spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (_settingViewValue || _dataObject == null) return;

            PropertyInfo pi = null;
            try { pi = !string.IsNullOrEmpty(SelectedItemPropertyName) ? _dataObject.GetType().GetRuntimeProperty(SelectedItemPropertyName) : null; }
            catch (AmbiguousMatchException)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
            if (pi is null) return;

            object newValue = ValueAt(e.Position);
            if (pi.CanWrite && !object.Equals(pi.GetValue(_dataObject), newValue))
            {
                pi.SetValue(_dataObject, newValue);
            }
        }

        protected virtual object ValueAt(int position)
        {
            return _adapter.ItemList[position];
        }

        protected BelmerelItemAdapter<TItem> Adapter { get { return _adapter; } }

        public object DataObject
        {
            get { return _dataObject; }
            protected set
            {
                if (_dataObject is INotifyPropertyChanged oldN)
                    oldN.PropertyChanged -= _dataObject_PropertyChanged;

                _dataObject = value as INotifyPropertyChanged;
                if (_dataObject is INotifyPropertyChanged n)
                    n.PropertyChanged += _dataObject_PropertyChanged;
            }
        }

        public string SelectedItemPropertyName { get { return _selectedItemPropertyName; } protected set { _selectedItemPropertyName = value; } }

        protected override void OnDispose()
        {
            base.OnDispose();

            if (!(_spinner is null)) _spinner.ItemSelected -= _spinner_ItemSelected;

            if (_dataObject is INotifyPropertyChanged n)
                n.PropertyChanged -= _dataObject_PropertyChanged;

            _adapter.Dispose();
        }
    }

    /// <summary>
    /// Same as the single-type spinner binding, but the property holds valueSelector's projection
    /// of the chosen entry, and entries are matched by their projected value.
    /// </summary>
    public class SpinnerBinding<TItem, TValue> : SpinnerBinding<TItem>
    {
        Func<TItem, TValue> _valueSelector;

        public SpinnerBinding(Context context, Spinner spinner, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            object dataObject, string selectedItemPropertyName, Func<TItem, TValue> valueSelector, bool insertNullItem)
            : base(context, spinner, collection, renderItemDelegate, null, selectedItemPropertyName, insertNullItem)
        {
            if (valueSelector is null) throw new ArgumentNullException("'valueSelector' must be non-null.");
            _valueSelector = valueSelector;

            // The data object is attached only now, because matching needs the selector.
            DataObject = dataObject;
            UpdateSelection();
        }

        protected override int IndexOf(object selectedItemVal)
        {
            for (var i = 0; i < Adapter.ItemList.Count; i++)
            {
                if (object.Equals(_valueSelector(Adapter.ItemList[i]), selectedItemVal))
                    return i;
            }
            return -1;
        }

        protected override object ValueAt(int position)
        {
            return _valueSelector(Adapter.ItemList[position]);
        }
    }
}
