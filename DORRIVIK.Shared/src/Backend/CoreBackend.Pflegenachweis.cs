/*
 * Keeps the local SQLite table of Pflegenachweis rows in step with the server: rows are read,
 * written and deleted under the shared DBLock, and REST requests are queued through
 * WebQueueProcessor instead of being sent directly. The current account's MaxApiVersion picks the
 * API level (11, 3 or 1) and the matching request/response class. A write updates or inserts the
 * local row first, then queues a POST with the new JSON and a backup of the previous state,
 * followed by a list GET chained to that POST. Rows created locally get negative IDs. The
 * retention cleanup deletes only positive IDs, and MOB_DaysPflegenachweisPast sets both the
 * cleanup cutoff and the first download window.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend
    {
        #region Pflegenachweis

        /// <summary>
        /// Queues a GET of one resident's Pflegenachweis list and returns the queue item id from
        /// EnqueueItem. The three branches differ only in API level, response type and chaining.
        /// Level 11 and level 3 forward predecessorid and serialgroupid. The level 1 branch passes
        /// null for both. prio defaults to 1, while the preload below queues with 3. modifiedsince
        /// is handed to the queue unchanged, so the caller decides between an incremental and a
        /// full download.
        /// </summary>
        int SchedulePflegenachweisUpdate(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset? modifiedsince, int? predecessorid = null, Guid? serialgroupid = null, bool mustbedone = false, int prio = 1)
        {
            // Branches are checked from the highest version down. For example, MaxApiVersion V11
            // or above takes level 11, V3 up to below V11 takes level 3, and anything lower falls
            // through to level 1.
            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V11)
            {
                HttpMethod method = HttpMethod.Get;
                string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/Pflegenachweiss";
                string query = string.Empty;
                // A known modifiedsince means an incremental request with an empty query; without
                // it the request asks for active records from today minus
                // MOB_DaysPflegenachweisPast days, as UTC midnight in round-trip format.
                if (modifiedsince != null)
                    query = string.Empty;
                else
                    query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysPflegenachweisPast):O}";
                // The same language code, login and password from the current application state
                // are placed on the queued item in every branch.
                string langCode = EDKMApplicationSource.Application.SprachCode;
                int apilevel = 11;

                return WebQueueProcessor.Current.EnqueueItem(method, url, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio,
                    langCode, OperationTypeEnum.PflegenachweisList, typeof(RR.V1_Level11.PflegenachweisRR), true,
                    null, null, null, predecessorid, null, serialgroupid, mustbedone);
            }
            else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V3)
            {
                HttpMethod method = System.Net.Http.HttpMethod.Get;
                string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/Pflegenachweiss";
                string query = string.Empty;
                if (modifiedsince != null)
                    query = string.Empty;
                else
                    query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysPflegenachweisPast):O}";
                string langCode = EDKMApplicationSource.Application.SprachCode;
                int apilevel = 3;

                return WebQueueProcessor.Current.EnqueueItem(method, url, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio,
                    langCode, OperationTypeEnum.PflegenachweisList, typeof(RR.V1_Level3.PflegenachweisRR), true,
                    null, null, null, predecessorid, null, serialgroupid, mustbedone);
            }
            else
            {
                HttpMethod method = System.Net.Http.HttpMethod.Get;
                string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/Pflegenachweiss";
                string query = string.Empty;
                if (modifiedsince != null)
                    query = string.Empty;
                else
                    query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysPflegenachweisPast):O}";
                string langCode = EDKMApplicationSource.Application.SprachCode;
                int apilevel = 1;

                // In this branch the predecessor and serial group arguments are null regardless of
                // what the caller passed, so the GET is not chained to other queue items.
                return WebQueueProcessor.Current.EnqueueItem(method, url, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio,
                    langCode, OperationTypeEnum.PflegenachweisList, typeof(RR.V1_Level1.PflegenachweisRR), true,
                    null, null, null, null, null, null, mustbedone);

            }
        }

        /// <summary>
        /// Removes old rows from the local table in five statements under one lock, all with the
        /// same cutoff. No request is queued. Every statement requires ID &gt; 0, so locally
        /// created rows with negative IDs stay until they are handled elsewhere.
        /// </summary>
        public async Task<ServiceResponse> CleanupPflegenachweis()
        {
            // The cutoff is UTC midnight of today's UTC date minus MOB_DaysPflegenachweisPast
            // days. With a setting of 7, every row whose SollVon lies before midnight seven days
            // ago is a candidate.
            DateTime datefrom = DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysPflegenachweisPast);


            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // Deletes old rows whose linked Pflegeleistung has a VerlaufIntervall below 2 or
                // null. The inner join means rows without a matching PflegeleistungDefBO row are
                // not touched by this statement.
                db.Execute(
                   "DELETE FROM PflegenachweisDefBO WHERE ID IN (SELECT PN.ID FROM PflegenachweisDefBO PN INNER JOIN PflegeleistungDefBO PL ON PN.PflegeleistungID = PL.ID WHERE PN.SollVon < ? AND (PL.VerlaufIntervall < 2 OR PL.VerlaufIntervall IS NULL) AND PN.ID > 0)", datefrom);
             
                // For plans with VerlaufIntervall above 1, this statement keeps the newest old row
                // per PflegeleistungID and deletes the older ones. Example: old rows at 30, 20 and
                // 10 days back, with a cutoff at 14 days. MaxSollVon is the 20-day row, so only
                // the 30-day row goes and the 10-day row is untouched.
                StringBuilder sb=new StringBuilder();
                sb.Append("DELETE FROM PflegenachweisDefBO WHERE ID IN (");
                sb.Append("SELECT PN.ID FROM PflegenachweisDefBO PN INNER JOIN ");
                sb.Append("(SELECT PN.PflegeleistungID, MAX(PN.SollVon) AS MaxSollVon FROM PflegenachweisDefBO PN INNER JOIN PflegeleistungDefBO PL ON PN.PflegeleistungID = PL.ID WHERE PL.VerlaufIntervall > 1 AND PN.SollVon < ? AND PN.ID > 0 GROUP BY PN.PflegeleistungID) XX ");
                sb.Append("ON PN.PflegeleistungID = XX.PflegeleistungID WHERE PN.SollVon < XX.MaxSollVon AND PN.ID > 0)");

                db.Execute(sb.ToString(), datefrom);

                // The last three statements remove old rows tied to a MedikationID, VerordnungID
                // or InjektionID by SollVon alone, whatever their Pflegeleistung link.
                db.Execute("DELETE FROM PflegenachweisDefBO WHERE SollVon < ? AND MedikationID IS NOT NULL AND ID > 0", datefrom);
                db.Execute("DELETE FROM PflegenachweisDefBO WHERE SollVon < ? AND VerordnungID IS NOT NULL AND ID > 0", datefrom);
                db.Execute("DELETE FROM PflegenachweisDefBO WHERE SollVon < ? AND InjektionID IS NOT NULL AND ID > 0", datefrom);
            }
            return new ServiceResponse();
        }

        /// <summary>
        /// Deletes a resident's rows whose ModifiedOn is on or after the start of the given day.
        /// The range has no upper bound, so rows modified on later days go as well.
        /// </summary>
        public async Task<ServiceResponse> DeletePflegenachweisDay(int bewohnerid, DateTimeOffset d)
        {
            // Truncates d to midnight while keeping its offset. For example, 14:30 at +02:00
            // becomes 00:00 at +02:00 on the same date.
            d = new DateTimeOffset(d.Year, d.Month, d.Day, 0, 0, 0, d.Offset);

            lock (EDKMApplicationSource.Application.DBLock)
            {
                // Nothing is queued to the server, and rows with negative IDs are included.
                EDKMApplicationSource.Application.DB.Execute("DELETE FROM PflegenachweisDefBO WHERE BewohnerID = ? AND ModifiedOn>= ?", bewohnerid, d);
            }

            return new ServiceResponse();
        }

        /// <summary>
        /// Deletes every local row of the resident, including locally created ones with negative
        /// IDs, and leaves linked PflegeberichtDefBO rows in place.
        /// </summary>
        public async Task<ServiceResponse> DeletePflegenachweisForBW(int bewohnerid)
        {
            lock (EDKMApplicationSource.Application.DBLock)
            {
                EDKMApplicationSource.Application.DB.Execute("DELETE FROM PflegenachweisDefBO WHERE BewohnerID = ?", bewohnerid);
            }

            return new ServiceResponse();
        }



        /// <summary>
        /// Looks the row up by GlobalID and wraps it together with its first linked Pflegebericht.
        /// A missing row gives GeneralError instead of a null payload. account and mandant are not
        /// used in the lookup.
        /// </summary>
        public async Task<ServiceResponse<PflegenachweisBO>> GetPflegenachweis(AccountBO account, MandantBO mandant, Guid globalid)
        {
            PrepareBackendCall();

            ServiceResponse<PflegenachweisBO> retval = null;
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                PflegenachweisDefBO pn = db.Table<PflegenachweisDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                if (pn != null)
                {
                    string reftype = ReferenceFromEnum.Pflegenachweis.GetStringValue();
                    // Only reports whose ReferenceFrom equals the Pflegenachweis reference string
                    // are taken. If several match, only the first reaches the result, and none
                    // gives a null report.
                    List<PflegeberichtDefBO> pflegeberichts = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == pn.GlobalID && x.ReferenceFrom == reftype).ToList();
                    retval = new ServiceResponse<PflegenachweisBO>(new PflegenachweisBO(pn, pflegeberichts.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<PflegenachweisBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }

            return retval;
        }

        /// <summary>
        /// Builds a new, unsaved row in memory. Nothing is written to the database or queued;
        /// WritePflegenachweis later inserts it because its GlobalID is not found there.
        /// </summary>
        public async Task<ServiceResponse<PflegenachweisBO>> CreatePflegenachweis(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();
            PflegenachweisDefBO newbo = new PflegenachweisDefBO()
            {
                ID = 0,
                GlobalID = Guid.NewGuid(),
                BewohnerID = bewohnerid,
                ZeitVon = DateTimeOffset.Now.FloorToMinutes(),
                PflegeDauer = 0,
                IsActive = true,
                CreatedOn = DateTimeOffset.Now,
                CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID,
                ModifiedOn = DateTimeOffset.Now,
                ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID
            };
            // ZeitBis is copied after the initializer because the initializer cannot read
            // newbo.ZeitVon. This gives a zero-length span that matches PflegeDauer 0.
            newbo.ZeitBis = newbo.ZeitVon;

            return new ServiceResponse<PflegenachweisBO>(new PflegenachweisBO(newbo, null));
        }

        /// <summary>
        /// Stores the item locally and, unless sendtoserver is false, queues a POST plus a chained
        /// list GET. The local update happens first and inside the lock, while the queueing runs
        /// after the lock is released. With sendtoserver false the row is stored without touching
        /// version info, which suits applying data that already came from the server.
        /// </summary>
        public async Task<ServiceResponse<PflegenachweisBO>> WritePflegenachweis(AccountBO account, MandantBO mandant, PflegenachweisBO itemtowrite, Guid? serialgroupid = null, bool sendtoserver = true)
        {
            PrepareBackendCall();

            PflegenachweisDefBO item_def;
            PflegenachweisBO pnb_last = null;
            PflegeberichtDefBO pbdef = null;
            DateTimeOffset? maxts;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // maxts is read before this row is written, so it reflects the resident's stored
                // rows as they were before this change.
                maxts = GetMaxValidityTimestamp(db, typeof(PflegenachweisDefBO), $"BewohnerID={itemtowrite.BewohnerID.ToString()}");
                item_def = db.Table<PflegenachweisDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();

                if (item_def != null)
                {
                    PflegeberichtDefBO pbdef_last = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList().FirstOrDefault();
                    // A copy of the stored row and its report is kept before Merge changes
                    // item_def. It becomes the backup JSON queued with the POST.
                    pnb_last = new PflegenachweisBO(item_def.Copy(), pbdef_last);
                    item_def.Merge(itemtowrite.BO);
                    if (sendtoserver)
                        item_def.IncreaseVersion();
                    db.Update(item_def);
                    // Gives the caller's object the local ID of the existing row, so it can be
                    // matched to the stored row.
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // New local rows get IDs below zero, one less than the current minimum.
                    // Example: with a minimum of -3 the new ID is -4. With a minimum of 5 the
                    // result 4 is forced to -1, and an empty table also gives -1.
                    int id = 0;
                    if (db.Table<PflegenachweisDefBO>().ToList().FirstOrDefault() != null)
                        id = db.Table<PflegenachweisDefBO>().Min(x => x.ID) - 1;
                    if (id >= 0)
                        id = -1;

                    // The clone is inserted with the negative ID, so itemtowrite.BO itself is not
                    // stored and keeps its own ID value.
                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = id;
                    if (sendtoserver)
                        item_def.ResetVersionInfo();

                    db.Insert(item_def);
                }

                // The linked report is updated before pbdef is read, so the returned object
                // carries the report as stored after this write.
                UpdateLinkedPB(db, itemtowrite, ReferenceFromEnum.Pflegenachweis);
                string reftyp = ReferenceFromEnum.Pflegenachweis.GetStringValue();
                pbdef = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
            }

            if (sendtoserver)
            {
                HttpMethod method = System.Net.Http.HttpMethod.Post;
                // A new row has no previous state, so the backup stays the NewContentCreated
                // marker unless an older row was captured in pnb_last.
                string backupcontent = WebQueueProcessor.NewContentCreated;
                int prio;

                // Versions V3 and above use the level 3 classes. The level 11 type used for
                // downloads in SchedulePflegenachweisUpdate is not used for writes.
                if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V3)
                {
                    RR.V1_Level3.PflegenachweisRR rr = RR.V1_Level3.RRFactory.GetPflegenachweisRR(itemtowrite);
                    if (itemtowrite.Pflegebericht != null)
                        rr.Pflegebericht = RR.V1_Level3.RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
                    if (pnb_last != null)
                    {
                        RR.V1_Level3.PflegenachweisRR backuprr = RR.V1_Level3.RRFactory.GetPflegenachweisRR(pnb_last);
                        if (pnb_last.Pflegebericht != null)
                            backuprr.Pflegebericht = RR.V1_Level3.RRFactory.GetPflegeberichtRR(pnb_last.Pflegebericht);
                        backupcontent = backuprr.SerializeToJson();
                    }

                    string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Pflegenachweiss";
                    string query = string.Empty;
                    string langCode = EDKMApplicationSource.Application.SprachCode;
                    string body = rr.SerializeToJson();
                    int apilevel = 3;
                    prio = 1;
                    // The POST is queued with no predecessor but in the caller's serial group. It
                    // passes the item's GlobalID and carries both the new body and the backup
                    // content.
                    int newwqid = WebQueueProcessor.Current.EnqueueItem(method, url, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, null, prio,
                        langCode, OperationTypeEnum.PflegenachweisUpdate, typeof(RR.V1_Level3.PflegenachweisRR), false,
                        null, body, backupcontent,
                        null, rr.GlobalID, serialgroupid, false);

// download after post
url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{itemtowrite.BewohnerID.ToString().EncodeURLString()}/Pflegenachweiss";
                    
                    // With no stored timestamp for this resident a full list is requested, limited
                    // to active records from the configured number of past days; otherwise the
                    // empty query together with maxts requests only later changes.
                    if (maxts!=null)
                    query = string.Empty;
                    else
                        query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysPflegenachweisPast):O}";

                    // Chained to the POST through newwqid and flagged true in the last argument.
                    // The resident's list is fetched after the upload, and on an incremental
                    // request it starts from maxts.
                    WebQueueProcessor.Current.EnqueueItem(System.Net.Http.HttpMethod.Get, url, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxts, prio,
                        langCode, OperationTypeEnum.PflegenachweisList, typeof(RR.V1_Level3.PflegenachweisRR), true, null, null, null, newwqid, null, null,true);

                }
                else
                {
                    // The level 1 path mirrors the level 3 one: the same backup handling, POST and
                    // chained GET, with level 1 classes and apilevel 1.
                    RR.V1_Level1.PflegenachweisRR rr = RR.V1_Level1.RRFactory.GetPflegenachweisRR(itemtowrite);
                    if (itemtowrite.Pflegebericht != null)
                        rr.Pflegebericht = RR.V1_Level1.RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
                    if (pnb_last != null)
                    {
                        RR.V1_Level1.PflegenachweisRR backuprr = RR.V1_Level1.RRFactory.GetPflegenachweisRR(pnb_last);
                        if (pnb_last.Pflegebericht != null)
                            backuprr.Pflegebericht = RR.V1_Level1.RRFactory.GetPflegeberichtRR(pnb_last.Pflegebericht);
                        backupcontent = backuprr.SerializeToJson();
                    }

                    string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Pflegenachweiss";
                    string query = string.Empty;
                    string langCode = EDKMApplicationSource.Application.SprachCode;
                    string body = rr.SerializeToJson();
                    int apilevel = 1;
                    prio = 1;
                    int newwqid = WebQueueProcessor.Current.EnqueueItem(method, url, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, null, prio,
                        langCode, OperationTypeEnum.PflegenachweisUpdate, typeof(RR.V1_Level1.PflegenachweisRR), false,
                        null, body, backupcontent,
                        null, rr.GlobalID, serialgroupid, false);

                    // download after post
                    url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{itemtowrite.BewohnerID.ToString().EncodeURLString()}/Pflegenachweiss";
                    if (maxts != null)
                        query = string.Empty;
                    else
                        query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysPflegenachweisPast):O}";

                    // As in the level 3 branch, this GET waits on the POST item newwqid and
                    // carries no serial group.
                    WebQueueProcessor.Current.EnqueueItem(System.Net.Http.HttpMethod.Get, url, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxts, prio,
                        langCode, OperationTypeEnum.PflegenachweisList, typeof(RR.V1_Level1.PflegenachweisRR), true, null, null, null, newwqid, null, null, true);
                }


            }

            // Returns item_def, which after an update holds the merged values, with its linked
            // report.
            return new ServiceResponse<PflegenachweisBO>(new PflegenachweisBO(item_def, pbdef));
        }

        public async Task<ServiceResponse<bool>> GetPNVerlaufNeed(AccountBO account, MandantBO mandant, PflegenachweisBO pn)
        {
            // Built once: the Verlauf rule over the plan's interval and the earlier notes is
            // IsPflegenachweisObsolete (CoreBackend.PflegenachweisObsoletePflegeleistungList.cs); a Verlauf is needed where the note is not
            // obsolete.
            var obsolete = await this.IsPflegenachweisObsolete(pn);
            // An error response from the check is returned as it is. Otherwise the payload is
            // inverted: obsolete true yields false, and obsolete false yields true.
            return obsolete.HasError ? obsolete : new ServiceResponse<bool>(!obsolete.Payload);
        }

        /// <summary>
        /// Deletes the row with the given GlobalID and its linked Pflegebericht rows in one
        /// transaction. Nothing is queued to the server. An unknown GlobalID still returns true.
        /// </summary>
        public async Task<ServiceResponse<bool>> RemovePflegenachweis(AccountBO account, MandantBO mandant, Guid globalid)
        {
            PrepareBackendCall();
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                try
                {
                    db.BeginTransaction();
                    PflegenachweisDefBO pnbo = db.Table<PflegenachweisDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                    if (pnbo != null)
                    {
                        string reftyp = ReferenceFromEnum.Pflegenachweis.GetStringValue();
                        // Linked reports are deleted before the row itself, and only those with
                        // the Pflegenachweis reference type.
                        List<PflegeberichtDefBO> pflegeberichts = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == globalid && x.ReferenceFrom == reftyp).ToList();
                        foreach (PflegeberichtDefBO pflegeberichtDefBO in pflegeberichts)
                        {
                            db.Delete(pflegeberichtDefBO);
                        }

                        db.Delete(pnbo);
                    }
                }
                catch
                {
                    // Any exception inside the try rolls back the reports already deleted and
                    // reports GeneralError.
                    db.Rollback();
                    return new ServiceResponse<bool>(ServiceErrorCodeEnum.GeneralError);
                }
                finally
                {
                    // After Rollback the connection is no longer in a transaction, so this Commit
                    // only runs on the success path.
                    if (db.IsInTransaction)
                        db.Commit();
                }
            }

            return new ServiceResponse<bool>(true);
        }

        /// <summary>
        /// Queues downloads for each listed resident. An empty list queues nothing and still
        /// returns success. login and password are not used, because each Schedule call reads the
        /// credentials from the current user. All the queueing happens while the lock is held.
        /// </summary>
        public async Task<ServiceResponse> SchedulePflegenachweisPreload(AccountBO account, MandantBO mandant, string login, string password, List<int> bwids)
        {
            PrepareBackendCall();
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;

                foreach (int bw in bwids)
                {
                    DateTimeOffset? ts = GetMaxValidityTimestamp(db, typeof(MedikationDefBO), $"BewohnerID={bw.ToString()}");
                    // One serial group per resident ties that resident's five downloads together,
                    // and each of them is queued with priority 3.
                    Guid serialgroupid = Guid.NewGuid();

                    // Each data type gets its own stored timestamp. A null timestamp makes the
                    // Schedule call request a full download instead of an incremental one.
                    ScheduleMedikationUpdate(account, mandant, bw, ts, null, serialgroupid, false, 3);
                    ts = GetMaxValidityTimestamp(db, typeof(VerordnungDefBO), $"BewohnerID={bw.ToString()}");
                    ScheduleVerordnungUpdate(account, mandant, bw, ts, null, serialgroupid, false, 3);
                    ts = GetMaxValidityTimestamp(db, typeof(InjektionDefBO), $"BewohnerID={bw.ToString()}");
                    ScheduleInjektionUpdate(account, mandant, bw, ts, null, serialgroupid, false, 3);
                    ts = GetMaxValidityTimestamp(db, typeof(PflegeleistungDefBO), $"BewohnerID={bw.ToString()}");
                    SchedulePflegeLeistungUpdate(account, mandant, bw, ts, null, serialgroupid, false, 3);
                    ts = GetMaxValidityTimestamp(db, typeof(PflegenachweisDefBO), $"BewohnerID={bw.ToString()}");
                    // Pflegenachweis is queued last, after Medikation, Verordnung, Injektion and
                    // Pflegeleistung, using the shared serial group and priority 3.
                    SchedulePflegenachweisUpdate(account, mandant, bw, ts, null, serialgroupid, false, 3);
                }
            }
            return new ServiceResponse();
        }

        /// <summary>
        /// Forwards to GetPflegeLeistungsForBewohner with account and mandant passed last. No
        /// PrepareBackendCall or database lock is taken here.
        /// </summary>
        public async Task<ServiceResponse<List<PflegeleistungBO>>> GetPflegeleistungList(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset validfrom, DateTimeOffset validto, string planungtyp, bool onlyactive)
        {
            return await GetPflegeLeistungsForBewohner(bewohnerid, validto, validfrom, planungtyp, onlyactive, account, mandant);
        }


        #endregion Pflegenachweise   
    }
}
