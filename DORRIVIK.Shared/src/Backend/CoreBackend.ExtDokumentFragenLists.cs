/*
 * Two read methods answer from the local database while holding the shared DB lock. When the app
 * runs in occasionally-connected mode, they also queue REST GET requests on the web queue to
 * refresh that data. GetExtDokumentsBO returns one resident's external documents of a single
 * category and marks whether each one's binary content is stored locally. GetFragenBO returns
 * questions paired with their residents, narrowed by house and station. Both read the newest
 * validity timestamp before querying, and that value decides the shape of the queued request. The
 * returned result holds only the local rows; the queued request does not alter it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : EDKMBackendBase
    {
        #region Descriptors
        /// <summary>
        /// If the category's string value matches no lookup item, dokkatid stays null, the list
        /// comes back empty, and the online request is still queued.
        /// </summary>
        public async Task<ServiceResponse<List<ExtDokumentBO>>> GetExtDokumentsBO(
            EnumDokumentKategorie dokkat, int bewohnerid, bool onlyactive, AccountBO account, MandantBO mandant)
        {
            PrepareBackendCall();

            DateTimeOffset? maxvalidityts = null;
            var l_results = new List<ExtDokumentBO>();
            // Cut-off for the local filter, in local time. With MOB_DaysGeneralPast = 30, a
            // document whose Bis lies more than 30 days back is excluded.
            var datefrom = DateTimeOffset.Now - new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings
                .MOB_DaysGeneralPast, 0, 0, 0);


            var dokkatid = EDKMApplicationSource.Application
                .GetLookUpItemCache(LookUpTypeEnum.DokumentKategorie)
                .FirstOrDefault(x => (x.BO.ValueName == dokkat.GetStringValue()))?.ID;

            if (dokkatid != null)
            {
                // Monitor.Enter with ref lockTaken lets the finally block release the lock only if
                // it was actually acquired. All DB reads in this method happen inside this
                // section.
                var lockObject = EDKMApplicationSource.Application.DBLock;
                var lockTaken = false;
                try
                {
                    Monitor.Enter(lockObject, ref lockTaken);
                    var db = EDKMApplicationSource.Application.DB;
                    // The timestamp is scoped to this resident's document definitions. When it is
                    // null, the queued request below carries a date-bounded OnlyActive filter, and
                    // the enqueue call's last argument is true.
                    maxvalidityts = GetMaxValidityTimestamp(db, typeof(ExtDokumentDefBO),
                        $"BewohnerID={bewohnerid}");

                    // A row passes if it has no end date, ends on or after datefrom, or has a
                    // negative ID. Negative IDs bypass the date window entirely.
                    var query = db.Table<ExtDokumentDefBO>().Where(x =>
                        (x.BewohnerID == bewohnerid) &&
                        ((x.Bis == null) || (x.Bis >= datefrom) || (x.ID < 0))
                        && (x.DokumentKategorieID == dokkatid));

                    if (onlyactive)
                    {
                        query = query.Where(x => x.IsActive);
                    }

                    foreach (var item_def in query.ToList())
                    {
                        var bo = new ExtDokumentBO(item_def);
                        // Runs one COUNT query per document. It compares the document's GlobalID,
                        // as a string, against BinaryDataDefBO.GlobalID.
                        if (db.ExecuteScalar<int>(
                                "SELECT Count(*) FROM BinaryDataDefBO WHERE GlobalID=?", item_def.GlobalID.ToString()) > 0)
                        {
                            bo.HasContentInLocalDB = true;
                        }
                        else
                        {
                            bo.HasContentInLocalDB = false;
                        }

                        l_results.Add(bo);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(lockObject);
                    }
                }
            }

            // The response is built from the local rows before any network work. The queued
            // refresh only affects later calls.
            var result = new ServiceResponse<List<ExtDokumentBO>>(l_results);

            // Online Aktualisierung
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                var httpmethod = HttpMethod.Get;
                var restpath =
                    $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/ExtDokuments";

                var resturlparameter = String.Empty;
                if (maxvalidityts == null)
                {
                    // DateFrom is the current UTC calendar date at midnight minus the configured
                    // days, in round-trip "O" format. For example, with 7 days and today being day
                    // 10, DateFrom is day 3 at 00:00 UTC. When a timestamp exists, no parameters
                    // are sent.
                    resturlparameter =
                        $"OnlyActive=true&DateFrom={System.DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                }
                else
                {
                    resturlparameter = string.Empty;
                }

                var sprachcode = EDKMApplicationSource.Application.SprachCode;

                // Queued with the current user's credentials, the validity timestamp, the language
                // code, and ExtDokumentRR as the response type. The method does not wait for this
                // request.
                WebQueueProcessor.Current.EnqueueItem(
                    httpmethod, restpath, resturlparameter, 1,
                    EDKMApplicationSource.Application.CurrentUser.BO.Login,
                    EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidityts, 1, sprachcode,
                    OperationTypeEnum.ExtDokumentList, typeof(ExtDokumentRR), true, null, null, null, null,
                    null, null, (maxvalidityts == null));
            }

            return result;
        }

        /// <summary>
        /// A null haus or station means no filter on that level. Questions are kept only when their
        /// resident passes those filters.
        /// </summary>
        public async Task<ServiceResponse<List<Tuple<FragenBO, BewohnerBO>>>> GetFragenBO(HausBO haus,
            StationBO station, bool onlyactive, bool onlynotanswered, AccountBO account, MandantBO mandant)
        {
            PrepareBackendCall();

            DateTimeOffset? maxvalidityts = null;
            var result = default(ServiceResponse<List<Tuple<FragenBO, BewohnerBO>>>);

            var raw = new List<Tuple<FragenBO, BewohnerBO>>();

            var datefrom = DateTimeOffset.Now -
                           new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysFragenPast, 0,
                               0, 0);

            var lockObject = EDKMApplicationSource.Application.DBLock;
            var lockTaken = false;
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);
                var db = EDKMApplicationSource.Application.DB;
                // Unlike the document method, the timestamp covers the whole question table, not a
                // single resident or station.
                maxvalidityts = GetMaxValidityTimestamp(db, typeof(FragenDefBO), "1=1");
                // Questions pass if their contact date is within MOB_DaysFragenPast days or their
                // ID is negative.
                var query = db.Table<FragenDefBO>().Where(x => x.KontaktDatum >= datefrom || x.ID < 0);
                if (onlyactive)
                {
                    query = query.Where(x => x.IsActive);
                }

                if (onlynotanswered)
                {
                    query = query.Where(x => x.ErledigtDatum == null);
                }

                var fragenquery = query.ToList();

                var bewtable = db.Table<BewohnerDefBO>();
                if (haus != null)
                {
                    // The ID is copied into a local first, so the query expression captures a
                    // plain value rather than a member access on haus.
                    var hausid = haus.ID;
                    bewtable = bewtable.Where(x => x.HausID == hausid);
                }

                if (station != null)
                {
                    var stationid = station.ID;
                    bewtable = bewtable.Where(x => x.StationID == stationid);
                }

                var bewquery = bewtable.ToList();

                foreach (var f in fragenquery)
                {
                    // The resident is looked up in the already loaded list. A question whose
                    // resident was filtered out by house or station, or is absent, is silently
                    // dropped.
                    var bo = bewquery.FirstOrDefault(x => x.ID == f.BewohnerID);
                    if (bo != null)
                    {
                        var reftyp = ReferenceFromEnum.Fragen.GetStringValue();
                        // Runs one query per matching question for care reports that reference the
                        // question's GlobalID as type Fragen. Only the first report is attached;
                        // if there is none, null is passed to FragenBO.
                        var associatedpb = db.Table<PflegeberichtDefBO>()
                            .Where(x => x.ReferenceGuid == f.GlobalID && x.ReferenceFrom == reftyp).ToList();


                        raw.Add(new Tuple<FragenBO, BewohnerBO>(new FragenBO(f, associatedpb.FirstOrDefault()),
                            new BewohnerBO(bo)));
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }

            // The response is built outside the lock from the collected pairs. If no question
            // matched, it is an empty list.
            result = new ServiceResponse<List<Tuple<FragenBO, BewohnerBO>>>(raw);

            // Online Aktualisierung
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                var httpmethod = HttpMethod.Get;
                var restpath =
                    $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Fragens";

                var resturlparameter = String.Empty;
                if (maxvalidityts == null)
                {
                    // Same date rule as the document list, but using MOB_DaysFragenPast.
                    resturlparameter =
                        $"OnlyActive=true&DateFrom={System.DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysFragenPast):O}";
                }
                else
                {
                    resturlparameter = string.Empty;
                }

                var sprachcode = EDKMApplicationSource.Application.SprachCode;

                // The first request refreshes the question list for the whole mandant.
                WebQueueProcessor.Current.EnqueueItem(
                    httpmethod, restpath, resturlparameter, 1,
                    EDKMApplicationSource.Application.CurrentUser.BO.Login,
                    EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidityts, 1, sprachcode,
                    OperationTypeEnum.FragenList, typeof(FragenRR), true, null, null, null, null,
                    null, null, (maxvalidityts == null));

                {
                    // The second request refreshes residents, because the local join needs current
                    // resident rows. It reuses the timestamp taken from the question table.
                    httpmethod = HttpMethod.Get;
                    restpath =
                        $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners";

                    var sb = new StringBuilder();

                    if (haus != null)
                    {
                        // Each filter is appended with a trailing ampersand. For example, house 3
                        // and station 5 give "HausID=3&StationID=5&", which is trimmed below to
                        // "HausID=3&StationID=5". With neither filter, the string is empty.
                        sb.Append($"HausID={RESTUtil.EncodeURLString(haus.BO.ID.ToString())}&");
                    }

                    if (station != null)
                    {
                        sb.Append($"StationID={RESTUtil.EncodeURLString(station.BO.ID.ToString())}&");
                    }

                    resturlparameter = sb.ToString().TrimEnd('&');
                    sprachcode = EDKMApplicationSource.Application.SprachCode;

                    // Resident refresh, queued with BewohnerRR as the response type and the same
                    // timestamp-driven final flag as the question request.
                    WebQueueProcessor.Current.EnqueueItem(
                        httpmethod, restpath, resturlparameter, 1,
                        EDKMApplicationSource.Application.CurrentUser.BO.Login,
                        EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidityts, 1, sprachcode,
                        OperationTypeEnum.BewohnerList, typeof(BewohnerRR), true, null, null, null, null,
                        null, null, (maxvalidityts == null));
                }
            }

            return result;
        }
        #endregion
    }
}
