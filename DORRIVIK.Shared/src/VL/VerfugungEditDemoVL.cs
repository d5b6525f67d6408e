/*
 * Derives from the VERFUGUNG edit view logic and presets CurrentVERFUGUNG with an active record
 * whose creator and modifier are 1, stamped now.
 */
using DORRIVIK.Shared.Backend;
using System;

namespace DORRIVIK.Shared.VL
{
    public class VerfugungEditDemoVL : VerfugungEditVL
    {
        #region Constructors

        public VerfugungEditDemoVL() : base()
        {
            CurrentVERFUGUNG = new VerfugungBO(new VerfugungDefBO() { CreatedBy = 1, CreatedOn = DateTimeOffset.Now, ModifiedBy = 1, ModifiedOn = DateTimeOffset.Now, IsActive = true });
        }

        #endregion
    }
}
