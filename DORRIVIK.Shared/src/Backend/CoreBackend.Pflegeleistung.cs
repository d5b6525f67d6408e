/*
 * Keeps care-service records and Combur test results in the local SQLite store and queues matching
 * REST calls on WebQueueProcessor for later sending. Reads take DBLock and join each record with
 * its time entries and linked Pflegebericht rows through its GlobalID, without contacting the
 * server. Writes change the local tables first and then queue a POST plus a GET list refresh that
 * names the POST as its predecessor, so the refresh follows the upload. Each queued call picks its
 * request level and RR type from the account's MaxApiVersion, testing the highest level first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using DORRIVIK.Shared.WebQueue;
using System.Dynamic;
using Zendanix.Belmerel.Shared;

using Zendanix.Belmerel.Shared.REST;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : EDKMBackendBase
    {
        #region Pflegeleistung
        /// <summary>
        /// Queues a GET of one resident's care-service list and returns the queue id from
        /// EnqueueItem, which callers can pass on as a predecessorid. With modifiedsince set, the
        /// query string is empty and the timestamp goes to the queue as the change-since value.
        /// Without it, a full window is requested: with MOB_DaysGeneralPast = 30, DateFrom is
        /// midnight UTC of today's UTC date minus 30 days, written in round-trip "O" format.
        /// </summary>
        private int SchedulePflegeLeistungUpdate(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset? modifiedsince, int? predecessorid = null, Guid? serialgroupid = null, bool mustbedone = false, int prio = 1)
        {
            string query = modifiedsince.HasValue ? string.Empty :
                string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));

            // The checks must run from highest to lowest, because an account at V11 also passes
            // the V3 test and would otherwise get level-3 requests. The level number passed to
            // EnqueueItem always matches the namespace of the RR type.
            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V11)
            {
                return WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                    string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Pflegeleistungs",
                    RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(bewohnerid.ToString())),
                    query,
                   11, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio, EDKMApplicationSource.Application.SprachCode,
                   OperationTypeEnum.PflegeleistungList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeleistungRR), true, null, predecessorid: predecessorid,
                   serialgroupid: serialgroupid, mustbedone: mustbedone);
            }

            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V3)
            {
                return WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                    string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Pflegeleistungs",
                    RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(bewohnerid.ToString())),
                    query,
                   3, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio, EDKMApplicationSource.Application.SprachCode,
                   OperationTypeEnum.PflegeleistungList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level3.PflegeleistungRR), true, null, predecessorid: predecessorid,
                   serialgroupid: serialgroupid, mustbedone: mustbedone);
            }

            // Accounts below V3 fall through to level 1.
            return WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                   string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Pflegeleistungs",
                   RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(bewohnerid.ToString())),
                   query,
                  1, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio, EDKMApplicationSource.Application.SprachCode,
                  OperationTypeEnum.PflegeleistungList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeleistungRR), true, null, predecessorid: predecessorid,
                  serialgroupid: serialgroupid, mustbedone: mustbedone);
        }

        /// <summary>
        /// Reads only the local table and never queues a request, so a record that has not been
        /// synced yet returns GeneralError. Nothing in the body is awaited, so the task has
        /// finished by the time it is returned.
        /// </summary>
        public async Task<ServiceResponse<PflegeleistungBO>> GetPflegeleistung(AccountBO account, MandantBO mandant, Guid Pflegeleistungid)
        {
            PrepareBackendCall();
            lock (EDKMApplicationSource.Application.DBLock)
            {
                var db = EDKMApplicationSource.Application.DB;
                PflegeleistungDefBO def = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == Pflegeleistungid).FirstOrDefault();
                if (def != null)
                {
                    // The enum string is put in a local so that the table query compares
                    // ReferenceFrom against a plain value. If several reports match, only the
                    // first one is attached.
                    string reftype = ReferenceFromEnum.Pflegeleistung.GetStringValue();
                    var zeit = db.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == def.GlobalID).ToList();
                    var eintrag = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == def.GlobalID && x.ReferenceFrom == reftype).ToList();
                    return new ServiceResponse<PflegeleistungBO>(new PflegeleistungBO(def, zeit, eintrag.FirstOrDefault()));
                }
                else
                {
                    //Not found locally
                    return new ServiceResponse<PflegeleistungBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        /// <summary>
        /// Same lookup as the Guid overload, keyed on the local integer ID. Rows created on this
        /// device have negative IDs (see WritePflegeleistung), so negative values are valid here.
        /// </summary>
        public async Task<ServiceResponse<PflegeleistungBO>> GetPflegeleistung(AccountBO account, MandantBO mandant, int Pflegeleistungid)
        {
            PrepareBackendCall();
            lock (EDKMApplicationSource.Application.DBLock)
            {
                var db = EDKMApplicationSource.Application.DB;
                PflegeleistungDefBO def = db.Table<PflegeleistungDefBO>().Where(x => x.ID == Pflegeleistungid).FirstOrDefault();
                if (def != null)
                {
                    string reftype = ReferenceFromEnum.Pflegeleistung.GetStringValue();
                    var zeit = db.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == def.GlobalID).ToList();
                    var eintrag = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == def.GlobalID && x.ReferenceFrom == reftype).ToList();
                    return new ServiceResponse<PflegeleistungBO>(new PflegeleistungBO(def, zeit, eintrag.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<PflegeleistungBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }
        
        /// <summary>
        /// Builds a new record in memory only and stores nothing. WritePflegeleistung later finds
        /// no row for the fresh GlobalID, takes its insert branch and replaces the placeholder ID 0
        /// with a negative local ID.
        /// </summary>
        public async Task<ServiceResponse<PflegeleistungBO>> CreatePflegeleistung(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();
            PflegeleistungDefBO def = new PflegeleistungDefBO();

            def.ID = 0;
            def.GlobalID = Guid.NewGuid();
            def.BewohnerID = bewohnerid;
            def.Zeitpunkt = DateTimeOffset.Now;
            def.Von = DateTimeOffset.Now;
            def.Bis = null;

            // Defaults to table planning with every weekday enabled, a need quantity of 0 and a
            // maximum of 1, open-ended from now.
            def.PlaningType = (int) PlaningTypeEnum.Tabelle;
            def.BedarfMenge = 0.0m;
            def.BedarfMaxMenge = 1.0m;
            def.BedarfBemerkung = string.Empty;
            def.TabelleMo = true;
            def.TabelleDi = true;
            def.TabelleMi = true;
            def.TabelleDo = true;
            def.TabelleFr = true;
            def.TabelleSa = true;
            def.TabelleSo = true;
            def.IsActive = true;
            def.CreatedOn = DateTimeOffset.Now;
            def.CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID;
            def.ModifiedOn = DateTimeOffset.Now;
            def.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID;

            PflegeberichtBO pb = null;
            if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Medikation).GetValueOrDefault() == true)
            {
                // The report is created for ReferenceFromEnum.Pflegeleistung and linked through
                // def.GlobalID. Payload is used directly, so a response without a payload fails on
                // the next line.
                pb = (await CreatePflegeberichtForEntity(account, mandant,
                    bewohnerid, def.Von, def.GlobalID, ReferenceFromEnum.Pflegeleistung)).Payload;

                // The report takes the record's audit fields, so both carry the same creation and
                // modification user and time.
                pb.BO.IsActive = true;
                pb.BO.CreatedOn = def.CreatedOn;
                pb.BO.CreatedBy = def.CreatedBy;
                pb.BO.ModifiedOn = def.ModifiedOn;
                pb.BO.ModifiedBy = def.ModifiedBy;
            }

            // The record starts with no time entries. The report is null when the account setting
            // is off.
            return new ServiceResponse<PflegeleistungBO>(new PflegeleistungBO(def, new List<PflegeleistungTimeEntryDefBO>(), pb?.BO));
        }

        /// <summary>
        /// Stores the record locally and queues its upload, all inside one DBLock section so that
        /// the ID choice, the update or insert, and the rebuilt time entries are not interleaved
        /// with other database users. If a row with the same GlobalID exists it is updated,
        /// otherwise the record is inserted. The returned object holds the stored row and the newly
        /// built time entries.
        /// </summary>
        public async Task<ServiceResponse<PflegeleistungBO>> WritePflegeleistung(AccountBO account, MandantBO mandant,
            PflegeleistungBO itemtowrite, Guid? serialgroupid = null)
        {
            PrepareBackendCall();
            PflegeleistungBO olditem = null;
            PflegeleistungDefBO pldef;
            List<PflegeleistungTimeEntryDefBO> times = new List<PflegeleistungTimeEntryDefBO>();
            PflegeberichtDefBO epitem = null;
            lock (EDKMApplicationSource.Application.DBLock)
            {
                var db = EDKMApplicationSource.Application.DB;
                // Read before anything is written. A null result means no server data for this
                // resident is known, which selects the full DateFrom query for the refresh GET
                // below.
                DateTimeOffset? maxvalidfrom = GetMaxValidityTimestamp(db, typeof(PflegeleistungDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

                pldef = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();

                if (pldef != null) //update
                {
                    var zeit = db.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == pldef.GlobalID).ToList();
                    var ep = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == pldef.GlobalID).ToList().FirstOrDefault();
                    // The snapshot is copied before Merge changes pldef, so olditem keeps the
                    // stored state from before this write and is queued with the POST next to the
                    // new content.
                    olditem = new PflegeleistungBO(pldef.Copy(), zeit, ep);

                    // Merge copies the new values onto the stored row before the version is
                    // raised. The local ID is copied back so the caller's object refers to the
                    // same row.
                    pldef.Merge(itemtowrite.BO);
                    pldef.IncreaseVersion();
                    db.Update(pldef);
                    itemtowrite.BO.ID = pldef.ID;
                }
                else //insert
                {
                    // Local-only rows get IDs below zero, each one lower than the current minimum.
                    // If the minimum is -3 the new ID is -4. If it is 5 the computed 4 is forced
                    // to -1, and an empty table or a minimum of 0 also gives -1. A new ID can
                    // therefore never match an existing positive ID.
                    int newid = 0;
                    if (db.Table<PflegeleistungDefBO>().Count() > 0)
                        newid = db.Table<PflegeleistungDefBO>().Min(x => x.ID) - 1;

                    if (newid >= 0) newid = -1;
                    // The insert uses a clone, so the caller's object keeps its own ID and version
                    // info.
                    pldef = itemtowrite.BO.Clone();
                    pldef.ID = newid;
                    pldef.ResetVersionInfo();
                    db.Insert(pldef);
                }

                // Time entries are fully replaced rather than merged. Every stored entry for this
                // record is deleted and rebuilt from the plan descriptor, so entries removed in
                // the editor disappear.
                foreach (var a in db.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == pldef.GlobalID))
                    db.Delete(a);

                // Only table planning produces time entries. For any other planning type the
                // record is left with none, and rows with a quantity of zero are skipped.
                if (itemtowrite.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
                {
                    foreach (var a in itemtowrite.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != decimal.Zero))
                    {
                        PflegeleistungTimeEntryDefBO add = new PflegeleistungTimeEntryDefBO();
                        add.GlobalID = Guid.NewGuid();
                        // The ID comes from the descriptor row, while GlobalID is new on each
                        // write, so the GlobalIDs of time entries change with every save.
                        add.ID = a.ID;
                        add.PflegeleistungGuid = pldef.GlobalID;
                        add.SchichtID = a.SchichtID;
                        add.Von = a.Von;
                        add.Bis = a.Bis;
                        add.Menge = a.Menge;
                        add.ZeitPunkt = a.Zeitpunkt;
                        times.Add(add);
                    }
                }

                foreach (var a in times)
                    db.Insert(a);

                // Same window rule as in SchedulePflegeLeistungUpdate, keyed on this resident's
                // validity timestamp.
                string query = maxvalidfrom.HasValue ? string.Empty :
                    string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));

                int qid;
                // Unlike the list scheduler there are only two levels here: accounts at V11 or
                // above send level-11 bodies, all others level 1. The POST carries the new content
                // and, for an update, the serialized previous state. For an insert it carries the
                // NewContentCreated marker in that slot.
                if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V11)
                {
                    qid = WebQueueProcessor.Current.EnqueueItem(HttpMethod.Post,
                        string.Format("/DACs/{0}/Mandants/{1}/Pflegeleistungs",
                        RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID)),
                        string.Empty,
                       11, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password,
                       null, 1, EDKMApplicationSource.Application.SprachCode,
                       OperationTypeEnum.PflegeleistungUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeleistungRR),
                       false, null, RESTUtil.SerializeToJson(DORRIVIK.Shared.Backend.RR.V1_Level11.RRFactory.GetPflegeleistungRR(itemtowrite)),
                       olditem == null ? WebQueueProcessor.NewContentCreated : RESTUtil.SerializeToJson(DORRIVIK.Shared.Backend.RR.V1_Level11.RRFactory.GetPflegeleistungRR(olditem)), null,
                       pldef.GlobalID, serialgroupid, false);

                    // The list refresh names the POST as its predecessor request, so the server
                    // copy is only re-read after the update request. mustbedone is always true
                    // here.
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                        string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Pflegeleistungs",
                        RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())),
                        query,
                       11, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidfrom, 1, EDKMApplicationSource.Application.SprachCode,
                       OperationTypeEnum.PflegeleistungList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeleistungRR), true, null, predecessorid: qid,
                       mustbedone: true);

                    // Returns from inside the lock, so the level-1 requests below are not queued
                    // for V11 accounts.
                    return new ServiceResponse<PflegeleistungBO>(new PflegeleistungBO(pldef, times, epitem));
                }

                // Level-1 upload for accounts below V11, with the same body and old-content rules
                // as the V11 branch.
                int qid2 = WebQueueProcessor.Current.EnqueueItem(HttpMethod.Post,
                        string.Format("/DACs/{0}/Mandants/{1}/Pflegeleistungs",
                        RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID)),
                        string.Empty,
                       1, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password,
                       null, 1, EDKMApplicationSource.Application.SprachCode,
                       OperationTypeEnum.PflegeleistungUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeleistungRR),
                       false, null, RESTUtil.SerializeToJson(DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetPflegeleistungRR(itemtowrite)),
                       olditem == null ? WebQueueProcessor.NewContentCreated : RESTUtil.SerializeToJson(DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetPflegeleistungRR(olditem)), null,
                       pldef.GlobalID, serialgroupid, false);

                // As with V11, this refresh waits on the POST through its queue id and must
                // complete.
                WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                    string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Pflegeleistungs",
                    RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())),
                    query,
                   1, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidfrom, 1, EDKMApplicationSource.Application.SprachCode,
                   OperationTypeEnum.PflegeleistungList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeleistungRR), true, null, predecessorid: qid2,
                   mustbedone: true);
            }
            // Returns the local state at once. The queued POST and GET run later, and their
            // results are not part of this response.
            return new ServiceResponse<PflegeleistungBO>(new PflegeleistungBO(pldef, times, epitem));

        }

        #endregion

        #region Comburtest
        /// <summary>
        /// Returns this resident's locally stored Combur tests at once. In occasionally-connected
        /// mode it also queues a server GET to refresh the table, and this response does not wait
        /// for it.
        /// </summary>
        public async Task<ServiceResponse<List<ComburTestBO>>> GetComburTestList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();

            DateTimeOffset? maxvalidfrom = null;
            List<ComburTestBO> result = new List<ComburTestBO>();

            // Local rows count back MOB_DaysComburtestPast whole days from the current time. The
            // server query below counts back from midnight UTC, so the two windows can
            // differ by part of a day.
            DateTimeOffset datefrom = DateTimeOffset.Now - new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysComburtestPast, 0, 0, 0);

            lock (EDKMApplicationSource.Application.DBLock)
            {
                var db = EDKMApplicationSource.Application.DB;
                maxvalidfrom = GetMaxValidityTimestamp(db, typeof(ComburTestDefBO), $"BewohnerID={bewohnerid}");

                // Rows with negative IDs are kept whatever their date, so entries created on this
                // device stay visible even when they are older than the window.
                var tquery = db.Table<ComburTestDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.ComburTestDatum >= datefrom || x.ID < 0));
                if (onlyactive)
                    tquery = tquery.Where(x => x.IsActive);

                foreach (var a in tquery.ToList())
                {
                    // The reference string is looked up again for each row. Each test gets the
                    // first matching report, or null.
                    string reftype = ReferenceFromEnum.ComburTest.GetStringValue();
                    var ep = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == a.GlobalID && x.ReferenceFrom == reftype).ToList();
                    result.Add(new ComburTestBO(a, ep.FirstOrDefault()));
                }
            }

            // The response is built before any request is queued, so it holds only local data.
            ServiceResponse<List<ComburTestBO>> localresult = new ServiceResponse<List<ComburTestBO>>(result);

            // In any other connection mode no refresh is queued and only local data is returned.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                string query = maxvalidfrom.HasValue ? string.Empty :
                    string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysComburtestPast));

                // mustbedone is true only when no validity timestamp exists for this resident, so
                // only the first full load is marked as required. Accounts at V12 or above use
                // level-12 RR types, all others level 1.
                if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12)
                {
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                        string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/ComburTests",
                        RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(bewohnerid.ToString())),
                        query,
                       12, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidfrom, 1, EDKMApplicationSource.Application.SprachCode,
                       OperationTypeEnum.ComburTestList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level12.ComburTestRR), true, null, mustbedone: maxvalidfrom == null);
                }
                else
                {
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                       string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/ComburTests",
                       RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(bewohnerid.ToString())),
                       query,
                      1, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidfrom, 1, EDKMApplicationSource.Application.SprachCode,
                      OperationTypeEnum.ComburTestList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.ComburTestRR), true, null, mustbedone: maxvalidfrom == null);
                }
            }

            return localresult;
        }

        #endregion
    }
}
