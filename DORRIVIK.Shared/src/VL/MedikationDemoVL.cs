/*
 * Fills the medication list view with fixed sample entries for a design-time preview. The
 * constructor first switches design mode on. It then builds four MedAdapter entries, one for each
 * plan type: on-demand, interval, weekly time table and custom dated table. Each entry's
 * PlanDescriptor is configured before the entry is appended to MedikationList. The table entries
 * carry per-shift items keyed by SchichtID 1 to 3, and the Menge columns of the base adapter look
 * these up through the shift cache. Finally the first entry is selected and every plan-type
 * section is switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Overrides nothing, so all behavior comes from MedikationVL and only the constructor adds to
    /// it.
    /// </summary>
    public class MedikationDemoVL : MedikationVL
    {
        /// <summary>
        /// MedikationVL's field initializers and constructor run before this body, so
        /// MedikationList already exists when the entries below are added.
        /// </summary>
        public MedikationDemoVL()
        {
            // Set first, before any adapter is built, so everything constructed afterwards sees
            // design mode. It is set on the type rather than this instance, so it stays on after
            // this view is gone.
            DORRIVIKApplicationSource.IsDesignMode = true;

            // One variable serves all four entries. Each assignment creates a new MedAdapter, so
            // reassigning the variable after Add leaves the entry already in the list untouched.
            MedAdapter ma;

            // Each sample entry starts with empty time and custom entry lists. This first one
            // passes null as the fourth argument, while the later ones all share the same
            // pflegeberichtDef instance.
            ma = new MedAdapter(new MedikationBO(new MedikationDefBO()
            { MedikationDatum = DateTimeOffset.Now, MedikamentBemerkung = "Take the pills AFTER food.",FachPersonBemerkung="Comment from doctor.",Rejected=true, 
            }, new List<MedikationTimeEntryDefBO>(), new List<MedikationCustomEntryDefBO>(), null));

            // On-demand plan: 1.0 per dose, up to a maximum of 2.0.
            ma.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
            ma.Item.PlanDescriptor.BedarfMenge = 1.0M;
            ma.Item.PlanDescriptor.BedarfMaxMenge = 2.0M;
            ma.Item.PlanDescriptor.BedarfBemerkung = "Bedarf Bemerkung...";

            // This instance is created only after the first entry is built, which is why the first
            // entry gets null while the later three receive it.
            PflegeberichtDefBO pflegeberichtDef = new PflegeberichtDefBO() { EreignisBemerkung = "Medikation PB bemerkung" };


            // The first entry added here is the one CurrentMED selects at the end of the
            // constructor.
            MedikationList.Add(ma);
                        
            ma = new MedAdapter(new MedikationBO(new MedikationDefBO()
            { MedikationDatum = DateTimeOffset.Now, MedikamentBemerkung = "Take the pills AFTER food.", FachPersonBemerkung = "Comment from doctor.",Rejected=true
            }, new List<MedikationTimeEntryDefBO>(), new List<MedikationCustomEntryDefBO>(),pflegeberichtDef));

            // Interval plan with interval 2 inside the 08:00–10:00 window, 1.0 per dose.
            ma.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
            ma.Item.PlanDescriptor.Intervall = 2;
            ma.Item.PlanDescriptor.IntervallVon = new TimeSpan(8, 0, 0);
            ma.Item.PlanDescriptor.IntervallBis = new TimeSpan(10, 0, 0);
            ma.Item.PlanDescriptor.IntervallMenge = 1.0M;
            ma.Item.PlanDescriptor.IntervallEinheitID = 1;
            ma.Item.PlanDescriptor.IntervallSchichtID = 1;
            ma.Item.PlanDescriptor.IntervallZeitPunkt = true;
            ma.Item.PlanDescriptor.BedarfBemerkung = "Bedarf Bemerkung...";
            MedikationList.Add(ma);

            // Unlike the first two entries, this one leaves Rejected unset. The per-item stop,
            // approve and tag flags in OnEnableDisable can therefore only be enabled for this
            // entry and the next one.
            ma = new MedAdapter(new MedikationBO(new MedikationDefBO()
            { MedikationDatum = DateTimeOffset.Now, MedikamentBemerkung = "Take the pills AFTER food.", FachPersonBemerkung = "Comment from doctor."
            }, new List<MedikationTimeEntryDefBO>(), new List<MedikationCustomEntryDefBO>(),pflegeberichtDef));
            

            // Weekly table: all days on except Tuesday and Friday.
            ma.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
            ma.Item.PlanDescriptor.TabelleMo = true;
            ma.Item.PlanDescriptor.TabelleDi = false;
            ma.Item.PlanDescriptor.TabelleMi = true;
            ma.Item.PlanDescriptor.TabelleDo = true;
            ma.Item.PlanDescriptor.TabelleFr = false;
            ma.Item.PlanDescriptor.TabelleSa = true;
            ma.Item.PlanDescriptor.TabelleSo = true;


            // Three back-to-back two-hour slots (08–10, 10–12, 12–14), one per SchichtID 1 to 3.
            // The middle slot carries double the amount and Zeitpunkt false.
            PlaningDescriptor.PlaningTimeTableItem item;

            item = new PlaningDescriptor.PlaningTimeTableItem();
            item.Von = new TimeSpan(8, 0, 0);
            item.Bis = new TimeSpan(10, 0, 0);
            item.Menge = 1.0M;
            item.SchichtID = 1;
            item.Zeitpunkt = true;
            // GetZTMenge matches items by SchichtID against the ID of the cached shift for each
            // MediSort column. An amount shows only under a column whose shift ID matches. For
            // example, the 2.0M slot with SchichtID 2 appears as "2.0" under the column whose
            // shift has ID 2, and every other column shows "-".
            ma.Item.PlanDescriptor.ZeitTabelle.Add(item);


            item = new PlaningDescriptor.PlaningTimeTableItem();
            item.Von = new TimeSpan(10, 0, 0);
            item.Bis = new TimeSpan(12, 0, 0);
            item.Menge = 2.0M;
            item.SchichtID = 2;
            item.Zeitpunkt = false;
            ma.Item.PlanDescriptor.ZeitTabelle.Add(item);


            item = new PlaningDescriptor.PlaningTimeTableItem();
            item.Von = new TimeSpan(12, 0, 0);
            item.Bis = new TimeSpan(14, 0, 0);
            item.Menge = 1.0M;
            item.SchichtID = 3;
            item.Zeitpunkt = true;
            ma.Item.PlanDescriptor.ZeitTabelle.Add(item);


            // The third entry is added only after all three of its slots are in ZeitTabelle.
            MedikationList.Add(ma);


            ma = new MedAdapter(new MedikationBO(new MedikationDefBO()
            { MedikationDatum = DateTimeOffset.Now, MedikamentBemerkung = "Take the pills AFTER food.", FachPersonBemerkung = "Comment from doctor."
            }, new List<MedikationTimeEntryDefBO>(), new List<MedikationCustomEntryDefBO>(),pflegeberichtDef));

            // Read once so every custom date derives from the same day. The two AddDays(2) calls
            // give today, today+2 and today+4.
            DateTime now = DateTime.Now;

            // Custom items carry full dates, not times of day, so each one belongs to a specific
            // day rather than repeating weekly.
            ma.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Custom;

           


            PlaningDescriptor.PlaningCustomTableItem customItem;


            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            // Offset zero makes these UTC times. A display converting to local time shifts them,
            // e.g. 08:00 shows as 09:00 in UTC+1.
            customItem.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 8, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Menge = 1.0M;
            customItem.SchichtID = 1;
            // GetCustomMenge compares each item's Von with today's date. Of the items in this
            // table, only those built before the first AddDays(2) can feed the Menge columns on
            // the current day.
            ma.Item.PlanDescriptor.CustomTabelle.Add(customItem);


            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            customItem.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Menge = 2.0M;
            customItem.SchichtID = 2;
            ma.Item.PlanDescriptor.CustomTabelle.Add(customItem);


            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            customItem.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0,0,0));
            customItem.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 14, 0, 0, new TimeSpan(0,0,0));
            customItem.Menge = 1.0M;
            customItem.SchichtID = 3;
            // AddDays rolls the month and year over where needed. For example, the 30th of a
            // 31-day month becomes the 1st of the next month, and the Year, Month and Day read
            // below follow that change.
            now = now.AddDays(2);

            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            customItem.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 8, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Menge = 1.0M;
            customItem.SchichtID = 1;
            ma.Item.PlanDescriptor.CustomTabelle.Add(customItem);


            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            customItem.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Menge = 2.0M;
            customItem.SchichtID = 2;
            ma.Item.PlanDescriptor.CustomTabelle.Add(customItem);


            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            customItem.Von = new DateTimeOffset(2015, 12, 22, 12, 0, 0, new TimeSpan(0,0,0));
            customItem.Bis = new DateTimeOffset(2015, 12, 22, 14, 0, 0, new TimeSpan(0,0,0));
            customItem.Menge = 1.0M;
            customItem.SchichtID = 3;

          

            // Moves the base day two further, so the group below lands four days after the first.
            now = now.AddDays(2);

            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            customItem.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 8, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Menge = 1.0M;
            customItem.SchichtID = 1;
            ma.Item.PlanDescriptor.CustomTabelle.Add(customItem);


            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            customItem.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 10, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Menge = 2.0M;
            customItem.SchichtID = 2;
            ma.Item.PlanDescriptor.CustomTabelle.Add(customItem);


            customItem = new PlaningDescriptor.PlaningCustomTableItem();
            customItem.Von = new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Bis = new DateTimeOffset(now.Year, now.Month, now.Day, 14, 0, 0, new TimeSpan(0, 0, 0));
            customItem.Menge = 1.0M;
            customItem.SchichtID = 3;
            ma.Item.PlanDescriptor.CustomTabelle.Add(customItem);


            // The custom entry is added last, after all of its CustomTabelle items are in place.
            MedikationList.Add(ma);


            // Preselects the first entry, the on-demand plan. FirstOrDefault would yield null only
            // if nothing had been added.
            CurrentMED = MedikationList.FirstOrDefault();

            // All plan sections are switched on so the preview shows every planning type at once.
            OnDemandOn = true;
            // The flag fields all start as true, so unless something has already changed them,
            // each of these setters returns at its equality check and no re-filter runs.
            IntervalOn = true;
            TimeTableOn = true;
            CustomOn = true;
            OverviewOn = true;


        }
    }
}
