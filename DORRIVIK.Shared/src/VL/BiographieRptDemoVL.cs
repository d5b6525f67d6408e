/*
 * Adds nothing to BiographieRptVL; its constructor only calls the base constructor.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    public class BiographieRptDemoVL : BiographieRptVL
    {
        public BiographieRptDemoVL()
            : base()
        {
        }
    }
}
