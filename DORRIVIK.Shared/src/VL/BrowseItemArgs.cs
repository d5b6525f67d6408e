/*
 * Request data for picking one entry from integer/text pairs under a caption. SelectedItemID can
 * be null, and Items is an IEnumerable, so a lazy sequence is enumerated again on each read.
 * Chosen starts false.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;

namespace DORRIVIK.Shared.VL
{
    public class BrowseItemArgs : ViewRequestArgs
    {
        public BrowseItemArgs(string caption, IEnumerable<Tuple<int, string>> items, int? selecteditemID)
        {
            Caption = caption;
            Items = items;
            SelectedItemID = selecteditemID;
        }

        public string Caption { get; set; }


        public IEnumerable<Tuple<int, string>> Items { get; set; }

        public int? SelectedItemID { get; set; }

        public bool Chosen = false;
    }
}
