/*
 * Saves an injection record to the local SQLite store and queues its server sync. WriteInjektion
 * holds the database lock while it either merges into the existing row or inserts a clone under a
 * new negative local ID. It keeps a snapshot of the row before the merge, then deletes and
 * rebuilds the time and custom child entries according to the planning type. It then enqueues a
 * POST that carries both the new and the old JSON, and a GET reload of the resident's injection
 * list that is chained behind that POST. RemoveInjektion deletes the row and its children locally
 * inside a transaction and queues nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.Backend
{
	public partial class CoreBackend
	{
		/// <summary>
		/// Speichert ein Injektion-Element in die lokale Datenbasis und legt zwei Webqueue-Operationen zum synchronisieren ab
		/// </summary>
		public async Task<ServiceResponse<InjektionBO>> WriteInjektion (AccountBO account, MandantBO mandant, InjektionBO itemtowrite, bool ignoreconflict, Guid? serialgroupid = null)
		{
			PrepareBackendCall ();
			InjektionBO inj_originaldata_bo = null;

			List<InjektionTimeEntryDefBO> timeentries = new List<InjektionTimeEntryDefBO> ();
			List<InjektionCustomEntryDefBO> customentries = new List<InjektionCustomEntryDefBO> ();

			DateTimeOffset? maxTimestamp;
			InjektionDefBO inj_def;

			//A: Local Changes
			lock (DORRIVIKApplicationSource.Application.DBLock) {
				SQLite.SQLiteConnection conn = DORRIVIKApplicationSource.Application.DB;

				// Read before any row is changed; a value switches the later reload to a
				// modified-since request, while null makes it a date-windowed full load.
				maxTimestamp = GetMaxValidityTimestamp (conn, typeof (InjektionDefBO), string.Format ("BewohnerID={0}", itemtowrite.BewohnerID));

				//A.1: Injektion
				inj_def = conn.Table<InjektionDefBO> ().Where (x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault ();
				if (inj_def != null) {
					List<InjektionTimeEntryDefBO> oldtimeentries = conn.Table<InjektionTimeEntryDefBO> ().Where (x => x.InjektionGuid == inj_def.GlobalID).ToList ();
					List<InjektionCustomEntryDefBO> oldcustomentries = conn.Table<InjektionCustomEntryDefBO> ().Where (x => x.InjektionGuid == inj_def.GlobalID).ToList ();

					var inj_rep = conn.Table<PflegeberichtDefBO> ().Where (x => x.ReferenceGuid == inj_def.GlobalID).ToList ().FirstOrDefault ();

					// The snapshot is copied before Merge mutates inj_def, so the queued POST can
					// carry the previous state as its old content.
					inj_originaldata_bo = new InjektionBO (inj_def.Copy (), oldtimeentries, oldcustomentries);

					inj_def.Merge (itemtowrite.BO);
					inj_def.IncreaseVersion ();

					conn.Update (inj_def);

					//We must update the backe ID for the main definition since we're doing an UPDATE operation. No matter as this ID only relevant for the backend later anyway
					itemtowrite.BO.ID = inj_def.ID;
				} else {
					// New local IDs are negative and count down: one below the current minimum, or
					// -1 if the table is empty or the minimum is not negative. With a minimum of
					// -4 the new ID is -5; with a minimum of 7 it becomes 6 and is then forced to
					// -1.
					int ltid = 0;
					if (conn.Table<InjektionDefBO> ().ToList ().FirstOrDefault () != null) {
						ltid = conn.Table<InjektionDefBO> ().Min (x => x.ID) - 1;
					}
					if (ltid >= 0) {
						ltid = -1;
					}
					inj_def = itemtowrite.BO.Clone ();
					inj_def.ID = ltid;
					inj_def.ResetVersionInfo ();

					conn.Insert (inj_def);
				}

				// Children are replaced rather than diffed. Both child tables are cleared whatever
				// the planning type, so switching between Tabelle and Custom leaves no stale rows
				// of the other kind.
				foreach (var item in conn.Table<InjektionTimeEntryDefBO> ().Where (x => x.InjektionGuid == inj_def.GlobalID)) {
					conn.Delete (item);
				}

				foreach (var item in conn.Table<InjektionCustomEntryDefBO> ().Where (x => x.InjektionGuid == inj_def.GlobalID)) {
					conn.Delete (item);
				}

				if (itemtowrite.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle) {
					int ltid = 0;
					if (conn.Table<InjektionTimeEntryDefBO> ().ToList ().FirstOrDefault () != null) {
						ltid = conn.Table<InjektionTimeEntryDefBO> ().Min (x => x.ID) - 1;
					}
					if (ltid >= 0) {
						ltid = -1;
					}

					// Rows with a Menge of zero are dropped. Rows with an ID of zero or less get
					// fresh negative IDs, and positive IDs are kept. With a table minimum of -3,
					// two new rows get -4 and -5.
					foreach (var entry in itemtowrite.PlanDescriptor.ZeitTabelle.Where (x => x.Menge != 0m)) {
						var timeentry = new InjektionTimeEntryDefBO ();
						timeentry.GlobalID = entry.GlobalID;

						if (entry.ID <= 0) {
							timeentry.ID = ltid--;
						} else {
							timeentry.ID = entry.ID;
						}
						timeentry.InjektionGuid = inj_def.GlobalID;
						timeentry.SchichtID = entry.SchichtID;
						timeentry.Von = entry.Von;
						timeentry.Bis = entry.Bis;
						timeentry.Menge = entry.Menge;
						timeentry.ZeitPunkt = entry.Zeitpunkt;

						conn.Insert (timeentry);
						timeentries.Add (timeentry);
					}
				}

				// This uses the same ID scheme as the time entries, but it reads CustomTabelle and
				// copies no time point.
				if (itemtowrite.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom) {
					int ltid = 0;
					if (conn.Table<InjektionCustomEntryDefBO> ().ToList ().FirstOrDefault () != null) {
						ltid = conn.Table<InjektionCustomEntryDefBO> ().Min (x => x.ID) - 1;
					}
					if (ltid >= 0) {
						ltid = -1;
					}

					foreach (var entry in itemtowrite.PlanDescriptor.CustomTabelle.Where (x => x.Menge != 0m)) {
						var customentry = new InjektionCustomEntryDefBO ();
						customentry.GlobalID = entry.GlobalID;

						if (entry.ID <= 0) {
							customentry.ID = ltid--;
						} else {
							customentry.ID = entry.ID;
						}
						customentry.InjektionGuid = inj_def.GlobalID;
						customentry.SchichtID = entry.SchichtID;
						customentry.Von = entry.Von;
						customentry.Bis = entry.Bis;
						customentry.Menge = entry.Menge;

						conn.Insert (customentry);
						customentries.Add (customentry);
					}
				}
			}

			//B: Webqueue Operations

			//B.1: Update backend

			HttpMethod reqtyp = HttpMethod.Post;
			var data = RRFactory.GetInjektionRR (itemtowrite);

			// With no previous row, the old content is the processor's new-content marker instead
			// of serialized JSON.
			string oldinjdata = WebQueueProcessor.NewContentCreated;
			if (inj_originaldata_bo != null)
				oldinjdata = RESTUtil.SerializeToJson (RRFactory.GetInjektionRR (inj_originaldata_bo));

			// Conflict override is passed to the server only as a query flag.
			string query = ignoreconflict ? "ignoreconflict=1" : string.Empty;
			string url = string.Format ("/DACs/{0}/Mandants/{1}/Injektions", RESTUtil.EncodeURLString (account.BO.DAC), RESTUtil.EncodeURLString (mandant.BO.MandID));
			string lang = DORRIVIKApplicationSource.Application.SprachCode;
			var jsonbody = RESTUtil.SerializeToJson (data);
			var prio = 1;
			DateTimeOffset? modsince = null;
			TimeSpan? cachetime = null;
			// The value of prio serves as both API level and priority. The returned queue ID
			// becomes the predecessor of the reload below.
			int webqueueid1 = WebQueueProcessor.Current.EnqueueItem (reqtyp, url, query, prio, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, modsince, prio, lang, OperationTypeEnum.InjektionUpdate, typeof (InjektionRR), false, cachetime, jsonbody, oldinjdata, contentglobalid: data.GlobalID, serialgroupid: serialgroupid);

			//B.2: Schedule data reload for webjob
			url = string.Format ("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Injektions", RESTUtil.EncodeURLString (account.BO.DAC), RESTUtil.EncodeURLString (mandant.BO.MandID), RESTUtil.EncodeURLString (itemtowrite.BewohnerID.ToString ()));
			// This uses the timestamp captured before the write. If one existed, the query is
			// empty and the GET is incremental; otherwise it asks for active entries from
			// MOB_DaysGeneralPast days before today's UTC date.
			if (maxTimestamp.HasValue) {
				query = string.Empty;
			} else {
				query = string.Format ("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays (-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
			}
			// Because of predecessorid, the reload runs after the POST, so the list it fetches
			// includes this write.
			WebQueueProcessor.Current.EnqueueItem (method: HttpMethod.Get, path: url, query: query, apilevel: prio, username: DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, password: DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, modifiedsince: maxTimestamp, priority: prio, language: lang, operationtype: OperationTypeEnum.InjektionList, resulttype: typeof (InjektionRR), resultislist: true, minage: cachetime, predecessorid: webqueueid1, mustbedone: true);

			// On an update, the returned child lists hold only the rows just inserted, which are
			// the nonzero entries of the submitted plan.
			return new ServiceResponse<InjektionBO> (new InjektionBO (inj_def, timeentries, customentries));
		}



		/// <summary>
		/// Entfernt die angegebene Injektion aus dem lokalen Store
		/// </summary>
		public async Task<ServiceResponse<bool>> RemoveInjektion (AccountBO account, MandantBO mandant, Guid globalid)
		{
			PrepareBackendCall ();

			//A: Local Changes
			lock (DORRIVIKApplicationSource.Application.DBLock) {
				var conn = DORRIVIKApplicationSource.Application.DB;

				// An exception is swallowed after Rollback. Finally commits only if a transaction
				// is still open, and the method reports true either way.
				try {
					conn.BeginTransaction ();

					// A GlobalID with no local row is not an error; nothing is deleted.
					InjektionDefBO inj_def = conn.Table<InjektionDefBO> ().Where (x => x.GlobalID == globalid).FirstOrDefault ();
					if (inj_def != null) {
						foreach (var item in conn.Table<InjektionTimeEntryDefBO> ().Where (x => x.InjektionGuid == inj_def.GlobalID)) {
							conn.Delete (item);
						}

						foreach (var item in conn.Table<InjektionCustomEntryDefBO> ().Where (x => x.InjektionGuid == inj_def.GlobalID)) {
							conn.Delete (item);
						}

						conn.Delete (inj_def);
					}
				} catch {
					conn.Rollback ();
				} finally {
					if (conn.IsInTransaction) {
						conn.Commit ();
					}
				}
			}

			return new ServiceResponse<bool> (true);
		}

		/// <summary>
		/// The resident's injections valid in the period, from the local store (with a queued refresh).
		/// </summary>
		public async Task<ServiceResponse<List<InjektionBO>>> GetInjektionList (AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset validfrom, DateTimeOffset validto, bool onlyactive)
		{
			// The call is passed straight to GetAllInjektionBOs, with the resident and date range
			// moved ahead of account and mandant.
			return await GetAllInjektionBOs (bewohnerid, validfrom, validto, onlyactive, account, mandant);
		}
	}
}
