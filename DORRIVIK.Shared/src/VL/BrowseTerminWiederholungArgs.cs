/*
 * Request data holding a TerminSerieBO and an optional BisDate, both settable afterwards, plus a
 * Chosen flag that starts false.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class BrowseTerminWiederholungArgs : ViewRequestArgs
    {
        public BrowseTerminWiederholungArgs(TerminSerieBO serie, DateTimeOffset? bisdate)
        {
            Serie = serie;
            BisDate = bisdate;
        }

        public TerminSerieBO Serie { get; set; }

        public DateTimeOffset? BisDate { get; set; }


        public bool Chosen = false;
    }
}
