/*
 * View request carrying a single date, set by the constructor and changeable afterwards.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class BringDayIntoViewArgs : ViewRequestArgs
    {
        public BringDayIntoViewArgs(DateTime day)
        {
            Date = day;
        }

        public DateTime Date { get; set; }
    }
}
