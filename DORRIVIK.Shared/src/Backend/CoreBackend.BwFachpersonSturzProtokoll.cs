/*
 * Serves three kinds of resident-linked records (BwFachperson, SturzProtokoll, Pflegenachweis)
 * from the local SQLite database first, and uses WebQueueProcessor to queue server requests that
 * sync those records. Every database read or write happens while holding Application.DBLock, and
 * queue entries are added only after the lock is released. Reads return local rows at once; in
 * occasionally-connected mode they also queue a GET that fetches either a delta or a full list,
 * depending on whether synced rows already exist. Writes merge into an existing row or insert a
 * new row with a negative ID, then queue a POST that carries undo content, followed by a list
 * refresh chained to that POST. Fall protocols carry an optional linked Pflegebericht, found by
 * the record's GlobalID and reference type and written through WritePflegebericht after the POST
 * is queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using System.Data.SqlTypes;
using SQLite;
using static DORRIVIK.Shared.DORRIVIKApplicationSource;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using System.Runtime;

namespace DORRIVIK.Shared.Backend
{
	/// <summary>
	/// CoreBackend implementation..
	/// </summary>
	public partial class CoreBackend : DORRIVIKBackendBase
	{
        #region BwFachperson
        /// <summary>
        /// Gets a list of bw fachpersonen
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="bewohnerid">The bewohner ID.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <returns>A list of BwFachperson objects.</returns>
        public async Task<ServiceResponse<List<BwFachpersonBO>>> GetBwFachpersonList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            this.PrepareBackendCall();
            DateTimeOffset? maxdatetime = null;

            List<BwFachpersonBO> list = new List<BwFachpersonBO>();

            lock (Application.DBLock)
            {
                var dbconn = Application.DB;

                // maxdatetime is the newest validity timestamp stored for this resident's rows;
                // null means nothing has been synced yet, and that switches the queued request
                // below from a delta fetch to a full fetch.
                maxdatetime = GetMaxValidityTimestamp(dbconn, typeof(BwFachpersonDefBO), String.Format("BewohnerID={0}", bewohnerid));
                // The query is composed lazily, so the optional IsActive filter is added to the
                // same SQL before ToList runs it.
                var query = dbconn.Table<BwFachpersonDefBO>().Where(x => x.BewohnerID == bewohnerid);
                if (onlyactive)
                {
                    query = query.Where(x => x.IsActive);
                }
                // Materializing with ToList inside the lock means all reading of the connection
                // finishes before another caller can take the lock.
                foreach (var BwFachperson in query.ToList())
                {
                    list.Add(new BwFachpersonBO(BwFachperson));
                }
            }

            // The response holds local data only; the refresh queued below does not change what
            // this call returns.
            var ret = new ServiceResponse<List<BwFachpersonBO>>(list);

            if (Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // Example: with no synced rows, maxdatetime is null, so the query is
                // "OnlyActive=true", modifiedsince is null and mustbedone is true; once a
                // timestamp exists, the query is empty and only changes since that time are
                // requested, with mustbedone false.
                WebQueueProcessor.Current.EnqueueItem(method: HttpMethod.Get, path: $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/BwFachpersons",
                    query: (maxdatetime.HasValue ? String.Empty : "OnlyActive=true"),
                      username: Application.CurrentUser.BO.Login, password: Application.CurrentUser.BO.Password, modifiedsince: maxdatetime, language: Application.SprachCode, apilevel: 1, operationtype: OperationTypeEnum.BwFachpersonList, resulttype: typeof(BwFachpersonRR), priority: 1,
                      resultislist: true, mustbedone: !maxdatetime.HasValue);
            }

            return ret;
        }

        /// <summary>
        /// Gets a specified bw fachperson.
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="globalid">The GlobalID of the bw fachperson to get.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <returns>The BwFachperson object.</returns>
        public async Task<ServiceResponse<BwFachpersonBO>> GetBwFachperson(AccountBO account, MandantBO mandant, Guid globalid)
        {
            this.PrepareBackendCall();
            lock (Application.DBLock)
            {
                var dbconn = Application.DB;

                // Lookup is by GlobalID because it is fixed at creation, while ID can be a
                // negative local value given by WriteBwFachperson.
                var BwFachpersonDef = dbconn.Table<BwFachpersonDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                if (BwFachpersonDef != null)
                {
                    return new ServiceResponse<BwFachpersonBO>(new BwFachpersonBO(BwFachpersonDef));
                }
                else
                    return new ServiceResponse<BwFachpersonBO>(ServiceErrorCodeEnum.GeneralError);
            }
        }

        /// <summary>
        /// Creates a new bw fachperson object, doesn't save to database.
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <param name="bewohnerid">ID of the associated Bewohner.</param>
        /// <returns>A BwFachpersonBO object.</returns>
        public async Task<ServiceResponse<BwFachpersonBO>> CreateBwFachperson(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            this.PrepareBackendCall();

            var ret = new BwFachpersonDefBO();

            // ID 0 only marks the object as not yet stored; WriteBwFachperson chooses insert or
            // update by GlobalID, not by this ID.
            ret.ID = 0;
            // A fresh GUID matches no stored row, so the first write of this object takes the
            // insert branch.
            ret.GlobalID = Guid.NewGuid();

            ret.BewohnerID = bewohnerid;

            ret.IsActive = true;

            // Created and Modified are both stamped with the current time and the current user's
            // ID.
            ret.CreatedOn = DateTimeOffset.Now;
            ret.CreatedBy = Application.CurrentUser.BO.ID;

            ret.ModifiedOn = DateTimeOffset.Now;
            ret.ModifiedBy = Application.CurrentUser.BO.ID;

            // Nothing is stored or queued here; the caller must pass the result to
            // WriteBwFachperson to persist it.
            return (new ServiceResponse<BwFachpersonBO>(new BwFachpersonBO(ret)));
        }

        /// <summary>
        /// Writes a BwFachperson to the local database.
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <param name="itemtowrite">The object to write.</param>
        /// <param name="serialgroupid">The optional serial group of the queued items.</param>
        /// <returns>The (new?) BwFachpersonBO.</returns>
        public async Task<ServiceResponse<BwFachpersonBO>> WriteBwFachperson(AccountBO account, MandantBO mandant, BwFachpersonBO itemtowrite, Guid? serialgroupid = null)
        {
            this.PrepareBackendCall();

            BwFachpersonDefBO BwFachpersonDef;
            BwFachpersonBO originalItem = null;
            DateTimeOffset? maxdatetime = null;

            lock (Application.DBLock)
            {
                var dbconn = Application.DB;

                // The timestamp is read before the write, so the mode of the later list refresh
                // reflects the sync state before this change.
                maxdatetime = GetMaxValidityTimestamp(dbconn, typeof(BwFachpersonDefBO), String.Format("BewohnerID={0}", itemtowrite.BewohnerID));

                BwFachpersonDef = dbconn.Table<BwFachpersonDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();

                if (BwFachpersonDef != null)
                {
                    // The Copy is taken before Merge, so originalItem keeps the pre-edit values
                    // that become the undo payload.
                    originalItem = new BwFachpersonBO(BwFachpersonDef.Copy());
                    BwFachpersonDef.Merge(itemtowrite.BO);
                    BwFachpersonDef.IncreaseVersion();
                    dbconn.Update(BwFachpersonDef);
                    // The stored ID is written back into the caller's object, so it carries the
                    // row's ID, which may be a negative local ID.
                    itemtowrite.BO.ID = BwFachpersonDef.ID;
                }
                else
                {
                    var id = 0;
                    var item = dbconn.Table<BwFachpersonDefBO>().ToList().FirstOrDefault();
                    // A new local ID sits one below the current minimum. Examples: IDs {5, -2}
                    // give -3; IDs {5, 8} give 4, which the next line turns into -1; an empty
                    // table leaves 0, which also becomes -1.
                    if (item != null) id = (dbconn.Table<BwFachpersonDefBO>().Min(x => x.ID) - 1);
                    // New local rows always get an ID below zero; GetSturzProtokollList relies on
                    // ID < 0 to include such rows for fall protocols.
                    if (id >= 0) id = -1;
                    // The stored row is a clone with fresh version info, so the caller's object is
                    // not itself the stored row.
                    BwFachpersonDef = itemtowrite.BO.Clone();
                    BwFachpersonDef.ID = id;
                    BwFachpersonDef.ResetVersionInfo();
                    dbconn.Insert(BwFachpersonDef);
                }
            }


            var method = HttpMethod.Post;
            // The upload payload is built from the caller's object, not from the merged row.
            var payload = RRFactory.GetBwFachpersonRR(itemtowrite);
            // NewContentCreated is the undo content for an insert; for an update it is replaced by
            // the serialized pre-edit record.
            var undopld = WebQueueProcessor.NewContentCreated;

            if (originalItem != null)
                undopld = RESTUtil.SerializeToJson(RRFactory.GetBwFachpersonRR(originalItem));

            var param = string.Empty;
            // The POST goes to the mandant-level collection, while the refresh below uses the
            // resident-level path.
            var uriString = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/BwFachpersons";
            var lang = Application.SprachCode;
            var jsondata = RESTUtil.SerializeToJson(payload);

            int priority = 1;

            // The POST is queued with mustbedone false and is tagged with the record's GlobalID;
            // the returned queue ID is kept as the predecessor for the refresh.
            var webqueueitemid = WebQueueProcessor.Current.EnqueueItem(method: method, path: uriString, query: param, priority: priority, username: Application.CurrentUser.BO.Login, password: Application.CurrentUser.BO.Password, modifiedsince: null, language: lang, apilevel: 1, operationtype: OperationTypeEnum.BwFachpersonUpdate,
                resulttype: typeof(BwFachpersonRR), resultislist: false, content: jsondata, contentforundo: undopld, predecessorid: null, contentglobalid: payload.GlobalID, serialgroupid: serialgroupid, mustbedone: false);

            uriString = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{itemtowrite.BewohnerID.ToString().EncodeURLString()}/BwFachpersons";

            // The same rule as in GetBwFachpersonList: delta fetch when a timestamp exists,
            // otherwise a full fetch of active rows.
            if (maxdatetime.HasValue)
                param = string.Empty;
            else
            {
                param = string.Format("OnlyActive=true");
            }

            // The list refresh runs now but passes the upload's queue ID as predecessorid and
            // must be done, so the server list is fetched only after the write it must reflect.
            WebQueueProcessor.Current.EnqueueItem(method: HttpMethod.Get, path: uriString, query: param, priority: priority, username: Application.CurrentUser.BO.Login, password: Application.CurrentUser.BO.Password, modifiedsince: maxdatetime, language: lang, apilevel: 1, operationtype: OperationTypeEnum.BwFachpersonList,
                resulttype: typeof(BwFachpersonRR), resultislist: true, content: null, contentforundo: null, predecessorid: webqueueitemid, contentglobalid: null, serialgroupid: null, mustbedone: true);

            // The result is the stored row: the merged row after an update, or the clone with its
            // negative ID after an insert.
            return (new ServiceResponse<BwFachpersonBO>(new BwFachpersonBO(BwFachpersonDef)));
        }
        #endregion

        #region Sturzprotokoll
        /// <summary>
        /// Gets a list of Sturzprotokolles
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="bewohnerid">The bewohner ID.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <returns>A list of Sturzprotokoll objects.</returns>
        public async Task<ServiceResponse<List<SturzProtokollBO>>> GetSturzProtokollList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            this.PrepareBackendCall();
            DateTimeOffset? maxdatetime = null;

            List<SturzProtokollBO> list = new List<SturzProtokollBO>();
            // The local date window comes from MOB_DaysSturzprotokolPast; with a setting of 30,
            // only protocols dated within the last 30 days pass the date test.
            var datefrom = DateTimeOffset.Now - new TimeSpan(Application.CurrentAccountSettings.MOB_DaysSturzprotokolPast, 0, 0, 0);

            lock (Application.DBLock)
            {
                var dbconn = Application.DB;

                maxdatetime = GetMaxValidityTimestamp(dbconn, typeof(SturzProtokollDefBO), String.Format("BewohnerID={0}", bewohnerid));
                // ID < 0 keeps locally inserted, not yet synced rows visible even when their date
                // lies outside the window.
                var query = dbconn.Table<SturzProtokollDefBO>().Where(x => x.BewohnerID == bewohnerid &&
                (x.SturzProtokollDatum >= datefrom || x.ID < 0));
                if (onlyactive)
                {
                    query = query.Where(x => x.IsActive);
                }
                foreach (var item in query.ToList())
                {
                    var reftyp = ReferenceFromEnum.SturzProtokoll.GetStringValue();
                    // The linked care report is matched by the record's GlobalID and the
                    // SturzProtokoll reference type; if several match, only the first is attached.
                    var pblist = dbconn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    list.Add(new SturzProtokollBO(item, pblist.FirstOrDefault()));
                }
            }


            var ret = new ServiceResponse<List<SturzProtokollBO>>(list);

            if (Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // The server query uses MOB_DaysGeneralPast, not the local window setting, and
                // starts at UTC midnight; with a setting of 14, DateFrom is UTC midnight fourteen
                // days before today, formatted with the round-trip "O" format.
                WebQueueProcessor.Current.EnqueueItem(method: HttpMethod.Get, path: $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/SturzProtokolls",
                    query: (maxdatetime.HasValue ? String.Empty : $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}"),
                      username: Application.CurrentUser.BO.Login, password: Application.CurrentUser.BO.Password, modifiedsince: maxdatetime, language: Application.SprachCode, apilevel: 1, operationtype: OperationTypeEnum.SturzProtokollList, resulttype: typeof(SturzProtokollRR), priority: 1,
                      resultislist: true, mustbedone: !maxdatetime.HasValue);
            }

            return ret;
        }

        /// <summary>
        /// Gets a specified Sturzprotokoll.
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="globalid">The GlobalID of the Sturzprotokoll to get.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <returns>The Sturzprotokoll object.</returns>
        public async Task<ServiceResponse<SturzProtokollBO>> GetSturzProtokoll(AccountBO account, MandantBO mandant, Guid globalid)
        {
            this.PrepareBackendCall();
            lock (Application.DBLock)
            {
                var dbconn = Application.DB;
                var item = dbconn.Table<SturzProtokollDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                if (item != null)
                {
                    var reftyp = ReferenceFromEnum.SturzProtokoll.GetStringValue();
                    // The linked report is looked up the same way as in GetSturzProtokollList, so
                    // both return the same attached report.
                    var pblist = dbconn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    return new ServiceResponse<SturzProtokollBO>(new SturzProtokollBO(item, pblist.FirstOrDefault()));
                }
                else
                    return new ServiceResponse<SturzProtokollBO>(ServiceErrorCodeEnum.GeneralError);
            }
        }

        /// <summary>
        /// Creates a new Sturzprotokoll object, doesn't save to database.
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <param name="bewohnerid">ID of the associated Bewohner.</param>
        /// <returns>A Sturzprotokoll object.</returns>
        public async Task<ServiceResponse<SturzProtokollBO>> CreateSturzProtokoll(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            this.PrepareBackendCall();

            var ret = new SturzProtokollDefBO();

            ret.ID = 0;
            ret.GlobalID = Guid.NewGuid();

            ret.BewohnerID = bewohnerid;
            ret.SturzProtokollDatum = DateTimeOffset.Now;
            // The fall time starts out equal to the protocol date, so both hold the same creation
            // instant until the caller changes them.
            ret.SturzZeitpunkt = ret.SturzProtokollDatum;

            ret.IsActive = true;
            ret.CreatedOn = DateTimeOffset.Now;
            ret.CreatedBy = Application.CurrentUser.BO.ID;

            ret.ModifiedOn = DateTimeOffset.Now;
            ret.ModifiedBy = Application.CurrentUser.BO.ID;

            PflegeberichtBO pbBO = null;
            // A linked care report is created only when the account setting enables report entries
            // for the SturzProtokoll reference type.
            if (Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.SturzProtokoll) == true)
            {
                // The report gets the protocol's date and GlobalID, which is how the reads later
                // find it through ReferenceGuid.
                pbBO = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, ret.SturzProtokollDatum, ret.GlobalID, ReferenceFromEnum.SturzProtokoll)).Payload;
                pbBO.BO.IsActive = true;
                // The audit fields are copied from the protocol, so the report and the protocol
                // show the same creation and modification data.
                pbBO.BO.CreatedOn = ret.CreatedOn;
                pbBO.BO.CreatedBy = ret.CreatedBy;
                pbBO.BO.ModifiedOn = ret.ModifiedOn;
                pbBO.BO.ModifiedBy = ret.ModifiedBy;
            }

            // When the setting is off, pbBO stays null and the protocol is returned without a
            // report; nothing is stored yet.
            return (new ServiceResponse<SturzProtokollBO>(new SturzProtokollBO(ret, pbBO?.BO)));
        }

        /// <summary>
        /// Writes a Sturzprotokoll to the local database.
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <param name="itemtowrite">The object to write.</param>
        /// <param name="serialgroupid">The optional serial group of the queued items.</param>
        /// <returns>The (new?) SturzProtokollBO.</returns>
        public async Task<ServiceResponse<SturzProtokollBO>> WriteSturzProtokoll(AccountBO account, MandantBO mandant, SturzProtokollBO itemtowrite, Guid? serialgroupid = null)
        {
            this.PrepareBackendCall();

            SturzProtokollDefBO item_def;
            SturzProtokollBO originalItem = null;
            PflegeberichtDefBO pb_def = null;
            DateTimeOffset? maxdatetime = null;

            lock (Application.DBLock)
            {
                var dbconn = Application.DB;

                // The timestamp is read before the write, as in WriteBwFachperson, to pick the
                // refresh mode.
                maxdatetime = GetMaxValidityTimestamp(dbconn, typeof(SturzProtokollDefBO), String.Format("BewohnerID={0}", itemtowrite.BewohnerID));

                item_def = dbconn.Table<SturzProtokollDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                if (item_def != null)
                {
                    // For the undo snapshot, the existing report is matched on ReferenceGuid
                    // alone, and the first match is used.
                    var pbdeflist = dbconn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList();
                    originalItem = new SturzProtokollBO(item_def.Copy(), pbdeflist.FirstOrDefault());
                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();
                    dbconn.Update(item_def);
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    var id = 0;
                    var item = dbconn.Table<SturzProtokollDefBO>().ToList().FirstOrDefault();
                    // Local ID assignment works as in WriteBwFachperson: one below the current
                    // minimum, forced below zero.
                    if (item != null) id = (dbconn.Table<SturzProtokollDefBO>().Min(x => x.ID) - 1);
                    if (id >= 0) id = -1;
                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = id;
                    item_def.ResetVersionInfo();
                    dbconn.Insert(item_def);
                }

                // UpdateLinkedPB runs for both update and insert, inside the same lock and after
                // the protocol row is stored.
                this.UpdateLinkedPB(dbconn, itemtowrite, ReferenceFromEnum.SturzProtokoll);
            }

            var method = HttpMethod.Post;

            var payload = RRFactory.GetSturzProtokollRR(itemtowrite);
            // The linked report is embedded in the upload payload only when the caller's object
            // has one.
            if (itemtowrite.Pflegebericht != null)
                payload.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);

            var undopld = WebQueueProcessor.NewContentCreated;

            if (originalItem != null)
            {
                var undo = RRFactory.GetSturzProtokollRR(originalItem);
                // The original report is added to the undo payload only when the new item also
                // carries a report.
                if (itemtowrite.Pflegebericht != null)
                    undo.Pflegebericht = RRFactory.GetPflegeberichtRR(originalItem.Pflegebericht);

                undopld = RESTUtil.SerializeToJson(undo);
            }

            var param = string.Empty;
            var uriString = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/SturzProtokolls";
            var lang = Application.SprachCode;
            var jsondata = RESTUtil.SerializeToJson(payload);

            int priority = 1;

            // The POST is queued before the report write and the refresh, because both need its
            // queue ID.
            var webqueueitemid = WebQueueProcessor.Current.EnqueueItem(method: method, path: uriString, query: param, priority: priority, username: Application.CurrentUser.BO.Login, password: Application.CurrentUser.BO.Password, modifiedsince: null, language: lang, apilevel: 1, operationtype: OperationTypeEnum.SturzProtokollUpdate,
                resulttype: typeof(SturzProtokollRR), resultislist: false, content: jsondata, contentforundo: undopld, predecessorid: null, contentglobalid: payload.GlobalID, serialgroupid: serialgroupid, mustbedone: false);

            if (itemtowrite.Pflegebericht != null)
            {
                // WritePflegebericht is run synchronously, given the protocol's queue item ID and
                // serial group; pb_def is set only from a response without error and otherwise
                // stays null.
                var pbresp = Zendanix.Belmerel.Shared.BelmerelTask.Sync(() => this.WritePflegebericht(account, mandant, itemtowrite.Pflegebericht, webqueueitemid, serialgroupid), null);
                if (pbresp != null && !pbresp.HasError)
                    pb_def = pbresp.Payload.BO;
            }

            uriString = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{itemtowrite.BewohnerID.ToString().EncodeURLString()}/SturzProtokolls";

            if (maxdatetime.HasValue)
                param = string.Empty;
            else
            {
                // Full-fetch parameters match GetSturzProtokollList: active rows only, from UTC
                // midnight MOB_DaysGeneralPast days ago.
                param = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * Application.CurrentAccountSettings.MOB_DaysGeneralPast));
            }

            // The refresh waits on the protocol POST through predecessorid and must be done, so
            // the list is fetched after the upload.
            WebQueueProcessor.Current.EnqueueItem(method: HttpMethod.Get, path: uriString, query: param, priority: priority, username: Application.CurrentUser.BO.Login, password: Application.CurrentUser.BO.Password, modifiedsince: maxdatetime, language: lang, apilevel: 1, operationtype: OperationTypeEnum.SturzProtokollList,
                resulttype: typeof(SturzProtokollRR), resultislist: true, content: null, contentforundo: null, predecessorid: webqueueitemid, contentglobalid: null, serialgroupid: null, mustbedone: true);

            // The result pairs the stored protocol row with the report returned by
            // WritePflegebericht, or with null if none was written.
            return (new ServiceResponse<SturzProtokollBO>(new SturzProtokollBO(item_def, pb_def)));
        }
        #endregion

        #region Pflegenachweis
        /// <summary>
        /// Gets a list of Pflegenachweise
        /// </summary>
        /// <param name="account">The current account.</param>
        /// <param name="bewohnerid">The bewohner ID.</param>
        /// <param name="mandant">The current mandant.</param>
        /// <returns>A list of Pflegenachweis objects.</returns>
        public async Task<ServiceResponse<List<PflegenachweisBO>>> GetPflegenachweisList(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset from, DateTimeOffset to, string planungtyp, bool onlyactive)
        {
            this.PrepareBackendCall();
            DateTimeOffset? maxdatetime = null;

            List<PflegenachweisBO> list = new List<PflegenachweisBO>();
            lock (Application.DBLock)
            {
                var dbconn = Application.DB;

                maxdatetime = GetMaxValidityTimestamp(dbconn, typeof(PflegenachweisDefBO), String.Format("BewohnerID={0}", bewohnerid));
                // The SollVon range is half-open: with from and to set to consecutive midnights,
                // an entry due exactly at the first midnight is included and one at the second is
                // not.
                var query = dbconn.Table<PflegenachweisDefBO>().Where(x => x.BewohnerID == bewohnerid && (from <= x.SollVon && x.SollVon < to));
                if (onlyactive)
                {
                    query = query.Where(x => x.IsActive);
                }
                // The planning type "PP" also matches rows whose PlanungTyp is null or empty; any
                // other value matches exactly.
                if (planungtyp == "PP")
                    query = query.Where(x => x.PlanungTyp == planungtyp || x.PlanungTyp == null || x.PlanungTyp == string.Empty);
                else
                    query = query.Where(x => x.PlanungTyp == planungtyp);

                foreach (var item in query.ToList())
                {
                    var reftyp = ReferenceFromEnum.Pflegenachweis.GetStringValue();
                    // The report is matched by GlobalID and the Pflegenachweis reference type;
                    // only the first match is attached.
                    var pblist = dbconn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    list.Add(new PflegenachweisBO(item, pblist.FirstOrDefault()));
                }
            }

            var ret = new ServiceResponse<List<PflegenachweisBO>>(list);

            if (Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // The refresh is handed to SchedulePflegenachweisUpdate with the same timestamp,
                // and with a flag that is true only when no timestamp exists, as the mustbedone
                // flag is set in the other list methods.
                SchedulePflegenachweisUpdate(account, mandant, bewohnerid, maxdatetime, null, null, !maxdatetime.HasValue, 1);
            }

            return ret;
        }
        #endregion

    }
}
