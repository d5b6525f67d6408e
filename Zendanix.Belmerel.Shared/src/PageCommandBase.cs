/*
 * Base for page commands that holds the Key string and implements INotifyPropertyChanged.
 * Subclasses reuse OnPropertyChanged for their own properties.
 */
using System.ComponentModel;

namespace Zendanix.Belmerel.Shared
{
    public abstract class PageCommandBase : INotifyPropertyChanged
    {
        private string _key;

        public string Key
        {
            get { return _key; }
            set
            {
                // String comparison is by value, so assigning an equal key raises no notification.
                if (_key == value) return;
                _key = value;
                OnPropertyChanged(nameof(Key));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            var e = new PropertyChangedEventArgs(propertyName);
            if (handler != null) handler(this, e);
        }
    }
}
