/*
 * Bindable profile of the logged-in user: login name, display name, optional first and last names
 * and an optional picture stream. Each setter compares the new value with the current one. Only
 * when they differ does it store the value and raise PropertyChanged with the property's name, so
 * listeners get one event per real change. The names are independent fields; nothing here derives
 * the display name from the others.
 */
using System.ComponentModel;
using System.IO;

namespace Zendanix.Belmerel.Mobile.UserAccountData
{
    /// <summary>
    /// Represents log in user.
    /// </summary>
    public class UserInfo : INotifyPropertyChanged
    {
        #region public string LoginName {get;set;}
        /// <summary>
        /// Starts null until set; assigning null first raises no event.
        /// </summary>
        private string _loginName;

        /// <summary>
        /// What was the login name.
        /// </summary>
        public string LoginName
        {
            get
            {
                return _loginName;
            }
            set
            {
                // The comparison is ordinal and case-sensitive, so changing only the letter case
                // of the login name counts as a change.
                if (LoginName == value)
                {
                    return;
                }
                _loginName = value;
                OnPropertyChanged(nameof(LoginName));
            }
        }
        #endregion

        #region property DisplayName
        private string _displayName;
        /// <summary>
        /// The contact's display name, as it would be shown on a contact card.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }

            set
            {
                if (DisplayName == value)
                {
                    return;
                }
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }
        #endregion

        #region property FirstName
        /// <summary>
        /// Nullable; null and an empty string differ, so switching between them notifies.
        /// </summary>
        private string? _firstName;
        /// <summary>
        /// The contact's given or first name.
        /// </summary>
        public string? FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                if (FirstName == value)
                {
                    return;
                }
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }
        #endregion
        #region property LastName
        private string? _lastName;
        /// <summary>
        /// The contact's surname or last name.
        /// </summary>
        public string? LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                if (LastName == value)
                {
                    return;
                }
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }
        #endregion

        #region property UserPicture
        /// <summary>
        /// Only the reference is kept; the stream is not read, copied or disposed here, so its
        /// owner controls its lifetime.
        /// </summary>
        private Stream? _userPicture;
        /// <summary>
        /// The contact's image.
        /// </summary>
        public Stream? UserPicture
        {
            get
            {
                return _userPicture;
            }
            set
            {
                // This is a reference comparison: reassigning the same stream is ignored, but a
                // new stream with the same content raises the event.
                if (UserPicture == value)
                {
                    return;
                }
                _userPicture = value;
                OnPropertyChanged(nameof(UserPicture));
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
            // Handlers run synchronously on the setter's thread before the setter returns.
            var ev = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, ev);
        }
        #endregion
    }
}
