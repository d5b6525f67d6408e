/*
 * Request data with a date, an integer PLSchichtID and a Zeitpunkt flag. Chosen is a nullable bool
 * that both constructors set to null, giving three states: null, true and false.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class BrowsePNPlaningArgs : ViewRequestArgs
    {
        public BrowsePNPlaningArgs()
        {
            Chosen = null;
        }

        public BrowsePNPlaningArgs(DateTimeOffset datetime,int plschichtid,bool zeitpunkt)
        {
            Date = datetime;
            PLSchichtID = plschichtid;
            Zeitpunkt = zeitpunkt;
            Chosen = null;
        }

        public DateTimeOffset Date { get; set; }

        public int PLSchichtID { get; set; }

        public bool Zeitpunkt { get; set; }

        public bool? Chosen;
    }
}
