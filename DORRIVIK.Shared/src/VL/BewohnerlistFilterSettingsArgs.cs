/*
 * Request arguments carrying optional HausID and StationID filters plus OrderBy and Choosen
 * values.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BewohnerlistFilterSettingsArgs : ViewRequestArgs
    {
        public int? HausID { get; set; }
        public int? StationID { get; set; }
        public int OrderBy { get; set; }
        public bool Choosen { get; set; }

    }
}
