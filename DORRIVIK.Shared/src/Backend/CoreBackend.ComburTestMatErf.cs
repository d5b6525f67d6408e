/*
 * Reads, creates and writes Combur test and material recording (MatErf) records for a resident,
 * each with an optional linked care report (PflegeberichtDefBO) matched by the record's GlobalID
 * and a reference-type string. Reads and writes run against the shared SQLite connection under
 * Application.DBLock. The Create methods only build unsaved objects, which a later Write call
 * stores. Each Write method snapshots the stored row, merges into it or inserts a new one, and
 * refreshes the linked report; then, outside the lock, it enqueues a POST with the new and old
 * state and a GET of the resident's list into WebQueueProcessor. GetMatErfList enqueues such a GET
 * only in occasionally connected mode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using System.Net.Http;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;

using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.WebQueue;

using Newtonsoft.Json;
using SQLite;


namespace DORRIVIK.Shared.Backend
{
	public partial class CoreBackend : EDKMBackendBase
	{
        /// <summary>
        /// Looks up a Combur test by GlobalID in the local database and pairs it with the first
        /// care report whose ReferenceGuid is that GlobalID and whose ReferenceFrom is the
        /// ComburTest reference string; the report may be null. An unknown GlobalID yields a
        /// GeneralError response rather than an exception, and nothing is enqueued for the server.
        /// </summary>
        public async Task<ServiceResponse<ComburTestBO>> GetComburTest(AccountBO account, MandantBO mandant, Guid globalid)
        {
            PrepareBackendCall();

            // The lookup holds DBLock because the SQLiteConnection is shared application-wide;
            // returning from inside the lock releases it on exit.
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                ComburTestDefBO item_def = db.Table<ComburTestDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                if (item_def != null)
                {
                    // get pb
                    string reftyp = ReferenceFromEnum.ComburTest.GetStringValue();
                    // Care reports live in their own table and link back by GlobalID plus a
                    // reference-type string, so both must match; only the first match is used.
                    List<PflegeberichtDefBO> pflbrctslist = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList();

                    return new ServiceResponse<ComburTestBO>(new ComburTestBO(item_def, pflbrctslist.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<ComburTestBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }
        /// <summary>
        /// Builds a new, unsaved Combur test for the resident, stamped with the current time and
        /// user, plus a care report when one is requested; nothing is written to the database here,
        /// so the caller must pass the result to WriteComburTest to keep it.
        /// </summary>
        public async Task<ServiceResponse<ComburTestBO>> CreateComburTest(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();

            ComburTestDefBO item_create = new ComburTestDefBO();

            // ID 0 marks the row as not yet stored; WriteComburTest looks rows up by GlobalID,
            // finds none, and inserts a clone with a negative local ID instead.
            item_create.ID = 0;

            // The GlobalID fixed here is the key that links the care report and that later writes
            // use to find the row.
            item_create.GlobalID = Guid.NewGuid();
            item_create.BewohnerID = bewohnerid;

            item_create.ComburTestDatum = DateTimeOffset.Now;
            item_create.MitarbeiterID = EDKMApplicationSource.Application.CurrentUser.ID;

            item_create.IsActive = true;

            item_create.CreatedOn = DateTimeOffset.Now;
            item_create.CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID;
            item_create.ModifiedOn = DateTimeOffset.Now;
            item_create.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID;

            // check if pb erwuenscht
            PflegeberichtBO pbbo = null;
            // A care report is only created when the account settings ask for one for this
            // reference type; otherwise the returned object carries a null report.
            if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.ComburTest) == true)
            {
                // The report is created for the same resident, date and GlobalID, so it stays
                // linked to this test; its audit fields are then overwritten to match the test's
                // exactly.
                pbbo = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, item_create.ComburTestDatum, item_create.GlobalID, ReferenceFromEnum.ComburTest)).Payload;
                pbbo.BO.IsActive = true;
                pbbo.BO.CreatedOn = item_create.CreatedOn;
                pbbo.BO.CreatedBy = item_create.CreatedBy;
                pbbo.BO.ModifiedOn = item_create.ModifiedOn;
                pbbo.BO.ModifiedBy = item_create.ModifiedBy;
            }

            return new ServiceResponse<ComburTestBO>(new ComburTestBO(item_create, pbbo == null ? null : pbbo.BO));
        }
        /// <summary>
        /// Stores a Combur test locally and queues it for the server. Under DBLock it reads the
        /// sync timestamp, snapshots the existing row, merges into it or inserts a clone with a new
        /// negative ID, and refreshes the linked care report; afterwards it builds request objects
        /// for the account's API level and enqueues a POST and a follow-up GET. The response is
        /// built from the stored row and its re-read report, not from the caller's object.
        /// </summary>
        public async Task<ServiceResponse<ComburTestBO>> WriteComburTest(AccountBO account, MandantBO mandant, ComburTestBO itemtowrite, Guid? serialgroupid = null)
        {
            PrepareBackendCall();

            ComburTestBO item_backup = null;
            PflegeberichtDefBO pflegeberichtdef = null;
            DateTimeOffset? maxtimestamp = null;
            ComburTestDefBO item_def = null;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // The highest validity timestamp of this resident's rows decides below whether the
                // follow-up GET asks only for changes (timestamp present) or for a full
                // date-bounded list (null).
                maxtimestamp = GetMaxValidityTimestamp(db, typeof(ComburTestDefBO), string.Format("BewohnerID={0}", itemtowrite.BewohnerID));

                item_def = db.Table<ComburTestDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                if (item_def != null)
                {
                    // The snapshot must be taken before Merge changes item_def, because it becomes
                    // the original state sent with the POST; Copy keeps it apart from the row
                    // about to be merged. The report here is the first with a matching
                    // ReferenceGuid, without a reference-type filter.
                    PflegeberichtDefBO pflegeberichtdef_backup = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList().FirstOrDefault();
                    item_backup = new ComburTestBO(item_def.Copy(), pflegeberichtdef_backup);
                }

                // Existing row: merge the caller's data, bump its version and update it in place,
                // then copy the stored ID back onto itemtowrite so the POST payload carries it.
                if (item_def != null)
                {
                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();
                    db.Update(item_def);
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // New rows get IDs below zero. The next ID is the table's minimum minus one,
                    // forced to -1 when that is not negative: an empty table gives 0 then -1,
                    // minimum 5 gives 4 then -1, minimum -3 gives -4.
                    int newid = 0;
                    if (db.Table<ComburTestDefBO>().ToList().FirstOrDefault() != null)
                    {
                        newid = db.Table<ComburTestDefBO>().Min(x => x.ID);
                        newid--;
                    }
                    if (newid >= 0) newid = -1;
                    // A clone is inserted so the caller's BO is not itself the stored row;
                    // ResetVersionInfo starts its version data fresh.
                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = newid;
                    item_def.ResetVersionInfo();
                    db.Insert(item_def);
                }
                // Writes or updates the care report attached to itemtowrite under the same lock,
                // so the re-read below sees the result.
                UpdateLinkedPB<ComburTestDefBO, int>(db, itemtowrite, ReferenceFromEnum.ComburTest);
                string reftyp = ReferenceFromEnum.ComburTest.GetStringValue();
                // Re-read with the reference-type filter so the response carries the report as now
                // stored.
                pflegeberichtdef = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
            }
            // Accounts whose MaxApiVersion reaches V12 use the Level12 request types and api
            // version 12; all others use Level1 and version 1. Both branches otherwise enqueue the
            // same two operations.
            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12)
            {
                // The request object is built from the caller's itemtowrite, with its care report
                // attached when one exists.
                DORRIVIK.Shared.Backend.RR.V1_Level12.ComburTestRR itemtowriterr = DORRIVIK.Shared.Backend.RR.V1_Level12.RRFactory.GetComburTestRR(itemtowrite);
                
                if (itemtowrite.Pflegebericht != null)
                {
                    itemtowriterr.Pflegebericht = DORRIVIK.Shared.Backend.RR.V1_Level12.RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
                }
                
                // Without a prior row the original-state field holds the NewContentCreated marker;
                // with one it holds the JSON of the pre-merge snapshot and its report.
                string orgitemjson = WebQueueProcessor.NewContentCreated;
                if (item_backup != null)
                {
                    DORRIVIK.Shared.Backend.RR.V1_Level12.ComburTestRR orgitemrr = DORRIVIK.Shared.Backend.RR.V1_Level12.RRFactory.GetComburTestRR(item_backup);
                    if (item_backup.Pflegebericht != null)
                    {
                        orgitemrr.Pflegebericht = DORRIVIK.Shared.Backend.RR.V1_Level12.RRFactory.GetPflegeberichtRR(item_backup.Pflegebericht);
                    }
                    orgitemjson = Zendanix.Belmerel.Shared.REST.RESTUtil.SerializeToJson(orgitemrr);
                }
                string query = string.Empty;

                // DAC and MandID are URL-encoded before going into the path.
                string resource = string.Format("/DACs/{0}/Mandants/{1}/ComburTests", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
                string language = EDKMApplicationSource.Application.SprachCode;
                string payloadjson = Zendanix.Belmerel.Shared.REST.RESTUtil.SerializeToJson(itemtowriterr);
                int apiversion = 12;
                int prio = 1;

                // The POST is queued with the serialized new state, the original state and the
                // item's GlobalID; the returned operation id opidW is passed to the GET below.
                int opidW = WebQueueProcessor.Current.EnqueueItem(HttpMethod.Post, resource, query, apiversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, null, prio, language,
                    OperationTypeEnum.ComburTestUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level12.ComburTestRR), false,
                    null, payloadjson, orgitemjson, null, itemtowriterr.GlobalID, serialgroupid, false);

                resource = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/ComburTests",
                    RESTUtil.EncodeURLString(account.BO.DAC), 
                    RESTUtil.EncodeURLString(mandant.BO.MandID),
                    RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString()));
                // With a stored timestamp the query stays empty and the timestamp is handed to
                // EnqueueItem; without one the list is limited to active items from
                // MOB_DaysComburtestPast days back.
                if (maxtimestamp != null)
                {
                    query = string.Empty; // Only changes should be fetched                
                }
                else
                {
                    // DateFrom is today's UTC midnight minus the configured days, in round-trip
                    // format; with 14 days and today being the 20th it is midnight on the 6th,
                    // written with a trailing Z.
                    query = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysComburtestPast));
                }

                // The list GET gets opidW in the slot that ties it to the POST, and its final flag
                // set to true.
                WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, resource, query, apiversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxtimestamp, prio, language, 
                    OperationTypeEnum.ComburTestList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level12.ComburTestRR), true,
                    null, null, null, opidW, null, null, true);
            }
            else
            // old method
            {
                // Same steps as the V12 branch, with the Level1 request types.
                DORRIVIK.Shared.Backend.RR.V1_Level1.ComburTestRR itemtowriterr = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetComburTestRR(itemtowrite);
                
                if (itemtowrite.Pflegebericht != null)
                {
                    itemtowriterr.Pflegebericht = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
                }
                
                string orgitemjson = WebQueueProcessor.NewContentCreated;
                if (item_backup != null)
                {
                    DORRIVIK.Shared.Backend.RR.V1_Level1.ComburTestRR orgitemrr = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetComburTestRR(item_backup);
                    if (item_backup.Pflegebericht != null)
                    {
                        orgitemrr.Pflegebericht = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetPflegeberichtRR(item_backup.Pflegebericht);
                    }
                    orgitemjson = Zendanix.Belmerel.Shared.REST.RESTUtil.SerializeToJson(orgitemrr);
                }
                string query = string.Empty;

                string resource = string.Format("/DACs/{0}/Mandants/{1}/ComburTests", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
                string language = EDKMApplicationSource.Application.SprachCode;
                string payloadjson = Zendanix.Belmerel.Shared.REST.RESTUtil.SerializeToJson(itemtowriterr);
                // Version 1 is sent for accounts below V12.
                int apiversion = 1;
                int prio = 1;

                int opidW = WebQueueProcessor.Current.EnqueueItem(HttpMethod.Post, resource, query, apiversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, null, prio, language,
                    OperationTypeEnum.ComburTestUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.ComburTestRR), false,
                    null, payloadjson, orgitemjson, null, itemtowriterr.GlobalID, serialgroupid, false);

                resource = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/ComburTests",
                    RESTUtil.EncodeURLString(account.BO.DAC), 
                    RESTUtil.EncodeURLString(mandant.BO.MandID),
                    RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString()));
                if (maxtimestamp != null)
                {
                    query = string.Empty; // Only changes should be fetched                
                }
                else
                {
                    query = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysComburtestPast));
                }

                WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, resource, query, apiversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxtimestamp, prio, language, 
                    OperationTypeEnum.ComburTestList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.ComburTestRR), true,
                    null, null, null, opidW, null, null, true);
            }

            return new ServiceResponse<ComburTestBO>(new ComburTestBO(item_def, pflegeberichtdef));
        }
        /// <summary>
        /// Returns the resident's material recordings from the local database, each with its linked
        /// care report, and in occasionally connected mode also queues a GET to refresh them from
        /// the server. The local result is returned at once and does not wait for that request.
        /// </summary>
        public async Task<ServiceResponse<List<MatErfBO>>> GetMatErfList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();
            
            DateTimeOffset? maxtimestamp = null;
            List<MatErfBO> itemlist = new List<MatErfBO>();

            // The cutoff is now minus MOB_DaysGeneralPast whole days in local time; with 30 days
            // it is the same clock time 30 days earlier.
            DateTimeOffset datefrom = DateTimeOffset.Now - new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                maxtimestamp = GetMaxValidityTimestamp(db, typeof(MatErfDefBO), string.Format("BewohnerID={0}", bewohnerid));

                // Rows older than the cutoff are still returned when their ID is negative, which
                // is how the write methods mark locally inserted rows; with onlyactive, inactive
                // rows are dropped as well.
                var query = db.Table<MatErfDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.MatErfDatum >= datefrom || x.ID < 0));
                if (onlyactive)
                {
                    query = query.Where(x => x.IsActive == true);
                }

                foreach (MatErfDefBO item in query.ToList())
                {
                    // get pb
                    string reftyp = ReferenceFromEnum.MaterialErfassung.GetStringValue();
                    // One query per row fetches the care report matched by GlobalID and the
                    // MaterialErfassung reference string.
                    List<PflegeberichtDefBO> pflbrctslist = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    itemlist.Add(new MatErfBO(item, pflbrctslist.FirstOrDefault()));
                }
            }
            ServiceResponse<List<MatErfBO>> response = new ServiceResponse<List<MatErfBO>>(itemlist);

            // Only occasionally connected mode queues a server refresh; in any other mode the
            // method returns local data only.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                string query = string.Empty;
                string resource = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/MatErfs", 
                    RESTUtil.EncodeURLString(account.BO.DAC), 
                    RESTUtil.EncodeURLString(mandant.BO.MandID),
                    RESTUtil.EncodeURLString(bewohnerid.ToString()));
                // Same rule as in the write methods: a stored timestamp means fetch changes only,
                // otherwise fetch active items from MOB_DaysGeneralPast days back.
                if (maxtimestamp != null)
                {
                    query = string.Empty; // Only changes should be fetched                
                }
                else
                {
                    query = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
                }

                string language = EDKMApplicationSource.Application.SprachCode;
                int apiversion = 1;
                int prio = 1;
                // No write precedes this GET, so the linked-operation slot is null, and the final
                // flag is true only when no timestamp exists.
                WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, resource, query, apiversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxtimestamp, prio, language,
                    OperationTypeEnum.MaterialErfassungList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.MatErfRR), true,
                    null, null, null, null, null, null, maxtimestamp == null);
            }
            return response;
        }
        /// <summary>
        /// Same lookup as GetComburTest for material recordings: one row by GlobalID with its first
        /// MaterialErfassung care report, or GeneralError when no row exists.
        /// </summary>
        public async Task<ServiceResponse<MatErfBO>> GetMatErf(AccountBO account, MandantBO mandant, Guid globalid)
        {
            PrepareBackendCall();
            
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                MatErfDefBO item_def = db.Table<MatErfDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                if (item_def != null)
                {
                    // get pb
                    string reftyp = ReferenceFromEnum.MaterialErfassung.GetStringValue();
                    List<PflegeberichtDefBO> pflbrctslist = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList();

                    return new ServiceResponse<MatErfBO>(new MatErfBO(item_def, pflbrctslist.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<MatErfBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }
        /// <summary>
        /// Builds an unsaved material recording stamped with the current time and user, with a care
        /// report when the account settings request one; WriteMatErf must be called to store it.
        /// Unlike CreateComburTest it sets no MitarbeiterID.
        /// </summary>
        public async Task<ServiceResponse<MatErfBO>> CreateMatErf(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();

            MatErfDefBO item_create = new MatErfDefBO();

            item_create.ID = 0;

            item_create.GlobalID = Guid.NewGuid();
            item_create.BewohnerID = bewohnerid;

            item_create.MatErfDatum = DateTimeOffset.Now;

            item_create.IsActive = true;

            item_create.CreatedOn = DateTimeOffset.Now;
            item_create.CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID;
            item_create.ModifiedOn = DateTimeOffset.Now;
            item_create.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID;

            // check if pb erwuenscht
            PflegeberichtBO pbbo = null;
            if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.MaterialErfassung) == true)
            {
                // The report shares the recording's resident, date and GlobalID, and its audit
                // fields are set to those of the recording.
                pbbo = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, item_create.MatErfDatum, item_create.GlobalID, ReferenceFromEnum.MaterialErfassung)).Payload;
                pbbo.BO.IsActive = true;
                pbbo.BO.CreatedOn = item_create.CreatedOn;
                pbbo.BO.CreatedBy = item_create.CreatedBy;
                pbbo.BO.ModifiedOn = item_create.ModifiedOn;
                pbbo.BO.ModifiedBy = item_create.ModifiedBy;
            }

            return new ServiceResponse<MatErfBO>(new MatErfBO(item_create, pbbo == null ? null : pbbo.BO));
        }
        /// <summary>
        /// Stores a material recording and queues it for the server with the same steps as
        /// WriteComburTest, but always with Level1 request types and api version 1, whatever the
        /// account's MaxApiVersion.
        /// </summary>
        public async Task<ServiceResponse<MatErfBO>> WriteMatErf(AccountBO account, MandantBO mandant, MatErfBO itemtowrite, Guid? serialgroupid = null)
        {
            PrepareBackendCall();

            MatErfBO item_backup = null;
            PflegeberichtDefBO pflegeberichtdef = null;
            DateTimeOffset? maxtimestamp = null;
            MatErfDefBO item_def = null;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                maxtimestamp = GetMaxValidityTimestamp(db, typeof(MatErfDefBO), string.Format("BewohnerID={0}", itemtowrite.BewohnerID));

                item_def = db.Table<MatErfDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                if (item_def != null)
                {
                    // Snapshot taken before Merge, since it becomes the original state sent with
                    // the POST.
                    PflegeberichtDefBO pflegeberichtdef_backup = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList().FirstOrDefault();
                    item_backup = new MatErfBO(item_def.Copy(), pflegeberichtdef_backup);
                }

                if (item_def != null)
                {
                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();
                    db.Update(item_def);
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // Next local ID is the minimum existing ID minus one, kept below zero: minimum
                    // 2 gives -1, minimum -7 gives -8.
                    int newid = 0;
                    if (db.Table<MatErfDefBO>().ToList().FirstOrDefault() != null)
                    {
                        newid = db.Table<MatErfDefBO>().Min(x => x.ID);
                        newid--;
                    }
                    if (newid >= 0) newid = -1;
                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = newid;
                    item_def.ResetVersionInfo();
                    db.Insert(item_def);
                }
                // The linked care report is written inside the lock, before the re-read below.
                UpdateLinkedPB<MatErfDefBO, int>(db, itemtowrite, ReferenceFromEnum.MaterialErfassung);
                string reftyp = ReferenceFromEnum.MaterialErfassung.GetStringValue();
                pflegeberichtdef = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
            }

            DORRIVIK.Shared.Backend.RR.V1_Level1.MatErfRR itemtowriterr = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetMatErfRR(itemtowrite);
            if (itemtowrite.Pflegebericht != null)
            {
                itemtowriterr.Pflegebericht = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
            }
            
            // NewContentCreated marks an insert; otherwise the pre-merge snapshot is sent as JSON.
            string orgitemjson = WebQueueProcessor.NewContentCreated;
            if (item_backup != null)
            {
                DORRIVIK.Shared.Backend.RR.V1_Level1.MatErfRR orgitemrr = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetMatErfRR(item_backup);
                if (item_backup.Pflegebericht != null)
                {
                    orgitemrr.Pflegebericht = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetPflegeberichtRR(item_backup.Pflegebericht);
                }
                orgitemjson = Zendanix.Belmerel.Shared.REST.RESTUtil.SerializeToJson(orgitemrr);
            }
            string query = string.Empty;

            
            string resource = string.Format("/DACs/{0}/Mandants/{1}/MatErfs", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
            string language = EDKMApplicationSource.Application.SprachCode;
            string payloadjson = Zendanix.Belmerel.Shared.REST.RESTUtil.SerializeToJson(itemtowriterr);
            int apiversion = 1;
            int prio = 1;

            // opidW, the id of this POST, is passed to the list GET enqueued after it.
            int opidW = WebQueueProcessor.Current.EnqueueItem(HttpMethod.Post, resource, query, apiversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, null, prio, language,
                OperationTypeEnum.MaterialErfassungUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.MatErfRR), false,
                null, payloadjson, orgitemjson, null, itemtowriterr.GlobalID, serialgroupid, false);

            resource = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/MatErfs",
                RESTUtil.EncodeURLString(account.BO.DAC), 
                RESTUtil.EncodeURLString(mandant.BO.MandID),
                RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString()));
            if (maxtimestamp != null)
            {
                query = string.Empty; // Only changes should be fetched                
            }
            else
            {
                // Full fetch when no timestamp exists: active items from MOB_DaysGeneralPast days
                // before today's UTC midnight.
                query = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
            }

            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, resource, query, apiversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxtimestamp, prio, language, 
                OperationTypeEnum.MaterialErfassungList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.MatErfRR), true,
                null, null, null, opidW, null, null, true);
                
            // The response reflects the stored row, including its local ID, and the care report as
            // re-read under the lock.
            return new ServiceResponse<MatErfBO>(new MatErfBO(item_def, pflegeberichtdef));
        }
    }
}
