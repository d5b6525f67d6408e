/*
 * Queues background REST fetches through the web queue instead of calling the backend directly.
 * Two overloads request a single lookup item only when the local SQLite table holds no matching
 * LookUpItemDefBO (matched by numeric ID or by value name), picking API level and response type
 * from the current account's MaxApiVersion. A third method queues a settings download starting
 * after the newest stored settings validity timestamp and returns the queue's request id. Each
 * method calls PrepareBackendCall first and reads the shared database only while holding the
 * application's DBLock.
 */
using SQLite;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.WebQueue;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using DORRIVIK.Shared.Backend.RR.V1_Level4;
using DORRIVIK.Shared.Backend.RR.V1_Level6;

namespace DORRIVIK.Shared.Backend
{
    /// <summary>
    /// Kernfunktionen, die am EDKM Backend angebunden sind
    /// </summary>
    public partial class CoreBackend : EDKMBackendBase
    {
        #region H E L P E R S ------------------------------------------------------------------------------------

        /// <summary>
        /// Vorbereitung für Backend-Kommunikation
        /// </summary>
        public void ScheduleLookUpUpdateIfNotPresent(AccountBO account, string login, string password, LookUpTypeEnum lookuptype, int id)
        {
            // A null account returns before any work; the version checks below read the
            // application's current account, while the passed account supplies only the DAC for
            // the path.
            if (account == null) return;

            // Runs before the database is read or anything is queued.
            PrepareBackendCall();

            // Liste gefunden, Nachtrag erforderlich ?
            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= lookuptype.GetMinAPILevel() && EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                string lookupname;
                // The lock spans both the existence check and the enqueue, so other code taking
                // DBLock cannot change the table between the two steps.
                lock (EDKMApplicationSource.Application.DBLock)
                {
                    lookupname = lookuptype.GetStringValue();
                    // ToList materializes the query before FirstOrDefault; null means no local
                    // item with this lookup name and ID exists.
                    var lookupitemdef = EDKMApplicationSource.Application.DB.Table<LookUpItemDefBO>().Where(x => x.LookUpName == lookupname && x.ID == id).ToList().FirstOrDefault();
                    if (lookupitemdef == null )
                    {
                        // Branches run from highest to lowest level and only the first match runs,
                        // so an account between V4 and V6 takes the V4 branch; below V2 nothing is
                        // queued.
                        if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V6)
                        {
                            var method = HttpMethod.Get;
                            // DAC and lookup name are URL-encoded as path segments, and the ID
                            // travels in the query string, e.g. "ID=42".
                            var path = String.Format("/DACs/{0}/LookUps/{1}", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(lookupname));
                            var querystring = String.Format("ID={0}", id);
                            var sprachcode = EDKMApplicationSource.Application.SprachCode;
                            var maxapilevel = 6;

                            // The response type passed matches the branch level (V1_Level6 here);
                            // the login and password of the caller are handed to the queue
                            // together with the request.
                            WebQueueProcessor.Current.EnqueueItem(method, path, querystring, maxapilevel, login, password, null, 3, sprachcode, OperationTypeEnum.LookUpList,
                                typeof(DORRIVIK.Shared.Backend.RR.V1_Level6.LookupItemRR), true, null, null, null, null, null, null, true);
                        }
                        else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V4)
                        {
                            // Same request shape as the V6 branch, differing only in maxapilevel 4
                            // and the V1_Level4 response type.
                            var method = HttpMethod.Get;
                            var path = String.Format("/DACs/{0}/LookUps/{1}", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(lookupname));
                            var querystring = String.Format("ID={0}", id);
                            var sprachcode = EDKMApplicationSource.Application.SprachCode;
                            var maxapilevel = 4;

                            WebQueueProcessor.Current.EnqueueItem(method, path, querystring, maxapilevel, login, password, null, 3, sprachcode, OperationTypeEnum.LookUpList,
                                typeof(DORRIVIK.Shared.Backend.RR.V1_Level4.LookupItemRR), true, null, null, null, null, null, null, true);
                        }
                        else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                        {
                            // Same request shape again, with maxapilevel 2 and the V1_Level2
                            // response type.
                            var method = HttpMethod.Get;
                            var path = String.Format("/DACs/{0}/LookUps/{1}", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(lookupname));
                            var querystring = String.Format("ID={0}", id);
                            var sprachcode = EDKMApplicationSource.Application.SprachCode;
                            var maxapilevel = 2;

                            WebQueueProcessor.Current.EnqueueItem(method, path, querystring, maxapilevel, login, password, null, 3, sprachcode, OperationTypeEnum.LookUpList,
                                typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.LookupItemRR), true, null, null, null, null, null, null, true);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Variant that looks the item up by value name; unlike the ID overload, it has no V2
        /// branch.
        /// </summary>
        public void ScheduleLookUpUpdateIfNotPresent(AccountBO account, string login, string password, LookUpTypeEnum lookuptype, string valuename)
        {
            if (account == null) return;

            // Accounts below V4 return here, before PrepareBackendCall, so this overload never
            // queues anything for them.
            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion < (int)ApiVersionEnum.V4) return;

            PrepareBackendCall();

            // Liste gefunden, Nachtrag erforderlich ?
            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= lookuptype.GetMinAPILevel() && EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                string lookupname;
                lock (EDKMApplicationSource.Application.DBLock)
                {
                    lookupname = lookuptype.GetStringValue();
                    // Matches on ValueName instead of ID; a non-null result means the item is
                    // already stored and nothing is queued.
                    var lookupitemdef = EDKMApplicationSource.Application.DB.Table<LookUpItemDefBO>().Where(x => x.LookUpName == lookupname && x.ValueName == valuename).ToList().FirstOrDefault();
                    if (lookupitemdef == null )
                    {
                        if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V6)
                        {
                            var method = HttpMethod.Get;
                            var path = String.Format("/DACs/{0}/LookUps/{1}", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(lookupname));
                            // The value name is concatenated as given, without the RESTUtil
                            // encoding used for the path segments, e.g. "ValueName=abc".
                            var querystring = "ValueName="+ valuename;
                            var sprachcode = EDKMApplicationSource.Application.SprachCode;
                            var maxapilevel = 6;

                            WebQueueProcessor.Current.EnqueueItem(method, path, querystring, maxapilevel, login, password, null, 3, sprachcode, OperationTypeEnum.LookUpList,
                                typeof(DORRIVIK.Shared.Backend.RR.V1_Level6.LookupItemRR), true, null, null, null, null, null, null, true);
                        }
                        else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V4)
                        {
                            var method = HttpMethod.Get;
                            var path = String.Format("/DACs/{0}/LookUps/{1}", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(lookupname));
                            var querystring = "ValueName=" + valuename;
                            var sprachcode = EDKMApplicationSource.Application.SprachCode;
                            var maxapilevel = 4;

                            WebQueueProcessor.Current.EnqueueItem(method, path, querystring, maxapilevel, login, password, null, 3, sprachcode, OperationTypeEnum.LookUpList,
                                typeof(DORRIVIK.Shared.Backend.RR.V1_Level4.LookupItemRR), true, null, null, null, null, null, null, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vorbereitung für Backend-Kommunikation
        /// </summary>
        public async Task<ServiceResponse<int>> ScheduleSettingsUpdate(AccountBO account) 
        {
            // Unlike the lookup overloads, this method queues its request regardless of connection
            // mode or API version.
            PrepareBackendCall();

            // find last timestamp, fetch updates afterwards only
            DateTimeOffset? timestamp = null;
            lock (EDKMApplicationSource.Application.DBLock)
            {
                var db = EDKMApplicationSource.Application.DB;
                // The newest validity timestamp among stored SettingsDefBO rows limits the fetch
                // to later changes; it stays null when no such value is found.
                timestamp = GetMaxValidityTimestamp(db, typeof(SettingsDefBO));
            }

            var method = HttpMethod.Get;
            var path = string.Format("/DACs/{0}/Settings", RESTUtil.EncodeURLString(account.BO.DAC));
            // No query string is built; the timestamp is handed to the queue as its own argument.
            var querystring = string.Empty;
            var sprachcode = EDKMApplicationSource.Application.SprachCode;
            // Always requests level 1 and the V1_Level1 SettingsRR type, whatever the account's
            // MaxApiVersion is.
            var maxapilevel = 1;

            // No credentials are passed here, and the last argument is true only when no stored
            // timestamp was found.
            var reqid = WebQueueProcessor.Current.EnqueueItem(method, path, querystring, maxapilevel, 
                null, null, timestamp, 3, sprachcode, OperationTypeEnum.SettingsList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.SettingsRR), true, 
                null,null, null, null, null, null, (!timestamp.HasValue));

            // Nothing is awaited, so the task completes at once; Payload is the id returned by
            // EnqueueItem, not data from the backend.
            return new ServiceResponse<int> { Payload = reqid };
        }

        #endregion


    }
}
