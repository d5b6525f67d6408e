/*
 * Binds a view's clicks to a property of a data object read by reflection. A click reads the
 * property and, when its value is a TValue, hands it to the browser starter together with
 * BrowserDone, which writes the chosen value back into the property. In the other direction, the
 * binding subscribes to PropertyChanged when the data object implements INotifyPropertyChanged,
 * and forwards the current value to the property-changed handler so it can update the view. The
 * constructor pushes the initial value at once, and OnDispose detaches both subscriptions.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using System;
using System.Reflection;

namespace Zendanix.Belmerel.Android
{
    public class BrowserBinding<TValue> : 
        BindingBase
    {
        global::Android.Views.View _view;
        object _dataObject;
        string _propertyName;
        /// <summary>
        /// Receives the current value and a completion callback; the callback passed is always
        /// BrowserDone, which the starter calls with the chosen value.
        /// </summary>
        Action<TValue, Action<TValue>> _browserStarter;
        Action<global::Android.Views.View, TValue> _propertyChangedHandler;
        bool _settingViewValue = false;
        bool _settingObjectValue = false;

        public BrowserBinding(
            global::Android.Views.View view, 
            object dataObject, 
            string propertyName, 
            Action<TValue, Action<TValue>> browserStarter,
            Action<global::Android.Views.View, TValue> propertyChangedHandler)
        {
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            if (browserStarter == null)
                throw new ArgumentNullException("'browserStarter' must be non-null.");
            if (dataObject == null)
                throw new ArgumentNullException("'dataObject' must be non-null.");

            _view = view;
            this.DataObject = dataObject;
            this.PropertyName = propertyName;
            _browserStarter = browserStarter;
            _propertyChangedHandler = propertyChangedHandler;

            _view.Click += _view_Clicked;

            // Raises a change for the bound property by hand, so the handler shows the current
            // value right after construction; the sender is this binding.
            _dataObject_PropertyChanged(
                this,
                new System.ComponentModel.PropertyChangedEventArgs(
                    this.PropertyName));
        }

        private void _view_Clicked(
            object sender,
            EventArgs e)
        {
            // The property is looked up again on each click, so it follows the runtime type of
            // DataObject; an ambiguous or missing property, or an empty PropertyName, makes the
            // click do nothing.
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

            if (target.CanRead)
            {
                object value = target.GetValue(DataObject);

                // A null value fails the is test, so, for example, a string property holding null
                // does not start the browser.
                if (value is TValue)
                    _browserStarter((TValue)value, BrowserDone);
            }
        }

        /// <summary>
        /// Runs when the starter reports a result; a read-only or unresolved property ignores it.
        /// The write goes through the public setter, so if the data object then raises
        /// PropertyChanged, the new value reaches the view handler.
        /// </summary>
        private void BrowserDone(TValue newvalue)
        {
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

            if (target.CanWrite)
                target.SetValue(DataObject, newvalue);
        }

        public override global::Android.Views.View View
        {
            get { return _view; }
        }

        public object DataObject
        {
            get { return _dataObject; }
            // Unsubscribing before subscribing keeps a second assignment of the same object from
            // adding the handler twice.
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
            // Only an event whose name equals PropertyName exactly gets through; events for other
            // properties are ignored.
            if (e.PropertyName == this.PropertyName)
            {
                PropertyInfo target = null;
                if (_settingObjectValue)
                    return;

                object setValue;

                // With an empty PropertyName, the data object itself is the value passed to the
                // handler; otherwise the named property is read, and a missing or ambiguous
                // property ends the update.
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

                // Only a matching type, or null when TValue admits null, reaches the handler;
                // any other value is skipped.
                if (setValue is TValue || (setValue == null && default(TValue) == null))
                {
                    _settingViewValue = true;

                    _propertyChangedHandler(View, (TValue)setValue);

                    _settingViewValue = false;
                }
            }
        }

        /// <summary>
        /// Detaches the click and PropertyChanged handlers so neither the view nor the data object
        /// keeps calling into this binding after disposal.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (_view != null)
                _view.Click -= _view_Clicked;

            if (this.DataObject != null &&
                this.DataObject is System.ComponentModel.INotifyPropertyChanged)
            {
                ((System.ComponentModel.INotifyPropertyChanged)this.DataObject).PropertyChanged -=
                    _dataObject_PropertyChanged;
            }
        }
    }
}
