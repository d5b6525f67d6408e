/*
 * Reads the Pflegeleistung data of a resident from the local SQLite database, always while holding
 * the application's DBLock. IsPflegenachweisObsolete works out a progress interval from the
 * Pflegeleistung, possibly replaced by a behaviour observation, and checks earlier completed notes
 * against it. GetPflegeLeistungsForBewohner loads the matching Pflegeleistung rows with their time
 * entries and first Pflegebericht, then may queue a server refresh from the newest validity
 * timestamp. The Schmerzprotokoll method only forwards to GetSchmerzprotList.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;
using SQLite;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : EDKMBackendBase
    {
		#region Pflegeleistungen

		public async Task<ServiceResponse<bool>> IsPflegenachweisObsolete(PflegenachweisBO pn)
		{
			this.PrepareBackendCall();

			// With no Pflegeleistung there is no interval to check, so the note is reported as not
			// obsolete.
			if (pn.Pflegeleistung == null)
				return new ServiceResponse<bool>(false);

			var verlaufIntervall = pn.Pflegeleistung.BO.VerlaufIntervall;

			// A behaviour observation can replace the plan's interval, but only when the resident
			// has an observation of the plan's type (or the plan names none), the plan's behaviour
			// lookup value is OVERRIDE_VERLAUF and an override interval is set.
			if (pn.Pflegeleistung.BO.BeobachtungVerhaltenID != null) {
				var response = await EDKMApplicationSource.Application.CoreBackend.GetBewohnerBeobachtungs(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, pn.BO.BewohnerID, true);

				// If loading the observations fails, the Pflegeleistung's own VerlaufIntervall
				// stays in effect.
				if (!response.HasError) {
					// A null BeobachtungstypID on the Pflegeleistung matches the resident's first
					// observation of any type.
					var behav = response.Payload.FirstOrDefault(x => x.BO.BeobachtungTypID == pn.Pflegeleistung.BO.BeobachtungstypID || pn.Pflegeleistung.BO.BeobachtungstypID == null);

					if (behav != null && (behav.BO.BeobachtungTypID == pn.Pflegeleistung.BO.BeobachtungstypID || pn.Pflegeleistung.BO.BeobachtungstypID == null)) {
						var type = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BeobachtungVerhalten).FirstOrDefault(x => x.BO.ID == pn.Pflegeleistung.BO.BeobachtungVerhaltenID);

						if (type != null && type.BO.ValueName == "OVERRIDE_VERLAUF" && pn.Pflegeleistung.BO.BeobachtungVerlauf != null)
							verlaufIntervall = pn.Pflegeleistung.BO.BeobachtungVerlauf.Value;
					}

				}
			}

			// Interval 0 always reports not obsolete and 1 always reports obsolete, without
			// reading the database; larger values look at earlier notes.
			switch (verlaufIntervall) {

				case 0: // (00) immer, äußerst selten benötigt
					return new ServiceResponse<bool>(false);
				case 1: // (01) nie
					return new ServiceResponse<bool>(true);
				default:
					// The shared DB connection is used only under this lock, as in
					// GetPflegeLeistungsForBewohner.
					var dblck = EDKMApplicationSource.Application.DBLock;
					lock (dblck) {
						// Counts as obsolete when one of the last (interval - 1) completed
						// notes before this slot has a progress remark. With interval 3, the two
						// latest earlier notes are checked; if neither has a remark, a new one is
						// still due.
						return new ServiceResponse<bool>(EDKMApplicationSource.Application.DB.Table<PflegenachweisDefBO>()
													.Where(x => x.BewohnerID == pn.BO.BewohnerID &&
																 x.PflegeleistungID == pn.BO.PflegeleistungID &&
													             x.ErledigtDatum != null &&
													             x.GlobalID != pn.GlobalID &&
													             x.SollVon < pn.BO.SollVon)
													.OrderByDescending(x => x.SollVon)
													.ThenByDescending(x => x.CreatedOn)
													.Take(verlaufIntervall-1)
													.ToList().Any(x => !string.IsNullOrEmpty(x.VerlaufBemerkung)));
					}
			}
		}

		/// <summary>
		/// Rows are chosen by BewohnerID and date overlap (Von before validto and Bis open or not
		/// before validfrom). Rows with a negative ID are always included, whatever their dates.
		/// For example, with validfrom 1 March and validto 31 March, a row with Von 15 February and
		/// Bis 10 March is included, while a row with Von 1 April is not, unless its ID is
		/// negative.
		/// </summary>
		public async Task<ServiceResponse<List<PflegeleistungBO>>> GetPflegeLeistungsForBewohner(Int32 bewohnerid, DateTimeOffset validto, DateTimeOffset validfrom, string planungtyp, bool onlyactive, AccountBO account, MandantBO mandant)
		{
			this.PrepareBackendCall();

			var planungtyps = (await EDKMApplicationSource.Application.CoreBackend.GetLookUpItems(account, mandant, LookUpTypeEnum.PlanungTyp, false)).Payload;

			DateTimeOffset? serverts = null;
			var plls = new List<PflegeleistungBO>();

			var dblck = EDKMApplicationSource.Application.DBLock;
			lock (dblck) {
				var db = EDKMApplicationSource.Application.DB;
				var sql = db.Table<PflegeleistungDefBO>()
				            .Where(x => x.BewohnerID == bewohnerid &&
				                  ((x.Von < validto && (x.Bis == null || x.Bis >= validfrom)) || x.ID < 0)); //x.ID < 0 => Entries mit noch keiner ID vom Server

				if (onlyactive)
					sql = sql.Where(x => x.IsActive);

				if (!string.IsNullOrEmpty(planungtyp))
				{
					// "PP" also matches rows whose PlanungTyp is null or empty; any other value
					// must match exactly.
					if (planungtyp == "PP")
						sql = sql.Where(x => x.PlanungTyp == planungtyp || x.PlanungTyp == null || x.PlanungTyp == string.Empty);
					else
						sql = sql.Where(x => x.PlanungTyp == planungtyp);
				}


				// Each row gets the time entries whose PflegeleistungGuid equals its GlobalID. Of
				// the Pflegebericht rows referencing it with the Pflegeleistung reference string,
				// only the first is kept.
				foreach (var pl in sql.ToList()) {
                    var reftyp = ReferenceFromEnum.Pflegeleistung.GetStringValue();
				    var pltes = db.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == pl.GlobalID).ToList();
				    var pflbe = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == pl.GlobalID && x.ReferenceFrom == reftyp).ToList();
				    plls.Add(new PflegeleistungBO(pl, pltes, pflbe.FirstOrDefault()));
				}


				// Stays null when no timestamp is found, and in that case the scheduled update is
				// called with its flag argument true.
				serverts = GetMaxValidityTimestamp(db, typeof(PflegeleistungDefBO), string.Format("BewohnerID={0}", bewohnerid));
			}

			// The refresh is queued only in OccasionallyConnected mode and only after the lock is
			// released. The returned list holds the local rows as they were read before any
			// refresh.
			if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected && EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
				this.SchedulePflegeLeistungUpdate(account, mandant, bewohnerid, serverts, null, null, !serverts.HasValue, 1);

			return new ServiceResponse<List<PflegeleistungBO>>(plls);
		}
		#endregion


		#region Schmerzprotokoll

		/// <summary>
		/// Note the argument order: validfrom and validto are passed to GetSchmerzprotList in the
		/// reverse of this method's own order.
		/// </summary>
		public async Task<ServiceResponse<List<SchmerzprotBO>>> GetSchmerzprotForBewohner(int bewohnerid,
                                                                                           DateTimeOffset validto,
                                                                                           DateTimeOffset validfrom,
                                                                                           bool onlyactive,
                                                                                           AccountBO account,
                                                                                           MandantBO mandant)
        {
            // Built once: the list with its web-queue refresh is GetSchmerzprotList in CoreBackend.SchmerzprotVerfugungVerordnungWunddokuLists.cs.
            return await this.GetSchmerzprotList(account, mandant, bewohnerid, onlyactive, validfrom, validto);
        }
		#endregion
	}
}
