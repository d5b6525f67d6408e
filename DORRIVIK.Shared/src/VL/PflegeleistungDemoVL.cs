/*
 * Builds a fixed sample of care-service entries so the base view model has data to show without a
 * backend. The constructor first sets the design-mode flag. It then creates three adapters in
 * turn, one for each planning type (Bedarf, Intervall, Tabelle). Each adapter wraps a new business
 * object with an empty time-entry list, gets its plan settings, and is appended to
 * PflegeleistungList. Finally the three On flags inherited from the base are switched on.
 */
using System;
using System.Collections.Generic;

namespace DORRIVIK.Shared.VL
{
    public class PflegeleistungDemoVL : PflegeleistungVL
    {
        #region Constructors

        /// <summary>/// Constructor/// </summary>
        public PflegeleistungDemoVL()
        {
            // This is set before any sample objects are constructed, so anything created below
            // already sees design mode.
            EDKMApplicationSource.IsDesignMode = true;

            // The same instance is passed to both the second and third entries; the first entry
            // gets null instead.
            var pflegeberichtDef = new PflegeberichtDefBO()
            {
                EreignisBemerkung = "Medikation PB bemerkung"
            };

            // First entry: marked Rejected and without a report definition. It is planned on
            // demand with a base quantity of 1.0 and a maximum of 2.0.
            var pflegeleistungAdapter = new PflegeleistungAdapter(new PflegeleistungBO(
                new PflegeleistungDefBO()
                {
                    Zeitpunkt = DateTimeOffset.Now,
                    MassnahmeID = 1,
                    Beschreibung = "Massnahme of pflegeleistung.",
                    Rejected = true
                },
                new List<PflegeleistungTimeEntryDefBO>(),
                null));

            pflegeleistungAdapter.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
            pflegeleistungAdapter.Item.PlanDescriptor.BedarfMenge = 1.0m;
            pflegeleistungAdapter.Item.PlanDescriptor.BedarfMaxMenge = 2.0m;
            pflegeleistungAdapter.Item.PlanDescriptor.BedarfBemerkung = "Bedarf Bemerkung...";

            this.PflegeleistungList.Add(pflegeleistungAdapter);

            // The variable is reused for the second entry. This is fine because the first adapter
            // is already in the list.
            pflegeleistungAdapter = new PflegeleistungAdapter(new PflegeleistungBO(
                new PflegeleistungDefBO()
                {
                    Zeitpunkt = DateTimeOffset.Now,
                    MassnahmeID = 1,
                    Beschreibung = "Massnahme of pflegeleistung.",
                },
                new List<PflegeleistungTimeEntryDefBO>(),
                pflegeberichtDef));

            // Interval plan running from 08:00 to 10:00 with a quantity of 1.0. The interval, unit
            // and shift values are sample numbers.
            pflegeleistungAdapter.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
            pflegeleistungAdapter.Item.PlanDescriptor.Intervall = 2;
            pflegeleistungAdapter.Item.PlanDescriptor.IntervallVon = new TimeSpan(8, 0, 0);
            pflegeleistungAdapter.Item.PlanDescriptor.IntervallBis = new TimeSpan(10, 0, 0);
            pflegeleistungAdapter.Item.PlanDescriptor.IntervallMenge = 1.0m;
            pflegeleistungAdapter.Item.PlanDescriptor.IntervallEinheitID = 1;
            pflegeleistungAdapter.Item.PlanDescriptor.IntervallSchichtID = 1;
            pflegeleistungAdapter.Item.PlanDescriptor.IntervallZeitPunkt = true;
            // The on-demand remark is filled in here too, even though this entry uses the interval
            // type.
            pflegeleistungAdapter.Item.PlanDescriptor.BedarfBemerkung = "Bedarf Bemerkung...";

            this.PflegeleistungList.Add(pflegeleistungAdapter);

            pflegeleistungAdapter = new PflegeleistungAdapter(new PflegeleistungBO(
                new PflegeleistungDefBO()
                {
                    Zeitpunkt = DateTimeOffset.Now,
                    MassnahmeID = 1,
                    Beschreibung = "Massnahme of pflegeleistung.",
                },
                new List<PflegeleistungTimeEntryDefBO>(),
                pflegeberichtDef));

            // Table plan active on Mo, Mi, Do, Sa and So, and inactive on Di and Fr.
            pflegeleistungAdapter.Item.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;

            pflegeleistungAdapter.Item.PlanDescriptor.TabelleMo = true;
            pflegeleistungAdapter.Item.PlanDescriptor.TabelleDi = false;
            pflegeleistungAdapter.Item.PlanDescriptor.TabelleMi = true;
            pflegeleistungAdapter.Item.PlanDescriptor.TabelleDo = true;
            pflegeleistungAdapter.Item.PlanDescriptor.TabelleFr = false;
            pflegeleistungAdapter.Item.PlanDescriptor.TabelleSa = true;
            pflegeleistungAdapter.Item.PlanDescriptor.TabelleSo = true;

            // Three back-to-back two-hour slots follow: 08–10, 10–12 and 12–14, with shifts 1, 2
            // and 3. Only the middle slot has a quantity of 2.0 and Zeitpunkt set to false.
            var timeTableItem = new PlaningDescriptor.PlaningTimeTableItem();

            timeTableItem.Von = new TimeSpan(8, 0, 0);
            timeTableItem.Bis = new TimeSpan(10, 0, 0);
            timeTableItem.Menge = 1.0m;
            timeTableItem.SchichtID = 1;
            timeTableItem.Zeitpunkt = true;

            pflegeleistungAdapter.Item.PlanDescriptor.ZeitTabelle.Add(timeTableItem);

            timeTableItem = new PlaningDescriptor.PlaningTimeTableItem();

            timeTableItem.Von = new TimeSpan(10, 0, 0);
            timeTableItem.Bis = new TimeSpan(12, 0, 0);
            timeTableItem.Menge = 2.0m;
            timeTableItem.SchichtID = 2;
            timeTableItem.Zeitpunkt = false;

            pflegeleistungAdapter.Item.PlanDescriptor.ZeitTabelle.Add(timeTableItem);

            timeTableItem = new PlaningDescriptor.PlaningTimeTableItem();

            timeTableItem.Von = new TimeSpan(12, 0, 0);
            timeTableItem.Bis = new TimeSpan(14, 0, 0);
            timeTableItem.Menge = 1.0m;
            timeTableItem.SchichtID = 3;
            timeTableItem.Zeitpunkt = true;

            pflegeleistungAdapter.Item.PlanDescriptor.ZeitTabelle.Add(timeTableItem);

            // The list now holds three entries, in the order Bedarf, Intervall, Tabelle.
            this.PflegeleistungList.Add(pflegeleistungAdapter);


            // These flags are turned on only after the list has been filled.
            this.OnDemandOn = true;
            this.IntervalOn = true;
            this.TimeTableOn = true;
        }

        #endregion Constructors
    }
}
