/*
 * Fills the inherited list with four sample seizure entries for design-time display, all linked to
 * one shared care report object. The design-mode flag is switched on before any entry is built,
 * and nothing here switches it back off.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Design-time data source for the list screen, holding sample seizure entries that share one
    /// care report.
    /// </summary>
    public class AnfallsLeidenDemoVL : AnfallsLeidenVL
    {
        /// <summary>
        /// All sample data is built in the constructor, so the list is already filled as soon as
        /// the object exists, with no load call needed.
        /// </summary>
        public AnfallsLeidenDemoVL()
        {
            // The first two entries share this duration. The third has no duration at all, so the
            // list shows both a filled and an empty value.
            int dauer = 10;
            // Turns on design mode globally so lookup lists return null instead of reaching
            // application caches.
            DORRIVIKApplicationSource.IsDesignMode = true;
            // Because every entry wraps this same object, a change to its remark through one entry
            // appears in all of them.
            PflegeberichtDefBO PBBO = null;
            // Holds the third entry so the same instance can be added twice further down.
            AnfallsLeidenBO tmp;
            // One care report instance is shared by all sample entries.
            PBBO = new PflegeberichtDefBO() {
                EreignisBemerkung = "AnfallsLeiden PB bemerkung",
            };
            // The first two entries have identical field values, but each is a separate object.
            AnfallsLeidenList.Add((new AnfallsLeidenBO(new AnfallsLeidenDefBO() {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                ModifiedBy= 1,
                ModifiedOn=new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                IsActive = true,
                AnfallsDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                Ort = "Anfallort",
                Vorboten = "Vorbotenwert",
                Ablauf = "Abluafwert",
                Dauer = dauer,
                Stadien = "Stadienwert",
                Verletzungen = "Verletzungenwert",
                Inkontinenz = true,
                BezugsPersonID = 1,
                BezugsPersonBemerkung = "Bezugspersonbemerkung",
                FachPersonID = 1,
                FachPersonBemerkung = "Fachpersonbemerkung",
                Sonstiges = "Sonsitgeswert",
            }, PBBO)));
            // Second entry, a separate object with the same values as the first.
            AnfallsLeidenList.Add((new AnfallsLeidenBO(new AnfallsLeidenDefBO() {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                IsActive = true,
                AnfallsDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                Ort = "Anfallort",
                Vorboten = "Vorbotenwert",
                Ablauf = "Abluafwert",
                Dauer = dauer,
                Stadien = "Stadienwert",
                Verletzungen = "Verletzungenwert",
                Inkontinenz = true,
                BezugsPersonID = 1,
                BezugsPersonBemerkung = "Bezugspersonbemerkung",
                FachPersonID = 1,
                FachPersonBemerkung = "Fachpersonbemerkung",
                Sonstiges = "Sonsitgeswert",
            }, PBBO)));
            // This entry differs from the first two in exactly two fields: Dauer is null and
            // Inkontinenz is false.
            tmp = new AnfallsLeidenBO(new AnfallsLeidenDefBO() {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                IsActive = true,
                AnfallsDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
                Ort = "Anfallort",
                Vorboten = "Vorbotenwert",
                Ablauf = "Abluafwert",
                Dauer = null,
                Stadien = "Stadienwert",
                Verletzungen = "Verletzungenwert",
                Inkontinenz = false,
                BezugsPersonID = 1,
                BezugsPersonBemerkung = "Bezugspersonbemerkung",
                FachPersonID = 1,
                FachPersonBemerkung = "Fachpersonbemerkung",
                Sonstiges = "Sonsitgeswert"
            }, PBBO);
            // After these adds, the four entries read Dauer 10, 10, null, null and Inkontinenz
            // true, true, false, false.
            AnfallsLeidenList.Add(tmp);
            // The same instance is added twice so the last two list items are identical; the
            // comment requires this pair to stay at the end.
            AnfallsLeidenList.Add(tmp); // stay at end of list!
        }
    }
}
