/*
 * Exposes the values of one named group through a string indexer and raises property-change events
 * so bound listeners refresh. CurrentGroupName selects which entry of Groups the indexer reads and
 * writes, and changing either property raises "Item[]" so every indexer binding re-reads.
 * StopNotify and ContinueNotify bracket bulk writes: writes between them raise no per-value
 * events, and ContinueNotify then raises a single "Item[]" refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zendanix.Belmerel.Shared
{
    public class DynamicValueManager : INotifyPropertyChanged
    {
        /// <summary>
        /// When true, indexer writes skip their per-key event; StopNotify sets it and
        /// ContinueNotify clears it.
        /// </summary>
        private bool _stopNotifications = false;
        private string _currentGroupName = string.Empty;
        private List<DynamicValueGroup> _groups;

        public DynamicValueManager()
        {
            Groups = new List<DynamicValueGroup>();
            CurrentGroupName = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var eventArgs = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, eventArgs);
        }

        public string CurrentGroupName
        {
            get
            {
                return _currentGroupName;
            }
            set
            {
                _currentGroupName = value;
                OnPropertyChanged(nameof(CurrentGroupName));
                // "Item[]" tells listeners that any indexer value may differ, because a different
                // group is now being read.
                OnPropertyChanged("Item[]");
            }
        }

        public List<DynamicValueGroup> Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                // Assigning the same list instance again raises no events.
                if (_groups == value) return;
                _groups = value;
                OnPropertyChanged(nameof(Groups));
                OnPropertyChanged("Item[]");
            }
        }
        /// <summary>
        /// Uses the first group whose Name equals CurrentGroupName and the first value whose
        /// ValueName matches; an empty group name, no such group or no such value gives null.
        /// </summary>
        public object this[string valueName]
        {
            get
            {
                if (string.IsNullOrEmpty(CurrentGroupName)) return null;
                DynamicValueGroup selectedGroup = Groups.FirstOrDefault(x => x.Name == CurrentGroupName);
                if (selectedGroup == null) return null;
                DynamicValue foundDynamicValue = selectedGroup.ValueDefinitions.FirstOrDefault(x => x.ValueName == valueName);
                if (foundDynamicValue != null) return foundDynamicValue.Value;
                return null;
            }
            set
            {
                // Writes with no matching group or value are dropped silently; no entry is
                // created.
                if (string.IsNullOrEmpty(CurrentGroupName)) return;
                DynamicValueGroup selectedGroup = Groups.FirstOrDefault(x => x.Name == CurrentGroupName);
                if (selectedGroup == null) return;
                DynamicValue foundDynamicValue = selectedGroup.ValueDefinitions.FirstOrDefault(x => x.ValueName == valueName);
                if (foundDynamicValue != null)
                {
                    foundDynamicValue.Value = value;
                    if (!_stopNotifications)
                    {
                        // For example, writing key "Speed" raises "Item[Speed]", so only bindings
                        // to that key refresh.
                        OnPropertyChanged($"Item[{valueName}]");
                    }
                }
            }
        }

        public void StopNotify()
        {
            _stopNotifications = true;
        }

        public void ContinueNotify()
        {
            _stopNotifications = false;
            OnPropertyChanged("Item[]");
        }
    }
}
