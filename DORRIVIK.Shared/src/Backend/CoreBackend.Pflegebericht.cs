/*
 * Serves a resident's care reports: a date-limited list from the local database, one report by its
 * GlobalID, and a new report built only in memory. The list method reads the newest stored
 * validity timestamp and the matching rows under DBLock together. In occasionally connected mode
 * it then queues one GET whose version and response type depend on the account's MaxApiVersion.
 * Queued results are written to the database later and are not part of the returned response. Each
 * method calls PrepareBackendCall before anything else.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level12;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : DORRIVIKBackendBase
    {
        /// <summary>
        /// Returns local care reports from the last MOB_DaysGeneralPast days, and in occasionally
        /// connected mode queues one server fetch using the newest request version the account
        /// supports.
        /// </summary>
        public async Task<ServiceResponse<List<PflegeberichtBO>>> GetPflegeberichtList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();

            // Stays null when no report is stored for this resident. That null then decides, in
            // every version branch, whether OnlyActive and DateFrom are sent and what the last
            // EnqueueItem argument is.
            DateTimeOffset? entriesMaxTimestamp = null;
            // Only assigned inside the lock; the failure path returns directly, so retVal is set
            // by the time the queueing code runs.
            ServiceResponse<List<PflegeberichtBO>> retVal = null;
            // The cutoff is measured from the current local time. For example, 30 days at 14:00
            // keeps reports from 14:00 thirty days ago onward.
            DateTimeOffset datefrom = DateTimeOffset.Now - new TimeSpan(DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);
            // The local cutoff is computed before the lock is taken, so the time spent waiting for
            // DBLock does not move it.
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                var sqlConn = DORRIVIKApplicationSource.Application.DB;

                // Taken inside the same lock as the read, so it matches the local data returned to
                // the caller.
                entriesMaxTimestamp = GetMaxValidityTimestamp(sqlConn, typeof(PflegeberichtDefBO), $"BewohnerID={bewohnerid}");

                // Rows with negative IDs are kept regardless of date, so they never drop out of
                // this list.
                var query = sqlConn.Table<PflegeberichtDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.EreignisDatum >= datefrom || x.ID < 0));
                // The active filter is applied after the date and negative-ID test, so an inactive
                // row with a negative ID is still dropped when onlyactive is true.
                if (onlyactive)
                    query = query.Where(x => x.IsActive);
                var l = query.ToList();
                if (l != null)
                {
                    // Each stored row is wrapped in a PflegeberichtBO. No matching rows gives a
                    // successful response with an empty list, not an error.
                    retVal = new ServiceResponse<List<PflegeberichtBO>>(new List<PflegeberichtBO>(l.Select(x => new PflegeberichtBO(x))));
                }
                else
                {
                    // Returning here leaves the lock and skips the server request entirely.
                    return new ServiceResponse<List<PflegeberichtBO>>(ServiceErrorCodeEnum.GeneralError);
                }
            }

            // In any other mode only the local list is returned and no request is queued.
            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // The branches are checked from highest to lowest version and the first match
                // wins. Each branch fixes both the request version and the matching response type,
                // so these two must change together. An account below V1 gets no request.
                if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12)
                {
                    HttpMethod queue_method = HttpMethod.Get;
                    // The URL is the same in all four branches; only the version number and the
                    // response type differ between them.
                    var queue_apiurl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Pflegeberichts";
                    // When a timestamp is stored, no query parameters are sent; the timestamp goes
                    // to EnqueueItem as its own argument instead.
                    string queue_params = string.Empty;
                    // This is a separate DateTimeOffset.Now reading from the local cutoff. For
                    // example, with 30 days, UtcDateTime.Date gives today's UTC midnight, the code
                    // goes 30 days back, and the "O" format writes it as an ISO 8601 value ending
                    // in Z.
                    var datefrom_v12 = DateTimeOffset.Now;
                    // Only a first fetch without stored data is limited to active reports and to a
                    // start date. Here the start is UTC midnight minus the days, so it can begin
                    // up to a day earlier than the local cutoff above.
                    if (entriesMaxTimestamp == null)
                        queue_params = $"OnlyActive=true&DateFrom={datefrom_v12.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                    string queue_sprachcode = DORRIVIKApplicationSource.Application.SprachCode;
                    // This number has to agree with the V1_Level12 response type passed a few
                    // arguments later.
                    int queue_maxapiversion = (int)ApiVersionEnum.V12;
                    // The last argument is true exactly when no timestamp is stored, the same
                    // condition that adds OnlyActive and DateFrom above.
                    WebQueueProcessor.Current.EnqueueItem(
                                queue_method,
                                queue_apiurl,
                                queue_params,
                                queue_maxapiversion,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                entriesMaxTimestamp,
                                1,
                                queue_sprachcode,
                                OperationTypeEnum.PflegeberichtList,
                                typeof(RR.V1_Level12.PflegeberichtRR),
                                true,
                                null,
                                null,
                                null,
                                null,
                                null,
                                null,
                                entriesMaxTimestamp == null);
                }
                else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V11)
                {
                    // This branch serves accounts from V11 up to but not including V12, with the
                    // V1_Level11 response type.
                    HttpMethod queue_method = HttpMethod.Get;
                    var queue_apiurl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Pflegeberichts";
                    string queue_params = string.Empty;
                    var datefrom_v11 = DateTimeOffset.Now;
                    if (entriesMaxTimestamp == null)
                        queue_params = $"OnlyActive=true&DateFrom={datefrom_v11.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                    string queue_sprachcode = DORRIVIKApplicationSource.Application.SprachCode;
                    // Paired with RR.V1_Level11.PflegeberichtRR below; if either one changes, the
                    // other has to change too.
                    int queue_maxapiversion = (int)ApiVersionEnum.V11;
                    WebQueueProcessor.Current.EnqueueItem(
                                queue_method,
                                queue_apiurl,
                                queue_params,
                                queue_maxapiversion,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                entriesMaxTimestamp,
                                1,
                                queue_sprachcode,
                                OperationTypeEnum.PflegeberichtList,
                                typeof(RR.V1_Level11.PflegeberichtRR),
                                true,
                                null,
                                null,
                                null,
                                null,
                                null,
                                null,
                                entriesMaxTimestamp == null);
                }
                else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V6)
                {
                    // This branch serves accounts from V6 up to but not including V11, with the
                    // V1_Level6 response type.
                    HttpMethod queue_method = HttpMethod.Get;
                    var queue_apiurl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Pflegeberichts";
                    string queue_params = string.Empty;
                    var datefrom_v6 = DateTimeOffset.Now;
                    if (entriesMaxTimestamp == null)
                        queue_params = $"OnlyActive=true&DateFrom={datefrom_v6.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                    string queue_sprachcode = DORRIVIKApplicationSource.Application.SprachCode;
                    // Paired with RR.V1_Level6.PflegeberichtRR below.
                    int queue_maxapiversion = (int)ApiVersionEnum.V6;
                    WebQueueProcessor.Current.EnqueueItem(
                                queue_method,
                                queue_apiurl,
                                queue_params,
                                queue_maxapiversion,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                entriesMaxTimestamp,
                                1,
                                queue_sprachcode,
                                OperationTypeEnum.PflegeberichtList,
                                typeof(RR.V1_Level6.PflegeberichtRR),
                                true,
                                null,
                                null,
                                null,
                                null,
                                null,
                                null,
                                entriesMaxTimestamp == null);
                }
                else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V1)
                {
                    // This branch is the lowest tier, for accounts from V1 up to but not including
                    // V6, with the V1_Level1 response type.
                    HttpMethod queue_method = HttpMethod.Get;
                    var queue_apiurl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Pflegeberichts";
                    string queue_params = string.Empty;
                    var datefrom_v1 = DateTimeOffset.Now;
                    if (entriesMaxTimestamp == null)
                        queue_params = $"OnlyActive=true&DateFrom={datefrom_v1.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                    string queue_sprachcode = DORRIVIKApplicationSource.Application.SprachCode;
                    // Paired with RR.V1_Level1.PflegeberichtRR below.
                    int queue_maxapiversion = (int)ApiVersionEnum.V1;
                    WebQueueProcessor.Current.EnqueueItem(
                                queue_method,
                                queue_apiurl,
                                queue_params,
                                queue_maxapiversion,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                entriesMaxTimestamp,
                                1,
                                queue_sprachcode,
                                OperationTypeEnum.PflegeberichtList,
                                typeof(RR.V1_Level1.PflegeberichtRR),
                                true,
                                null,
                                null,
                                null,
                                null,
                                null,
                                null,
                                entriesMaxTimestamp == null);
                }
            }
            // The response holds only what was stored locally at call time. Server data reaches
            // the database later through the queue, so a later call can return more or changed
            // reports.
            return retVal;
        }

        /// <summary>
        /// Looks a report up by its GlobalID in the local database only; a missing report gives
        /// GeneralError.
        /// </summary>
        public async Task<ServiceResponse<PflegeberichtBO>> GetPflegebericht(AccountBO account, MandantBO mandant, Guid pbid)
        {
            PrepareBackendCall();

            // Locally
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                // The lookup uses GlobalID, not ID. CreatePflegebericht below gives every new
                // report ID 0 and a fresh GlobalID, so the GUID is what tells new reports apart.
                var singleEntry = DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().Where(x => x.GlobalID == pbid).FirstOrDefault();
                if (singleEntry != null)
                {
                    // Returning from inside the lock statement releases DBLock.
                    return new ServiceResponse<PflegeberichtBO>(new PflegeberichtBO(singleEntry));
                }
                else
                {
                    // A missing report gets the same GeneralError code that the list method uses
                    // on its failure path.
                    return new ServiceResponse<PflegeberichtBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        /// <summary>
        /// Hinweis: dies wird Lokal erstellt, danach muss der anrufende Code PflegeberichtAdd nutzen
        /// </summary>
        public async Task<ServiceResponse<PflegeberichtBO>> CreatePflegebericht(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            // Nothing is written to the database or queued here; the result exists only in memory
            // until the caller stores it.
            PrepareBackendCall();

            // The new report gets ID 0, not a negative ID, and a fresh GUID. The four timestamp
            // fields each read DateTimeOffset.Now separately, so they can differ by a few ticks.
            // CreatedBy and ModifiedBy are both set to the current user's ID, and IsActive is
            // true, so the report passes an onlyactive filter.
            return new ServiceResponse<PflegeberichtBO>(new PflegeberichtBO(new PflegeberichtDefBO()
            {
                ID = 0,
                GlobalID = Guid.NewGuid(),
                BewohnerID = bewohnerid,
                EreignisDatum = DateTimeOffset.Now,
                EreignisDatum2 = DateTimeOffset.Now,
                MassnahmenErledigt = 1,
                ReferenceFrom = ReferenceFromEnum.Pflegebericht.GetStringValue(),
                IsActive = true,
                CreatedOn = DateTimeOffset.Now,
                CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID,
                ModifiedOn = DateTimeOffset.Now,
                ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID
            }));
        }
    }

}
