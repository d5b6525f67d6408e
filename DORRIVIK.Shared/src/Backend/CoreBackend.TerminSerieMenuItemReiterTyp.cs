/*
 * Expands recurring appointment series into concrete start/end pairs for monthly and yearly rules,
 * stores an appointment and its resources in the local SQLite database, and serves menu items and
 * tab types from the local database while queueing a server refresh. The generators walk a
 * DateTimeOffset forward day by day or year by year and append each hit to the caller's list. The
 * base appointment's own date is left out of every list but still counts toward Serienanzahl.
 * WriteTerminInternal upserts by GlobalID and rebuilds resource rows, giving new rows negative
 * local IDs. The two read methods query the database under DBLock and then, in occasionally
 * connected mode, enqueue a web request seeded with the newest validity timestamp.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : DORRIVIKBackendBase
    {
        #region BACHED BACKEND CALLS GENERATION (PAGING)
        #region GenerateMonatlich
        /// <summary>
        /// Appends monthly occurrences to occurences, each as a start plus the appointment's
        /// duration (TerminBis - TerminVon), at the time of day TerminVonTime. The first branch
        /// handles "day D every N months" and the second "the K-th weekday every N months".
        /// </summary>
        private void GenerateMonatlich(TerminBO termin, TerminSerieBO serie, List<Tuple<DateTimeOffset, DateTimeOffset>> occurences)
        {
            //Am bestimmten Tag am bestimmten Monat
            // A day that no month has adds nothing; the search for the first month below would
            // not end.
            if (serie.BO.M_Am_N_Tag != null && serie.BO.M_Am_N_Tag > 0 && serie.BO.M_Am_N_Tag <= 31 &&
                serie.BO.M_Jedes_N_Monat != null && serie.BO.M_Jedes_N_Monat != 0)
            {
                // serie_counter starts at 1 and counts matched days toward Serienanzahl.
                // monat_counter counts month boundaries crossed since the first valid month, and a
                // month qualifies when that count is a multiple of M_Jedes_N_Monat.
                Int32 serie_counter = 1;
                Int32 monat_counter = 0;

                // The end of the EndDatum day is one second before midnight in EndDatum's own
                // offset, so a start time on the last day is still inside the range.
                DateTimeOffset? serie_until = (serie.BO.EndDatum != null) ?
                    new DateTimeOffset(serie.BO.EndDatum.Value.Year, serie.BO.EndDatum.Value.Month, serie.BO.EndDatum.Value.Day, 0, 0, 0, 0, serie.BO.EndDatum.Value.Offset).AddDays(1).AddSeconds(-1)
                    : (DateTimeOffset?)null;

                DateTimeOffset current_serie_date = serie.BO.BeginnDatum.Date;
                // If the series begins after the target day in its month, the first candidate is
                // the next month. Example: a series beginning on the 20th with day 15 gives a skip
                // of 1.
                Int32 monat_skip = (serie.BO.BeginnDatum.Day > serie.BO.M_Am_N_Tag.Value) ? 1 : 0;

                Boolean date_invalid;
                do
                {
                    try
                    {
                        // Tries successive months until the target day exists, because
                        // DateTimeOffset throws for dates such as 31 February and the catch sends
                        // the loop round again. Example: a series beginning 31 January with day 30
                        // gets skip 1, which is 30 February and invalid, then skip 2, which is 30
                        // March.
                        var year = serie.BO.BeginnDatum.Year + ((serie.BO.BeginnDatum.Month + monat_skip) > 12 ? 1 : 0);
                        var month = (serie.BO.BeginnDatum.Month + monat_skip - 1) % 12 + 1;
                        var day = serie.BO.M_Am_N_Tag.Value;

                        current_serie_date = new DateTimeOffset(year, month, day, 0, 0, 0, 0, serie.BO.BeginnDatum.Offset);

                        //Kontrolle ob es gültig ist - am 31 Februar wirft eine exception
                        date_invalid = false;
                    }
                    catch
                    {
                        date_invalid = true;
                    }
                    monat_skip++;
                }
                while (date_invalid);




                // The time of day is set once here, because the loop below only adds whole days
                // and keeps it.
                current_serie_date = current_serie_date.SetLocalTime(termin.TerminVonTime);
                while (true)
                {
                    // A day counts only when the month index fits the interval and the day number
                    // matches. Months that lack the day, such as the 31st in April, produce
                    // nothing but still advance monat_counter. Example: day 31 every month from
                    // January yields 31 Jan, 31 Mar, 31 May and so on.
                    if ((monat_counter) % serie.BO.M_Jedes_N_Monat.Value == 0 &&
                        current_serie_date.Day == serie.BO.M_Am_N_Tag.Value)
                    {
                        // The base appointment's date is left out, so the list holds only the
                        // further dates, but serie_counter still advances and that date uses up
                        // one Serienanzahl slot.
                        if (current_serie_date.Date != termin.TerminVon.Date)
                        { occurences.Add(new Tuple<DateTimeOffset, DateTimeOffset>(current_serie_date, current_serie_date.Add(termin.TerminBis - termin.TerminVon))); }
                        serie_counter++;
                    }
                    // Stepping onto day 1 marks a new month, so each boundary is counted exactly
                    // once.
                    current_serie_date = current_serie_date.AddDays(1);
                    if (current_serie_date.Day == 1)
                    { monat_counter++; }

                    // The limit compares against 23:59:59 of the end day, so a start time on the
                    // end day is still examined in the next round before the walk stops.
                    if (serie_until.HasValue)
                    {
                        if (current_serie_date >= serie_until.Value)
                        { break; }
                    }

                    // Stops once serie_counter passes Serienanzahl. With Serienanzahl 3, at most
                    // three matched days are counted, including the base appointment's date when
                    // it matches.
                    if (serie.BO.Serienanzahl.HasValue)
                    {
                        if (serie_counter > serie.BO.Serienanzahl.Value)
                        { break; }
                    }
                }
            }

            // Am xxx. Tag im Monat
            else if (serie.BO.M_Am_Tag_Id != null && serie.BO.M_Am_Tag_Id != 0 &&
                        serie.BO.M_Am_Anz_Id != null && serie.BO.M_Am_Anz_Id != 0 &&
                        serie.BO.M_Jedes_N_Monat != null && serie.BO.M_Jedes_N_Monat != 0)
            {
                Int32 serie_counter = 1;

                DateTimeOffset? serie_until = (serie.BO.EndDatum != null) ?
                    new DateTimeOffset(serie.BO.EndDatum.Value.Year, serie.BO.EndDatum.Value.Month, serie.BO.EndDatum.Value.Day, 0, 0, 0, 0, serie.BO.EndDatum.Value.Offset).AddDays(1).AddSeconds(-1)
                    : (DateTimeOffset?)null;

                // dayOfWeekCounter counts how often the wanted weekday has occurred in the current
                // month so far.
                Int32 dayOfWeekCounter = 0;
                var tag = (DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Tag).FirstOrDefault(x => x.BO.ID == serie.BO.M_Am_Tag_Id.Value))?.BO.IntData ?? 1;
                // A lookup value of 7 becomes 0, which is DayOfWeek.Sunday, so values 1 to 7 line
                // up with Monday to Sunday. A missing lookup entry gives 1, which is Monday.
                tag = tag == 7 ? 0 : tag;
                // anz is the ordinal of the weekday within the month, compared with
                // dayOfWeekCounter, and a missing entry gives 1. If a month has fewer such
                // weekdays than anz, the counter never reaches it and that month yields nothing.
                var anz = (DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Kalanz).FirstOrDefault(x => x.BO.ID == serie.BO.M_Am_Anz_Id.Value))?.BO.IntData ?? 1;
                // The walk starts on the 1st of the start month, so counting covers the whole
                // month even when BeginnDatum falls later in it.
                DateTimeOffset currentDate = new DateTimeOffset(serie.BO.BeginnDatum.Date.Year, serie.BO.BeginnDatum.Date.Month, 1, 0, 0, 0, 0, serie.BO.BeginnDatum.Offset);
                currentDate = currentDate.SetLocalTime(termin.TerminVonTime);
                while (true)
                {
                    if ((Int32)currentDate.DayOfWeek == tag)
                    { dayOfWeekCounter++; }
                    // Matches before BeginnDatum are passed over while counting continues. If the
                    // start month's K-th weekday falls before the begin date, the counter
                    // overshoots and nothing is added until the next month.
                    if (currentDate >= serie.BO.BeginnDatum && dayOfWeekCounter == anz)
                    {
                        if (currentDate.Date != termin.TerminVon.Date)
                        {
                            occurences.Add(new Tuple<DateTimeOffset, DateTimeOffset>(currentDate, currentDate.Add(termin.TerminBis - termin.TerminVon)));
                        }
                        serie_counter++;

                        // Jumps to the last day of the month before the target month. The step
                        // below then lands on its 1st, where the counter resets. Example: 10
                        // January 2024 with N=1 gives 10 February by AddMonths, then 31 January
                        // after subtracting 10 days, and the next step reaches 1 February.
                        currentDate = currentDate.AddMonths(serie.BO.M_Jedes_N_Monat.Value).AddDays(-1 * currentDate.Day);
                        currentDate = currentDate.SetLocalTime(termin.TerminVonTime);
                        dayOfWeekCounter = 0;

                    }
                    // Each pass advances one day, and landing on day 1 starts a fresh weekday
                    // count.
                    currentDate = currentDate.AddDays(1);
                    if (currentDate.Day == 1)
                    { dayOfWeekCounter = 0; }
                    // serie_until and Serienanzahl end the walk in the same way as in the first
                    // branch.
                    if (serie_until.HasValue)
                    {
                        if (currentDate >= serie_until.Value)
                        { break; }
                    }
                    if (serie.BO.Serienanzahl.HasValue)
                    {
                        if (serie_counter > serie.BO.Serienanzahl.Value)
                        { break; }
                    }
                }
            }
        }

        #endregion GenerateMonatlich

        #region GenerateJahrlich
        /// <summary>
        /// Appends yearly occurrences. The first branch handles "day D of month M each year" and
        /// the second "the K-th weekday of month M each year". Month, weekday and ordinal are read
        /// from lookup caches by ID, and each defaults to 1 when its entry is not found.
        /// </summary>
        private void GenerateJahrlich(TerminBO termin, TerminSerieBO serie, List<Tuple<DateTimeOffset, DateTimeOffset>> occurences)
        {
            // Jeden xx xxx
            if (serie.BO.Y_Monat_Tag != null && serie.BO.Y_Monat_Tag != 0 &&
                serie.BO.Y_Monat_Id != null && serie.BO.Y_Monat_Id != 0)
            {
                Int32 serie_counter = 1;

                DateTimeOffset? serie_until = (serie.BO.EndDatum != null) ?
                    new DateTimeOffset(serie.BO.EndDatum.Value.Year, serie.BO.EndDatum.Value.Month, serie.BO.EndDatum.Value.Day, 0, 0, 0, 0, serie.BO.EndDatum.Value.Offset).AddDays(1).AddSeconds(-1)
                    : (DateTimeOffset?)null;

                // monatDB is the month number held in IntData of the selected Monat lookup entry.
                var monatDB = (DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Monat).FirstOrDefault(x => x.BO.ID == serie.BO.Y_Monat_Id.Value))?.BO.IntData ?? 1;

                DateTimeOffset currentDate;

                // If the day does not exist in that month, such as 30 February, the constructor
                // throws and the 1st of the month is used instead.
                try
                {
                    currentDate = new DateTimeOffset(serie.BO.BeginnDatum.Year, monatDB, serie.BO.Y_Monat_Tag.Value, 0, 0, 0, 0, serie.BO.BeginnDatum.Offset);
                }
                catch
                {
                    currentDate = new DateTimeOffset(serie.BO.BeginnDatum.Year, monatDB, 1, 0, 0, 0, 0, serie.BO.BeginnDatum.Offset);
                }

                currentDate = currentDate.SetLocalTime(termin.TerminVonTime);

                // The first date moves to the next year when this year's date lies before the
                // series start or before the base appointment. Example: a series beginning 1 June
                // with 15 March gives 15 March of the following year.
                if (currentDate < serie.BO.BeginnDatum ||
                    currentDate < termin.TerminVon)
                {
                    currentDate = currentDate.AddYears(1);
                }
                // If that first date already lies after ZeitBis, nothing is added.
                if (serie.BO.ZeitBis != null && currentDate > serie.BO.ZeitBis)
                {
                    return;
                }

                // Each pass handles one year, and the limits are checked only after stepping.
                while (true)
                {
                    if (currentDate.Date != termin.TerminVon.Date)
                    {
                        occurences.Add(new Tuple<DateTimeOffset, DateTimeOffset>(currentDate, currentDate.Add(termin.TerminBis - termin.TerminVon)));
                    }
                    serie_counter++;
                    // AddYears keeps month and day, but from 29 February it gives 28 February, and
                    // later years keep the 28th.
                    currentDate = currentDate.AddYears(1);
                    if (serie_until.HasValue)
                    {
                        if (currentDate >= serie_until.Value)
                        { break; }
                    }
                    if (serie.BO.Serienanzahl.HasValue)
                    {
                        if (serie_counter > serie.BO.Serienanzahl.Value)
                        { break; }
                    }
                }
            }

            // Am xxx. Tag im (Monat) im Monat
            else if (serie.BO.Y_Am_Anz_Id != null && serie.BO.Y_Am_Anz_Id != 0 &&
                        serie.BO.Y_Am_Tag_Id != null && serie.BO.Y_Am_Tag_Id != 0 &&
                        serie.BO.Y_Monat_Id != null && serie.BO.Y_Monat_Id != 0)
            {
                Int32 serie_counter = 1;

                DateTimeOffset? serie_until = (serie.BO.EndDatum != null) ?
                    new DateTimeOffset(serie.BO.EndDatum.Value.Year, serie.BO.EndDatum.Value.Month, serie.BO.EndDatum.Value.Day, 0, 0, 0, 0, serie.BO.EndDatum.Value.Offset).AddDays(1).AddSeconds(-1)
                    : (DateTimeOffset?)null;

                var monatDB = (DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Monat).FirstOrDefault(x => x.BO.ID == serie.BO.Y_Monat_Id.Value))?.BO.IntData ?? 1;

                Int32 dayOfWeekCounter = 0;
                var tag = (DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Tag).FirstOrDefault(x => x.BO.ID == serie.BO.Y_Am_Tag_Id.Value))?.BO.IntData ?? 1;
                tag = tag == 7 ? 0 : tag;
                var anz = (DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Kalanz).FirstOrDefault(x => x.BO.ID == serie.BO.Y_Am_Anz_Id.Value))?.BO.IntData ?? 1;

                // Counting starts on the 1st of month M in the start year. Between hits the walk
                // runs day by day through the other months, so a match also requires being in
                // month M.
                DateTimeOffset currentDate = new DateTimeOffset(serie.BO.BeginnDatum.Year, monatDB, 1, 0, 0, 0, 0, serie.BO.BeginnDatum.Offset);
                currentDate = currentDate.SetLocalTime(termin.TerminVonTime);
                while (true)
                {
                    if ((Int32)currentDate.DayOfWeek == tag)
                    { dayOfWeekCounter++; }
                    // Example: in March 2025 with second Sunday, 1 March is a Saturday, so the
                    // counter reaches 1 on 2 March and 2 on 9 March, which is added.
                    if (currentDate >= serie.BO.BeginnDatum && dayOfWeekCounter == anz && currentDate.Month == monatDB)
                    {
                        if (currentDate.Date != termin.TerminVon.Date)
                        {
                            occurences.Add(new Tuple<DateTimeOffset, DateTimeOffset>(currentDate, currentDate.Add(termin.TerminBis - termin.TerminVon)));
                        }
                        serie_counter++;
                        // Jumps to the last day of the preceding month one year on, so the next
                        // step lands on the 1st of month M. From 9 March 2025 this gives 28
                        // February 2026 and then 1 March 2026.
                        currentDate = currentDate.AddYears(1).AddDays(-1 * currentDate.Day);
                        dayOfWeekCounter = 0;
                    }
                    currentDate = currentDate.AddDays(1);
                    // Each new month restarts the weekday count.
                    if (currentDate.Day == 1)
                    { dayOfWeekCounter = 0; ; }
                    if (serie_until.HasValue)
                    {
                        if (currentDate >= serie_until.Value)
                        { break; }
                    }
                    if (serie.BO.Serienanzahl.HasValue)
                    {
                        if (serie_counter > serie.BO.Serienanzahl.Value)
                        { break; }
                    }
                }
            }

        }
        #endregion GenerateJahrlich
        #endregion BACHED BACKEND CALLS GENERATION (PAGING)

        private TerminBO WriteTerminInternal(SQLiteConnection db, TerminBO termin)
        {
            List<TerminResourceDefBO> resourcedefs = new List<TerminResourceDefBO>();

            // An existing row with the same GlobalID is merged with the incoming data, its version
            // is raised, it is updated, and its local ID is copied back onto termin.BO.
            TerminDefBO item_def = db.Table<TerminDefBO>().Where(x => x.GlobalID == termin.GlobalID).FirstOrDefault();
            if (item_def != null)
            {
                item_def.Merge(termin.BO);
                item_def.IncreaseVersion();
                db.Update(item_def);

                termin.BO.ID = item_def.ID;
            }
            else
            {
                // A new row gets a negative local ID one below the table's smallest ID, or -1 when
                // the table is empty or its smallest ID is 1 or more. Example: a minimum of 5
                // gives 4, which is replaced by -1, and a minimum of -3 gives -4.
                Int32 newItemID = 0;
                if (db.Table<TerminDefBO>().ToList().FirstOrDefault() != null)
                { newItemID = db.Table<TerminDefBO>().Min(x => x.ID) - 1; }
                if (newItemID >= 0)
                { newItemID = -1; }

                // The stored row is a clone with its version info reset, and in this branch
                // termin.BO keeps its own ID.
                item_def = termin.BO.Clone();
                item_def.ID = newItemID;
                item_def.ResetVersionInfo();

                db.Insert(item_def);

            }

            //restore/reload resources for termin
            foreach (var resource in db.Table<TerminResourceDefBO>().Where(x => x.TerminGUID == item_def.GlobalID))
            { db.Delete(resource); }

            // The appointment's old resource rows are deleted just above, so its resource set is
            // replaced rather than merged. Fresh IDs then start below the remaining minimum, with
            // the same -1 rule.
            Int32 newID = 0;
            if (db.Table<TerminResourceDefBO>().ToList().FirstOrDefault() != null)
            { newID = db.Table<TerminResourceDefBO>().Min(x => x.ID) - 1; }
            if (newID >= 0)
            { newID = -1; }
            // Each resource becomes a row linked by TerminGUID, and newID counts down. Example:
            // starting from -4, three resources get -4, -5 and -6.
            foreach (TerminResourceBO resource in termin.Resources)
            {
                TerminResourceDefBO resourcedef = new TerminResourceDefBO()
                {
                    GlobalID = resource.GlobalID,
                    ID = newID--,
                    TerminGUID = item_def.GlobalID,

                    FachPersonID = resource.BO.FachPersonID,
                    MitarbeiterID = resource.BO.MitarbeiterID,
                    RaumGeratID = resource.BO.RaumGeratID,
                    LoschBemerkung = resource.BO.LoschBemerkung,
                    IsActive = resource.BO.IsActive,

                    CreatedBy = resource.BO.CreatedBy,
                    CreatedOn = resource.BO.CreatedOn,
                    ModifiedBy = resource.BO.ModifiedBy,
                    ModifiedOn = resource.BO.ModifiedOn,
                };
                db.Insert(resourcedef);

                resourcedefs.Add(resourcedef);
            }
            // The result is built from the stored rows, so the caller sees the local IDs, while
            // the series is passed through from the input.
            return new TerminBO(item_def, resourcedefs, termin.Serie?.BO);
        }


        #region MenuItems
        /// <summary>
        /// Returns the MAIN menu from local storage, keeping folders and only the views listed as
        /// implemented. In occasionally connected mode it also queues a GET of the mobile menu.
        /// </summary>
        public async Task<ServiceResponse<List<MenuItemBO>>> GetBewohnerMenuItems(AccountBO account, MandantBO mandant, Boolean onlyactive)
        {
            PrepareBackendCall();

            ServiceResponse<List<MenuItemBO>> ret = null;

            DateTimeOffset? maxTimeStamp = null;
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                var db = DORRIVIKApplicationSource.Application.DB;

                // This is the newest validity timestamp among cached MAIN rows, read inside the
                // lock and passed to the queued request. When there is none, the request carries
                // OnlyActive=true and its last flag is set.
                maxTimeStamp = GetMaxValidityTimestamp(db, typeof(MenuItemDefBO), $"MenuType='{"MAIN"}'");

                var qry = db.Table<MenuItemDefBO>().Where(x => x.MenuType == "MAIN" && x.IsActive == true);
                if (onlyactive)
                { qry = qry.Where(x => x.IsActive == true); }

                var defs = qry.ToList();
                if (defs != null)
                {
                    // A non-folder item appears only if its ViewID is in this list, while folders
                    // pass regardless.
                    var implemented = new List<string>()
                        {"_Back",  "PERSONALIEN",  "PFLEGEBERICHT",  "MEDIKATION",  "VERORDNUNG",  "INJEKTION",  "FRAGEN",  "SCHMERZPROTOKOLL",  "VITALWERTE",  "WUNDDOKU",  "AUSSCHEIDUNG",  "GESPRACHE",  "BEZUGSPERSONEN",  "FREIHEITMASS",
                         "ZUSATZBLATT", "ARZTDIAG", "VERFDOC", "ANFALLSLEIDEN", "SOZDIENST", "SOZBETREU", "FACHPERS", "STURZPROTOKOLL", "LEISTUNGSNACHWEIS2", "LEISTUNGSPLANUNG", "COMBURTEST", "MATERIALERFASSUNG", "TERMIN" };

                    // Accounts whose MaxApiVersion is V8 or higher also get these report views.
                    if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V8)
                    { implemented.Add("STANDARDPFLEGEPLAN_RPT"); implemented.Add("MEDIKATION_RPT"); implemented.Add("MEDIKATION2_RPT"); implemented.Add("MEDIKATION_R_RPT"); implemented.Add("VERORDNUNG_RPT"); implemented.Add("BIOGRAPHIE_RPT"); implemented.Add("DIAGNOSEN_RPT"); implemented.Add("FLEXMEDDIAG_RPT");  }

                    ret = new ServiceResponse<List<MenuItemBO>>(new List<MenuItemBO>(defs.Where(x => x.IsFolder || (!x.IsFolder && implemented.Contains(x.ViewID))).Select(x => new MenuItemBO(x))));
                }
                else
                { return new ServiceResponse<List<MenuItemBO>>(ServiceErrorCodeEnum.GeneralError); }
            }

            // The request is queued after the lock is released, and the returned list reflects the
            // local database at the time of the call.
            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                WebQueueProcessor.Current.EnqueueItem(
                    HttpMethod.Get,
                    $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/MobileMenu",
                    maxTimeStamp.HasValue ? $"" : $"OnlyActive=true", 1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, maxTimeStamp, 1, DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.MenuItemList, typeof(RR.V1_Level1.MobileMenuItemRR),
                    true, null, null, null, null, null, null, !maxTimeStamp.HasValue);
            }

            return ret;
        }
        #endregion

        #region ReiterTyp
        /// <summary>
        /// Returns tab types from local storage, optionally only active ones, and narrows them to a
        /// mandant when one is given. In occasionally connected mode it also queues a server
        /// refresh.
        /// </summary>
        public async Task<ServiceResponse<List<ReiterTypBO>>> GetReiterTyps(AccountBO account, MandantBO mandant, Boolean onlyactive)
        {
            PrepareBackendCall();

            ServiceResponse<List<ReiterTypBO>> ret = null;

            DateTimeOffset? maxTimeStamp = null;
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                var db = DORRIVIKApplicationSource.Application.DB;

                // Unlike the menu query, this timestamp covers all cached ReiterTypDefBO rows with
                // no filter.
                maxTimeStamp = GetMaxValidityTimestamp(db, typeof(ReiterTypDefBO));

                var qry = db.Table<ReiterTypDefBO>();
                if (onlyactive)
                { qry = qry.Where(x => x.IsActive == true); }
                var defs = qry.ToList();
                if (defs != null)
                {
                    if (mandant != null)
                    {
                        // MandIDs is read as a comma-separated list, with null treated as an empty
                        // string. A row is kept when a trimmed entry equals the mandant's MandID
                        // or when a trimmed entry is empty.
                        ret = new ServiceResponse<List<ReiterTypBO>>(defs.Where(x => (x.MandIDs ?? String.Empty).ToListFromDelimitedString(y => y.Trim(), ",").Contains(mandant.BO.MandID) || (x.MandIDs ?? String.Empty).ToListFromDelimitedString(y => y.Trim(), ",").Contains(String.Empty))
                                                                        .Select(x => new ReiterTypBO(x))
                                                                        .ToList());
                    }
                    else
                    {
                        ret = new ServiceResponse<List<ReiterTypBO>>(new List<ReiterTypBO>(defs.Select(x => new ReiterTypBO(x))));
                    }
                }
                else
                { return new ServiceResponse<List<ReiterTypBO>>(ServiceErrorCodeEnum.GeneralError); }
            }

            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // Accounts at V2 or later fetch tab types at account level with the Level2
                // response type. Older accounts fetch per mandant with the Level1 type, and
                // without a mandant nothing is queued.
                if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                {
                    WebQueueProcessor.Current.EnqueueItem(
                        HttpMethod.Get,
                        $"/DACs/{account.BO.DAC.EncodeURLString()}/ReiterTyps",
                        maxTimeStamp.HasValue ? $"" : $"OnlyActive=true", 2,
                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, maxTimeStamp, 2, DORRIVIKApplicationSource.Application.SprachCode,
                        OperationTypeEnum.ReiterTypList, typeof(RR.V1_Level2.ReiterTypRR),
                        true, null, null, null, null, null, null, !maxTimeStamp.HasValue);
                }
                else if (mandant != null)
                {
                    WebQueueProcessor.Current.EnqueueItem(
                        HttpMethod.Get,
                        $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/ReiterTyps",
                        maxTimeStamp.HasValue ? $"" : $"OnlyActive=true", 1,
                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, maxTimeStamp, 2, DORRIVIKApplicationSource.Application.SprachCode,
                        OperationTypeEnum.ReiterTypList, typeof(RR.V1_Level1.ReiterTypRR),
                        true, null, null, null, null, null, null, !maxTimeStamp.HasValue);
                }
            }

            return ret;
        }
        #endregion

    }
}
