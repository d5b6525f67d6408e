
/*
 * Declares demo subclasses of both medication report view classes; they add nothing and inherit
 * all behavior unchanged.
 */
namespace DORRIVIK.Shared.VL
{
    public class MedikationRptDemoVL : MedikationRptVL
    {
        public MedikationRptDemoVL()
        {
           
           
        }
    }
    public class MedikationRRptDemoVL : MedikationRRptVL
    {
        public MedikationRRptDemoVL()
        {


        }
    }
}
