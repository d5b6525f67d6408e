/*
 * Menu entry that holds child menu items and an expanded flag, with both serialized as data
 * contract members.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using System;
using Zendanix.Belmerel.Shared;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace DORRIVIK.Shared
{
	[DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Name} {ShortName} {DisplayName}")]
	public class GroupMenuItem : MenuItemBase, INotifyPropertyChanged
	{	
		#region Fields

		private bool _expanded;
        private ObservableCollection<IMenuItem> _subItems = new ObservableCollection<IMenuItem>();

		#endregion

		#region Constructor

		public GroupMenuItem()
		{
			
		}

		#endregion

        #region Properties

		[DataMember]
        public IList<IMenuItem> SubItems
        {
            get 
			{
				return _subItems; 
			}
            set 
			{
                // The given items are copied into a new ObservableCollection, so later changes to
                // the passed list are not seen here, and a null value throws
                // ArgumentNullException. This setter raises no change notification.
                _subItems = new ObservableCollection<IMenuItem>(value);
			}
        } 

		[DataMember]
        public virtual bool Expanded
		{
			get 
			{
				return _expanded;
			}
			set 
			{
				// Returning early on an unchanged value keeps PropertyChanged from firing for
				// no-op assignments.
				if (System.Object.Equals(_expanded,value))
					return;

			   	_expanded = value;
				OnPropertyChanged("Expanded");
			}
		}
		#endregion
	}
}
