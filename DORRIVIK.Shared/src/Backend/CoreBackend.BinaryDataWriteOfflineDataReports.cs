/*
 * Stores binary data locally and queues it for upload, builds and queues offline-data download
 * requests, returns locally cached resident reports, and queues refreshes of report types taken
 * from the resident menu. Each method does its database reads and writes while holding the
 * application's DBLock on the shared SQLite connection. Server traffic never happens inline:
 * requests go into WebQueueProcessor, and the methods return queue ids or local data at once.
 * WriteBinaryData works in a fixed order: database row, then files in BinFolderPath, then a change
 * event, then the queue entry.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared.REST;
using System.Net.Http;
using Newtonsoft.Json;
using DORRIVIK.Shared.WebQueue;
using SQLite;
using System.IO;

namespace DORRIVIK.Shared.Backend
{
	public partial class CoreBackend : DORRIVIKBackendBase
	{
		#region Methods: BinaryData

		/// <summary>
		/// Returns the id of the queue entry that will send the data to the server. The caller's
		/// binarydata is modified here: on update its BO gets the stored row's ID, and on insert
		/// its BO becomes the inserted row. fulldata and alternativedata are base64 file contents,
		/// and null or empty means an empty file.
		/// </summary>
		public async Task<ServiceResponse<int>> WriteBinaryData(AccountBO account, MandantBO mandant, BinaryDataBO binarydata, string fulldata, string alternativedata, int? queuepredecessor, Guid? serialgroupid = null)
		{
			PrepareBackendCall();

			// Step 0: get existing binary data, if any
			BinaryDataDefBO existingbindata = null;
			BinaryDataBO existingbo = null;
			// Only the database steps run under the lock, so the file writes and the enqueue below
			// can interleave with other callers.
			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;
				GetMaxValidityTimestamp(db, typeof(BinaryDataDefBO), $"GlobalID='{binarydata.GlobalID}'");
				existingbindata = db.Table<BinaryDataDefBO>().Where(x => x.GlobalID == binarydata.GlobalID).FirstOrDefault();

				// Step 1: Update local database
				if (existingbindata != null)
				{
					// The copy is taken before Merge, so existingbo keeps the previous state. It
					// is later serialized into the queue entry's undo content.
					existingbo = new BinaryDataBO(existingbindata.Copy());
					// The incoming values are merged into the stored row and its version is
					// bumped, rather than replacing the row outright.
					existingbindata.Merge(binarydata.BO);
					existingbindata.IncreaseVersion();
					db.Update(existingbindata);

					// The caller's object takes the local primary key, so later code that uses
					// binarydata refers to the same row.
					binarydata.BO.ID = existingbindata.ID;
				}
				else
				{
					// A new record is inserted as the caller's own BO object, with its version
					// information reset first.
					existingbindata = binarydata.BO;
					existingbindata.ResetVersionInfo();
					db.Insert(existingbindata);
				}
			}

			// Step 2: Update local files in FileSystem

			// full File
			string fullfilefilepath = Path.Combine(DORRIVIKApplicationSource.Application.BinFolderPath, $"{binarydata.GlobalID}_{binarydata.BO.DataType.GetStringValue()}{Constants.FullBinDataFilenameAdorner}");
			// A new file is written only if the old one is gone. If DeleteFile fails after its
			// retries, the previous file stays on disk even though the database row was already
			// updated.
			if (DeleteFile(fullfilefilepath))
			{
				if (!string.IsNullOrEmpty(fulldata))
				{
					// Convert.FromBase64String throws FormatException on malformed input. The
					// database change above has already been committed by that point.
					byte[] fullfile = Convert.FromBase64String(fulldata);
					using (FileStream stream = File.Create(fullfilefilepath))
					{
						stream.Write(fullfile, 0, fullfile.Length);
						stream.Flush();
						stream.Close();
					}
				}
				else
				{
					// With no data, a zero-length file is still created, so the path exists for
					// later readers.
					using (File.Create(fullfilefilepath))
					{
					}
				}
			}

			// alternative file
			string alternativefilefilepath = Path.Combine(DORRIVIKApplicationSource.Application.BinFolderPath, $"{binarydata.GlobalID}_{binarydata.BO.DataType.GetStringValue()}{Constants.AlternativeBinDataFilenameAdorner}");
			// Uses the same delete-then-write rule as the full file, but the path has the
			// alternative-data filename suffix.
			if (DeleteFile(alternativefilefilepath))
			{
				if (!string.IsNullOrEmpty(alternativedata))
				{
					byte[] alternativefile = Convert.FromBase64String(alternativedata);
					using (FileStream stream = File.Create(alternativefilefilepath))
					{
						stream.Write(alternativefile, 0, alternativefile.Length);
						stream.Flush();
						stream.Close();
					}
				}
				else
				{

					using (File.Create(alternativefilefilepath))
					{
					}
				}
			}

			// Step 3: fire local BO changed event
			if (existingbo != null)
			{
				// An update fires a changed-BO event and a new record fires a list "created"
				// event. The events are dispatched on the UI task scheduler and not awaited.
				EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs { ChangedBOs = { binarydata } }, DORRIVIKApplicationSource.Application.UITaskScheduler);
			}
			else
			{
				EventBroadcaster.Current.FireEventAsync(new LocalBOListChangedEventArgs { BOType = typeof(BinaryDataBO), CreatedBOs = new List<object> { binarydata } }, DORRIVIKApplicationSource.Application.UITaskScheduler);
			}

			// Step 4: write to webqueue
			if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V9)
			{
				// The four branches differ only in the RR namespace, the RR type and
				// targetApiVersion, so any change must be made in all of them. For example, a
				// MaxApiVersion equal to V8 fails the V9 test and takes this next branch, with
				// targetApiVersion 8.
				HttpMethod method = HttpMethod.Post;
				RR.V1_Level9.BinaryDataRR remoteobj = RR.V1_Level9.RRFactory.GetBinaryDataRR(binarydata, fulldata, alternativedata);
				string undocontent = WebQueueProcessor.NewContentCreated;
				if (existingbo != null)
				{
					// For an update, the undo content carries the serialized previous state.
					// For a new record it stays the literal "NewContentCreated".
					undocontent = RESTUtil.SerializeToJson(RR.V1_Level9.RRFactory.GetBinaryDataRR(existingbo, fulldata, alternativedata));
				}
				string query = string.Empty;
				string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/BinaryData";
				string langcode = DORRIVIKApplicationSource.Application.SprachCode;
				string body = RESTUtil.SerializeToJson(remoteobj);
				int targetApiVersion = 9, prio = 1;
				// The entry is chained after queuepredecessor when one is given, and is tagged
				// with the record's GlobalID and the optional serial group.
				int queueentryid = WebQueueProcessor.Current.EnqueueItem(method, url, query, targetApiVersion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, langcode, OperationTypeEnum.BinaryDataUpdate, typeof(RR.V1_Level9.BinaryDataRR), false,null, body, undocontent, queuepredecessor, contentglobalid: remoteobj.GlobalID, serialgroupid: serialgroupid);

				return new ServiceResponse<int>(ServiceErrorCodeEnum.NoError, string.Empty, queueentryid);
			}
			else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V8)
			{
				HttpMethod method = HttpMethod.Post;
				RR.V1_Level8.BinaryDataRR remoteobj = RR.V1_Level8.RRFactory.GetBinaryDataRR(binarydata, fulldata, alternativedata);
				string undocontent = WebQueueProcessor.NewContentCreated;
				if (existingbo != null)
				{
					undocontent = RESTUtil.SerializeToJson(RR.V1_Level8.RRFactory.GetBinaryDataRR(existingbo, fulldata, alternativedata));
				}
				string query = string.Empty;
				string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/BinaryData";
				string langcode = DORRIVIKApplicationSource.Application.SprachCode;
				string body = RESTUtil.SerializeToJson(remoteobj);
				int targetApiVersion = 8, prio = 1;
				int queueentryid = WebQueueProcessor.Current.EnqueueItem(method, url, query, targetApiVersion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, langcode, OperationTypeEnum.BinaryDataUpdate, typeof(RR.V1_Level8.BinaryDataRR), false,null, body, undocontent, queuepredecessor, contentglobalid: remoteobj.GlobalID, serialgroupid: serialgroupid);

				return new ServiceResponse<int>(ServiceErrorCodeEnum.NoError, string.Empty, queueentryid);
			}
			else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V7)
			{
				HttpMethod method = HttpMethod.Post;
				RR.V1_Level7.BinaryDataRR remoteobj = RR.V1_Level7.RRFactory.GetBinaryDataRR(binarydata, fulldata, alternativedata);
				string undocontent = WebQueueProcessor.NewContentCreated;
				if (existingbo != null)
				{
					undocontent = RESTUtil.SerializeToJson(RR.V1_Level7.RRFactory.GetBinaryDataRR(existingbo, fulldata, alternativedata));
				}
				string query = string.Empty;
				string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/BinaryData";
				string langcode = DORRIVIKApplicationSource.Application.SprachCode;
				string body = RESTUtil.SerializeToJson(remoteobj);
				int targetApiVersion = 7, prio = 1;
				int queueentryid = WebQueueProcessor.Current.EnqueueItem(method, url, query, targetApiVersion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, langcode, OperationTypeEnum.BinaryDataUpdate, typeof(RR.V1_Level7.BinaryDataRR), false,null, body, undocontent, queuepredecessor, contentglobalid: remoteobj.GlobalID, serialgroupid: serialgroupid);

				return new ServiceResponse<int>(ServiceErrorCodeEnum.NoError, string.Empty, queueentryid);
			}
			else
			{
				HttpMethod method = HttpMethod.Post;
				RR.V1_Level1.BinaryDataRR remoteobj = RR.V1_Level1.RRFactory.GetBinaryDataRR(binarydata, fulldata, alternativedata);
				string undocontent = WebQueueProcessor.NewContentCreated;
				if (existingbo != null)
				{
					undocontent = RESTUtil.SerializeToJson(RR.V1_Level1.RRFactory.GetBinaryDataRR(existingbo, fulldata, alternativedata));
				}
				string query = string.Empty;
				string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/BinaryData";
				string langcode = DORRIVIKApplicationSource.Application.SprachCode;
				string body = RESTUtil.SerializeToJson(remoteobj);
				int targetApiVersion = 1, prio = 1;
				int queueentryid = WebQueueProcessor.Current.EnqueueItem(method, url, query, targetApiVersion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, langcode, OperationTypeEnum.BinaryDataUpdate, typeof(RR.V1_Level1.BinaryDataRR), false,null, body, undocontent, queuepredecessor, contentglobalid: remoteobj.GlobalID, serialgroupid: serialgroupid);

				return new ServiceResponse<int>(ServiceErrorCodeEnum.NoError, string.Empty, queueentryid);
			}
		}

		/// <summary>
		/// Makes up to five delete attempts and ignores every exception; the loop ends early once
		/// the file is gone. Returns true whenever the file is absent at the end, including when it
		/// never existed. For example, a file that stays locked through all five attempts gives
		/// false.
		/// </summary>
		private bool DeleteFile(string filepath)
		{
			for (int tryCount = 0; File.Exists(filepath) && tryCount < 5; tryCount++)
			{
				try
				{
					File.Delete(filepath);
				}
				catch
				{
				}
			}

			return !File.Exists(filepath);
		}

		#endregion

		#region Methods: Offline Data

		/// <summary>
		/// Collects, per data table, the newest stored validity timestamp and sends them in one
		/// queued POST to the OfflineData endpoint. The queue entry id is discarded, and an empty
		/// ServiceResponse is returned right after enqueueing.
		/// </summary>
		public async Task<ServiceResponse> ScheduleOfflineDataDownload(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset effectivedate)
		{
			PrepareBackendCall();

			// The request object is filled under the lock so that every timestamp comes from one
			// consistent view of the database.
			RR.V1_Level1.OfflineDataRequestInfoRR requestinfo = new RR.V1_Level1.OfflineDataRequestInfoRR();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

				requestinfo.EffectiveDate = effectivedate;

				var bewohner = db.Table<BewohnerDefBO>().Where(x => x.ID == bewohnerid).ToList().FirstOrDefault();
				if (bewohner != null)
				{
					// The resident timestamp covers every resident in the same house and station,
					// not only this one. An unknown bewohnerid sends null.
					requestinfo.BewohnerModifiedSince = GetMaxValidityTimestamp(db, typeof(BewohnerDefBO), $"HausID={bewohner.HausID} AND StationID={bewohner.StationID}");
				}
				else
				{
					requestinfo.BewohnerModifiedSince = null;
				}

				if (bewohner != null)
				{
					// The photo is matched by the resident's GlobalID, and its ModifiedOn is used
					// instead of a validity timestamp. If the resident is missing, this property
					// is left at its default.
					var bindata = db.Table<BinaryDataDefBO>().Where(x => x.GlobalID == bewohner.GlobalID).ToList().FirstOrDefault();
					if (bindata != null)
					{
						requestinfo.BewohnerPhotoModifiedSince = bindata.ModifiedOn;
					}
					else
					{
						requestinfo.BewohnerPhotoModifiedSince = null;
					}
				}

				// Most tables are filtered by the numeric bewohnerid, which is interpolated
				// directly into the condition string.
				requestinfo.AusscheidungModifiedSince = GetMaxValidityTimestamp(db, typeof(AusscheidungDefBO), $"BewohnerID={bewohnerid}");
				// The condition 1=1 applies no filter, so the question timestamp is taken across
				// the whole table.
				requestinfo.FragenModifiedSince = GetMaxValidityTimestamp(db, typeof(FragenDefBO), $"1=1");
				requestinfo.InjektionModifiedSince = GetMaxValidityTimestamp(db, typeof(InjektionDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.MedikationModifiedSince = GetMaxValidityTimestamp(db, typeof(MedikationDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.PflegeberichtModifiedSince = GetMaxValidityTimestamp(db, typeof(PflegeberichtDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.SchmerzprotModifiedSince = GetMaxValidityTimestamp(db, typeof(SchmerzprotDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.VerordnungModifiedSince = GetMaxValidityTimestamp(db, typeof(VerordnungDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.VitalwerteModifiedSince = GetMaxValidityTimestamp(db, typeof(VitalwerteDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.VitalwerteOptionsModifiedSince = null;
				requestinfo.WunddokuModifiedSince = GetMaxValidityTimestamp(db, typeof(WunddokuDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.GespracheModifiedSince = GetMaxValidityTimestamp(db, typeof(GespracheDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.BezugsPersonModifiedSince = GetMaxValidityTimestamp(db, typeof(BezugsPersonDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.FreiheitmassnahmeModifiedSince = GetMaxValidityTimestamp(db, typeof(FreiheitMassnahmeDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.ZusatzblattModifiedSince = GetMaxValidityTimestamp(db, typeof(ZusatzblattDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.ArztBefundModifiedSince = GetMaxValidityTimestamp(db, typeof(ArztBefundDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.VerfugungModifiedSince = GetMaxValidityTimestamp(db, typeof(VerfugungDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.ExtDokumentModifiedSince = GetMaxValidityTimestamp(db, typeof(ExtDokumentDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.AnfallsLeidenModifiedSince = GetMaxValidityTimestamp(db, typeof(AnfallsLeidenDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.SozDienstModifiedSince = GetMaxValidityTimestamp(db, typeof(SozDienstDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.SozBetreuModifiedSince = GetMaxValidityTimestamp(db, typeof(SozBetreuDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.BwFachpersonModifiedSince = GetMaxValidityTimestamp(db, typeof(BwFachpersonDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.SturzProtokollModifiedSince = GetMaxValidityTimestamp(db, typeof(SturzProtokollDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.PflegeleistungModifiedSince = GetMaxValidityTimestamp(db, typeof(PflegeleistungDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.PflegenachweisModifiedSince = GetMaxValidityTimestamp(db, typeof(PflegenachweisDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.ComburTestModifiedSince = GetMaxValidityTimestamp(db, typeof(ComburTestDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.MatErfModifiedSince = GetMaxValidityTimestamp(db, typeof(MatErfDefBO), $"BewohnerID={bewohnerid}");
				requestinfo.TerminModifiedSince = GetMaxValidityTimestamp(db, typeof(TerminDefBO), $"BewohnerID={bewohnerid}");
			}

			HttpMethod method = HttpMethod.Post;
			string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/OfflineData";
			// The resident ID also goes into the query string.
			string query = $"BewohnerID={RESTUtil.EncodeURLString(bewohnerid.ToString())}";
			DateTimeOffset? modifiedsince = null;
			string langcode = DORRIVIKApplicationSource.Application.SprachCode;
			int prio = 1;
			string body = RESTUtil.SerializeToJson(requestinfo);
			// Sent at API version 1 with no undo content, predecessor or serial group, so this
			// entry is not chained to other entries.
			WebQueueProcessor.Current.EnqueueItem(method, url, query, 1, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio, langcode, OperationTypeEnum.OfflineDataUpdate, typeof(RR.V1_Level1.OfflineDataRR), false,null, body, contentforundo: null, predecessorid: null, contentglobalid: null, serialgroupid: null);

			return new ServiceResponse();
		}

		#endregion

		#region Methods: Bewohner Binary Report Data

		/// <summary>
		/// Returns the cached report as base64 together with its LastResponseAt, and may queue a
		/// server refresh as a side effect. Both values are null when the resident or the record
		/// does not exist.
		/// </summary>
		public async Task<ServiceResponse<(string, DateTimeOffset?)>> GetDownloadableReport(AccountBO account, MandantBO mandant, int bewohnerid, EnumBinaryDataType bintype, bool forcerequesttoserver)
		{
			PrepareBackendCall();

			string localdownloadbase64 = null;
			DateTimeOffset? localdownloaddate = null;

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
				SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

				BewohnerDefBO bewohner = db.Table<BewohnerDefBO>().Where(x => x.ID == bewohnerid).FirstOrDefault();
				if (bewohner != null)
				{
					BinaryDataDefBO bindata = db.Table<BinaryDataDefBO>().Where(x => x.GlobalID == bewohner.GlobalID && x.DataTypeInt == (int)bintype).FirstOrDefault();
					if (bindata != null)
					{
						using (Stream fs = DORRIVIKApplicationSource.Application.PlatformDependentHelpers.GetBinData(bindata.GlobalID, bindata.DataType, false))
						{
							if (fs != null)
							{
								localdownloadbase64 = fs.ToBase64String();
							}
							else
							{
								DORRIVIKApplicationSource.Application.LogMessage($"Binary data file for {bindata.GlobalID}-{bindata.DataType} not found.");
								localdownloadbase64 = null;
								// A record without its file counts as stale, so a server request
								// is forced even if the caller did not ask for one.
								forcerequesttoserver = true;
							}
						}
						// The date is returned even when the file was missing, so a null report
						// can come with a non-null date.
						localdownloaddate = bindata.LastResponseAt;
					}
					else
					{
						localdownloadbase64 = null;
						localdownloaddate = null;
					}

					// The local result is kept without any server call when the account's API
					// version is below V8. Otherwise it is kept only if not forced, the cached
					// data is non-empty, a date exists, and the cache is at most
					// MOB_ReportRefreshInterval minutes old. Because the data is already known to
					// be non-empty, the inner IsNullOrEmpty test is always false. For example,
					// with an interval of 30, a report from 20 minutes ago is returned as is,
					// while one from 40 minutes ago queues a refresh. The refresh call is not
					// awaited because it runs inside the lock. It passes a null TimeSpan when
					// forced and TimeSpan.Zero otherwise.
					if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion < (int)ApiVersionEnum.V8 || 
						!forcerequesttoserver && (!string.IsNullOrEmpty(localdownloadbase64) && (string.IsNullOrEmpty(localdownloadbase64) || localdownloaddate.HasValue && ((DateTimeOffset.Now - localdownloaddate.Value) <= new TimeSpan(0, 0, DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_ReportRefreshInterval, 0)))))
					{
						// return local result, no webcall to backend here
					}
					else
					{
						// run webcall to backend
						ScheduleUpdateBinaryData(account, mandant, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, bewohner.GlobalID, bintype, forcerequesttoserver ? (TimeSpan?)null : TimeSpan.Zero, 1);
					}
				}
				else
				{
					localdownloadbase64 = null;
					localdownloaddate = null;
				}
			}

			// The returned values come only from local storage at call time, even when a refresh
			// was just queued.
			return new ServiceResponse<(string, DateTimeOffset?)>((localdownloadbase64, localdownloaddate));
		}

		#endregion

		#region Methods: Buttons

		/// <summary>
		/// Maps each report view found in the resident menu to a binary report type, then queues a
		/// refresh for every resident and report type pair.
		/// </summary>
		public async Task<ServiceResponse> ScheduleDownloadedReportsRefresh(AccountBO account, MandantBO mandant, string login, string password, List<Guid> bwids)
		{
			PrepareBackendCall();

			// The menu's Payload is used directly, so the menu call must return a list.
			List<MenuItemBO> menu = (await DORRIVIKApplicationSource.Application.CoreBackend.GetBewohnerMenuItems(account, mandant, true)).Payload;

			List<EnumBinaryDataType> reporttypes = new List<EnumBinaryDataType>();
			// Each known ViewID adds its report type once, in a fixed order, and unrecognized
			// views are ignored.
			if (menu.Any(x => x.BO.ViewID == "DIAGNOSEN_RPT"))
			{
				reporttypes.Add(EnumBinaryDataType.DiagnoseRpt);
			}
			if (menu.Any(x => x.BO.ViewID == "FLEXMEDDIAG_RPT"))
			{
				reporttypes.Add(EnumBinaryDataType.FlexMedDiagRpt);
			}
			if (menu.Any(x => x.BO.ViewID == "MEDIKATION_RPT"))
			{
				reporttypes.Add(EnumBinaryDataType.MedikationRpt);
			}
			if (menu.Any(x => x.BO.ViewID == "VERORDNUNG_RPT"))
			{
				reporttypes.Add(EnumBinaryDataType.VerordnungRpt);
			}
			if (menu.Any(x => x.BO.ViewID == "BIOGRAPHIE_RPT"))
			{
				reporttypes.Add(EnumBinaryDataType.BiographieRpt);
			}
			if (menu.Any(x => x.BO.ViewID == "STANDARDPFLEGEPLAN_RPT"))
			{
				reporttypes.Add(EnumBinaryDataType.StdPflegeplanungRpt);
			}
			if (menu.Any(x => x.BO.ViewID == "MEDIKATION2_RPT"))
			{
				reporttypes.Add(EnumBinaryDataType.Medikation2Rpt);
			}
			if (menu.Any(x => x.BO.ViewID == "MEDIKATION_R_RPT"))
			{
				reporttypes.Add(EnumBinaryDataType.MedikationRRpt);
			}

			// For example, 3 resident GUIDs and 2 matching report views give 6 calls. An empty
			// bwids list, or a menu with none of these views, schedules nothing.
			foreach (Guid bwid in bwids)
			{
				foreach (EnumBinaryDataType reporttype in reporttypes)
				{
					// The calls are awaited one after another with TimeSpan.Zero. The last
					// argument is 5 here, whereas GetDownloadableReport passes 1.
					await ScheduleUpdateBinaryData(account, mandant, login, password, bwid, reporttype, TimeSpan.Zero, 5);
				}
			}
			return new ServiceResponse();
		}

		#endregion
	}
}
