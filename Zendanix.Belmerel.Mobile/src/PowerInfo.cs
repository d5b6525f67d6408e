using System.ComponentModel;

namespace Zendanix.Belmerel.Mobile
{
    /// <summary>
    /// Represents power info.
    /// </summary>
    public class PowerInfo : INotifyPropertyChanged
    {
        #region public int? BatteryLevel {get;set;}
        private int? _batteryLevel;
        /// <summary>
        /// Current value of battery level, [0..100], or 0 if not running on battery.
        /// </summary>
        public int? BatteryLevel
        {
            get
            {
                return _batteryLevel;
            }
            set
            {
                // This compares through the getter, which returns the field. Negative values or
                // values above 100 are stored unchanged, so the range in the summary is kept by
                // whoever sets it.
                if(BatteryLevel == value)
                {
                    return;
                }
                _batteryLevel = value;
                OnPropertyChanged(nameof(BatteryLevel));
            }
        }
        #endregion
        #region public PowerStatusEnum? Status {get;set;}
        private PowerStatusEnum? _status;
        /// <summary>
        /// Gets the battery power status.
        /// </summary>
        public PowerStatusEnum? Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Null and any status compare unequal, so going from unknown to a status always
                // notifies.
                if(Status == value)
                {
                    return;
                }
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }
        #endregion


        #region INotifyPropertyChanged implementation
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            var ev = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, ev);
        }
        #endregion
    }
}
