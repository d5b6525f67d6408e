/*
 * Supplies a design-time instance of the edit page. It turns on design mode, which makes the
 * inherited EreignisList, ReiterTypList and SozBetreuList getters return null, then sets
 * CurrentSOZBETREU to one fixed sample entry with a sample report definition.
 */
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    public class SozBetreuEditDemoVL : SozBetreuEditVL
    {
        public SozBetreuEditDemoVL()
        {
            EDKMApplicationSource.IsDesignMode = true;
            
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

            // Assigning through the property raises the CurrentSOZBETREU change notification.
            CurrentSOZBETREU = new SozBetreuBO(bo, pb);
        }
    }
}
