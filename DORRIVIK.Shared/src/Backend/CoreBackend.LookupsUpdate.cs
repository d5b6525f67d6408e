/*
 * Builds a batch of GET requests on the web queue that refresh the locally stored reference
 * catalogues: one per lookup list, then LeiKat, RaumGerat, FachPerson, Schicht, PlSchicht,
 * PflegeStufe, ReiterTyp and DiagnoseKat. For each one it reads the newest stored validity
 * timestamp from the shared SQLite connection while holding the application's DB lock, releases
 * the lock, and hands the route, level, timestamp, credentials and result type to
 * WebQueueProcessor. Every catalogue request names the id of the last lookup request as its
 * predecessor. The method itself only enqueues, awaits nothing, and returns a queue id.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : DORRIVIKBackendBase
    {
        /// <summary>
        /// Queues one download per reference catalogue and returns the queue id of the last request
        /// enqueued. Each request carries the newest validity time already stored for that
        /// catalogue, so only changes since then are asked for. Every section picks its route,
        /// result type and level from the current account's MaxApiVersion. The highest branch that
        /// fits wins, so adding a new level means inserting a branch above the existing ones.
        /// </summary>
        public async Task<ServiceResponse<int?>> ScheduleLookupsUpdate(AccountBO account, MandantBO mandant)
        {
            // Runs before any database read or enqueue, so whatever per-call setup it does is in
            // place for every section below.
            PrepareBackendCall();

            // One variable is reused by every section. Each section assigns it under the lock
            // before its own enqueue, so no request ever carries another catalogue's timestamp.
            DateTimeOffset? validityTimeStamp;
            // Holds the id of the most recent lookup-list request. It stays null when no lookup
            // type passes the API filter or the queue is not in occasionally-connected mode. The
            // later catalogue sections pass it as their associated call.
            int? backendCallID = null;
            // Starts null and is seeded from backendCallID after the lookup loop. The LeiKat
            // section reads it as its predecessor before overwriting it, and every later section
            // only overwrites it.
            int? lastUpdateItemId = null;
            // Assigned from the application again before every lock, so each section locks on
            // whatever object DBLock returns at that moment rather than on one captured at the
            // start.
            object dbLock;

            #region Lookups
            // Only lookup types whose minimum API level the account reaches are requested. Types
            // introduced at a higher level are skipped entirely rather than sent to a server that
            // cannot answer them.
            foreach (LookUpTypeEnum lutEnum in Enum.GetValues(typeof(LookUpTypeEnum))
                                            .Cast<LookUpTypeEnum>()
                                            .Where(x => DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= x.GetMinAPILevel()))
            {
                // The same string value serves both as the stored LookUpName filter and as the
                // last route segment. Both must stay in step with the server's naming.
                string lutStr = lutEnum.GetStringValue();
                // The lock is taken once per lookup type rather than around the whole loop, so
                // other threads locking DBLock can run between iterations. Enum.GetValues yields
                // the members in ascending order of their underlying values, so the last type
                // enqueued is the highest-valued one that passes the API filter.
                dbLock = DORRIVIKApplicationSource.Application.DBLock;
                // The lock covers only the timestamp read from the shared SQLite connection.
                // Enqueueing runs outside it, so the DB lock is not held while the queue works.
                lock (dbLock)
                {
                    // The shared connection is fetched inside the lock, so the timestamp query
                    // runs only while DBLock is held.
                    SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                    // Restricts the newest validity time to rows of this one lookup list. Without
                    // the filter, one recently updated list would make every other list skip its
                    // own older changes. Null means nothing is stored yet for this list.
                    validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(LookUpItemDefBO), "LookUpName='" + lutStr + "'");
                }
                // Lookup lists are enqueued only in occasionally-connected mode. In any other mode
                // the loop enqueues nothing and backendCallID stays null.
                if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
                {
                    // With no stored timestamp, this is a first full load: only active entries are
                    // requested and the call must be done (retried until it succeeds). With a stored timestamp, the
                    // query string is empty and the timestamp drives a delta request that may
                    // fail. For example, a list with nothing stored gets "OnlyActive=true" and
                    // mustbedone true.
                    if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V6)
                    {
                        // Each branch overwrites backendCallID, so after the loop it names the
                        // last lookup type enqueued, not the first.
                        backendCallID = WebQueueProcessor.Current.EnqueueItem(
                        HttpMethod.Get,
                        string.Format("/DACs/{0}/LookUps/{1}",
                            account.BO.DAC.EncodeURLString(),
                            lutStr.EncodeURLString()),
                            string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                            6,
                            null,
                            null,
                            validityTimeStamp,
                            3,
                            DORRIVIKApplicationSource.Application.SprachCode,
                            OperationTypeEnum.LookUpList,
                            typeof(RR.V1_Level6.LookupItemRR),
                            true,
                            mustbedone: validityTimeStamp == null);
                    }
                    else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V4)
                    {
                        // Reached by accounts that reach V4 but not V6. The route and the
                        // first-load rules are the same as at level 6; only the level number and
                        // the Level4 result type change. The branch is chosen from the
                        // application's current account, while the DAC in the route comes from the
                        // account argument, and both are read on every iteration.
                        backendCallID = WebQueueProcessor.Current.EnqueueItem(
                        HttpMethod.Get,
                        string.Format("/DACs/{0}/LookUps/{1}",
                            account.BO.DAC.EncodeURLString(),
                            lutStr.EncodeURLString()),
                            string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                            4,
                            null,
                            null,
                            validityTimeStamp,
                            3,
                            DORRIVIKApplicationSource.Application.SprachCode,
                            OperationTypeEnum.LookUpList,
                            typeof(RR.V1_Level4.LookupItemRR),
                            true,
                            mustbedone: validityTimeStamp == null);
                    }
                    else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                    {
                        // Covers accounts that reach V2 but not V4. A lookup type whose minimum
                        // level is above the account's was already dropped by the Where filter, so
                        // it never reaches any of these branches. Lookup requests pass null for
                        // both login and password.
                        backendCallID = WebQueueProcessor.Current.EnqueueItem(
                        HttpMethod.Get,
                        string.Format("/DACs/{0}/LookUps/{1}",
                            account.BO.DAC.EncodeURLString(),
                            lutStr.EncodeURLString()),
                            string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                            2,
                            null,
                            null,
                            validityTimeStamp,
                            3,
                            DORRIVIKApplicationSource.Application.SprachCode,
                            OperationTypeEnum.LookUpList,
                            typeof(RR.V1_Level2.LookupItemRR),
                            true,
                            mustbedone: validityTimeStamp == null);
                    }
                    else
                    {
                        // Level 1 routes are scoped to the mandant and send no OnlyActive filter,
                        // even on a first load. From level 2 on, routes hang directly under the
                        // DAC.
                        backendCallID = WebQueueProcessor.Current.EnqueueItem(
                        HttpMethod.Get,
                        string.Format("/DACs/{0}/Mandants/{1}/LookUps/{2}",
                            account.BO.DAC.EncodeURLString(),
                            mandant.BO.MandID.EncodeURLString(),
                            lutStr.EncodeURLString()),
                            string.Empty,
                            1,
                            null,
                            null,
                            validityTimeStamp,
                            3,
                            DORRIVIKApplicationSource.Application.SprachCode,
                            OperationTypeEnum.LookUpList,
                            typeof(RR.V1_Level1.LookupItemRR),
                            true,
                            mustbedone: validityTimeStamp == null);
                    }
                }
            }
            #endregion

            // Seeds the chain for the catalogue sections below. If no lookup was enqueued, the
            // first catalogue request starts with no associated call.
            lastUpdateItemId = backendCallID;

            #region LeiKat
            // Assigned again instead of reusing the loop's value, because the loop body may not
            // have run at all and each section takes the current DBLock for itself.
            dbLock = DORRIVIKApplicationSource.Application.DBLock;
            lock (dbLock)
            {
                // The same connection the lookup loop used. Only the LeiKat read happens under
                // this lock.
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // No filter here, because the whole LeiKat table is one catalogue. A null result
                // again means a first load with OnlyActive=true.
                validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(LeiKatDefBO));
            }

            // LeiKat has its own level steps: 7, 5, 2 and 1. An account at level 6 therefore uses
            // the level 5 result type. Unlike the lookup lists, these requests are sent with the
            // current user's login and password, are enqueued in every queue mode, and need
            // not be done.
            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V7)
            {
                // Links this request to the last lookup request through the value seeded just
                // above.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/LeiKats",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    7,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.LeiKatList,
                    typeof(RR.V1_Level7.LeiKatRR),
                    true,
                    predecessorid: lastUpdateItemId,
                    mustbedone: false);
            }
            else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V5)
            {
                // Serves every account that reaches V5 but not V7, because LeiKat has no level 6
                // branch. Its predecessor is still the last lookup request, since lastUpdateItemId
                // has not changed since it was seeded.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/LeiKats",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    5,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.LeiKatList,
                    typeof(RR.V1_Level5.LeiKatRR),
                    true,
                    predecessorid: lastUpdateItemId,
                    mustbedone: false);
            }
            else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
            {
                // Covers accounts that reach V2 but not V5. For example, an account at V4 gets
                // level 4 lookup requests but this level 2 LeiKat request, with the Level2 result
                // type.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/LeiKats",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    2,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.LeiKatList,
                    typeof(RR.V1_Level2.LeiKatRR),
                    true,
                    predecessorid: lastUpdateItemId,
                    mustbedone: false);
            }
            else
            {
                // Level 1 adds the mandant segment to the route, matching the other level 1
                // catalogue routes.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Mandants/{1}/LeiKats",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.LeiKatList,
                    typeof(RR.V1_Level1.LeiKatRR),
                    true,
                    predecessorid: lastUpdateItemId,
                    mustbedone: false);
            }
            #endregion

            #region RaumGerat
            // From here on, each section's returned id overwrites lastUpdateItemId, but no later
            // request reads it. They all pass backendCallID as their predecessor, so each
            // catalogue hangs directly off the last lookup request rather than off the catalogue
            // queued before it.
            dbLock = DORRIVIKApplicationSource.Application.DBLock;
            lock (dbLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // Reads across the whole RaumGerat table with no filter, so the single newest row
                // sets the delta start for the entire catalogue.
                validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(RaumGeratDefBO));
            }

            // The remaining catalogues differ only between level 2 and above and level 1. Each
            // section re-reads its own table's newest validity time under the lock before
            // enqueueing.
            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
            {
                // The level 2 route has no mandant segment. The predecessor is backendCallID, so
                // RaumGerat and LeiKat both link to the same lookup request. If no lookup was
                // enqueued, backendCallID is null and this request has no predecessor.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/RaumGerats",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    2,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.RaumGeratList,
                    typeof(RR.V1_Level2.RaumGeratRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            else
            {
                // Fallback for accounts below V2. The mandant's MandID goes into the route and the
                // Level1 result type is used; the query, credentials and predecessor match the
                // level 2 request.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Mandants/{1}/RaumGerats",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.RaumGeratList,
                    typeof(RR.V1_Level1.RaumGeratRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            #endregion

            #region FachPerson
            // FachPerson repeats the RaumGerat steps: take the current DBLock, read this table's
            // newest validity time, then enqueue outside the lock.
            dbLock = DORRIVIKApplicationSource.Application.DBLock;
            lock (dbLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(FachPersonDefBO));
            }

            // Uses the same V2 threshold as the other remaining catalogues. An account at V7
            // therefore still gets the level 2 FachPerson request, because there is no higher
            // branch.
            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
            {
                // Queued with mustbedone false even when the table is empty and OnlyActive=true is
                // sent. Only the lookup requests are marked as must-be-done on a first load.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/FachPersons",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    2,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.FachPersonList,
                    typeof(RR.V1_Level2.FachPersonRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            else
            {
                // Below V2 the route carries the mandant segment, and the predecessor is still the
                // last lookup request.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Mandants/{1}/FachPersons",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.FachPersonList,
                    typeof(RR.V1_Level1.FachPersonRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            #endregion

            #region Schicht
            dbLock = DORRIVIKApplicationSource.Application.DBLock;
            lock (dbLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // Reads only the SchichtDefBO table. PlSchicht below reads its own table
                // separately, so the two catalogues advance from independent timestamps.
                validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(SchichtDefBO));
            }

            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
            {
                // The resulting route sits directly under the DAC, like every other level 2
                // catalogue route.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Schichts",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    2,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.SchichtList,
                    typeof(RR.V1_Level2.SchichtRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            else
            {
                // For accounts below V2, the Schicht request is scoped to the given mandant
                // through the extra route segment and parsed with the Level1 result type.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Mandants/{1}/Schichts",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.SchichtList,
                    typeof(RR.V1_Level1.SchichtRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            #endregion

            #region PlSchicht
            dbLock = DORRIVIKApplicationSource.Application.DBLock;
            lock (dbLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // Reads PlSchichtDefBO rows only. For example, an empty PlSchicht table makes this
                // request a full OnlyActive=true load even when Schicht already holds data and
                // gets a delta request.
                validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(PlSchichtDefBO));
            }

            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
            {
                // The level number, result type and operation type here all belong to level 2. A
                // new PlSchicht level would need a branch above this one with all three changed
                // together.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/PlSchichts",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    2,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.PlSchichtList,
                    typeof(RR.V1_Level2.PlSchichtRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            else
            {
                // Below V2 this uses the mandant-scoped route and the Level1 result type, with the
                // same predecessor and credentials.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Mandants/{1}/PlSchichts",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.PlSchichtList,
                    typeof(RR.V1_Level1.PlSchichtRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            #endregion

            #region PflegeStufe
            dbLock = DORRIVIKApplicationSource.Application.DBLock;
            lock (dbLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // A null result means no PflegeStufe row holds a validity time yet. The request
                // then asks only for active entries, and the null timestamp is handed to the queue
                // as well.
                validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(PflegeStufeDefBO));
            }

            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
            {
                // The current user's login and password are read when this call runs and passed
                // with the request, as for every catalogue after the lookup lists.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/PflegeStufes",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    2,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.PflegeStufeList,
                    typeof(RR.V1_Level2.PflegeStufeRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            else
            {
                // Level 1 fallback for PflegeStufe, with the mandant added to the route.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Mandants/{1}/PflegeStufes",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.PflegeStufeList,
                    typeof(RR.V1_Level1.PflegeStufeRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            #endregion

            #region ReiterTyp
            dbLock = DORRIVIKApplicationSource.Application.DBLock;
            lock (dbLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // ReiterTyp's delta start comes only from ReiterTypDefBO rows, so other
                // catalogues' timestamps have no effect on it.
                validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(ReiterTypDefBO));
            }

            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
            {
                // As in every section after LeiKat, the returned id replaces lastUpdateItemId, but
                // no later request uses it as a predecessor.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/ReiterTyps",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    2,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.ReiterTypList,
                    typeof(RR.V1_Level2.ReiterTypRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            else
            {
                // Below V2 the ReiterTyp route gains the mandant segment and the Level1 result
                // type. Everything else matches the level 2 request.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Mandants/{1}/ReiterTyps",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.ReiterTypList,
                    typeof(RR.V1_Level1.ReiterTypRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            #endregion

            #region DiagnoseKat
            dbLock = DORRIVIKApplicationSource.Application.DBLock;
            lock (dbLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // The last timestamp read. DiagnoseKat is queued after every other catalogue, so
                // the id it returns is the one the method hands back.
                validityTimeStamp = this.GetMaxValidityTimestamp(db, typeof(DiagnoseKatDefBO));
            }

            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
            {
                // This request's predecessor is backendCallID, not the previous catalogue. The
                // returned id is therefore linked only to the last lookup request and not to the
                // other catalogue requests.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/DiagnoseKats",
                    account.BO.DAC.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    2,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.DiagnoseKatList,
                    typeof(RR.V1_Level2.DiagnoseKatRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            else
            {
                // Level 1 fallback for DiagnoseKat, following the same mandant-scoped pattern as
                // every other catalogue below V2. Whichever branch runs, its id is the one the
                // method returns.
                lastUpdateItemId = WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                string.Format("/DACs/{0}/Mandants/{1}/DiagnoseKats",
                    account.BO.DAC.EncodeURLString(),
                    mandant.BO.MandID.EncodeURLString()),
                    string.Format("{0}", (validityTimeStamp == null ? "OnlyActive=true" : string.Empty)),
                    1,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    validityTimeStamp,
                    3,
                    DORRIVIKApplicationSource.Application.SprachCode,
                    OperationTypeEnum.DiagnoseKatList,
                    typeof(RR.V1_Level1.DiagnoseKatRR),
                    true,
                    predecessorid: backendCallID,
                    mustbedone: false);
            }
            #endregion

            // Every catalogue section overwrites lastUpdateItemId, so the payload is the id of the
            // DiagnoseKat request, which is the last one queued. It is not the id of the lookup
            // requests.
            return new ServiceResponse<int?> { Payload = lastUpdateItemId };
        }
    }
}
