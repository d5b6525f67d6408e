/*
 * Two-way binding between an EditText's text and a property found by name through reflection, with
 * an IValueConverter translating between TSource and string. Typing passes the text through
 * ConvertBack and writes the result into the property. A PropertyChanged event for the bound name
 * reads the property and shows Convert's output. Both calls receive the same converter parameter
 * and language, fixed at construction. Guard flags stop each side's write from echoing back, the
 * constructor shows the current value at once, and OnDispose removes both subscriptions.
 */
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using System;
using System.Text;
using System.Reflection;
using System.Globalization;

namespace Zendanix.Belmerel.Android
{
    public class EditTextBinding<TSource> : 
        BindingBase
    {
        EditText _view;
        object _dataObject;
        string _propertyName;
        bool _settingViewValue = false;
        bool _settingObjectValue = false;
        IValueConverter<TSource, string> _converter;
        object _cnvparam;
        string _cnvlang = String.Empty;

        /// <summary>
        /// Defaults the converter parameter to null and the language to the two-letter code of the
        /// current UI culture, for example en for English.
        /// </summary>
        public EditTextBinding(
            EditText view,
            object dataObject,
            string propertyName,
            IValueConverter<TSource, string> converter)
            : this(view, 
                   dataObject, 
                   propertyName, 
                   converter, 
                   null, 
                   CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        { }

        /// <summary>
        /// Same language default as above, with a converter parameter supplied by the caller.
        /// </summary>
        public EditTextBinding(
            EditText view,
            object dataObject,
            string propertyName,
            IValueConverter<TSource, string> converter,
            object converterParameter)
            : this(view,
                   dataObject,
                   propertyName,
                   converter,
                   converterParameter,
                   CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        { }

        /// <summary>
        /// Every other constructor ends here. View, converter and data object are checked before
        /// any state is set, and the initial update runs last so the converter is already stored
        /// when Convert is first called.
        /// </summary>
        public EditTextBinding(
            EditText view, 
            object dataObject, 
            string propertyName, 
            IValueConverter<TSource, string> converter,
            object converterParameter,
            string converterLanguage)
        {
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            if (converter == null)
                throw new ArgumentNullException("'converter' must be non-null.");
            if (dataObject == null)
                throw new ArgumentNullException("'dataObject' must be non-null.");

            this.EditText = view;
            this.DataObject = dataObject;
            this.PropertyName = propertyName;
            _converter = converter;
            _cnvparam = converterParameter;
            _cnvlang = converterLanguage;

            _dataObject_PropertyChanged(
                this,
                new System.ComponentModel.PropertyChangedEventArgs(
                    this.PropertyName));
        }

        private void _view_TextChanged(
            object sender, 
            global::Android.Text.TextChangedEventArgs e)
        {
            // Skips the event raised by the binding's own Text assignment.
            if (_settingViewValue)
                return;

            PropertyInfo target = null;
            try
            {
                if (!String.IsNullOrEmpty(this.PropertyName))
                    target = this.DataObject.GetType().GetRuntimeProperty(
                        this.PropertyName);
            }
            catch (AmbiguousMatchException)
            { }

            if (target == null)
                return;

            string decodeData = EditText.Text;

            if (target.CanWrite)
            {
                _settingObjectValue = true;
                // ConvertBack's result is stored as returned; the flag around it keeps a
                // PropertyChanged raised by the setter from running Convert and resetting the
                // text.
                target.SetValue(this.DataObject, _converter.ConvertBack(decodeData, _cnvparam, _cnvlang));
                _settingObjectValue = false;
            }
        }

        public override global::Android.Views.View View
        {
            get { return _view; }
        }

        public EditText EditText
        {
            get { return _view; }
            // Moves the TextChanged subscription from the previous view to the new one.
            protected set
            {
                if (_view != null)
                    _view.TextChanged -= _view_TextChanged;

                _view = value;

                if (_view != null)
                    _view.TextChanged += _view_TextChanged;
            }
        }

        public object DataObject
        {
            get { return _dataObject; }
            protected set
            {
                System.ComponentModel.INotifyPropertyChanged notifier =
                    value as System.ComponentModel.INotifyPropertyChanged;

                if (notifier != null)
                {
                    notifier.PropertyChanged -=
                        _dataObject_PropertyChanged;
                }

                _dataObject = value;

                if (notifier != null)
                {
                    notifier.PropertyChanged +=
                        _dataObject_PropertyChanged;
                }
            }
        }

        public string PropertyName
        {
            get { return _propertyName; }
            protected set { _propertyName = value; }
        }

        private void _dataObject_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == this.PropertyName)
            {
                PropertyInfo target = null;
                if (_settingObjectValue)
                    return;

                object setValue;

                // With an empty PropertyName the data object itself is converted; otherwise the
                // named property's value is, and a missing or ambiguous property leaves the text
                // unchanged.
                if (!String.IsNullOrEmpty(this.PropertyName))
                {
                    try
                    {
                        target = this.DataObject.GetType().GetRuntimeProperty(
                            this.PropertyName);
                    }
                    catch (AmbiguousMatchException)
                    { }

                    if (target == null)
                        return;

                    setValue = target.GetValue(DataObject);
                }
                else
                    setValue = DataObject;

                _settingViewValue = true;
                // The value is cast to TSource before conversion, so the property's runtime value
                // has to be a TSource.
                EditText.Text = _converter.Convert((TSource)setValue, _cnvparam, _cnvlang);
                _settingViewValue = false;
            }
        }

        /// <summary>
        /// Removes both subscriptions so the view and the data object stop calling into this
        /// binding.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (_view != null)
                _view.TextChanged -= _view_TextChanged;

            if (this.DataObject != null &&
                this.DataObject is System.ComponentModel.INotifyPropertyChanged)
            {
                ((System.ComponentModel.INotifyPropertyChanged)this.DataObject).PropertyChanged -=
                    _dataObject_PropertyChanged;
            }
        }
    }
}
