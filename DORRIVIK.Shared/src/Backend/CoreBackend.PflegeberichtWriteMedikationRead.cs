/*
 * Creates, stores and queues Pflegebericht records, keeps a Pflegebericht linked to another
 * written entity in step with it, and reads Medikation records from the local SQLite database.
 * CreatePflegeberichtForEntity builds an unsaved record and fills in its event code, dates and
 * reference. WritePflegebericht merges or inserts that record under DBLock and then queues a POST.
 * It also queues a dependent GET that reloads the list, with the API level chosen from the
 * account's MaxApiVersion. UpdateLinkedPB and the insert path both give new local rows a negative
 * ID below the current minimum. The Medikation readers gather the definition row, its time and
 * custom entries, and its linked Pflegebericht.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using DORRIVIK.Shared.WebQueue;
using Zendanix.Belmerel.Shared.Extensions;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level12;

namespace DORRIVIK.Shared.Backend
{
	public partial class CoreBackend : DORRIVIKBackendBase
	{
		/// <summary>
		/// Returns a filled but unsaved record; nothing here writes to the database or queues a
		/// request. The event code comes from the account settings first and from a fixed name
		/// mapping only as a fallback.
		/// </summary>
		public async Task<ServiceResponse<PflegeberichtBO>> CreatePflegeberichtForEntity(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset pbdate, Guid entityid, ReferenceFromEnum reffrom)
		{
			// Runs CreatePflegebericht synchronously. A null response and a null payload both end
			// up as pb == null, which gives a GeneralError response.
			var pb = BelmerelTask.Sync<ServiceResponse<PflegeberichtBO>>(() => { return DORRIVIKApplicationSource.Application.CoreBackend.CreatePflegebericht(account, mandant, bewohnerid); })?.Payload;
			if (pb == null) return new ServiceResponse<PflegeberichtBO>(ServiceErrorCodeEnum.GeneralError);

			pb.BO.BewohnerID = bewohnerid;

			// A value configured in the account settings for this reference type takes precedence
			// over the name mapping below.
			int? evtypeid = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisID(reffrom);

			if (!evtypeid.HasValue)
			{
				// Maps each reference type to the ValueName of an Ereignis lookup item. A
				// reference type not in this map, or a name with no matching cache item, leaves
				// evtypeid null, so EreignisCode is stored as null.
				Dictionary<ReferenceFromEnum, string> mappings = new Dictionary<ReferenceFromEnum, string>();
				mappings.Add(ReferenceFromEnum.AnfallsLeiden, "ANFALL");
				mappings.Add(ReferenceFromEnum.ArztBefund, "ARZTBEF");
				mappings.Add(ReferenceFromEnum.Ausscheidung, "AUSSCH");
				mappings.Add(ReferenceFromEnum.ComburTest, "COMBUR");
				mappings.Add(ReferenceFromEnum.FreiheitMassnahme, "FEM");
				mappings.Add(ReferenceFromEnum.Fragen, "FRAGEN");
				mappings.Add(ReferenceFromEnum.Gesprache, "GESPR");
				mappings.Add(ReferenceFromEnum.Pflegenachweis, "LN");
				mappings.Add(ReferenceFromEnum.MaterialErfassung, "MATERIAL");
				mappings.Add(ReferenceFromEnum.Medikation, "MEDIKATPF");
				mappings.Add(ReferenceFromEnum.Schmerzprot, "PFSCHMERZ");
                mappings.Add(ReferenceFromEnum.PflegenachweisNichtErl, "PNE");
                mappings.Add(ReferenceFromEnum.SozBetreu, "SOZIALBETR");
				mappings.Add(ReferenceFromEnum.SturzProtokoll, "STURZP");
				mappings.Add(ReferenceFromEnum.Verordnung, "VERORD");
				mappings.Add(ReferenceFromEnum.Vitalwerte, "VITALW");
				mappings.Add(ReferenceFromEnum.Wunddoku, "WUNDDOK");

				if (mappings.ContainsKey(reffrom))
				{
					// Takes the ID of the first cached lookup item whose ValueName equals the
					// mapped name. For example, Vitalwerte resolves through "VITALW".
					evtypeid = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).FirstOrDefault(x => x.BO.ValueName == mappings[reffrom])?.BO.ID;
				}
			}

			pb.BO.EreignisCode = evtypeid;
			// Both event date fields get the same timestamp, so the record covers a single point
			// in time.
			pb.BO.EreignisDatum = pbdate;
			pb.BO.EreignisDatum2 = pbdate;
			pb.BO.MassnahmenErledigt = 1;
            pb.BO.ReferenceGuid = entityid;
            pb.BO.ReferenceFrom = reffrom.GetStringValue();

            return new ServiceResponse<PflegeberichtBO>(pb);
		}

        /// <summary>
        /// Persists pb locally and queues its upload; the whole sequence runs inside DBLock. The
        /// returned response wraps the stored row (the merged existing row or the inserted clone),
        /// not the caller's pb object.
        /// </summary>
        public async Task<ServiceResponse<PflegeberichtBO>> WritePflegebericht(AccountBO account, MandantBO mandant, PflegeberichtBO pb, int? queuepredecessorid = null, Guid? serialgroupid = null)
		{
            PrepareBackendCall();
            PflegeberichtDefBO retVal;
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                // Reads the max validity timestamp for this BewohnerID before the write below
                // changes the table. That value later decides whether the list reload is
                // incremental or filtered by date.
                PflegeberichtBO aufbewobo = null; DateTimeOffset? contentfrom = GetMaxValidityTimestamp(DORRIVIKApplicationSource.Application.DB, typeof(PflegeberichtDefBO), $"BewohnerID={pb.BO.BewohnerID}");
                var exst = DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().Where(x => x.GlobalID == pb.GlobalID).FirstOrDefault();
                if (exst != null)
                {
                    // Copies the stored row before the merge so that the serialized "before" state
                    // sent with the POST reflects what was stored, not the merged result.
                    aufbewobo = new PflegeberichtBO(exst.Copy());
                    exst.Merge(pb.BO);
                    exst.IncreaseVersion();
                    DORRIVIKApplicationSource.Application.DB.Update(exst);
                    // On update, the caller's object takes the stored ID. On insert, only the
                    // clone receives the new negative ID and pb keeps its own.
                    pb.BO.ID = exst.ID;
                }
                else
                {
                    // New local rows get an ID one below the current minimum, capped at -1.
                    // Examples: an empty table gives -1, IDs {5, 12} give 4 and then -1, and IDs
                    // {-3, 7} give -4. The result is always lower than every ID already in the
                    // table.
                    int minpbid = 0;
                    if (DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().ToList().FirstOrDefault() != null)
                    {
                        minpbid = DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().Min(x => x.ID) - 1;
                    }
                    if (minpbid >= 0)
                    {
                        minpbid = -1;
                    }
                    // Inserts a clone with reset version info, so later changes to pb do not touch
                    // the stored row.
                    exst = pb.BO.Clone();
                    exst.ID = minpbid;
                    exst.ResetVersionInfo();
                    DORRIVIKApplicationSource.Application.DB.Insert(exst);
                }
                retVal = exst;

                // Branches are checked from the highest API level down, and the first level the
                // account supports wins. Each branch differs in its RRFactory, RR type and request
                // version number.
                if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12)
                {
                    HttpMethod method = HttpMethod.Post;
                    var rr = RRFactory.GetPflegeberichtRR(pb);

                    // The fourth payload argument carries either the NewContentCreated marker for
                    // a new record or the JSON of the state before the merge.
                    string serializedpbrr = WebQueueProcessor.NewContentCreated;
                    if (aufbewobo != null) { serializedpbrr = RRFactory.GetPflegeberichtRR(aufbewobo).SerializeToJson(); }
                    string query = string.Empty;
                    string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Pflegeberichts";
                    string languagecode = DORRIVIKApplicationSource.Application.SprachCode;
                    string body = rr.SerializeToJson();
                    int reqapiversion = 12;
                    int prio = 1;
                    // The returned queue item ID is used below as the predecessor of the list
                    // reload, so the GET is ordered after this POST.
                    int itemid = WebQueueProcessor.Current.EnqueueItem(method, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, languagecode, OperationTypeEnum.PflegeberichtUpdate, typeof(PflegeberichtRR), false, null, body, serializedpbrr, queuepredecessorid, rr.GlobalID, serialgroupid, false);

                    url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{pb.BO.BewohnerID.ToString().EncodeURLString()}/Pflegeberichts";

                    // When a timestamp exists, it is passed as the modified-since argument and the
                    // query stays empty. Otherwise the query asks for active entries from
                    // MOB_DaysGeneralPast days before today's UTC date. A setting of 7 starts the
                    // filter at UTC midnight seven days back, written in round-trip "O" format.
                    if (contentfrom.HasValue) { query = string.Empty; }
                    else { query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}"; }

                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, contentfrom, prio, languagecode, OperationTypeEnum.PflegeberichtList, typeof(PflegeberichtRR), true, null, null, null, itemid, null, null, true);
                }
                else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V11)
                {
                    HttpMethod method = HttpMethod.Post;
                    var rr = RR.V1_Level11.RRFactory.GetPflegeberichtRR(pb);
               
                            string serializedpbrr = WebQueueProcessor.NewContentCreated;
                    if (aufbewobo != null) { serializedpbrr = RR.V1_Level11.RRFactory.GetPflegeberichtRR(aufbewobo).SerializeToJson(); }
                    string query = string.Empty;
                    string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Pflegeberichts";
                    string languagecode = DORRIVIKApplicationSource.Application.SprachCode;
                    string body = rr.SerializeToJson();
                    int reqapiversion = 11;
                    int prio = 1;
                    int itemid = WebQueueProcessor.Current.EnqueueItem(method, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, languagecode, OperationTypeEnum.PflegeberichtUpdate, typeof(RR.V1_Level11.PflegeberichtRR), false, null, body, serializedpbrr, queuepredecessorid, rr.GlobalID, serialgroupid, false);

                    url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{pb.BO.BewohnerID.ToString().EncodeURLString()}/Pflegeberichts";

                    if (contentfrom.HasValue) { query = string.Empty; }
                    else { query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}"; }

                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, contentfrom, prio, languagecode, OperationTypeEnum.PflegeberichtList, typeof(RR.V1_Level11.PflegeberichtRR), true, null, null, null, itemid, null, null, true);
                }
                else if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V6)
                {
                    HttpMethod method = HttpMethod.Post;
                    var rr = RR.V1_Level6.RRFactory.GetPflegeberichtRR(pb);

                    string serializedpbrr = WebQueueProcessor.NewContentCreated;
                    if (aufbewobo != null) { serializedpbrr = RR.V1_Level6.RRFactory.GetPflegeberichtRR(aufbewobo).SerializeToJson(); }
                    string query = string.Empty;
                    string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Pflegeberichts";
                    string languagecode = DORRIVIKApplicationSource.Application.SprachCode;
                    string body = rr.SerializeToJson();
                    int reqapiversion = 6;
                    int prio = 1;
                    int itemid = WebQueueProcessor.Current.EnqueueItem(method, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, languagecode, OperationTypeEnum.PflegeberichtUpdate, typeof(RR.V1_Level6.PflegeberichtRR), false, null, body, serializedpbrr, queuepredecessorid, rr.GlobalID, serialgroupid, false);

                    url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{pb.BO.BewohnerID.ToString().EncodeURLString()}/Pflegeberichts";

                    if (contentfrom.HasValue) { query = string.Empty; }
                    else { query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}"; }

                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, contentfrom, prio, languagecode, OperationTypeEnum.PflegeberichtList, typeof(RR.V1_Level6.PflegeberichtRR), true, null, null, null, itemid, null, null, true);
                }
                else
                {
                    HttpMethod method = HttpMethod.Post;
                    var rr = RR.V1_Level1.RRFactory.GetPflegeberichtRR(pb);

                    string serializedpbrr = WebQueueProcessor.NewContentCreated;
                    if (aufbewobo != null) { serializedpbrr = RR.V1_Level6.RRFactory.GetPflegeberichtRR(aufbewobo).SerializeToJson(); }
                    string query = string.Empty;
                    string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Pflegeberichts";
                    string languagecode = DORRIVIKApplicationSource.Application.SprachCode;
                    string body = rr.SerializeToJson();
                    int reqapiversion = 1;
                    int prio = 1;
                    int itemid = WebQueueProcessor.Current.EnqueueItem(method, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, languagecode, OperationTypeEnum.PflegeberichtUpdate, typeof(RR.V1_Level1.PflegeberichtRR), false, null, body, serializedpbrr, queuepredecessorid, pb.GlobalID, serialgroupid, false);

                    url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{pb.BO.BewohnerID.ToString().EncodeURLString()}/Pflegeberichts";

                    // Unlike the branches above, this level sends no date filter for a full
                    // reload, because query is still empty here.
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, contentfrom, prio, languagecode, OperationTypeEnum.PflegeberichtList, typeof(RR.V1_Level1.PflegeberichtRR), true, null, null, null, itemid, null, null, true);
                }
            }
            // The lock is released before returning. The queued requests run later through
            // WebQueueProcessor, not within this call.
            return new ServiceResponse<PflegeberichtBO>(new PflegeberichtBO(retVal));
		}

        /// <summary>
        /// Keeps the Pflegebericht linked to writtenbo in step with the table, matching on
        /// ReferenceFrom and writtenbo's GlobalID. Returns true only when a row was updated or
        /// inserted. It uses the passed connection and takes no lock itself.
        /// </summary>
        private bool UpdateLinkedPB<TBO, TID>(SQLite.SQLiteConnection db, BOEnhancer<TBO, TID> writtenbo, ReferenceFromEnum reftyp) where TBO : EDKMBOBase<TID> where TID : IEquatable<TID>
        {
            PflegeberichtDefBO saveobject = null;
            PflegeberichtDefBO insertobject = null;
            string reffrom = reftyp.GetStringValue();
            var refguid = writtenbo.GlobalID;
            var oldpb = db.Table<PflegeberichtDefBO>().FirstOrDefault(x => x.ReferenceFrom == reffrom && x.ReferenceGuid == refguid);

            // Entity types without a Pflegebericht property of type PflegeberichtBO are not
            // linked, so the method returns false.
            if (!writtenbo.HasProperty("Pflegebericht", typeof(PflegeberichtBO))) return false;

            var newpb = writtenbo.GetReferencePropertyValue<PflegeberichtBO>("Pflegebericht");

            if (oldpb != null && newpb != null)
            {
                // Both objects exist: the incoming values are merged into the stored row, and that
                // row becomes the new object's BO, so the caller sees the stored ID.
                oldpb.Merge(newpb.GetReferencePropertyValue<PflegeberichtDefBO>("BO"));
                newpb.SetPropertyValue("BO", oldpb);
                saveobject = oldpb;
            }
            else if (oldpb == null && newpb != null)
            {
                // Put it on the list of PB
                insertobject = newpb.BO;
            }
            else if (oldpb != null && newpb == null)
            {
                // Only a stored row exists: it is attached to writtenbo so that the entity carries
                // its linked record.
                writtenbo.SetPropertyValue("Pflegebericht", new PflegeberichtBO(oldpb));
                saveobject = oldpb;
            }
            else if (oldpb == null && newpb == null)
            {
                return false;
            }

            if (saveobject != null)
            {
                // An inactive entity deactivates its linked record. An active entity never
                // reactivates an inactive record here.
                if (!writtenbo.BO.IsActive && saveobject.IsActive) { saveobject.IsActive = false; }
                db.Update(saveobject);
                return true;
            }
            if (insertobject != null)
            {
                // Uses the same negative ID rule as WritePflegebericht: one below the current
                // minimum, capped at -1.
                int minpbid = 0;
                if (db.Table<PflegeberichtDefBO>().ToList().FirstOrDefault() != null)
                {
                    minpbid = db.Table<PflegeberichtDefBO>().Min(x => x.ID) - 1;
                }
                if (minpbid >= 0)
                {
                    minpbid = -1;
                }
                insertobject.ID = minpbid;
                if (!writtenbo.BO.IsActive && insertobject.IsActive) { insertobject.IsActive = false; }
                db.Insert(insertobject);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Forwards to GetAllMedikationBOs with the arguments in that method's order.
        /// </summary>
        public async Task<ServiceResponse<List<MedikationBO>>> GetMedikationList(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset validfrom, DateTimeOffset validto, bool onlyactive)
        {
            return await GetAllMedikationBOs(bewohnerid, validfrom, validto, onlyactive, account, mandant);
        }

        /// <summary>
        /// Queues a GET of the Medikation list for one BewohnerID at request version 1. It returns
        /// the queue item ID so that callers can chain later items after it through predecessorid.
        /// </summary>
        private int ScheduleMedikationUpdate(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset? modifiedsince, int? predecessorid = null, Guid? serialgroupid = null, bool mustbedone = false, int prio = 1)
        {
            HttpMethod method = HttpMethod.Get;
            string url = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/Medikations";
            string query = string.Empty;

            // Same rule as the Pflegebericht reload: with a modified-since value the query is
            // empty, and without one it is limited to active entries from MOB_DaysGeneralPast days
            // back.
            if (modifiedsince.HasValue) { query = string.Empty; }
            else { query = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}"; }

            string languagecode = DORRIVIKApplicationSource.Application.SprachCode;
            int reqapiversion = 1;
            return WebQueueProcessor.Current.EnqueueItem(method, url, query, reqapiversion, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, modifiedsince, prio, languagecode, OperationTypeEnum.MedikationList, typeof(RR.V1_Level1.MedikationRR), true, null, null, null, predecessorid, null, serialgroupid, mustbedone);
        }

        /// <summary>
        /// Looks up a Medikation by GlobalID under DBLock. An unknown ID gives a GeneralError
        /// response instead of null.
        /// </summary>
        public async Task<ServiceResponse<MedikationBO>> GetMedikation(AccountBO account, MandantBO mandant, Guid medikationid)
		{
			PrepareBackendCall();

			lock (DORRIVIKApplicationSource.Application.DBLock)
			{
                
                var med = DORRIVIKApplicationSource.Application.DB.Table<MedikationDefBO>().Where(x => x.GlobalID == medikationid).FirstOrDefault();

                if (med != null)
                {
                    string reftyp = ReferenceFromEnum.Medikation.GetStringValue();
                    // Time and custom entries are linked by MedikationGuid, which holds the
                    // medication's GlobalID rather than its ID.
                    var tdef = DORRIVIKApplicationSource.Application.DB.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == med.GlobalID).ToList();
                    var cdef = DORRIVIKApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == med.GlobalID).ToList();
                    // Every linked Pflegebericht with the Medikation reference type is loaded, but
                    // only the first is passed to the MedikationBO; with none, null is passed.
                    var pbs = DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().Where(x=> x.ReferenceGuid == med.GlobalID && x.ReferenceFrom==reftyp).ToList();
                    return new ServiceResponse<MedikationBO>(new MedikationBO(med, tdef, cdef, pbs.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<MedikationBO>(ServiceErrorCodeEnum.GeneralError);
                }
			}
		}

        /// <summary>
        /// Same assembly as the GlobalID overload, except that the definition row is matched on its
        /// local integer ID.
        /// </summary>
        public async Task<ServiceResponse<MedikationBO>> GetMedikation(AccountBO account, MandantBO mandant, int medikationid)
		{
            PrepareBackendCall();

            lock (DORRIVIKApplicationSource.Application.DBLock)
			{

                    var med = DORRIVIKApplicationSource.Application.DB.Table<MedikationDefBO>().Where(x => x.ID == medikationid).FirstOrDefault();

                    if (med != null)
                    {
                        string reftyp = ReferenceFromEnum.Medikation.GetStringValue();
                        var tdef = DORRIVIKApplicationSource.Application.DB.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == med.GlobalID).ToList();
                        var cdef = DORRIVIKApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == med.GlobalID).ToList();
                        var pbs = DORRIVIKApplicationSource.Application.DB.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == med.GlobalID && x.ReferenceFrom == reftyp).ToList();
                        return new ServiceResponse<MedikationBO>(new MedikationBO(med, tdef, cdef, pbs.FirstOrDefault()));
                    }
                    else
                    {
                        return new ServiceResponse<MedikationBO>(ServiceErrorCodeEnum.GeneralError);
                    }
            }
		}
	}
}
