/*
 * Fills the view logic with fixed sample material entries instead of loading them from the
 * backend. MatErfEditDemoVL sets CurrentME to one entry with an attached Pflegebericht.
 * MatErfDemoVL appends three entries to MatErfList, passing the same PflegeberichtDefBO instance
 * to each of them.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class MatErfEditDemoVL : MatErfEditVL
    {
        public MatErfEditDemoVL()
        {
            // The quantity of 10 becomes Menge of the single sample entry.
            int i = 10;
            var pb = new PflegeberichtDefBO { EreignisBemerkung = $"MatErf PB bemerkung" };
            // All audit timestamps and MatErfDatum share one fixed UTC instant, so the sample data
            // is the same on every run.
            var mb = new MatErfDefBO { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), IsActive = true, MatErfDatum = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), MaterialID = 2558, Menge = i, Bemerkung = "Bemerkung" };

            CurrentME = new MatErfBO(mb, pb);
        }
    }

    public class MatErfDemoVL : MatErfVL
    {
        public MatErfDemoVL()
        {
            // The quantities 10, 2 and 12 go to the first, second and third entry in that order.
            int i = 10;
            int j = 2;
            int o = 12;
            MatErfBO mb;
            var pb = new PflegeberichtDefBO { EreignisBemerkung = $"MatErf PB bemerkung" };

            mb = new MatErfBO(new MatErfDefBO { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), IsActive = true, MatErfDatum = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), MaterialID = 2558, Menge = i, Bemerkung = "Bemerkung" }, pb);
            MatErfList.Add(mb);

            mb = new MatErfBO(new MatErfDefBO { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), IsActive = true, MatErfDatum = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), MaterialID = 2563, Menge = j, Bemerkung = "Bemerkung 2" }, pb);
            MatErfList.Add(mb);

            // This third entry uses MaterialID 2558 again, so the list holds two entries for the
            // same material with different quantities.
            mb = new MatErfBO(new MatErfDefBO { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), IsActive = true, MatErfDatum = new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), MaterialID = 2558, Menge = o, Bemerkung = "Bemerkung 3" }, pb);
            MatErfList.Add(mb);
        }
    }
}
