/*
 * Wraps one value with a Selected flag so a list can track which entries are chosen; assigning
 * either property raises PropertyChanged with that property's name, and both are serialized as
 * data members.
 */
using System.ComponentModel;
using System.Runtime.Serialization;


namespace DORRIVIK.Shared.Utils
{
    [DataContract]
    public class ItemAdapter<T> : INotifyPropertyChanged
    {
        public ItemAdapter(T mi, bool selected)
        {
            Item = mi;
            Selected = selected;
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

        private T _item;
        [DataMember]
        public T Item
        {
            get { return _item; }
            set { _item = value; OnPropertyChanged(nameof(Item)); }
        }

        private bool _selected;
        [DataMember]
        public bool Selected
        {
            get { return _selected; }
            // Raised on every assignment, even when the value is unchanged, so handlers may see
            // repeated notifications for the same state.
            set { _selected = value; OnPropertyChanged(nameof(Selected)); }
        }
    }
}
