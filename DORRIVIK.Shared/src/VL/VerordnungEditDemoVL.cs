/*
 * Builds a fixed sample prescription so the edit view logic has data to show without a backend.
 * The constructor switches the application into design mode, fills arrays of time entries and
 * custom entries plus one definition object, and wraps them with a report object into a
 * VerordnungBO. That object is assigned to the inherited CurrentVERORD, so base-class code reads
 * it like real data.
 */
using System;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// Only the constructor is added here. All other behaviour, including how CurrentVERORD is
	/// consumed, comes from VerordnungEditVL.
	/// </summary>
	public class VerordnungEditDemoVL : VerordnungEditVL
	{
		/// <summary>
		/// Nothing is loaded from outside. Every value is either a literal or derived from the
		/// current clock.
		/// </summary>
		public VerordnungEditDemoVL()
		{
			// MengeTimes feeds both BedarfMenge and IntervallMenge, and MengeMaxTimes feeds
			// BedarfMaxMenge. Changing one variable therefore changes every field it is assigned
			// to.
			var MengeTimes = 1;
			var MengeMaxTimes = 2;

			// This is a static setting on EDKMApplicationSource and the constructor never resets
			// it. Once one demo instance is created, the flag stays true for all later code that
			// reads it.
			EDKMApplicationSource.IsDesignMode = true;

			// This report object is passed as the fourth argument to the VerordnungBO constructor.
			// Only its EreignisBemerkung is set.
			var pbo = new PflegeberichtDefBO { EreignisBemerkung = "Verordnung PB bemerkung" };
            VerordnungDefBO verDe;

            // There are three entries with SchichtID 1, 2 and 3 over consecutive time windows. The
            // middle one has Menge 0 and ZeitPunkt false, so the sample covers both flag values
            // and a zero amount.
            VerordnungTimeEntryDefBO[] VerordnungTimeEntryDefBObuffer = {
                new VerordnungTimeEntryDefBO {SchichtID = 1,Von = TimeSpan.Parse("8:00"),Bis = TimeSpan.Parse("10:00"),Menge = (decimal)1.5,ZeitPunkt = true},
                new VerordnungTimeEntryDefBO {SchichtID = 2, Von = TimeSpan.Parse("10:00"),Bis = TimeSpan.Parse("12:00"),Menge = (decimal)0.0    ,ZeitPunkt = false},
                new VerordnungTimeEntryDefBO {SchichtID = 3, Von = TimeSpan.Parse("12:00"),Bis = TimeSpan.Parse("16:00"),Menge = (decimal)2.3,ZeitPunkt = true}
            };

            // There are fifteen entries in five groups of three. Each group repeats SchichtID 1, 2
            // and 3 with its own day in Von. Several entries carry Menge 0, so zero amounts also
            // appear in this list.
            VerordnungCustomEntryDefBO[] VerordnungCustomEntryDefBObuffer = {
                new VerordnungCustomEntryDefBO {SchichtID = 1,Von = new DateTimeOffset(2016, 1, 9, 8, 0, 0, TimeSpan.Zero),Bis = new DateTimeOffset(2016, 1, 9, 10, 0, 0, TimeSpan.Zero),Menge = (decimal) 1.5},
                new VerordnungCustomEntryDefBO {SchichtID = 2,Von = new DateTimeOffset(2016, 1, 9, 12, 0, 0, TimeSpan.Zero),Bis = new DateTimeOffset(2016, 1, 9, 14, 0, 0, TimeSpan.Zero),Menge = (decimal) 2.0},
                new VerordnungCustomEntryDefBO {SchichtID = 3,Von = new DateTimeOffset(2016, 1, 9, 16, 0, 0, TimeSpan.Zero),Bis = new DateTimeOffset(2016, 1, 9, 18, 0, 0, TimeSpan.Zero),Menge = (decimal) 0.5},

                new VerordnungCustomEntryDefBO {SchichtID = 1,Von = new DateTimeOffset(2016, 1, 10, 8, 0, 0, TimeSpan.Zero),Bis = new DateTimeOffset(2016, 1, 10, 10, 0, 0, TimeSpan.Zero),Menge = (decimal) 1.5},
                new VerordnungCustomEntryDefBO {SchichtID = 2,Von = new DateTimeOffset(2016, 1, 10, 12, 0, 0, TimeSpan.Zero),Bis = new DateTimeOffset(2016, 1, 10, 14, 0, 0, TimeSpan.Zero),Menge = (decimal) 2.0},
                new VerordnungCustomEntryDefBO {SchichtID = 3,Von = new DateTimeOffset(2016, 1, 10, 16, 0, 0, TimeSpan.Zero),Bis = new DateTimeOffset(2016, 1, 10, 18, 0, 0, TimeSpan.Zero),Menge = (decimal) 0.5},

                new VerordnungCustomEntryDefBO {SchichtID = 1, Von = new DateTimeOffset(2016, 1, 11, 8, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 10, 10, 0, 0, TimeSpan.Zero), Menge = (decimal)1.5},
                new VerordnungCustomEntryDefBO {SchichtID = 2, Von = new DateTimeOffset(2016, 1, 11, 12, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 10, 14, 0, 0, TimeSpan.Zero), Menge = (decimal)0},
                new VerordnungCustomEntryDefBO {SchichtID = 3, Von = new DateTimeOffset(2016, 1, 11, 16, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 10, 18, 0, 0, TimeSpan.Zero), Menge = (decimal)0.5},

                new VerordnungCustomEntryDefBO {SchichtID = 1, Von = new DateTimeOffset(2016, 1, 12, 8, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 10, 10, 0, 0, TimeSpan.Zero), Menge = (decimal)1.5},
                new VerordnungCustomEntryDefBO {SchichtID = 2, Von = new DateTimeOffset(2016, 1, 12, 12, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 10, 14, 0, 0, TimeSpan.Zero), Menge = (decimal)2.0},
                new VerordnungCustomEntryDefBO {SchichtID = 3, Von = new DateTimeOffset(2016, 1, 12, 16, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 10, 18, 0, 0, TimeSpan.Zero), Menge = (decimal)1.0},

                new VerordnungCustomEntryDefBO {SchichtID = 1, Von = new DateTimeOffset(2016, 1, 13, 8, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 13, 10, 0, 0, TimeSpan.Zero), Menge = (decimal)1.5},
                new VerordnungCustomEntryDefBO {SchichtID = 2, Von = new DateTimeOffset(2016, 1, 13, 12, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 13, 14, 0, 0, TimeSpan.Zero), Menge = (decimal)2.0},
                new VerordnungCustomEntryDefBO {SchichtID = 3, Von = new DateTimeOffset(2016, 1, 13, 16, 0, 0, TimeSpan.Zero), Bis = new DateTimeOffset(2016, 1, 13, 18, 0, 0, TimeSpan.Zero), Menge = (decimal)0.0}
            };

            // Von and the audit timestamps come from separate DateTimeOffset.Now calls, so they
            // can differ by a few ticks and change on every run. Bis is Von's call plus ten days,
            // which matches Dauer = 10.
            verDe = new VerordnungDefBO
                {
                    CreatedBy = 1,
                    CreatedOn = DateTimeOffset.Now,
                    ModifiedBy = 1,
                    ModifiedOn = DateTimeOffset.Now,
                    VerordnungDatum = new DateTimeOffset(2015, 12, 31, 10, 40, 33, TimeSpan.Zero),
                    VerordnungID = 1,
                    VerordnungBemerkung = "Verordnungbemerkung",
                    FachPersonID = 1,
                    FachPersonBemerkung = "Fachpersonbemerkung",
                    Von = DateTimeOffset.Now,
                    Bis = DateTimeOffset.Now.AddDays(10),
                    AufDauer = true,
                    Dauer = 10,
                    DauerBemerkung = "Dauerbemerkung",
                    PlaningType = (int)PlaningTypeEnum.Tabelle,
                    BedarfMenge = MengeTimes,
                    BedarfMaxMenge = MengeMaxTimes,
                    BedarfBemerkung = "Bedarfbemerkung",
                    Intervall = 3,
                    IntervallEinheitID = 1,
                    IntervallSchichtID = 1,
                    IntervallVon = new TimeSpan(08, 00, 00),
                    IntervallBis = new TimeSpan(10, 00, 00),
                    IntervallMenge = MengeTimes,
                    IntervallZeitPunkt = true,
                    TabelleMo = true,
                    TabelleDi = false,
                    TabelleMi = true,
                    TabelleDo = false,
                    TabelleFr = true,
                    TabelleSa = false,
                    TabelleSo = true,
                    Rejected = true
                };
            // The arrays are copied into new lists so VerordnungBO receives list instances. Later
            // changes to a list do not touch the arrays.
            var list = new List<VerordnungTimeEntryDefBO>();
            list.AddRange(VerordnungTimeEntryDefBObuffer);

            var custList = new List<VerordnungCustomEntryDefBO>();
            custList.AddRange(VerordnungCustomEntryDefBObuffer);

            // The argument order is the definition, then time entries, then custom entries, then
            // the report. This assignment must come last, after every collection is filled.
            CurrentVERORD = new VerordnungBO(verDe, list, custList, pbo);
		}
	}
}
