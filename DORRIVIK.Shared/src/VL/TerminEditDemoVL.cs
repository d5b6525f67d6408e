/*
 * Preloads the edit view with a fixed appointment so it can be shown without loading from the
 * backend: the constructor assigns CurrentTERMIN directly, built from the same sample definition,
 * three single-resource entries and series as the list demo.
 */
using System;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;

namespace DORRIVIK.Shared.VL
{

    /// <summary>
    /// Demo-Ansicht für View-Logic mit Standardservices
    /// </summary>
    public class TerminEditDemoVL : TerminEditVL
    {
        /// <summary>
        /// The assignment goes through the CurrentTERMIN setter, which raises PropertyChanged; the
        /// inherited OnLoadDataAsync can still replace it, for example outside create-new mode when
        /// TerminID parses, which includes the default empty GUID.
        /// </summary>
        public TerminEditDemoVL()
        {
            // TerminBO receives the definition, three resources linked by TerminGUID to the
            // definition's GlobalID, and a series whose GlobalID equals SerieGUID; CreatedBy and
            // ModifiedBy are 1 throughout, with one shared timestamp.
            this.CurrentTERMIN = new TerminBO(new TerminDefBO() { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016,1,20,12,0,3,0,TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true, TerminVon=new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), TerminBis = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero), TerminkatID=1, Bemerkung="Bemerkung", GlobalID = new Guid("4D67DD88-7DA6-40DE-8220-34E9EBD25DBA"), SerieGUID = new Guid("{1AF75B02-49E9-4EBA-A18A-8C58CF999AB0}") }, new List<TerminResourceDefBO>() { new TerminResourceDefBO() { TerminGUID = new Guid("4D67DD88-7DA6-40DE-8220-34E9EBD25DBA"), FachPersonID = 1, MitarbeiterID=null, RaumGeratID = null, CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1,20,12,0,3,0,TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true }, new TerminResourceDefBO() { TerminGUID = new Guid("4D67DD88-7DA6-40DE-8220-34E9EBD25DBA"), FachPersonID = null, MitarbeiterID=1, RaumGeratID = null, CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true },
                new TerminResourceDefBO() { TerminGUID = new Guid("4D67DD88-7DA6-40DE-8220-34E9EBD25DBA"), FachPersonID = null, MitarbeiterID = null, RaumGeratID = 1, CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true }
            }, new TerminSerieDefBO() { GlobalID = new Guid("{1AF75B02-49E9-4EBA-A18A-8C58CF999AB0}"), CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true });
        }
    }
}
