/*
 * Request data pairing a list of residents with the currently selected one; SelectedBewohner is
 * settable so a pick can be written back. There is no Chosen flag.
 */
using Zendanix.Belmerel.Shared;
using System.Collections.Generic;

namespace DORRIVIK.Shared.VL
{
    public class BrowseBewohnerArgs : ViewRequestArgs
    {
        public BrowseBewohnerArgs(List<BewohnerBO> bewohnerlist, BewohnerBO selectedbewohner)
        {
            BewohnerList = bewohnerlist;
            SelectedBewohner = selectedbewohner;
        }
        public List<BewohnerBO> BewohnerList { get; set; }
        public BewohnerBO SelectedBewohner { get; set; }
    }
}
