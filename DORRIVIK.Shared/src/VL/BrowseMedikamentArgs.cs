/*
 * Request data holding an optional MedikamentID, settable afterwards, and a Chosen flag that
 * starts false.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BrowseMedikamentArgs : ViewRequestArgs
    {
        public BrowseMedikamentArgs(int? itemID)
        {
            MedikamentID = itemID;
        }
        public int? MedikamentID { get; set; }

        public bool Chosen = false;
    }
}
