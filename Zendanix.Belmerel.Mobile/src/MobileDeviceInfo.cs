/*
 * Holds four optional device traits as bindable state: the screen size and the user-interaction,
 * platform and form enums. Each setter compares the new value with its backing field. Only when
 * they differ does it store the value and call OnPropertyChanged with the property's name, so
 * listeners get one PropertyChanged per real change, raised after the field already holds the new
 * value. All values start null and none is validated.
 */
using System;
using System.ComponentModel;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Mobile
{
    /// <summary>
    /// Mobile device info, but it is extended with user mode.
    /// </summary>
    public class MobileDeviceInfo: INotifyPropertyChanged
    {

        #region public System.Nullable<double> ScreenSize {get;set;}

        /// <summary>
        /// Starts null; any double, including zero or a negative, is stored as given.
        /// </summary>
        private System.Nullable<double> _screenSize;

        /// <summary>
        /// The screen size in pixels (resolution)
        /// </summary>
        public double? ScreenSize
        {
            get
            {
                return _screenSize;
            }
            set
            {
                // Lifted == on double? treats null as equal to null and never equal to a number,
                // so clearing an already cleared size raises nothing. NaN never equals itself, so
                // assigning NaN twice raises the event both times.
                if (_screenSize == value)
                {
                    return;
                }
                _screenSize = value;
                OnPropertyChanged(nameof(ScreenSize));
            }
        }

        #endregion

        #region public System.Nullable< UserInteractionModeEnum > UserInteractionMode {get;set;}

        private System.Nullable< UserInteractionModeEnum > _userInteractionMode;

        /// <summary>
        /// The mode of current user interaction.
        /// </summary>
        public System.Nullable< UserInteractionModeEnum > UserInteractionMode
        {
            get
            {
                return _userInteractionMode;
            }
            set
            {
                // Uses the same lifted comparison: assigning the current mode, or null when it is
                // already null, returns without notifying.
                if (_userInteractionMode == value)
                {
                    return;
                }
                _userInteractionMode = value;
                OnPropertyChanged(nameof(UserInteractionMode));
            }
        }

        #endregion

        #region public System.Nullable< DevicePlatformEnum > DevicePlatform {get;set;}

        private System.Nullable< DevicePlatformEnum > _devicePlatform;

        /// <summary>
        /// The platform that is running on the current device.
        /// </summary>
        public System.Nullable< DevicePlatformEnum > DevicePlatform
        {
            get
            {
                return _devicePlatform;
            }
            set
            {
                if (_devicePlatform == value)
                {
                    return;
                }
                _devicePlatform = value;
                OnPropertyChanged(nameof(DevicePlatform));
            }
        }

        #endregion

        #region public System.Nullable< DeviceFormEnum > DeviceForm {get;set;}

        private System.Nullable< DeviceFormEnum > _deviceForm;

        /// <summary>
        /// What form has the current device.
        /// </summary>
        public System.Nullable< DeviceFormEnum > DeviceForm
        {
            get
            {
                return _deviceForm;
            }
            set
            {
                if (_deviceForm == value)
                {
                    return;
                }
                _deviceForm = value;
                OnPropertyChanged(nameof(DeviceForm));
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
            // Handlers run synchronously on the setter's thread. The ?. reads the event delegate
            // once and skips the call when no one has subscribed, though the args object is built
            // either way.
            var ev = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, ev);
        }
        #endregion

    }
}
