/*
 * Supplies a fixed sample record for design-time display of the edit view. After the base
 * constructor runs, it sets the design-mode flag and builds a record with an attached
 * Pflegebericht, marked both Rejected and VerlaufError.
 */
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    public class PflegenachweisEditDemoVL : PflegenachweisEditVL
    {
        public PflegenachweisEditDemoVL()
            : base()
        {
            DORRIVIKApplicationSource.IsDesignMode = true;

            var pb = new PflegeberichtDefBO() { EreignisBemerkung = "Pflegenachweis PB bemerkung" };
            // ZeitVon and ZeitBis share one timestamp, which the From/To check accepts.
            var bo = new PflegenachweisDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero),
                IsActive = true,
                ZeitVon = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero),
                ZeitBis = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero),
                Rejected = true,
                VerlaufError = true
            };

            CurrentPN = new PflegenachweisBO(bo, pb);
        }
    }
}
