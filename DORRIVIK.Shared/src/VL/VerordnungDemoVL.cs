/*
 * Fills the inherited VerordnungList with four sample Verordnungen, one for each planning type:
 * Bedarf, Intervall, Tabelle and Custom. The constructor first switches EDKMApplicationSource into
 * design mode. For each sample it then wraps a new VerordnungBO in a VerordAdapter, configures the
 * plan through va.Item.PlanDescriptor and appends the adapter. The first sample is marked Rejected
 * and gets a null PflegeberichtDefBO, while the other three are given the same def object.
 */
using System;
using System.Collections.Generic;

namespace DORRIVIK.Shared.VL
{
	public class VerordnungDemoVL : VerordnungVL
	{
		public VerordnungDemoVL ()
		{
			// The flag is set before any BO is built, so every object below is created while
			// design mode is on.
			EDKMApplicationSource.IsDesignMode = true;

			VerordnungVL.VerordAdapter va;
			// Created once and passed to the second, third and fourth VerordnungBO, so all three
			// receive the same instance.
			PflegeberichtDefBO def = new PflegeberichtDefBO ();
			def.EreignisBemerkung = "Verordnung PB bemerkung";

			// Rejected sample with empty time and custom entry lists and no report definition; its
			// plan is Bedarf with BedarfMenge 1.0 and BedarfMaxMenge 2.0.
			va = new VerordnungVL.VerordAdapter(new VerordnungBO (new VerordnungDefBO () { VerordnungDatum = DateTimeOffset.Now, VerordnungBemerkung = "Measure weight properly.", FachPersonBemerkung = "Comment from doctor.", Rejected=true }, new List<VerordnungTimeEntryDefBO> (), new List<VerordnungCustomEntryDefBO> (), null));
			va.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
			va.Item.PlanDescriptor.BedarfMenge = 1.0m;
			va.Item.PlanDescriptor.BedarfMaxMenge = 2.0m;
			va.Item.PlanDescriptor.BedarfBemerkung = "Bedarf Bemerkung...";
			VerordnungList.Add (va);

			va = new VerordnungVL.VerordAdapter(new VerordnungBO (new VerordnungDefBO () { VerordnungDatum = DateTimeOffset.Now, VerordnungBemerkung = "Measure weight properly.", FachPersonBemerkung = "Comment from doctor." }, new List<VerordnungTimeEntryDefBO> (), new List<VerordnungCustomEntryDefBO> (), def));
			// Intervall plan with Intervall 2 inside the window 08:00 to 10:00, IntervallMenge
			// 1.0, unit and shift IDs 1, and IntervallZeitPunkt set.
			va.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
			va.Item.PlanDescriptor.Intervall = 2;
			va.Item.PlanDescriptor.IntervallVon = new TimeSpan(8, 0, 0);
			va.Item.PlanDescriptor.IntervallBis = new TimeSpan(10, 0, 0);
			va.Item.PlanDescriptor.IntervallMenge = 1.0m;
			va.Item.PlanDescriptor.IntervallEinheitID = 1;
			va.Item.PlanDescriptor.IntervallSchichtID = 1;
			va.Item.PlanDescriptor.IntervallZeitPunkt = true;
			VerordnungList.Add (va);

			va = new VerordnungVL.VerordAdapter(new VerordnungBO (new VerordnungDefBO () { VerordnungDatum = DateTimeOffset.Now, VerordnungBemerkung = "Measure weight properly.", FachPersonBemerkung = "Comment from doctor." }, new List<VerordnungTimeEntryDefBO> (), new List<VerordnungCustomEntryDefBO> (), def));
			// Weekday flags turn on Mo, Mi, Do, Sa and So and leave Di and Fr off.
			va.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
			va.Item.PlanDescriptor.TabelleMo = true;
			va.Item.PlanDescriptor.TabelleDi = false;
			va.Item.PlanDescriptor.TabelleMi = true;
			va.Item.PlanDescriptor.TabelleDo = true;
			va.Item.PlanDescriptor.TabelleFr = false;
			va.Item.PlanDescriptor.TabelleSa = true;
			va.Item.PlanDescriptor.TabelleSo = true;
			// Three consecutive two-hour slots follow: 08–10, 10–12 and 12–14. Their shift IDs are
			// 1 to 3, quantities 1.0, 2.0 and 1.0, and Zeitpunkt true, false and true. The item
			// variable is reused, so each slot needs a fresh instance before its fields are set;
			// otherwise ZeitTabelle would hold the same object three times.
			PlaningDescriptor.PlaningTimeTableItem item = new PlaningDescriptor.PlaningTimeTableItem ();
			item.Von = new TimeSpan (8, 0, 0);
			item.Bis = new TimeSpan (10, 0, 0);
			item.Menge = 1.0m;
			item.SchichtID = 1;
			item.Zeitpunkt = true;
			va.Item.PlanDescriptor.ZeitTabelle.Add (item);
			item = new PlaningDescriptor.PlaningTimeTableItem ();
			item.Von = new TimeSpan (10, 0, 0);
			item.Bis = new TimeSpan (12, 0, 0);
			item.Menge = 2.0m;
			item.SchichtID = 2;
			item.Zeitpunkt = false;
			va.Item.PlanDescriptor.ZeitTabelle.Add (item);
			item = new PlaningDescriptor.PlaningTimeTableItem ();
			item.Von = new TimeSpan (12, 0, 0);
			item.Bis = new TimeSpan (14, 0, 0);
			item.Menge = 1.0m;
			item.SchichtID = 3;
			item.Zeitpunkt = true;
			va.Item.PlanDescriptor.ZeitTabelle.Add (item);
			VerordnungList.Add (va);

			va = new VerordnungVL.VerordAdapter(new VerordnungBO (new VerordnungDefBO () { VerordnungDatum = DateTimeOffset.Now, VerordnungBemerkung = "Measure weight properly.", FachPersonBemerkung = "Comment from doctor."}, new List<VerordnungTimeEntryDefBO> (), new List<VerordnungCustomEntryDefBO> (), def));
			// Custom entries are absolute DateTimeOffsets built from the local calendar date of
			// now with a zero offset. So 08:00 here means 08:00 at UTC+0 on today's local date.
			DateTime now = System.DateTime.Now;
			va.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Custom;
			PlaningDescriptor.PlaningCustomTableItem item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset (now.Year, now.Month, now.Day, 8, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 1.0m;
			item2.SchichtID = 1;
			va.Item.PlanDescriptor.CustomTabelle.Add (item2);
			item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 2.0m;
			item2.SchichtID = 2;
			va.Item.PlanDescriptor.CustomTabelle.Add (item2);
			item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 14, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 1.0m;
			item2.SchichtID = 3;
			// now moves forward two days here and again further down, so the entries built from it
			// fall on today+2 and then today+4.
			now = now.AddDays (2d);
			item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 8, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 1.0m;
			item2.SchichtID = 1;
			va.Item.PlanDescriptor.CustomTabelle.Add (item2);
			item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 2.0m;
			item2.SchichtID = 2;
			va.Item.PlanDescriptor.CustomTabelle.Add (item2);
			item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset(2015, 12, 22, 12, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(2015, 12, 22, 14, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 1.0m;
			item2.SchichtID = 3;
			now = now.AddDays (2d);
			item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 8, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 1.0m;
			item2.SchichtID = 1;
			va.Item.PlanDescriptor.CustomTabelle.Add (item2);
			item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 2.0m;
			item2.SchichtID = 2;
			va.Item.PlanDescriptor.CustomTabelle.Add (item2);
			item2 = new PlaningDescriptor.PlaningCustomTableItem ();
			item2.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0,0,0));
			item2.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 14, 0, 0, new TimeSpan(0,0,0));
			item2.Menge = 1.0m;
			item2.SchichtID = 3;
			va.Item.PlanDescriptor.CustomTabelle.Add (item2);
			// The Custom sample ends with seven entries in CustomTabelle: two today (08–10,
			// 10–12), two on today+2 (08–10, 10–12) and three on today+4 (08–10, 10–12, 12–14).
			VerordnungList.Add (va);
		}
	}
}
