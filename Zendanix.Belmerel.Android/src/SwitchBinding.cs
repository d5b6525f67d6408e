/*
 * Keeps an Android Switch and one property of a data object in step in both directions, passing
 * values through a converter between TSource and bool. The constructor subscribes to the switch's
 * CheckedChange and, when the data object implements INotifyPropertyChanged, to its
 * PropertyChanged, then pushes the current property value into the switch once. Each direction
 * looks the property up by name through reflection on every event, so an unknown or ambiguous
 * non-empty name makes that direction do nothing. Writing Checked raises CheckedChange and writing
 * the property raises PropertyChanged, so two flags make each handler return while the other
 * side's write is in progress.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Android.Views;
using Zendanix.Belmerel.Shared;
using Android.Widget;

namespace Zendanix.Belmerel.Android
{
    public class SwitchBinding<TSource> : BindingBase
    {
        #region Constructors

        /// <summary>
        /// Uses a null converter parameter and the current UI culture's two-letter language name,
        /// such as "en", as the converter language.
        /// </summary>
        public SwitchBinding(Switch view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter)
            : this(view, dataObject, propertyName, converter, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        {
        }

        public SwitchBinding(Switch view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter, object converterParameter)
            : this(view, dataObject, propertyName, converter, converterParameter, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        {
        }

        /// <summary>
        /// Language string handed to every Convert and ConvertBack call; it is fixed at
        /// construction.
        /// </summary>
        string _cnvlang = string.Empty;

        /// <summary>
        /// All fields and subscriptions are set before the final call, because that call reads
        /// _converter, Switch and DataObject; a null or empty propertyName is accepted.
        /// </summary>
        public SwitchBinding(Switch view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter, object converterParameter, string converterLanguage)
        {
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            if (converter == null)
                throw new ArgumentNullException("'converter' must be non-null.");
            if (dataObject == null)
                throw new ArgumentNullException("'dataObject' must be non-null.");
            Switch = view;
            DataObject = dataObject;
            PropertyName = propertyName;
            this._converter = converter;
            this._cnvparam = converterParameter;
            this._cnvlang = converterLanguage;
            // Seeds the switch from the data object right away instead of waiting for a
            // PropertyChanged; it runs under the same guard, so the CheckedChange it causes is not
            // written back.
            _dataObject_PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// View-to-data direction: converts the new checked state back to TSource through
        /// ConvertBack and stores it by reflection.
        /// </summary>
        void _view_CheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // True only while _dataObject_PropertyChanged is assigning Checked, so a change that
            // came from the data object is not written straight back.
            if (_settingViewValue)
                return;
            PropertyInfo pi = null;
            try
            {
                // With an empty name pi stays null and nothing is written, although the
                // data-to-view direction then binds the data object itself.
                if (!string.IsNullOrEmpty(PropertyName))
                    pi = DataObject.GetType().GetRuntimeProperty(PropertyName);
            }
            catch (System.Reflection.AmbiguousMatchException)
            {
            }
            if (pi == null)
                return;
            bool temp = Switch.Checked;
            // A read-only property is left unchanged, so the switch keeps the user's state while
            // the data differs.
            if (pi.CanWrite)
            {
                // Set around SetValue so that the PropertyChanged raised by the property's setter
                // is ignored by _dataObject_PropertyChanged.
                _settingObjectValue = true;
                pi.SetValue(DataObject, _converter.ConvertBack(temp, _cnvparam, _cnvlang));
                _settingObjectValue = false;
            }
        }

        #endregion

        #region Properties

        public override View View { get { return _view; } }

        Switch _view;
        public Switch Switch
        {
            get { return _view; }
            protected set
            {
                // Detaching from the old switch before attaching to the new one keeps a single
                // switch feeding this binding.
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
                // Removing the handler from the incoming object before adding it leaves one
                // subscription if the same object is assigned twice; objects without
                // INotifyPropertyChanged are bound but never push updates.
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

        /// <summary>
        /// Data-to-view direction: reads the property, or the data object itself when PropertyName
        /// is null or empty, converts it to bool and assigns Checked.
        /// </summary>
        void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Exact match only: with PropertyName "IsOn", an event raised with a null or empty
            // name is ignored.
            if (e.PropertyName == PropertyName)
            {
                PropertyInfo pi = null;
                if (_settingObjectValue)
                    return;
                object value;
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
                // The raw value is cast to TSource before conversion, so it must be a TSource, or
                // null when TSource is a reference type; any other value makes the cast throw.
                Switch.Checked = _converter.Convert((TSource)value, _cnvparam, _cnvlang);
                _settingViewValue = false;
            }
        }

        /// <summary>
        /// Detaches both handlers after the base cleanup so neither side updates the other once the
        /// binding is disposed.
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

    /// <summary>
    /// Two-way binding between a Switch and a bool property of DataObject, with no converter: the
    /// converter binding over object, where any non-bool value, null included, shows as unchecked.
    /// </summary>
    public class SwitchBinding : SwitchBinding<object>
    {
        /// <summary>
        /// The checked state is written straight into the property as a bool, so a writable
        /// property of a type other than bool throws ArgumentException from SetValue.
        /// </summary>
        public SwitchBinding(Switch view, object dataObject, string propertyName)
            : base(view, dataObject, propertyName, new BoolConverter())
        {
        }

        class BoolConverter : IValueConverter<object, bool>
        {
            public bool Convert(object value, object parameter, string language)
            {
                // The type test covers null and other types: null or the string "true" give false,
                // a boxed true gives true.
                return value is bool && (bool)value;
            }

            public object ConvertBack(bool value, object parameter, string language)
            {
                return value;
            }
        }
    }
}
