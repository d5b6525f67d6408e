/*
 * Keeps an Android ToggleButton and a bool property of a data object in step in both directions,
 * with no converter. The constructor hooks the button's CheckedChange and, if the data object
 * implements INotifyPropertyChanged, its PropertyChanged, then copies the current value into the
 * button once. Each event looks the property up by name through reflection, and a missing or
 * ambiguous property stops that update. The _settingViewValue and _settingObjectValue flags stop
 * each write from bouncing back through the other handler.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
    public class ToggleButtonBinding : BindingBase
    {
        #region Constructors

        public ToggleButtonBinding(ToggleButton view, object dataObject, string propertyName)
        {
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            if (dataObject == null)
                throw new ArgumentNullException("'obj2' must be non-null.");
            ToggleButton = view;
            DataObject = dataObject;
            PropertyName = propertyName;
            // Initial sync; it runs after the button, data object and name are set because the
            // handler reads all three.
            _dataObject_PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// View-to-data direction; skipped while the data-to-view handler is assigning Checked.
        /// </summary>
        void _view_CheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (_settingViewValue)
                return;
            PropertyInfo pi = null;
            try
            {
                // An empty or null name, or no matching public property, leaves the data object
                // untouched.
                if (!string.IsNullOrEmpty(PropertyName))
                    pi = DataObject.GetType().GetRuntimeProperty(PropertyName);
            }
            catch (System.Reflection.AmbiguousMatchException)
            {
            }
            if (pi == null)
                return;
            bool temp = ToggleButton.Checked;
            if (pi.CanWrite)
            {
                // Raised so the PropertyChanged from the property's own setter is ignored by
                // _dataObject_PropertyChanged.
                _settingObjectValue = true;
                // The bool goes in as is, so SetValue throws ArgumentException when the property
                // is not of type bool; read-only properties were skipped above.
                pi.SetValue(DataObject, temp);
                _settingObjectValue = false;
            }
        }

        #endregion

        #region Properties

        public override View View { get { return _view; } }

        ToggleButton _view;
        public ToggleButton ToggleButton
        {
            get { return _view; }
            protected set
            {
                if (_view != null)
                    _view.CheckedChange -= _view_CheckedChanged;
                _view = value;
                if (_view != null)
                    _view.CheckedChange += _view_CheckedChanged;
            }
        }

        object _dataObject;
        public object DataObject
        {
            get { return _dataObject; }
            protected set
            {
                // Removing the handler from the incoming object first leaves one subscription if
                // the same object is assigned again.
                var npc = value as INotifyPropertyChanged;
                if (npc != null)
                    npc.PropertyChanged -= _dataObject_PropertyChanged;
                _dataObject = value;
                if (npc != null)
                    npc.PropertyChanged += _dataObject_PropertyChanged;
            }
        }

        string _propertyName;
        public string PropertyName { get { return _propertyName; } protected set { _propertyName = value; } }

        #endregion

        #region Methods

        bool _settingViewValue = false;
        bool _settingObjectValue = false;

        void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an event whose name equals PropertyName exactly is handled; a null or empty
            // name raised by the object does not refresh the button.
            if (e.PropertyName == PropertyName)
            {
                bool value;
                if (_settingObjectValue)
                    return;
                if (!string.IsNullOrEmpty(PropertyName))
                {
                    PropertyInfo pi = null;
                    try
                    {
                        pi = DataObject.GetType().GetRuntimeProperty(PropertyName);
                    }
                    catch (AmbiguousMatchException)
                    {
                    }
                    if (pi == null)
                        return;
                    object temp = pi.GetValue(DataObject);
                    // Any non-bool value, such as null or a boxed int 1, shows as unchecked.
                    if (temp is bool)
                        value = (bool)temp;
                    else
                        value = false;
                }
                else
                    value = (DataObject is bool) ? (bool)DataObject : false;
                _settingViewValue = true;
                ToggleButton.Checked = value;
                _settingViewValue = false;
            }
        }

        /// <summary>
        /// Detaches both handlers after the base cleanup so neither side updates the other once
        /// disposed.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            if (_view != null)
                _view.CheckedChange -= _view_CheckedChanged;
            if (DataObject != null && DataObject is INotifyPropertyChanged)
                ((INotifyPropertyChanged)DataObject).PropertyChanged -= _dataObject_PropertyChanged;
        }
        #endregion
    }
}
