using System;
using System.ComponentModel;
using System.Reflection;
using Android.Views;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// One-way binding that hands a property's value and the view to a setter delegate, once at
    /// creation and again on every change of that property; the setter decides what the view
    /// shows. An empty PropertyName hands the data object itself.
    /// </summary>
    public class SetterBinding<TSource, TView> : BindingBase
        where TView : View
    {
        TView _view;
        object _dataObject;
        string _propertyName;
        Action<TSource, TView> _setter;

        /// <summary>
        /// disposeCallback (may be null) runs when the binding is disposed, e.g. to undo what the
        /// setter started.
        /// </summary>
        public SetterBinding(TView view, object dataObject, string propertyName, Action<TSource, TView> setter, Action disposeCallback)
        {
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            if (dataObject == null)
                throw new ArgumentNullException("'dataObject' must be non-null.");
            if (setter == null)
                throw new ArgumentNullException("'setter' must be non-null.");

            _view = view;
            _setter = setter;
            _disposeCallback = disposeCallback;
            _propertyName = propertyName;
            DataObject = dataObject;

            _dataObject_PropertyChanged(this, new PropertyChangedEventArgs(_propertyName));
        }

        public override View View
        {
            get { return _view; }
        }

        public object DataObject
        {
            get { return _dataObject; }
            protected set
            {
                if (_dataObject is INotifyPropertyChanged old)
                    old.PropertyChanged -= _dataObject_PropertyChanged;
                _dataObject = value;
                if (_dataObject is INotifyPropertyChanged npc)
                    npc.PropertyChanged += _dataObject_PropertyChanged;
            }
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// A missing or ambiguous property leaves the view as it is. A null value reaches the
        /// setter as default(TSource).
        /// </summary>
        void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != _propertyName || _suspended)
                return;

            object value;
            if (!string.IsNullOrEmpty(_propertyName))
            {
                PropertyInfo pi = null;
                try
                {
                    pi = _dataObject.GetType().GetRuntimeProperty(_propertyName);
                }
                catch (AmbiguousMatchException)
                {
                }
                if (pi == null)
                    return;
                value = pi.GetValue(_dataObject);
            }
            else
                value = _dataObject;

            _setter(value == null ? default(TSource) : (TSource)value, _view);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            if (_dataObject is INotifyPropertyChanged npc)
                npc.PropertyChanged -= _dataObject_PropertyChanged;
        }
    }
}
