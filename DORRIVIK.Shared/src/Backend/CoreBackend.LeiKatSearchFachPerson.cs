/*
 * Reads LeiKatDefBO and FachPersonDefBO rows from the shared local SQLite database under DBLock
 * and returns them as LeiKatBO and FachPersonBO lists or single objects. The search methods build
 * a filtered TableQuery, then keep only rows whose comma-separated MandIDs match the given
 * mandant. After the lock is released, and only in occasionally connected mode, they queue a
 * background GET request so the table can be refreshed from the server. The REST path and response
 * type come from the highest API level the current account supports. The local result is returned
 * at once, without waiting for the queued request, and the IfNotPresent methods queue a single-ID
 * fetch only when that ID is missing locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using SQLite;
using DORRIVIK.Shared.WebQueue;
using System.Threading.Tasks;
using System.Net.Http;
using DORRIVIK.Shared.Backend.RR.V1_Level7;

namespace DORRIVIK.Shared.Backend
{
	public partial class CoreBackend:EDKMBackendBase
	{
		/// <summary>
		/// Searches the leikats by the specified search parameters and returns a list.
		/// </summary>
		/// <returns>The leikats by search.</returns>
		/// <param name="mandant">Mandant.</param>
		/// <param name="leistungTyp">Leistung typ.</param>
		/// <param name="kategorieID">Kategorie identifier.</param>
		/// <param name="massnahmeGrpID">Massnahme grp identifier.</param>
		/// <param name="searchText">Search text.</param>
		/// <param name="onlyactive">If set to <c>true</c> onlyactive.</param>
		/// <param name="BListe">If set to <c>true</c> b liste.</param>
		/// <param name="maxcnt">Maxcnt.</param>
		public async Task<ServiceResponse<List<LeiKatBO>>> SearchLeiKat(AccountBO account,MandantBO mandant, LeistungTypEnum leistungTyp, int? kategorieID,
			int? massnahmeGrpID, string searchText, bool onlyactive, bool BListe, int? maxcnt=null)
		{
			PrepareBackendCall();

			// ts is set under the lock and read afterwards, both to choose the OnlyActive query
			// and to pass it along with the queued request.
			DateTimeOffset? ts = null;

			ServiceResponse<List<LeiKatBO>> response = null;

			// Both list type IDs come from the lookup cache before DBLock is taken; each is null
			// when no cached item has that ValueName.
			int? AListeID = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ListenTyp).FirstOrDefault(x => x.BO.ValueName == "MediA")?.BO.ID;
			int? BListeID = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ListenTyp).FirstOrDefault(x => x.BO.ValueName == "MediB")?.BO.ID;

			lock (EDKMApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = EDKMApplicationSource.Application.DB;

				ts = GetMaxValidityTimestamp(db,typeof(LeiKatDefBO));

				// Each filter below is stacked onto this one TableQuery, and nothing runs against
				// SQLite until ToList.
				TableQuery<LeiKatDefBO> query = db.Table<LeiKatDefBO>().Where(x => x.Typ == leistungTyp);

				// Without BListe, rows with no list type are kept together with rows whose
				// ListenTypID is the MediA ID; with BListe, only rows with the MediB ID remain.
				if(!BListe)
				{
					query = query.Where(x => x.ListenTypID == null || x.ListenTypID == AListeID);
				}
				else
				{
					query = query.Where(x => x.ListenTypID == BListeID);
				}

				if (kategorieID != null)
				{
					query = query.Where(x => x.LeistungsKategorieID == kategorieID);
				}

				if (massnahmeGrpID != null)
				{
					query = query.Where(x => x.ItemGrpID == massnahmeGrpID);
				}

				if (!String.IsNullOrEmpty(searchText))
				{
					// Both the column and the search text are lowered, so "ABC" and "abc" match
					// the same rows; tmps is captured once for the query.
					string tmps = searchText.ToLower();
					query = query.Where(x => x.Bezeichnung.ToLower().Contains(tmps));
				}

				if (onlyactive)
                {
					query = query.Where(x => x.IsActive);
                }

				if (maxcnt != null)
				{
					// One row beyond the limit is read and the list is not trimmed here. With
					// maxcnt 20, up to 21 rows come back when more match. The limit applies before
					// the mandant filter below, so fewer rows can remain after it.
					query = query.Take(maxcnt.Value + 1);
				}

				List<LeiKatDefBO> qresult = query.ToList();

				if (qresult != null)
                {
					if (mandant != null)
					{
						// MandIDs is split on commas and each entry is trimmed. A row is kept when
						// an entry equals the mandant's MandID or is an empty string. For example,
						// MandIDs "A1, B2" with MandID "B2" gives the entries A1 and B2, which is
						// a match.
						response = new ServiceResponse<List<LeiKatBO>>(qresult.Where(x =>
						{
							IEnumerable<string> mandList = (x.MandIDs ?? String.Empty).ToListFromDelimitedString<string>(y => y.Trim(), ",");
							return mandList.Contains(mandant.BO.MandID) || mandList.Contains(String.Empty);
						}).Select(x => new LeiKatBO(x)).ToList());
					}
					else
					{
						// With no mandant, every queried row is returned whatever its MandIDs
						// holds.
						response = new ServiceResponse<List<LeiKatBO>>(new List<LeiKatBO>(qresult.Select(x => new LeiKatBO(x))));
					}
				}
			}

			// Requests are queued only once a local result exists, and outside DBLock.
			if (response != null)
			{
				// In any other connection mode the local result is returned and nothing is queued.
				if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
				{
					// The levels are checked from highest to lowest, so an account at V7 takes
					// only the first branch. The level number passed (7, 5, 2, 1) matches the
					// namespace of the RR response type.
					if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V7)
					{

						string query = String.Empty;

						// When no local timestamp exists, OnlyActive=true is sent, and the last
						// argument, !ts.HasValue, is then true.
						if (!ts.HasValue)
						{
							query = "OnlyActive=true";
						}

						// The credentials sent are those of the current user, not values passed to
						// this method. Only the account's DAC comes from the parameters.
						WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/LeiKats", RESTUtil.EncodeURLString(account.BO.DAC)),
							query, 7, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, ts, 3, EDKMApplicationSource.Application.SprachCode,
							OperationTypeEnum.LeiKatList, typeof(RR.V1_Level7.LeiKatRR), true,
							null, null, null, null, null, null, !ts.HasValue);
					}
					else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V5)
					{

						string query = String.Empty;

						if (!ts.HasValue)
						{
							query = "OnlyActive=true";
						}

						WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/LeiKats", RESTUtil.EncodeURLString(account.BO.DAC)),
							query, 5, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, ts, 3, EDKMApplicationSource.Application.SprachCode,
							OperationTypeEnum.LeiKatList, typeof(RR.V1_Level5.LeiKatRR), true,
							null, null, null, null, null, null, !ts.HasValue);
					}
					else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
					{
						string query2 = String.Empty;

						if (!ts.HasValue)
						{
						query2 = "OnlyActive=true";
						}

						WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/LeiKats", RESTUtil.EncodeURLString(account.BO.DAC)),
						query2, 2, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, ts, 3, EDKMApplicationSource.Application.SprachCode,
						OperationTypeEnum.LeiKatList, typeof(RR.V1_Level2.LeiKatRR), true,
						null, null, null, null, null, null, !ts.HasValue);
					}
					else if (mandant != null)
					{

						string query2 = String.Empty;

						if (!ts.HasValue)
						{
							query2 = "OnlyActive=true";
						}

						// Version 1 is scoped per unit, so no refresh is queued here for a null mandant,
						// which the local filter above accepts.
						WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/Mandants/{1}/LeiKats",
						RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID)),
							query2, 1, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, ts, 3, EDKMApplicationSource.Application.SprachCode,
							OperationTypeEnum.LeiKatList, typeof(RR.V1_Level1.LeiKatRR), true,
							null, null, null, null, null, null, !ts.HasValue);
					}
				}
				// The local response is returned whether or not a request was queued.
				return response;
			}
			// Reached only when no response was built under the lock; the caller then gets
			// GeneralError.
			return new ServiceResponse<List<LeiKatBO>>(ServiceErrorCodeEnum.GeneralError);
		}

		/// <summary>
		/// Schedules the leikat preload of all local leikat identifier db.
		/// </summary>
		public async Task<ServiceResponse> ScheduleLeiKatPreload(AccountBO account,MandantBO mandant)
		{
			PrepareBackendCall();

			DateTimeOffset? ts = null;

			// The result is NoError in every case; the connection mode only decides whether an
			// update is scheduled.
			ServiceResponse response = new ServiceResponse(ServiceErrorCodeEnum.NoError);

			if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
			{
				lock (EDKMApplicationSource.Application.DBLock)
				{
					SQLiteConnection db = EDKMApplicationSource.Application.DB;
					// Only the timestamp is read under the lock. ScheduleLeikatUpdate is called
					// after the lock is released, with ts null when the table gives none.
					ts = GetMaxValidityTimestamp(db,typeof(LeiKatDefBO));
				}

				ScheduleLeikatUpdate(account, mandant, ts);
			}

			return response;
		}

		/// <summary>
		/// Schedules the leikat update if not present.
		/// </summary>
		/// <param name="account">Account.</param>
		/// <param name="login">Login.</param>
		/// <param name="password">Password.</param>
		/// <param name="id">Identifier.</param>
		public void ScheduleLeiKatUpdateIfNotPresent(AccountBO account, string login, string password, int id)
		{
			// A null account returns before PrepareBackendCall, so nothing is prepared or queued.
			if(account==null)
				return;

			PrepareBackendCall();

			if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
			{
				lock (EDKMApplicationSource.Application.DBLock)
				{
					//NOTE: no cache used here since it is local db
					LeiKatDefBO tmp = EDKMApplicationSource.Application.DB.Table<LeiKatDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
					// A fetch is queued only when no local row has this ID; for id 42 the query is
					// "ID=42".
					if (tmp == null)
					{
						// The levels are checked from V7 down, and an account below V2 gets no
						// request here.
						if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V7)
						{
							string query = String.Format("ID={0}", id);
							// Unlike the search methods, this request is queued while DBLock is
							// still held. It uses the login and password passed in, a null
							// timestamp, and false as the last argument.
							WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/LeiKats", RESTUtil.EncodeURLString(account.BO.DAC)),
								query,7, login, password, null, 3, EDKMApplicationSource.Application.SprachCode,
								OperationTypeEnum.LeiKatList, typeof(RR.V1_Level7.LeiKatRR), true,
								null, null, null, null, null, null, false);
						}

						else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V5)
						{
							string query = String.Format("ID={0}", id);
							WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/LeiKats", RESTUtil.EncodeURLString(account.BO.DAC)),
								query, 5, login, password, null, 3, EDKMApplicationSource.Application.SprachCode,
								OperationTypeEnum.LeiKatList, typeof(RR.V1_Level5.LeiKatRR), true,
								null, null, null, null, null, null, false);
						}
						else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
						{
							string query = String.Format("ID={0}", id);
							WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/LeiKats", RESTUtil.EncodeURLString(account.BO.DAC)),
								query, 2, login, password, null, 3, EDKMApplicationSource.Application.SprachCode,
								OperationTypeEnum.LeiKatList, typeof(RR.V1_Level2.LeiKatRR), true,
								null, null, null, null, null, null, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Searches the fachpersons by the specified search parameters and returns a list.
		/// </summary>
		/// <returns>The fachperson list.</returns>
		/// <param name="mandant">Mandant.</param>
		/// <param name="onlyactive">If set to <c>true</c> onlyactive.</param>
		public async Task<ServiceResponse<List<FachPersonBO>>> GetFachPersons(AccountBO account, MandantBO mandant, bool onlyactive)
		{
			PrepareBackendCall();

			DateTimeOffset? ts = null;

			ServiceResponse<List<FachPersonBO>> response = null;

			lock (EDKMApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = EDKMApplicationSource.Application.DB;

				ts = GetMaxValidityTimestamp(db,typeof(FachPersonDefBO));

				// There is no search text or limit here, so every row, or every active row, is
				// read.
				TableQuery<FachPersonDefBO> query = db.Table<FachPersonDefBO>();

				if (onlyactive)
				{
					query = query.Where(x => x.IsActive);
				}

				List<FachPersonDefBO> qresult = query.ToList();

				// The mandant match is the same as in SearchLeiKat: trimmed comma-separated
				// MandIDs, with an empty entry also accepted.
				if (qresult != null)
				{
					if (mandant != null)
					{
						response = new ServiceResponse<List<FachPersonBO>>(qresult.Where(x =>
						{
							IEnumerable<string> mandList = (x.MandIDs ?? String.Empty).ToListFromDelimitedString<string>(y => y.Trim(), ",");
							return mandList.Contains(mandant.BO.MandID) || mandList.Contains(String.Empty);
						}).Select(x => new FachPersonBO(x)).ToList());
					}
					else
					{
						response = new ServiceResponse<List<FachPersonBO>>(new List<FachPersonBO>(qresult.Select(x => new FachPersonBO(x))));
					}
				}
			}

			if (response != null)
			{
				if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
				{
					// FachPerson requests have only two levels: V2 and above use the account-wide
					// path, and lower levels use the per-mandant path.
					if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
					{
						string query = String.Empty;

						if (!ts.HasValue)
						{
							query = "OnlyActive=true";
						}

						// This V2 request passes false as the last argument whatever ts is.
						WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/FachPersons", RESTUtil.EncodeURLString(account.BO.DAC)),
							query, 2, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, ts, 3, EDKMApplicationSource.Application.SprachCode,
							OperationTypeEnum.FachPersonList, typeof(RR.V1_Level2.FachPersonRR), 
							true,null,null,null,null,null,null, false);
					}
					else if (mandant != null)
					{

						string query = String.Empty;

						if (!ts.HasValue)
						{
							query = "OnlyActive=true";
						}

						// Version 1 puts the unit in the path, so it is queued only with a mandant.
						WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/Mandants/{1}/FachPersons",
						RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID)),
							query, 1, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, ts, 3, EDKMApplicationSource.Application.SprachCode,
							OperationTypeEnum.FachPersonList, typeof(RR.V1_Level1.FachPersonRR),
							true,null,null,null,null,null,null, !ts.HasValue);
					}
				}
				// The local list is returned without waiting for the queued request.
				return response;
			}
			return new ServiceResponse<List<FachPersonBO>>(ServiceErrorCodeEnum.GeneralError);
		}

		/// <summary>
		/// Gets the fachperson by ID from local db.
		/// </summary>
		/// <returns>The fach person by I.</returns>
		/// <param name="id">Identifier.</param>
		public async Task<ServiceResponse<FachPersonBO>> GetFachPersonByID(int id)
		{
			PrepareBackendCall();

			lock (EDKMApplicationSource.Application.DBLock)
			{
				// Only the local table is read and no request is queued, so an ID not stored
				// locally gives GeneralError.
				FachPersonDefBO tmp = EDKMApplicationSource.Application.DB.Table<FachPersonDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
				if (tmp != null)
				{
					return new ServiceResponse<FachPersonBO>(new FachPersonBO(tmp));
				}
				else
				{
					return new ServiceResponse<FachPersonBO>(ServiceErrorCodeEnum.GeneralError);
				}
			}
		}
			
			/// <summary>
			/// Searches the fachperson by the specified search parameters and returns a list.
			/// </summary>
			/// <returns>The fachperson list.</returns>
		/// <param name="account">Account.</param>
		/// <param name="mandant">Mandant.</param>
		/// <param name="searchText">Search text.</param>
		/// <param name="onlyactive">If set to <c>true</c> onlyactive.</param>
		/// <param name="maxcnt">Maxcnt.</param>
		public async Task<ServiceResponse<List<FachPersonBO>>> SearchFachPerson(AccountBO account,MandantBO mandant, string searchText, bool onlyactive, int? maxcnt = null)
		{
			PrepareBackendCall();

			DateTimeOffset? ts = null;

			ServiceResponse<List<FachPersonBO>> response = null;

			lock (EDKMApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = EDKMApplicationSource.Application.DB;

				ts = GetMaxValidityTimestamp(db,typeof(FachPersonDefBO));

				TableQuery<FachPersonDefBO> query = db.Table<FachPersonDefBO>();

				if (!String.IsNullOrEmpty(searchText))
				{
					string tmps = searchText.ToLower();
					// A row matches when the lowered text occurs in either Name or Vorname. For
					// example, "mit" matches Name "Smith" through its lowered form "smith".
					query = query.Where(x => x.Name.ToLower().Contains(tmps) ||
											  x.Vorname.ToLower().Contains(tmps));
				}

				if (onlyactive)
				{
					query = query.Where(x => x.IsActive);
				}

				if (maxcnt != null)
				{
					// As in SearchLeiKat, maxcnt 10 reads up to 11 rows, and this happens before
					// the mandant filter.
					query = query.Take(maxcnt.Value + 1);
				}

				List<FachPersonDefBO> qresult = query.ToList();

				if (qresult != null)
				{
					if (mandant != null)
					{
						// The mandant match is the same as in GetFachPersons.
						response = new ServiceResponse<List<FachPersonBO>>(qresult.Where(x =>
						{
							IEnumerable<string> mandList = (x.MandIDs ?? String.Empty).ToListFromDelimitedString<string>(y => y.Trim(), ",");
							return mandList.Contains(mandant.BO.MandID) || mandList.Contains(String.Empty);
						}).Select(x => new FachPersonBO(x)).ToList());
					}
					else
					{
						response = new ServiceResponse<List<FachPersonBO>>(new List<FachPersonBO>(qresult.Select(x => new FachPersonBO(x))));
					}
				}
			}

			if (response != null)
			{
				if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
				{
					// Unlike GetFachPersons, the V2 branch here passes !ts.HasValue as the last
					// argument.
					if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
					{
						string query = String.Empty;

						if (!ts.HasValue)
						{
							query = "OnlyActive=true";
						}

						WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/FachPersons", RESTUtil.EncodeURLString(account.BO.DAC)),
							query, 2, EDKMApplicationSource.Application.CurrentUser.BO.Login,
							EDKMApplicationSource.Application.CurrentUser.BO.Password, ts, 3, EDKMApplicationSource.Application.SprachCode,
							OperationTypeEnum.FachPersonList, typeof(RR.V1_Level2.FachPersonRR), true,
							null, null, null, null, null, null, !ts.HasValue);
					}
					else if (mandant != null)
					{
						// The per-mandant path is used only below V2 and only with a mandant;
						// otherwise nothing is queued.
						string query = String.Empty;

						if (!ts.HasValue)
						{
							query = "OnlyActive=true";
						}

						WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/Mandants/{1}/FachPersons",
						RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID)),
							query, 1, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, ts, 3, EDKMApplicationSource.Application.SprachCode,
							OperationTypeEnum.FachPersonList, typeof(RR.V1_Level1.FachPersonRR), true,
							null, null, null, null, null, null, !ts.HasValue);
					}
				}
				// The local list is returned at once, whether or not a request was queued.
				return response;
			}
			return new ServiceResponse<List<FachPersonBO>>(ServiceErrorCodeEnum.GeneralError);
		}

		/// <summary>
		/// Schedules the fachperson update if not present.
		/// </summary>
		/// <param name="account">Account.</param>
		/// <param name="login">Login.</param>
		/// <param name="password">Password.</param>
		/// <param name="id">Identifier.</param>
		public void ScheduleFachPersonUpdateIfNotPresent(AccountBO account, string login, string password, int id)
		{
			// A null account returns before PrepareBackendCall and queues nothing.
			if(account==null)
				return;

			PrepareBackendCall();

			if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
			{
				lock (EDKMApplicationSource.Application.DBLock)
				{
					//NOTE: not possible to use cache since it is local db
					FachPersonDefBO tmp = EDKMApplicationSource.Application.DB.Table<FachPersonDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
					// A fetch is queued only when the ID is missing from the local table.
					if (tmp == null)
					{
						// Only accounts at V2 or above queue a fetch. Unlike the LeiKat
						// counterpart, the last argument here is true.
						if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
						{
							string query = String.Format("ID={0}", id);
							WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, String.Format("/DACs/{0}/FachPersons", RESTUtil.EncodeURLString(account.BO.DAC)),
								query, 2, login, password, null, 3, EDKMApplicationSource.Application.SprachCode,
								OperationTypeEnum.FachPersonList, typeof(RR.V1_Level2.FachPersonRR), true,
								null, null, null, null, null, null, true);
						}
					}
				}
			}
		}
	}
}
