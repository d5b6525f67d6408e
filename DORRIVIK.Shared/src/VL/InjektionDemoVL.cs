/*
 * Builds a design-time subclass of the injection view logic whose constructor fills InjektionList
 * with four hand-made InjAdapter items, one for each planning type (Bedarf, Intervall, Tabelle,
 * Custom), without any backend call. Each item is built the same way. An InjektionDefBO with
 * comment texts is wrapped in an InjektionBO with empty time and custom entry lists, and its
 * PlanDescriptor is then filled in place before the adapter is added. The static design-mode flag
 * is switched on first, so the base class caption getters and the combined Menge text return fixed
 * sample strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;

namespace DORRIVIK.Shared.VL
{
	public class InjektionDemoVL : InjektionVL
	{
		public InjektionDemoVL()
		{
			// The flag is static and is set before any adapter exists. While it is on,
			// MengeCaption, the Menge1Caption to Menge6Caption getters and InjAdapter.Menge return
			// fixed strings instead of reading EDKMApplicationSource.Application.SchichtCache.
			EDKMApplicationSource.IsDesignMode = true;

			// Rejected is set only on this first item. In OnEnableDisable that turns off Absetzen,
			// Visieren and Reiter for it, and OnDeleteCommand takes the confirm-and-remove branch
			// for it.
			var adDef = new InjektionDefBO() { InjektionDatum = DateTimeOffset.Now, MedikamentBemerkung = "Take the injektion before food.", FachPersonBemerkung = "Comment from doctor.", Rejected = true };
			// Both entry lists start empty. The plan is described only through PlanDescriptor,
			// which is changed in place on ad.Item after the adapter is built.
			var ad = new InjektionVL.InjAdapter(new InjektionBO(adDef, new List<InjektionTimeEntryDefBO>(), new List<InjektionCustomEntryDefBO>()));
			// On-demand plan with base quantity 1 and maximum 2, both decimal.
			ad.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
			ad.Item.PlanDescriptor.BedarfMenge = 1.0M;
			ad.Item.PlanDescriptor.BedarfMaxMenge = 2.0M;
			ad.Item.PlanDescriptor.BedarfBemerkung = "Bedarf Bemerkung...";

			this.InjektionList.Add(ad);

			adDef = new InjektionDefBO() { InjektionDatum = DateTimeOffset.Now, MedikamentBemerkung = "Take the injektion before food.", FachPersonBemerkung = "Comment from doctor." };
			ad = new InjektionVL.InjAdapter(new InjektionBO(adDef, new List<InjektionTimeEntryDefBO>(), new List<InjektionCustomEntryDefBO>()));
			// Interval plan with Intervall 2 inside the window 08:00 to 10:00, quantity 1, and
			// unit and shift IDs of 1.
			ad.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
			ad.Item.PlanDescriptor.Intervall = 2;
			ad.Item.PlanDescriptor.IntervallVon = new TimeSpan(8, 00, 00);
			ad.Item.PlanDescriptor.IntervallBis = new TimeSpan(10, 00, 00);
			ad.Item.PlanDescriptor.IntervallMenge = 1.0M;
			ad.Item.PlanDescriptor.IntervallEinheitID = 1;
			ad.Item.PlanDescriptor.IntervallSchichtID = 1;
			ad.Item.PlanDescriptor.IntervallZeitPunkt = true;
			ad.Item.PlanDescriptor.BedarfBemerkung = "Bedarf Bemerkung...";

			this.InjektionList.Add(ad);

			adDef = new InjektionDefBO() { InjektionDatum = DateTimeOffset.Now, MedikamentBemerkung = "Take the injektion before food.", FachPersonBemerkung = "Comment from doctor." };
			ad = new InjektionVL.InjAdapter(new InjektionBO(adDef, new List<InjektionTimeEntryDefBO>(), new List<InjektionCustomEntryDefBO>()));
			// Weekday table with Monday, Wednesday, Thursday, Saturday and Sunday on, and Tuesday
			// and Friday off.
			ad.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
			ad.Item.PlanDescriptor.TabelleMo = true;
			ad.Item.PlanDescriptor.TabelleDi = false;
			ad.Item.PlanDescriptor.TabelleMi = true;
			ad.Item.PlanDescriptor.TabelleDo = true;
			ad.Item.PlanDescriptor.TabelleFr = false; 
			ad.Item.PlanDescriptor.TabelleSa = true;
			ad.Item.PlanDescriptor.TabelleSo = true;
			// Three back-to-back two-hour rows from 08:00 to 14:00 with shift IDs 1, 2 and 3.
			// InjAdapter.GetZTMenge finds a row by SchichtID, so each shift ID appears only once.
			var item = new PlaningDescriptor.PlaningTimeTableItem();
			item.Von = new TimeSpan(8, 00, 00);
			item.Bis = new TimeSpan(10, 00, 00);
			item.Menge = 1.0M;
			item.SchichtID = 1;
			item.Zeitpunkt = true;
			ad.Item.PlanDescriptor.ZeitTabelle.Add(item);
			item = new PlaningDescriptor.PlaningTimeTableItem();
			item.Von = new TimeSpan(10, 00, 00);
			item.Bis = new TimeSpan(12, 00, 00);
			item.Menge = 2.0M;
			item.SchichtID = 2;
			item.Zeitpunkt = false;
			ad.Item.PlanDescriptor.ZeitTabelle.Add(item);
			item = new PlaningDescriptor.PlaningTimeTableItem();
			item.Von = new TimeSpan(12, 00, 00);
			item.Bis = new TimeSpan(14, 00, 00);
			item.Menge = 1.0M;
			item.SchichtID = 3;
			item.Zeitpunkt = true;
			ad.Item.PlanDescriptor.ZeitTabelle.Add(item);

			this.InjektionList.Add(ad);

			adDef = new InjektionDefBO() { InjektionDatum = DateTimeOffset.Now, MedikamentBemerkung = "Take the injektion before food.", FachPersonBemerkung = "Comment from doctor." };
			ad = new InjektionVL.InjAdapter(new InjektionBO(adDef, new List<InjektionTimeEntryDefBO>(), new List<InjektionCustomEntryDefBO>()));
			// Custom rows take year, month and day from the current local date, with fixed hours
			// and a UTC offset of zero.
			var ndate = DateTime.Now;
			ad.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Custom;
			var customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 8, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 10, 0, 0, new TimeSpan(0));
			customItem.Menge = 1.0M;
			customItem.SchichtID = 1;
			ad.Item.PlanDescriptor.CustomTabelle.Add(customItem);
			customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 10, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 12, 0, 0, new TimeSpan(0));
			customItem.Menge = 2.0M;
			customItem.SchichtID = 2;
			ad.Item.PlanDescriptor.CustomTabelle.Add(customItem);
			customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 12, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 14, 0, 0, new TimeSpan(0));
			customItem.Menge = 1.0M;
			customItem.SchichtID = 3;

			// ndate moves ahead by two days twice, so the rows added to CustomTabelle fall on
			// today, two days later and four days later.
			ndate = ndate.AddDays(2);

			customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 8, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 10, 0, 0, new TimeSpan(0));
			customItem.Menge = 1.0M;
			customItem.SchichtID = 1;
			ad.Item.PlanDescriptor.CustomTabelle.Add(customItem);
			customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 10, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 12, 0, 0, new TimeSpan(0));
			customItem.Menge = 2.0M;
			customItem.SchichtID = 2;
			ad.Item.PlanDescriptor.CustomTabelle.Add(customItem);
			customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(2015, 12, 22, 12, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(2015, 12, 22, 14, 0, 0, new TimeSpan(0));
			customItem.Menge = 1.0M;
			customItem.SchichtID = 3;

			ndate = ndate.AddDays(2);

			customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 8, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 10, 0, 0, new TimeSpan(0));
			customItem.Menge = 1.0M;
			customItem.SchichtID = 1;
			ad.Item.PlanDescriptor.CustomTabelle.Add(customItem);
			customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 10, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 12, 0, 0, new TimeSpan(0));
			customItem.Menge = 2.0M;
			customItem.SchichtID = 2;
			ad.Item.PlanDescriptor.CustomTabelle.Add(customItem);
			customItem = new PlaningDescriptor.PlaningCustomTableItem();
			customItem.Von = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 12, 0, 0, new TimeSpan(0));
			customItem.Bis = new DateTimeOffset(ndate.Year, ndate.Month, ndate.Day, 14, 0, 0, new TimeSpan(0));
			customItem.Menge = 1.0M;
			customItem.SchichtID = 3;
			ad.Item.PlanDescriptor.CustomTabelle.Add(customItem);

			// Fourth and last item. InjektionList now holds one adapter per planning type, in the
			// order Bedarf, Intervall, Tabelle, Custom.
			this.InjektionList.Add(ad);
		}
	}
}
