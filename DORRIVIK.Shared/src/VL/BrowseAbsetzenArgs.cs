/*
 * Request data for a date-and-remark prompt: the constructor fills both settable properties, and
 * Chosen starts false until something sets it.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class BrowseAbsetzenArgs : ViewRequestArgs
    {
        public BrowseAbsetzenArgs(DateTimeOffset absetzendate,string bemerkung)
        {
            AbsetzenDate = absetzendate;
            Bemerkung = bemerkung;
        }

        public DateTimeOffset AbsetzenDate { get; set; }

        public string Bemerkung { get; set; }

        public bool Chosen = false;
    }
}
