/*
 * Keeps Wunddoku, WundPhoto and Ausscheidung records in the local SQLite database and mirrors
 * changes to the server through WebQueueProcessor. Each database step runs under the shared
 * DBLock, and where a BO is built with a Pflegebericht, it gets the first Pflegebericht row whose
 * ReferenceGuid equals the record's GlobalID. Create methods only build an unsaved object with a
 * new GlobalID and ID 0, and nothing is stored until the matching Write method runs. Write methods
 * update the row found by GlobalID or insert it with a fresh negative ID. They then enqueue a POST
 * carrying the new and old JSON, followed by a GET of the list that is handed the POST's queue
 * item id. List reads in occasionally-connected mode also enqueue a GET, so newer server rows can
 * reach the local tables later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;
using SQLite;

namespace DORRIVIK.Shared.Backend
{
	public partial class CoreBackend : DORRIVIKBackendBase
	{
		

/// <summary>
/// Reads only the local table for the given bewohnerid and wundnr and queues no server request, so
/// the result holds just what earlier writes and syncs stored.
/// </summary>
public async Task<ServiceResponse<List<WunddokuBO>>> GetWunddokuListForWundNr(AccountBO account, MandantBO mandant, int bewohnerid, int wundnr)
		{	
			PrepareBackendCall();

			List<WunddokuBO> retVal = new List<WunddokuBO>();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

				List<WunddokuDefBO> items_db = db.Table<WunddokuDefBO>().Where(x => x.BewohnerID == bewohnerid && x.WundNr == wundnr).ToList();
				if (items_db != null)
				{
					foreach (WunddokuDefBO itemdef in items_db)
					{
						// ReferenceFrom is matched as well as ReferenceGuid, so a Pflegebericht
						// linked from another kind of entity with the same guid is not attached.
						string reftyp = ReferenceFromEnum.Wunddoku.GetStringValue();
						var pbs = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == itemdef.GlobalID && x.ReferenceFrom == reftyp).ToList();
					
						// Only the first matching Pflegebericht is used; with none, FirstOrDefault
						// yields null and the WunddokuBO carries no report.
						retVal.Add(new WunddokuBO(itemdef, pbs.FirstOrDefault()));

						
					}

					return new ServiceResponse<List<WunddokuBO>>(retVal);
				}
				else
					return new ServiceResponse<List<WunddokuBO>>(ServiceErrorCodeEnum.GeneralError);
			}
		}

		
/// <summary>
/// Nothing is written to the database here: ID 0 and a new GlobalID mark a draft. WriteWunddoku
/// decides between insert and update by looking up the GlobalID, not the ID.
/// </summary>
public async Task<ServiceResponse<WunddokuBO>> CreateWunddoku(AccountBO account, MandantBO mandant, int bewohnerid)
		{
			PrepareBackendCall();

			WunddokuDefBO returnVal = new WunddokuDefBO();
			
			returnVal.ID = 0;
			returnVal.GlobalID = Guid.NewGuid();
			returnVal.BewohnerID = bewohnerid;
			// Each audit and date field reads DateTimeOffset.Now separately, so the values can
			// differ by a few ticks.
			returnVal.WunddokuDatum = DateTimeOffset.Now;
			
			returnVal.GultigVonDatum = DateTimeOffset.Now;
			returnVal.IsActive = true;
			returnVal.CreatedOn = DateTimeOffset.Now;
			returnVal.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
			returnVal.ModifiedOn = DateTimeOffset.Now;
			returnVal.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;

			PflegeberichtBO pflegebericht = null;
			if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Wunddoku) == true)
			{
				// The draft report receives the record's date and its GlobalID as reference, which
				// is how the read methods later find it by ReferenceGuid.
				pflegebericht = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, returnVal.WunddokuDatum, returnVal.GlobalID, ReferenceFromEnum.Wunddoku)).Payload;
				// Copying the record's audit fields gives the report the same creator and
				// timestamps as the record it belongs to.
				pflegebericht.BO.IsActive = true;
				pflegebericht.BO.CreatedOn = returnVal.CreatedOn;
				pflegebericht.BO.CreatedBy = returnVal.CreatedBy;
				pflegebericht.BO.ModifiedOn = returnVal.ModifiedOn;
				pflegebericht.BO.ModifiedBy = returnVal.ModifiedBy;
			}
		
			// When the account setting does not ask for a report entry, pflegebericht stays null
			// and the BO is built without one.
			return new ServiceResponse<WunddokuBO>(new WunddokuBO(returnVal, pflegebericht?.BO));
		}
		
		
public async Task<ServiceResponse<WunddokuBO>> WriteWunddoku(AccountBO account, MandantBO mandant, WunddokuBO itemtowrite, Guid? serialgroupid = null)
		{
			PrepareBackendCall();
			
			WunddokuDefBO item_def = null;
			WunddokuBO oldItemBO = null;
			PflegeberichtDefBO item_def_pb = null;
			DateTimeOffset? modifiedsince;
			
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;
			
				// The stamp is read before this write touches the table. Below it chooses between
				// an incremental list GET and a first-time GET limited by OnlyActive and DateFrom.
				modifiedsince = this.GetMaxValidityTimestamp(db, typeof(WunddokuDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

				// Lookup by GlobalID is what separates update from insert; a draft from
				// CreateWunddoku has ID 0 but is found only if it was written before.
				item_def = db.Table<WunddokuDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
				if (item_def != null)
				{//Update
					PflegeberichtDefBO pb_def = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList().FirstOrDefault();
				
					// The copy is taken before Merge so oldItemBO keeps the pre-write values that
					// become the old-content JSON of the queued POST.
					oldItemBO = new WunddokuBO(item_def.Copy(), pb_def);

					item_def.Merge(itemtowrite.BO);
					item_def.IncreaseVersion();
					
					db.Update(item_def);

					// Hands the stored row's local ID back to the caller's object, which still
					// holds the ID it arrived with.
					itemtowrite.BO.ID = item_def.ID;
				}//item_def != null
				else
				{//Insert
					// Locally inserted rows get an ID below every existing one and always
					// negative. With a minimum ID of 5, newid becomes 4 and is then forced to -1;
					// with -3 it becomes -4; with an empty table it stays 0 and becomes -1.
					int newid = 0;
					WunddokuDefBO firstentry = db.Table<WunddokuDefBO>().ToList().FirstOrDefault();
					if (firstentry != null)
						newid = db.Table<WunddokuDefBO>().Min(x => x.ID) - 1;
					if (newid >= 0) newid = -1;
				
					item_def = itemtowrite.BO.Clone();
					item_def.ID = newid;
					item_def.ResetVersionInfo();
				
					//WundNr
					firstentry = db.Table<WunddokuDefBO>().ToList().FirstOrDefault();
					// WundNr is one above the highest WundNr in the whole table, not per
					// bewohnerid, with null counted as 0. Existing numbers 1, 2 and 4 give 5; an
					// empty table gives 1. The newid variable is reused for this.
					if (firstentry != null)
						newid = db.Table<WunddokuDefBO>().Max(x => x.WundNr.GetValueOrDefault()) + 1;
					else
						newid = 1;
					item_def.WundNr = newid;
				
					db.Insert(item_def);
				}
				
				// UpdateLinkedPB runs inside the same lock, so the report row re-read just below
				// already reflects this write and can be returned with the record.
				UpdateLinkedPB<WunddokuDefBO, int>(db, itemtowrite, ReferenceFromEnum.Wunddoku);
				string reftyp = ReferenceFromEnum.Wunddoku.GetStringValue();
				item_def_pb = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();

			}//lock (DORRIVIKApplicationSource.Application.DBLock)
			
			//Backend call
			var methodtype = System.Net.Http.HttpMethod.Post;
			// The request body is built from the caller's object, not from item_def, so the values
			// the caller passed are what get sent.
			var requestRR = RRFactory.GetWunddokuRR(itemtowrite);
			if (itemtowrite.Pflegebericht != null)
			{
				requestRR.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
			}

			// NewContentCreated is the old content for an insert; an update sends the serialized
			// pre-write state instead.
			String oldContent = WebQueueProcessor.NewContentCreated;
			if (oldItemBO != null)
			{
				var oldItemRR = RRFactory.GetWunddokuRR(oldItemBO);
				if (oldItemBO.Pflegebericht != null)
				{
					oldItemRR.Pflegebericht = RRFactory.GetPflegeberichtRR(oldItemBO.Pflegebericht);
				}
				oldContent = RESTUtil.SerializeToJson(oldItemRR);
			}

			string urlparam = String.Empty;
			string urlpath =
				$"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Wunddokus";
			String language = DORRIVIKApplicationSource.Application.SprachCode;
			String content = RESTUtil.SerializeToJson(requestRR);
			int apilevel = 1;
			int prio = 1;
			// The returned queue item id is passed to the follow-up list GET. When no
			// serialgroupid is given, the record's own GlobalID serves as the group.
			var queueitemidMainAdd = WebQueueProcessor.Current.EnqueueItem(
				methodtype,
				urlpath,
				urlparam,
				apilevel,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
				null,
				prio,
				language,
				OperationTypeEnum.WunddokuUpdate,
				typeof(WunddokuRR),
				false,
				null,
				content,
				oldContent,
				null,
				requestRR.GlobalID,
				(serialgroupid != null) ? serialgroupid : requestRR.GlobalID,
				false);
			
			
			//full list call
			urlpath = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())}/Wunddokus";
			// If earlier rows exist (modifiedsince set), the GET carries no query and passes the
			// stamp. Otherwise it asks for active rows from UTC midnight MOB_DaysGeneralPast days
			// back; with 7, the window starts seven UTC midnights before today's.
			if (modifiedsince.HasValue) urlparam = String.Empty;
			else urlparam = String.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));

			// This GET receives queueitemidMainAdd from the POST above and always passes true as
			// its last argument.
			WebQueueProcessor.Current.EnqueueItem(
				System.Net.Http.HttpMethod.Get,
				urlpath,
				urlparam,
				apilevel,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
				modifiedsince,
				prio,
				language,
				OperationTypeEnum.WunddokuList,
				typeof(WunddokuRR),
				true,
				null,
				null,
				null,
				queueitemidMainAdd,
				null,
				null,
				true);
			
			// Returns the row as stored locally, after Merge or Clone, together with the report
			// row read back under the lock.
			return new ServiceResponse<WunddokuBO>(new WunddokuBO(item_def, item_def_pb));
		}
		
/// <summary>
/// Photos match either by WundNr or by WundGUID, so photos whose wound has no server number yet are
/// still found through the wound's GlobalID.
/// </summary>
public async Task<ServiceResponse<List<WundPhotoBO>>> GetWundPhotoList(AccountBO account, MandantBO mandant, int bewohnerid, int wundnr, Guid wundguid, bool onlyactive)
		{	
			PrepareBackendCall();

			DateTimeOffset? modifiedsince = null;

			List<WundPhotoBO> retVal = new List<WundPhotoBO>();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

				// The stamp filter repeats the query's condition as SQL text, including the
				// wundguid comparison, so both cover the same rows.
				modifiedsince = this.GetMaxValidityTimestamp(db, typeof(WundPhotoDefBO), $"BewohnerID={bewohnerid} AND (WundNr={wundnr} OR WundGUID='{wundguid}')");
				
				
				var itemquery = db.Table<WundPhotoDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.WundNr == wundnr || x.WundGUID == wundguid));
				if (onlyactive) itemquery = itemquery.Where(x => x.IsActive);
				IEnumerable<WundPhotoDefBO> items_db = itemquery.ToList();
				
				if (items_db != null)
				{
					foreach (WundPhotoDefBO itemdef in items_db)
					{
						retVal.Add(new WundPhotoBO(itemdef));
					}
				}//items_db != null
			}//lock (DORRIVIKApplicationSource.Application.DBLock)
			
			
			ServiceResponse<List<WundPhotoBO>> returnval = new ServiceResponse<List<WundPhotoBO>>(retVal);

			//onlinestuff
			if (DORRIVIKApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected&&wundnr>0)
			{
				var methodtype = System.Net.Http.HttpMethod.Get;
				string urlpath = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/WundPhotos";
				string urlparam = String.Empty;
				// WundNr is always sent. OnlyActive and a DateFrom window of MOB_DaysWundPhotoPast
				// days are added only when no local rows have a stamp yet.
				if (modifiedsince.HasValue) urlparam = $"WundNr={wundnr}";
				else urlparam = String.Format("WundNr={0}&OnlyActive=true&DateFrom={1:O}", wundnr, DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysWundPhotoPast));
				String language = DORRIVIKApplicationSource.Application.SprachCode;
				int apilevel = 1;
				int prio = 1;
				WebQueueProcessor.Current.EnqueueItem(
					methodtype,
					urlpath,
					urlparam,
					apilevel,
					DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
					DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
					modifiedsince,
					prio,
					language,
					OperationTypeEnum.WundPhotoList,
					typeof(WundPhotoRR),
					true,
					null,
					null,
					null,
					null,
					null,
					null,
					!modifiedsince.HasValue);
			}
			// The list returned is the local one built above; the queued GET does not change it.
			return returnval;
		}
		
		
/// <summary>
/// The draft has no BewohnerID, WundNr or WundGUID. WriteWundPhoto uses all three for its stamp
/// filter, the wound lookup and the list URL, so the caller has to set them first.
/// </summary>
public async Task<ServiceResponse<WundPhotoBO>> CreateWundPhoto(AccountBO account, MandantBO mandant)
		{
			PrepareBackendCall();

			WundPhotoBO returnVal = new WundPhotoBO(new WundPhotoDefBO() { 
			                                        	
				ID = 0,
				GlobalID = Guid.NewGuid(),
				Bezeichnung = null,
				IsActive = true,
				CreatedOn = DateTimeOffset.Now,
				CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID,
				ModifiedOn = DateTimeOffset.Now,
				ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID
			});
			
			return new ServiceResponse<WundPhotoBO>(returnVal);
		}
		
public async Task<ServiceResponse<WundPhotoBO>> WriteWundPhoto(AccountBO account, MandantBO mandant, WundPhotoBO itemtowrite, Guid? serialgroupid = null)
		{
			PrepareBackendCall();

			WundPhotoDefBO item_def = null;
			WundPhotoBO oldItemBO = null;
			int? woundnr = null;

			DateTimeOffset? modifiedsince;
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;
			
				// Keyed on BewohnerID and WundNr, unlike GetWundPhotoList, which also matches by
				// WundGUID.
				modifiedsince = this.GetMaxValidityTimestamp(db, typeof(WundPhotoDefBO), $"BewohnerID={itemtowrite.BO.BewohnerID} AND WundNr={itemtowrite.BO.WundNr}");
				
				item_def = db.Table<WundPhotoDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
				if (item_def != null)
				{//Update
					PflegeberichtDefBO pb_def = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList().FirstOrDefault();
					// Copied before Merge so the old-content JSON shows the photo as it was before
					// this write.
					oldItemBO = new WundPhotoBO(item_def.Copy());

					item_def.Merge(itemtowrite.BO);
					item_def.IncreaseVersion();
					
					db.Update(item_def);

					itemtowrite.BO.ID = item_def.ID;
				}//item_def != null
				else
				{//Insert
					// Same negative-ID scheme as for Wunddoku inserts; photos get no number of
					// their own here.
					int newid = 0;
					WundPhotoDefBO firstentry = db.Table<WundPhotoDefBO>().ToList().FirstOrDefault();
					if (firstentry != null)
						newid = db.Table<WundPhotoDefBO>().Min(x => x.ID) - 1;
					if (newid >= 0) newid = -1;
				
					item_def = itemtowrite.BO.Clone();
					item_def.ID = newid;
					item_def.ResetVersionInfo();
				
					db.Insert(item_def);
				}

				// The wound's number is the server's once the server has stored the wound (positive
				// ID); before that the photo goes up without one, and the server gives it the number
				// of the wound its WundGUID names.
				var wundguid = itemtowrite.BO.WundGUID;
				var wound = db.Table<WunddokuDefBO>().Where(x => x.GlobalID == wundguid).FirstOrDefault();
				// A wound with ID 12 and WundNr 3 gives 3, and one with ID -2 gives 0. If no wound
				// has that GlobalID, woundnr stays null and the request keeps the WundNr from the
				// caller's object.
				if (wound != null) woundnr = wound.ID > 0 ? wound.WundNr.GetValueOrDefault() : 0;
			}//lock (DORRIVIKApplicationSource.Application.DBLock)
			
			//Backend call
			var methodtype = System.Net.Http.HttpMethod.Post;
			var requestRR = RRFactory.GetWundPhotoRR(itemtowrite);
			if (woundnr.HasValue) requestRR.WundNr = woundnr.Value;

			String oldContent = WebQueueProcessor.NewContentCreated;
			if (oldItemBO != null)
				oldContent = RESTUtil.SerializeToJson(RRFactory.GetWundPhotoRR(oldItemBO));

			string urlparam = String.Empty;
			string urlpath =
				$"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/WundPhotos";
			String language = DORRIVIKApplicationSource.Application.SprachCode;
			String content = RESTUtil.SerializeToJson(requestRR);
			int apilevel = 1;
			int prio = 1;
			// The serial group falls back to the wound's GlobalID (WundGUID), the same value
			// WriteWunddoku uses for the wound itself when it is given no serialgroupid.
			var queueitemidMainAdd = WebQueueProcessor.Current.EnqueueItem(
				methodtype,
				urlpath,
				urlparam,
				apilevel,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
				null,
				prio,
				language,
				OperationTypeEnum.WundPhotoUpdate,
				typeof(WundPhotoRR),
				false,
				null,
				content,
				oldContent,
				null,
				requestRR.GlobalID,
				serialgroupid != null ? serialgroupid : requestRR.WundGUID,
				false);


			// Binary content is queued only when Content is non-empty. The binary record takes the
			// photo's GlobalID, and its write receives the POST's queue id.
			if (!String.IsNullOrEmpty(itemtowrite.Content))
			{
				var binDataWrap = (await CreateBinaryData(account, mandant)).Payload;
				binDataWrap.BO.GlobalID = item_def.GlobalID;
				binDataWrap.BO.DataType = EnumBinaryDataType.WundPhoto;
				var writeBinDataRes = await WriteBinaryData(account, mandant, binDataWrap, itemtowrite.Content, itemtowrite.ThumbContent, queueitemidMainAdd, serialgroupid != null ? serialgroupid : requestRR.WundGUID);
				// From here on queueitemidMainAdd holds the id returned by WriteBinaryData, so the
				// list GET below is given that id instead of the POST's.
				queueitemidMainAdd = writeBinDataRes.Payload;
			}

			
			//full list call
			urlpath = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/WundPhotos";
			urlparam = String.Format("WundNr={0}", RESTUtil.EncodeURLString(itemtowrite.BO.WundNr.ToString()));
			// The list URL uses the caller's WundNr, not the woundnr worked out from the wound row
			// above.
			if (modifiedsince.HasValue) urlparam = String.Format("WundNr={0}", RESTUtil.EncodeURLString(itemtowrite.BO.WundNr.ToString()));
			else urlparam = String.Format("WundNr={0}&OnlyActive=true&DateFrom={1:O}", RESTUtil.EncodeURLString(itemtowrite.BO.WundNr.ToString()), DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysWundPhotoPast));

			WebQueueProcessor.Current.EnqueueItem(
				System.Net.Http.HttpMethod.Get,
				urlpath,
				urlparam,
				apilevel,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
				modifiedsince,
				prio,
				language,
				OperationTypeEnum.WundPhotoList,
				typeof(WundPhotoRR),
				true,
				null,
				null,
				null,
				queueitemidMainAdd,
				null,
				null,
				true);
			
			// Returns the stored photo row; the binary content passed in Content is not part of
			// the returned BO.
			return new ServiceResponse<WundPhotoBO>(new WundPhotoBO(item_def));
		}
		
		
/// <summary>
/// Reads local rows within a date window and, in occasionally-connected mode, also queues a server
/// GET for the same bewohnerid.
/// </summary>
public async Task<ServiceResponse<List<AusscheidungBO>>> GetAusscheidungList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
		{	
			PrepareBackendCall();

			DateTimeOffset? modifiedsince = null;

			List<AusscheidungBO> retVal = new List<AusscheidungBO>();

			// Subtracts whole days from the current local time without truncating to midnight:
			// with 14, the window starts exactly 14×24 hours ago, while the server query below
			// starts at a UTC midnight.
			var datefrom = DateTimeOffset.Now - new TimeSpan(DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);
			
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

				modifiedsince = this.GetMaxValidityTimestamp(db, typeof(AusscheidungDefBO), $"BewohnerID={bewohnerid}");
				
				
				// Rows with a negative ID, which local inserts assign, are kept whatever their
				// AusscheidungDatum, so records created on the device stay visible.
				var itemquery = db.Table<AusscheidungDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.AusscheidungDatum >= datefrom || x.ID < 0));
				if (onlyactive) itemquery = itemquery.Where(x => x.IsActive);
				IEnumerable<AusscheidungDefBO> items_db = itemquery.ToList();
				
				if (items_db != null)
				{
					foreach (AusscheidungDefBO itemdef in items_db)
					{
						// As in the Wunddoku list, only reports whose ReferenceFrom is the
						// Ausscheidung marker are attached.
						string reftyp = ReferenceFromEnum.Ausscheidung.GetStringValue();
						var pbs = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == itemdef.GlobalID && x.ReferenceFrom == reftyp).ToList();
						
						retVal.Add(new AusscheidungBO(itemdef, pbs.FirstOrDefault()));
					}
				}//items_db != null
			}//lock (DORRIVIKApplicationSource.Application.DBLock)
			
			ServiceResponse<List<AusscheidungBO>> returnval = new ServiceResponse<List<AusscheidungBO>>(retVal);

			//onlinestuff
			if (DORRIVIKApplicationSource.Application.WebQueueOperationMode==ConnectionModeEnum.OccasionallyConnected)
			{
				var methodtype = System.Net.Http.HttpMethod.Get;
				string urlpath = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Ausscheidungs";
				string urlparam = String.Empty;
				
				// No query when local rows already have a stamp; otherwise a first fetch of active
				// rows from UTC midnight MOB_DaysGeneralPast days back.
				if (modifiedsince.HasValue) urlparam = String.Empty;
				else urlparam = String.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
				var language = DORRIVIKApplicationSource.Application.SprachCode;
				int apilevel = 1;
				int prio = 1;
				WebQueueProcessor.Current.EnqueueItem(
					methodtype,
					urlpath,
					urlparam,
					apilevel,
					DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
					DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
					modifiedsince,
					prio,
					language,
					OperationTypeEnum.AusscheidungList,
					typeof(AusscheidungRR),
					true,
					null,
					null,
					null,
					null,
					null,
					null,
					!modifiedsince.HasValue);
			}
			return returnval;
		}
		
/// <summary>
/// Local lookup only. An unknown globalid gives a GeneralError response instead of a null payload.
/// </summary>
public async Task<ServiceResponse<AusscheidungBO>> GetAusscheidung(AccountBO account, MandantBO mandant, Guid globalid)
		{	
			PrepareBackendCall();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

				AusscheidungDefBO item_def = db.Table<AusscheidungDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
				if (item_def != null)
				{
					string reftyp = ReferenceFromEnum.Ausscheidung.GetStringValue();
					var pbs = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList();

					return new ServiceResponse<AusscheidungBO>(new AusscheidungBO(item_def, pbs.FirstOrDefault()));
				}
				else
					return new ServiceResponse<AusscheidungBO>(ServiceErrorCodeEnum.GeneralError);
			}
		}

		
/// <summary>
/// Builds an unsaved draft the same way CreateWunddoku does, but without a validity date and
/// without a number.
/// </summary>
public async Task<ServiceResponse<AusscheidungBO>> CreateAusscheidung(AccountBO account, MandantBO mandant, int bewohnerid)
		{
			PrepareBackendCall();

			AusscheidungDefBO returnVal = new AusscheidungDefBO();
			
			returnVal.ID = 0;
			returnVal.GlobalID = Guid.NewGuid();
			returnVal.BewohnerID = bewohnerid;
			returnVal.AusscheidungDatum = DateTimeOffset.Now;
			
			returnVal.IsActive = true;
			returnVal.CreatedOn = DateTimeOffset.Now;
			returnVal.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
			returnVal.ModifiedOn = DateTimeOffset.Now;
			returnVal.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;

			PflegeberichtBO pflegebericht = null;
			if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Ausscheidung) == true)
			{
				// The report gets the record's AusscheidungDatum and GlobalID, which
				// GetAusscheidung and GetAusscheidungList later match by ReferenceGuid.
				pflegebericht = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, returnVal.AusscheidungDatum, returnVal.GlobalID, ReferenceFromEnum.Ausscheidung)).Payload;
				pflegebericht.BO.IsActive = true;
				pflegebericht.BO.CreatedOn = returnVal.CreatedOn;
				pflegebericht.BO.CreatedBy = returnVal.CreatedBy;
				pflegebericht.BO.ModifiedOn = returnVal.ModifiedOn;
				pflegebericht.BO.ModifiedBy = returnVal.ModifiedBy;
			}
		
			// pflegebericht?.BO is null when the account setting does not request a report entry.
			return new ServiceResponse<AusscheidungBO>(new AusscheidungBO(returnVal, pflegebericht?.BO));
		}
		
	}
}
