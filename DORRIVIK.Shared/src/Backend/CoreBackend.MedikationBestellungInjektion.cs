/*
 * Manages medication plans, order line items and injection plans for a resident against the local
 * SQLite cache and the web queue. Plan writes update the cache first, while holding
 * Application.DBLock. They then queue a POST with the server request object, and a GET refresh of
 * the resident's list that names the POST as its predecessor. Create methods return unsaved
 * defaults and write nothing to the database. Conflict checks look for overlapping active plans of
 * the same drug in both the medication and injection tables, and the Get methods read only the
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DORRIVIK.Shared.WebQueue;
using static DORRIVIK.Shared.DORRIVIKApplicationSource;
using SQLite;
using System.Net.Http;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using System.Linq.Expressions;
using DORRIVIK.Shared.Backend.RR.V1_Level10;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : EDKMBackendBase
    {
        #region Medikations

        /// <summary>
        /// Builds an unsaved plan with ID 0 and a fresh GlobalID. It is active from now, open-ended
        /// (Bis null), uses a table schedule on every weekday, and has no time or custom entries.
        /// The caller is expected to pass the result to WriteMedikation to persist it.
        /// </summary>
        public async Task<ServiceResponse<MedikationBO>> CreateMedikation(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            // Has the same call at the start of every public method here except the two conflict
            // checks.
            PrepareBackendCall();

            MedikationDefBO bo = new MedikationDefBO()
            {
                ID = 0,
                GlobalID = Guid.NewGuid(),
                BewohnerID = bewohnerid,
                MedikationDatum = DateTimeOffset.Now,
                Von = DateTimeOffset.Now,
                Bis = null,
                PlaningType = (int)PlaningTypeEnum.Tabelle,
                BedarfMenge = 0.0m,
                BedarfMaxMenge = 1.0m,
                BedarfBemerkung = String.Empty,
                TabelleMo = true,
                TabelleDi = true,
                TabelleMi = true,
                TabelleDo = true,
                TabelleFr = true,
                TabelleSa = true,
                TabelleSo = true,
                IsActive = true,
                CreatedOn = DateTimeOffset.Now,
                CreatedBy = Application.CurrentUser.BO.ID,
                ModifiedOn = DateTimeOffset.Now,
                ModifiedBy = Application.CurrentUser.BO.ID
            };

            // Stays null unless the account settings ask for an automatic care report entry for
            // medications; MedikationBO then carries no report.
            PflegeberichtBO pb = null;

            if (Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Medikation) == true)
            {
                // create Pflegebericht
                pb = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, bo.MedikationDatum, bo.GlobalID, ReferenceFromEnum.Medikation)).Payload;
                // Copies the plan's audit fields so that the report and the plan show the same
                // creator and timestamps.
                pb.BO.IsActive = true;
                pb.BO.CreatedOn = bo.CreatedOn;
                pb.BO.CreatedBy = bo.CreatedBy;
                pb.BO.ModifiedOn = bo.ModifiedOn;
                pb.BO.ModifiedBy = bo.ModifiedBy;
            }
            return new ServiceResponse<MedikationBO>(new MedikationBO(bo, new List<MedikationTimeEntryDefBO>(), new List<MedikationCustomEntryDefBO>(), pb?.BO));
        }


        /// <summary>
        /// Returns true when another active plan overlaps in time for the same resident, drug and
        /// planning type. The search covers both medication and injection plans. The method never
        /// awaits, so it runs synchronously inside the lock.
        /// </summary>
        public async Task<ServiceResponse<bool>> IsMedikationConflict(AccountBO account, MandantBO mandant, MedikationBO medikation, Guid originalMedikationID)
        {
            lock (Application.DBLock)
            {
                var _db = Application.DB;

                // Leaves out the plan itself (its GlobalID) and the plan it replaces
                // (originalMedikationID), so that editing or splitting a plan does not conflict
                // with its own earlier version.
                var conflicts = _db.Table<MedikationDefBO>().Where(x => x.BewohnerID == medikation.BewohnerID && x.MedikamentID == medikation.MedikamentID && x.GlobalID != originalMedikationID && x.PlaningType == medikation.BO.PlaningType && x.IsActive == true && x.GlobalID != medikation.GlobalID && x.GlobalID != originalMedikationID).ToList();

                // Uses a half-open overlap test in which a missing Bis means open-ended. An
                // existing plan from day 1 to day 10 and a new plan from day 10 with no end give 1
                // < open (true) and 10 < 10 (false), so there is no conflict. Touching ranges are
                // allowed; a new plan from day 9 would conflict.
                if (conflicts.Any(x => (medikation.BO.Bis.HasValue == false || x.Von < medikation.BO.Bis.Value) && (x.Bis.HasValue == false || medikation.BO.Von < x.Bis.Value)))
                {
                    // Returns early, so the injection table is only searched when no medication
                    // plan overlaps.
                    return new ServiceResponse<bool>(true);
                }

                // Uses the same filter on injection plans, so a medication and an injection of the
                // same drug count as a conflict with each other.
                var conflictsinjektion = _db.Table<InjektionDefBO>().Where(x => x.BewohnerID == medikation.BewohnerID && x.MedikamentID == medikation.MedikamentID && x.GlobalID != originalMedikationID && x.PlaningType == medikation.BO.PlaningType && x.IsActive == true && x.GlobalID != medikation.GlobalID && x.GlobalID != originalMedikationID).ToList();
                var result = conflictsinjektion.Any(x => (medikation.BO.Bis.HasValue == false || x.Von < medikation.BO.Bis.Value) && (x.Bis.HasValue == false || medikation.BO.Von < x.Bis.Value));
                return new ServiceResponse<bool>(result);
            }
        }


        /// <summary>
        /// Saves the plan and its schedule entries locally, then queues the server write and a list
        /// refresh. Returns the plan as stored locally. When ignoreconflict is true, the server is
        /// asked to skip its own conflict check. serialgroupid is passed only to the write request.
        /// </summary>
        public async Task<ServiceResponse<MedikationBO>> WriteMedikation(AccountBO account, MandantBO mandant, MedikationBO itemtowrite, bool ignoreconflict, Guid? serialgroupid = null)
        {
            PrepareBackendCall();

            MedikationBO before = null;
            List<MedikationTimeEntryDefBO> savedzeit = new List<MedikationTimeEntryDefBO>();
            List<MedikationCustomEntryDefBO> savedcustom = new List<MedikationCustomEntryDefBO>();
            PflegeberichtDefBO savedpb = null;
            // Read before the write so the refresh below asks only for server changes newer than
            // the last known state of this resident's plans.
            DateTimeOffset? maxValidity;
            MedikationDefBO existing;

            //Update db first
            lock (Application.DBLock)
            {
                var _db = Application.DB;

                // Called with the resident filter as a string, so only this resident's plans are
                // considered.
                maxValidity = GetMaxValidityTimestamp(_db, typeof(MedikationDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

                // Matched by GlobalID rather than ID, because a new plan has ID 0 until it is
                // stored, and locally created rows have negative IDs.
                existing = _db.Table<MedikationDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();

                if (existing != null)
                {
                    // get before bo

                    List<MedikationTimeEntryDefBO> beforezeit = _db.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == existing.GlobalID).ToList();

                    List<MedikationCustomEntryDefBO> beforecustom = _db.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == existing.GlobalID).ToList();

                    var beforepb = _db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == existing.GlobalID).ToList().FirstOrDefault();

                    // The snapshot is taken before Merge changes existing. It is sent later as
                    // undocontent so the previous state travels with the queued request.
                    before = new MedikationBO(existing.Copy(), beforezeit, beforecustom, beforepb);

                    //prepare data for write request as full object
                    existing.Merge(itemtowrite.BO);
                    // The version is bumped on the merged row, not on itemtowrite.
                    existing.IncreaseVersion();
                    _db.Update(existing);
                    // Copies the stored ID back so that the request object built from itemtowrite
                    // below carries the same ID as the local row.
                    itemtowrite.BO.ID = existing.ID;
                }
                else
                {
                    //Determine local id
                    int nextlocalid = 0;
                    // Finds the lowest ID present so that new local rows count down below it.
                    // Example: lowest ID 5 gives 4, which the next check turns into -1; lowest ID
                    // -3 gives -4. Local-only rows therefore always get negative IDs.
                    if (_db.Table<MedikationDefBO>().ToList().FirstOrDefault() != null)
                    {
                        nextlocalid = _db.Table<MedikationDefBO>().Min(x => x.ID) - 1;
                    }

                    if (nextlocalid >= 0)
                    {
                        // Keeps the first local ID at -1 when the table is empty or holds only
                        // positive IDs.
                        nextlocalid = -1;
                    }

                    //prepare data for write request as full object
                    existing = itemtowrite.BO.Clone();
                    existing.ID = nextlocalid;
                    // Clears version info because the row has never been on the server.
                    existing.ResetVersionInfo();
                    _db.Insert(existing);

                }

                // Delete old data in case of update
                foreach (var time in _db.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == existing.GlobalID))
                {
                    _db.Delete(time);
                }

                foreach (var time in _db.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == existing.GlobalID))
                {
                    _db.Delete(time);
                }


                // Save new data

                if (itemtowrite.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
                {
                    // Uses the same countdown as for plan IDs, but against the time entry table.
                    var nexttimelocal = 0;
                    if (_db.Table<MedikationTimeEntryDefBO>().ToList().FirstOrDefault() != null)
                    {
                        nexttimelocal = _db.Table<MedikationTimeEntryDefBO>().Min(x => x.ID) - 1;
                    }

                    if (nexttimelocal >= 0)
                    {
                        nexttimelocal = -1;
                    }

                    // Skips entries with a quantity of 0, so clearing a quantity in the table
                    // deletes that time slot.
                    foreach (var time in itemtowrite.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != 0))
                    {
                        MedikationTimeEntryDefBO newtime = new MedikationTimeEntryDefBO();
                        newtime.GlobalID = time.GlobalID;
                        // Keeps positive server IDs. Unsaved entries with ID 0 or below get the
                        // next free negative ID, for example -4, -5 and so on, in list order.
                        if (time.ID <= 0)
                        {
                            newtime.ID = nexttimelocal--;
                        }
                        else
                        {
                            newtime.ID = time.ID;
                        }

                        // Links each entry through the plan's GlobalID, which holds even while the
                        // plan's own ID is still negative.
                        newtime.MedikationGuid = existing.GlobalID;
                        newtime.SchichtID = time.SchichtID;
                        newtime.Von = time.Von;
                        newtime.Bis = time.Bis;
                        newtime.Menge = time.Menge;
                        // Only the table entries carry a time point; custom entries below have
                        // none.
                        newtime.ZeitPunkt = time.Zeitpunkt;

                        _db.Insert(newtime);

                        // The saved rows, not the input rows, are returned, so callers see the IDs
                        // that were assigned here.
                        savedzeit.Add(newtime);
                    }
                }

                if (itemtowrite.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
                {
                    // Uses the same ID countdown as above, this time on the custom entry table.
                    var nexttimelocal = 0;
                    if (_db.Table<MedikationCustomEntryDefBO>().ToList().FirstOrDefault() != null)
                    {
                        nexttimelocal = _db.Table<MedikationCustomEntryDefBO>().Min(x => x.ID) - 1;
                    }

                    if (nexttimelocal >= 0)
                    {
                        nexttimelocal = -1;
                    }

                    foreach (var time in itemtowrite.PlanDescriptor.CustomTabelle.Where(x => x.Menge != 0))
                    {
                        MedikationCustomEntryDefBO newtime = new MedikationCustomEntryDefBO();
                        newtime.GlobalID = time.GlobalID;
                        if (time.ID <= 0)
                        {
                            newtime.ID = nexttimelocal--;
                        }
                        else
                        {
                            newtime.ID = time.ID;
                        }

                        newtime.MedikationGuid = existing.GlobalID;

                        newtime.SchichtID = time.SchichtID;
                        newtime.Von = time.Von;
                        newtime.Bis = time.Bis;
                        newtime.Menge = time.Menge;

                        _db.Insert(newtime);

                        savedcustom.Add(newtime);
                    }
                }

                // Updates the care report linked to this plan inside the same lock, so the plan
                // and its report change together.
                this.UpdateLinkedPB<MedikationDefBO, int>(_db, itemtowrite, ReferenceFromEnum.Medikation);
            }

            var method = HttpMethod.Post;

            // The request object is built from itemtowrite, which by now holds the local ID for an
            // updated plan but not the negative ID given to a new one.
            var medikationrr = RR.V1_Level1.RRFactory.GetMedikationRR(itemtowrite);

            // Add PB-RR if not null

            if (itemtowrite.Pflegebericht != null)
            {
                // Sends the care report in the same request as the plan when one is attached.
                medikationrr.Pflegebericht = RR.V1_Level1.RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
            }

            // For a new plan, the undo content is this marker rather than JSON, because there is
            // no earlier state to restore.
            string undocontent = ResponseActionTypeEnum.NewContentCreated.ToString();

            if (before != null)
            {
                var before_rr = RR.V1_Level1.RRFactory.GetMedikationRR(before);

                // Add PB-RR if not null
                if (before.Pflegebericht != null)
                {
                    before_rr.Pflegebericht = RR.V1_Level1.RRFactory.GetPflegeberichtRR(before.Pflegebericht);
                }

                // For an update, the undo content is the pre-merge snapshot as JSON, including its
                // report when there is one.
                undocontent = RESTUtil.SerializeToJson(before_rr);
            }



            var options = (ignoreconflict == true ? "IgnoreConflict=1" : string.Empty);
            //Add to webqueue


            var ressource = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Medikations";
            int prio = 1;

            DateTimeOffset? modifiedsince = null;


            //Create _ API
            string localssprache = Application.SprachCode;

            string payloaddef = RESTUtil.SerializeToJson(medikationrr);
            int minapiversion = 1;

            //+++++++++++++++++++
            var queueitemid = WebQueueProcessor.Current.EnqueueItem(
                    method,
                    ressource,
                    options,
                    apilevel: minapiversion,
                    username: Application.CurrentUser.BO.Login,
                    password: Application.CurrentUser.BO.Password,
                    modifiedsince: modifiedsince,
                    priority: prio,
                    language: localssprache,
                    operationtype: OperationTypeEnum.MedikationUpdate,
                    resulttype: typeof(MedikationRR),
                    resultislist: false,
                    minage: null,
                    content: payloaddef,
                    contentforundo: undocontent,
                    predecessorid: null,
                    contentglobalid: medikationrr.GlobalID,
                    serialgroupid: serialgroupid,
                    mustbedone: false);

            // The refresh targets this resident's plan list, while the write above goes to the
            // mandant-wide Medikations resource.
            ressource = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())}/Medikations";

            // If a validity timestamp is known, the refresh asks only for changes after it,
            // through modifiedsince. Otherwise it loads all active plans starting
            // MOB_DaysGeneralPast days before today in UTC.
            if (maxValidity.HasValue == true)
            {
                // Drops IgnoreConflict=1, because the option was meant only for the POST.
                options = string.Empty;

                modifiedsince = maxValidity.Value;

            }
            else
            {
                modifiedsince = null;

                // Example: with MOB_DaysGeneralPast set to 7, DateFrom is midnight UTC seven days
                // before the current UTC date, written in round-trip format.
                options = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
            }

            method = HttpMethod.Get;

            //+++++++++++++++++++
            WebQueueProcessor.Current.EnqueueItem(
                    method,
                    ressource,
                    options,
                    apilevel: minapiversion,
                    username: Application.CurrentUser.BO.Login,
                    password: Application.CurrentUser.BO.Password,
                    modifiedsince: modifiedsince,
                    priority: prio,
                    language: localssprache,
                    operationtype: OperationTypeEnum.MedikationList,
                    resulttype: typeof(MedikationRR),
                    resultislist: true,
                    minage: null,
                    content: null,
                    contentforundo: null,
                    predecessorid: queueitemid,
                    contentglobalid: null,
                    serialgroupid: null,
                    mustbedone: true);

            // Returns existing. For an update this is the merged row with its new version; for an
            // insert it is the clone with its negative ID.
            return new ServiceResponse<MedikationBO>(new MedikationBO(existing, savedzeit, savedcustom, savedpb));
        }



        /// <summary>
        /// Deletes the plan, its time and custom entries, and its linked care reports from the
        /// local cache in one transaction. No queue item is created here. Returns true even when no
        /// plan has the given GlobalID.
        /// </summary>
        public async Task<ServiceResponse<bool>> RemoveMedikation(AccountBO account, MandantBO mandant, Guid globalid)
        {
            PrepareBackendCall();

            lock (Application.DBLock)
            {
                var _db = Application.DB;

                try
                {

                    // The transaction makes the deletes all-or-nothing, so a plan is never left
                    // without its entries or with stale entries.
                    _db.BeginTransaction();

                    var existing = _db.Table<MedikationDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();

                    if (existing != null)
                    {
                        foreach (var item in _db.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == existing.GlobalID))
                        {
                            _db.Delete(item);
                        }

                        foreach (var item in _db.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == existing.GlobalID))
                        {
                            _db.Delete(item);
                        }

                        // Filters reports by their reference type as well as by GUID, so reports
                        // pointing to another kind of entity with the same GUID are kept.
                        var reftyp = ReferenceFromEnum.Medikation.GetStringValue();

                        var oldpb = _db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == globalid && x.ReferenceFrom == reftyp).ToList();

                        foreach (var pb in oldpb)
                        {
                            _db.Delete(pb);
                        }

                        // The plan row goes last, after everything that refers to its GlobalID.
                        _db.Delete(existing);

                    }
                }
                catch (Exception)
                {
                    // On any failure, everything deleted so far is undone and GeneralError is
                    // returned instead of rethrowing.
                    _db.Rollback();
                    return new ServiceResponse<bool>(ServiceErrorCodeEnum.GeneralError);
                }
                finally
                {
                    // Commits on success. After a rollback the database is no longer in a
                    // transaction, so nothing is committed on the error path.
                    if (_db.IsInTransaction)
                    {
                        _db.Commit();
                    }
                }
            }
            return new ServiceResponse<bool>(true);
        }


        #endregion

        #region BESTELLUNGDETAIL

        /// <summary>
        /// Queues the creation of one order line item on the server; nothing is written locally.
        /// Returns null, not an error response, when the account's API is older than V10, so
        /// callers must check for null.
        /// </summary>
        public async Task<ServiceResponse> ScheduleCreateBestellungDetail(AccountBO account, MandantBO mandant, int? bestellungid, int bewohnerid, int lieferantid, int leikatid, decimal menge, string bemerkung, Guid? serialgroupid = null)
        {
            PrepareBackendCall();

            if (account.BO.MaxApiVersion < (int)ApiVersionEnum.V10)
            {
                // Nothing is queued in this case.
                return null;
            }

            HttpMethod method = HttpMethod.Post;

            // Always a create, so the undo content is only the new-content marker.
            string undocontent = ResponseActionTypeEnum.NewContentCreated.ToString();

            // The GlobalID assigned by the factory is used below as the queue item's content GUID.
            var payload = RR.V1_Level10.RRFactory.GetBestellungDetailCreateRR(bestellungid, bewohnerid, lieferantid, leikatid, menge, bemerkung);

            string options = string.Empty;

            string resource = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/BestellungDetail";

            string payloaddef = RESTUtil.SerializeToJson(payload);

            string localssprache = Application.SprachCode;

            //+++++++++++++++++++
            WebQueueProcessor.Current.EnqueueItem(

                    method,
                    resource,
                    options,
                    apilevel: 10,
                    username: Application.CurrentUser.BO.Login,
                    password: Application.CurrentUser.BO.Password,
                    modifiedsince: null,
                    priority: 1,
                    language: localssprache,
                    operationtype: OperationTypeEnum.BestellungDetailUpdate,
                    resulttype: typeof(BestellungDetailCreateRR),
                    resultislist: false,
                    minage: null,
                    content: payloaddef,
                    contentforundo: undocontent,
                    predecessorid: null,
                    contentglobalid: payload.GlobalID,
                    serialgroupid: serialgroupid,
                    mustbedone: false);

            return new ServiceResponse();
        }


        #endregion BESTELLUNGDETAIL


        #region Injections

        /// <summary>
        /// Queues a GET of a resident's injection plans and returns the queue item ID. Callers can
        /// chain further items after it or pass predecessorid to run it after an earlier write.
        /// </summary>
        private int ScheduleInjektionUpdate(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset? modifiedsince, int? predecessorid = null, Guid? serialgroupid = null, bool mustbedone = false, int prio = 1)
        {
            var method = HttpMethod.Get;
            var ressource = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Injektions";

            var options = string.Empty;

            // Get all for bewohner -> active from today on

            if (modifiedsince.HasValue == true)
            {
                options = string.Empty;
            }
            else
            {
                options = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
            }


            string localssprache = Application.SprachCode;

            int minapiversion = 1;

            return WebQueueProcessor.Current.EnqueueItem(

                method,
                ressource,
                options,
                apilevel: minapiversion,
                username: Application.CurrentUser.BO.Login,
                password: Application.CurrentUser.BO.Password,
                modifiedsince: modifiedsince,
                priority: prio,
                language: localssprache,
                operationtype: OperationTypeEnum.InjektionList,
                resulttype: typeof(InjektionRR),
                resultislist: true,
                minage: null,
                content: null,
                contentforundo: null,
                predecessorid: predecessorid,
                contentglobalid: null,
                serialgroupid: serialgroupid,
                mustbedone: mustbedone);

        }

        /// <summary>
        /// Reads one injection plan with its time and custom entries from the cache by GlobalID.
        /// Returns GeneralError when the plan is not found locally; nothing is fetched from the
        /// server.
        /// </summary>
        public async Task<ServiceResponse<InjektionBO>> GetInjektion(AccountBO account, MandantBO mandant, Guid injektionid)
        {
            PrepareBackendCall();

            lock (Application.DBLock)
            {
                var _db = Application.DB;

                var resultlocal = _db.Table<InjektionDefBO>().Where(x => x.GlobalID == injektionid).FirstOrDefault();

                if (resultlocal != null)
                {
                    var timeslocal = _db.Table<InjektionTimeEntryDefBO>().Where(x => x.InjektionGuid == resultlocal.GlobalID).ToList();

                    var customlocal = _db.Table<InjektionCustomEntryDefBO>().Where(x => x.InjektionGuid == resultlocal.GlobalID).ToList();

                    // get cached elements if available
                    return new ServiceResponse<InjektionBO>(new InjektionBO(resultlocal, timeslocal, customlocal));

                }
            }
            return new ServiceResponse<InjektionBO>(ServiceErrorCodeEnum.GeneralError);
        }

        /// <summary>
        /// Same as the GUID overload, but the lookup is by local ID, which is negative for plans
        /// not yet on the server. The child entries are still found through the plan's GlobalID.
        /// </summary>
        public async Task<ServiceResponse<InjektionBO>> GetInjektion(AccountBO account, MandantBO mandant, int injektionid)
        {
            PrepareBackendCall();

            lock (Application.DBLock)
            {
                var _db = Application.DB;

                var resultlocal = _db.Table<InjektionDefBO>().Where(x => x.ID == injektionid).FirstOrDefault();

                if (resultlocal != null)
                {
                    var timeslocal = _db.Table<InjektionTimeEntryDefBO>().Where(x => x.InjektionGuid == resultlocal.GlobalID).ToList();

                    var customlocal = _db.Table<InjektionCustomEntryDefBO>().Where(x => x.InjektionGuid == resultlocal.GlobalID).ToList();

                    // get cached elements if available
                    return new ServiceResponse<InjektionBO>(new InjektionBO(resultlocal, timeslocal, customlocal));
                }
            }
            return new ServiceResponse<InjektionBO>(ServiceErrorCodeEnum.GeneralError);
        }

        /// <summary>
        /// Builds the same unsaved, open-ended default as CreateMedikation, but without a care
        /// report.
        /// </summary>
        public async Task<ServiceResponse<InjektionBO>> CreateInjektion(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();

            InjektionDefBO bo = new InjektionDefBO()
            {
                ID = 0,
                GlobalID = Guid.NewGuid(),
                BewohnerID = bewohnerid,
                InjektionDatum = DateTimeOffset.Now,
                Von = DateTimeOffset.Now,
                Bis = null,
                PlaningType = (int)PlaningTypeEnum.Tabelle,
                BedarfMenge = 0.0m,
                BedarfMaxMenge = 1.0m,
                BedarfBemerkung = String.Empty,
                TabelleMo = true,
                TabelleDi = true,
                TabelleMi = true,
                TabelleDo = true,
                TabelleFr = true,
                TabelleSa = true,
                TabelleSo = true,
                IsActive = true,
                CreatedOn = DateTimeOffset.Now,
                CreatedBy = Application.CurrentUser.BO.ID,
                ModifiedOn = DateTimeOffset.Now,
                ModifiedBy = Application.CurrentUser.BO.ID
            };

            return new ServiceResponse<InjektionBO>(new InjektionBO(bo, new List<InjektionTimeEntryDefBO>(), new List<InjektionCustomEntryDefBO>()));
        }


        /// <summary>
        /// Mirrors IsMedikationConflict: it uses the same filter, exclusions and half-open overlap
        /// test with open-ended Bis, but checks medication plans first and injection plans second.
        /// </summary>
        public async Task<ServiceResponse<bool>> IsInjektionConflict(AccountBO account, MandantBO mandant, InjektionBO injektion, Guid originalInjektionID)
        {
            lock (Application.DBLock)
            {
                var _db = Application.DB;

                var conflictsmedikation = _db.Table<MedikationDefBO>().Where(x => x.BewohnerID == injektion.BewohnerID && x.MedikamentID == injektion.MedikamentID && x.GlobalID != originalInjektionID && x.PlaningType == injektion.BO.PlaningType && x.IsActive == true && x.GlobalID != injektion.GlobalID && x.GlobalID != originalInjektionID).ToList();

                // Returns true as soon as a medication plan overlaps, so the injection table is
                // not searched.
                if (conflictsmedikation.Any(x => (injektion.BO.Bis.HasValue == false || x.Von < injektion.BO.Bis.Value) && (x.Bis.HasValue == false || injektion.BO.Von < x.Bis.Value)))
                {
                    return new ServiceResponse<bool>(true);
                }

                var conflicts = _db.Table<InjektionDefBO>().Where(x => x.BewohnerID == injektion.BewohnerID && x.MedikamentID == injektion.MedikamentID && x.GlobalID != originalInjektionID && x.PlaningType == injektion.BO.PlaningType && x.IsActive == true && x.GlobalID != injektion.GlobalID && x.GlobalID != originalInjektionID).ToList();

                var result = conflicts.Any(x => (injektion.BO.Bis.HasValue == false || x.Von < injektion.BO.Bis.Value) && (x.Bis.HasValue == false || injektion.BO.Von < x.Bis.Value));

                return new ServiceResponse<bool>(result);
            }
        }

        #endregion
    }
}
