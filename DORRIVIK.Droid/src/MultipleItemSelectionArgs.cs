using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Data of the multiple-choice dialog: its caption, the id/text pairs to choose from and the ids
    /// chosen, which the dialog replaces on Ok.
    /// </summary>
    public class MultipleItemSelectionArgs
    {
        public MultipleItemSelectionArgs(string caption, IEnumerable<Tuple<int, string>> items, IEnumerable<int> selectedItems)
        {
            Caption = caption;
            Items = items;
            SelectedItems = selectedItems?.ToList() ?? new List<int>();
        }

        public string Caption { get; set; }
        public IEnumerable<Tuple<int, string>> Items { get; set; }
        public List<int> SelectedItems { get; set; }
    }
}
