/*
 * Request data for a searchable picker that receives callbacks rather than data. ListLoader takes
 * a string and an optional int and returns a list of objects asynchronously, KeySelector maps an
 * item to its key, EmptyItemCreator builds a blank item, and Columns are string-string-int tuples.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    public class BrowseSearchItemArgs : ViewRequestArgs
    {
        public string Caption { get; set; } = string.Empty;
        public BrowseSearchItemArgs() { }

        public object SelectedItemID { get; set; }

        public Func<string, int?, Task<List<object>>> ListLoader { get; set; }

        public Func<object, object> KeySelector { get; set; }

        public Func<object> EmptyItemCreator { get; set; }

        public IEnumerable<(string, string, int)> Columns { get; set; }

        public bool Chosen = false;
    }
}
