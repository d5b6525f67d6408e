/*
 * Fills the inherited BwFachpersonList with three fixed entries in the constructor, so the list
 * view logic has rows without calling the backend. The list already exists when the constructor
 * body runs, because the base class creates it in a field initializer. If the inherited
 * OnLoadDataAsync runs later, it clears these rows and refills the list from the backend.
 */
using System;


namespace DORRIVIK.Shared.VL
{
    public class BwFachpersonDemoVL : BwFachpersonVL
    {
        public BwFachpersonDemoVL()
            : base()
        {
            // All three definitions carry the same values, and their timestamps are fixed and in
            // UTC (TimeSpan.Zero), so every entry looks the same wherever it runs.
            var dummy1 = new BwFachpersonDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,
                BewohnerID = 1,
                FachPersonID = 1,
                FachpBezugID = 1,
                InfoSterbenTag = true,
                InfoSterbenNacht = true,
                InfoVerschlechtTag = true,
                InfoVerschlechtNacht = true,
                Bemerkung = "Bemerkung"
            };

            // The definition object is wrapped in a BwFachpersonBO, the type the list holds.
            var dw1 = new BwFachpersonBO(dummy1);
            BwFachpersonList.Add(dw1);

            var dummy2 = new BwFachpersonDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,
                BewohnerID = 1,
                FachPersonID = 1,
                FachpBezugID = 1,
                InfoSterbenTag = true,
                InfoSterbenNacht = true,
                InfoVerschlechtTag = true,
                InfoVerschlechtNacht = true,
                Bemerkung = "Bemerkung"
            };

            var dw2 = new BwFachpersonBO(dummy2);
            BwFachpersonList.Add(dw2);

            // Third copy with identical values; its CreatedOn equals the others, so the base
            // comparer would rank all three as ties.
            var dummy3 = new BwFachpersonDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,
                BewohnerID = 1,
                FachPersonID = 1,
                FachpBezugID = 1,
                InfoSterbenTag = true,
                InfoSterbenNacht = true,
                InfoVerschlechtTag = true,
                InfoVerschlechtNacht = true,
                Bemerkung = "Bemerkung"
            };

            var dw3 = new BwFachpersonBO(dummy3);
            BwFachpersonList.Add(dw3);
        }
    }
}
