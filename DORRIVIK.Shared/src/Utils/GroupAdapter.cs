/*
 * Pairs one header value with an observable list of items, each wrapped in an ItemAdapter so every
 * entry carries its own selection flag. Assigning Header or Items raises PropertyChanged with that
 * property's name, and both are data members, so a group can be bound to a view and serialized by
 * a data-contract serializer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Utils
{
    [DataContract]
    public class GroupAdapter<TGroupHeader, TGroupItem> : INotifyPropertyChanged
    {
        public GroupAdapter(TGroupHeader header, IEnumerable<TGroupItem> items)
        {
            this.Header = header;
            // The items sequence is enumerated once here and a null sequence throws; every wrapper
            // starts unselected, while a list assigned later through Items is kept as given.
            this.Items = new ObservableCollection<ItemAdapter<TGroupItem>>(items.Select(x => new ItemAdapter<TGroupItem>(x, false)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                var changed = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, changed);
            }
        }

        private TGroupHeader _header;
        [DataMember]
        public TGroupHeader Header
        {
            get { return _header; }
            set { _header = value; OnPropertyChanged(nameof(Header)); }
        }

        private ObservableCollection<ItemAdapter<TGroupItem>> _items;
        [DataMember]
        public ObservableCollection<ItemAdapter<TGroupItem>> Items
        {
            get { return _items; }
            set { _items = value; OnPropertyChanged(nameof(Items)); }
        }
    }
}
