/*
 * Holds the filter choices for a view request: house and station IDs, an ordering value and a
 * boolean flag, added to ViewRequestArgs.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class FragenAntwortenFilterSettingsArgs : ViewRequestArgs
    {
        public int HausID
        {
            get;
            set;
        }
        public int StationID
        {
            get;
            set;
        }
        public int OrderBy
        {
            get;
            set;
        }

        public bool Choosen
        {
            get;
            set;
        }
    }
}
