/*
 * Reads, creates and checks Verordnung records against the local SQLite store and schedules their
 * list reloads. ScheduleVerordnungUpdate enqueues a GET for a resident's Verordnung list and
 * returns the queue ID so callers can chain later operations. Both GetVerordnung overloads look up
 * the row under the DB lock, by GlobalID or by local ID. They then assemble the row, its time and
 * custom entries and the first linked Pflegebericht. CreateVerordnung builds a default record in
 * memory only, and CheckVerordnungConflict searches local rows for an overlapping active one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.Backend
{
	public partial class CoreBackend
	{
		int ScheduleVerordnungUpdate (AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset? modifiedsince, int? predecessorid = null, Guid? serialgroupid = null, bool mustbedone = false, int prio = 1)
		{
			var reqtyp = HttpMethod.Get;
			var url = string.Format ("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Verordnungs", RESTUtil.EncodeURLString (account.BO.DAC), RESTUtil.EncodeURLString (mandant.BO.MandID), RESTUtil.EncodeURLString (bewohnerid.ToString ()));
			string query = string.Empty;
			// With modifiedsince set, the request is incremental and has no query. Otherwise the
			// query limits results to active entries from today's UTC date minus
			// MOB_DaysGeneralPast days, written in round-trip "O" format; a setting of 7 gives
			// midnight seven days back.
			if (modifiedsince.HasValue) {
				query = string.Empty;
			} else {
				query = string.Format ("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays (-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
			}
			var lang = DORRIVIKApplicationSource.Application.SprachCode;
			var apilevel = 1;
			return WebQueueProcessor.Current.EnqueueItem (reqtyp, url, query, apilevel,
				DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio, lang, OperationTypeEnum.VerordnungList, typeof (VerordnungRR), true, null, 
				predecessorid: predecessorid, 
				serialgroupid: serialgroupid, 
				mustbedone: mustbedone);
		}


		/// <summary>
		/// Ermittelt eine bestimmte Verordnung anhand ihrer GlobalID
		/// </summary>
		/// <returns>The verordnung.</returns>
		/// <param name="account">Account.</param>
		/// <param name="mandant">Mandant.</param>
		/// <param name="verordnungid">Verordnungid.</param>
		public async Task<ServiceResponse<VerordnungBO>> GetVerordnung (AccountBO account, MandantBO mandant, Guid verordnungid)
		{
			PrepareBackendCall ();

			lock (DORRIVIKApplicationSource.Application.DBLock) {
				var conn = DORRIVIKApplicationSource.Application.DB;

				VerordnungDefBO verord = conn.Table<VerordnungDefBO> ().Where (x => x.GlobalID == verordnungid).FirstOrDefault ();

				if (verord != null) {
					var reftyp = Zendanix.Belmerel.Shared.EnumExtensions.GetStringValue (ReferenceFromEnum.Verordnung);
					var times = conn.Table<VerordnungTimeEntryDefBO> ().Where (x => x.VerordnungGuid == verord.GlobalID).ToList ();
					var customs = conn.Table<VerordnungCustomEntryDefBO> ().Where (x => x.VerordnungGuid == verord.GlobalID).ToList ();
					// The report must match both the GlobalID and the Verordnung reference string,
					// so reports of other entity types with the same GUID are not picked up.
					var preps = conn.Table<PflegeberichtDefBO> ().Where (x => x.ReferenceGuid == verord.GlobalID && x.ReferenceFrom == reftyp).ToList ();

					return new ServiceResponse<VerordnungBO> (new VerordnungBO (verord, times, customs, preps.FirstOrDefault ()));
				} else {
					// An unknown GlobalID yields GeneralError rather than a null payload.
					return new ServiceResponse<VerordnungBO> (ServiceErrorCodeEnum.GeneralError);
				}
			}
		}


		/// <summary>
		/// Ermittelt eine bestimmte Verordnung anhand ihrer lokalen ID
		/// </summary>
		/// <returns>The verordnung.</returns>
		/// <param name="account">Account.</param>
		/// <param name="mandant">Mandant.</param>
		/// <param name="verordnungid">Verordnungid.</param>
		public async Task<ServiceResponse<VerordnungBO>> GetVerordnung (AccountBO account, MandantBO mandant, int verordnungid)
		{
			PrepareBackendCall ();

			lock (DORRIVIKApplicationSource.Application.DBLock) {
				var conn = DORRIVIKApplicationSource.Application.DB;

				VerordnungDefBO verord = conn.Table<VerordnungDefBO> ().Where (x => x.ID == verordnungid).FirstOrDefault ();

				if (verord != null) {
					var reftyp = Zendanix.Belmerel.Shared.EnumExtensions.GetStringValue (ReferenceFromEnum.Verordnung);
					var times = conn.Table<VerordnungTimeEntryDefBO> ().Where (x => x.VerordnungGuid == verord.GlobalID).ToList ();
					var customs = conn.Table<VerordnungCustomEntryDefBO> ().Where (x => x.VerordnungGuid == verord.GlobalID).ToList ();
					var preps = conn.Table<PflegeberichtDefBO> ().Where (x => x.ReferenceGuid == verord.GlobalID && x.ReferenceFrom == reftyp).ToList ();

					return new ServiceResponse<VerordnungBO> (new VerordnungBO (verord, times, customs, preps.FirstOrDefault ()));
				} else {
					return new ServiceResponse<VerordnungBO> (ServiceErrorCodeEnum.GeneralError);
				}
			}
		}

		/// <summary>
		/// Creates a new virtual verordnung
		/// </summary>
		public async Task<ServiceResponse<VerordnungBO>> CreateVerordnung (AccountBO account, MandantBO mandant, int bewohnerid)
		{
			PrepareBackendCall ();

			//Create the Verordnung
			VerordnungDefBO result = new VerordnungDefBO ();
			// ID 0 with a fresh GlobalID; nothing is written to the database here. Defaults are
			// as-needed (Bedarf) planning, a maximum amount of 1, all weekdays enabled and an open
			// end date.
			result.ID = 0;
			result.GlobalID = System.Guid.NewGuid();
			result.BewohnerID = bewohnerid;
			result.VerordnungDatum = DateTimeOffset.Now;
			result.Von = DateTimeOffset.Now;
			result.Bis = null;
			result.PlaningType = (int)PlaningTypeEnum.Bedarf;

			result.BedarfMenge = 0.0m;
			result.BedarfMaxMenge = 1.0m;
			result.BedarfBemerkung = string.Empty;

			result.TabelleMo = true;
			result.TabelleDi = true;
			result.TabelleMi = true;
			result.TabelleDo = true;
			result.TabelleFr = true;
			result.TabelleSa = true;
			result.TabelleSo = true;

			result.IsActive = true;
			result.CreatedOn = DateTimeOffset.Now;
			result.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
			result.ModifiedOn = DateTimeOffset.Now;
			result.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;

			PflegeberichtBO prep = null;
			// A report is created only when the account setting is explicitly true. Its audit
			// fields are then overwritten with the Verordnung's, so both records carry the same
			// creator and timestamps.
			if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Verordnung) == true) {
				prep = (await CreatePflegeberichtForEntity (account, mandant, bewohnerid, result.VerordnungDatum, result.GlobalID, ReferenceFromEnum.Verordnung)).Payload;
				prep.BO.IsActive = true;
				prep.BO.CreatedOn = result.CreatedOn;
				prep.BO.CreatedBy = result.CreatedBy;
				prep.BO.ModifiedOn = result.ModifiedOn;
				prep.BO.ModifiedBy = result.ModifiedBy;
			}

			return new ServiceResponse<VerordnungBO> (new VerordnungBO (result, new List<VerordnungTimeEntryDefBO> (), new List<VerordnungCustomEntryDefBO> (), prep?.BO));
		}


		/// <summary>
		/// Prüft ob eine Verordnung mit der selben Medi-Nummer auf einen anderen Zeitraum schon besteht
		/// </summary>
		/// <returns>The verordnung conflict.</returns>
		/// <param name="account">Account.</param>
		/// <param name="mandant">Mandant.</param>
		public async Task<ServiceResponse<bool>> CheckVerordnungConflict (AccountBO account, MandantBO mandant, VerordnungBO verordnung, Guid originalVerordnungID)
		{
			if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected
				|| DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.Offline) {
				lock (DORRIVIKApplicationSource.Application.DBLock) {

					// Candidates are active rows of the same resident and VerordnungID, excluding
					// the record itself and the original it was derived from. Periods overlap when
					// each starts before the other ends, and a null Bis counts as open-ended. An
					// existing period ending on day 10 and a new one starting on day 10 do not
					// conflict.
					VerordnungDefBO conflicting = DORRIVIKApplicationSource.Application.DB.Table<VerordnungDefBO>()
						.Where(x => x.BewohnerID == verordnung.BewohnerID && x.VerordnungID == verordnung.VerordnungID && x.IsActive && x.GlobalID != verordnung.GlobalID && x.GlobalID != originalVerordnungID)
						.FirstOrDefault(x => (!verordnung.BO.Bis.HasValue || x.Von < verordnung.BO.Bis.Value) 
						                        && (!x.Bis.HasValue || verordnung.BO.Von < x.Bis.Value));

					// The result is inverted: false means a conflict exists and true means the
					// period is free.
					if (conflicting != null) {
						return new ServiceResponse<bool> (false);
					} else {
						return new ServiceResponse<bool> (true);
					}
				}
			} else {
				// The check reads only the local store, so other connection modes are rejected.
				throw new NotSupportedException ();
			}
		}
	}
}
