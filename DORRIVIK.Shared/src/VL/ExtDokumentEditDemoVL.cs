/*
 * Supplies a sample edit state: the constructor sets CurrentEXTDOK to a new active record with
 * creator and modifier ID 1, and both timestamps are read from the clock at construction, so they
 * differ per instance.
 */
using System;

namespace DORRIVIK.Shared.VL
{
    //----------------------------------------------------------------------
    [Serializable]
    public class ExtDokumentEditDemoVL : ExtDokumentEditVL
    {
        //----------------------------------------------------------------------
        public ExtDokumentEditDemoVL() : base()
        {
            CurrentEXTDOK = new ExtDokumentBO(new ExtDokumentDefBO()
            {
                CreatedBy = 1
                ,CreatedOn = DateTimeOffset.Now
                ,ModifiedBy = 1
                ,ModifiedOn = DateTimeOffset.Now
                ,IsActive = true
            });
        }
    }
}
