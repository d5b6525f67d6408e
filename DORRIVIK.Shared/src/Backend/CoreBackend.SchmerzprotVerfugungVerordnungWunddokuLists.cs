/*
 * Builds four per-resident lists (Schmerzprot, Verfugung, Verordnung, Wunddoku) from the local
 * SQLite database. When the app runs occasionally connected, each method also queues a server GET
 * for the same resident. Each method first calls PrepareBackendCall. Under the shared DBLock it
 * then reads a max validity timestamp for the resident, queries the matching Def table with date
 * and IsActive filters, and attaches linked rows such as the first matching Pflegebericht. Whether
 * that timestamp exists decides both the query string and the mustbedone flag of the queued
 * request. The caller gets only the local rows; the queued request is not handed that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Utils;
using SQLite;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : EDKMBackendBase
    {
        /// <summary>
        /// Returns pain protocols for one resident. A row passes if it is dated on or before
        /// validto and its GultigBis is null or not before validfrom, or if its ID is negative.
        /// Example: with validfrom at day 1 and validto at day 10, a row dated day 5 with no
        /// GultigBis passes, one dated day 12 fails, and one dated day 3 ending day 0 fails.
        /// </summary>
        public async Task<ServiceResponse<List<SchmerzprotBO>>> GetSchmerzprotList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive = true, DateTimeOffset validfrom = default(DateTimeOffset), DateTimeOffset validto = default(DateTimeOffset))
        {
            PrepareBackendCall();
            DateTimeOffset? maxvalto = null;
            List<SchmerzprotBO> ret = new List<SchmerzprotBO>();
            // The timestamp lookup and every table read share the one application connection under
            // DBLock. The web queue call comes after the lock is released.
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // The resident filter goes in as text, for example "BewohnerID=42". A null result
                // here means the server query below falls back to the date filter with mustbedone
                // set.
                maxvalto = GetMaxValidityTimestamp(db, typeof(SchmerzprotDefBO), String.Format("BewohnerID={0}", bewohnerid));

                var founds = db.Table<SchmerzprotDefBO>().Where(x => x.BewohnerID == bewohnerid && ((x.SchmerzprotDatum <= validto && (x.GultigBis == null || validfrom <= x.GultigBis)) || x.ID < 0));
                // This filter is applied after the date window, so negative-ID rows must also be
                // active when onlyactive is true.
                if (onlyactive) founds = founds.Where(x => x.IsActive);
                foreach (var sch in founds.ToList())
                {
                    string reftyp = ReferenceFromEnum.Schmerzprot.GetStringValue();
                    // Care reports are linked by ReferenceGuid equal to the protocol's GlobalID
                    // and by ReferenceFrom equal to the Schmerzprot string. Only the first one
                    // found is passed on, or null when there is none.
                    List<PflegeberichtDefBO> dok = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == sch.GlobalID && x.ReferenceFrom == reftyp).ToList();

                    ret.Add(new SchmerzprotBO(sch, dok.FirstOrDefault()));
                }
            }
            ServiceResponse<List<SchmerzprotBO>> ret1 = new ServiceResponse<List<SchmerzprotBO>>(ret);

            // In any other connection mode, only the local rows are returned and nothing is
            // queued.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                HttpMethod method = System.Net.Http.HttpMethod.Get;
                string resource = String.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Schmerzprots",
                                                RESTUtil.EncodeURLString(account.BO.DAC),
                                                RESTUtil.EncodeURLString(mandant.BO.MandID),
                                                RESTUtil.EncodeURLString(bewohnerid.ToString()));

                string query = String.Empty;
                // With a known timestamp the query stays empty. Without one, the server is asked
                // only for active rows from DateFrom onward. DateFrom is today's UTC date at
                // midnight minus MOB_DaysGeneralPast days, in round-trip format. For example, 30
                // days gives midnight UTC thirty days back, written with a trailing Z.
                if (maxvalto.HasValue)
                {
                    query = String.Empty;
                }
                else
                {
                    query = String.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
                }

                String language = EDKMApplicationSource.Application.SprachCode;
                int apilevel = 1;
                // When a max validity timestamp is known, it is handed over as maxvalto and
                // mustbedone is false. When none is known, the request carries the date filter
                // and mustbedone is true.
                WebQueueProcessor.Current.EnqueueItem(method, resource, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalto, 1, language, OperationTypeEnum.SchmerzprotList, typeof(SchmerzprotRR), true, null, null, null, null, null, null, mustbedone: !maxvalto.HasValue);
            }

            // Nothing in the method is awaited, so the returned task is already complete.
            return ret1;
        }

        /// <summary>
        /// Returns advance directives for one resident. There is no caller-given window: a row
        /// passes if its Bis is null or not before datefrom, or if its ID is negative, and then
        /// onlyactive applies. No linked rows are read for this list.
        /// </summary>
        public async Task<ServiceResponse<List<VerfugungBO>>> GetVerfugungList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive = true)
        {
            PrepareBackendCall();
            DateTimeOffset? maxvalto = null;
            List<VerfugungBO> ret = new List<VerfugungBO>();

            // This local cutoff keeps the current local time of day, unlike the UTC-midnight
            // DateFrom sent to the server. With 30 days at 14:00, Bis must be at or after 14:00
            // thirty days ago.
            var datefrom = DateTimeOffset.Now - new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                maxvalto = GetMaxValidityTimestamp(db, typeof(VerfugungDefBO), String.Format("BewohnerID={0}", bewohnerid));

                var founds = db.Table<VerfugungDefBO>().Where(x => x.BewohnerID == bewohnerid && ((x.Bis == null || x.Bis >= datefrom) || x.ID < 0));
                if (onlyactive) founds = founds.Where(x => x.IsActive);
                foreach (var ver in founds.ToList())
                {
                    ret.Add(new VerfugungBO(ver));
                }
            }
            ServiceResponse<List<VerfugungBO>> ret1 = new ServiceResponse<List<VerfugungBO>>(ret);

            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                HttpMethod method = System.Net.Http.HttpMethod.Get;
                string resource = String.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Verfugungs",
                                                RESTUtil.EncodeURLString(account.BO.DAC),
                                                RESTUtil.EncodeURLString(mandant.BO.MandID),
                                                RESTUtil.EncodeURLString(bewohnerid.ToString()));
                string query = String.Empty;
                // The rule is the same as for the pain protocol request: with no timestamp, active
                // rows from today's UTC midnight minus MOB_DaysGeneralPast days are asked for;
                // otherwise the query is empty.
                if (maxvalto.HasValue)
                {
                    query = String.Empty;
                }
                else
                {
                    query = String.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
                }

                String language = EDKMApplicationSource.Application.SprachCode;
                int apilevel = 1;
                WebQueueProcessor.Current.EnqueueItem(method, resource, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalto, 1, language, OperationTypeEnum.VerfugungList, typeof(VerfugungRR), true, null, null, null, null, null, null, mustbedone: !maxvalto.HasValue);
            }

            return ret1;
        }

        /// <summary>
        /// Returns medication orders for one resident. A row passes if Von is strictly before
        /// validto and Bis is null or not before validfrom, or if its ID is negative. Example: with
        /// a window from day 1 to day 31, an order starting on day 31 fails, while one from day 0
        /// ending day 1 passes.
        /// </summary>
        public async Task<ServiceResponse<List<VerordnungBO>>> GetVerordnungList(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset validfrom = default(DateTimeOffset), DateTimeOffset validto = default(DateTimeOffset), bool onlyactive = true)
        {
            PrepareBackendCall();
            DateTimeOffset? maxvalto = null;
            List<VerordnungBO> ret = new List<VerordnungBO>();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                maxvalto = GetMaxValidityTimestamp(db, typeof(VerordnungDefBO), String.Format("BewohnerID={0}", bewohnerid));

                var founds = db.Table<VerordnungDefBO>().Where(x => x.BewohnerID == bewohnerid && ((x.Von < validto && (x.Bis == null || x.Bis >= validfrom)) || x.ID < 0));
                if (onlyactive) founds = founds.Where(x => x.IsActive);
                foreach (var ver in founds.ToList())
                {
                    string reftyp = ReferenceFromEnum.Medikation.GetStringValue();
                    // All time entries and all custom entries with the order's GlobalID as
                    // VerordnungGuid are passed on. Only the first care report whose ReferenceFrom
                    // is the Medikation string goes with them.
                    List<VerordnungTimeEntryDefBO> times = db.Table<VerordnungTimeEntryDefBO>().Where(x => x.VerordnungGuid == ver.GlobalID).ToList();
                    List<VerordnungCustomEntryDefBO> customtimes = db.Table<VerordnungCustomEntryDefBO>().Where(x => x.VerordnungGuid == ver.GlobalID).ToList();
                    List<PflegeberichtDefBO> dok = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == ver.GlobalID && x.ReferenceFrom == reftyp).ToList();

                    ret.Add(new VerordnungBO(ver, times, customtimes, dok.FirstOrDefault()));
                }
            }
            ServiceResponse<List<VerordnungBO>> ret1 = new ServiceResponse<List<VerordnungBO>>(ret);

            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // The medication order request is built in ScheduleVerordnungUpdate, with the same
                // mustbedone rule as the other lists.
                ScheduleVerordnungUpdate(account, mandant, bewohnerid, maxvalto, mustbedone: !maxvalto.HasValue);
            }

            return ret1;
        }

        /// <summary>
        /// Returns wound records for one resident. Besides the window in the comment below, a row
        /// whose GultigBisDatum is set must have GultigVonDatum strictly before it, unless its ID
        /// is negative. Then onlyactive applies, and onlynotcured keeps only rows without
        /// VerheiltDatum.
        /// </summary>
        public async Task<ServiceResponse<List<WunddokuBO>>> GetWunddokuList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive = true, bool onlynotcured = false, DateTimeOffset validfrom = default(DateTimeOffset), DateTimeOffset validto = default(DateTimeOffset))
        {
            PrepareBackendCall();
            DateTimeOffset? maxvalto = null;
            List<WunddokuBO> ret = new List<WunddokuBO>();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                maxvalto = GetMaxValidityTimestamp(db, typeof(WunddokuDefBO), String.Format("BewohnerID={0}", bewohnerid));

                // As in the other lists, negative-ID rows (not yet on the server) are let through. A
                // row must start by validto and, unless GultigBis is null, end no earlier than
                // validfrom. With validto left at default, a wound therefore matches only if its
                // start equals the minimum date.
                var founds = db.Table<WunddokuDefBO>().Where(x => x.BewohnerID == bewohnerid && ((((x.WunddokuDatum <= validto && (x.GultigBisDatum == null || (x.GultigVonDatum < x.GultigBisDatum))) && ((x.GultigBisDatum == null || validfrom <= x.GultigBisDatum) && (x.GultigBisDatum == null || x.GultigVonDatum < x.GultigBisDatum)))) || x.ID < 0));
                if (onlyactive) founds = founds.Where(x => x.IsActive);
                // A wound counts as not cured only while VerheiltDatum is null.
                if (onlynotcured) founds = founds.Where(x => x.VerheiltDatum == null);
                foreach (var wun in founds.ToList())
                {
                    string reftyp = ReferenceFromEnum.Wunddoku.GetStringValue();
                    // The care report link works as for pain protocols, but ReferenceFrom must
                    // equal the Wunddoku string.
                    List<PflegeberichtDefBO> dok = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == wun.GlobalID && x.ReferenceFrom == reftyp).ToList();

                    ret.Add(new WunddokuBO(wun, dok.FirstOrDefault()));
                }
            }
            ServiceResponse<List<WunddokuBO>> ret1 = new ServiceResponse<List<WunddokuBO>>(ret);

            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                HttpMethod method = System.Net.Http.HttpMethod.Get;
                string resource = String.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Wunddokus",
                                                RESTUtil.EncodeURLString(account.BO.DAC),
                                                RESTUtil.EncodeURLString(mandant.BO.MandID),
                                                RESTUtil.EncodeURLString(bewohnerid.ToString()));

                string query = String.Empty;
                // As in the other lists, an empty query goes with a known timestamp. Otherwise
                // active rows from the UTC-midnight cutoff are requested, and mustbedone becomes
                // true.
                if (maxvalto.HasValue)
                {
                    query = String.Empty;
                }
                else
                {
                    query = String.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
                }

                String language = EDKMApplicationSource.Application.SprachCode;
                int apilevel = 1;

                // Only the resource path, operation type and response type differ from the pain
                // protocol and directive requests. All other arguments are passed the same way.
                WebQueueProcessor.Current.EnqueueItem(method, resource, query, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalto, 1, language, OperationTypeEnum.WunddokuList, typeof(WunddokuRR), true, null, null, null, null, null, null, mustbedone: !maxvalto.HasValue);
            }

            return ret1;
        }
    }
}
