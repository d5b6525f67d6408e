/*
 * Request data for a date-and-time prompt with a caption. The property named DateTime holds a
 * DateTimeOffset; the parameterless constructor leaves it at its default value. Chosen starts
 * false.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class BrowseDateTimeArgs : ViewRequestArgs
    {
        public BrowseDateTimeArgs() { }

        public BrowseDateTimeArgs(DateTimeOffset datetime, string caption)
        {
            DateTime = datetime;
            Caption = caption;
        }

        public DateTimeOffset DateTime { get; set; }

        public string Caption { get; set; }

        public bool Chosen = false;
    }
}
