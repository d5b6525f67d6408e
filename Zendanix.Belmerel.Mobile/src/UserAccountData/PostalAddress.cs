using System.ComponentModel;

namespace Zendanix.Belmerel.Mobile.UserAccountData
{
    /// <summary>
    /// Represents a contact postal address.
    /// </summary>
    public class PostalAddress : INotifyPropertyChanged
    {

        #region property StreetAddress
        /// <summary>
        /// Every text field starts null and is stored as given, without trimming or validation.
        /// Each setter notifies only on an ordinal, case-sensitive change.
        /// </summary>
        private string _streetAddress;
        /// <summary>
        /// The complete street address, which includes all of the relevant street address information.
        /// Example: '1 Microsoft Way'.
        /// </summary>
        public string StreetAddress
        {
            get
            {
                return _streetAddress;
            }
            set
            {
                if (StreetAddress == value)
                {
                    return;
                }
                _streetAddress = value;
                OnPropertyChanged(nameof(StreetAddress));
            }
        }
        #endregion
        #region property City
        private string _city;
        /// <summary>
        /// The address's city, should be the locale for the person, not the device.
        /// Example:'Redmond'.
        /// </summary>

        public string City
        {
            get
            {
                return _city;
            }
            set
            {
                if (City == value)
                {
                    return;
                }
                _city = value;
                OnPropertyChanged(nameof(City));
            }
        }
        #endregion
        #region property Country
        private string _country;

        /// <summary>
        /// The contact's country name represented by RFC 5646 Language Tag or ISO 3166 country/region code.
        /// Example:'US'.
        /// </summary>
        public string Country
        {
            get
            {
                return _country;
            }
            set
            {
                // The tag or code format is not checked. "us" and "US" are different values, so
                // switching between them notifies.
                if (Country == value)
                {
                    return;
                }
                _country = value;
                OnPropertyChanged(nameof(Country));
            }
        }
        #endregion
        #region property Description
        private string _description;

        /// <summary>
        /// A textual description of the address.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (Description == value)
                {
                    return;
                }
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
        #endregion
        #region property PostalCode
        private string _postalCode;

        /// <summary>
        /// The address's post/zip code.
        /// Example:'65126'.
        /// </summary>
        public string PostCode
        {
            get
            {
                return _postalCode;
            }
            set
            {
                // Bindings must listen for "PostCode", the name raised here, not the field or
                // region name.
                if (PostCode == value)
                {
                    return;
                }
                // Kept as a string so leading zeros survive: "01234" is not shortened to "1234".
                _postalCode = value;
                OnPropertyChanged(nameof(PostCode));
            }
        }
        #endregion
        #region property POBox
        private string _pobox;

        /// <summary>
        /// The address's post office box.
        /// </summary>
        public string POBox
        {
            get
            {
                return _pobox;
            }
            set
            {
                if (POBox == value)
                {
                    return;
                }
                _pobox = value;
                OnPropertyChanged(nameof(POBox));
            }
        }
        #endregion
        #region public PostalAddressKind Kind {get;set;}
        private PostalAddressKind _kind;
        /// <summary>
        /// Kind of address.
        /// </summary>
        public PostalAddressKind Kind
        {
            get
            {
                return _kind;
            }
            set
            {
                // Kind starts at its enum's zero value, so assigning that value to a new address
                // raises no event.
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
            // Handlers run synchronously after the field is updated, so a handler reading any
            // property sees the new value.
            var ev = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, ev);
        }
        #endregion
    }
}
