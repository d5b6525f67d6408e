/*
 * Synchronizes Verordnung records from the web queue into the local SQLite database, together with
 * their time-table rows, custom-table rows and an optional nested Pflegebericht. OnProcessObject
 * inserts a new record at version 1 or replaces an existing one, rebuilds all child rows from the
 * incoming planning description, and hands the nested report to PflegeberichtHandler.
 * OnProcessConflict marks a local record and its linked report as rejected and announces the
 * change. OnProcessUndo reverts a previously written representation, either by deleting what it
 * created or by restoring the prior snapshot.
 */
namespace DORRIVIK.Shared.WebQueue
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Zendanix.Belmerel.Shared;
	using Zendanix.Belmerel.Shared.REST;

	using SQLite;

	using System.Diagnostics;
	using Backend.RR;

	public class VerordnungHandler : HandlerBase
	{
		#region Constructor

		public VerordnungHandler()
		{
		}
		#endregion



		#region implementation

		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			List<ActionDoneResult> retlist = new List<ActionDoneResult>();


			var rr_I = rr as Backend.RR.V1_Level1.VerordnungRR;
			// Only V1 Verordnung representations with a planning description are processed.
			// Anything else returns an empty result, breaking into an attached debugger first.
			if ((rr_I == null) || (rr_I.PlaningDescription == null))
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}

				return retlist;
			}


			var db = DORRIVIKApplicationSource.Application.DB;

			// Existing records are matched by GlobalID only.
			var localitem = db.Table<VerordnungDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();

			if (localitem == null)
			{
				// A first-time record starts with both Version and VersionSynced at 1.
				localitem = new VerordnungDefBO(rr_I);
				localitem.Version = 1;
				localitem.VersionSynced = 1;

				db.Insert(localitem);


				// Lookups referenced by the record are checked with the caller's credentials. Each
				// child row gets the same check inside the write helpers.
				CheckMissingLookUps(localitem, login, password);

				List<VerordnungTimeEntryDefBO> times = new List<VerordnungTimeEntryDefBO>();
				if (rr_I.PlaningDescription.ZeitTabelle != null)
				{
					times.AddRange(WriteTimeEntries(db, rr_I, login, password));
				}

				List<VerordnungCustomEntryDefBO> custom = new List<VerordnungCustomEntryDefBO>();
				if (rr_I.PlaningDescription.CustomTabelle != null)
				{
					custom.AddRange(WriteCustomEntries(db, rr_I, login, password));
				}

				PflegeberichtDefBO pbdef = null;

				// The nested report is processed by its own handler, and only the result whose
				// globalID equals the report's is taken. If none matches, or it is not a
				// PflegeberichtBO, the Verordnung is built without one.
				var pbrr = rr_I.Pflegebericht;
				if (pbrr != null)
				{
					PflegeberichtHandler ph = new PflegeberichtHandler();
					PflegeberichtBO pb = ph.ProcessObject(pbrr, login, password).FirstOrDefault(x => x.globalID == pbrr.GlobalID)?.BO as PflegeberichtBO;
					if (pb != null)
					{
						pbdef = pb.BO;
					}
				}

				// The returned business object bundles the record with the child rows just
				// written, rather than a fresh read from the database.
				VerordnungBO newBO = new VerordnungBO(localitem, times, custom, pbdef);
				retlist.Add(new ActionDoneResult { globalID = newBO.GlobalID, BO = newBO, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
			}
			else
			{
				// The existing row is removed and then re-inserted after merging, instead of being
				// updated. The insert is done explicitly under TableDefType.
				db.Delete(localitem);
				localitem.Merge(rr_I);
				db.Insert(localitem, this.TableDefType);


				CheckMissingLookUps(localitem, login, password);


				// All previous time entries of this record are dropped, so afterwards the table
				// holds only those from this representation. With ZeitTabelle null, the record
				// ends up with none.
				foreach (var ent in db.Table<VerordnungTimeEntryDefBO>().Where(x => x.VerordnungGuid == localitem.GlobalID).ToList())
				{
					db.Delete(ent);
				}

				List<VerordnungTimeEntryDefBO> times = new List<VerordnungTimeEntryDefBO>();
				if (rr_I.PlaningDescription.ZeitTabelle != null)
				{
					times.AddRange(WriteTimeEntries(db, rr_I, login, password));
				}

				// Custom entries are replaced the same way.
				foreach (var ent in db.Table<VerordnungCustomEntryDefBO>().Where(x => x.VerordnungGuid == localitem.GlobalID).ToList())
				{
					db.Delete(ent);
				}

				List<VerordnungCustomEntryDefBO> custom = new List<VerordnungCustomEntryDefBO>();
				if (rr_I.PlaningDescription.CustomTabelle != null)
				{
					custom.AddRange(WriteCustomEntries(db, rr_I, login, password));
				}

				PflegeberichtDefBO pbdef = null;

				var pbrr = rr_I.Pflegebericht;
				if (pbrr != null)
				{
					PflegeberichtHandler ph = new PflegeberichtHandler();
					PflegeberichtBO pb = ph.ProcessObject(pbrr, login, password).FirstOrDefault(x => x.globalID == pbrr.GlobalID)?.BO as PflegeberichtBO;
					if (pb != null)
					{
						pbdef = pb.BO;
					}
				}

				VerordnungBO newBO = new VerordnungBO(localitem, times, custom, pbdef);
				retlist.Add(new ActionDoneResult { globalID = newBO.GlobalID, BO = newBO, actiontype = ObjectProcessedEnum.UpdatedDataObject });
			}

			return retlist;
		}

		/// <summary>
		/// Turns each ZeitTabelle entry into a new active row linked to the Verordnung through
		/// VerordnungGuid. Each row is inserted, its lookups are checked, and the rows are returned
		/// in input order; a null table yields an empty list. Nothing is deleted here, so callers
		/// clear the old rows first.
		/// </summary>
		private List<VerordnungTimeEntryDefBO> WriteTimeEntries(SQLiteConnection db, Backend.RR.V1_Level1.VerordnungRR rr, string login, string password)
		{
			List<VerordnungTimeEntryDefBO> retlist = new List<VerordnungTimeEntryDefBO>();

			if (rr.PlaningDescription.ZeitTabelle != null)
			{
				foreach (var entry in rr.PlaningDescription.ZeitTabelle)
				{
					VerordnungTimeEntryDefBO def = new VerordnungTimeEntryDefBO();
					def.GlobalID = entry.GlobalID;
					def.ID = entry.ID;

					def.VerordnungGuid = rr.GlobalID;

					def.SchichtID = entry.SchichtID;
					def.Von = entry.Von;
					def.Bis = entry.Bis;
					def.Menge = entry.Menge;
					def.ZeitPunkt = entry.ZeitPunkt;
					def.IsActive = true;

					retlist.Add(def);

					db.Insert(def);

					CheckMissingLookUps(def, login, password);
				}
			}

			return retlist;
		}

		/// <summary>
		/// Works like WriteTimeEntries, but for CustomTabelle entries, which carry no ZeitPunkt.
		/// </summary>
		private List<VerordnungCustomEntryDefBO> WriteCustomEntries(SQLiteConnection db, Backend.RR.V1_Level1.VerordnungRR rr, string login, string password)
		{
			List<VerordnungCustomEntryDefBO> retlist = new List<VerordnungCustomEntryDefBO>();

			if (rr.PlaningDescription.CustomTabelle != null)
			{
				foreach (var entry in rr.PlaningDescription.CustomTabelle)
				{
					VerordnungCustomEntryDefBO def = new VerordnungCustomEntryDefBO();
					def.GlobalID = entry.GlobalID;
					def.ID = entry.ID;

					def.VerordnungGuid = rr.GlobalID;

					def.SchichtID = entry.SchichtID;
					def.Von = entry.Von;
					def.Bis = entry.Bis;
					def.Menge = entry.Menge;
					def.IsActive = true;

					retlist.Add(def);

					db.Insert(def);

					CheckMissingLookUps(def, login, password);
				}
			}

			return retlist;
		}


		protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
		{
			base.OnProcessList(list, login, password);
		}


		/// <summary>
		/// On a conflict, the local record is flagged Rejected and persisted, and so is the
		/// Pflegebericht that references it with the Verordnung reference type. An unknown
		/// contentid changes nothing. Each change is announced as a LocalBOChangedEventArgs on the
		/// UI task scheduler: the report first, then the Verordnung rebuilt from its current child
		/// rows.
		/// </summary>
		protected override void OnProcessConflict(Guid contentid)
		{
			base.OnProcessConflict(contentid);


			var db = DORRIVIKApplicationSource.Application.DB;
			var verord = db.Table<VerordnungDefBO>().Where(x => x.GlobalID == contentid).FirstOrDefault();

			if (verord != null)
			{


				verord.Rejected = true;
				db.Update(verord);


				var reftyp = ReferenceFromEnum.Verordnung.GetStringValue();

				var vorderent = db.Table<VerordnungTimeEntryDefBO>().Where(x => x.VerordnungGuid == verord.GlobalID).ToList();
				var customent = db.Table<VerordnungCustomEntryDefBO>().Where(x => x.VerordnungGuid == verord.GlobalID).ToList();

				// Only the first report matching both the reference GUID and the reference type is
				// flagged.
				var pfl = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == verord.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();

				if (pfl != null)
				{
					pfl.Rejected = true;
					db.Update(pfl);


					EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs() { ChangedBOs = new List<object>() { new PflegeberichtBO(pfl) } }, BelmerelApplicationBase.Current.UITaskScheduler);
				}


				VerordnungBO vord = new VerordnungBO(verord, vorderent, customent, pfl);
				EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs() { ChangedBOs = new List<object>() { vord } }, BelmerelApplicationBase.Current.UITaskScheduler);
			}
		}

		protected override Type TableDefType
		{
			get { return typeof(VerordnungDefBO); }
		}

		protected override Type BOType
		{
			get { return typeof(VerordnungBO); }
		}

		/// <summary>
		/// Returns true when the undo was handled. The base implementation gets the first try;
		/// otherwise only V1 Verordnung content is handled here.
		/// </summary>
		protected override bool OnProcessUndo(string writtenContent, string undoContent, Type rrtype, string login, string password)
		{
			if (base.OnProcessUndo(writtenContent, undoContent, rrtype, login, password) == true)
			{
				return true;
			}

			if (rrtype != typeof(Backend.RR.V1_Level1.VerordnungRR))
			{
				return false;
			}

			var db = DORRIVIKApplicationSource.Application.DB;

			// The marker NewContentCreated means the write created the record. Undo then removes
			// the record, its time and custom rows, and any nested report through
			// PflegeberichtHandler with the same marker. Written content that fails to parse or
			// parses to null returns false.
			if (undoContent == "NewContentCreated")
			{
				Backend.RR.V1_Level1.VerordnungRR verord_written = null;
                try
                {
                    verord_written = RESTUtil.DeserializeFromJson<Backend.RR.V1_Level1.VerordnungRR>(writtenContent);
                }
                catch
                {
                    return false;
                }


				if (verord_written != null)
				{
					var localitem = db.Table<VerordnungDefBO>().Where(x => x.GlobalID == verord_written.GlobalID).FirstOrDefault();

					if (localitem != null)
					{
						db.Delete(localitem);
					}

					foreach (var ent in DORRIVIKApplicationSource.Application.DB.Table<VerordnungTimeEntryDefBO>().Where(x => x.VerordnungGuid == verord_written.GlobalID))
					{
						db.Delete(ent);
					}

					foreach (var ent in DORRIVIKApplicationSource.Application.DB.Table<VerordnungCustomEntryDefBO>().Where(x => x.VerordnungGuid == verord_written.GlobalID))
					{
						db.Delete(ent);
					}

					var pbrr = verord_written.Pflegebericht;
					if (pbrr != null)
					{
						var jsonobj = RESTUtil.SerializeToJson(pbrr);

						PflegeberichtHandler ph = new PflegeberichtHandler();
						if (ph.ProcessUndo(jsonobj, "NewContentCreated", typeof(Backend.RR.V1_Level1.PflegeberichtRR), login, password) == false)
						{
							return false;
						}
					}
				}
				else
				{
					return false;
				}
			}
			else if ((writtenContent != null) && (undoContent != null))
			{
				Backend.RR.V1_Level1.VerordnungRR verord_written = null;
                try
                {
                    verord_written = RESTUtil.DeserializeFromJson<Backend.RR.V1_Level1.VerordnungRR>(writtenContent);
                }
                catch
                {
                    return false;
                }

                Backend.RR.V1_Level1.VerordnungRR verord = null;
                try
                {
                    verord = RESTUtil.DeserializeFromJson<Backend.RR.V1_Level1.VerordnungRR>(undoContent);
                }
                catch
                {
                    return false;
                }

				if ((verord_written != null) && (verord != null))
				{
					var localitem = db.Table<VerordnungDefBO>().Where(x => x.GlobalID == verord_written.GlobalID).FirstOrDefault();

					if (localitem != null)
					{
						localitem.Merge(verord);
						localitem.DecreaseVersion();
						db.Update(localitem);


						foreach (var ent in DORRIVIKApplicationSource.Application.DB.Table<VerordnungTimeEntryDefBO>().Where(x => x.VerordnungGuid == localitem.GlobalID))
						{
							db.Delete(ent);
						}

						foreach (var ent in DORRIVIKApplicationSource.Application.DB.Table<VerordnungCustomEntryDefBO>().Where(x => x.VerordnungGuid == localitem.GlobalID))
						{
							db.Delete(ent);
						}

						WriteTimeEntries(db, verord, login, password);
						WriteCustomEntries(db, verord, login, password);


						var pbrr_written = verord_written.Pflegebericht;
						var pbrr = verord.Pflegebericht;

						PflegeberichtHandler ph = new PflegeberichtHandler();

						string jsonpbwritten = null;
						if (pbrr_written != null)
						{
							jsonpbwritten = RESTUtil.SerializeToJson(pbrr_written);
						}

						string jsonpb = null;
						if (pbrr != null)
						{
							jsonpb = RESTUtil.SerializeToJson(pbrr);
						}



						// If the written version had a report, it is undone back to the prior
						// report, or with NewContentCreated when the prior version had none; for
						// example, a report added by the write is deleted. If only the prior
						// version had a report, it is processed again to restore it. With neither,
						// nothing happens.
						if (string.IsNullOrEmpty(jsonpbwritten) == false)
						{
							if (ph.ProcessUndo(jsonpbwritten, ((string.IsNullOrEmpty(jsonpb) == true) ? "NewContentCreated" : jsonpb), typeof(Backend.RR.V1_Level1.PflegeberichtRR), login, password) == false)
							{
								return false;
							}
						}
						else if (string.IsNullOrEmpty(jsonpbwritten) && (string.IsNullOrEmpty(jsonpb) == false))
						{
							ph.ProcessObject(pbrr, login, password);
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				// Null written or undo content without the creation marker cannot be undone.
				return false;
			}

			return true;
		}

		#endregion

	}
}
