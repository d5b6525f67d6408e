/*
 * Reads residents and their observations from the local database and, for the calls that need it,
 * queues web requests that refresh or update the server copy. Every local read or write runs
 * inside a lock on the application's DBLock. Queue items are mostly added after that lock is
 * released; ScheduleBewohnerUpdateIfNotPresent adds its item while still holding it. GetBewohners
 * chains its per-house/station refresh requests through the previous item's ID.
 * WriteBewohnerGesundheitInfo changes the local row first and then queues a POST that carries the
 * new values and an undo copy of the old ones.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : DORRIVIKBackendBase
    {
        /// <summary>
        /// The returned list always comes from the local query; the queued requests never change
        /// retVal. A null house and a null station together mean no location filter at all.
        /// </summary>
        public async Task<ServiceResponse<List<BewohnerBO>>> GetBewohners(AccountBO account, MandantBO mandant, HausBO haus, StationBO station, bool onlyactive)
        {
            PrepareBackendCall();

            // When only a station is given, its house is looked up in HausCache through
            // station.BO.HausID. Both the local filter and the request list below then have a
            // house, and the method throws if none is cached.
            if (haus == null && station != null)
            {
                haus = DORRIVIKApplicationSource.Application.HausCache.FirstOrDefault(x => x.ID == station.BO.HausID);
                if (haus == null)
                    throw new InvalidOperationException("No Haus found for given station.");
            }

            // Declared outside the loop because the DeviceBewohners request further down reuses
            // it. After the loop it holds the timestamp of the last house/station pair processed.
            DateTimeOffset? entriesMaxTimestamp = null;

            ServiceResponse<List<BewohnerBO>> retVal = null;
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                var sqlConn = DORRIVIKApplicationSource.Application.DB;

                // The filters are combined with AND. Example: haus ID 5, station null and
                // onlyactive true give the rows where HausID == 5 and IsActive is set.
                var query = sqlConn.Table<BewohnerDefBO>();
                if (haus != null)
                    query = query.Where(b => b.HausID == haus.ID);
                if (station != null)
                    query = query.Where(b => b.StationID == station.ID);
                if (onlyactive)
                    query = query.Where(x => x.IsActive);
                var l = query.ToList();
                if (l != null)
                {
                    // Each stored definition row is wrapped in a new BewohnerBO before it goes
                    // into the response list.
                    retVal = new ServiceResponse<List<BewohnerBO>>(new List<BewohnerBO>(l.Select(x => new BewohnerBO(x))));
                }
                else
                {
                    return new ServiceResponse<List<BewohnerBO>>(ServiceErrorCodeEnum.GeneralError);
                }
            }

            // Server refreshes are queued only in occasionally-connected mode; in any other mode
            // the local result is returned as is.
            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // Builds one (house, station) pair per request. With no house, every cached house
                // is paired with each of its cached stations. With a house only, that house is
                // paired with its stations. With both, the single given pair is used. A house with
                // no cached stations produces no request.
                List<Tuple<HausBO, StationBO>> haeuserList = new List<Tuple<HausBO, StationBO>>();
                if (haus == null)
                {
                    foreach (HausBO h in DORRIVIKApplicationSource.Application.HausCache)
                    {
                        foreach (StationBO s in DORRIVIKApplicationSource.Application.StationCache.Where(x => x.BO.HausID == h.ID))
                        {
                            haeuserList.Add(new Tuple<HausBO, StationBO>(h, s));
                        }
                    }
                }
                else
                {
                    if (station == null)
                    {
                        foreach (StationBO s in DORRIVIKApplicationSource.Application.StationCache.Where(x => x.BO.HausID == haus.ID))
                        {
                            haeuserList.Add(new Tuple<HausBO, StationBO>(haus, s));
                        }
                    }
                    else
                    {
                        haeuserList.Add(new Tuple<HausBO, StationBO>(haus, station));
                    }
                }

                // Each queued item receives the ID of the item queued before it, and the first one
                // receives null. Example: three pairs give items B and C that point back to A and
                // B.
                int? prevID = null;
                foreach (var haus_station_tuple in haeuserList)
                {
                    lock (DORRIVIKApplicationSource.Application.DBLock)
                    {
                        var sqlConn = DORRIVIKApplicationSource.Application.DB;

                        // Gets the latest validity timestamp of the locally stored rows for this
                        // pair, using a SQL filter string built from the two IDs. The value is
                        // passed to the queue item.
                        entriesMaxTimestamp = GetMaxValidityTimestamp(sqlConn, typeof(BewohnerDefBO), $"HausID={haus_station_tuple.Item1.ID} AND StationID={haus_station_tuple.Item2.ID}");
                    }

                    HttpMethod queue_method = HttpMethod.Get;
                    string queue_apiurl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners";
                    StringBuilder sb = new();
                    sb.Append($"HausID={RESTUtil.EncodeURLString(haus_station_tuple.Item1.BO.ID.ToString())}&");
                    sb.Append($"StationID={RESTUtil.EncodeURLString(haus_station_tuple.Item2.BO.ID.ToString())}&");
                    // A null timestamp means no local rows exist for the pair, and only active
                    // residents are requested. Example: HausID=2&StationID=7&OnlyActive=true. With
                    // a timestamp the query is HausID=2&StationID=7 and the timestamp travels with
                    // the item instead.
                    if (entriesMaxTimestamp == null)
                        sb.Append($"OnlyActive=true&");
                    // Every Append ends with an ampersand, so the trailing one is cut off here.
                    string queue_params = sb.ToString().TrimEnd('&');
                    string queue_sprachcode = DORRIVIKApplicationSource.Application.SprachCode;
                    int queue_maxapiversion = 1;
                    prevID = WebQueueProcessor.Current.EnqueueItem(
                                queue_method,
                                queue_apiurl,
                                queue_params,
                                queue_maxapiversion,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                                DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                entriesMaxTimestamp,
                                1,
                                queue_sprachcode,
                                OperationTypeEnum.BewohnerList,
                                typeof(RR.V1_Level1.BewohnerRR),
                                true,
                                null,
                                null,
                                null,
                                prevID,
                                null,
                                null,
                                false);
                }

                // With this account setting, the GlobalIDs of the locally returned residents are
                // posted as a JSON list. The request is chained after the last list request
                // through prevID. The IDs follow the local filter, not the server's answer.
                if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_PartialDataDomain)
                {
                    var mid_queue_method = HttpMethod.Post;
                    var mid_queue_apiurl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/DeviceBewohners";
                    string mid_queue_params = String.Empty;
                    string mid_queue_sprachcode = DORRIVIKApplicationSource.Application.SprachCode;
                    int mid_queue_maxapiversion = 1;
                    var rrlist = retVal.Payload.Select(x => x.GlobalID).ToList();
                    string mid_queue_postdata_content = RESTUtil.SerializeToJson(rrlist);
                    WebQueueProcessor.Current.EnqueueItem(
                        mid_queue_method,
                        mid_queue_apiurl,
                        mid_queue_params,
                        mid_queue_maxapiversion,
                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                        entriesMaxTimestamp,
                        1,
                        mid_queue_sprachcode,
                        OperationTypeEnum.BewohnerList,
                        typeof(RR.V1_Level1.BewohnerMiniRR),
                        true,
                        null,
                        mid_queue_postdata_content,
                        null,
                        prevID,
                        null,
                        null,
                        false);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Queues a single-resident GET only when all of these hold: occasionally-connected mode,
        /// no local row with this ID, and a current account whose MaxApiVersion is at least V2. A
        /// null account returns before PrepareBackendCall runs.
        /// </summary>
        public void ScheduleBewohnerUpdateIfNotPresent(AccountBO account, string login, string password, int id)
        {
            if (account == null)
                return;

            PrepareBackendCall();
            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                lock (DORRIVIKApplicationSource.Application.DBLock)
                {
                    var sqlConn = DORRIVIKApplicationSource.Application.DB;

                    // The existence check and the enqueue both happen while DBLock is held.
                    var singleEntry = sqlConn.Table<BewohnerDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
                    if (singleEntry == null && DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                    {
                        HttpMethod queue_method = HttpMethod.Get;
                        // Unlike the list request, this URL has no Mandant segment. It uses API
                        // version V2, the V1_Level2 response type, the login and password from the
                        // parameters, a value of 3 where the list calls pass 1, and true as the
                        // last argument.
                        string queue_apiurl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Bewohners";
                        string queue_params = $"ID={id}";
                        string queue_sprachcode = DORRIVIKApplicationSource.Application.SprachCode;
                        int queue_maxapiversion = (int)ApiVersionEnum.V2;
                        WebQueueProcessor.Current.EnqueueItem(
                                    queue_method,
                                    queue_apiurl,
                                    queue_params,
                                    queue_maxapiversion,
                                    login,
                                    password,
                                    null,
                                    3,
                                    queue_sprachcode,
                                    OperationTypeEnum.BewohnerList,
                                    typeof(RR.V1_Level2.BewohnerRR),
                                    true,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    true);
                    }
                }
            }
        }

        /// <summary>
        /// Looks only in the local database and queues nothing. A missing resident yields a
        /// GeneralError response.
        /// </summary>
        public async Task<ServiceResponse<BewohnerBO>> GetBewohner(AccountBO account, int bewohnerid)
        {
            PrepareBackendCall();

            // Locally
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                var singleEntry = DORRIVIKApplicationSource.Application.DB.Table<BewohnerDefBO>().Where(x => x.ID == bewohnerid).FirstOrDefault();
                if (singleEntry != null)
                {
                    return new ServiceResponse<BewohnerBO>(new BewohnerBO(singleEntry));
                }
                else
                {
                    return new ServiceResponse<BewohnerBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        /// <summary>
        /// Saves the health info locally first and then queues the server update. A resident
        /// missing locally returns GeneralError before anything is queued.
        /// </summary>
        public async Task<ServiceResponse> WriteBewohnerGesundheitInfo(AccountBO account, MandantBO mandant, int bewohnerid, string mediallergie, int? blutgruppeid, int? rhesusfaktorid, Guid? serialgroupid = null)
        {
            PrepareBackendCall();

            // ===== Lokal =====
            BewohnerDefBO beforeEntry = null;
            BewohnerDefBO singleEntry = null;
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                var sqlConn = DORRIVIKApplicationSource.Application.DB;

                singleEntry = sqlConn.Table<BewohnerDefBO>().Where(x => x.ID == bewohnerid).FirstOrDefault();
                if (singleEntry == null)
                    return new ServiceResponse(ServiceErrorCodeEnum.GeneralError);

                // The copy is taken before the fields change, so the undo data holds the previous
                // medication allergy, blood group and rhesus factor.
                beforeEntry = singleEntry.Copy();

                singleEntry.MedikamentenAllergie = mediallergie;
                singleEntry.BlutGruppeID = blutgruppeid;
                singleEntry.RHesusFaktorID = rhesusfaktorid;
                // The version is raised before Update so that the stored row carries the new
                // version.
                singleEntry.IncreaseVersion();
                sqlConn.Update(singleEntry);
            }

            // Idle für remote
            var queue_method = HttpMethod.Post;
            // The request body is built from the updated entry, so it holds the values just
            // written locally.
            var queue_rr = RRFactory.GetBewohnerGesundheitInfoRR(new BewohnerBO(singleEntry));
            // The undo data starts out as the queue's new-content marker. It is replaced with the
            // pre-change values, serialized in the same request shape, when a before-copy exists.
            var queue_undodata = WebQueueProcessor.NewContentCreated;
            if (beforeEntry != null)
                queue_undodata = RESTUtil.SerializeToJson(RRFactory.GetBewohnerGesundheitInfoRR(new BewohnerBO(beforeEntry)));

            var queue_params = String.Empty;
            var queue_apiurl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{bewohnerid}/GesundheitInfo";
            DateTimeOffset? queue_dicmaxvalidtimestamp = null;
            var queue_sprachcode = DORRIVIKApplicationSource.Application.SprachCode;
            var queue_postdata_content = RESTUtil.SerializeToJson(queue_rr);
            int queue_maxapiversion = 1;

            // The resident's GlobalID and the optional serial group ID are passed with the item.
            // Success is returned as soon as the item is queued, without checking the connection
            // mode and before any server reply.
            WebQueueProcessor.Current.EnqueueItem(
                queue_method,
                queue_apiurl,
                queue_params,
                queue_maxapiversion,
                DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                queue_dicmaxvalidtimestamp,
                1,
                queue_sprachcode,
                OperationTypeEnum.BewohnerGesundheitInfoUpdate,
                typeof(RR.V1_Level1.BewohnerGesundheitInfoRR),
                false,
                null,
                queue_postdata_content,
                queue_undodata,
                null,
                queue_rr.GlobalID,
                serialgroupid,
                false);
            return new ServiceResponse();
        }

        /// <summary>
        /// Returns the stored observations of one resident, limited to active ones when onlyactive
        /// is set. Reads only the local database.
        /// </summary>
        public async Task<ServiceResponse<List<BewohnerBeobachtungBO>>> GetBewohnerBeobachtungs(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();

            // Locally
            ServiceResponse<List<BewohnerBeobachtungBO>> retVal = null;
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                var query = DORRIVIKApplicationSource.Application.DB.Table<BewohnerBeobachtungDefBO>().Where(x => x.BewohnerID == bewohnerid);
                if (onlyactive)
                    query = query.Where(x => x.IsActive);

                retVal = new ServiceResponse<List<BewohnerBeobachtungBO>>(new List<BewohnerBeobachtungBO>(query.ToList().Select(x => new BewohnerBeobachtungBO(x))));
            }
            return retVal;
        }

        /// <summary>
        /// Returns the observations of several residents that are in effect at effectivedate, using
        /// the half-open range VonDatum &lt;= date &lt; BisDatum. Example: an observation from day
        /// 1 to day 10 matches on day 1 but not on day 10. An empty ID list matches nothing.
        /// </summary>
        public async Task<ServiceResponse<List<BewohnerBeobachtungBO>>> GetBewohnerBeobachtungs(AccountBO account, MandantBO mandant, List<int> bewohnerid, DateTimeOffset effectivedate, bool onlyactive)
        {
            PrepareBackendCall();

            // Locally
            ServiceResponse<List<BewohnerBeobachtungBO>> retVal = null;
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                var query = DORRIVIKApplicationSource.Application.DB.Table<BewohnerBeobachtungDefBO>().Where(x => x.VonDatum <= effectivedate && effectivedate < x.BisDatum && bewohnerid.Contains(x.BewohnerID));
                if (onlyactive)
                    query = query.Where(x => x.IsActive);

                retVal = new ServiceResponse<List<BewohnerBeobachtungBO>>(new List<BewohnerBeobachtungBO>(query.ToList().Select(x => new BewohnerBeobachtungBO(x))));
            }
            return retVal;
        }

    }
}
