/*
 * Serves a resident's appointments (TerminBO) from the local SQLite database and queues matching
 * REST calls on WebQueueProcessor.Current so the server gets the same changes. Every database read
 * or write runs inside lock(Application.DBLock), and queueing always happens after that lock is
 * released. GetTerminList and GetTermin build each TerminBO from a TerminDefBO row plus its
 * resource rows and its series row, while CreateTermin only builds an unsaved default. WriteTermin
 * saves an appointment and can deactivate the rest of its old series. It can also store a copy of
 * the series under a new GUID and lay out that series' dates with the daily, weekly, monthly and
 * yearly generators. It then queues one POST per changed row, followed by a GET that refreshes the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using static DORRIVIK.Shared.DORRIVIKApplicationSource;
using SQLite;
namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : DORRIVIKBackendBase
    {
        /// <summary>
        /// Returns the locally stored appointments at once. In OccasionallyConnected mode it also
        /// queues a GET for the server's list, but that result is not part of the returned
        /// response.
        /// </summary>
        public async Task<ServiceResponse<List<TerminBO>>> GetTerminList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();

            // Staying null selects the full-load query parameters below instead of a
            // modified-since request.
            DateTimeOffset? maxvaliditytimestamp_client = null;
            var result = new List<TerminBO>();

            /* Get all appropriate appointments from the db */
            DateTimeOffset datefrom = DateTimeOffset.Now - new TimeSpan(Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);

            lock (Application.DBLock)
            {
                var dbcon = Application.DB;
                maxvaliditytimestamp_client = GetMaxValidityTimestamp(dbcon, typeof(TerminDefBO), $"BewohnerID={bewohnerid}");
                // Keeps appointments that end no earlier than MOB_DaysGeneralPast days before the
                // current local time, time of day included. Rows with a negative ID are kept
                // whatever their end date. Example: with 30 days, an appointment that ended 31
                // days ago with ID 57 is left out, while one with ID -2 is kept.
                var query = dbcon.Table<TerminDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.TerminBis >= datefrom || x.ID < 0));
                if (onlyactive)
                {
                    query = query.Where(x => x.IsActive == true);
                }
                foreach (var tbo in query.ToList())
                {
                    // Each appointment costs two more queries: its resources by TerminGUID and its
                    // series by SerieGUID. The series stays null when the appointment has none.
                    var res = dbcon.Table<TerminResourceDefBO>().Where(x => x.TerminGUID == tbo.GlobalID).ToList();
                    var serie = dbcon.Table<TerminSerieDefBO>().Where(x => x.GlobalID == tbo.SerieGUID).FirstOrDefault();
                    if (serie != null)
                    {
                        var srb = new TerminSerieBO(serie);
                    }
                    result.Add(new TerminBO(tbo, res, serie));
                }
            }

            var sr = new ServiceResponse<List<TerminBO>>(result);

            // Only this mode queues a server fetch; in any other mode the list is purely local.
            if (Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                var method = System.Net.Http.HttpMethod.Get;
                var urlpath_relative = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Termins";

                /* specify queryparams if mobile timestamp is not available */
                var queryparams = "";
                // With a known timestamp this is a delta request: the query stays empty and the
                // timestamp goes to the queue as modifiedsince.
                if (maxvaliditytimestamp_client != null)
                {
                    queryparams = ""; // new validity timestamp will be passed as argument to webqueueprocessor
                }
                else
                {
                    // Without a timestamp, the server is asked for active appointments from UTC
                    // midnight MOB_DaysGeneralPast days before today's UTC date, in round-trip "O"
                    // format. This cutoff can differ from the local one above by the time of day
                    // and the offset.
                    queryparams = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                }

                var sprache = Application.SprachCode;

                var serializationtarget = typeof(TerminRR);
                // The full load (no timestamp) is marked mustbedone; a delta request is not.
                WebQueueProcessor.Current.EnqueueItem
                                       (
                                            method: method,
                                            path: urlpath_relative,
                                            query: queryparams,
                                            apilevel: 1,
                                            username: Application.CurrentUser.BO.Login,
                                            password: Application.CurrentUser.BO.Password,
                                            modifiedsince: maxvaliditytimestamp_client,
                                            priority: 1,
                                            language: sprache,
                                            operationtype: OperationTypeEnum.TerminList,
                                            resulttype: serializationtarget,
                                            resultislist: true,
                                            minage: null,
                                            content: null,
                                            contentforundo: null,
                                            predecessorid: null,
                                            contentglobalid: null,
                                            serialgroupid: null,
                                            mustbedone: maxvaliditytimestamp_client == null
                                       );
            }

            return sr;
        }

        /// <summary>
        /// Looks up one appointment by GlobalID, not by numeric ID. A missing row yields a
        /// GeneralError response, and returning from inside the lock still releases it.
        /// </summary>
        public async Task<ServiceResponse<TerminBO>> GetTermin(AccountBO account, MandantBO mandant, Guid terminid)
        {
            PrepareBackendCall();

            lock (Application.DBLock)
            {
                var dbcon = Application.DB;
                var tempTermin = dbcon.Table<TerminDefBO>().Where(x => x.GlobalID == terminid).FirstOrDefault();
                if (tempTermin != null)
                {
                    var res = dbcon.Table<TerminResourceDefBO>().Where(x => x.TerminGUID == tempTermin.GlobalID).ToList();
                    var serie = dbcon.Table<TerminSerieDefBO>().Where(x => x.GlobalID == tempTermin.SerieGUID).FirstOrDefault();
                    return new ServiceResponse<TerminBO>(new TerminBO(tempTermin, res, serie));
                }
                else
                {
                    return new ServiceResponse<TerminBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        /// <summary>
        /// Builds a new appointment only in memory, with ID 0, a fresh GUID and no resources or
        /// series. Nothing is written, so it has to go through WriteTermin to be saved and synced.
        /// </summary>
        public async Task<ServiceResponse<TerminBO>> CreateTermin(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();

            var termindef = new TerminDefBO { ID = 0, GlobalID = Guid.NewGuid(), BewohnerID = bewohnerid };
            var current = DateTimeOffset.Now;
            // Start times not on :00 or :30 move to the next full hour: 10:17 and 10:45 both
            // become 11:00, while 10:30 stays. Seconds are not cleared, so 10:17:25 becomes
            // 11:00:25.
            if (current.Minute != 0 && current.Minute != 30)
            {
                current = current.AddMinutes(60 - current.Minute);
            }
            termindef.TerminVon = current;
            termindef.TerminBis = current.AddMinutes(30);
            termindef.IsActive = true;
            termindef.CreatedOn = DateTimeOffset.Now;
            termindef.CreatedBy = Application.CurrentUser.BO.ID;
            termindef.ModifiedOn = DateTimeOffset.Now;
            termindef.ModifiedBy = Application.CurrentUser.BO.ID;

            return new ServiceResponse<TerminBO>(new TerminBO(termindef, null, null));
        }

        /// <summary>
        /// Saves the appointment, reworks its series unless onlytermin is set, and queues the
        /// changes. Each changed row goes into terminsequences as a pair of its new REST form and
        /// its earlier form; the earlier form is null for new rows. The pairs become the POST
        /// content and the undo content.
        /// </summary>
        public async Task<ServiceResponse<TerminBO>> WriteTermin(AccountBO account, MandantBO mandant, TerminBO termin, bool onlytermin, bool applytowholeserie, Guid? serialgroupid = null)
        {
            PrepareBackendCall();

            TerminBO termin_result = null;
            TerminSerieDefBO serie_result = null;

            var terminsequences = new List<(TerminRR TerminRRCurrent, TerminRR TerminRROriginal)>();

            Guid? originalserie_guid = null;
            // Taken at entry because the occurrence loop below changes the termin object. The
            // serial group lookup must use the GUID the caller passed in.
            var termin_guid = termin.GlobalID;

            DateTimeOffset? maxvaliditytimestamp_client = null;

            lock (Application.DBLock)
            {
                var dbcon = Application.DB;

                // Used only by the refreshing GET queued at the end.
                maxvaliditytimestamp_client = GetMaxValidityTimestamp(dbcon, typeof(TerminDefBO), $"BewohnerID={termin.BewohnerID}");

                // Series handling runs only when the appointment has a series and the change is
                // not limited to this one appointment.
                if (termin.Serie != null && onlytermin == false)
                {
                    // serie_result stays null when the series isn't stored locally. In that case
                    // no old appointments are deactivated.
                    serie_result = dbcon.Table<TerminSerieDefBO>().Where(x => x.GlobalID == termin.Serie.GlobalID).FirstOrDefault();
                    originalserie_guid = serie_result?.GlobalID;
                    // An active appointment gets a copy of the edited series as a new row with a
                    // fresh GUID, not an update of the old row. An inactive appointment keeps the
                    // old series.
                    if (termin.BO.IsActive)
                    {
                        var newidseries = 0;
                        // New local series get an ID below every existing one, and never zero or
                        // above. Example: IDs 5 and 12 give 4, which is forced to -1; IDs -3 and 8
                        // give -4; an empty table gives -1.
                        if (dbcon.Table<TerminSerieDefBO>().ToList().FirstOrDefault() != null)
                        {
                            newidseries = dbcon.Table<TerminSerieDefBO>().Min(x => x.ID) - 1;
                        }

                        if (newidseries >= 0)
                        {
                            newidseries = -1;
                        }
                        serie_result = new TerminSerieDefBO();

                        serie_result.Merge(termin.Serie.BO);
                        serie_result.GlobalID = System.Guid.NewGuid();
                        serie_result.ID = newidseries--;
                        if (serie_result.ID < 0)
                        {
                            dbcon.Insert(serie_result);
                        }
                        else
                        {
                            dbcon.Update(serie_result);
                        }
                    }

                    // Deactivates appointments of the old series: all of them when
                    // applytowholeserie is set, otherwise only those starting after this
                    // appointment's TerminVon, so earlier dates stay unchanged.
                    if (originalserie_guid != null)
                    {
                        List<TerminDefBO> abolishterminlist = null;
                        if (applytowholeserie)
                        {
                            abolishterminlist = dbcon.Table<TerminDefBO>().Where(x => x.SerieGUID == originalserie_guid).ToList();
                        }
                        else
                        {
                            abolishterminlist = dbcon.Table<TerminDefBO>().Where(x => x.SerieGUID == originalserie_guid && x.TerminVon > termin.TerminVon).ToList();
                        }
                        foreach (TerminDefBO termin_def_to_abolish in abolishterminlist)
                        {
                            // The snapshot taken before the change becomes the undo content and
                            // the one taken after it the POST content. Both are read from the
                            // database, so they include resources and series.
                            var terminrroriginal = GetTerminRR(dbcon, termin_def_to_abolish);

                            termin_def_to_abolish.IsActive = false;
                            // The deactivated rows take their deletion note and modifier data from
                            // the edited appointment.
                            termin_def_to_abolish.LoschBemerkung = termin.BO.LoschBemerkung;
                            termin_def_to_abolish.ModifiedBy = termin.BO.ModifiedBy;
                            termin_def_to_abolish.ModifiedOn = termin.BO.ModifiedOn;
                            dbcon.Update(termin_def_to_abolish);
                            var terminrrcurrent = GetTerminRR(dbcon, termin_def_to_abolish);

                            terminsequences.Add((terminrrcurrent, terminrroriginal));
                        }
                    }
                }

                // Moves the appointment onto the new series or, for an inactive appointment, onto
                // the existing series it was found in.
                if (serie_result != null)
                {
                    termin.Serie = new TerminSerieBO(serie_result);
                    termin.BO.SerieGUID = serie_result.GlobalID;
                }

                TerminRR terminrroriginal1 = null;
                // An existing row provides the undo snapshot; a new appointment leaves it null,
                // which later turns into the NewContentCreated marker.
                var temptermin = dbcon.Table<TerminDefBO>().Where(x => x.GlobalID == termin.GlobalID).FirstOrDefault();
                if (temptermin != null)
                {
                    terminrroriginal1 = GetTerminRR(dbcon, temptermin);
                }

                termin_result = WriteTerminInternal(dbcon, termin);

                var terminrrcurrent1 = RRFactory.GetTerminRR(termin_result);
                // Added after the deactivated rows, so its POST is queued after theirs. Because of
                // this, the send loop below always has at least one pair.
                terminsequences.Add((terminrrcurrent1, terminrroriginal1));

                // True only when a new series row was created above, since only that path gives an
                // active appointment a negative series ID. A null serie_result makes the lifted
                // comparison false.
                if (termin.BO.IsActive && serie_result?.ID < 0)
                {
                    List<Tuple<DateTimeOffset, DateTimeOffset>> occurences = new List<Tuple<DateTimeOffset, DateTimeOffset>>();
                    // A series with neither an end date nor a count is laid out as far ahead as the
                    // app looks (MOB_DaysGeneralFuture days after this appointment); the series
                    // itself stays open-ended.
                    var serie = termin.Serie;
                    if (serie.BO.EndDatum == null && serie.BO.Serienanzahl == null)
                    {
                        serie = new TerminSerieBO(serie.BO.Clone());
                        serie.BO.EndDatum = termin.TerminVon.AddDays(Application.CurrentAccountSettings.MOB_DaysGeneralFuture);
                    }
                    // The repetition type comes from the stored row, while the rules come from
                    // serie, which may carry the temporary end date. A type not listed here adds
                    // no dates.
                    switch (serie_result.Wiederholung)
                    {
                        case TerminWiederholungTypeEnum.T:
                            GenerateTaglich(termin, serie, occurences);
                            break;
                        case TerminWiederholungTypeEnum.W:
                            GenerateWochentlich(termin, serie, occurences);
                            break;
                        case TerminWiederholungTypeEnum.M:
                            GenerateMonatlich(termin, serie, occurences);
                            break;
                        case TerminWiederholungTypeEnum.J:
                            GenerateJahrlich(termin, serie, occurences);
                            break;
                    }

                    // Each date reuses the same termin object: it gets a new GUID, the date's
                    // times, and resources reset to new rows with ID -1 and fresh GUIDs, and is
                    // then written as its own appointment. After the loop, the caller's object
                    // holds the last date's values.
                    foreach (var occurence in occurences)
                    {
                        termin.BO.GlobalID = System.Guid.NewGuid();
                        termin.TerminVon = occurence.Item1;
                        termin.TerminBis = occurence.Item2;

                        foreach (var ress in termin.Resources)
                        {
                            ress.BO.GlobalID = System.Guid.NewGuid();
                            ress.BO.ID = -1;
                        }

                        var trr = WriteTerminInternal(dbcon, termin);

                        // Generated dates have no earlier form, so their undo content becomes the
                        // NewContentCreated marker.
                        terminsequences.Add((RRFactory.GetTerminRR(trr), null));
                    }
                }
            }

            var method = System.Net.Http.HttpMethod.Post;
            var priority = 1;

            // A passed serialgroupid wins; otherwise the web queue supplies the group for the
            // appointment's original GUID.
            Guid? currentserialgroupid = serialgroupid ?? WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(termin_guid, termin_guid);

            int? TerminUpdateNewID = null;
            var queryparams = string.Empty;
            var urlpath_relative = string.Empty;
            var language = string.Empty;

            foreach (var terminsequence in terminsequences)
            {
                var termin_serialized = RESTUtil.SerializeToJson(terminsequence.TerminRRCurrent);
                string terminrroriginal_serialized = null;
                // Rows that did not exist before send the NewContentCreated marker in place of an
                // undo body.
                if (terminsequence.TerminRROriginal == null)
                {
                    terminrroriginal_serialized = WebQueueProcessor.NewContentCreated;
                }
                else
                {
                    terminrroriginal_serialized = RESTUtil.SerializeToJson(terminsequence.TerminRROriginal);
                }
                queryparams = "";
                // Every POST goes to the mandant's Termins path, not to a per-resident one.
                urlpath_relative = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Termins";
                language = Application.SprachCode;

                var serializationtarget = typeof(TerminRR);

                // Each update passes the ID returned by the previous enqueue as
                // predecessorid, which chains the items in the order they were added. The
                // first one gets null.
                TerminUpdateNewID = WebQueueProcessor.Current.EnqueueItem
                                                        (
                                                             method: method,
                                                             path: urlpath_relative,
                                                             query: queryparams,
                                                             apilevel: 1,
                                                             username: Application.CurrentUser.BO.Login,
                                                             password: Application.CurrentUser.BO.Password,
                                                             modifiedsince: null,
                                                             priority: 1,
                                                             language: language,
                                                             operationtype: OperationTypeEnum.TerminUpdate,
                                                             resulttype: serializationtarget,
                                                             resultislist: false,
                                                             minage: null,
                                                             content: termin_serialized,
                                                             contentforundo: terminrroriginal_serialized,
                                                             predecessorid: TerminUpdateNewID,
                                                             contentglobalid: terminsequence.TerminRRCurrent.GlobalID,
                                                             serialgroupid: currentserialgroupid,
                                                             mustbedone: false
                                                        );
            }
            // Nochmalige WQ-Füllung von App aus...
            urlpath_relative = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(termin.BewohnerID.ToString())}/Termins";
            // Unlike GetTerminList, this refresh is queued in every connection mode. It follows
            // the last POST through predecessorid and is marked mustbedone, and its query
            // parameters follow the same timestamp rule as the list call.
            if (maxvaliditytimestamp_client == null)
            {
                queryparams = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
            }
            else
            {
                queryparams = "";
            }
            WebQueueProcessor.Current.EnqueueItem
                                       (
                                            method: System.Net.Http.HttpMethod.Get,
                                            path: urlpath_relative,
                                            query: queryparams,
                                            apilevel: 1,
                                            username: Application.CurrentUser.BO.Login,
                                            password: Application.CurrentUser.BO.Password,
                                            modifiedsince: maxvaliditytimestamp_client,
                                            priority: 1,
                                            language: language,
                                            operationtype: OperationTypeEnum.TerminList,
                                            resulttype: typeof(TerminRR),
                                            resultislist: true,
                                            minage: null,
                                            content: null,
                                            contentforundo: null,
                                            predecessorid: TerminUpdateNewID,
                                            contentglobalid: null,
                                            serialgroupid: null,
                                            mustbedone: true
                                       );

            return new ServiceResponse<TerminBO>(termin_result);
        }

        /// <summary>
        /// Builds the REST form of a stored row with its resources and, only when SerieGUID is set,
        /// its series. WriteTermin uses it for its before and after snapshots.
        /// </summary>
        private static TerminRR GetTerminRR(SQLite.SQLiteConnection db, TerminDefBO termin)
        {
            var res = db.Table<TerminResourceDefBO>().Where(x => x.TerminGUID == termin.GlobalID).ToList();
            var serie = termin.SerieGUID.HasValue ? db.Table<TerminSerieDefBO>().Where(x => x.GlobalID == termin.SerieGUID).FirstOrDefault() : null;

            return RRFactory.GetTerminRR(new TerminBO(termin, res, serie));
        }

        /// <summary>
        /// Adds daily dates: every N days when T_Alle_N_Tage is set and T_Alle_Arbtage is null, or
        /// every Nth working day when T_Alle_Arbtage is set and nonzero. Any other mix, such as
        /// T_Alle_Arbtage of 0, adds nothing.
        /// </summary>
        private void GenerateTaglich(TerminBO termin, TerminSerieBO serie, List<Tuple<DateTimeOffset, DateTimeOffset>> occurences)
        {
            if ((serie.BO.T_Alle_N_Tage != null) && (serie.BO.T_Alle_N_Tage != 0) && (serie.BO.T_Alle_Arbtage == null))
            {
                var last = 1;
                // The end is the last second of EndDatum's day in its own offset, so a date on
                // that day still counts.
                var enddate = serie.BO.EndDatum == null ? (DateTimeOffset?)null : new DateTimeOffset(serie.BO.EndDatum.Value.Year, serie.BO.EndDatum.Value.Month, serie.BO.EndDatum.Value.Day, 0, 0, 0, 0, serie.BO.EndDatum.Value.Offset).AddDays(1).AddSeconds(-1);
                var tempDT = serie.BO.BeginnDatum.AddTicks(-1 * serie.BO.BeginnDatum.TimeOfDay.Ticks); // midnight
                tempDT = tempDT.SetLocalTime(termin.TerminVonTime);
                // As a do-while, the first date is always checked, even if it lies past the end.
                // The appointment's own date is skipped here because WriteTermin has already
                // written it.
                do
                {
                    if (tempDT.Date != termin.TerminVon.Date)
                    {
                        occurences.Add(new Tuple<DateTimeOffset, DateTimeOffset>(tempDT, tempDT.Add(termin.TerminBis - termin.TerminVon)));
                    }

                    tempDT = tempDT.AddDays(serie.BO.T_Alle_N_Tage.Value);
                    // last starts at 1 and counts every date stepped over, skipped ones included.
                    // With Serienanzahl 3 and N 2 the dates are BeginnDatum, +2 and +4 days; if
                    // one of them is the appointment's own date, it is left out but still counted.
                    last++;
                } while ((enddate == null || tempDT < enddate.Value) && (serie.BO.Serienanzahl == null || last <= serie.BO.Serienanzahl.Value));
            }
            else if ((serie.BO.T_Alle_Arbtage != null) && (serie.BO.T_Alle_Arbtage != 0))
            {
                var last = 1;
                var enddate = serie.BO.EndDatum == null ? (DateTimeOffset?)null : new DateTimeOffset(serie.BO.EndDatum.Value.Year, serie.BO.EndDatum.Value.Month, serie.BO.EndDatum.Value.Day, 0, 0, 0, 0, serie.BO.EndDatum.Value.Offset).AddDays(1).AddSeconds(-1);
                var tempDT = serie.BO.BeginnDatum.AddTicks(-1 * serie.BO.BeginnDatum.TimeOfDay.Ticks); // midnight
                tempDT = tempDT.SetLocalTime(termin.TerminVonTime);
                var valid = 0;
                do
                {// must not occur every x days but on working days
                    // Only Saturday and Sunday are excluded.
                    if (tempDT.DayOfWeek != DayOfWeek.Saturday && tempDT.DayOfWeek != DayOfWeek.Sunday)//workday
                    {
                        valid++;
                        // Counting starts with the begin day. With T_Alle_Arbtage 2 and a Monday
                        // start, Tuesday, Thursday and the next Monday are taken.
                        if (((valid) % serie.BO.T_Alle_Arbtage.Value) == 0)
                        {
                            if (tempDT.Date != termin.TerminVon.Date)
                            {
                                occurences.Add(new Tuple<DateTimeOffset, DateTimeOffset>(tempDT, tempDT.Add(termin.TerminBis - termin.TerminVon)));
                            }

                            // Only taken dates count toward Serienanzahl; other workdays and
                            // weekend days do not.
                            last++;
                        }
                    }
                    tempDT = tempDT.AddDays(1);
                } while ((enddate == null || tempDT < enddate.Value) && (serie.BO.Serienanzahl == null || last <= serie.BO.Serienanzahl.Value));
            }
        }

        /// <summary>
        /// Fills the list with the dates of a weekly series on the weekdays that are checked, in
        /// every Nth week. A weekday flag that is null counts as not checked; with no weekday
        /// checked nothing is added.
        /// </summary>
        private void GenerateWochentlich(TerminBO termin, TerminSerieBO serie, List<Tuple<DateTimeOffset, DateTimeOffset>> occurences)
        {
            if ((serie.BO.W_Alle_N_Wochen != null) && (serie.BO.W_Alle_N_Wochen != 0) &&
                new[] { serie.BO.W_Mo, serie.BO.W_Di, serie.BO.W_Mi, serie.BO.W_Do, serie.BO.W_Fr, serie.BO.W_Sa, serie.BO.W_So }.Any(x => x == true))
            {
                var last = 1;
                var enddate = serie.BO.EndDatum == null ? (DateTimeOffset?)null : new DateTimeOffset(serie.BO.EndDatum.Value.Year, serie.BO.EndDatum.Value.Month, serie.BO.EndDatum.Value.Day, 0, 0, 0, 0, serie.BO.EndDatum.Value.Offset).AddDays(1).AddSeconds(-1);
                var tempDT = serie.BO.BeginnDatum.AddTicks(-1 * serie.BO.BeginnDatum.TimeOfDay.Ticks); // midnight
                tempDT = tempDT.SetLocalTime(termin.TerminVonTime);
                // The begin date's week is week 0, and the count rises each time the date steps
                // onto a Monday, so weeks run Monday to Sunday.
                var currentweek = 0;
                do
                {
                    if (serie.BO.W_Mo.GetValueOrDefault() && tempDT.DayOfWeek == DayOfWeek.Monday ||
                        serie.BO.W_Di.GetValueOrDefault() && tempDT.DayOfWeek == DayOfWeek.Tuesday ||
                        serie.BO.W_Mi.GetValueOrDefault() && tempDT.DayOfWeek == DayOfWeek.Wednesday ||
                        serie.BO.W_Do.GetValueOrDefault() && tempDT.DayOfWeek == DayOfWeek.Thursday ||
                        serie.BO.W_Fr.GetValueOrDefault() && tempDT.DayOfWeek == DayOfWeek.Friday ||
                        serie.BO.W_Sa.GetValueOrDefault() && tempDT.DayOfWeek == DayOfWeek.Saturday ||
                        serie.BO.W_So.GetValueOrDefault() && tempDT.DayOfWeek == DayOfWeek.Sunday)

                    {
                        // With W_Alle_N_Wochen 2, a Wednesday start and Monday and Friday checked:
                        // that Friday (week 0) is taken, week 1 is passed over, and the Monday and
                        // Friday of week 2 are taken.
                        if ((currentweek) % serie.BO.W_Alle_N_Wochen.Value == 0)
                        {
                            if (tempDT.Date != termin.TerminVon.Date)
                            {
                                occurences.Add(new Tuple<DateTimeOffset, DateTimeOffset>(tempDT, tempDT.Add(termin.TerminBis - termin.TerminVon)));
                            }
                            // Only checked days in taken weeks count toward Serienanzahl,
                            // including the appointment's own skipped date.
                            last++;
                        }
                    }

                    tempDT = tempDT.AddDays(1);
                    if (tempDT.DayOfWeek == DayOfWeek.Monday)
                    {
                        currentweek++;
                    }
                } while ((enddate == null || tempDT < enddate.Value) && (serie.BO.Serienanzahl == null || last <= serie.BO.Serienanzahl.Value));
            }
        }
    }
}
