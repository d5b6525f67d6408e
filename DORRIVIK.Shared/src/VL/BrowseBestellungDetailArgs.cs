/*
 * Request data holding an optional LieferantID, a required LeikatID, an optional quantity and a
 * remark. All properties are settable, so results can be written back into the same object, and
 * the constructor resets Chosen to false.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BrowseBestellungDetailArgs : ViewRequestArgs
    {
        public BrowseBestellungDetailArgs
            (int? lieferantID, int leikatID,  decimal? menge, string bemerkung)
        {
            LieferantID = lieferantID;
            LeikatID = leikatID;
            Menge = menge;
            Bemerkung = bemerkung;
            Chosen = false;
        }

        public int? LieferantID { get; set; }
        public int LeikatID { get; set; }
        public decimal? Menge { get; set; }        
        public string Bemerkung { get; set; }
        public bool Chosen { get; set; }
    }
}
