/*
 * Request data for a date prompt with a caption; the parameterless constructor leaves Date at its
 * default value and Caption null. Chosen starts false.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class BrowseDateArgs : ViewRequestArgs
    {
        public BrowseDateArgs() { }

        public BrowseDateArgs(DateTimeOffset date, string caption)
        {
            Date = date;
            Caption = caption;
        }

        public DateTimeOffset Date { get; set; }

        public string Caption { get; set; }

        public bool Chosen = false;
    }
}
