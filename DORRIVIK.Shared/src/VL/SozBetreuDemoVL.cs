/*
 * Fills SozBetreuList with fixed sample entries for design-time display. It turns on
 * EDKMApplicationSource design mode and builds three SozBetreuDefBO records with identical values
 * (SozBetreuID 1, Dauer 10, one timestamp for every date field). Each record is wrapped in a
 * SozBetreuBO together with one shared PflegeberichtDefBO before it is added to SozBetreuList.
 */
using System;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class SozBetreuDemoVL : SozBetreuVL
    {
        public SozBetreuDemoVL()
        {
            EDKMApplicationSource.IsDesignMode = true;

            // One report definition is passed to all three SozBetreuBO constructors below.
            var pb = new PflegeberichtDefBO() { EreignisBemerkung = "SozBetreu PB bemerkung" };

            var bo = new SozBetreuDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,

                SozBetreuDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                SozBetreuID = 1,
                SozBetreuBemerkung = "SozBetreu Bemerkung",
                Dauer = 10,
            };
            var SOZBETREU1 = new SozBetreuBO(bo, pb);
            SozBetreuList.Add(SOZBETREU1);

            // bo2 and bo3 repeat bo's values field for field, including SozBetreuID 1, so the
            // three list entries are distinguishable only by object identity.
            var bo2 = new SozBetreuDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,

                SozBetreuDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                SozBetreuID = 1,
                SozBetreuBemerkung = "SozBetreu Bemerkung",
                Dauer = 10,
            };
            var SOZBETREU2 = new SozBetreuBO(bo2, pb);
            SozBetreuList.Add(SOZBETREU2);

            var bo3 = new SozBetreuDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,

                SozBetreuDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                SozBetreuID = 1,
                SozBetreuBemerkung = "SozBetreu Bemerkung",
                Dauer = 10,
            };
            var SOZBETREU3 = new SozBetreuBO(bo3, pb);
            SozBetreuList.Add(SOZBETREU3);
        }
    }
}
