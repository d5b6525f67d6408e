/*
 * Defines a serializable menu entry that is always a leaf and holds a target string plus an
 * optional parameter. Each setter raises a change notification only when the new value differs
 * from the stored one.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;

namespace DORRIVIK.Shared
{
    #region Menu Paths

    [DebuggerDisplay("{GetType()} {Name} {ShortName} {DisplayName} {Target}")]
    [DataContract()]
    public class PageMenuItem : MenuItemBase
    {
        [DataMember]
        public override bool IsLeaf
        {
            // The getter always returns true, and the setter discards its value, so deserialized
            // data cannot turn this item into a non-leaf.
            get { return true; }
            set { }
        }

        private string _target;
        [DataMember]
        public string Target
        {
            get { return _target; }
            set
            {
                // The static string.Equals compares ordinally and treats two nulls as equal, so
                // assigning the same text or null over null raises no notification.
                if (string.Equals(_target, value))
                    return;
                _target = value;
                OnPropertyChanged(nameof(Target));
            }
        }

        private string _targetParameter;
        /// <summary>
        /// Optionaler Parameter für Ziel
        /// </summary>
        [DataMember]
        public string TargetParameter
        {
            get { return _targetParameter; }
            set
            {
                if (string.Equals(_targetParameter, value))
                    return;
                _targetParameter = value;
                OnPropertyChanged(nameof(TargetParameter));
            }
        }
    }
    #endregion
}
