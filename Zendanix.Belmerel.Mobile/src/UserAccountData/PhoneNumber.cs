/*
 * Bindable phone entry of a contact: a number string and a kind. Each setter stores the value and
 * raises PropertyChanged only when the new value differs from the current one.
 */
using System.ComponentModel;

namespace Zendanix.Belmerel.Mobile.UserAccountData
{
    /// <summary>
    /// Represents a contact phone number.
    /// </summary>
    public class PhoneNumber : INotifyPropertyChanged
    {
        #region public string Number {get;set;}
        /// <summary>
        /// Starts null; the number is kept as raw text, with no parsing or normalising.
        /// </summary>
        private string _number;

        /// <summary>
        /// Phone number.
        /// </summary>
        public string Number
        {
            get
            {
                return _number;
            }
            set
            {
                // Text is compared exactly, so "555 1234" and "5551234" are different values and
                // switching between them raises the event.
                if (Number == value)
                {
                    return;
                }
                _number = value;
                OnPropertyChanged(nameof(Number));
            }
        }
        #endregion

        #region public PhoneNumberKind Kind {get;set;}
        /// <summary>
        /// Starts at the enum's zero value; setting that value first raises nothing.
        /// </summary>
        private PhoneNumberKind _kind;
        /// <summary>
        /// Kind of phone number.
        /// </summary>
        public PhoneNumberKind Kind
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
            // Handlers run synchronously after the field is updated, so they read the new value
            // through the getter.
            var ev = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, ev);
        }
        #endregion
    }
}
