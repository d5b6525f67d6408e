/*
 * Checks logins, writes a user back, and serves Hauses, customizations and stations from the local
 * SQLite store. Every database access takes EDKMApplicationSource.Application.DBLock, so these
 * calls never touch the shared connection at the same time. VerifyLogin is the only method that
 * calls the server directly and waits for the answer. The read methods return the local rows at
 * once. When the web queue runs in OccasionallyConnected mode, they also enqueue a background GET
 * on WebQueueProcessor.Current. Endpoint, API level and result type for that GET are chosen from
 * the current account's MaxApiVersion, and the returned payload never waits for that request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using System.Linq;

namespace DORRIVIK.Shared.Backend
{
  public partial class CoreBackend:EDKMBackendBase
  {
    #region Login

    /// <summary>
    /// Authenticates against the server when it is reachable and falls back to the local user table
    /// otherwise. The server request uses basic credentials built from the login and the DAC. On
    /// success the server record is stored locally, and the local row is found by the server's
    /// GlobalID. A 401 answer ends the call at once. Any other failure looks the row up by the
    /// GlobalID of the user that was passed in. The result carries the decrypted user and its
    /// access rights.
    /// </summary>
    public async Task<ServiceResponse<UserBO>> VerifyLogin( AccountBO account, MandantBO mandant, UserBO user, string password  )
    {
      PrepareBackendCall();           
     
      UserDefBO localuser=null;
      MitarbeiterRR serveruser=null;

      if(EDKMApplicationSource.Application.IsServerAvailable)
      {
        // The credential name is the login joined to the DAC with "@", so login "u1" and DAC "d1"
        // give "u1@d1". Each path segment is URL-encoded separately.
        using(HttpClient client=WebUtil.CreateEDKMClient( 1, user.BO.Login + "@" + account.BO.DAC, password,null, account.BO.IgnoreSSLError ))
        {
          string path=String.Format( "/DACs/{0}/Mandants/{1}/Mitarbeiters/{2}", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString(), user.BO.Login.EncodeURLString() );
          string urlextension=String.Format( "" );
          try
          {
            // The await happens outside DBLock, so the network round trip never holds the database
            // lock.
            WebResponse<MitarbeiterRR> response=await this.GetAsync<MitarbeiterRR>( client, account.URL, path, urlextension );
            if(response.Message.IsSuccessStatusCode)
            {
              serveruser=response.Payload;
              // The handler writes through the shared connection, so it runs under the same lock
              // as every other database access in this class.
              lock(EDKMApplicationSource.Application.DBLock)
              {
                MitarbeiterHandler handler=new MitarbeiterHandler();
                handler.ProcessObject( serveruser, user.BO.Login, password);
              }
            }
            else if (response.Message.StatusCode == HttpStatusCode.Unauthorized)
            {
              // The server rejected the credentials, so the local table is not consulted. A
              // password the server refuses cannot still succeed offline from an older stored
              // copy.
              return new ServiceResponse<UserBO>(ServiceErrorCodeEnum.GeneralError);
            }
            else
            {
              // Status codes other than success and 401 count as "server unusable", and the local
              // check below decides.
              serveruser=null;
            }
          }
          catch
          {
            // Exceptions from the request or from processing the response are swallowed here and
            // lead to the same local fallback.
            serveruser=null;
          }
        }
      }
      else
      {
        serveruser = null;
      }

      lock(EDKMApplicationSource.Application.DBLock)
      {
        SQLite.SQLiteConnection database=EDKMApplicationSource.Application.DB;
        if(serveruser != null)
        {
          // After a server hit, the server's GlobalID is used for the lookup. The row it finds is
          // the one the handler just processed.
          localuser=database.Table<UserDefBO>().Where((x) => x.GlobalID == serveruser.GlobalID).FirstOrDefault();
        }
        else
        {
          localuser=database.Table<UserDefBO>().Where((x) => x.GlobalID == user.BO.GlobalID).FirstOrDefault();
        }

        if(localuser != null)
        {
          // Stored passwords are encrypted, so the plain input is encrypted before the comparison.
          // Equality only works if the same input always encrypts to the same text.
          password=Crypt.EncryptString( password );

          if(serveruser != null)
          {
            // The server accepted this password, so it replaces the stored one. Later offline
            // logins are then checked against it, and the comparison below succeeds for this call.
            localuser.Password=password;
            database.Update( localuser );
          }

          if(localuser.Password == password)
          {
            // The values are decrypted only on the in-memory object. No Update follows, so the
            // database keeps the encrypted values.
            localuser.Password=Crypt.DecryptString( localuser.Password );
            localuser.PIN=Crypt.DecryptString( localuser.PIN );
            List<AccessRightDefBO> accessrights=database.Table<AccessRightDefBO>().Where((x) => x.UserID == localuser.GlobalID).ToList();
            return new ServiceResponse<UserBO>( new UserBO( localuser, accessrights ) );
          }
          else
          {
            // Wrong password and unknown user both give the same GeneralError, so callers cannot
            // tell them apart.
            return new ServiceResponse<UserBO>(ServiceErrorCodeEnum.GeneralError);
          }     
        }
        else
        {
          return new ServiceResponse<UserBO>(ServiceErrorCodeEnum.GeneralError);
        }     
      } 
    }
    #endregion Login

    /// <summary>
    /// Writes a changed user into an existing local row. It merges user.BO into the stored row and
    /// encrypts PIN and Password again before the update. The merged values are treated as plain
    /// text, so passing an already encrypted value would encrypt it twice. Nothing is sent to the
    /// server here.
    /// </summary>
    public async Task<ServiceResponse> WriteUser( AccountBO account, UserBO user )
    {
      PrepareBackendCall();

      lock(EDKMApplicationSource.Application.DBLock)
      {
        SQLite.SQLiteConnection database=EDKMApplicationSource.Application.DB;

        GetMaxValidityTimestamp( database, typeof(UserDefBO) );

        UserDefBO localuser=database.Table<UserDefBO>().Where((x) => x.GlobalID == user.GlobalID).FirstOrDefault();
        if(localuser == null)
        {
          // No row is inserted for an unknown GlobalID; the call fails instead.
          return new ServiceResponse( ServiceErrorCodeEnum.GeneralError );
        }
        localuser.Merge( user.BO );
        // PIN is encrypted without a null check, while Password is encrypted only when it is set.
        localuser .PIN=Crypt.EncryptString(localuser.PIN);
        if(localuser.Password!=null)
          localuser.Password=Crypt.EncryptString(localuser.Password);
        database.Update( localuser );
      }
      return new ServiceResponse();
    }

    #region Hauses

    /// <summary>
    /// Returns the locally stored Hauses, with only the active ones when onlyactive is set, and may
    /// queue a server refresh. The server filter does not depend on onlyactive. It depends only on
    /// whether a validity timestamp exists for the table.
    /// </summary>
    public async Task<ServiceResponse<List<HausBO>>> GetHauses( AccountBO account, bool onlyactive )
    {
      PrepareBackendCall();

      DateTimeOffset? maxvaliditytimestamp=null;
      ServiceResponse<List<HausBO>> localresponse=null;

      List<string> mandantstoretrieve = new List<string>();

      lock(EDKMApplicationSource.Application.DBLock)
      {
        SQLite.SQLiteConnection database=EDKMApplicationSource.Application.DB;

        // This is the newest validity timestamp of the table. It is passed to the queue item, and
        // whether it is null also decides the URL filter and the final queue argument.
        maxvaliditytimestamp=GetMaxValidityTimestamp( database, typeof(HausDefBO) );

        SQLite.TableQuery<HausDefBO> query=database.Table<HausDefBO>();
        if(onlyactive)
        {
          query=query.Where( (x) => x.IsActive == true );
        }
        List<HausDefBO> hauses=query.ToList();
        if(hauses!=null)
        {
          localresponse=new ServiceResponse<List<HausBO>>(new List<HausBO>(hauses.Select((x) => new HausBO(x))));                            
        }
        else
        {
          return new ServiceResponse<List<HausBO>>(ServiceErrorCodeEnum.GeneralError);
        } 

        // Accounts at V1 can only query Hauses per mandant, so the mandant IDs are gathered now.
        // They are read inside the lock, so the enqueue loop below can run without it.
        if(EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion==(int)ApiVersionEnum.V1)
        {
          mandantstoretrieve.AddRange( database.Table<MandantDefBO>().Select((x) => x.MandID) );
        }
      }

      // Outside OccasionallyConnected mode nothing is queued, and the result comes from local data
      // only.
      if(EDKMApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
      {
        if(EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion>=(int)ApiVersionEnum.V2)
        {
          HttpMethod method=HttpMethod.Get;
          string path=String.Format( "/DACs/{0}/Hauses", account.BO.DAC.EncodeURLString() );
          string urlextension=String.Empty;
          // Without a timestamp only active Hauses are requested with OnlyActive=true. With one,
          // the URL has no filter and the timestamp travels in the queue item.
          if(maxvaliditytimestamp.HasValue)
            urlextension=String.Empty;
          else
            urlextension=String.Format( "OnlyActive=true" );
          string sprachcode=EDKMApplicationSource.Application.SprachCode;
          int apilevel=2;
          // V2 and above use one DAC-wide request at API level 2 with the V1_Level2 result type.
          // The last argument is true exactly when no timestamp exists.
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
            urlextension, apilevel,
            null, null, maxvaliditytimestamp, 2, sprachcode,
            OperationTypeEnum.HausList, typeof(Backend.RR.V1_Level2.HausRR), true, null, null, null, null, null, null, ( maxvaliditytimestamp == null ) );
        }
        else
        {
          // This runs for any MaxApiVersion below V2 and queues one request per mandant. Two
          // stored mandants give two items on /Mandants/{id}/Hauses. The list is filled only for
          // exactly V1, so other versions below V2 queue nothing.
          foreach(string currentmandant in mandantstoretrieve)
          {
            HttpMethod method=HttpMethod.Get;
            string path=String.Format( "/DACs/{0}/Mandants/{1}/Hauses", account.BO.DAC.EncodeURLString(), currentmandant.EncodeURLString() );
            string urlextension=String.Empty;
            if(maxvaliditytimestamp.HasValue)
              urlextension=String.Empty;
            else
              urlextension=String.Format( "OnlyActive=true" );
            string sprachcode=EDKMApplicationSource.Application.SprachCode;
            int apilevel=1;
            DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
              urlextension, apilevel,
              null, null, maxvaliditytimestamp, 2, sprachcode,
              OperationTypeEnum.HausList, typeof(Backend.RR.V1_Level1.HausRR), true, null, null, null, null, null, null, ( maxvaliditytimestamp == null ) );
          }
        }                       
      }
      // The requests queued above do not change this response. Their results reach callers only
      // through the local table on a later call.
      return localresponse;
    }

    /// <summary>
    /// Queues a single-Haus fetch when no local row has the given ID. The login and password passed
    /// in go to the queue item. It returns without doing anything when account is null. It also
    /// does nothing outside OccasionallyConnected mode or for accounts below V2.
    /// </summary>
    public void ScheduleHausUpdateIfNotPresent( AccountBO account, string login, string password, int id )
    {
      if(account == null )
        return;

      PrepareBackendCall();

      if(EDKMApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
      {
        lock(EDKMApplicationSource.Application.DBLock)
        {
          // The existence check and the enqueue both run under DBLock, so no other database access
          // through this lock can run between them.
          if(EDKMApplicationSource.Application.DB.Table<HausDefBO>().Where((x) => x.ID == id).ToList().FirstOrDefault()==null)
          {
            if(EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion>=(int)ApiVersionEnum.V2)
            {
              HttpMethod method=HttpMethod.Get;
              string path=String.Format( "/DACs/{0}/Hauses", account.BO.DAC.EncodeURLString() );
              // The ID is sent as a query filter, so ID 42 gives "ID=42". No validity timestamp is
              // passed.
              string urlextension=String.Format( "ID={0}", id );
              string sprachcode=EDKMApplicationSource.Application.SprachCode;
              int apilevel=2;
              DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
                urlextension, apilevel, login, password, null, 3, sprachcode,
                OperationTypeEnum.HausList, typeof(Backend.RR.V1_Level2.HausRR), true, null, null, null, null, null, null, true );
            }
          } 
        }
      }
    }
    #endregion Hauses

    #region UICustomizations
    /// <summary>
    /// Returns the local UI customizations of one mandant and, in OccasionallyConnected mode,
    /// queues a refresh with the current user's stored credentials. Accounts at V12 or above use
    /// the Customizations endpoint at level 12. All others use the UICustomization endpoint at
    /// level 1.
    /// </summary>
    public async Task<ServiceResponse<List<UIItemCustomizationBO>>> GetUICustomizations( AccountBO account, MandantBO mandant )
    {
      PrepareBackendCall();
 
      DateTimeOffset? maxvaliditytimestamp=null;
      ServiceResponse<List<UIItemCustomizationBO>> localresponse=null;

      lock(EDKMApplicationSource.Application.DBLock)
      {
        SQLite.SQLiteConnection database=EDKMApplicationSource.Application.DB;

        // The timestamp is limited to this mandant's rows. The SQL literal is built by doubling
        // quotes, so a MandID of O'K becomes 'O''K', and a null MandID becomes ''.
        maxvaliditytimestamp=GetMaxValidityTimestamp( database, typeof(UIItemCustomizationDefBO), String.Format( "MandID='{0}'", ( mandant.BO.MandID ?? String.Empty ).Replace( "'", "''" ) ) );

        List<UIItemCustomizationDefBO> items=database.Table<UIItemCustomizationDefBO>().Where((x) => x.MandID == mandant.BO.MandID).ToList();
        if(items!=null)
        {
          localresponse=new ServiceResponse<List<UIItemCustomizationBO>>(new List<UIItemCustomizationBO>(items.Select((x) => new UIItemCustomizationBO(x))));                            
        }
        else
        {
          return new ServiceResponse<List<UIItemCustomizationBO>>(ServiceErrorCodeEnum.GeneralError);
        }
       } 

      // The V12 branch and the legacy branch differ only in path, API level and result type. In
      // both, the last argument is true exactly when no timestamp exists.
      if(EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion>=(int)ApiVersionEnum.V12)
      {
          if(EDKMApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
          {
            HttpMethod method=HttpMethod.Get;
            string path=String.Format( "/DACs/{0}/Mandants/{1}/Customizations", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString() );
            string urlextension=String.Empty;
            string sprachcode=EDKMApplicationSource.Application.SprachCode;
            int apilevel=12;
            DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
              urlextension,apilevel,
              EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvaliditytimestamp, 2, sprachcode,
              OperationTypeEnum.UICustomizationUpdate,typeof(Backend.RR.V1_Level12.UICustomizationRR), false,null, null, null, null, null, null, (maxvaliditytimestamp==null) );
          }
      }
      else
      {
        if(EDKMApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
        {
          HttpMethod method=HttpMethod.Get;
          string path=String.Format( "/DACs/{0}/Mandants/{1}/UICustomization", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString() );
          string urlextension=String.Empty;
          string sprachcode=EDKMApplicationSource.Application.SprachCode;
          int apilevel=1;
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
            urlextension,apilevel,
            EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvaliditytimestamp, 2, sprachcode,
            OperationTypeEnum.UICustomizationUpdate,typeof(Backend.RR.V1_Level1.UICustomizationRR), false,null, null, null, null, null, null, (maxvaliditytimestamp==null) );
        }

      }

      return localresponse;
    }

    /// <summary>
    /// Returns the local entity customizations of one mandant. For V12 accounts it queues the same
    /// Customizations request as GetUICustomizations, with operation UICustomizationUpdate, so one
    /// server answer feeds both kinds. Below V12 nothing is queued.
    /// </summary>
    public async Task<ServiceResponse<List<EntityCustomizationBO>>> GetEntityCustomizations( AccountBO account, MandantBO mandant )
    {
      PrepareBackendCall();
 
      DateTimeOffset? maxvaliditytimestamp=null;
      ServiceResponse<List<EntityCustomizationBO>> localresponse=null;

      lock(EDKMApplicationSource.Application.DBLock)
      {
        SQLite.SQLiteConnection database=EDKMApplicationSource.Application.DB;

        // Uses the same quote-doubled mandant filter as the UI customization timestamp, applied to
        // the entity customization table.
        maxvaliditytimestamp=GetMaxValidityTimestamp( database, typeof(EntityCustomizationDefBO), String.Format( "MandID='{0}'", ( mandant.BO.MandID ?? String.Empty ).Replace( "'", "''" ) ) );

        List<EntityCustomizationDefBO> customizations=database.Table<EntityCustomizationDefBO>().Where((x) => x.MandID == mandant.BO.MandID).ToList();
        if(customizations!=null)
        {
          localresponse=new ServiceResponse<List<EntityCustomizationBO>>(new List<EntityCustomizationBO>(customizations.Select((x) => new EntityCustomizationBO(x))));                            
        }
        else
        {
          return new ServiceResponse<List<EntityCustomizationBO>>(ServiceErrorCodeEnum.GeneralError);
        }
       } 

      if( EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion>=(int)ApiVersionEnum.V12 )
      { 
        if(EDKMApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
        {
          HttpMethod method=HttpMethod.Get;
          string path=String.Format( "/DACs/{0}/Mandants/{1}/Customizations", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString() );
          string urlextension=String.Empty;
          string sprachcode=EDKMApplicationSource.Application.SprachCode;
          int apilevel=12;
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
            urlextension,apilevel,
            EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvaliditytimestamp, 2, sprachcode,
            OperationTypeEnum.UICustomizationUpdate,typeof(Backend.RR.V1_Level12.UICustomizationRR), false,null, null, null, null, null, null, (maxvaliditytimestamp==null) );
        }
      }

      return localresponse;
    }
    #endregion UICustomizations

    #region Stations
    /// <summary>
    /// Returns the locally stored stations and may queue a refresh. It follows the same steps as
    /// GetHauses, with station paths, StationList as the operation and the StationRR result types.
    /// </summary>
    public async Task<ServiceResponse<List<StationBO>>> GetStations( AccountBO account, bool onlyactive )
    {
      PrepareBackendCall();

      DateTimeOffset? maxvaliditytimestamp=null;
      ServiceResponse<List<StationBO>> localresponse=null;

      List<string> mandantstoretrieve = new List<string>();

      lock(EDKMApplicationSource.Application.DBLock)
      {
        SQLite.SQLiteConnection database=EDKMApplicationSource.Application.DB;

        maxvaliditytimestamp=GetMaxValidityTimestamp( database, typeof(StationDefBO) );

        SQLite.TableQuery<StationDefBO> query=database.Table<StationDefBO>();
        if(onlyactive)
        {
          query=query.Where( (x) => x.IsActive == true );
        }
        List<StationDefBO> stations=query.ToList();
        if(stations!=null)
        {
          localresponse=new ServiceResponse<List<StationBO>>(new List<StationBO>(stations.Select((x) => new StationBO(x))));                            
        }
        else
        {
          return new ServiceResponse<List<StationBO>>(ServiceErrorCodeEnum.GeneralError);
        }

        // Only exactly V1 collects mandant IDs. Versions below V2 other than V1 reach the
        // per-mandant loop with an empty list and queue nothing.
        if(EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion==(int)ApiVersionEnum.V1)
        {
          mandantstoretrieve.AddRange( database.Table<MandantDefBO>().Select((x) => x.MandID) );
        }
      }

      if(EDKMApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
      {
        if(EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion>=(int)ApiVersionEnum.V2)
        {
          HttpMethod method=HttpMethod.Get;
          string path=String.Format( "/DACs/{0}/Stations", account.BO.DAC.EncodeURLString() );
          string urlextension=String.Empty;
          // As with Hauses, only a first load without a timestamp adds OnlyActive=true.
          if(maxvaliditytimestamp.HasValue)
            urlextension=String.Empty;
          else
            urlextension=String.Format( "OnlyActive=true" );
          string sprachcode=EDKMApplicationSource.Application.SprachCode;
          int apilevel=2;
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
            urlextension, apilevel,
            null, null, maxvaliditytimestamp, 2, sprachcode,
            OperationTypeEnum.StationList, typeof(Backend.RR.V1_Level2.StationRR), true, null, null, null, null, null, null, ( maxvaliditytimestamp == null ) );
        }
        else
        {
          foreach(string currentmandant in mandantstoretrieve)
          {
            HttpMethod method=HttpMethod.Get;
            string path=String.Format( "/DACs/{0}/Mandants/{1}/Stations", account.BO.DAC.EncodeURLString(), currentmandant.EncodeURLString() );
            string urlextension=String.Empty;
            if(maxvaliditytimestamp.HasValue)
              urlextension=String.Empty;
            else
              urlextension=String.Format( "OnlyActive=true" );
            string sprachcode=EDKMApplicationSource.Application.SprachCode;
            int apilevel=1;
            DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
              urlextension, apilevel,
              null, null, maxvaliditytimestamp, 2, sprachcode,
              OperationTypeEnum.StationList, typeof(Backend.RR.V1_Level1.StationRR), true, null, null, null, null, null, null, ( maxvaliditytimestamp == null ) );
          }
        }                       
      }
      return localresponse;
    }

    /// <summary>
    /// Queues a single-station fetch by ID when no local row has that ID, under the same conditions
    /// as ScheduleHausUpdateIfNotPresent. It does nothing for a null account, outside
    /// OccasionallyConnected mode, or below V2.
    /// </summary>
    public void ScheduleStationUpdateIfNotPresent( AccountBO account, string login, string password, int id )
    {
      if(account == null )
        return;

      PrepareBackendCall();

      if(EDKMApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
      {
        lock(EDKMApplicationSource.Application.DBLock)
        {
          if(EDKMApplicationSource.Application.DB.Table<StationDefBO>().Where((x) => x.ID == id).ToList().FirstOrDefault()==null)
          {
            if(EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion>=(int)ApiVersionEnum.V2)
            {
              HttpMethod method=HttpMethod.Get;
              string path=String.Format( "/DACs/{0}/Stations", account.BO.DAC.EncodeURLString() );
              // The station ID becomes the query filter, so ID 7 gives "ID=7".
              string urlextension=String.Format( "ID={0}", id );
              string sprachcode=EDKMApplicationSource.Application.SprachCode;
              int apilevel=2;
              DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
                urlextension, apilevel, login, password, null, 3, sprachcode,
                OperationTypeEnum.StationList, typeof(Backend.RR.V1_Level2.StationRR), true, null, null, null, null, null, null, true );
            }
          } 
        }
      }
    }

    /// <summary>
    /// Looks up one station by ID alone; the mandant is used only to build the refresh URL. A
    /// missing row returns GeneralError right away, so no server fetch is queued for it.
    /// </summary>
    public async Task<ServiceResponse<StationBO>> GetStation( AccountBO account , MandantBO mandant, int stationid )
    {
      PrepareBackendCall();

      ServiceResponse<StationBO> localresponse=null;

      lock(EDKMApplicationSource.Application.DBLock)
      {
        SQLite.SQLiteConnection database=EDKMApplicationSource.Application.DB;

        StationDefBO station=database.Table<StationDefBO>().Where((x) => x.ID == stationid ).FirstOrDefault();
        if(station!=null)
        {
          localresponse=new ServiceResponse<StationBO>(new StationBO(station));                            
        }
        else
        {
          return new ServiceResponse<StationBO>(ServiceErrorCodeEnum.GeneralError);
        }
      } 

      if(EDKMApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
      {
          HttpMethod method=HttpMethod.Get;
          // The station ID is turned into a string and URL-encoded like the other path segments.
          string path=String.Format("/DACs/{0}/Mandants/{1}/Stations/{2}", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString(), stationid.ToString().EncodeURLString() );
          string urlextension=String.Empty;
          DateTimeOffset? validitytimestamp=default(DateTimeOffset?);
          // The validity timestamp is this station's own ModifiedOn, not the table maximum that
          // the list methods use.
          validitytimestamp=localresponse.Payload.BO.ModifiedOn;
          string sprachcode=EDKMApplicationSource.Application.SprachCode;
          int apilevel=1;
          // This refresh always uses API level 1 and the per-mandant path, whatever the account's
          // MaxApiVersion.
          DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.EnqueueItem( method, path,
            urlextension, apilevel,
            EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, validitytimestamp,1, sprachcode,
            OperationTypeEnum.StationUpdate, typeof(StationRR), false, null, null, null, null, null, null, false );
      }

      return localresponse;
    }
    #endregion Stations

  }
}
