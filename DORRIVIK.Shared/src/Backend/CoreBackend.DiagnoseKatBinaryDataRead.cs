/*
 * Reads diagnosis categories and binary data from the local SQLite store under the shared DB lock
 * and, when the app is occasionally connected, queues GET requests on WebQueueProcessor to refresh
 * that data from the server. Each read answers at once from local tables; the queued request
 * carries a stamp taken from the local rows, so the refreshed data only shows up on later calls.
 * The account's MaxApiVersion picks the route, the request version and the response type class,
 * and these three must match. Each method calls PrepareBackendCall before it reads the database or
 * queues anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.WebQueue;
using SQLite;

namespace DORRIVIK.Shared.Backend
{
  public partial class CoreBackend : DORRIVIKBackendBase
  {
    /// <summary>
    /// Returns categories from the local table, optionally narrowed to one parent, to active rows
    /// and to one mandant, then queues a refresh of the whole category list. The refresh carries
    /// the table's newest validity stamp.
    /// </summary>
    public async Task<ServiceResponse<List<DiagnoseKatBO>>> GetDiagnoseKats(AccountBO account, MandantBO mandant, int? parentID, bool onlyactive)
    {
      this.PrepareBackendCall();

      ServiceResponse<List<DiagnoseKatBO>> res = null;
      DateTimeOffset? maxvali = null;

      // The stamp and the query are read under the same DBLock, so they describe one state of the
      // table. The enqueue below runs after the lock is released.
      lock (DORRIVIKApplicationSource.Application.DBLock)
      {
        SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

        // A null stamp means the table has never been loaded. Below, it sets both the OnlyActive
        // parameter and mustbedone.
        maxvali = this.GetMaxValidityTimestamp(db, typeof(DiagnoseKatDefBO));

        TableQuery<DiagnoseKatDefBO> q = db.Table<DiagnoseKatDefBO>();
        // With a null parentID no parent filter is applied, so rows from every level come back,
        // unlike SearchDiagnoseKat.
        if(parentID.HasValue)
          q = q.Where(x => x.ParentID == parentID.Value);

        if(onlyactive)
          q = q.Where(x => x.IsActive);

        List<DiagnoseKatDefBO> l = q.ToList();
        if(l != null)
        {
          // The mandant filter runs in memory after the SQL query. MandIDs is split on commas with
          // each item trimmed, and a row is kept if an item equals the mandant's MandID or is
          // empty; e.g. "M1, M2" gives M1 and M2, so mandant M2 keeps the row and M3 drops it.
          if(mandant != null)
            res = new ServiceResponse<List<DiagnoseKatBO>>(l.Where((x) =>
                                                            {
                                                              IEnumerable<string> mandlist = (x.MandIDs ?? string.Empty).ToListFromDelimitedString((y) => y.Trim(), ",");
                                                              return mandlist.Contains(mandant.BO.MandID) || mandlist.Contains(string.Empty);
                                                            }).Select(x => new DiagnoseKatBO(x)).ToList());
          else
            res = new ServiceResponse<List<DiagnoseKatBO>>(new List<DiagnoseKatBO>(l.Select(x => new DiagnoseKatBO(x))));
        }
        else
          return new ServiceResponse<List<DiagnoseKatBO>>(ServiceErrorCodeEnum.GeneralError);
      }

      // A refresh is queued only when the local read built a result. The caller still gets the
      // local list, and queued data lands for later calls.
      if(res != null && DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected) // we want to get an update
      {
        // API 2 and later serve categories per DAC. Older servers need the client in the path, so
        // no refresh is queued for them when mandant was passed as null.
        if(DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
        {
          // GET /DACs/{dac}/DiagnoseKats         
          HttpMethod hm = HttpMethod.Get;
          // The DAC is URL-encoded because it becomes a path segment.
          string resource = string.Format("/DACs/{0}/DiagnoseKats", RESTUtil.EncodeURLString(account.BO.DAC));
          string para = string.Empty;
          // With no validity stamp yet the local table counts as never loaded. The request then
          // asks only for active entries and must be done (mustbedone), because there is no
          // earlier state to fall back on.
          if(maxvali.HasValue == false)
            para = string.Format("OnlyActive=true");
          string culturename = DORRIVIKApplicationSource.Application.SprachCode;
          int apiversion = 2;

          // maxvali is passed as the request stamp. The fixed 3 fills the slot that
          // ScheduleUpdateBinaryData fills with its prio argument. The V1_Level2 response type
          // belongs with apiversion 2.
          WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                                maxvali, 3, culturename, OperationTypeEnum.DiagnoseKatList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.DiagnoseKatRR), true, mustbedone: !maxvali.HasValue);
        }
        else if(mandant != null)
        {
          // GET /DACs/{dac}/Mandants/{mandid}/DiagnoseKats
          HttpMethod hm = HttpMethod.Get;
          // The mandant ID is URL-encoded as a second path segment. This route pairs apiversion 1
          // with the V1_Level1 response type.
          string resource = string.Format("/DACs/{0}/Mandants/{1}/DiagnoseKats", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
          string para = string.Empty;
          if(maxvali.HasValue == false)
            para = string.Format("OnlyActive=true");
          string culturename = DORRIVIKApplicationSource.Application.SprachCode;
          int apiversion = 1;

          WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                                maxvali, 3, culturename, OperationTypeEnum.DiagnoseKatList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.DiagnoseKatRR), true, mustbedone: !maxvali.HasValue);
        }
      }

      // Holds the local result only. The error path for a null list has already returned inside
      // the lock.
      return res;
    }

    /// <summary>
    /// Like GetDiagnoseKats, but matches a search text in Bezeichnung and can cap the number of
    /// rows. The refresh it queues covers the whole category list, not just the search.
    /// </summary>
    public async Task<ServiceResponse<List<DiagnoseKatBO>>> SearchDiagnoseKat(AccountBO account, MandantBO mandant, int? parentID, string searchText, bool onlyactive, int? maxcnt = null)
    {
      this.PrepareBackendCall();

      ServiceResponse<List<DiagnoseKatBO>> res = null;
      DateTimeOffset? maxvali = null;

      lock (DORRIVIKApplicationSource.Application.DBLock)
      {
        SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

        maxvali = this.GetMaxValidityTimestamp(db, typeof(DiagnoseKatDefBO));

        TableQuery<DiagnoseKatDefBO> q = db.Table<DiagnoseKatDefBO>();
        // Here a null parentID means top-level rows only (ParentID == null), not all rows as in
        // GetDiagnoseKats.
        if(parentID.HasValue)
          q = q.Where(x => x.ParentID == parentID);
        else
          q = q.Where(x => x.ParentID == null);

        if(!string.IsNullOrEmpty(searchText))
        {
          // The search text is lowered once, and each row's Bezeichnung is lowered inside the
          // query, so the match is a case-insensitive substring test; e.g. "abc" matches "xABCy".
          string tmps = searchText.ToLower();
          q = q.Where(x => x.Bezeichnung.ToLower().Contains(tmps));
        }

        if(onlyactive)
          q = q.Where(x => x.IsActive);

        // One row more than maxcnt is fetched, so a caller can tell that more hits exist; maxcnt
        // 20 gives at most 21 rows. The mandant filter runs after this cap, so fewer rows may
        // remain.
        if(maxcnt.HasValue)
          q = q.Take(maxcnt.Value + 1);

        List<DiagnoseKatDefBO> l = q.ToList();
        if(l != null)
        {
          if(mandant != null)
            res = new ServiceResponse<List<DiagnoseKatBO>>(l.Where((x) =>
                                                            {
                                                              IEnumerable<string> mandlist = (x.MandIDs ?? string.Empty).ToListFromDelimitedString((y) => y.Trim(), ",");
                                                              return mandlist.Contains(mandant.BO.MandID) || mandlist.Contains(string.Empty);
                                                            }).Select(x => new DiagnoseKatBO(x)).ToList());
          else
            res = new ServiceResponse<List<DiagnoseKatBO>>(new List<DiagnoseKatBO>(l.Select(x => new DiagnoseKatBO(x))));
        }
        else
          return new ServiceResponse<List<DiagnoseKatBO>>(ServiceErrorCodeEnum.GeneralError);
      }

      // The refresh ignores searchText and parentID. It requests the same category list as
      // GetDiagnoseKats, with the same stamp rules.
      if(res != null && DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected) // we want to get an update
      {
        if(DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
        {
          // GET /DACs/{dac}/DiagnoseKats         
          HttpMethod hm = HttpMethod.Get;
          string resource = string.Format("/DACs/{0}/DiagnoseKats", RESTUtil.EncodeURLString(account.BO.DAC));
          string para = string.Empty;
          if(maxvali.HasValue == false)
            para = string.Format("OnlyActive=true");
          string culturename = DORRIVIKApplicationSource.Application.SprachCode;
          int apiversion = 2;

          WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                                maxvali, 3, culturename, OperationTypeEnum.DiagnoseKatList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.DiagnoseKatRR), true, mustbedone: !maxvali.HasValue);
        }
        else if(mandant != null)
        {
          // GET /DACs/{dac}/Mandants/{mandid}/DiagnoseKats
          HttpMethod hm = HttpMethod.Get;
          string resource = string.Format("/DACs/{0}/Mandants/{1}/DiagnoseKats", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
          string para = string.Empty;
          if(maxvali.HasValue == false)
            para = string.Format("OnlyActive=true");
          string culturename = DORRIVIKApplicationSource.Application.SprachCode;
          int apiversion = 1;

          WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                                                maxvali, 3, culturename, OperationTypeEnum.DiagnoseKatList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.DiagnoseKatRR), true, mustbedone: !maxvali.HasValue);
        }
      }

      return res;
    }

    /// <summary>
    /// Reads one category from the local table only and queues nothing. An unknown ID yields
    /// GeneralError; ScheduleDiagnoseKatUpdateIfNotPresent is the method that fetches a missing ID.
    /// </summary>
    public async Task<ServiceResponse<DiagnoseKatBO>> GetDiagnoseKatByID(int id)
    {
      this.PrepareBackendCall();

      lock (DORRIVIKApplicationSource.Application.DBLock)
      {
        // The query is materialised with ToList, and the first row matching the ID is taken. With
        // no match def stays null.
        DiagnoseKatDefBO def = DORRIVIKApplicationSource.Application.DB.Table<DiagnoseKatDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
        if(def != null)
          return new ServiceResponse<DiagnoseKatBO>(new DiagnoseKatBO(def));
        else
          return new ServiceResponse<DiagnoseKatBO>(ServiceErrorCodeEnum.GeneralError);
      }
    }

    /// <summary>
    /// Queues a server fetch for one category ID that is not in the local table. A null account
    /// returns before anything else runs.
    /// </summary>
    public void ScheduleDiagnoseKatUpdateIfNotPresent(AccountBO account, string login, string password, int id)
    {
      if(account == null)
        return;

      this.PrepareBackendCall();

      // In any other connection mode the method does nothing.
      if(DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
      {
        // Unlike the list methods, this one queues the request while it still holds DBLock.
        lock (DORRIVIKApplicationSource.Application.DBLock)
        {
          DiagnoseKatDefBO def = DORRIVIKApplicationSource.Application.DB.Table<DiagnoseKatDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
          // Only an unknown ID on an API 2 or later server triggers a fetch. On older servers
          // nothing is queued. The fetch passes a null stamp and mustbedone true, as for a
          // first load.
          if(def == null && DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
          {
            // GET /DACs/{dac}/DiagnoseKats         
            HttpMethod hm = HttpMethod.Get;
            string resource = string.Format("/DACs/{0}/DiagnoseKats", RESTUtil.EncodeURLString(account.BO.DAC));
            // The ID parameter narrows the request to that one entry, and no OnlyActive flag is
            // sent.
            string para = string.Format("ID={0}", id);
            string culturename = DORRIVIKApplicationSource.Application.SprachCode;
            int apiversion = 2;

            // Credentials come from the login and password arguments, not from the current user.
            WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, login, password,
                                                  null, 3, culturename, OperationTypeEnum.DiagnoseKatList, typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.DiagnoseKatRR), true, mustbedone: true);
          }
        }
      }
    }
    /// <summary>
    /// Returns the locally stored stream for a GlobalID and data type. It queues a server request
    /// when the local copy is missing or its validity stamp is more than a day old.
    /// </summary>
    public async Task<ServiceResponse<Stream>> GetBinaryData(AccountBO account, MandantBO mandant, UserBO user, Guid id, EnumBinaryDataType datatype, bool alternativedata = false)
    {
      this.PrepareBackendCall();

      // Both account and mandant feed the request path, so a missing one fails before the database
      // is touched.
      if(account == null || mandant == null)
        return new ServiceResponse<Stream>(ServiceErrorCodeEnum.GeneralError);

      Guid? localid = null;
      ServiceResponse<Stream> res = null;
      DateTimeOffset? lastupd = null;
      DateTimeOffset? maxvali = null;

      lock (DORRIVIKApplicationSource.Application.DBLock)
      {
        SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

        int tmpdatatype = (int)datatype;
        // A row matches only on both GlobalID and data type, so one GlobalID can have a separate
        // row for each type.
        BinaryDataDefBO def = db.Table<BinaryDataDefBO>().Where(x => x.GlobalID == id && x.DataTypeInt == tmpdatatype).FirstOrDefault();
        if(def != null)
        {
          // If the row exists but the platform helper returns no stream, the result is an error.
          // localid and lastupd then stay null, so the refresh is queued without a stamp or a
          // local reference.
          Stream bindat = DORRIVIKApplicationSource.Application.PlatformDependentHelpers.GetBinData(def.GlobalID, datatype, alternativedata);
          if(bindat != null)
          {
            res = new ServiceResponse<Stream>(bindat);
            maxvali = def.ValidAt;
            // localid takes the local row ID, not GlobalID, and the queued request refers to the
            // local record by it.
            localid = def.ID;

            lastupd = def.ModifiedOn;
            // A ModifiedOn of MinValue counts as no stamp, so the request is sent without one.
            if(lastupd == DateTimeOffset.MinValue)
              lastupd = null;
            // The row is written back while DBLock is still held.
            db.Update(def);
          }
          else
            res = new ServiceResponse<Stream>(ServiceErrorCodeEnum.GeneralError);
        }
        else
        {
          res = new ServiceResponse<Stream>(ServiceErrorCodeEnum.GeneralError);
        }
      }



      // Request rule: queue on error, on a missing stamp, or when the stamp is older than one day.
      // E.g. ValidAt 30 hours ago gives 30h > 24h, so a request is queued; 2 hours ago gives no
      // request.
      if(res.HasError || (!res.HasError && (!maxvali.HasValue || (DateTimeOffset.Now - maxvali.Value > new TimeSpan(1, 0, 0, 0)))))
      {
        if(DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
        {
          // V8 and up use request version 8, V7 uses 7, and anything lower uses 1. This method has
          // no V9 branch, unlike ScheduleUpdateBinaryData.
          if(DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V8)
          {
            // GET /DACs/{dac}/Mandants/{mandid}/BinaryData         
            HttpMethod hm = HttpMethod.Get;
            string resource = string.Format("/DACs/{0}/Mandants/{1}/BinaryData", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
            string para = string.Format("ID={0}&DataType={1}", RESTUtil.EncodeURLString(id.ToString()), datatype.GetStringValue());
            string culturename = DORRIVIKApplicationSource.Application.SprachCode;
            int apiversion = 8;

            // The stamp sent is lastupd (ModifiedOn), the priority slot gets 4, contentglobalid
            // carries the local row ID, and mustbedone is false. The request is made with the user
            // argument's credentials.
            WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, user.BO.Login, user.BO.Password,
                                                  lastupd, 4, culturename, OperationTypeEnum.BinaryDataUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level8.BinaryDataRR), false, contentglobalid: localid, mustbedone: false);
          }
          else if(DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V7)
          {
            // GET /DACs/{dac}/Mandants/{mandid}/BinaryData         
            HttpMethod hm = HttpMethod.Get;
            string resource = string.Format("/DACs/{0}/Mandants/{1}/BinaryData", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
            string para = string.Format("ID={0}&DataType={1}", RESTUtil.EncodeURLString(id.ToString()), datatype.GetStringValue());
            string culturename = DORRIVIKApplicationSource.Application.SprachCode;
            int apiversion = 7;

            WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, user.BO.Login, user.BO.Password,
                                                  lastupd, 4, culturename, OperationTypeEnum.BinaryDataUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level7.BinaryDataRR), false, contentglobalid: localid, mustbedone: false);
          }
          else
          {
            // GET /DACs/{dac}/Mandants/{mandid}/BinaryData         
            HttpMethod hm = HttpMethod.Get;
            string resource = string.Format("/DACs/{0}/Mandants/{1}/BinaryData", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
            string para = string.Format("ID={0}&DataType={1}", RESTUtil.EncodeURLString(id.ToString()), datatype.GetStringValue());
            string culturename = DORRIVIKApplicationSource.Application.SprachCode;
            int apiversion = 1;

            WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, user.BO.Login, user.BO.Password,
                                                  lastupd, 4, culturename, OperationTypeEnum.BinaryDataUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.BinaryDataRR), false, contentglobalid: localid, mustbedone: false);
          }
        }
      }

      // The caller gets the local stream or the error right away. Any fetched content is only
      // there on a later call.
      return res;
    }

    /// <summary>
    /// Queues a binary data fetch in any connection mode. When minage is given, a local copy
    /// younger than minage suppresses the request, and an older one supplies the stamp and the
    /// local row ID.
    /// </summary>
    public async Task ScheduleUpdateBinaryData(AccountBO account, MandantBO mandant, string login, string password, Guid id, EnumBinaryDataType datatype, TimeSpan? minage, int prio = 1)
    {
      this.PrepareBackendCall();

      Guid? localid = null;
      DateTimeOffset? maxvali = null;
      // A null minage skips the database lookup, so the request goes out with no stamp and no
      // local reference.
      if(minage != null)
      {
        lock (DORRIVIKApplicationSource.Application.DBLock)
        {
          BinaryDataDefBO def = DORRIVIKApplicationSource.Application.DB.Table<BinaryDataDefBO>().Where(x => x.GlobalID == id && x.DataTypeInt == (int)datatype).FirstOrDefault();
          if(def != null)
          {
            // e.g. minage one hour with ValidAt 30 minutes ago gives age 30 min < 1 h, so the
            // method returns without queueing; 90 minutes ago queues a request.
            TimeSpan age = DateTimeOffset.Now - def.ValidAt;
            if((minage != null) && (age < minage))
              return;

            // This method sends ValidAt as the stamp, whereas GetBinaryData sends ModifiedOn.
            maxvali = def.ValidAt;
            localid = def.ID;
          }
          else
          {
            maxvali = null;
            localid = null;
          }
        }
      }
      else
      {
        maxvali = null;
        localid = null;
      }

      // No connection mode check comes first. The dispatch is V9 then V8 then V7 then version 1,
      // each with its matching BinaryDataRR level, and prio goes into the priority slot.
      if(DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V9)
      {
        // GET /DACs/{dac}/Mandants/{mandid}/BinaryData         
        HttpMethod hm = HttpMethod.Get;
        string resource = string.Format("/DACs/{0}/Mandants/{1}/BinaryData", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
        string para = string.Format("ID={0}&DataType={1}", RESTUtil.EncodeURLString(id.ToString()), datatype.GetStringValue());
        string culturename = DORRIVIKApplicationSource.Application.SprachCode;
        int apiversion = 9;

        WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, login, password,
                                              maxvali, prio, culturename, OperationTypeEnum.BinaryDataUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level9.BinaryDataRR), false, contentglobalid: localid, mustbedone: false);
      }
      else if(DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V8)
      {
        // GET /DACs/{dac}/Mandants/{mandid}/BinaryData         
        HttpMethod hm = HttpMethod.Get;
        string resource = string.Format("/DACs/{0}/Mandants/{1}/BinaryData", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
        string para = string.Format("ID={0}&DataType={1}", RESTUtil.EncodeURLString(id.ToString()), datatype.GetStringValue());
        string culturename = DORRIVIKApplicationSource.Application.SprachCode;
        int apiversion = 8;

        WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, login, password,
                                              maxvali, prio, culturename, OperationTypeEnum.BinaryDataUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level8.BinaryDataRR), false, contentglobalid: localid, mustbedone: false);
      }
      else if(DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V7)
      {
        // GET /DACs/{dac}/Mandants/{mandid}/BinaryData         
        HttpMethod hm = HttpMethod.Get;
        string resource = string.Format("/DACs/{0}/Mandants/{1}/BinaryData", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
        string para = string.Format("ID={0}&DataType={1}", RESTUtil.EncodeURLString(id.ToString()), datatype.GetStringValue());
        string culturename = DORRIVIKApplicationSource.Application.SprachCode;
        int apiversion = 7;

        WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, login, password,
                                              maxvali, prio, culturename, OperationTypeEnum.BinaryDataUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level7.BinaryDataRR), false, contentglobalid: localid, mustbedone: false);
      }
      else
      {
        // GET /DACs/{dac}/Mandants/{mandid}/BinaryData         
        HttpMethod hm = HttpMethod.Get;
        string resource = string.Format("/DACs/{0}/Mandants/{1}/BinaryData", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
        string para = string.Format("ID={0}&DataType={1}", RESTUtil.EncodeURLString(id.ToString()), datatype.GetStringValue());
        string culturename = DORRIVIKApplicationSource.Application.SprachCode;
        int apiversion = 1;

        WebQueueProcessor.Current.EnqueueItem(hm, resource, para, apiversion, login, password,
                                              maxvali, prio, culturename, OperationTypeEnum.BinaryDataUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.BinaryDataRR), false, contentglobalid: localid, mustbedone: false);
      }
    }

    /// <summary>
    /// Builds a new binary data record for the current user and returns it wrapped in a successful
    /// response.
    /// </summary>
    public async Task<ServiceResponse<BinaryDataBO>> CreateBinaryData(AccountBO account, MandantBO mandant)
    {
      this.PrepareBackendCall();

      BinaryDataDefBO def = new BinaryDataDefBO();
      // GlobalID starts out equal to the new local ID.
      def.ID = Guid.NewGuid();
      def.GlobalID = def.ID;
      def.CreatedOn = DateTimeOffset.Now;
      def.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
      def.ModifiedOn = DateTimeOffset.Now;
      def.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;

      // The record is only in memory when it is returned; nothing in this method writes it to the
      // database.
      return new ServiceResponse<BinaryDataBO>(new BinaryDataBO(def));
    }
  }
}
