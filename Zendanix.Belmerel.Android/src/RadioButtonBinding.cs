/*
 * Keeps a RadioButton's checked state and a bool property on a data object in step both ways,
 * finding the property by name through reflection at each use. The constructor stores the object,
 * the name and the button, subscribing to their change events, then pushes the current value into
 * the button. Each button toggle writes Checked back to the property, and each PropertyChanged for
 * the same name refreshes the button unless the binding is suspended. Resume refreshes the button
 * too, and OnDispose drops both subscriptions.
 */
using Android.Widget;
using System;
using System.ComponentModel;
using System.Reflection;

namespace Zendanix.Belmerel.Android
{
	public class RadioButtonBinding : BindingBase
	{
		private object _dataObject;
		private string _propertyName;
		private RadioButton _button;

		public RadioButtonBinding(RadioButton radiobutton, object dataObject, string propertyName)
		{
			if (dataObject == null) { throw new ArgumentNullException("'dataObject' must be non-null."); }
			if (radiobutton == null) { throw new ArgumentNullException("'button' must be non-null."); }

			DataObject = dataObject;
			PropertyName = propertyName;
			RadioButton = radiobutton;

			// Runs the normal change handler once so the button starts out showing the data's
			// current value.
			Object_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public override global::Android.Views.View View { get { return _button; } }

		public RadioButton RadioButton
		{
			get { return _button;}
			protected set
			{
				if (_button != null) { _button.CheckedChange -= RadioButton_CheckedChanged; }
				_button = value;
				// From here on each toggle reaches RadioButton_CheckedChanged, which copies
				// Checked into the data object.
				_button.CheckedChange += RadioButton_CheckedChanged;
			}
		}

		private void RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			PropertyInfo checkedProperty = null;
			// A missing property or an ambiguous match leaves checkedProperty null, and the toggle
			// is then dropped.
			try { if (!String.IsNullOrEmpty(PropertyName)) { checkedProperty = DataObject.GetType().GetRuntimeProperty(PropertyName); } }
			catch (AmbiguousMatchException) { }
			if (checkedProperty == null) { return; }

			// A read-only property is never written, so the button and the data can then differ.
			if (checkedProperty.CanWrite)
			{
				checkedProperty.SetValue(DataObject, RadioButton.Checked);
			}
		}

		public object DataObject
		{
			get { return _dataObject; }
			protected set
			{
				// A data object that doesn't implement INotifyPropertyChanged is stored but not
				// subscribed to, so its changes are not observed.
				var newValue = value as INotifyPropertyChanged;
				if (newValue != null) { newValue.PropertyChanged -= Object_PropertyChanged; }
				_dataObject = value;
				if (newValue != null) { newValue.PropertyChanged += Object_PropertyChanged; }
			}
		}

		public string PropertyName
		{
			get { return _propertyName; }
			protected set { _propertyName = value; }
		}

		private void Object_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (_suspended) { return; }
			if (e.PropertyName == PropertyName) { UpdateControlFromDataObject(); }
		}

		private void UpdateControlFromDataObject()
		{
			if (RadioButton != null && DataObject != null)
			{
				bool checkedProperty;
				// With no property name the data object itself is the value: a boxed true checks
				// the button, and any other object unchecks it.
				if (!String.IsNullOrEmpty(PropertyName))
				{
					PropertyInfo checkedPropInfo;
					try { checkedPropInfo = DataObject.GetType().GetRuntimeProperty(PropertyName); }
					catch (AmbiguousMatchException) { checkedPropInfo = null; }
					if (checkedPropInfo == null) { return;}
					// The property's value is unboxed to bool before it sets Checked.
					checkedProperty = (bool)checkedPropInfo.GetValue(DataObject);
				}
				else
				{
					checkedProperty = DataObject is bool ? (bool)DataObject : false;
				}
				RadioButton.Checked = checkedProperty;
			}
		}

		public override void Resume()
		{
			base.Resume();
			// Reads the value again, since notifications that arrived while suspended were
			// ignored.
			UpdateControlFromDataObject();
		}

		protected override void OnDispose()
		{
			base.OnDispose();
			if (RadioButton != null) { RadioButton.CheckedChange -= RadioButton_CheckedChanged; }
			if (DataObject != null && DataObject is INotifyPropertyChanged) { ((INotifyPropertyChanged)DataObject).PropertyChanged -= Object_PropertyChanged; }
		}
	}
}
