/*
 * Generic form of the toggle button binding: a ToggleButton and one property of a data object are
 * kept in step through a converter between TSource and bool. The shorter constructors fill in a
 * null converter parameter and the current UI culture's two-letter language name, then the full
 * constructor stores the converter settings, subscribes to CheckedChange and, for
 * INotifyPropertyChanged data objects, PropertyChanged, and pushes the current value into the
 * button. Data-to-view reads the property, casts it to TSource and calls Convert; view-to-data
 * calls ConvertBack and stores the result by reflection. A pair of flags suppresses the echo of
 * each write.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using System.Globalization;

namespace Zendanix.Belmerel.Android
{
    public class ToggleButtonBinding<TSource> : BindingBase
    {
        #region Constructors

        public ToggleButtonBinding(ToggleButton view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter)
            : this(view, dataObject, propertyName, converter, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        {
        }

        public ToggleButtonBinding(ToggleButton view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter, object converterParameter)
            : this(view, dataObject, propertyName, converter, converterParameter, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        {
        }

        /// <summary>
        /// Language passed to Convert and ConvertBack, such as "en" when taken from the current UI
        /// culture.
        /// </summary>
        string _cnvlang = string.Empty;
        /// <summary>
        /// The converter fields must be set before the final call, because that call already runs
        /// Convert.
        /// </summary>
        public ToggleButtonBinding(ToggleButton view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter, object converterParameter, string converterLanguage)
        {
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            if (converter == null)
                throw new ArgumentNullException("'converter' must be non-null.");
            if (dataObject == null)
                throw new ArgumentNullException("'dataObject' must be non-null.");
            ToggleButton = view;
            DataObject = dataObject;
            PropertyName = propertyName;
            this._converter = converter;
            this._cnvparam = converterParameter;
            this._cnvlang = converterLanguage;
            // Seeds the button from the data object at once; the CheckedChange this raises is
            // ignored because _settingViewValue is set.
            _dataObject_PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Returns at once while the button is being set from the data object, so that change is
        /// not stored back.
        /// </summary>
        void _view_CheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (_settingViewValue)
                return;
            PropertyInfo pi = null;
            try
            {
                // An empty name gives no property, so user changes are not written even though the
                // data object itself drives the button.
                if (!string.IsNullOrEmpty(PropertyName))
                    pi = DataObject.GetType().GetRuntimeProperty(PropertyName);
            }
            catch (System.Reflection.AmbiguousMatchException)
            {
            }
            if (pi == null)
                return;
            bool temp = ToggleButton.Checked;
            // A read-only property is left as is, and the button keeps the user's state.
            if (pi.CanWrite)
            {
                // Guards SetValue so the PropertyChanged raised by the setter does not re-run
                // Convert and reset the button.
                _settingObjectValue = true;
                pi.SetValue(DataObject, _converter.ConvertBack(temp, _cnvparam, _cnvlang));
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
                // Unsubscribing from the incoming object before subscribing keeps one handler if
                // the same object is assigned twice.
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

        IValueConverter<TSource, bool> _converter = null;

        object _cnvparam = null;

        void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Exact name match only, so an event with a null or empty name does not refresh a
            // binding with a non-empty PropertyName.
            if (e.PropertyName == PropertyName)
            {
                PropertyInfo pi = null;
                if (_settingObjectValue)
                    return;
                object value;
                // With a null or empty PropertyName the whole data object is passed to the
                // converter as the value.
                if (!string.IsNullOrEmpty(PropertyName))
                {
                    try
                    {
                        pi = DataObject.GetType().GetRuntimeProperty(PropertyName);
                    }
                    catch (System.Reflection.AmbiguousMatchException)
                    {
                    }
                    if (pi == null)
                        return;
                    value = pi.GetValue(DataObject);
                }
                else
                    value = DataObject;
                _settingViewValue = true;
                // The value must be a TSource, or null for a reference TSource, or the cast throws
                // before the converter runs.
                ToggleButton.Checked = _converter.Convert((TSource)value, _cnvparam, _cnvlang);
                _settingViewValue = false;
            }
        }

        /// <summary>
        /// Detaches both handlers after the base cleanup so the button and data object stop
        /// updating each other.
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
