/*
 * Loads a resident's WunddokuDefBO rows from the local SQLite database under the shared database
 * lock and wraps each with its first linked PflegeberichtDefBO. Rows are filtered by validity
 * overlap with the requested period and, optionally, by active and not-healed flags. In
 * occasionally connected mode, a GET request is then queued to refresh the data from the server.
 * The caller always receives the local snapshot without waiting for that request.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.Backend
{
	public partial class CoreBackend
		: EDKMBackendBase
	{
		#region - Public methods -
		#region - Wunddoku -		

		public async Task<ServiceResponse<List<WunddokuBO>>> GetWunddokuList(
			int bewohnerid,
			DateTimeOffset validto,
			DateTimeOffset validfrom,
			bool onlyactive,
			bool onlynotcured,
			AccountBO account,
			MandantBO mandant)
		{
			this.PrepareBackendCall();

			// When this stays null, the queued request asks for a bounded initial range rather
			// than changes since a timestamp.
			DateTimeOffset? localmaxvaliditytimestamp = null;
			List<WunddokuBO> llres = new List<WunddokuBO>();

			lock (EDKMApplicationSource.Application.DBLock)
			{
				SQLiteConnection conn = EDKMApplicationSource.Application.DB;
				localmaxvaliditytimestamp = this.GetMaxValidityTimestamp(
					conn,
					typeof(WunddokuDefBO),
					string.Format("BewohnerID={0}", bewohnerid));

				#region - Query -

				// Keeps rows whose validity interval overlaps validfrom..validto; an open-ended
				// GultigBisDatum counts as still valid, and negative IDs pass regardless of dates.
				var query = conn.Table<WunddokuDefBO>()
					.Where(x => x.BewohnerID == bewohnerid
						&& ((x.GultigVonDatum <= validto
								&& (x.GultigBisDatum == null || validfrom <= x.GultigBisDatum))
							|| x.ID < 0));

				if(onlyactive)
				{
					query = query.Where(x => x.IsActive);
				}

				if(onlynotcured)
				{
					query = query.Where(x => x.VerheiltDatum == null);
				}

				// Materializing the list first lets the nested report query run on the same
				// connection; this costs one extra query per row.
				foreach (WunddokuDefBO item in query.ToList())
				{
					string reftyp = ReferenceFromEnum.Wunddoku.GetStringValue();
					List<PflegeberichtDefBO> pbs = conn.Table<PflegeberichtDefBO>()
						.Where(x => x.ReferenceGuid == item.GlobalID
							&& x.ReferenceFrom == reftyp).ToList();

					// Only the first matching report is attached; any further matches are dropped.
					llres.Add(new WunddokuBO(item, pbs.FirstOrDefault()));
				}

				#endregion
			}

			// Built from local data only, so a later server response cannot change what this call
			// returns.
			ServiceResponse<List<WunddokuBO>> res = new ServiceResponse<List<WunddokuBO>>(llres);
			if(EDKMApplicationSource.Application.WebQueueOperationMode
				== ConnectionModeEnum.OccasionallyConnected)
			{
				#region - Backend call -

				string relpath = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/Wunddokus"
					, RESTUtil.EncodeURLString(account.BO.DAC)
					, RESTUtil.EncodeURLString(mandant.BO.MandID)
					, RESTUtil.EncodeURLString(bewohnerid.ToString()));

				string qrystr = string.Empty;

				if (localmaxvaliditytimestamp == null)
				{
					// With MOB_DaysGeneralPast set to 30, DateFrom becomes midnight UTC today
					// minus 30 days, in round-trip format.
					qrystr = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
				}

				string sprachcode = EDKMApplicationSource.Application.SprachCode;

				WebQueueProcessor.Current.EnqueueItem(
					HttpMethod.Get,
					relpath,
					qrystr,
					1,
					EDKMApplicationSource.Application.CurrentUser.BO.Login,
					EDKMApplicationSource.Application.CurrentUser.BO.Password,
					localmaxvaliditytimestamp,
					1,
					sprachcode,
					OperationTypeEnum.WunddokuList,
					typeof(WunddokuRR),
					true,
					null,
					null,
					null,
					null,
					null,
					null,
					localmaxvaliditytimestamp == null);

				#endregion
			}

			return res;
		}
		#endregion
		#endregion
	}
}
