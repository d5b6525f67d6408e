/*
 * Serves locally stored PflegeStufe, RaumGerat and LeiKat definitions from the SQLite database
 * and, in occasionally connected mode, queues GET requests on the web queue to refresh those
 * tables later. Each Get method reads its table under the shared DBLock, optionally keeps only
 * active rows and rows assigned to a mandant, and wraps them in BO objects. It then releases the
 * lock and picks a request path and response type from the current account's MaxApiVersion. The
 * Schedule...IfNotPresent methods queue a single-item fetch only when the local table lacks that
 * item. Returned data is what the local tables hold at call time.
 */
#region Using Directives

using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;

using DORRIVIK.Shared.WebQueue;

using SQLite;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion
namespace DORRIVIK.Shared.Backend
{
  public partial class CoreBackend : EDKMBackendBase
  {
    #region Public functions


    /// <summary>
    /// Queues a fetch of one ReiterTyp by its GUID, but only when it is missing locally and the
    /// connection mode and API version allow it; otherwise it does nothing.
    /// </summary>
    public void ScheduleReiterUpdateIfNotPresent( AccountBO account, string login, string password, Guid globalid )
    {
      // A null account ends the call before PrepareBackendCall, so nothing is prepared or queued.
      if (account == null)
        return;

      PrepareBackendCall();

      // In any other connection mode no request is queued at all.
      if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
      {
        // The enqueue below runs while DBLock is still held, so the presence check and the enqueue
        // are not interleaved with other code that takes the same lock.
        lock (EDKMApplicationSource.Application.DBLock)
        {
          List<ReiterTypDefBO> reiteritempresent = EDKMApplicationSource.Application.DB.Table<ReiterTypDefBO>().Where( x => x.GlobalID == globalid ).ToList();
          // The version check reads the application's CurrentAccount, not the account argument,
          // which is used only for its DAC in the path. Below V2 nothing is queued.
          if ( (reiteritempresent.FirstOrDefault() == null) && (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2) )
          {
            var method = HttpMethod.Get;
            var path = string.Format("/DACs/{0}/ReiterTyps", RESTUtil.EncodeURLString(account.BO.DAC));
            // The GUID query argument narrows the V2 list endpoint to the single missing item;
            // modifiedsince is passed as null so the whole item is requested.
            var arguments = string.Format("GUID={0}", globalid);
            var requestlanguage = EDKMApplicationSource.Application.SprachCode;
            var requiredversion = ApiVersionEnum.V2;
            // mustbedone is set because the item is known to be absent locally.
            DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, login, password, null, 3, requestlanguage, OperationTypeEnum.ReiterTypList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level2.ReiterTypRR ), true, mustbedone: true );
          }
        }
      }
    }

    /// <summary>
    /// Nothing here awaits, so the whole method, including the lock and the enqueue, runs
    /// synchronously on the caller's thread before the returned task completes. The result reflects
    /// local data only; the queued request refreshes the table for later calls.
    /// </summary>
    public async Task<ServiceResponse<List<PflegeStufeBO>>> GetPflegeStufes( AccountBO account, MandantBO mandant, bool onlyactive )
    {
      PrepareBackendCall();

      DateTimeOffset? theMaxValidityTimestamp = null;
      ServiceResponse<List<PflegeStufeBO>> theResult = null;

      lock (EDKMApplicationSource.Application.DBLock)
      {
        SQLiteConnection theDB = EDKMApplicationSource.Application.DB;
        // Read inside the same lock as the query so the timestamp matches the rows returned. A
        // null value is treated below as "table never synced".
        theMaxValidityTimestamp = GetMaxValidityTimestamp( theDB, typeof( PflegeStufeDefBO ) );

        TableQuery<PflegeStufeDefBO> theQuery = theDB.Table<PflegeStufeDefBO>();
        // With onlyactive false, inactive rows are returned too.
        if (onlyactive)
          theQuery = theQuery.Where( x => x.IsActive );

        List<PflegeStufeDefBO> temp = theQuery.ToList();

        if (temp != null)
        {
          if (mandant != null)
          {
            // A row is kept when its comma-separated MandIDs, each entry trimmed, contain the
            // mandant's MandID, or contain an empty entry, which makes the row visible to any
            // mandant. Example: MandIDs "A, B" gives ["A","B"], so a mandant with MandID "B" sees
            // the row and one with "C" does not. Null MandIDs is read as an empty string.
            theResult = new ServiceResponse<List<PflegeStufeBO>>( (from x in temp where (x.MandIDs ?? string.Empty).ToListFromDelimitedString( y=> y.Trim(), ",", false ).Contains( mandant.BO.MandID ) || (x.MandIDs ?? string.Empty).ToListFromDelimitedString( y => y.Trim(), ",", false ).Contains( string.Empty ) select new PflegeStufeBO( x )).ToList() );
          }
          else
            theResult = new ServiceResponse<List<PflegeStufeBO>>( (from x in temp select new PflegeStufeBO( x )).ToList() );
        }
        else
          return new ServiceResponse<List<PflegeStufeBO>>( ServiceErrorCodeEnum.GeneralError );
      }

      // The lock is released before queuing, so the web queue is never entered while DBLock is
      // held here.
      if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
      {
        // V2 and later accounts use the account-wide path under the DAC and the Level2 response
        // type.
        if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
        {
          var method = HttpMethod.Get;
          var path = string.Format("/DACs/{0}/PflegeStufes", RESTUtil.EncodeURLString(account.BO.DAC));
          var arguments = string.Empty;
          // With a stored timestamp no filter is sent and the timestamp goes along as the
          // modifiedsince value, asking for changes. Without one, only active items are requested
          // as an initial load.
          if (theMaxValidityTimestamp != null)
            arguments = string.Empty;
          else
            arguments = string.Format("OnlyActive=true");
          var requestlanguage = EDKMApplicationSource.Application.SprachCode;
          var requiredversion = ApiVersionEnum.V2;
          // A first load (no timestamp) is queued with mustbedone true; later refreshes are not.
          // account must be non-null here because its DAC is dereferenced.
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, theMaxValidityTimestamp, 2, requestlanguage, OperationTypeEnum.PflegeStufeList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level2.PflegeStufeRR ), true, mustbedone: theMaxValidityTimestamp == null );
        }
        else if (mandant != null)
        {
          var method = HttpMethod.Get;
          // The version 1 path is per client, so no refresh is queued for a null mandant when the
          // account is below version 2.
          var path = string.Format("/DACs/{0}/Mandants/{1}/PflegeStufes", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString( mandant.BO.MandID ));
          // Same argument rule as the V2 branch: "OnlyActive=true" only when no timestamp is
          // stored yet.
          var arguments = string.Empty;
          if (theMaxValidityTimestamp != null)
            arguments = string.Empty;
          else
            arguments = string.Format("OnlyActive=true");
          var requestlanguage = EDKMApplicationSource.Application.SprachCode;
          var requiredversion = ApiVersionEnum.V1;
          // Queued with required version V1 and the Level1 response type, matching the per-mandant
          // path.
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, theMaxValidityTimestamp, 2, requestlanguage, OperationTypeEnum.PflegeStufeList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeStufeRR ), true, mustbedone: theMaxValidityTimestamp == null );
        }
      }

      return theResult;
    }


    /// <summary>
    /// Same pattern as the Reiter variant, keyed by integer ID: queues a V2 fetch with an ID
    /// argument only when no local PflegeStufe row has that ID.
    /// </summary>
    public void SchedulePflegeStufeUpdateIfNotPresent( AccountBO account, string login, string password, int id )
    {
      if (account == null)
        return;

      PrepareBackendCall();

      if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
      {
        lock (EDKMApplicationSource.Application.DBLock)
        {
          // Checked and enqueued within one DBLock section, as in the Reiter variant.
          List<PflegeStufeDefBO> itempresent = EDKMApplicationSource.Application.DB.Table<PflegeStufeDefBO>().Where( x => x.ID == id ).ToList();
          // Below V2 there is no ID-specific request, so nothing is queued even when the row is
          // missing.
          if ( (itempresent.FirstOrDefault() == null) && (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2) )
          {
            var method = HttpMethod.Get;
            var path = string.Format( "/DACs/{0}/PflegeStufes", RESTUtil.EncodeURLString( account.BO.DAC ) );
            var arguments = string.Format( "ID={0}", id );
            var requestlanguage = EDKMApplicationSource.Application.SprachCode;
            var requiredversion = ApiVersionEnum.V2;
            // The returned value of EnqueueItem is discarded explicitly.
            _ = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, login, password, null, 3, requestlanguage, OperationTypeEnum.PflegeStufeList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level2.PflegeStufeRR ), true, mustbedone: true );
          }
        }
      }
    }

    /// <summary>
    /// Same flow as GetPflegeStufes over the RaumGerat table: local read under DBLock, optional
    /// active and mandant filtering, then a queued refresh chosen by API version. Runs
    /// synchronously despite being async.
    /// </summary>
    public async Task<ServiceResponse<List<RaumGeratBO>>> GetRaumGerats( AccountBO account, MandantBO mandant, bool onlyactive )
    {
      PrepareBackendCall();

      DateTimeOffset? theMaxValidityTimestamp = null;
      ServiceResponse<List<RaumGeratBO>> theResult = null;

      lock (EDKMApplicationSource.Application.DBLock)
      {
        SQLiteConnection theDB = EDKMApplicationSource.Application.DB;
        // A null timestamp marks the table as never synced and drives the request arguments and
        // mustbedone below.
        theMaxValidityTimestamp = GetMaxValidityTimestamp( theDB, typeof( RaumGeratDefBO ) );

        TableQuery<RaumGeratDefBO> theQuery = theDB.Table<RaumGeratDefBO>();
        if (onlyactive)
          theQuery = theQuery.Where( x => x.IsActive );

        List<RaumGeratDefBO> temp = theQuery.ToList();

        if (temp != null)
        {
          if (mandant != null)
          {
            // Keeps rows whose trimmed MandIDs entries contain the mandant's MandID or an empty
            // entry; null MandIDs counts as an empty string.
            theResult = new ServiceResponse<List<RaumGeratBO>>( (from x in temp where (x.MandIDs ?? string.Empty).ToListFromDelimitedString( y => y.Trim(), ",", false ).Contains( mandant.BO.MandID ) || (x.MandIDs ?? string.Empty).ToListFromDelimitedString( y => y.Trim(), ",", false ).Contains( string.Empty ) select new RaumGeratBO( x )).ToList() );
          }
          else
            theResult = new ServiceResponse<List<RaumGeratBO>>( (from x in temp select new RaumGeratBO( x )).ToList() );
        }
        else
          return new ServiceResponse<List<RaumGeratBO>>( ServiceErrorCodeEnum.GeneralError );
      }

      // The refresh is queued after the lock is released.
      if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
      {
        if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
        {
          var method = HttpMethod.Get;
          var path = string.Format("/DACs/{0}/RaumGerats", RESTUtil.EncodeURLString(account.BO.DAC));
          var arguments = string.Empty;
          // No filter when a timestamp exists (change request); "OnlyActive=true" for the initial
          // load.
          if (theMaxValidityTimestamp != null)
            arguments = string.Empty;
          else
            arguments = string.Format("OnlyActive=true");
          var requestlanguage = EDKMApplicationSource.Application.SprachCode;
          var requiredversion = ApiVersionEnum.V2;
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, theMaxValidityTimestamp, 3, requestlanguage, OperationTypeEnum.RaumGeratList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level2.RaumGeratRR ), true, mustbedone: theMaxValidityTimestamp == null );
        }
        else if (mandant != null)
        {
          var method = HttpMethod.Get;
          var path = string.Format("/DACs/{0}/Mandants/{1}/RaumGerats", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString( mandant.BO.MandID ));
          var arguments = string.Empty;
          if (theMaxValidityTimestamp != null)
            arguments = string.Empty;
          else
            arguments = string.Format("OnlyActive=true");
          var requestlanguage = EDKMApplicationSource.Application.SprachCode;
          var requiredversion = ApiVersionEnum.V1;
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, theMaxValidityTimestamp, 3, requestlanguage, OperationTypeEnum.RaumGeratList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level1.RaumGeratRR ), true, mustbedone: theMaxValidityTimestamp == null );
        }
      }

      return theResult;
    }


    /// <summary>
    /// Queues a V2 fetch of a single RaumGerat by ID only when the local table has no row with that
    /// ID, the mode is occasionally connected and the account supports V2.
    /// </summary>
    public void ScheduleRaumGeratUpdateIfNotPresent( AccountBO account, string login, string password, int id )
    {
      // A null account returns before any preparation or lookup.
      if (account == null)
        return;

      PrepareBackendCall();

      if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
      {
        lock (EDKMApplicationSource.Application.DBLock)
        {
          // The check and the enqueue share one DBLock section, as in the other Schedule methods.
          List<RaumGeratDefBO> itempresent = EDKMApplicationSource.Application.DB.Table<RaumGeratDefBO>().Where( x => x.ID == id ).ToList();
          if ( (itempresent.FirstOrDefault() == null) && (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2) )
          {
            var method = HttpMethod.Get;
            var path = string.Format( "/DACs/{0}/RaumGerats", RESTUtil.EncodeURLString( account.BO.DAC ) );
            var arguments = string.Format( "ID={0}", id );
            var requestlanguage = EDKMApplicationSource.Application.SprachCode;
            var requiredversion = ApiVersionEnum.V2;
            _ = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, login, password, null, 3, requestlanguage, OperationTypeEnum.RaumGeratList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level2.RaumGeratRR ), true, mustbedone: true );
          }
        }
      }
    }


    /// <summary>
    /// Alle erreichbaren LeiKats herunterladen.
    /// </summary>
    public async Task<ServiceResponse<List<LeiKatBO>>> GetLeiKats( AccountBO account, MandantBO mandant, bool onlyactive )
    {

      // Same local read and filtering as the other Get methods, but the refresh request is built
      // by ScheduleLeikatUpdate, which supports more API levels. Runs synchronously despite being
      // async.
      PrepareBackendCall();

      DateTimeOffset? theMaxValidityTimestamp = null;
      ServiceResponse<List<LeiKatBO>> theResult = null;

      lock (EDKMApplicationSource.Application.DBLock)
      {
        SQLiteConnection theDB = EDKMApplicationSource.Application.DB;
        // The timestamp is later passed as modifiedsince; null means a first load.
        theMaxValidityTimestamp = GetMaxValidityTimestamp( theDB, typeof( LeiKatDefBO ) );

        TableQuery<LeiKatDefBO> theQuery = theDB.Table<LeiKatDefBO>();
        if (onlyactive)
          theQuery = theQuery.Where( x => x.IsActive );

        List<LeiKatDefBO> temp = theQuery.ToList();

        if (temp != null)
        {
          if (mandant != null)
          {
            // A row matches when its trimmed MandIDs contain the mandant's MandID or an empty
            // entry; null MandIDs is read as empty.
            theResult = new ServiceResponse<List<LeiKatBO>>( (from x in temp where (x.MandIDs ?? string.Empty).ToListFromDelimitedString( y => y.Trim(), ",", false ).Contains( mandant.BO.MandID ) || (x.MandIDs ?? string.Empty).ToListFromDelimitedString( y => y.Trim(), ",", false ).Contains( string.Empty ) select new LeiKatBO( x )).ToList() );
          }
          else
            theResult = new ServiceResponse<List<LeiKatBO>>( (from x in temp select new LeiKatBO( x )).ToList() );
        }
        else
          return new ServiceResponse<List<LeiKatBO>>( ServiceErrorCodeEnum.GeneralError );
      }

      if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
      {
        // mustbedone is true only for the first load, when no timestamp exists. The queue id
        // returned by ScheduleLeikatUpdate is not used here.
        ScheduleLeikatUpdate( account, mandant, theMaxValidityTimestamp, null, null, theMaxValidityTimestamp == null, 1 );
      }

      return theResult;
    }



    /// <summary>
    /// Stelle den LeiKat-Update in die Queue
    /// </summary>
    private int ScheduleLeikatUpdate( AccountBO account, MandantBO mandant, DateTimeOffset? modifiedsince, int? predecessorid = null, Guid? serialgroupid = null, bool mustbedone = false, int prio = 1 )
    {

      // Checks versions from highest to lowest and returns from the first match, so an account at
      // V7 or above but below V11 gets the V7 request with the Level7 response type. The return
      // value is whatever EnqueueItem returns. predecessorid and serialgroupid are forwarded in
      // the V2 to V11 branches.
      if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V11)
      {
        var method = HttpMethod.Get;
        var path = string.Format( "/DACs/{0}/LeiKats", RESTUtil.EncodeURLString( account.BO.DAC ) );
        var arguments = string.Empty;
        // The same rule holds in every branch: a non-null modifiedsince sends no filter, a null
        // one sends "OnlyActive=true".
        if (modifiedsince != null)
          arguments = string.Empty;
        else
          arguments = string.Format( "OnlyActive=true" );
        var requestlanguage = EDKMApplicationSource.Application.SprachCode;
        var requiredversion = ApiVersionEnum.V11;
        return DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, 3, requestlanguage, OperationTypeEnum.LeiKatList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level11.LeiKatRR ), true, predecessorid: predecessorid, serialgroupid: serialgroupid, mustbedone: mustbedone);
      }
      // Reached only when the account is below V11.
      if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V7)
      {
        var method = HttpMethod.Get;
        var path = string.Format( "/DACs/{0}/LeiKats", RESTUtil.EncodeURLString( account.BO.DAC ) );
        var arguments = string.Empty;
        if (modifiedsince != null)
          arguments = string.Empty;
        else
          arguments = string.Format( "OnlyActive=true" );
        var requestlanguage = EDKMApplicationSource.Application.SprachCode;
        var requiredversion = ApiVersionEnum.V7;
        return DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, 3, requestlanguage, OperationTypeEnum.LeiKatList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level7.LeiKatRR ), true, predecessorid: predecessorid, serialgroupid: serialgroupid, mustbedone: mustbedone );
      }
      // Reached only when the account is below V7.
      if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V5)
      {
        var method = HttpMethod.Get;
        var path = string.Format( "/DACs/{0}/LeiKats", RESTUtil.EncodeURLString( account.BO.DAC ) );
        var arguments = string.Empty;
        if (modifiedsince != null)
          arguments = string.Empty;
        else
          arguments = string.Format( "OnlyActive=true" );
        var requestlanguage = EDKMApplicationSource.Application.SprachCode;
        var requiredversion = ApiVersionEnum.V5;
        return DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, 3, requestlanguage, OperationTypeEnum.LeiKatList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level5.LeiKatRR ), true, predecessorid: predecessorid, serialgroupid: serialgroupid, mustbedone: mustbedone );
      }
      // Reached only when the account is below V5; the lowest level that uses the account-wide
      // path.
      if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
      {
        var method = HttpMethod.Get;
        var path = string.Format( "/DACs/{0}/LeiKats", RESTUtil.EncodeURLString( account.BO.DAC ) );
        var arguments = string.Empty;
        if (modifiedsince != null)
          arguments = string.Empty;
        else
          arguments = string.Format( "OnlyActive=true" );
        var requestlanguage = EDKMApplicationSource.Application.SprachCode;
        var requiredversion = ApiVersionEnum.V2;
        return DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, 3, requestlanguage, OperationTypeEnum.LeiKatList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level2.LeiKatRR ), true, predecessorid: predecessorid, serialgroupid: serialgroupid, mustbedone: mustbedone );
      }

      {
        // Fallback for accounts below V2: the per-mandant path with required version V1.
        var method = HttpMethod.Get;
        // This branch dereferences mandant, so a caller whose account is below V2 needs a non-null
        // mandant here.
        var path = string.Format( "/DACs/{0}/Mandants/{1}/LeiKats", RESTUtil.EncodeURLString ( account.BO.DAC ), RESTUtil.EncodeURLString( mandant.BO.MandID ) );
        var arguments = string.Empty;
        if (modifiedsince != null)
          arguments = string.Empty;
        else
          arguments = string.Format( "OnlyActive=true" );
        var requestlanguage = EDKMApplicationSource.Application.SprachCode;
        var requiredversion = ApiVersionEnum.V1;
        // Here mustbedone is derived from modifiedsince == null, and no predecessor or serial
        // group is passed.
        return DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path, arguments, (int)requiredversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, 3, requestlanguage, OperationTypeEnum.LeiKatList, typeof( DORRIVIK.Shared.Backend.RR.V1_Level1.LeiKatRR ), true, mustbedone: modifiedsince == null );
      }
    }



    /// <summary>
    /// Hole die LeiKat in der notwendigen Konfiguration
    /// </summary>
    public async Task<ServiceResponse<LeiKatBO>> GetLeiKatByID( Int32 id )
    {
      // Looks up one LeiKat definition by ID in the local table only; no request is queued. Runs
      // synchronously despite being async.
      PrepareBackendCall();

      lock (EDKMApplicationSource.Application.DBLock)
      {
        // FirstOrDefault yields null when no row has that ID, which leads to the error response
        // below.
        LeiKatDefBO temp = EDKMApplicationSource.Application.DB.Table<LeiKatDefBO>().Where(x => x.ID == id ).ToList().FirstOrDefault();
        if ( temp != null )
          return new ServiceResponse<LeiKatBO>(new LeiKatBO(temp));
      }

      // Reached only when no local row matched, so a missing ID is reported as GeneralError rather
      // than as a null result.
      return new ServiceResponse<LeiKatBO>(ServiceErrorCodeEnum.GeneralError);
    }


    #endregion
  }
}
