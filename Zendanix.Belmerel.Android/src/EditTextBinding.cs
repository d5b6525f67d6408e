/*
 * Two-way binding between an EditText's text and a property of a data object, found by name
 * through reflection. Typing raises TextChanged, and the handler writes the raw text into the
 * property. A PropertyChanged event for that name reads the property, turns it into a string and
 * sets it as the text. Two flags mark which direction is being written so the echo from the other
 * side is dropped. The constructor shows the current value at once, and OnDispose removes both
 * event subscriptions.
 */
using Android.Views;
using Android.Widget;
using System;
using System.Reflection;

namespace Zendanix.Belmerel.Android
{
    public class EditTextBinding : 
        BindingBase
    {
        EditText _view;
        object _dataObject;
        string _propertyName;
        bool _settingViewValue = false;
        bool _settingObjectValue = false;

        public EditTextBinding(EditText view, object dataObject, string propertyName)
        {
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            if (dataObject == null)
                throw new ArgumentNullException("'dataObject' must be non-null.");

            this.EditText = view;
            this.DataObject = dataObject;
            this.PropertyName = propertyName;

            _dataObject_PropertyChanged(
                this,
                new System.ComponentModel.PropertyChangedEventArgs(
                    this.PropertyName));
        }

        private void _view_TextChanged(
            object sender,
            global::Android.Text.TextChangedEventArgs e)
        {
            // Set while the binding itself assigns Text, so that assignment is not written back
            // into the object.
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

            // The text goes in unconverted, so the target property receives a string.
            string decodeData = EditText.Text;

            if (target.CanWrite)
            {
                // Marks the write so a PropertyChanged raised by the setter during SetValue does
                // not reassign the text being edited.
                _settingObjectValue = true;
                target.SetValue(this.DataObject, decodeData);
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

                string setValue;

                // Null becomes null text, a string is used as is, and anything else goes through
                // ToString; for example, an int 42 shows as 42. With an empty PropertyName the
                // data object itself is shown, and since TextChanged then finds no property,
                // typing is not written back.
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

                    object getValue = target.GetValue(this.DataObject);

                    if (getValue == null)
                        setValue = null;
                    else
                        setValue = getValue is string
                            ? (string)getValue
                            : getValue.ToString();

                }
                else
                    setValue = DataObject is string ? (string)DataObject : this.DataObject?.ToString();

                _settingViewValue = true;
                EditText.Text = setValue;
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
