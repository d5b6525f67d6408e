/*
 * Reads a resident's freedom-restriction measures, injections and medications from the local
 * SQLite store while holding the shared DB lock, wraps each main row with its child rows into a
 * business object, and returns the list at once. In occasionally-connected mode each read then
 * queues a server request for the same data, passing the newest local validity timestamp, or a
 * date-from filter when no timestamp exists. It also forwards a care-record save and an
 * observation download to other backend methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static DORRIVIK.Shared.DORRIVIKApplicationSource;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using System.Net.Http;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using System.Data;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.Backend
{
   public partial class CoreBackend : EDKMBackendBase
   {
        /// <summary>
        /// Keeps measures that started by now and end no earlier than MOB_DaysGeneralPast days ago;
        /// rows with a negative ID are kept whatever their dates. With MOB_DaysGeneralPast 30, a
        /// measure that ended 10 days ago is returned and one that ended 40 days ago is not.
        /// </summary>
        public async Task<ServiceResponse<List<FreiheitMassnahmeBO>>> GetAllFreiheitMassnahmeBOs(int bewohnerid, bool onlyactive, AccountBO account, MandantBO mandant)
        {
            this.PrepareBackendCall();

            //-------------[ Fetch from Database ]---------
            DateTimeOffset? maxvalidity = null;
            List<FreiheitMassnahmeBO> currentlist = new List<FreiheitMassnahmeBO>();
            // The window is measured from the local current time, not from midnight, so its edge
            // moves during the day.
            DateTimeOffset datefrom = DateTimeOffset.Now - new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);
            DateTimeOffset datenow = DateTimeOffset.Now;
            // The connection is shared, so the main rows, their child rows and the max timestamp
            // are all read under one lock and reflect the same state.
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLite.SQLiteConnection db = EDKMApplicationSource.Application.DB;
                var full = db.Table<FreiheitMassnahmeDefBO>().Where(x => x.BewohnerID == bewohnerid
                    && ((x.Von <= datenow && (x.Bis == null || x.Bis >= datefrom)) || x.ID < 0));
                if (onlyactive)
                    full = full.Where(x => x.IsActive);

                foreach (var x in full.ToList())
                {
                    // This tag selects the Pflegebericht rows that point to freedom measures
                    // rather than to other kinds of record.
                    string reftyp = ReferenceFromEnum.FreiheitMassnahme.GetStringValue();
                    // Only active detail rows are attached; inactive details are left out even
                    // when onlyactive is false.
                    List<FreiheitMassnahmeDetailDefBO> details = db.Table<FreiheitMassnahmeDetailDefBO>().Where(y => y.FreiheitMassnahmeGuid == x.GlobalID && y.IsActive).ToList();
                    List<PflegeberichtDefBO> pflegeberichte = db.Table<PflegeberichtDefBO>().Where(y => y.ReferenceGuid == x.GlobalID && y.ReferenceFrom == reftyp).ToList();

                    // Only the first matching Pflegebericht is passed, and null is passed when
                    // none exists.
                    currentlist.Add(new FreiheitMassnahmeBO(x, details, pflegeberichte.FirstOrDefault()));
                }
                //Find Max Timestamp
                maxvalidity = GetMaxValidityTimestamp(db, typeof(FreiheitMassnahmeDefBO), $"BewohnerID={bewohnerid}");
            }

            //----------update--------------
            ServiceResponse<List<FreiheitMassnahmeBO>> ret = new ServiceResponse<List<FreiheitMassnahmeBO>>(currentlist);

            // Outside occasionally-connected mode no server request is queued and the caller gets
            // local data only.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                #region Schedule Update

                HttpMethod httpmethod = HttpMethod.Get;
                // Each path segment is URL-encoded, so a DAC or MandID with reserved characters
                // cannot break the route.
                string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/FreiheitMassnahmes";
                string parameters = String.Empty;
                // With a local timestamp, no query string is sent and the timestamp goes to the
                // queue instead. Without one, the request asks for active items from midnight UTC
                // of the day MOB_DaysGeneralPast days back, written in round-trip "O" format.
                if (maxvalidity != null)
                    parameters = string.Empty;
                else //No items in queue
                    parameters = $"OnlyActive=true&DateFrom={(DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * (EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast))):O}";

                string lang = EDKMApplicationSource.Application.SprachCode;
                int prio = 1;
                // The final argument is true exactly when no local timestamp was found; the same
                // timestamp is also passed in as a separate argument.
                WebQueueProcessor.Current.EnqueueItem(httpmethod, url, parameters, 1, Application.CurrentUser.BO.Login, Application.CurrentUser.BO.Password, maxvalidity, prio, lang, DORRIVIK.Shared.WebQueue.OperationTypeEnum.FreiheitMassnahmeList, typeof(FreiheitMassnahmeRR), 
                   true, default(TimeSpan?), null, null, default(int?), default(Guid?), default(Guid?), maxvalidity == null);

                #endregion
            }
            // The returned list is the local snapshot taken above; the queued request does not
            // change it.
            return ret;
        }

        /// <summary>
        /// Unlike the freedom-measure query, the window comes from the caller and the start bound
        /// is strict. With validto at the start of day 8, an injection whose Von is exactly that
        /// instant is excluded, while one whose Bis equals validfrom is included.
        /// </summary>
        public async Task<ServiceResponse<List<InjektionBO>>> GetAllInjektionBOs(int bewohnerid, DateTimeOffset validfrom, DateTimeOffset validto, bool onlyactive, AccountBO account, MandantBO mandant)
        {
            this.PrepareBackendCall();

            DateTimeOffset? maxvalidity = null;
            List<InjektionBO> currentlist = new List<InjektionBO>();          

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLite.SQLiteConnection db = EDKMApplicationSource.Application.DB;

                //Find Max Timestamp
                maxvalidity = GetMaxValidityTimestamp(db, typeof(InjektionDefBO), $"BewohnerID={bewohnerid}");
                
                // Negative-ID rows pass the date filter here too, but onlyactive can still remove
                // them.
                var full = db.Table<InjektionDefBO>().Where(x => x.BewohnerID == bewohnerid && ((x.Von < validto && (x.Bis == null || x.Bis >= validfrom)) || x.ID < 0));
                if (onlyactive)
                    full = full.Where(x => x.IsActive);

                foreach (var x in full.ToList())
                {
                    // Time entries and custom entries are attached without an IsActive filter, so
                    // inactive child rows come along.
                    List<InjektionTimeEntryDefBO> entries = db.Table<InjektionTimeEntryDefBO>().Where(y => y.InjektionGuid == x.GlobalID).ToList();
                    List<InjektionCustomEntryDefBO> customentries = db.Table<InjektionCustomEntryDefBO>().Where(y => y.InjektionGuid == x.GlobalID).ToList();

                    currentlist.Add(new InjektionBO(x, entries, customentries));
                }
            }
            ServiceResponse<List<InjektionBO>> ret = new ServiceResponse<List<InjektionBO>>(currentlist);

            //----------update--------------
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // The refresh is queued with priority 1. The last flag is true when the table has
                // no timestamp for this resident.
                ScheduleInjektionUpdate(account, mandant, bewohnerid, maxvalidity, null, null, maxvalidity == null, 1);
            }
            return ret;
        }

        public async Task<ServiceResponse<List<MedikationBO>>> GetAllMedikationBOs(int bewohnerid, DateTimeOffset validfrom, DateTimeOffset validto, bool onlyactive,
            AccountBO account, MandantBO mandant)
        {
            this.PrepareBackendCall();

            DateTimeOffset? maxvalidity = null;
            List<MedikationBO> currentlist = new List<MedikationBO>();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLite.SQLiteConnection db = EDKMApplicationSource.Application.DB;

                // The same window rule as for injections: Von strictly before validto, and an open
                // or late enough Bis.
                var full = db.Table<MedikationDefBO>().Where(x => x.BewohnerID == bewohnerid && ((x.Von < validto && (x.Bis == null || x.Bis >= validfrom)) || x.ID < 0));
                if (onlyactive)
                    full = full.Where(x => x.IsActive);

                foreach (var x in full.ToList())
                {
                    string reftyp = ReferenceFromEnum.Medikation.GetStringValue();
                    List<MedikationTimeEntryDefBO> entries = db.Table<MedikationTimeEntryDefBO>().Where(y => y.MedikationGuid == x.GlobalID).ToList();
                    List<MedikationCustomEntryDefBO> customentries = db.Table<MedikationCustomEntryDefBO>().Where(y => y.MedikationGuid == x.GlobalID).ToList();
                    // Pflegebericht rows are matched by GlobalID and the Medikation reference tag;
                    // the tag is recomputed on each pass but never changes.
                    List<PflegeberichtDefBO> pflegeberichte = db.Table<PflegeberichtDefBO>().Where(y => y.ReferenceGuid == x.GlobalID && y.ReferenceFrom == reftyp).ToList();

                    // As with freedom measures, only the first Pflegebericht is kept, or null.
                    currentlist.Add(new MedikationBO(x, entries, customentries, pflegeberichte.FirstOrDefault()));
                }
                //Find Max Timestamp
                maxvalidity = GetMaxValidityTimestamp(db, typeof(MedikationDefBO), $"BewohnerID={bewohnerid}");
            }
            ServiceResponse<List<MedikationBO>> ret = new ServiceResponse<List<MedikationBO>>(currentlist);

            //----------update--------------
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // Same scheduling as for injections, with priority 1 and the no-timestamp flag.
                ScheduleMedikationUpdate(account, mandant, bewohnerid, maxvalidity, null, null, maxvalidity == null, 1);
            }
            return ret;
        }

        /// <summary>
        /// Always writes for the application's current account and mandant, whatever record pn
        /// belongs to.
        /// </summary>
        public async Task<ServiceResponse<bool>> SavePflegenachweis(PflegenachweisBO pn)
        {
            // Built once: the local row and its queued upload are written by WritePflegenachweis.
            var res = await this.WritePflegenachweis(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, pn);
            // Reduces the result to a bool, so the caller gets true or false but not the error
            // details.
            return new ServiceResponse<bool>(!res.HasError);
        }

        /// <summary>
        /// Calls GetBewohnerBeobachtungs with true as its last argument and returns its response
        /// unchanged.
        /// </summary>
        private async Task<ServiceResponse<List<BewohnerBeobachtungBO>>> ScheduleBewohnerBeobachtungDownload(AccountBO account, MandantBO mandant, int bewohnerid, DateTimeOffset? validfrom)
        {
            // Built once: the local observation rows are read by GetBewohnerBeobachtungs.
            return await this.GetBewohnerBeobachtungs(account, mandant, bewohnerid, true);
        }
   }
}
