/*
 * Bindable login account holding a name and a kind; each setter stores the value and raises
 * PropertyChanged with the property's name only when the value differs from the current one, after
 * the field is updated.
 */
using System.ComponentModel;

namespace Zendanix.Belmerel.Mobile.UserAccountData
{
    /// <summary>
    /// Log in account.
    /// </summary>
    public class Account : INotifyPropertyChanged
    {
        #region public string Name {get;set;}
        /// <summary>
        /// Starts null until first set, so assigning null to a new account raises no event.
        /// </summary>
        private string _name;

        /// <summary>
        /// Name of this account.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String == compares contents ordinally, so a different string instance with the
                // same text counts as unchanged.
                if (Name == value)
                {
                    return;
                }
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        #endregion

        #region public AccountKind Kind {get;set;}
        /// <summary>
        /// Starts at the enum's zero value; assigning that value to a new account therefore raises
        /// no event.
        /// </summary>
        private AccountKind _kind;
        /// <summary>
        /// Kind of account.
        /// </summary>
        public AccountKind Kind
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
            var ev = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, ev);
        }
        #endregion
    }
}
