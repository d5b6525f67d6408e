/*
 * Fills the inherited CurrentFRG with one fixed sample question and answer, built from constant
 * values.
 */
using System;

namespace DORRIVIK.Shared.VL
{
    public class FragenEditDemoVL : FragenEditVL
    {
        public FragenEditDemoVL() : base()
        {
            var pb = new PflegeberichtDefBO() { EreignisBemerkung = "Fragen PB bemerkung" };
            // Audit fields take the current time; the three event dates are fixed with a zero UTC
            // offset.
            var fr = new FragenDefBO()
            {
                CreatedBy = 1,
                CreatedOn = DateTimeOffset.Now,
                ModifiedBy = 1,
                ModifiedOn = DateTimeOffset.Now,
                KontaktDatum = new DateTimeOffset(2015, 12, 31, 20, 0, 0, new TimeSpan(0, 0, 0)),
                FragenDatum = new DateTimeOffset(2015, 12, 31, 20, 0, 0, new TimeSpan(0, 0, 0)),
                Fragen = "How many planets does have solar system?",
                Antwort = "The Solar system consists of 9 planets.",
                ErledigtDatum = new DateTimeOffset(2015, 12, 31, 20, 0, 0, new TimeSpan(0, 0, 0)),
                ErledigtMitarbeiterID = 1
            };
            // Set after base() runs, so it replaces any CurrentFRG set there.
            this.CurrentFRG = new FragenBO(fr, pb);
        }
    }
}
