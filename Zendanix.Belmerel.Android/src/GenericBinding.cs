/*
 * Keeps a property of one object and a property of another in step in both directions, using
 * reflection and INotifyPropertyChanged. Assigning Object1 or Object2 moves the PropertyChanged
 * subscription to the new object. A change of PropertyName1 on Object1 is read, passed through
 * Convert if a converter is set, and written to PropertyName2 on Object2; a change on Object2
 * flows back through ConvertBack. A pair of flags stops a write from echoing back through the
 * other object's event. Each constructor pushes Object1's value once at creation, and the generic
 * class does the same with a required typed converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Util;

using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
    public class GenericBinding : BindingBase
    {
        /// <summary>
        /// Object1 with PropertyName1 is the side read for Convert; Object2 with PropertyName2 is
        /// the side read for ConvertBack.
        /// </summary>
        object _object1;
        string _propertyName1;
        object _object2;
        string _propertyName2;
        /// <summary>
        /// Set while this binding writes to the object with the same number, so the PropertyChanged
        /// raised by that write is ignored instead of sending the value straight back. Example:
        /// Object1.Text changes and _settingValue2 is set. Object2's setter then raises
        /// PropertyChanged, and _object2_PropertyChanged returns at once.
        /// </summary>
        private bool _settingValue1, _settingValue2;

        public GenericBinding (object obj1, string propertyName1, object obj2, string propertyName2)
                : this (obj1, propertyName1, obj2, propertyName2, null, null, null)
        {
        }

        public GenericBinding (object obj1, string propertyName1, object obj2, string propertyName2, IValueConverter<object, object> converter)
                : this (obj1, propertyName1, obj2, propertyName2, converter, null, null)
        {
        }

        public GenericBinding (object obj1, string propertyName1, object obj2, string propertyName2, IValueConverter<object, object> converter, object converterParameter)
                : this (obj1, propertyName1, obj2, propertyName2, converter, converterParameter, null)
        {
        }

        private string _cnvlang = string.Empty; //set to empty name to always get current culture

        /// <summary>
        /// Both objects must be non-null. The converter may be null, in which case values are
        /// copied unchanged. The final call pushes Object1's value to Object2 once. With a null or
        /// empty PropertyName1, the event name still matches, so Object1 itself is sent.
        /// </summary>
        public GenericBinding (object obj1, string propertyName1, object obj2, string propertyName2, IValueConverter<object, object> converter, object converterParameter, string converterLanguage)
        {
            if (obj1 == null)
                throw new ArgumentNullException ("'obj1' must be non-null.");
            if (obj2 == null)
                throw new ArgumentNullException ("'obj2' must be non-null.");
            _converter = converter;
            _cnvparam = converterParameter;
            _cnvlang = string.IsNullOrEmpty (converterLanguage) ? string.Empty : converterLanguage;

            this.Object1 = obj1;
            this.PropertyName1 = propertyName1;
            this.Object2 = obj2;
            this.PropertyName2 = propertyName2;
            _object1_PropertyChanged (this, new PropertyChangedEventArgs (this.PropertyName1));
        }

        IValueConverter<object, object> _converter;
        /// <summary>
        /// _cnvparam and _cnvlang are passed unchanged to every Convert and ConvertBack call.
        /// </summary>
        object _cnvparam;

        /// <summary>
        /// Handles the Object1 to Object2 direction. It reads PropertyName1 from Object1, or takes
        /// Object1 itself when the name is empty. Nothing is written when the source property is
        /// missing or ambiguous, or when PropertyName2 is empty, missing, ambiguous or read-only.
        /// </summary>
        private void _object1_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PropertyName1)
            {
                PropertyInfo prop1 = null;

                // Ignores the event raised by this binding's own write into Object1 from the other
                // direction.
                if (_settingValue1)
                    return;
                object object1value;
                if (!string.IsNullOrEmpty (this.PropertyName1))
                {
                    try
                    {
                        // Looked up on the runtime type at every change, so properties declared by
                        // a derived class are found, and no lookup is cached.
                        prop1 = Object1.GetType ().GetRuntimeProperty (PropertyName1);
                    }
                    catch (System.Reflection.AmbiguousMatchException)
                    {
                        //happens at implicit subclass in xaml: this exception is normal and should be worked around using RefreshableValueConverter in binding's converter
                        //just return in this case so view should be eventually refreshed by an another assignment, for example when splitting is finished
                        return;
                    }

                    if (prop1 == null)
                        return;
                    object1value = prop1.GetValue (Object1);
                }
                else
                {
                    //will try to convert object itself
                    object1value = Object1;
                }

                //avoid checking prop in cases when it would not have effect
                prop1 = null;

                // prop1 is reused for the target property. An ambiguous target name is swallowed
                // and leaves prop1 null, so nothing is written.
                try
                {
                    if (!string.IsNullOrEmpty (PropertyName2))
                        prop1 = Object2.GetType ().GetRuntimeProperty (PropertyName2);
                }
                catch (System.Reflection.AmbiguousMatchException)
                {
                }

                if (prop1 == null)
                    return;

                // Read-only targets are skipped without error. Example: with a converter,
                // Object1.Count = 3 reaches Object2 as Convert(3, parameter, language). The
                // language is the empty string when the constructor got none.
                if (prop1.CanWrite)
                {
                    _settingValue2 = true;
                    if (_converter != null)
                    {
                        prop1.SetValue (Object2,
                            _converter.Convert (object1value, _cnvparam, _cnvlang));
                    }
                    else
                    {
                        prop1.SetValue (Object2, object1value);
                    }
                    _settingValue2 = false;
                }
            }
        }

        /// <summary>
        /// This binding is not tied to a view, so View returns null.
        /// </summary>
        public override View View
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Unsubscribes the previous object before replacing it, so the binding stops listening to
        /// an object it no longer targets. An object without INotifyPropertyChanged can still be
        /// read and written, but its changes never start a transfer.
        /// </summary>
        public object Object1
        {
            get
            {
                return _object1; }
            protected set
            {
                if (_object1 != null && _object1 is INotifyPropertyChanged)
                    (_object1 as INotifyPropertyChanged).PropertyChanged -= _object1_PropertyChanged;
                _object1 = value;
                if (_object1 != null && _object1 is INotifyPropertyChanged)
                    (_object1 as INotifyPropertyChanged).PropertyChanged += _object1_PropertyChanged;
            }
        }

        /// <summary>
        /// Changing the name does not start a transfer; only the next matching PropertyChanged
        /// does.
        /// </summary>
        public string PropertyName1
        {
            get
            {
                return _propertyName1; }
            protected set
            {
                _propertyName1 = value; }
        }

        public object Object2
        {
            get
            {
                return _object2; }
            protected set
            {
                if (_object2 != null && _object2 is INotifyPropertyChanged)
                    (_object2 as INotifyPropertyChanged).PropertyChanged -= _object2_PropertyChanged;
                _object2 = value;
                if (_object2 != null && _object2 is INotifyPropertyChanged)
                    (_object2 as INotifyPropertyChanged).PropertyChanged += _object2_PropertyChanged;
            }
        }

        public string PropertyName2
        {
            get
            {
                return _propertyName2; }
            protected set
            {
                _propertyName2 = value; }
        }

        /// <summary>
        /// Handles the reverse direction, with the same steps as _object1_PropertyChanged but roles
        /// swapped and ConvertBack used. An ambiguous PropertyName2 is caught; prop1 then stays
        /// null and the call ends.
        /// </summary>
        private void _object2_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PropertyName2)
            {
                PropertyInfo prop1 = null;

                if (_settingValue2)
                    return;

                object object2value;
                // With no PropertyName2, Object2 itself is converted back, but writing still needs
                // a non-empty PropertyName1.
                if (!string.IsNullOrEmpty (this.PropertyName2))
                {
                    try
                    {
                        prop1 = Object2.GetType ().GetRuntimeProperty (PropertyName2);
                    }
                    catch (System.Reflection.AmbiguousMatchException)
                    {
                        //happens at implicit subclass in xaml: this exception is normal and should be worked around using RefreshableValueConverter in binding's converter
                    }

                    if (prop1 == null)
                        return;
                    object2value = prop1.GetValue (Object2);
                }
                else
                {
                    //converting the object itself
                    object2value = Object2;
                }

                //avoid checking prop in cases when it would not have effect
                prop1 = null;
                try
                {
                    if (!string.IsNullOrEmpty (PropertyName1))
                        prop1 = Object1.GetType ().GetRuntimeProperty (PropertyName1);
                }
                catch (System.Reflection.AmbiguousMatchException)
                {
                }

                if (prop1 == null)
                    return;

                if (prop1.CanWrite)
                {
                    // The flag is cleared in finally, so an exception from ConvertBack or the
                    // setter does not stop later Object1 changes from flowing to Object2.
                    _settingValue1 = true;
                    try
                    {
                        if (_converter != null)
                        {
                            prop1.SetValue (Object1,
                                _converter.ConvertBack (object2value, _cnvparam, _cnvlang));
                        }
                        else
                        {
                            prop1.SetValue (Object1, object2value);
                        }
                    }
                    finally
                    {
                        _settingValue1 = false;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes from both objects, so they no longer hold references to this binding or
        /// call it after disposal.
        /// </summary>
        protected override void OnDispose ()
        {
            base.OnDispose ();
            if (_object1 != null && _object1 is INotifyPropertyChanged)
                (_object1 as INotifyPropertyChanged).PropertyChanged -= _object1_PropertyChanged;

            if (_object2 != null && _object2 is INotifyPropertyChanged)
                (_object2 as INotifyPropertyChanged).PropertyChanged -= _object2_PropertyChanged;
        }
    }

    /// <summary>
    /// Typed variant: the converter is mandatory and every transfer goes through it. The source
    /// value is cast to TSource, and the target value to TTarget, before conversion.
    /// </summary>
    public class GenericBinding<TSource, TTarget> : BindingBase
    {
        object _object1;
        string _propertyName1;
        object _object2;
        string _propertyName2;
        private IValueConverter<TSource, TTarget> _converter;
        private object _cnvparam;
        private bool _settingValue1, _settingValue2;

        /// <summary>
        /// The shorter constructors pass the current UI culture's two-letter language name, for
        /// example en, whereas the untyped class defaults to an empty string.
        /// </summary>
        public GenericBinding (object obj1, string propertyName1, object obj2, string propertyName2,
                               IValueConverter<TSource, TTarget> converter)
                : this (obj1, propertyName1, obj2, propertyName2, converter, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        {
        }

        public GenericBinding (object obj1, string propertyName1, object obj2, string propertyName2,
                               IValueConverter<TSource, TTarget> converter, object converterParameter)
                : this (obj1, propertyName1, obj2, propertyName2, converter, converterParameter, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        {
        }

        string _cnvlang = string.Empty; //set to empty name to always get current culture

        /// <summary>
        /// Unlike the untyped class, converterLanguage is stored as given, null included. The
        /// converter is assigned after the objects are attached but before the initial push at the
        /// end, so that push already goes through Convert.
        /// </summary>
        public GenericBinding (object obj1, string propertyName1, object obj2, string propertyName2,
                               IValueConverter<TSource, TTarget> converter, object converterParameter, string converterLanguage)
        {
            if (obj1 == null)
                throw new ArgumentNullException ("'obj1' must be non-null.");
            if (obj2 == null)
                throw new ArgumentNullException ("'obj2' must be non-null.");
            if (converter == null)
                throw new ArgumentNullException ("'converter' must be non-null.");

            this.Object1 = obj1;
            this.PropertyName1 = propertyName1;
            this.Object2 = obj2;
            this.PropertyName2 = propertyName2;
            _converter = converter;
            _cnvparam = converterParameter;
            _cnvlang = converterLanguage;
            _object1_PropertyChanged (this, new PropertyChangedEventArgs (this.PropertyName1));
        }

        /// <summary>
        /// A value that is not a TSource, null included, becomes default(TSource) instead of
        /// failing. Example: with TSource int and a property holding the string "5", Convert
        /// receives 0. With TSource string and a null property, it receives null.
        /// </summary>
        private void _object1_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PropertyName1)
            {
                PropertyInfo prop1 = null;

                if (_settingValue1)
                    return;

                TSource object1value;
                object lvalue;

                if (!string.IsNullOrEmpty (this.PropertyName1))
                {
                    try
                    {
                        // An ambiguous name is swallowed here and treated like a missing property,
                        // so the call returns below.
                        prop1 = Object1.GetType ().GetRuntimeProperty (PropertyName1);
                    }
                    catch (System.Reflection.AmbiguousMatchException)
                    {
                    }

                    if (prop1 == null)
                        return;
                    lvalue = prop1.GetValue (Object1);
                    if (lvalue is TSource) {
                        object1value = (TSource)lvalue;
                    } else {
                        object1value = default (TSource);
                    }
                } else {
                    // With no property name, Object1 itself is converted when it is a TSource.
                    if (Object1 is TSource) {
                        object1value = (TSource)Object1;
                    } else {
                        object1value = default (TSource);
                    }
                }

                //avoid checking prop in cases when it would not have effect
                prop1 = null;

                try
                {
                    if (!string.IsNullOrEmpty (PropertyName2))
                        prop1 = Object2.GetType ().GetRuntimeProperty (PropertyName2);
                }
                catch (System.Reflection.AmbiguousMatchException)
                {
                }

                if (prop1 == null)
                    return;

                // _settingValue2 guards the PropertyChanged that Object2 raises during this write,
                // so the value is not converted straight back.
                if (prop1.CanWrite)
                {
                    _settingValue2 = true;
                    prop1.SetValue (Object2,
                        _converter.Convert (object1value, _cnvparam, _cnvlang));
                    _settingValue2 = false;
                }
            }
        }

        public override View View
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Same subscription swap as in the untyped class: detach from the old object, then attach
        /// to the new one if it raises PropertyChanged.
        /// </summary>
        public object Object1
        {
            get
            {
                return _object1; }
            protected set
            {
                if (_object1 != null && _object1 is INotifyPropertyChanged)
                    (_object1 as INotifyPropertyChanged).PropertyChanged -= _object1_PropertyChanged;
                _object1 = value;
                if (_object1 != null && _object1 is INotifyPropertyChanged)
                    (_object1 as INotifyPropertyChanged).PropertyChanged += _object1_PropertyChanged;
            }
        }

        public string PropertyName1
        {
            get
            {
                return _propertyName1; }
            protected set
            {
                _propertyName1 = value; }
        }

        public object Object2
        {
            get
            {
                return _object2; }
            protected set
            {
                if (_object2 != null && _object2 is INotifyPropertyChanged)
                    (_object2 as INotifyPropertyChanged).PropertyChanged -= _object2_PropertyChanged;
                _object2 = value;
                if (_object2 != null && _object2 is INotifyPropertyChanged)
                    (_object2 as INotifyPropertyChanged).PropertyChanged += _object2_PropertyChanged;
            }
        }

        public string PropertyName2
        {
            get
            {
                return _propertyName2; }
            protected set
            {
                _propertyName2 = value; }
        }

        /// <summary>
        /// Handles the target-to-source direction. The value is cast to TTarget with the same
        /// default fallback, and ConvertBack's result is written into PropertyName1 on Object1.
        /// </summary>
        private void _object2_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PropertyName2)
            {
                PropertyInfo prop1 = null;

                if (_settingValue2)
                    return;

                TTarget object2value;
                object lvalue;

                if (!string.IsNullOrEmpty (this.PropertyName2))
                {
                    try
                    {
                        prop1 = Object2.GetType ().GetRuntimeProperty (PropertyName2);
                    }
                    catch (System.Reflection.AmbiguousMatchException)
                    {
                    }

                    if (prop1 == null)
                        return;
                    lvalue = prop1.GetValue (Object2);
                    // Example: with TTarget bool and a property holding null, ConvertBack receives
                    // false.
                    if (lvalue is TTarget) {
                        object2value = (TTarget)lvalue;
                    } else {
                        object2value = default (TTarget);
                    }
                } else {
                    if (Object2 is TTarget) {
                        object2value = (TTarget)Object2;
                    } else {
                        object2value = default (TTarget);
                    }
                }

                //avoid checking prop in cases when it would not have effect
                prop1 = null;
                try
                {
                    if (!string.IsNullOrEmpty (PropertyName1))
                        prop1 = Object1.GetType ().GetRuntimeProperty (PropertyName1);
                }
                catch (System.Reflection.AmbiguousMatchException)
                {
                }

                if (prop1 == null)
                    return;

                if (prop1.CanWrite)
                {
                    // Cleared in finally, so an exception from ConvertBack does not block later
                    // Object1 changes.
                    _settingValue1 = true;
                    try
                    {
                        prop1.SetValue (Object1,
                            _converter.ConvertBack (object2value, _cnvparam, _cnvlang));
                    }
                    finally
                    {
                        _settingValue1 = false;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches both handlers, as in the untyped class, so neither object calls into the
        /// binding after disposal.
        /// </summary>
        protected override void OnDispose ()
        {
            base.OnDispose ();
            if (_object1 != null && _object1 is INotifyPropertyChanged)
                (_object1 as INotifyPropertyChanged).PropertyChanged -= _object1_PropertyChanged;

            if (_object2 != null && _object2 is INotifyPropertyChanged)
                (_object2 as INotifyPropertyChanged).PropertyChanged -= _object2_PropertyChanged;
        }
    }

}
