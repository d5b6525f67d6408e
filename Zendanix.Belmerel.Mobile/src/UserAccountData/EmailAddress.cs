/*
 * Bindable email entry of a contact: an address string and a kind, each raising PropertyChanged
 * only when the assigned value differs from the stored one, after storing it.
 */
using System.ComponentModel;

namespace Zendanix.Belmerel.Mobile.UserAccountData
{
    /// <summary>
    /// Represents a contact email address.
    /// </summary>
    public class EmailAddress : INotifyPropertyChanged
    {
        #region public string Email {get;set;}
        /// <summary>
        /// Starts null; the setter accepts any text, with no format check on the address.
        /// </summary>
        private string _email;

        /// <summary>
        /// Email address.
        /// </summary>
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                // The comparison is ordinal and case-sensitive, so changing only the letter case
                // counts as a change and notifies.
                if (Email == value)
                {
                    return;
                }
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        #endregion

        #region public EmailAddressKind Kind {get;set;}
        /// <summary>
        /// Starts at the enum's zero value, so assigning that value first raises nothing.
        /// </summary>
        private EmailAddressKind _kind;
        /// <summary>
        /// Kind of email address.
        /// </summary>
        public EmailAddressKind Kind
        {
            get
            {
                return _kind;
            }
            set
            {
                if (Kind == value)
                {
                    return;
                }
                _kind = value;
                OnPropertyChanged(nameof(Kind));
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
            // The ?. skips the call when no handler is attached.
            var ev = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, ev);
        }
        #endregion
    }
}
