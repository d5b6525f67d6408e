/*
 * Fills the inherited appointment lists with one fixed in-memory appointment, so the view can be
 * shown without loading anything from the backend. The appointment has three resources, each with
 * only one of FachPersonID, MitarbeiterID or RaumGeratID set. All three point at the appointment
 * through the same GUID. It also has a series whose GlobalID matches the appointment's SerieGUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;


namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Demo-Ansicht für View-Logic mit Standardservices
    /// </summary>
    public class TerminDemoVL : TerminVL
    {
        public TerminDemoVL()
        {
            // Each TerminResourceDefBO repeats the appointment's GlobalID as its TerminGUID, and
            // the series repeats the appointment's SerieGUID as its GlobalID; changing one of
            // these GUIDs without its partner breaks the links in the sample data.
            var termin = new TerminAdapter(new TerminDefBO() { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true, TerminVon = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), TerminBis = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero), TerminkatID = 1, Bemerkung = "Bemerkung", GlobalID = new Guid("4D67DD88-7DA6-40DE-8220-34E9EBD25DBA"), SerieGUID = new Guid("{1AF75B02-49E9-4EBA-A18A-8C58CF999AB0}") }, new List<TerminResourceDefBO>() { new TerminResourceDefBO() { TerminGUID = new Guid("4D67DD88-7DA6-40DE-8220-34E9EBD25DBA"), FachPersonID = 1, MitarbeiterID=null, RaumGeratID = null, CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true }, new TerminResourceDefBO() { TerminGUID = new Guid("4D67DD88-7DA6-40DE-8220-34E9EBD25DBA"), FachPersonID = null, MitarbeiterID=1, RaumGeratID = null, CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true },
                new TerminResourceDefBO() { TerminGUID = new Guid("4D67DD88-7DA6-40DE-8220-34E9EBD25DBA"), FachPersonID = null, MitarbeiterID = null, RaumGeratID = 1, CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true }
            }, new TerminSerieDefBO() { GlobalID = new Guid("{1AF75B02-49E9-4EBA-A18A-8C58CF999AB0}"), CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true });
            TerminList.Add(termin);

            // The second entry wraps the same BO instance, taken from the first adapter, and
            // passes null for resources and series, so both lists refer to one underlying
            // appointment object.
            MondayMDTerminList.Add(new TerminAdapter(termin.BO, null, null));

            // LastOrDefault picks the adapter added just above, and its Text is taken from the
            // remark field rather than being left as the adapter sets it.
            MondayMDTerminList.LastOrDefault().Text = termin.BO.Bemerkung;

        }

    }
}
