/*
 * Keeps a CheckBox's Checked state in step with a named property of a data object, looked up by
 * reflection on every change. Object-to-view updates come from the data object's PropertyChanged
 * event, so they only follow later changes when it implements INotifyPropertyChanged;
 * view-to-object updates come from CheckedChange. Two flags, _settingViewValue and
 * _settingObjectValue, are raised around each write so the event it triggers is not written back
 * the other way. The generic class works the same way but passes values through an IValueConverter
 * between TSource and bool.
 */
using System;
using System.Text;
using Zendanix.Belmerel.Shared;
using Android.Widget;

using System.Reflection;
using System.ComponentModel;
using Android.Views;

namespace Zendanix.Belmerel.Android
{
	/// <summary>
	/// A two way binding between a CheckBox and a bool property of a bindable object.
	/// </summary>
	public class CheckBoxBinding : BindingBase
	{
		CheckBox _view;
		object _dataObject;
		string _propertyName;
		/// <summary>
		/// True while this binding sets CheckBox.Checked, so the CheckedChange it raises is not
		/// copied back to the data object.
		/// </summary>
		bool _settingViewValue;
		/// <summary>
		/// True while this binding writes the property, so the PropertyChanged it raises is not
		/// copied back to the view.
		/// </summary>
		bool _settingObjectValue;

		public CheckBoxBinding(CheckBox view, object dataObject, string propertyName)
		{
			if (view == null)
				throw new ArgumentNullException("'view' must be non-null.");
			if (dataObject == null)
				throw new ArgumentNullException("'obj2' must be non-null.");

			CheckBox = view;
			DataObject = dataObject;
			PropertyName = propertyName;

			// Initialize the value.
			_dataObject_PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
		}

		void _view_CheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			if (_settingViewValue)
				return;

			// Get Property.
			PropertyInfo propInfo = null;
			try
			{
				// An empty PropertyName, or a name matching no single property, writes nothing;
				// the object-to-view path instead treats an empty name as using DataObject itself.
				if (!string.IsNullOrEmpty(PropertyName))
					propInfo = DataObject.GetType().GetRuntimeProperty(PropertyName);
			}
			catch (AmbiguousMatchException)
			{
			}

			if (propInfo == null)
				return;

			var viewValue = CheckBox.Checked;
			// Read-only properties are left alone, so the box and the data can differ until the
			// property next raises PropertyChanged.
			if (propInfo.CanWrite)
			{
				_settingObjectValue = true;
				propInfo.SetValue(DataObject, viewValue);
				_settingObjectValue = false;
			}
		}

		public override View View
		{
			get { return _view; }
		}

		public CheckBox CheckBox
		{
			get { return _view; }
			protected set
			{
				if (_view != null)
				{
					_view.CheckedChange -= _view_CheckedChanged;
				}

				_view = value;

				if (_view != null)
				{
					_view.CheckedChange += _view_CheckedChanged;
				}
			}
		}

		/// <summary>
		/// The object that is the data source.
		/// </summary>
		/// <value>The data object.</value>
		public object DataObject
		{
			get { return _dataObject; }
			protected set
			{
				// Unsubscribing from the same object before subscribing keeps the handler from
				// being attached twice if that object is set again.
				INotifyPropertyChanged inpc = value as INotifyPropertyChanged;
				if (inpc != null)
					inpc.PropertyChanged -= _dataObject_PropertyChanged;

				_dataObject = value;

				if (inpc != null)
					inpc.PropertyChanged += _dataObject_PropertyChanged;
			}
		}

		/// <summary>
		/// The name of the source property of the change.
		/// </summary>
		/// <value>The name of the property.</value>
		public string PropertyName
		{
			get { return _propertyName; }
			protected set { _propertyName = value; }
		}

		void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The constructor calls this with PropertyName, so the first pass always matches and
			// pushes the initial value.
			if (e.PropertyName == PropertyName)
			{
				PropertyInfo propInfo = null;
				if (_settingObjectValue)
					return;

				bool controlValue;
				if (!string.IsNullOrEmpty(PropertyName))
				{
					try
					{
						propInfo = DataObject.GetType().GetRuntimeProperty(PropertyName);
					}
					catch (AmbiguousMatchException)
					{
					}

					if (propInfo == null)
						return;

					var val = propInfo.GetValue(DataObject);
					// A non-bool value, including null, unchecks the box.
					if (val is bool)
					{
						controlValue = (bool)val;
					}
					else
					{
						controlValue = default(bool);
					}
				}
				else
				{
					// With no property name the data object itself is the value: a boxed true
					// checks the box, anything else unchecks it.
					controlValue = (DataObject is bool) ? (bool)DataObject : default(bool);
				}

				// Set the value.
				_settingViewValue = true;
				CheckBox.Checked = controlValue;
				_settingViewValue = false;
			}
		}

		/// <summary>
		/// Detaches from the view and, if the data object raises PropertyChanged, from the data
		/// object.
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose();

			if (_view != null)
				_view.CheckedChange -= _view_CheckedChanged;
			if (DataObject != null && DataObject is INotifyPropertyChanged)
				((INotifyPropertyChanged)DataObject).PropertyChanged -= _dataObject_PropertyChanged;
		}
	}

	/// <summary>
	/// A two way binding between a CheckBox and a property of a bindable object, through a value converter.
	/// </summary>
	public class CheckBoxBinding<TSource> : BindingBase
	{
		CheckBox _view;
		object _dataObject;
		string _propertyName;
		bool _settingViewValue;
		bool _settingObjectValue;
		/// <summary>
		/// Converts property values to Checked with Convert and Checked back to TSource with
		/// ConvertBack; _cnvparam and _cnvlang are passed to both.
		/// </summary>
		IValueConverter<TSource, bool> _converter;
		object _cnvparam;



		/// <summary>
		/// The language defaults to the current UI culture's two-letter ISO code, for example en.
		/// </summary>
		public CheckBoxBinding(CheckBox view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter)
		: this(view, dataObject, propertyName, converter, null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
		{
		}

		public CheckBoxBinding(CheckBox view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter, object converterParameter)
			: this(view, dataObject, propertyName, converter, converterParameter, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
		{
		}

		string _cnvlang = string.Empty;
		public CheckBoxBinding(CheckBox view, object dataObject, string propertyName, IValueConverter<TSource, bool> converter, object converterParameter, string converterLanguage)
		{
			if (view == null)
				throw new ArgumentNullException("'view' must be non-null.");
			if (converter == null)
				throw new ArgumentNullException("'converter' must be non-null.");
			if (dataObject == null)
				throw new ArgumentNullException("'dataObject' must be non-null.");

			CheckBox = view;
			DataObject = dataObject;
			PropertyName = propertyName;
			_converter = converter;
			_cnvparam = converterParameter;
			_cnvlang = converterLanguage;

			// Initialize the value.
			_dataObject_PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
		}

		void _view_CheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			if (_settingViewValue)
				return;

			// Get Property.
			PropertyInfo propInfo = null;
			try
			{
				if (!string.IsNullOrEmpty(PropertyName))
					propInfo = DataObject.GetType().GetRuntimeProperty(PropertyName);
			}
			catch (AmbiguousMatchException)
			{
			}

			if (propInfo == null)
				return;

			var viewValue = CheckBox.Checked;
			if (propInfo.CanWrite)
			{
				_settingObjectValue = true;
				// ConvertBack turns the checked state into a TSource before it is written; the
				// result must suit the property's type or SetValue fails.
				propInfo.SetValue(DataObject, _converter.ConvertBack(viewValue, _cnvparam, _cnvlang));
				_settingObjectValue = false;
			}
		}

		public override View View
		{
			get { return _view; }
		}

		public CheckBox CheckBox
		{
			get { return _view; }
			protected set
			{
				if (_view != null)
				{
					_view.CheckedChange -= _view_CheckedChanged;
				}

				_view = value;

				if (_view != null)
				{
					_view.CheckedChange += _view_CheckedChanged;
				}
			}
		}

		/// <summary>
		/// The object that is the data source.
		/// </summary>
		/// <value>The data object.</value>
		public object DataObject
		{
			get { return _dataObject; }
			protected set
			{
				INotifyPropertyChanged inpc = value as INotifyPropertyChanged;
				if (inpc != null)
					inpc.PropertyChanged -= _dataObject_PropertyChanged;

				_dataObject = value;

				if (inpc != null)
					inpc.PropertyChanged += _dataObject_PropertyChanged;
			}
		}

		/// <summary>
		/// The name of the source property of the change.
		/// </summary>
		/// <value>The name of the property.</value>
		public string PropertyName
		{
			get { return _propertyName; }
			protected set { _propertyName = value; }
		}

		void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == PropertyName)
			{
				PropertyInfo propInfo = null;
				if (_settingObjectValue)
					return;

				object objectValue;
				if (!string.IsNullOrEmpty(PropertyName))
				{
					try
					{
						propInfo = DataObject.GetType().GetRuntimeProperty(PropertyName);
					}
					catch (AmbiguousMatchException)
					{
					}

					if (propInfo == null)
						return;

					objectValue = propInfo.GetValue(DataObject);
				}
				else
				{
					// With no property name, the data object itself goes through the converter.
					objectValue = DataObject;
				}

				// The raw value is cast to TSource before conversion, so a null value with a
				// non-nullable TSource, or a value of another type, makes the cast throw; there is
				// no false fallback as in the non-generic class.
				var controlValue = _converter.Convert((TSource)objectValue, _cnvparam, _cnvlang);

				// Set the value.
				_settingViewValue = true;
				CheckBox.Checked = controlValue;
				_settingViewValue = false;
			}
		}

		protected override void OnDispose()
		{
			base.OnDispose();

			if (_view != null)
				_view.CheckedChange -= _view_CheckedChanged;
			if (DataObject != null && DataObject is INotifyPropertyChanged)
				((INotifyPropertyChanged)DataObject).PropertyChanged -= _dataObject_PropertyChanged;
		}
	}
}
