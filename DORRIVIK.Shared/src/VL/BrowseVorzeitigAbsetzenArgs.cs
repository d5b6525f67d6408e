/*
 * Request data with an AbsetzenDate, a second date MaxAbsetzenDate, a remark, a flag stored as
 * PBOn from the pb argument, and an optional EreignisTyp with its own remark. All properties are
 * settable and are filled only by the constructor; Chosen starts false.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class BrowseVorzeitigAbsetzenArgs : ViewRequestArgs
    {
        public BrowseVorzeitigAbsetzenArgs(DateTimeOffset absetzendate, DateTimeOffset maxabsetzendate, string bemerkung, bool pb, int? ereignistyp, string ereignisbemerkung)
        {
            AbsetzenDate = absetzendate;
            MaxAbsetzenDate = maxabsetzendate;
            Bemerkung = bemerkung;
            PBOn = pb;
            EreignisTyp = ereignistyp;
            EreignisBemerkung = ereignisbemerkung;
        }

        public DateTimeOffset AbsetzenDate { get; set; }

        public DateTimeOffset MaxAbsetzenDate { get; set; }

        public string Bemerkung { get; set; }
        public bool PBOn { get; set; }
        public int? EreignisTyp { get; set; }
        public string EreignisBemerkung { get; set; }
        public bool Chosen = false;
    }
}
