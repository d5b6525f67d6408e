/*
 * Stores how one UI item is customized: the label and the editor, each identified by a parent and
 * item name, plus display text, visibility, mandatory and read-only flags, minimum, maximum and
 * initial values, and a hint. It is a data-contract entity keyed by a Guid. Every setter reads the
 * current value through its getter, returns early when the value is equal, and otherwise stores it
 * and raises OnPropertyChanged with the property name. Clone returns a copy of the same type.
 */
using System;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using SQLite;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()} {LabelParentName}/{LabelItemName} - {EditorParentName}/{EditorItemName} - {Text}")]
	public class UIItemCustomizationDefBO : EDKMBOBase<Guid>
	{
		/// <summary>
		/// Backing fields are written only by the property setters below, so every change goes
		/// through the equality check and the change notification.
		/// </summary>
		private string _mandID;
		private string _labelParentName;
		private string _labelItemName;
		private string _editorParentName;
		private string _editorItemName;
		private string _text;
		private bool _visible;
		private bool _mandatory;
		private bool _readOnly;
		private string _minVal;
		private string _maxVal;
		private string _initialValue;
		private string _hint;

		/// <summary>
		/// MaxLength limits the SQLite column for MandID to 250 characters. Because string equality
		/// compares content, assigning an equal string raises no notification.
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string MandID { get { return _mandID; } set { if (MandID == value ) return; _mandID = value; OnPropertyChanged("MandID"); } }

		[DataMember]
		public string LabelParentName { get { return _labelParentName; } set { if (LabelParentName == value) return; _labelParentName = value; OnPropertyChanged("LabelParentName"); } }

		[DataMember]
		public string LabelItemName { get { return _labelItemName; } set { if (LabelItemName == value) return; _labelItemName = value; OnPropertyChanged("LabelItemName"); } }

		[DataMember]
		public string EditorParentName { get { return _editorParentName; } set { if (EditorParentName == value) return; _editorParentName = value; OnPropertyChanged("EditorParentName"); } }

		[DataMember]
		public string EditorItemName { get { return _editorItemName; } set { if (EditorItemName == value) return; _editorItemName = value; OnPropertyChanged("EditorItemName"); } }

		[DataMember]
		public string Text { get { return _text; } set { if (Text == value) return; _text = value; OnPropertyChanged("Text"); } }

		/// <summary>
		/// Visible, Mandatory and ReadOnly default to false, so a new definition starts hidden,
		/// optional and editable until set.
		/// </summary>
		[DataMember]
		public bool Visible { get { return _visible; } set { if (Visible == value) return; _visible = value; OnPropertyChanged("Visible"); } }

		[DataMember]
		public bool Mandatory { get { return _mandatory; } set { if (Mandatory == value) return; _mandatory = value; OnPropertyChanged("Mandatory"); } }

		[DataMember]
		public bool ReadOnly { get { return _readOnly; } set { if (ReadOnly == value) return; _readOnly = value; OnPropertyChanged("ReadOnly"); } }

		/// <summary>
		/// The bounds and the initial value are kept as plain strings and are not parsed or checked
		/// against each other here.
		/// </summary>
		[DataMember]
		public string MinVal { get { return _minVal; } set { if (MinVal == value) return; _minVal = value; OnPropertyChanged("MinVal"); } }

		[DataMember]
		public string MaxVal { get { return _maxVal; } set { if (MaxVal == value) return; _maxVal = value; OnPropertyChanged("MaxVal"); } }

		[DataMember]
		public string InitialValue { get { return _initialValue; } set { if (InitialValue == value) return; _initialValue = value; OnPropertyChanged("InitialValue"); } }

		[DataMember]
		public string Hint { get { return _hint; } set { if (Hint == value) return; _hint = value; OnPropertyChanged("Hint"); } }

		/// <summary>
		/// The new modifier hides the base Clone so callers get a typed copy. It relies on
		/// base.Clone returning a UIItemCustomizationDefBO at runtime, or the cast throws.
		/// </summary>
		public new UIItemCustomizationDefBO Clone()
		{
			return (UIItemCustomizationDefBO)base.Clone();
		}

	} // UIItemCustomizationDefBO
} // EDKM.Shared
