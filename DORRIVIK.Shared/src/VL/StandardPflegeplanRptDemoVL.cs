/*
 * StandardPflegeplanRptVL subclass whose empty constructor adds no behavior of its own.
 */
using DORRIVIK.Shared.Backend;      
namespace DORRIVIK.Shared.VL
{
    public class StandardPflegeplanRptDemoVL : DORRIVIK.Shared.VL.StandardPflegeplanRptVL
    {
    public StandardPflegeplanRptDemoVL()
        {
        }
    }
}
