/*
 * Holds the serializable state of one menu entry (id, name, order number, selection, labels, icon
 * and colors) and notifies listeners when any of it changes. Every setter compares the new value
 * with the stored one and returns without effect when they match. Otherwise it stores the value
 * and calls OnPropertyChanged with the property's name. Members marked DataMember are the ones a
 * data contract serializer writes and reads.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.Serialization;

#endregion

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()} {Name} {ShortName} {DisplayName}")]
	public class MenuItemBase : IMenuItem, INotifyPropertyChanged
	{
		private string _name;
		private int _seqnr;
		private bool _isSelected;
		private string _displayName;
		private string _shortName;
		private string _iconName;
		private string _backColor;
		private string _foreColor;
		/// <summary>
		/// Each new instance gets a fresh random Guid, so two items built with the constructor
		/// differ in ID until ID is assigned.
		/// </summary>
		private Guid _id = Guid.NewGuid();

		public MenuItemBase()
		{
		}

		[DataMember]
		public Guid ID
		{
			get { return _id; }
			set
			{
				if (_id.Equals(value))
				{
					return;
				}
				_id = value;
				OnPropertyChanged("ID");
			}
		}

		/// <summary>
		/// Here IsLeaf always reads false and its setter discards the value; being virtual, a
		/// subclass can override it to report a leaf.
		/// </summary>
		[DataMember]
		public virtual bool IsLeaf
		{
			get { return false; }
			set { }
		}

		[DataMember]
		public string Name
		{
			get { return _name; }
			set
			{
				// The static String.Equals treats two nulls as equal, so setting null over null
				// raises nothing, while null versus an empty string counts as a change.
				if (String.Equals(_name, value))
				{
					return;
				}
				_name = value;
				OnPropertyChanged("Name");
			}
		}

		[DataMember]
		public int SeqNr
		{
			get { return _seqnr; }
			set
			{
				// Equals boxes both ints and compares their values, so setting 3 over 3 is
				// skipped.
				if (Equals(_seqnr, value))
				{
					return;
				}
				_seqnr = value;
				OnPropertyChanged("SeqNr");
			}
		}

		[DataMember]
		public virtual bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected == value)
				{
					return;
				}
				_isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}

		[DataMember]
		public virtual string DisplayName
		{
			get { return _displayName; }
			set
			{
				if (String.Equals(_displayName, value))
				{
					return;
				}
				_displayName = value;
				OnPropertyChanged("DisplayName");
			}
		}

		[DataMember]
		public virtual string ShortName
		{
			get { return _shortName; }
			set
			{
				if (String.Equals(_shortName, value))
				{
					return;
				}
				_shortName = value;
				OnPropertyChanged("ShortName");
			}
		}

		[DataMember]
		public virtual string IconName
		{
			get { return _iconName; }
			set
			{
				if (String.Equals(_iconName, value))
				{
					return;
				}
				_iconName = value;
				OnPropertyChanged("IconName");
			}
		}

		[DataMember]
		public virtual string BackColor
		{
			get { return _backColor; }
			set
			{
				if (String.Equals(_backColor, value))
				{
					return;
				}
				_backColor = value;
				OnPropertyChanged("BackColor");
			}
		}

		[DataMember]
		public virtual string ForeColor
		{
			get { return _foreColor; }
			set
			{
				if (String.Equals(_foreColor, value))
				{
					return;
				}
				_foreColor = value;
				OnPropertyChanged("ForeColor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// With no handler attached the event field is null, so nothing is raised.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
