/*
 * Holds a removal remark and a Chosen flag; BezugsPersonVL's delete passes an empty remark and
 * proceeds only when Chosen is true.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BrowseLoschBemerkungArgs : ViewRequestArgs
    {
        public BrowseLoschBemerkungArgs(string bemerkung)
        {
            Bemerkung = bemerkung;
        }
        public string Bemerkung { get; set; }
        public bool Chosen = false;
    }
}
