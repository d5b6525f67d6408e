/*
 * Holds the serializable display state of one named feature (enabled, visible, read-only), and
 * raises PropertyChanged on every property set so bound listeners can refresh.
 */
namespace Zendanix.Belmerel.Shared
{
    using System;
    using System.Runtime.Serialization;

    using System.ComponentModel;

    #region Device status classes

    /// <summary>
    /// DataContractSerializer creates instances without running the constructor or field
    /// initializers, so members absent from the payload come back as null or false.
    /// </summary>
    [DataContract]
    public class FeatureState : INotifyPropertyChanged
    {
        /// <summary>
        /// Serialized through the ReadOnly property rather than directly.
        /// </summary>
        private bool _ro = false; // Read Only
 
        public FeatureState(string featureName)
        {
            _featureName = featureName;
        }

        string _featureName = String.Empty;
        [DataMember]
        public string FeatureName
        {
            get { return _featureName; }
            set 
            {
                // Every assignment raises the event, even when the new value equals the old one.
                _featureName = value;
                OnPropertyChanged("FeatureName");
            }
        }

        /// <summary>
        /// A newly constructed feature starts enabled and visible.
        /// </summary>
        bool _enabled = true;
        [DataMember]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        bool _visible = true;
        [DataMember]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                OnPropertyChanged("Visible");
            }
        }

        [DataMember]
        public bool ReadOnly
        {
            get { return _ro; }
            set
            {
                _ro = value;
                OnPropertyChanged("ReadOnly");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }

    #endregion
}
