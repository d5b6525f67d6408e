/*
 * Keeps pain logs (Schmerzprot), vital-sign records (Vitalwerte) and wound records (Wunddoku) in
 * the local SQLite cache and queues their synchronisation with the server. Every database step
 * runs under DBLock, and each record is returned paired with its linked Pflegebericht, found by
 * ReferenceGuid plus the ReferenceFrom string. The Create methods only build unsaved objects with
 * a fresh GlobalID and current timestamps. The Write methods update or insert the local row, with
 * new rows getting negative IDs, then sync the linked report and enqueue a POST carrying the new
 * and the old JSON, followed by a dependent GET that refreshes the list. The list and options
 * reads return cached data at once and, in OccasionallyConnected mode, also queue a GET without
 * waiting for it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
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
		#region Schmerzprot    

		/// <summary>
		/// Reads only from the local cache and queues nothing. It returns GeneralError when no row
		/// has this GlobalID, otherwise the record paired with its first matching Pflegebericht, or
		/// null if there is none.
		/// </summary>
		public async Task<ServiceResponse<SchmerzprotBO>> GetSchmerzprot(AccountBO account, MandantBO mandant, Guid schmerzprotid)
		{
			PrepareBackendCall();

			// The lock serialises use of the shared DB connection, and returning from inside it
			// still releases the lock.
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var db = DORRIVIKApplicationSource.Application.DB;

                var schmprot =  db.Table<SchmerzprotDefBO>().Where(x => x.GlobalID == schmerzprotid).FirstOrDefault();

				if (schmprot != null)
				{
                    var reftyp = ReferenceFromEnum.Schmerzprot.GetStringValue();
                    // The report must match both the entity's GlobalID and the Schmerzprot
                    // reference string, so a report that is linked to some other kind of entity is
                    // not picked up.
                    var pblist = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == schmprot.GlobalID && x.ReferenceFrom == reftyp).ToList();
					return new ServiceResponse<SchmerzprotBO>(new SchmerzprotBO(schmprot, pblist.FirstOrDefault()));
				}
				else
				{
					return new ServiceResponse<SchmerzprotBO>(ServiceErrorCodeEnum.GeneralError);
				}
			}
		}

		/// <summary>
		/// Builds a new record in memory only. ID 0 is a placeholder, because WriteSchmerzprot
		/// finds no row with the new GlobalID, takes the insert branch and assigns a negative ID
		/// there.
		/// </summary>
		public async Task<ServiceResponse<SchmerzprotBO>> CreateSchmerzprot(AccountBO account, MandantBO mandant, int bewohnerid)
		{
			PrepareBackendCall();

      SchmerzprotDefBO result = new SchmerzprotDefBO();
      result.ID = 0;
      // This GlobalID is the key that WriteSchmerzprot uses to choose between update and insert,
      // and it is also the reference the linked Pflegebericht carries.
      result.GlobalID = Guid.NewGuid();
      result.BewohnerID = bewohnerid;
      result.SchmerzprotDatum = DateTimeOffset.Now;
      result.GultigBis = null;
      result.WundNr = null;
      result.IsActive = true;
      result.CreatedOn = DateTimeOffset.Now;
      result.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
      result.ModifiedOn = DateTimeOffset.Now;
      result.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;

      // Pflegebericht fuer den Eintrag anlegen
      PflegeberichtBO pflbericht = null;
      // A report is created only when the account setting for Schmerzprot is on. A null setting
      // counts as false through GetValueOrDefault.
      if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Schmerzprot).GetValueOrDefault())
      {
        pflbericht = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, result.SchmerzprotDatum, result.GlobalID, ReferenceFromEnum.Schmerzprot)).Payload; // Create Pflegebericht
        // Copying the audit fields from the record gives the report and the pain log identical
        // creation and modification stamps.
        pflbericht.BO.IsActive = true;
        pflbericht.BO.CreatedOn = result.CreatedOn;
        pflbericht.BO.CreatedBy = result.CreatedBy;
        pflbericht.BO.ModifiedOn = result.ModifiedOn;
        pflbericht.BO.ModifiedBy = result.ModifiedBy;
      }

      return new ServiceResponse<SchmerzprotBO>(new SchmerzprotBO(result, pflbericht?.BO));
		}

		/// <summary>
		/// Writes locally first and then queues the server calls. Because of this order, the local
		/// row and its report are already stored before any request is sent, and the returned
		/// object reflects the stored state.
		/// </summary>
		public async Task<ServiceResponse<SchmerzprotBO>> WriteSchmerzprot(AccountBO account, MandantBO mandant, SchmerzprotBO itemtowrite, Guid? serialgroupid = null)
		{
			PrepareBackendCall();

			SchmerzprotBO currentitem_bo = null;
			PflegeberichtDefBO currentitemPb_bo = null;
      SchmerzprotDefBO schmerzprot_def;
        
      DateTimeOffset? maxvaliditytimestampA;

      lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var db = DORRIVIKApplicationSource.Application.DB;

				// Get Max valid timestamp for entities for corresponding Bewohner on Device not yet confirmed by the webserver
				maxvaliditytimestampA = GetMaxValidityTimestamp(db, typeof(SchmerzprotDefBO), string.Format("BewohnerID={0}", itemtowrite.BewohnerID));

				// Read current local BO
				schmerzprot_def = db.Table<SchmerzprotDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
				if (schmerzprot_def != null)
				{
                    var pb = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == schmerzprot_def.GlobalID).ToList().FirstOrDefault();
                    // The snapshot is copied before Merge changes schmerzprot_def. That way
                    // currentitem_bo keeps the old values, which later become the oldcontent JSON.
                    currentitem_bo = new SchmerzprotBO(schmerzprot_def.Copy(), pb);

					// Update
					schmerzprot_def.Merge(itemtowrite.BO);
					schmerzprot_def.IncreaseVersion(); // Ensure that there is even the tiniest change to the Content from last version
					db.Update(schmerzprot_def);

					// On the update path, the caller's object gets the row's local ID. The insert
					// branch does not set itemtowrite.BO.ID.
					itemtowrite.BO.ID = schmerzprot_def.ID;
				}
				else
				{
					// Insert
					// Current count, decremented by one (Id's are negative).
					int currentCount = 0;
                    // Checks for an existing row first, so that Min is only called when the table
                    // has rows.
                    var schmentry = db.Table<SchmerzprotDefBO>().ToList().FirstOrDefault();
					if (schmentry != null)
					{
						// Example: if the smallest ID is -3, the new row gets -4. If the smallest
						// ID is 5, the result 4 is not negative and the next check turns it into
						// -1.
						currentCount = db.Table<SchmerzprotDefBO>().Min(x => x.ID) - 1;
					}
					// As there might be no Schmerzprots on the Device yet we have to make sure,
					// that condition currentCount lt 0 is met.
					if (currentCount >= 0)
					{
						currentCount = -1;
					}

					// Inserts a clone, so the caller's object is not the stored instance and keeps
					// its own ID.
					schmerzprot_def = itemtowrite.BO.Clone();
					schmerzprot_def.ID = currentCount;
					schmerzprot_def.ResetVersionInfo();

					db.Insert(schmerzprot_def);
				}

                // Update LinkedPB
                UpdateLinkedPB<SchmerzprotDefBO, int>(db, itemtowrite, ReferenceFromEnum.Schmerzprot);
                string reftyp = ReferenceFromEnum.Schmerzprot.GetStringValue();
                currentitemPb_bo = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == schmerzprot_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
			}

			var requestMethod = HttpMethod.Post;
			var subUri = string.Empty;
			// The POST body comes from the caller's item and its Pflegebericht, not from the
			// merged local row.
			var itemRR = RRFactory.GetSchmerzprotRR(itemtowrite);
			if (itemtowrite.Pflegebericht != null)
			{
				itemRR.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
			}
			// For an insert, oldcontent stays as the NewContentCreated marker. For an update it
			// becomes the JSON of the snapshot taken before the merge, so the queue item holds
			// both the old and the new content.
			string oldcontent = WebQueueProcessor.NewContentCreated;
			if (currentitem_bo != null)
			{
				var pb_oldcontent = RRFactory.GetSchmerzprotRR(currentitem_bo);
				if (currentitem_bo.Pflegebericht != null)
				{
					pb_oldcontent.Pflegebericht = RRFactory.GetPflegeberichtRR(currentitem_bo.Pflegebericht);
				}

				oldcontent = RESTUtil.SerializeToJson(pb_oldcontent);
			}

			string subUriKeyRequestParameter = string.Empty;

			// The account DAC and the MandID are URL-encoded before they are put into the path.
			subUri = string.Format("/DACs/{0}/Mandants/{1}/Schmerzprots",
				RESTUtil.EncodeURLString(account.BO.DAC),
				RESTUtil.EncodeURLString(mandant.BO.MandID));

			var lang = DORRIVIKApplicationSource.Application.SprachCode;
			var jc = RESTUtil.SerializeToJson(itemRR);
			var apilevel = 1;
			var prio = 1;

			// The returned refid is handed to the list GET below, which ties that refresh to this
			// POST. serialgroupid is forwarded unchanged.
			var refid = WebQueueProcessor.Current.EnqueueItem(
				requestMethod,
				subUri,
				subUriKeyRequestParameter,
				apilevel,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
				null,
				prio,
				lang,
				OperationTypeEnum.SchmerzprotUpdate,
				typeof(SchmerzprotRR),
				false,
				null,
				jc,
				oldcontent,
				null,
				itemRR.GlobalID,
        serialgroupid,
        false);


      // Enqueue - List
      subUri = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Schmerzprots",
				RESTUtil.EncodeURLString(account.BO.DAC),
				RESTUtil.EncodeURLString(mandant.BO.MandID),
				RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString()));

			// Without a timestamp, the GET asks for active entries from midnight of the UTC date
			// MOB_DaysGeneralPast days ago. For example, with 30 it is midnight 30 days back,
			// written in round-trip "O" format with a trailing Z.
			if (maxvaliditytimestampA == null)
			{
				subUriKeyRequestParameter = string.Format("OnlyActive=true&DateFrom={0:O}",
					(DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast)));
			}
			else
			{
				subUriKeyRequestParameter = string.Empty;
			}

			// This GET carries the timestamp, refid and priority 1, and passes true in both flag
			// positions that the POST set to false.
			WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, subUri, subUriKeyRequestParameter, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, maxvaliditytimestampA, prio, lang,
				OperationTypeEnum.SchmerzprotList, typeof(SchmerzprotRR), true, null, null, null, refid, null, null, true);


			// Create response with current BO
            // The response is built from the stored row, not from the item passed in.
            return new ServiceResponse<SchmerzprotBO>(new SchmerzprotBO(schmerzprot_def, currentitemPb_bo));
		}

		#endregion

		#region Vitalwerte    

		/// <summary>
		/// Returns the local entries immediately. The server GET is only enqueued, so the result
		/// never waits for the network.
		/// </summary>
		public async Task<ServiceResponse<List<VitalwerteBO>>> GetVitalwerteList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
		{
			PrepareBackendCall();
            DateTimeOffset? maxvaliditytimestampA = null;
            // The timestamp is read under its own lock, separately from the query below, which
            // takes the lock again.
            lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var db = DORRIVIKApplicationSource.Application.DB;

				// Retrieve Max of timestamp from either:
				// a) last to server updated entity or
				// b) entity that has been modified since than on Device
				maxvaliditytimestampA = GetMaxValidityTimestamp(db, typeof(VitalwerteDefBO), string.Format("BewohnerID={0}", bewohnerid));
			}

			ServiceResponse<List<VitalwerteBO>> resp;
			List<VitalwerteBO> entitylist = new List<VitalwerteBO>();
			// Counts back from the current local time, not from midnight. With 7 days it reaches
			// exactly 7 times 24 hours back, unlike the server filter, which starts at midnight of
			// the UTC date.
			DateTimeOffset datefrom = DateTimeOffset.Now - new TimeSpan(DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysVitalwertePast, 0, 0, 0);
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var db = DORRIVIKApplicationSource.Application.DB;

				// Read the entries from local db cache
				var localentries = db.Table<VitalwerteDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.MessungDatum >= datefrom || x.ID < 0));
				if (onlyactive)
					localentries = localentries.Where(x => x.IsActive);

				foreach (var entrybo in localentries.ToList())
				{
          var reftyp = ReferenceFromEnum.Vitalwerte.GetStringValue();
          // Runs one Pflegebericht query for each entry, pairing each entry with its first report
          // that has the Vitalwerte reference.
          var pblist = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == entrybo.GlobalID && x.ReferenceFrom == reftyp).ToList();
          entitylist.Add(new VitalwerteBO(entrybo, pblist.FirstOrDefault()));
				}
			}
			resp = new ServiceResponse<List<VitalwerteBO>>(entitylist);

			// Check with remote host if changed data is available (upon permitted timestamp of last request)
			if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
			{
				var requestMethod = HttpMethod.Get;
				var subUri = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Vitalwertes",
					RESTUtil.EncodeURLString(account.BO.DAC),
					RESTUtil.EncodeURLString(mandant.BO.MandID),
					RESTUtil.EncodeURLString(bewohnerid.ToString()));

				// Retrieve data as JSON flow: with QP 'OnlyActive' = true and 'DateFrom' = ISO 8601 date time
				string subUriKeyRequestParameter = string.Empty;
				// Chooses the query parameters. Without a timestamp it requests active entries
				// from midnight of the UTC date MOB_DaysVitalwertePast days ago. With a timestamp
				// it sends none and passes the timestamp instead.
				if (maxvaliditytimestampA == null)
				{
					subUriKeyRequestParameter = string.Format("OnlyActive=true&DateFrom={0:O}",
					  (DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysVitalwertePast)));
				}
				else
				{
					subUriKeyRequestParameter = string.Empty;
				}
				var lang = DORRIVIKApplicationSource.Application.SprachCode;

				var apilevel = 1;

				// The last argument is true exactly when maxvaliditytimestampA is null, because
				// !(x != null) equals x == null.
				WebQueueProcessor.Current.EnqueueItem(requestMethod, subUri, subUriKeyRequestParameter, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, maxvaliditytimestampA, 1, lang,
					OperationTypeEnum.VitalwerteList, typeof(VitalwerteRR), true, null, null, null, null, null, null, !(maxvaliditytimestampA != null));
			}

			return resp;
		}

		/// <summary>
		/// Looks up one row by MandID and BewohnerID. When none is cached, the response is
		/// GeneralError, but the server request is still queued.
		/// </summary>
		public async Task<ServiceResponse<VitalwerteOptionsBO>> GetVitalwerteOptions(AccountBO account, MandantBO mandant, int bewohnerid)
		{
			PrepareBackendCall();

			ServiceResponse<VitalwerteOptionsBO> resp;
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var db = DORRIVIKApplicationSource.Application.DB;

				// Read the entry from local db cache
				var localentry = db.Table<VitalwerteOptionsDefBO>().Where(x => x.MandID == mandant.BO.MandID && x.BewohnerID == bewohnerid).FirstOrDefault();
				if (localentry != null)
				{
          resp = new ServiceResponse<VitalwerteOptionsBO>(new VitalwerteOptionsBO(localentry));
				}
				else
				{
					resp = new ServiceResponse<VitalwerteOptionsBO>(ServiceErrorCodeEnum.GeneralError);
				}
			}

			// Check with remote host if changed data is available (upon permitted timestamp of last request)
			if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
			{
				var requestMethod = HttpMethod.Get;
				var subUri = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/VitalwerteOptions",
					RESTUtil.EncodeURLString(account.BO.DAC),
					RESTUtil.EncodeURLString(mandant.BO.MandID),
					RESTUtil.EncodeURLString(bewohnerid.ToString()));
				string subUriKeyRequestParameter = string.Empty;

				DateTimeOffset? datetimeoffset = null;
				// The cached row's ModifiedOn becomes the request timestamp. It stays null when
				// nothing is cached yet.
				if (resp.Payload != null)
					datetimeoffset = resp.Payload.BO.ModifiedOn;
				else
					datetimeoffset = null;

				var lang = DORRIVIKApplicationSource.Application.SprachCode;

				var apilevel = 1;

				WebQueueProcessor.Current.EnqueueItem(requestMethod, subUri, subUriKeyRequestParameter, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, datetimeoffset, 1, lang,
					OperationTypeEnum.VitalwerteOptionsUpdate, typeof(VitalwerteOptionsRR), false, null, null, null, null, null, null, false);
			}

			return resp;
		}



		/// <summary>
		/// Works like GetSchmerzprot: a local lookup by GlobalID, GeneralError when nothing is
		/// found, and the first Vitalwerte-linked report attached.
		/// </summary>
		public async Task<ServiceResponse<VitalwerteBO>> GetVitalwerte(AccountBO account, MandantBO mandant, Guid vwid)
		{
			PrepareBackendCall();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var db = DORRIVIKApplicationSource.Application.DB;

				var item = db.Table<VitalwerteDefBO>().Where(x => x.GlobalID == vwid).FirstOrDefault();

				if (item != null)
				{
					var reftyp = ReferenceFromEnum.Vitalwerte.GetStringValue();
					var pblist = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();					
					return new ServiceResponse<VitalwerteBO>(new VitalwerteBO(item, pblist.FirstOrDefault()));
				}
				else
				{
					return new ServiceResponse<VitalwerteBO>(ServiceErrorCodeEnum.GeneralError);
				}
			}
		}

		/// <summary>
		/// A single NewDate serves as VitalwerteDatum, MessungDatum and every audit stamp, so they
		/// all carry the same instant. Like CreateSchmerzprot, nothing is stored here.
		/// </summary>
		public async Task<ServiceResponse<VitalwerteBO>> CreateVitalwerte(AccountBO account, MandantBO mandant, int bewohnerid)
		{
			PrepareBackendCall();

      VitalwerteDefBO result = new VitalwerteDefBO();
			var NewDate = DateTimeOffset.Now;
			result.ID = 0;
			result.GlobalID = Guid.NewGuid();
			result.BewohnerID = bewohnerid;
      result.VitalwerteDatum = NewDate;
      result.MessungDatum = NewDate;
			result.IsActive = true;
			result.CreatedOn = NewDate;
			result.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
			result.ModifiedOn = NewDate;
			result.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;

			PflegeberichtBO pflbericht = null;
			if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Vitalwerte).GetValueOrDefault())
			{
				pflbericht = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, result.VitalwerteDatum, result.GlobalID, ReferenceFromEnum.Vitalwerte)).Payload; // Create Pflegebericht
				pflbericht.BO.BewohnerID = result.BewohnerID;
				// Unlike CreateSchmerzprot, this method sets the event code, the event dates and
				// the link fields on the report explicitly. It marks MassnahmenErledigt as 1.
				pflbericht.BO.EreignisCode = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisID(ReferenceFromEnum.Vitalwerte);
				pflbericht.BO.EreignisDatum = result.VitalwerteDatum;
				pflbericht.BO.EreignisDatum2 = result.VitalwerteDatum;
				pflbericht.BO.MassnahmenErledigt = 1;
				// These link fields are what GetVitalwerte, GetVitalwerteList and WriteVitalwerte
				// query when they look up the report of this entry.
				pflbericht.BO.ReferenceGuid = result.GlobalID;
				pflbericht.BO.ReferenceFrom = ReferenceFromEnum.Vitalwerte.GetStringValue();
				pflbericht.BO.IsActive = true;
				pflbericht.BO.CreatedOn = result.CreatedOn;
				pflbericht.BO.CreatedBy = result.CreatedBy;
				pflbericht.BO.ModifiedOn = result.ModifiedOn;
				pflbericht.BO.ModifiedBy = result.ModifiedBy;
			}

			return new ServiceResponse<VitalwerteBO>(new VitalwerteBO(result, pflbericht?.BO));
		}

		/// <summary>
		/// Follows the same order as WriteSchmerzprot: a local update or insert under the lock, a
		/// report sync, a POST with old and new content, then a dependent list GET. The list filter
		/// here uses MOB_DaysVitalwertePast.
		/// </summary>
		public async Task<ServiceResponse<VitalwerteBO>> WriteVitalwerte(AccountBO account, MandantBO mandant, VitalwerteBO itemtowrite, Guid? serialgroupid = null)
		{
			PrepareBackendCall();

			VitalwerteBO currentitem_bo = null;
			PflegeberichtDefBO currentitemPB_bo = null;
      VitalwerteDefBO item_def;        
      DateTimeOffset? maxvaliditytimestampA;
      
      lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var db = DORRIVIKApplicationSource.Application.DB;

				// Get Max valid timestamp for entities for corresponding Bewohner on Device not yet confirmed by the webserver
				maxvaliditytimestampA = GetMaxValidityTimestamp(db, typeof(VitalwerteDefBO), string.Format("BewohnerID={0}", itemtowrite.BewohnerID));

				// Read current local BO
				item_def = db.Table<VitalwerteDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
				if (item_def != null)
				{
                    var pb = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList().FirstOrDefault();

                    // The copy keeps the values from before the merge, and those values become the
                    // oldcontent of the queued POST.
                    currentitem_bo = new VitalwerteBO(item_def.Copy(), pb);

                    // Update
					item_def.Merge(itemtowrite.BO);
					item_def.IncreaseVersion(); // Ensure that there is even the tiniest change to the Content from last version
					db.Update(item_def);

					// Only the update path writes the local ID back into the caller's object.
					itemtowrite.BO.ID = item_def.ID;
				}
				else
				{
					// Insert
					// Current count, decremented by one (Id's are negative).
					int currentCount = 0;
					var firstentry = db.Table<VitalwerteDefBO>().ToList().FirstOrDefault();
					if (firstentry != null)
					{
						// Example: if the smallest ID is -1, the new row gets -2. An empty table,
						// or a smallest ID of 0 or more, leads to -1 through the check below.
						currentCount = db.Table<VitalwerteDefBO>().Min(x => x.ID) - 1;
					}
					// As there might be no Measurement on the Device yet we have to make sure,
					// that condition currentCount lt 0 is met.
					if (currentCount >= 0)
					{
						currentCount = -1;
					}

					item_def = itemtowrite.BO.Clone();
					item_def.ID = currentCount;
					item_def.ResetVersionInfo();

					db.Insert(item_def);
				}

                // Update LinkedPB
                UpdateLinkedPB<VitalwerteDefBO, int>(db, itemtowrite, ReferenceFromEnum.Vitalwerte);
                string reftyp = ReferenceFromEnum.Vitalwerte.GetStringValue();
                // Re-read after UpdateLinkedPB, so the returned report is the stored one.
                currentitemPB_bo = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
			}           

            var requestMethod = HttpMethod.Post;
			var subUri = string.Empty;
			var itemRR = RRFactory.GetVitalwerteRR(itemtowrite);
			if (itemtowrite.Pflegebericht != null)
			{
				itemRR.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
			}
			// An insert sends the NewContentCreated marker as the old content. An update sends the
			// pre-merge JSON, including the old report when there was one.
			string oldcontent = WebQueueProcessor.NewContentCreated;
			if (currentitem_bo != null)
			{
				var pb_oldcontent = RRFactory.GetVitalwerteRR(currentitem_bo);
				if (currentitem_bo.Pflegebericht != null)
				{
					pb_oldcontent.Pflegebericht = RRFactory.GetPflegeberichtRR(currentitem_bo.Pflegebericht);
				}

				oldcontent = RESTUtil.SerializeToJson(pb_oldcontent);
			}

			string subUriKeyRequestParameter = string.Empty;

			subUri = string.Format("/DACs/{0}/Mandants/{1}/Vitalwertes",
				RESTUtil.EncodeURLString(account.BO.DAC),
				RESTUtil.EncodeURLString(mandant.BO.MandID));

			var lang = DORRIVIKApplicationSource.Application.SprachCode;
			var jc = RESTUtil.SerializeToJson(itemRR);
			var apilevel = 1;
			var prio = 1;

			// The refid from this POST is passed to the list GET below.
			var refid = WebQueueProcessor.Current.EnqueueItem(
				requestMethod,
				subUri,
				subUriKeyRequestParameter,
				apilevel,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
				null,
				prio,
				lang,
				OperationTypeEnum.VitalwerteUpdate,
				typeof(VitalwerteRR),
				false,
				null,
				jc,
				oldcontent,
				null,
				itemRR.GlobalID,
        serialgroupid,
        false);


      // Enqueue - List
      subUri = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Vitalwertes",
				RESTUtil.EncodeURLString(account.BO.DAC),
				RESTUtil.EncodeURLString(mandant.BO.MandID),
				RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString()));

			// Example: with MOB_DaysVitalwertePast set to 14 and no pending timestamp, DateFrom is
			// midnight of the UTC date 14 days back. This is the same window that
			// GetVitalwerteList requests.
			if (maxvaliditytimestampA == null)
			{
				subUriKeyRequestParameter = string.Format("OnlyActive=true&DateFrom={0:O}",
					(DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysVitalwertePast)));
			}
			else
			{
				subUriKeyRequestParameter = string.Empty;
			}


			WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, subUri, subUriKeyRequestParameter, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, maxvaliditytimestampA, prio, lang,
				OperationTypeEnum.VitalwerteList, typeof(VitalwerteRR), true, null, null, null, refid, null, null, true);

			// Create response with current BO
      return new ServiceResponse<VitalwerteBO>(new VitalwerteBO(item_def, currentitemPB_bo));
		}

		#endregion    

		#region Wunddoku

		/// <summary>
		/// Reads only from the local cache: it returns the Wunddoku with its first Wunddoku-linked
		/// report, or GeneralError when no row has this GlobalID.
		/// </summary>
		public async Task<ServiceResponse<WunddokuBO>> GetWunddoku(AccountBO account, MandantBO mandant, Guid wdid)
		{
			PrepareBackendCall();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				var db = DORRIVIKApplicationSource.Application.DB;

                var item = db.Table<WunddokuDefBO>().Where(x => x.GlobalID == wdid).FirstOrDefault();

				if (item != null)
				{
                    var reftyp = ReferenceFromEnum.Wunddoku.GetStringValue();
                    var pblist = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();
					return new ServiceResponse<WunddokuBO>(new WunddokuBO(item, pblist.FirstOrDefault()));
				}
				else
				{
					return new ServiceResponse<WunddokuBO>(ServiceErrorCodeEnum.GeneralError);
				}
			}
		}
		#endregion
	}
}
