/*
 * Reads, creates and writes a resident's doctor findings (ArztBefund), directives (Verfugung) and
 * external documents (ExtDokument) against the local SQLite database first, and then queues the
 * matching server calls. The Get methods read one row by GlobalID under the shared DBLock. The
 * Create methods build an in-memory object with a new GlobalID and audit fields, and store
 * nothing. The Write methods update the row if its GlobalID is already stored, or insert it under
 * a negative local ID. They then enqueue a POST of the caller's object and a GET list refresh for
 * the resident that is passed the POST's queue item id. WriteVerfugung writes its attached
 * ExtDokument first, through WriteExtDokument.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using SQLite;
using System.Net.Http;
using System.Collections.Generic;


namespace DORRIVIK.Shared.Backend
{
    
    public partial class CoreBackend : DORRIVIKBackendBase
    {
		/// <summary>
		/// Looks the row up by GlobalID and pairs it with the first Pflegebericht row whose
		/// ReferenceGuid is that GlobalID and whose ReferenceFrom is the ArztBefund reference
		/// string. If no report is linked, that part is null. If no row matches, a GeneralError
		/// response is returned.
		/// </summary>
		public async Task<ServiceResponse<ArztBefundBO>> GetArztBefund(AccountBO account, MandantBO mandant, Guid globalid)
		{
			PrepareBackendCall();

			// All reads and writes on the shared connection in these methods take this same lock.
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var item_def = DORRIVIKApplicationSource.Application.DB.Table<ArztBefundDefBO>().Where(x => x.GlobalID == globalid)?.FirstOrDefault();
				if (item_def != null)
				{
					// ReferenceFrom is stored as a string, so the enum is converted before it is
					// used in the query condition.
					var reftyp = (ReferenceFromEnum.ArztBefund).GetStringValue();
					var items = DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp)?.ToList();
					var pbitem = items?.FirstOrDefault();

					return new ServiceResponse<ArztBefundBO>(new ArztBefundBO(item_def, pbitem));
				}
				else
					return new ServiceResponse<ArztBefundBO>(ServiceErrorCodeEnum.GeneralError);
			}
		}

		/// <summary>
		/// Builds the finding only in memory, with ID 0 and the current user and time as creator
		/// and modifier. WriteArztBefund later decides between insert and update by GlobalID, not
		/// by this ID.
		/// </summary>
		public async Task<ServiceResponse<ArztBefundBO>> CreateArztBefund(AccountBO account, MandantBO mandant, int bewohnerid)
		{
			PrepareBackendCall();

			ArztBefundDefBO item_def = new ArztBefundDefBO();
			item_def.ID = 0;
			item_def.GlobalID = Guid.NewGuid();
			item_def.BewohnerID = bewohnerid;

			item_def.ArztBefundDatum = DateTimeOffset.Now;

			item_def.IsActive = true;
			item_def.CreatedOn = DateTimeOffset.Now;
			item_def.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
			item_def.ModifiedOn = DateTimeOffset.Now;
			item_def.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
			
			PflegeberichtBO pb_item = null;
			// A linked Pflegebericht is created only when the account setting for ArztBefund
			// entries is true. An unset setting counts as false because of GetValueOrDefault.
			if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.ArztBefund).GetValueOrDefault())
			{
				pb_item = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, item_def.ArztBefundDatum, item_def.GlobalID, ReferenceFromEnum.ArztBefund)).Payload;
				// The report takes over the finding's audit values, so both carry the same creator
				// and timestamps.
				pb_item.BO.IsActive = true;
				pb_item.BO.CreatedOn = item_def.CreatedOn;
				pb_item.BO.CreatedBy = item_def.CreatedBy;
				pb_item.BO.ModifiedOn = item_def.ModifiedOn;
				pb_item.BO.ModifiedBy = item_def.ModifiedBy;
			}

			return new ServiceResponse<ArztBefundBO>(new ArztBefundBO(item_def, pb_item?.BO));
		}

		/// <summary>
		/// Works in three steps: update or insert the local row under the lock, sync the linked
		/// report, then enqueue the POST and the GET refresh outside the lock.
		/// </summary>
		public async Task<ServiceResponse<ArztBefundBO>> WriteArztBefund(AccountBO account, MandantBO mandant, ArztBefundBO itemtowrite, Guid? serialgroupid = null)
		{
			PrepareBackendCall();

			ArztBefundBO itemtocompare = null;
			ArztBefundDefBO item_def = null;
			PflegeberichtDefBO pb_def = null;

			DateTimeOffset? modifiedsince = null;
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				// Zeitpunkt, an dem sich der lokale Datenbestand aufgrund der letzten Abfrage befindet:
				modifiedsince = GetMaxValidityTimestamp(DORRIVIKApplicationSource.Application.DB, typeof(ArztBefundDefBO), $"BewohnerID={itemtowrite.BewohnerID}");
				
				item_def = DORRIVIKApplicationSource.Application.DB.Table<ArztBefundDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID)?.FirstOrDefault();
				if (item_def != null)
				{
					// Falls die ID bereits an einem Objekt hängt, ist es bereits in der lokalen DB vorhanden
					// und muss geändert werden.

					// Inhalt für den Vergleich merken
					var linked_pb = DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID)?.ToList()?.FirstOrDefault();
					// The snapshot is taken before Merge changes item_def, so the undo content
					// below holds the state before this write. This lookup matches the report by
					// ReferenceGuid only.
					itemtocompare = new ArztBefundBO(item_def.Copy(), linked_pb);

					item_def.Merge(itemtowrite.BO);
					item_def.IncreaseVersion();
					DORRIVIKApplicationSource.Application.DB.Update(item_def);

					// The caller's object gets the ID of the stored row, so it matches the local
					// record it was merged into.
					itemtowrite.BO.ID = item_def.ID;
				}
				else
				{
					// Falls die GlobalID noch nicht in der DB vorhanden ist, 
					// können alle Attribute - bis auf Version - übernommen werden.

					// Die ID muss immer ungleich der eines lokalen Objekts sein, sonst wird dessen
					// Inhalt überschrieben.
					int new_id = 0;
					// The new ID is one below the smallest existing ID and is capped at -1. For
					// example, stored IDs {5, 12} give 4, which becomes -1. Stored IDs {-3, 7}
					// give -4. An empty table keeps 0, which becomes -1.
					if (DORRIVIKApplicationSource.Application.DB.Table<ArztBefundDefBO>().ToList()?.FirstOrDefault() != null)
						new_id = DORRIVIKApplicationSource.Application.DB.Table<ArztBefundDefBO>().Min(x => x.ID) - 1;

					if (new_id >= 0)
						new_id = -1;

					// The inserted row takes every attribute of the caller's object except the ID
					// and the version info.
					item_def = itemtowrite.BO.Clone();
					item_def.ID = new_id;
					item_def.ResetVersionInfo();

					DORRIVIKApplicationSource.Application.DB.Insert(item_def);
				}

				// After the finding is stored, the linked report is synced, and pb_def is read
				// again so that the returned object reflects the stored report.
				UpdateLinkedPB(DORRIVIKApplicationSource.Application.DB, itemtowrite, ReferenceFromEnum.ArztBefund);
				string reftyp = ReferenceFromEnum.ArztBefund.GetStringValue();
				pb_def = DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
			}


			var method = HttpMethod.Post;

			// The payload is built from the caller's object, not from the merged item_def.
			var rr_item = RRFactory.GetArztBefundRR(itemtowrite);
			if (itemtowrite.Pflegebericht != null)
				rr_item.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);

			// For a new item, the undo content is the NewContentCreated marker. For an existing
			// item, it is the JSON of the snapshot taken before the merge.
			var undocontent = WebQueueProcessor.NewContentCreated;

			if (itemtocompare != null)
			{
				var rr_itemcompare = RRFactory.GetArztBefundRR(itemtocompare);
				if (itemtocompare.Pflegebericht != null)
					rr_itemcompare.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtocompare.Pflegebericht);

				undocontent = RESTUtil.SerializeToJson(rr_itemcompare);
			}
			var query = string.Empty;

			// The POST goes to the mandant-level collection, and the DAC and MandID are
			// URL-encoded as path segments.
			var requesturl_mandant = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/ArztBefunds";
			var language = DORRIVIKApplicationSource.Application.SprachCode;
			var content = RESTUtil.SerializeToJson(rr_item);
			var apilevel = 1;
			var prio = 1;
			// The returned queue item id is passed to the follow-up GET below. serialgroupid is
			// passed through unchanged from the caller.
			var queueitemid = WebQueueProcessor.Current.EnqueueItem(method, requesturl_mandant, query
					, apilevel
					, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login
					, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password
					, null
					, prio
					, language
					, OperationTypeEnum.ArztBefundUpdate
					, typeof(ArztBefundRR)
					, false
					, null
					, content
					, undocontent
					, null
					, rr_item.GlobalID
					, serialgroupid
					, false);

			// Aktuelle Inhalte der Datenbank holen
			var requesturl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())}/ArztBefunds";
			// When the resident has no validity timestamp yet, the refresh asks for active items
			// from UTC midnight MOB_DaysGeneralPast days ago, formatted with "O". For example, a
			// setting of 30 gives midnight UTC thirty days before today. Otherwise the query is
			// empty and modifiedsince is passed to the queue instead.
			if (modifiedsince == null)
				query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays((-1) * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
			else
				query = string.Empty;

			// The resident-level list refresh is enqueued after the POST and is given that POST's
			// queue item id.
			WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, requesturl, query
				, apilevel
				, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login
				, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password
				, modifiedsince
				, prio
				, language
				, OperationTypeEnum.ArztBefundList
				, typeof(RR.V1_Level1.ArztBefundRR)
				, true
				, null
				, null
				, null
				, queueitemid, null, null, true);

			// The response wraps the stored row (merged or inserted) and the reread report, not
			// the caller's object.
			return new ServiceResponse<ArztBefundBO>(new ArztBefundBO(item_def, pb_def));
		}

		// GetVerfugungList: built once, in CoreBackend.SchmerzprotVerfugungVerordnungWunddokuLists.cs (the fuller copy, with the web-queue refresh).

		public async Task<ServiceResponse<VerfugungBO>> GetVerfugung(AccountBO account, MandantBO mandant, Guid globalid)
		{
			// Returns only the directive row. No linked report is looked up here, unlike
			// GetArztBefund.
			PrepareBackendCall();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var item_def = DORRIVIKApplicationSource.Application.DB.Table<VerfugungDefBO>().Where(x => x.GlobalID == globalid)?.FirstOrDefault();
				if (item_def != null)
					return new ServiceResponse<VerfugungBO>(new VerfugungBO(item_def));
				else
					return new ServiceResponse<VerfugungBO>(ServiceErrorCodeEnum.GeneralError);
			}
		}

		/// <summary>
		/// Builds the directive in memory with Von set to now. No Pflegebericht is created, and
		/// nothing is stored.
		/// </summary>
		public async Task<ServiceResponse<VerfugungBO>> CreateVerfugung(AccountBO account, MandantBO mandant, int bewohnerid)
		{
			PrepareBackendCall();

			VerfugungDefBO item_def = new VerfugungDefBO();
			item_def.ID = 0;
			item_def.GlobalID = Guid.NewGuid();
			item_def.BewohnerID = bewohnerid;
			item_def.Von = DateTimeOffset.Now;

			item_def.IsActive = true;
			item_def.CreatedOn = DateTimeOffset.Now;
			item_def.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
			item_def.ModifiedOn = DateTimeOffset.Now;
			item_def.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;

			return new ServiceResponse<VerfugungBO>(new VerfugungBO(item_def));
		}

		/// <summary>
		/// When a document is attached, it is written first. If that write reports an error, the
		/// method returns that error code and message before anything about the directive is
		/// changed.
		/// </summary>
		public async Task<ServiceResponse<VerfugungBO>> WriteVerfugung(AccountBO account, MandantBO mandant, VerfugungBO itemtowrite, ExtDokumentBO extdokument, string doccontent, Guid? serialgroupid = null)
		{
			if (extdokument != null)
			{
				var saveresult = await WriteExtDokument(account, mandant, extdokument, doccontent);
				if (saveresult == null || saveresult.HasError)
					return new ServiceResponse<VerfugungBO>(saveresult.ErrorCode, saveresult.ErrorMessage);
			}

			PrepareBackendCall();

			VerfugungBO itemtocompare = null;

			VerfugungDefBO item_def = null;
			// Unlike WriteArztBefund and WriteExtDokument, this method enqueues both server calls
			// while still holding the database lock.
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				// Zeitpunkt, an dem sich der lokale Datenbestand aufgrund der letzten Abfrage befindet:
				var modifiedsince = GetMaxValidityTimestamp(DORRIVIKApplicationSource.Application.DB, typeof(VerfugungDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

				item_def = DORRIVIKApplicationSource.Application.DB.Table<VerfugungDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID)?.FirstOrDefault();
				if (item_def != null)
				{
					// Falls die ID bereits an einem Objekt hängt, ist es bereits in der lokalen DB vorhanden
					// und muss geändert werden.
					itemtocompare = new VerfugungBO(item_def.Copy());

					item_def.Merge(itemtowrite.BO);
					item_def.IncreaseVersion();
					DORRIVIKApplicationSource.Application.DB.Update(item_def);

					itemtowrite.BO.ID = item_def.ID;
				}
				else
				{
					// Falls die GlobalID noch nicht in der DB vorhanden ist, 
					// können alle Attribute - bis auf Version - übernommen werden.

					// Die ID muss immer ungleich der eines lokalen Objekts sein, sonst wird dessen
					// Inhalt überschrieben.
					int new_id = 0;
					if (DORRIVIKApplicationSource.Application.DB.Table<VerfugungDefBO>().ToList()?.FirstOrDefault() != null)
						new_id = DORRIVIKApplicationSource.Application.DB.Table<VerfugungDefBO>().Min(x => x.ID) - 1;

					if (new_id >= 0)
						new_id = -1;

					item_def = itemtowrite.BO.Clone();
					item_def.ID = new_id;
					item_def.ResetVersionInfo();

					DORRIVIKApplicationSource.Application.DB.Insert(item_def);
				}

				// Only an active directive updates the resident's REA flag. The Reanimation lookup
				// entry is found by ReanimationID: "YES" sets true, "NO" sets false, and any other
				// value sets null. Nothing changes when either the resident row or the lookup
				// entry is missing.
				if (item_def.IsActive == true)
				{
					var reaitem = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Reanimation)?.FirstOrDefault(x => x.BO.ID == item_def.ReanimationID);
					var bewohner_def = DORRIVIKApplicationSource.Application.DB.Table<BewohnerDefBO>().Where(x => x.ID == item_def.BewohnerID)?.FirstOrDefault();
					if (bewohner_def != null && reaitem != null)
					{
						if (reaitem.BO.ValueName == "YES")
							bewohner_def.REA = true;
						else if (reaitem.BO.ValueName == "NO")
							bewohner_def.REA = false;
						else
							bewohner_def.REA = null;

						DORRIVIKApplicationSource.Application.DB.Update(bewohner_def);

						// After the resident row is stored, a change event carrying the updated
						// BewohnerBO is fired so that listeners can pick up the new REA value.
						EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs() { ChangedBOs = new List<object>() { new BewohnerBO(bewohner_def) } });
					}
				}

				var method = HttpMethod.Post;

				var rr_item = RRFactory.GetVerfugungRR(itemtowrite);

				var undocontent = WebQueueProcessor.NewContentCreated;
				if (itemtocompare != null)
					undocontent = RESTUtil.SerializeToJson(RRFactory.GetVerfugungRR(itemtocompare));

				var query = string.Empty;

				var requesturl_mandant = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Verfugungs";
				var language = DORRIVIKApplicationSource.Application.SprachCode;
				var content = RESTUtil.SerializeToJson(rr_item);
				var apilevel = 1;
				var prio = 1;
				var queueitemid = WebQueueProcessor.Current.EnqueueItem(method, requesturl_mandant, query
						, apilevel
						, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login
						, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password
						, null
						, prio
						, language
						, OperationTypeEnum.VerfugungUpdate
						, typeof(VerfugungRR)
						, false
						, null
						, content
						, undocontent
						, null
						, rr_item.GlobalID
						, serialgroupid
						, false);


				// Aktuelle Inhalte der Datenbank holen
				var requesturl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())}/Verfugungs";
				// As in WriteArztBefund, a missing timestamp switches the refresh to a
				// date-limited query of active items only.
				if (modifiedsince == null)
					query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays((-1) * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
				else
					query = string.Empty;

				WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, requesturl, query
					, apilevel
					, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login
					, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password
					, modifiedsince
					, prio
					, language
					, OperationTypeEnum.VerfugungList
					, typeof(RR.V1_Level1.VerfugungRR)
					, true
					, null
					, null
					, null
					, queueitemid, null, null, true);
			}

			return new ServiceResponse<VerfugungBO>(new VerfugungBO(item_def));
		}

		/// <summary>
		/// Builds a raw SQL condition. For example, bewohnerid 7, onlyactive true and a category
		/// lookup ID of 3 give "BewohnerID=7 and IsActive=1 and DokumentKategorieID=3". With
		/// onlyactive false, the IsActive clause is left out.
		/// </summary>
		public async Task<ServiceResponse<List<ExtDokumentBO>>> GetExtDokumentList(AccountBO account, MandantBO mandant, int bewohnerid
			, bool onlyactive, EnumDokumentKategorie dokkat)
		{
			PrepareBackendCall();

			var rawcond = $"BewohnerID={bewohnerid}";

			if (onlyactive == true)
				rawcond += $" and IsActive={(onlyactive ? 1 : 0)}";

			// Den LookUp holen
			var lkdok = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.DokumentKategorie)?.FirstOrDefault(x => x.BO.ValueName == dokkat.GetStringValue());
			// If the category is not in the lookup cache, an exception is thrown instead of
			// returning an unfiltered list.
			if (lkdok != null)
				rawcond += $" and DokumentKategorieID={lkdok.BO.ID}";
			else
				throw new Exception("Dokumentkategorie kann nicht gelesen werden.");

			var value = GetLocalList<ExtDokumentDefBO, ExtDokumentBO>(DORRIVIKApplicationSource.Application.DB, rawcond);

			return new ServiceResponse<List<ExtDokumentBO>>(value);
		}

		/// <summary>
		/// Reads the local rows of TDef that match the SQL condition and wraps each one in TBO,
		/// whose constructor takes the TDef row.
		/// </summary>
		private List<TBO> GetLocalList<TDef, TBO>(SQLiteConnection db, string where) where TDef : new()
		{
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				// The table name comes from the SQLite-net mapping of TDef. Each row is passed to
				// TBO's constructor through Activator, which throws at run time if TBO has no
				// public constructor that accepts that row.
				TableMapping mapping = db.GetMapping(typeof(TDef));
				return db.Query<TDef>($"SELECT * FROM \"{mapping.TableName}\" WHERE {where}").Select(x => (TBO)Activator.CreateInstance(typeof(TBO), x)).ToList();
			}
		}

		public async Task<ServiceResponse<ExtDokumentBO>> GetExtDokument(AccountBO account, MandantBO mandant, Guid extdokid)
		{
			PrepareBackendCall();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				// Ein Dokument steht bereits zum öffnen bereit, wenn es nur die Grunddaten ohne die Datei gibt.
				var item_def = DORRIVIKApplicationSource.Application.DB.Table<ExtDokumentDefBO>().Where(x => x.GlobalID == extdokid)?.FirstOrDefault();
				if (item_def != null)
				{
					var info = new ExtDokumentBO(item_def);
					// Whether the file content is already local is decided by counting
					// BinaryDataDefBO rows whose GlobalID equals the document's GlobalID as a
					// string.
					var rowcount = DORRIVIKApplicationSource.Application.DB.ExecuteScalar<int>("SELECT Count(*) FROM BinaryDataDefBO WHERE GlobalID=?", item_def.GlobalID.ToString());
					if (rowcount > 0)
						info.HasContentInLocalDB = true;
					else
						info.HasContentInLocalDB = false;

					return new ServiceResponse<ExtDokumentBO>(info);
				}
				else
					return new ServiceResponse<ExtDokumentBO>(ServiceErrorCodeEnum.GeneralError);
			}
		}

		/// <summary>
		/// Builds the document in memory with ReadOnly set and no local content. If the category
		/// lookup fails, DokumentKategorieID is set to null instead of an exception being thrown.
		/// </summary>
		public async Task<ServiceResponse<ExtDokumentBO>> CreateExtDokument(AccountBO account, MandantBO mandant, int bewohnerid, EnumDokumentKategorie dokkat)
		{
			PrepareBackendCall();

			ExtDokumentDefBO item_def = new ExtDokumentDefBO();
			item_def.ID = 0;
			item_def.GlobalID = Guid.NewGuid();
			item_def.BewohnerID = bewohnerid;
			item_def.DokumentDatum = DateTimeOffset.Now;
			item_def.ReadOnly = true;

			var lkdok = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.DokumentKategorie)?.FirstOrDefault(x => x.BO.ValueName == dokkat.GetStringValue());
			if (lkdok != null)
				item_def.DokumentKategorieID = lkdok.BO.ID;
			else
				item_def.DokumentKategorieID = null;

			item_def.IsActive = true;
			item_def.CreatedOn = DateTimeOffset.Now;
			item_def.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
			item_def.ModifiedOn = DateTimeOffset.Now;
			item_def.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;

			return new ServiceResponse<ExtDokumentBO>(new ExtDokumentBO(item_def) { HasContentInLocalDB = false });
		}

		/// <summary>
		/// Follows the same local update-or-insert and queue pattern as the other writes.
		/// doccontent is optional, and an empty value sends no binary data.
		/// </summary>
		public async Task<ServiceResponse<ExtDokumentBO>> WriteExtDokument(AccountBO account, MandantBO mandant, ExtDokumentBO extdokument, string doccontent = null, Guid? serialgroupid = null)
		{
			PrepareBackendCall();

			ExtDokumentBO itemtocompare = null;

			ExtDokumentDefBO item_def = null;

			DateTimeOffset? modifiedsince = null;
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				// Zeitpunkt, an dem sich der lokale Datenbestand aufgrund der letzten Abfrage befindet:
				modifiedsince = GetMaxValidityTimestamp(DORRIVIKApplicationSource.Application.DB, typeof(ExtDokumentDefBO), $"BewohnerID={extdokument.BO.BewohnerID}");

				// Existing rows are found by GlobalID. Their pre-merge copy becomes the undo
				// content, and new rows get a negative ID by the same rule as WriteArztBefund.
				item_def = DORRIVIKApplicationSource.Application.DB.Table<ExtDokumentDefBO>().Where(x => x.GlobalID == extdokument.GlobalID)?.FirstOrDefault();
				if (item_def != null)
				{
					// Falls die ID bereits an einem Objekt hängt, ist es bereits in der lokalen DB vorhanden
					// und muss geändert werden.
					itemtocompare = new ExtDokumentBO(item_def.Copy());

					item_def.Merge(extdokument.BO);
					item_def.IncreaseVersion();
					DORRIVIKApplicationSource.Application.DB.Update(item_def);

					extdokument.BO.ID = item_def.ID;
				}
				else
				{
					// Falls die GlobalID noch nicht in der DB vorhanden ist, 
					// können alle Attribute - bis auf Version - übernommen werden.

					// Die ID muss immer ungleich der eines lokalen Objekts sein, sonst wird dessen
					// Inhalt überschrieben.
					int new_id = 0;
					if (DORRIVIKApplicationSource.Application.DB.Table<ExtDokumentDefBO>().ToList()?.FirstOrDefault() != null)
						new_id = DORRIVIKApplicationSource.Application.DB.Table<ExtDokumentDefBO>().Min(x => x.ID) - 1;

					if (new_id >= 0)
						new_id = -1;

					item_def = extdokument.BO.Clone();
					item_def.ID = new_id;
					item_def.ResetVersionInfo();

					DORRIVIKApplicationSource.Application.DB.Insert(item_def);
				}
			}

			var method = HttpMethod.Post;

			// The payload is built from the caller's document object.
			var rr_item = RRFactory.GetExtDokumentRR(extdokument);

			var undocontent = WebQueueProcessor.NewContentCreated;
			if (itemtocompare != null)
				undocontent = RESTUtil.SerializeToJson(RRFactory.GetExtDokumentRR(itemtocompare));

			var query = string.Empty;

			var requesturl_mandant = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/ExtDokuments";
			var language = DORRIVIKApplicationSource.Application.SprachCode;
			var content = RESTUtil.SerializeToJson(rr_item);
			var apilevel = 1;
			var prio = 1;
			var queueitemid = WebQueueProcessor.Current.EnqueueItem(method, requesturl_mandant, query
					, apilevel
					, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login
					, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password
					, null
					, prio
					, language
					, OperationTypeEnum.ExtDokumentUpdate
					, typeof(ExtDokumentRR)
					, false
					, null
					, content
					, undocontent
					, null
					, rr_item.GlobalID
					, serialgroupid
					, false);

			// Content-Binärdaten des Dokuments
			if (!string.IsNullOrEmpty(doccontent))
			{
				// The binary data is keyed by the document's GlobalID and typed as ExtDokument.
				// WriteBinaryData receives the POST's queue item id and returns a new id, which
				// replaces queueitemid, so the GET refresh below is given the binary upload's id.
				var binitem = (await CreateBinaryData(account, mandant)).Payload;
				binitem.BO.GlobalID = item_def.GlobalID;
				binitem.BO.DataType = EnumBinaryDataType.ExtDokument;

				// Hier natürlich die Content-Daten schicken!
				queueitemid = (await WriteBinaryData(account, mandant, binitem, doccontent, null, queueitemid, serialgroupid)).Payload;
			}

			// Aktuelle Inhalte der Datenbank holen
			var requesturl = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(extdokument.BO.BewohnerID.ToString())}/ExtDokuments";
			// With no timestamp for the resident, the refresh is limited to active documents from
			// MOB_DaysGeneralPast days back.
			if (modifiedsince == null)
				query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays((-1) * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
			else
				query = string.Empty;

			WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, requesturl, query
				, apilevel
				, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login
				, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password
				, modifiedsince
				, prio
				, language
				, OperationTypeEnum.ExtDokumentList
				, typeof(RR.V1_Level1.ExtDokumentRR)
				, true
				, null
				, null
				, null
				, queueitemid, null, null, true);

			// The returned document wraps the stored row. HasContentInLocalDB is not set here.
			return new ServiceResponse<ExtDokumentBO>(new ExtDokumentBO(item_def));
		}
    }
}
