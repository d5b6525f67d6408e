/*
 * Models one contact card: three growable lists of phone numbers, emails and postal addresses,
 * plus name fields, a birthday and an image. Every scalar property compares the assigned value
 * with the current one and returns on equality; otherwise it stores the value and raises
 * PropertyChanged carrying the property's name. The lists are created once with the object and
 * cannot be replaced. Adding or removing items raises no notification from this class, so
 * listeners must watch the item objects or re-read the lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Zendanix.Belmerel.Mobile.UserAccountData
{
    /// <summary>
    /// Represents a contact.
    /// </summary>
    public class Contact : INotifyPropertyChanged
    {

        #region public List<PhoneNumber> PhoneNumbers { get; } = new List<PhoneNumber>();

        /// <summary>
        /// The contact's phone numbers.
        /// </summary>
        public List<PhoneNumber> PhoneNumbers { get; } = new List<PhoneNumber>();

        #endregion
        #region public List<EmailAddress> Emails { get; } = new List<EmailAddress>();

        /// <summary>
        /// The contact's email addresses.
        /// </summary>
        public List<EmailAddress> Emails{ get; } = new List<EmailAddress>();

        #endregion

        #region public List<PostalAddress> PostalAddresses { get; } = new List<PostalAddress>();

        /// <summary>
        /// The contact's postal addresses.
        /// </summary>
        public List<PostalAddress> PostalAddresses { get; } = new List<PostalAddress>();

        #endregion
        #region property : DisplayName
        /// <summary>
        /// Starts null. The display name is not derived from FirstName, LastName or the other name
        /// parts, so each one is set independently.
        /// </summary>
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
                // Ordinal string equality means setting identical text again raises nothing. Empty
                // string and null are different values, so switching between them raises the
                // event.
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
                // Null equals null here, so clearing an unset first name is silent.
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
        #region property NamePrefix
        private string? _namePrefix;
        /// <summary>
        /// The title placed before the name of the contact.
        /// </summary>
        public string? NamePrefix
        {
            get
            {
                return _namePrefix;
            }
            set
            {
                if (NamePrefix == value)
                {
                    return;
                }
                _namePrefix = value;
                OnPropertyChanged(nameof(NamePrefix));
            }
        }
        #endregion
        #region property NameSuffix
        private string? _nameSuffix;
        /// <summary>
        /// The title placed after the name of the contact.
        /// </summary>
        public string? NameSuffix
        {
            get
            {
                return _nameSuffix;
            }
            set
            {
                if (NameSuffix == value)
                {
                    return;
                }
                _nameSuffix = value;
                OnPropertyChanged(nameof(NameSuffix));
            }
        }
        #endregion
        #region property NickName
        private string? _nickName;
        /// <summary>
        /// The contact's personal or unofficial name.
        /// </summary>
        public string? NickName
        {
            get
            {
                return _nickName;
            }
            set
            {
                // Uses the same null-aware ordinal comparison as the other name parts.
                if (NickName == value)
                {
                    return;
                }
                _nickName = value;
                OnPropertyChanged(nameof(NickName));
            }
        }
        #endregion
        #region property Birthday
        private DateTimeOffset? _birthday;
        /// <summary>
        /// The contact's birthday.
        /// </summary>
        public DateTimeOffset? Birthday
        {
            get
            {
                return _birthday;
            }
            set
            {
                // DateTimeOffset equality compares the instant, not the offset. With 10:00 +00:00
                // stored, assigning 12:00 +02:00 is equal, so the setter returns and the stored
                // value keeps its +00:00 offset.
                if (Birthday == value)
                {
                    return;
                }
                _birthday = value;
                OnPropertyChanged(nameof(Birthday));
            }
        }
        #endregion
        #region property Image
        /// <summary>
        /// Holds the stream reference only; this class neither reads, copies nor disposes it, so
        /// the caller owns its lifetime and position.
        /// </summary>
        private Stream? _image;
        /// <summary>
        /// The contact's image.
        /// </summary>
        public Stream? Image
        {
            get
            {
                return _image;
            }
            set
            {
                // Stream has no value equality, so this compares references: the same instance is
                // ignored, while a new stream with identical bytes raises the event.
                if (Image == value)
                {
                    return;
                }
                _image = value;
                OnPropertyChanged(nameof(Image));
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
            // A new args object is built for each change. Handlers run synchronously before the
            // setter returns, so a handler that sets another property of this contact raises a
            // nested event.
            var ev = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, ev);
        }
        #endregion
    }
}
