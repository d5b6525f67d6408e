/*
 * Supplies sample data for the Gesprache editing view at design time. The constructor switches the
 * application into design mode and assigns CurrentGESP a fixed, active record with ThemaID 1,
 * Dauer 10 and placeholder texts, paired with a PflegeberichtDefBO that carries only a note, so
 * the view shows content without any load.
 */
using System;
using Zendanix.Belmerel;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    public class GespracheEditDemoVL : GespracheEditVL
    {
        public GespracheEditDemoVL()
        {
            DORRIVIKApplicationSource.IsDesignMode = true;

            PflegeberichtDefBO pflegeberichtDefBO = new PflegeberichtDefBO()
            {
                EreignisBemerkung = "Gesprache PB bemerkung"
            };

            // Goes through the inherited CurrentGESP setter, so a property change notification is
            // raised for the sample record.
            this.CurrentGESP = new GespracheBO(
                new GespracheDefBO
                {
                    CreatedBy = 1,
                    CreatedOn = DateTimeOffset.Now,
                    ModifiedBy = 1,
                    ModifiedOn = DateTimeOffset.Now,
                    IsActive = true,
                    GespracheDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 0, TimeSpan.Zero),
                    ThemaID = 1,
                    ThemaBemerkung = "Thema Bemerkung",
                    Teilnehmende = "X, Y, Z",
                    Ist = "Ist",
                    Soll = "Soll",
                    Prozedere = "Prozedere",
                    Dauer = 10
                }, pflegeberichtDefBO);
        }
    }
}
