/*
 * Fills the inherited FreiheitMassnahmeList with two fixed sample records, numbered 1 and 2, so
 * the view has data while the design-mode flag is on. The constructor first sets the flag. For
 * each record it then builds a definition BO and two detail BOs. It combines them with one shared
 * PflegeberichtDefBO into a FreiheitMassnahmeBO and appends that record wrapped in an FMAdapter.
 * Nothing is read from a backend, and every value is hard-coded.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;
using Newtonsoft.Json;
using System;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Only the constructor is added here; everything else, including the list it fills, comes from
    /// FreiheitMassnahmeVL.
    /// </summary>
    public class FreiheitMassnahmeDemoVL:FreiheitMassnahmeVL
    {
        public FreiheitMassnahmeDemoVL()
        {
            // This is set before any BO is built, and it goes through DORRIVIKApplicationSource
            // rather than this instance. Nothing here turns it back off once the demo object
            // exists.
            DORRIVIKApplicationSource.IsDesignMode = true;

            // The variable is reused for both records. Reassigning it later does not change the
            // object already handed to the first FMAdapter.
            FreiheitMassnahmeBO po;

            // A single instance is passed to both FreiheitMassnahmeBO constructors, so both sample
            // records start from the same Pflegebericht definition object.
            PflegeberichtDefBO pb = new PflegeberichtDefBO() { EreignisBemerkung = "FM PB bemerkung" };

            // For record 1, Von to Bis spans 12 seconds, from 12:00:03 to 12:00:15 UTC, and
            // UberprufungDatum equals Bis. The multi-select fields hold comma-separated ID strings
            // such as "1,2".
            FreiheitMassnahmeDefBO pdef = new FreiheitMassnahmeDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(new DateTime(2016, 1, 20, 12, 0, 3, DateTimeKind.Utc)),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(new DateTime(2016, 1, 20, 12, 0, 3, DateTimeKind.Utc)),
                IsActive = true,
                Nr = 1,
                Von = new DateTimeOffset(new DateTime(2016, 1, 20, 12, 0, 3, DateTimeKind.Utc)),
                Bis = new DateTimeOffset(new DateTime(2016, 1, 20, 12, 0, 15, DateTimeKind.Utc)),
                UberprufungDatum = new DateTimeOffset(new DateTime(2016, 1, 20, 12, 0, 15, DateTimeKind.Utc)),
                EinschrGrundID = 1,
                EinschrGrundBemerkung = "GB",
                EinschrArtID = 1,
                EinschrArtBemerkung = "AB",
                EinschrEinwillID = 1,
                EinschrEinwillBemerkung = "EB",
                EinschrEinwillOrtID = 1,
                EinschrEinwillOrtBemerkung = "EOB",
                VerhaltenIDs = "1,2",
                VerhaltenBemerkung = "VB",
                UrsacheIDs = "1,2",
                UrsacheBemerkung = "UB",
                AlternativeIDs = "1,2",
                AlternativeBemerkung = "AB",
                BeglMassnahmeIDs = "1,2",
                BeglMassnahmeBemerkung = "BMM",
                EinschrUnterschrift1ID = 1,
                EinschrUnterschrift1Name = "U1",
                EinschrUnterschrift2ID = 2,
                EinschrUnterschrift2Name = "U2",
                EinschrUnterschrift3ID = 3,
                EinschrUnterschrift3Name = "U3",
                EinschrUnterschrift4ID = 4,
                EinschrUnterschrift4Name = "U4",
                EinschrUnterschrift5ID = 5,
                EinschrUnterschrift5Name = "U5",
                EinschrUnterschrift6ID = 6,
                EinschrUnterschrift6Name = "U6"
            };

            // The array is sized to exactly two entries, and both slots are filled before it is
            // passed on.
            FreiheitMassnahmeDetailDefBO[] details = new FreiheitMassnahmeDetailDefBO[2];
            // For the first review, UberprufungDatum and NachsteUberprufungDatum are both the same
            // instant, 20 Jan 12:00:03 UTC.
            details[0] = new FreiheitMassnahmeDetailDefBO()
            {

                UberprufungDatum = new DateTimeOffset(new DateTime(2016, 1, 20, 12, 0, 3, DateTimeKind.Utc)),
                NachsteUberprufungDatum = new DateTimeOffset(new DateTime(2016, 1, 20, 12, 0, 3, DateTimeKind.Utc)),
                BeteiligtePersonen = "P1, P2",
                WasGepruft = "Etwas important",
                Entscheidung = "DO IT"
            };

            // The second review is exactly one day after the first and lists one more person.
            details[1] = new FreiheitMassnahmeDetailDefBO()
            {

                UberprufungDatum = new DateTimeOffset(new DateTime(2016, 1, 21, 12, 0, 3, DateTimeKind.Utc)),
                NachsteUberprufungDatum = new DateTimeOffset(new DateTime(2016, 1, 21, 12, 0, 3, DateTimeKind.Utc)),
                BeteiligtePersonen = "P1, P2, P3",
                WasGepruft = "Etwas even more important",
                Entscheidung = "DO IT"
            };

            // The definition, its review details and the care-report definition are combined into
            // one business object.
            po = new FreiheitMassnahmeBO(pdef, details, pb);



            // Records are appended in construction order, so Nr 1 comes before Nr 2 in the list.
            FreiheitMassnahmeList.Add(new FMAdapter(po));

            // Record 2 repeats record 1 field for field, except that Nr is 2 and every date is one
            // month later.
            FreiheitMassnahmeDefBO pdef1 = new FreiheitMassnahmeDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(new DateTime(2016, 2, 20, 12, 0, 3, DateTimeKind.Utc)),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(new DateTime(2016, 2, 20, 12, 0, 3, DateTimeKind.Utc)),
                IsActive = true,
                Nr = 2,
                Von = new DateTimeOffset(new DateTime(2016, 2, 20, 12, 0, 3, DateTimeKind.Utc)),
                Bis = new DateTimeOffset(new DateTime(2016, 2, 20, 12, 0, 15, DateTimeKind.Utc)),
                UberprufungDatum = new DateTimeOffset(new DateTime(2016, 2, 20, 12, 0, 15, DateTimeKind.Utc)),
                EinschrGrundID = 1,
                EinschrGrundBemerkung = "GB",
                EinschrArtID = 1,
                EinschrArtBemerkung = "AB",
                EinschrEinwillID = 1,
                EinschrEinwillBemerkung = "EB",
                EinschrEinwillOrtID = 1,
                EinschrEinwillOrtBemerkung = "EOB",
                VerhaltenIDs = "1,2",
                VerhaltenBemerkung = "VB",
                UrsacheIDs = "1,2",
                UrsacheBemerkung = "UB",
                AlternativeIDs = "1,2",
                AlternativeBemerkung = "AB",
                BeglMassnahmeIDs = "1,2",
                BeglMassnahmeBemerkung = "BMM",
                EinschrUnterschrift1ID = 1,
                EinschrUnterschrift1Name = "U1",
                EinschrUnterschrift2ID = 2,
                EinschrUnterschrift2Name = "U2",
                EinschrUnterschrift3ID = 3,
                EinschrUnterschrift3Name = "U3",
                EinschrUnterschrift4ID = 4,
                EinschrUnterschrift4Name = "U4",
                EinschrUnterschrift5ID = 5,
                EinschrUnterschrift5Name = "U5",
                EinschrUnterschrift6ID = 6,
                EinschrUnterschrift6Name = "U6"
            };

            // This is a separate array, so the two records do not share detail objects; only pb is
            // shared.
            FreiheitMassnahmeDetailDefBO[] details1 = new FreiheitMassnahmeDetailDefBO[2];
            details1[0] = new FreiheitMassnahmeDetailDefBO()
            {

                UberprufungDatum = new DateTimeOffset(new DateTime(2016, 2, 20, 12, 0, 3, DateTimeKind.Utc)),
                NachsteUberprufungDatum = new DateTimeOffset(new DateTime(2016, 2, 20, 12, 0, 3, DateTimeKind.Utc)),
                BeteiligtePersonen = "P1, P2",
                WasGepruft = "Etwas important",
                Entscheidung = "DO IT"
            };

            // This entry follows the same one-day offset as details[1], now in February.
            details1[1] = new FreiheitMassnahmeDetailDefBO()
            {

                UberprufungDatum = new DateTimeOffset(new DateTime(2016, 2, 21, 12, 0, 3, DateTimeKind.Utc)),
                NachsteUberprufungDatum = new DateTimeOffset(new DateTime(2016, 2, 21, 12, 0, 3, DateTimeKind.Utc)),
                BeteiligtePersonen = "P1, P2, P3",
                WasGepruft = "Etwas even more important",
                Entscheidung = "DO IT"
            };

            // It is built from pdef1 and details1 but still reuses the same pb instance as record
            // 1.
            po = new FreiheitMassnahmeBO(pdef1, details1, pb);


            // This is the second and final entry, so the demo list holds exactly two items.
            FreiheitMassnahmeList.Add(new FMAdapter(po));
        }
    }
}
