/*
 * Builds a fixed sample medication for the edit view, with no backend call. The constructor turns
 * on design mode, then builds four parts: a medication definition, three per-shift time entries,
 * fifteen dated custom entries and a care-report entry. It then hands them together to the
 * MedikationBO constructor and sets the result as CurrentMED. All other behaviour comes from
 * MedikationEditVL.
 */
using System;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using Power = System.Math;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Design-time edit view with a fixed sample medication, so the screen can be shown without a
    /// backend.
    /// </summary>
    public class MedikationEditDemoVL : MedikationEditVL
    {
        /// <summary>
        /// C# runs the MedikationEditVL constructor before this body. So the base constructor still
        /// sees IsDesignMode as it was before. Anything it assigns to CurrentMED is replaced at the
        /// end of this body.
        /// </summary>
        public MedikationEditDemoVL()
        {
            // dose1 feeds BedarfMenge and IntervallMenge, and dose2 feeds BedarfMaxMenge. The
            // sample maximum (2) stays above the base need quantity (1) only while dose2 is larger
            // than dose1.
            const int dose1=  1;
            const int dose2 = 2;

            // This sets a static flag, so design mode stays on for the whole application once this
            // constructor runs.
            DORRIVIKApplicationSource.IsDesignMode = true;


            // Sample care-report entry passed with the medication to MedikationBO.
            var spb = new PflegeberichtDefBO()
            {
                EreignisBemerkung = "Medikation PB bemerkung",

            };

            // Sample definition: both Von/Bis and a duration of 10 days are filled, planning type
            // 4, dose quantities from dose1 and dose2, and alternate weekdays starting Monday.
            var DesignBO = new MedikationDefBO()
            {
                CreatedBy = 1,
                CreatedOn = DateTimeOffset.Now,
                ModifiedBy = 1,
                ModifiedOn = DateTimeOffset.Now ,

                MedikationDatum = new DateTimeOffset(2015,12,31,10,40,33, new TimeSpan(0)),
                MedikamentID = 1,
                MedikamentBemerkung = "Medikamentbemerkung",
                FachPersonID = 1,
                FachPersonBemerkung = "Fachpersonbemerkung",
                Von = DateTimeOffset.Now,
                Bis = DateTimeOffset.Now.AddDays(10),
                AufDauer = true,
                Dauer = 10,
                DauerBemerkung = "Dauerbemerkung",
                ApplikationID = 1,
                RichtInfoID = 1,
                MedikationArtID = 1,

                PlaningType = (int)PlaningTypeEnum.Custom,
                BedarfMenge = dose1,
                BedarfMaxMenge = dose2,
                BedarfBemerkung = "Bedarfbemerkung",

                Intervall = 3,
                IntervallEinheitID = 1,
                IntervallSchichtID = 1,
                IntervallVon = new TimeSpan(8, 00, 00),
                IntervallBis = new TimeSpan(10, 00, 00),

                IntervallMenge = dose1,
                IntervallZeitPunkt = true,

                TabelleMo =  true,
                TabelleDi = false,
                TabelleMi = true,
                TabelleDo = false,
                TabelleFr = true,
                TabelleSa = false,
                TabelleSo = true,

                Rejected = true,




            };

            // One entry per shift: a 0 quantity entry sits between two non-zero ones, so screens
            // show a slot with no dose.
            var TimeBOs = new List<MedikationTimeEntryDefBO>()
            {
                new MedikationTimeEntryDefBO()
                {
                    // The three windows run 8:00–10:00, 10:00–12:00 and 12:00–16:00, touching at
                    // their ends with no gap. The first window equals IntervallVon and
                    // IntervallBis of the definition. ZeitPunkt is false only on the 0m entry.
                    SchichtID = 1,
                    Von = new TimeSpan(8, 00, 00),
                    Bis = new TimeSpan(10, 00, 00),
                    Menge = 1.5m,
                    ZeitPunkt = true,
                },
                new MedikationTimeEntryDefBO()
                {
                    SchichtID = 2,
                    Von = new TimeSpan(10, 00, 00),
                    Bis = new TimeSpan(12, 00, 00),
                    Menge = 0m,
                    ZeitPunkt = false,
                },
                new MedikationTimeEntryDefBO()
                {
                    SchichtID = 3,
                    Von = new TimeSpan(12, 00, 00),
                    Bis = new TimeSpan(16, 00, 00),
                    Menge = 2.3m,
                    ZeitPunkt = true,
                },

            };
            // Declared but never used below.
            var newDate = DateTimeOffset.Now;

            // Custom entries with three shifts per day, from Jan 9 to Jan 13; on the 11th and 12th
            // Bis stays on the 10th, so Bis is earlier than Von.
            var CustomBOs = new List<MedikationCustomEntryDefBO>()
            {
                new MedikationCustomEntryDefBO()
                {
                    // Every day repeats the windows 8–10, 12–14 and 16–18 for shifts 1 to 3, all
                    // with a zero UTC offset. Zero quantities appear on Jan 11 shift 2 and Jan 13
                    // shift 3. Jan 12 shift 3 uses the integer literal 1 where the others use
                    // decimal literals.
                    SchichtID = 1,
                    Von = new DateTimeOffset(2016, 01, 09, 08, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 09, 10, 00, 00, new TimeSpan(0)),
                    Menge = 1.5m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 2,
                    Von = new DateTimeOffset(2016, 01, 09, 12, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 09, 14, 00, 00, new TimeSpan(0)),
                    Menge = 2.0m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 3,
                    Von = new DateTimeOffset(2016, 01, 09, 16, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 09, 18, 00, 00, new TimeSpan(0)),
                    Menge = 0.5m,
                },
                new MedikationCustomEntryDefBO()
                {
                    SchichtID = 1,
                    Von = new DateTimeOffset(2016, 01, 10, 08, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 10, 00, 00, new TimeSpan(0)),
                    Menge = 1.5m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 2,
                    Von = new DateTimeOffset(2016, 01, 10, 12, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 14, 00, 00, new TimeSpan(0)),
                    Menge = 2.0m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 3,
                    Von = new DateTimeOffset(2016, 01, 10, 16, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 18, 00, 00, new TimeSpan(0)),
                    Menge = 0.5m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 1,
                    Von = new DateTimeOffset(2016 ,01, 11, 08, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 10, 00, 00, new TimeSpan(0)),
                    Menge = 1.5m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 2,
                    Von = new DateTimeOffset(2016, 01, 11, 12, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 14, 00, 00, new TimeSpan(0)),
                    Menge = 0m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 3,
                    Von = new DateTimeOffset(2016, 01, 11, 16, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 18, 00, 00, new TimeSpan(0)),
                    Menge = 0.5m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 1,
                    Von = new DateTimeOffset(2016, 01, 12, 08, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 10, 00, 00, new TimeSpan(0)),
                    Menge = 1.5m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 2,
                    Von = new DateTimeOffset(2016, 01, 12, 12, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 14, 00, 00, new TimeSpan(0)),
                    Menge = 2.0m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 3,
                    Von = new DateTimeOffset(2016, 01, 12, 16, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 10, 18, 00, 00, new TimeSpan(0)),
                    Menge = 1,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 1,
                    Von = new DateTimeOffset(2016 ,01, 13, 08, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 13, 10, 00, 00, new TimeSpan(0)),
                    Menge = 1.5m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 2,
                    Von = new DateTimeOffset(2016, 01, 13, 12, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 13, 14, 00, 00, new TimeSpan(0)),
                    Menge = 2.0m,
                },
                 new MedikationCustomEntryDefBO()
                {
                    SchichtID = 3,
                    Von = new DateTimeOffset(2016, 01, 13, 16, 00, 00, new TimeSpan(0)),
                    Bis = new DateTimeOffset(2016, 01, 13, 18, 00, 00, new TimeSpan(0)),
                    Menge = 0m,
                },
            };

            // Replaces CurrentMED with the sample built from the definition, time entries, custom
            // entries and care report.
            CurrentMED = new MedikationBO(DesignBO, TimeBOs, CustomBOs, spb);
        }
    }
}
