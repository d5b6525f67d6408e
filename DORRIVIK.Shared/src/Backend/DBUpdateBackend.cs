/*
 * Brings two local SQLite databases up to the schema level the app expects and tidies the stored
 * web request queue. CheckAndUpdateDB reads the highest recorded version number from each
 * database. It then runs, in ascending order, every cumulative step whose threshold is above that
 * number, and appends a new version row once the steps have run. The main database and the queue
 * database are handled one after the other, each under its own application-wide lock, and the
 * queue cleanup runs on every call whatever the version. After both locks are released the
 * application's database connection is force-closed, and any exception is rethrown to the caller.
 */
namespace DORRIVIK.Shared.Backend
{
    using System.Threading.Tasks;
    using System;
    using Zendanix.Belmerel.Shared;
    using System.Linq;
    using SQLite;
    using System.IO;
    using DORRIVIK.Shared.WebQueue;

    /// <summary>
    /// Holds the migration routine for the main and queue databases. The version bound and all
    /// steps live in one method, so adding a schema change means editing that method and the
    /// version number together.
    /// </summary>
    public class DBUpdateBackend : DORRIVIKBackendBase
    {
        /// <summary>
        /// Target schema number written into each new version row. A new step needs an `if
        /// (curVerNo &lt; N)` block with N above the previous highest threshold, and this value
        /// raised to N. A block whose threshold is above this value keeps running on every later
        /// call, because the stored number never reaches it.
        /// </summary>
        int CurrentDBVersion => 39;

        /// <summary>
        /// Returns true only when every step finishes; a failure surfaces as a rethrown exception,
        /// not as a false response. The method contains no await, so all migration work runs
        /// synchronously on the caller's thread before the returned task completes. The folder path
        /// is used only to rename binary data files in the version 35 step.
        /// </summary>
        public async Task<ServiceResponse<bool>> CheckAndUpdateDB(string binfolderpath)
        {
            try
            {
                // Base-class setup runs before any database is touched.
                PrepareBackendCall();

                // The main database lock is held for the whole sequence, so other users of the
                // shared connection cannot read or write tables while they are being cleared,
                // re-synced or backfilled.
                lock (DORRIVIKApplicationSource.Application.DBLock)
                {
                    // Label stored in the note of the new version row. Each step that sets it
                    // overwrites the previous value, so the last matching labelled step wins.
                    var versions = string.Empty;

                    // Shared connection held by the application; every statement in this block
                    // goes through it.
                    var db = DORRIVIKApplicationSource.Application.DB;

                    // The version table must exist before it can be queried. On a fresh database
                    // this creates it, and the query below then finds no rows.
                    db.CreateTable<DBVersionDefBO>();

                    // Every migration inserts a new row instead of updating the old one. The table
                    // therefore keeps a history, and the current version is the row with the
                    // largest VersionNumber.
                    var versionrow = db.Table<DBVersionDefBO>().OrderByDescending(x => x.VersionNumber).ToList().FirstOrDefault();
                    long curVerNo = 0;

                    // With no row, curVerNo stays 0, so every step below runs. For example, a
                    // stored 36 runs only the steps guarded by 37, 38 and 39.
                    if (versionrow != null)
                        curVerNo = versionrow.VersionNumber;


                    // sqlite-net's CreateTable creates a missing table. For an existing table it
                    // adds the columns that the mapped class has but the table lacks, and keeps
                    // existing columns and rows. That makes the repeated CreateTable calls in
                    // later steps harmless and lets them pick up new properties.
                    if (curVerNo < 13)
                    {
                        db.CreateTable<MandantDefBO>();
                        db.CreateTable<HausDefBO>();
                        db.CreateTable<PlSchichtDefBO>();
                        db.CreateTable<SchichtDefBO>();
                        db.CreateTable<StationDefBO>();
                        db.CreateTable<BewohnerDefBO>();
                        db.CreateTable<MenuItemDefBO>();
                        db.CreateTable<ReiterTypDefBO>();
                        db.CreateTable<LeiKatDefBO>();
                        db.CreateTable<MedikationTimeEntryDefBO>();
                        db.CreateTable<MedikationCustomEntryDefBO>();
                        db.CreateTable<InjektionTimeEntryDefBO>();
                        db.CreateTable<InjektionCustomEntryDefBO>();
                        db.CreateTable<VerordnungTimeEntryDefBO>();
                        db.CreateTable<VerordnungCustomEntryDefBO>();
                        db.CreateTable<VitalwerteOptionsDefBO>();
                        db.CreateTable<AccessRightDefBO>();
                        db.CreateTable<UIItemCustomizationDefBO>();
                        db.CreateTable<BinaryDataDefBO>();
                        db.CreateTable<InjektionDefBO>();
                        db.CreateTable<MedikationDefBO>();
                        db.CreateTable<VerordnungDefBO>();
                        db.CreateTable<GespracheDefBO>();
                        db.CreateTable<BezugsPersonDefBO>();
                        db.CreateTable<FreiheitMassnahmeDefBO>();
                        db.CreateTable<FreiheitMassnahmeDetailDefBO>();
                        db.CreateTable<ZusatzblattDefBO>();
                        db.CreateTable<ExtDokumentDefBO>();
                        db.CreateTable<ArztBefundDefBO>();
                        db.CreateTable<SchmerzprotDefBO>();
                        db.CreateTable<VitalwerteDefBO>();
                        db.CreateTable<DiagnoseKatDefBO>();
                        db.CreateTable<FragenDefBO>();
                        db.CreateTable<SozDienstDefBO>();
                        db.CreateTable<SozBetreuDefBO>();
                        db.CreateTable<SettingsDefBO>();
                        db.CreateTable<SturzProtokollDefBO>();
                        db.CreateTable<BwFachpersonDefBO>();
                        db.CreateTable<FachPersonDefBO>();
                        db.CreateTable<PflegeleistungDefBO>();
                        db.CreateTable<PflegeleistungTimeEntryDefBO>();
                        db.CreateTable<WunddokuDefBO>();
                        db.CreateTable<PflegenachweisDefBO>();
                        db.CreateTable<AusscheidungDefBO>();
                        db.CreateTable<ComburTestDefBO>();
                        db.CreateTable<MatErfDefBO>();
                        db.CreateTable<TerminDefBO>();
                        db.CreateTable<TerminResourceDefBO>();
                        db.CreateTable<TerminSerieDefBO>();
                        db.CreateTable<RaumGeratDefBO>();
                        db.CreateTable<WundPhotoDefBO>();
                        db.CreateTable<PflegeberichtDefBO>();
                        db.CreateTable<AnfallsLeidenDefBO>();
                        db.CreateTable<UserDefBO>();
                        db.CreateTable<VerfugungDefBO>();


                        versions = "Version 13";
                    }

                    // Re-syncs these four tables so that columns added to their classes appear in
                    // existing databases.
                    if (curVerNo < 14)
                    {
                        db.CreateTable<MedikationDefBO>();
                        db.CreateTable<InjektionDefBO>();
                        db.CreateTable<VerordnungDefBO>();
                        db.CreateTable<PflegeberichtDefBO>();

                        versions = "Version 14";
                    }

                    if (curVerNo < 15)
                    {
                        // Empties MandantDefBO before its schema is re-synced, so its rows are not
                        // carried over into the new schema.
                        db.Execute("DELETE FROM MandantDefBO");
                        db.CreateTable<MandantDefBO>();

                        db.CreateTable<VerordnungDefBO>();

                        db.CreateTable<PflegenachweisDefBO>();

                        db.CreateTable<BewohnerBeobachtungDefBO>();

                        db.CreateTable<PflegeberichtDefBO>();

                        
                        // Re-syncs the full set of entity tables, adding PflegeStufeDefBO, which
                        // the version 13 list does not contain.
                        db.CreateTable<MandantDefBO>();
                        db.CreateTable<HausDefBO>();
                        db.CreateTable<PlSchichtDefBO>();
                        db.CreateTable<SchichtDefBO>();
                        db.CreateTable<StationDefBO>();
                        db.CreateTable<BewohnerDefBO>();
                        db.CreateTable<MenuItemDefBO>();
                        db.CreateTable<ReiterTypDefBO>();
                        db.CreateTable<LeiKatDefBO>();
                        db.CreateTable<MedikationTimeEntryDefBO>();
                        db.CreateTable<MedikationCustomEntryDefBO>();
                        db.CreateTable<InjektionTimeEntryDefBO>();
                        db.CreateTable<InjektionCustomEntryDefBO>();
                        db.CreateTable<VerordnungTimeEntryDefBO>();
                        db.CreateTable<VerordnungCustomEntryDefBO>();
                        db.CreateTable<VitalwerteOptionsDefBO>();
                        db.CreateTable<AccessRightDefBO>();
                        db.CreateTable<UIItemCustomizationDefBO>();
                        db.CreateTable<BinaryDataDefBO>();
                        db.CreateTable<InjektionDefBO>();
                        db.CreateTable<MedikationDefBO>();
                        db.CreateTable<VerordnungDefBO>();
                        db.CreateTable<GespracheDefBO>();
                        db.CreateTable<BezugsPersonDefBO>();
                        db.CreateTable<FreiheitMassnahmeDefBO>();
                        db.CreateTable<FreiheitMassnahmeDetailDefBO>();
                        db.CreateTable<ZusatzblattDefBO>();
                        db.CreateTable<ExtDokumentDefBO>();
                        db.CreateTable<ArztBefundDefBO>();
                        db.CreateTable<SchmerzprotDefBO>();
                        db.CreateTable<VitalwerteDefBO>();
                        db.CreateTable<DiagnoseKatDefBO>();
                        db.CreateTable<FragenDefBO>();
                        db.CreateTable<SozDienstDefBO>();
                        db.CreateTable<SozBetreuDefBO>();
                        db.CreateTable<SettingsDefBO>();
                        db.CreateTable<SturzProtokollDefBO>();
                        db.CreateTable<BwFachpersonDefBO>();
                        db.CreateTable<FachPersonDefBO>();
                        db.CreateTable<PflegeleistungDefBO>();
                        db.CreateTable<PflegeleistungTimeEntryDefBO>();
                        db.CreateTable<WunddokuDefBO>();
                        db.CreateTable<PflegenachweisDefBO>();
                        db.CreateTable<AusscheidungDefBO>();
                        db.CreateTable<ComburTestDefBO>();
                        db.CreateTable<MatErfDefBO>();
                        db.CreateTable<TerminDefBO>();
                        db.CreateTable<TerminResourceDefBO>();
                        db.CreateTable<TerminSerieDefBO>();
                        db.CreateTable<RaumGeratDefBO>();
                        db.CreateTable<WundPhotoDefBO>();
                        db.CreateTable<PflegeberichtDefBO>();
                        db.CreateTable<AnfallsLeidenDefBO>();
                        db.CreateTable<UserDefBO>();
                        db.CreateTable<VerfugungDefBO>();
                        db.CreateTable<BewohnerBeobachtungDefBO>();
                        db.CreateTable<MedikationDefBO>();
                        db.CreateTable<InjektionDefBO>();
                        db.CreateTable<VerordnungDefBO>();
                        db.CreateTable<PflegeberichtDefBO>();
                        db.CreateTable<PflegeStufeDefBO>();


                        versions = "Version 15";
                    }

                    // Picks up columns added to PflegeStufeDefBO after it was first created.
                    if (curVerNo < 16)
                    {
                        db.CreateTable<PflegeStufeDefBO>();

                        versions = "Version 16";
                    }

                    if (curVerNo < 17)
                    {
                        // Both tables are emptied here but not re-synced; the version 19 step
                        // re-syncs their schemas.
                        db.Execute("DELETE FROM UserDefBO");
                        db.Execute("DELETE FROM AccessRightDefBO");

                        versions = "Version 17";
                    }

                    if (curVerNo < 18)
                    {
                        db.CreateTable<PflegeberichtDefBO>();

                        versions = "Version 18";
                    }

                    // Another full re-sync of the entity tables, this time also covering
                    // BewohnerBeobachtungDefBO and PflegeStufeDefBO.
                    if (curVerNo < 19)
                    {
                        db.CreateTable<BewohnerBeobachtungDefBO>();
                        db.CreateTable<PflegeStufeDefBO>();

                        db.CreateTable<MandantDefBO>();
                        db.CreateTable<HausDefBO>();
                        db.CreateTable<PlSchichtDefBO>();
                        db.CreateTable<SchichtDefBO>();
                        db.CreateTable<StationDefBO>();
                        db.CreateTable<BewohnerDefBO>();
                        db.CreateTable<MenuItemDefBO>();
                        db.CreateTable<ReiterTypDefBO>();
                        db.CreateTable<LeiKatDefBO>();
                        db.CreateTable<MedikationTimeEntryDefBO>();
                        db.CreateTable<MedikationCustomEntryDefBO>();
                        db.CreateTable<InjektionTimeEntryDefBO>();
                        db.CreateTable<InjektionCustomEntryDefBO>();
                        db.CreateTable<VerordnungTimeEntryDefBO>();
                        db.CreateTable<VerordnungCustomEntryDefBO>();
                        db.CreateTable<VitalwerteOptionsDefBO>();
                        db.CreateTable<AccessRightDefBO>();
                        db.CreateTable<UIItemCustomizationDefBO>();
                        db.CreateTable<BinaryDataDefBO>();
                        db.CreateTable<InjektionDefBO>();
                        db.CreateTable<MedikationDefBO>();
                        db.CreateTable<VerordnungDefBO>();
                        db.CreateTable<GespracheDefBO>();
                        db.CreateTable<BezugsPersonDefBO>();
                        db.CreateTable<FreiheitMassnahmeDefBO>();
                        db.CreateTable<FreiheitMassnahmeDetailDefBO>();
                        db.CreateTable<ZusatzblattDefBO>();
                        db.CreateTable<ExtDokumentDefBO>();
                        db.CreateTable<ArztBefundDefBO>();
                        db.CreateTable<SchmerzprotDefBO>();
                        db.CreateTable<VitalwerteDefBO>();
                        db.CreateTable<DiagnoseKatDefBO>();
                        db.CreateTable<FragenDefBO>();
                        db.CreateTable<SozDienstDefBO>();
                        db.CreateTable<SozBetreuDefBO>();
                        db.CreateTable<SettingsDefBO>();
                        db.CreateTable<SturzProtokollDefBO>();
                        db.CreateTable<BwFachpersonDefBO>();
                        db.CreateTable<FachPersonDefBO>();
                        db.CreateTable<PflegeleistungDefBO>();
                        db.CreateTable<PflegeleistungTimeEntryDefBO>();
                        db.CreateTable<WunddokuDefBO>();
                        db.CreateTable<PflegenachweisDefBO>();
                        db.CreateTable<AusscheidungDefBO>();
                        db.CreateTable<ComburTestDefBO>();
                        db.CreateTable<MatErfDefBO>();
                        db.CreateTable<TerminDefBO>();
                        db.CreateTable<TerminResourceDefBO>();
                        db.CreateTable<TerminSerieDefBO>();
                        db.CreateTable<RaumGeratDefBO>();
                        db.CreateTable<WundPhotoDefBO>();
                        db.CreateTable<PflegeberichtDefBO>();
                        db.CreateTable<AnfallsLeidenDefBO>();
                        db.CreateTable<UserDefBO>();
                        db.CreateTable<VerfugungDefBO>();

                        versions = "Version 19";
                    }

                    if (curVerNo < 20)
                    {
                        db.CreateTable<MandantDefBO>();
                        db.CreateTable<UserDefBO>();
                        db.CreateTable<BinaryDataDefBO>();

                        versions = "Version 20";
                    }

                    if (curVerNo < 21)
                    {
                        db.CreateTable<UserDefBO>();

                        versions = "Version 21";
                    }

                    // Empties these nine tables before LookUpItemDefBO is created. The re-sync
                    // below then only adjusts the schemas of eight of them; MenuItemDefBO is
                    // cleared without a re-sync.
                    if (curVerNo < 22)
                    {
                        db.Execute("DELETE FROM MenuItemDefBO");
                        db.Execute("DELETE FROM PlSchichtDefBO");
                        db.Execute("DELETE FROM SchichtDefBO");
                        db.Execute("DELETE FROM LeiKatDefBO");
                        db.Execute("DELETE FROM DiagnoseKatDefBO");
                        db.Execute("DELETE FROM FachPersonDefBO");
                        db.Execute("DELETE FROM PflegeStufeDefBO");
                        db.Execute("DELETE FROM RaumGeratDefBO");
                        db.Execute("DELETE FROM ReiterTypDefBO");



                        // Raw SQL declares a composite primary key over ID and LookUpName, so the
                        // same ID may appear once per lookup name. The statement has no IF NOT
                        // EXISTS, so it requires the table to be absent whenever the stored
                        // version is below 22. If the table already exists, SQLite raises an error
                        // and the whole update rethrows.
                        db.Execute(@"CREATE TABLE LookUpItemDefBO (LookUpName varchar NOT NULL, 
																					ValueName	varchar,
																					Bezeichnung	varchar(250),
																					KurzBezeichnung	varchar(250),
																					IntData	integer,
																					BinData	varchar(1000000),
																					MandIDs	varchar,
																					ID	integer NOT NULL,
																					GlobalID	varchar(36),
																					ModifiedOn	bigint,
																					CreatedOn	bigint,
																					ModifiedBy	integer,
																					CreatedBy	integer,
																					Deleted	integer,
																					Rejected	integer,
																					IsActive	integer,
																					LoschBemerkung	varchar,
																					ValidAt	bigint,
																					PRIMARY KEY(ID,LookUpName)
							); ");

                        db.CreateTable<PlSchichtDefBO>();
                        db.CreateTable<SchichtDefBO>();
                        db.CreateTable<LeiKatDefBO>();
                        db.CreateTable<DiagnoseKatDefBO>();
                        db.CreateTable<FachPersonDefBO>();
                        db.CreateTable<PflegeStufeDefBO>();
                        db.CreateTable<RaumGeratDefBO>();
                        db.CreateTable<ReiterTypDefBO>();


                        versions = "Version 22";
                    }

                    if (curVerNo < 23)
                    {

                        // The version 23 step clears menu items and then re-syncs every entity
                        // table, now including DBVersionDefBO and DemoDefBO.
                        db.Execute("DELETE FROM MenuItemDefBO");

                        db.CreateTable<AccessRightDefBO>();
                        db.CreateTable<AnfallsLeidenDefBO>();
                        db.CreateTable<ArztBefundDefBO>();
                        db.CreateTable<AusscheidungDefBO>();
                        db.CreateTable<BewohnerBeobachtungDefBO>();
                        db.CreateTable<BewohnerDefBO>();
                        db.CreateTable<BezugsPersonDefBO>();
                        db.CreateTable<BinaryDataDefBO>();
                        db.CreateTable<BwFachpersonDefBO>();
                        db.CreateTable<ComburTestDefBO>();
                        db.CreateTable<DBVersionDefBO>();
                        db.CreateTable<DemoDefBO>();
                        db.CreateTable<DiagnoseKatDefBO>();
                        db.CreateTable<ExtDokumentDefBO>();
                        db.CreateTable<FachPersonDefBO>();
                        db.CreateTable<FragenDefBO>();
                        db.CreateTable<FreiheitMassnahmeDefBO>();
                        db.CreateTable<FreiheitMassnahmeDetailDefBO>();
                        db.CreateTable<GespracheDefBO>();
                        db.CreateTable<HausDefBO>();
                        db.CreateTable<InjektionCustomEntryDefBO>();
                        db.CreateTable<InjektionDefBO>();
                        db.CreateTable<InjektionTimeEntryDefBO>();
                        db.CreateTable<LeiKatDefBO>();
                        db.CreateTable<MandantDefBO>();
                        db.CreateTable<MatErfDefBO>();
                        db.CreateTable<MedikationCustomEntryDefBO>();
                        db.CreateTable<MedikationDefBO>();
                        db.CreateTable<MedikationTimeEntryDefBO>();
                        db.CreateTable<MenuItemDefBO>();
                        db.CreateTable<PflegeberichtDefBO>();
                        db.CreateTable<PflegeleistungDefBO>();
                        db.CreateTable<PflegeleistungTimeEntryDefBO>();
                        db.CreateTable<PflegenachweisDefBO>();
                        db.CreateTable<PflegeStufeDefBO>();
                        db.CreateTable<PlSchichtDefBO>();
                        db.CreateTable<RaumGeratDefBO>();
                        db.CreateTable<ReiterTypDefBO>();
                        db.CreateTable<SchichtDefBO>();
                        db.CreateTable<SchmerzprotDefBO>();
                        db.CreateTable<SettingsDefBO>();
                        db.CreateTable<SozBetreuDefBO>();
                        db.CreateTable<SozDienstDefBO>();
                        db.CreateTable<StationDefBO>();
                        db.CreateTable<SturzProtokollDefBO>();
                        db.CreateTable<TerminDefBO>();
                        db.CreateTable<TerminResourceDefBO>();
                        db.CreateTable<TerminSerieDefBO>();
                        db.CreateTable<UIItemCustomizationDefBO>();
                        db.CreateTable<UserDefBO>();
                        db.CreateTable<VerfugungDefBO>();
                        db.CreateTable<VerordnungCustomEntryDefBO>();
                        db.CreateTable<VerordnungDefBO>();
                        db.CreateTable<VerordnungTimeEntryDefBO>();
                        db.CreateTable<VitalwerteDefBO>();
                        db.CreateTable<VitalwerteOptionsDefBO>();
                        db.CreateTable<WunddokuDefBO>();
                        db.CreateTable<WundPhotoDefBO>();
                        db.CreateTable<ZusatzblattDefBO>();


                        // Local wall-clock time, taken once so that every table below receives the
                        // same timestamp.
                        var now = DateTimeOffset.Now.DateTime;

                        // Stamps ValidAt on every existing row of each table. The re-sync above
                        // must run first so that the column exists; otherwise SQLite reports an
                        // unknown column.
                        db.Execute("UPDATE AccessRightDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE AnfallsLeidenDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE ArztBefundDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE AusscheidungDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE BewohnerBeobachtungDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE BewohnerDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE BezugsPersonDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE BinaryDataDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE BwFachpersonDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE ComburTestDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE DBVersionDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE DemoDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE DiagnoseKatDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE ExtDokumentDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE FachPersonDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE FragenDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE FreiheitMassnahmeDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE FreiheitMassnahmeDetailDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE GespracheDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE HausDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE InjektionCustomEntryDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE InjektionDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE InjektionTimeEntryDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE LeiKatDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE MandantDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE MatErfDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE MedikationCustomEntryDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE MedikationDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE MedikationTimeEntryDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE MenuItemDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE PflegeberichtDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE PflegeleistungDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE PflegeleistungTimeEntryDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE PflegenachweisDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE PflegeStufeDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE PlSchichtDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE RaumGeratDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE ReiterTypDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE SchichtDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE SchmerzprotDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE SettingsDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE SozBetreuDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE SozDienstDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE StationDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE SturzProtokollDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE TerminDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE TerminResourceDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE TerminSerieDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE UIItemCustomizationDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE UserDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE VerfugungDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE VerordnungCustomEntryDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE VerordnungDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE VerordnungTimeEntryDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE VitalwerteDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE VitalwerteOptionsDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE WunddokuDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE WundPhotoDefBO SET ValidAt=?", now);
                        db.Execute("UPDATE ZusatzblattDefBO SET ValidAt=?", now);

                        versions = "Version 23";
                    }

                    if (curVerNo < 24)
                    {
                        db.CreateTable<StationDefBO>();
                        // User rows are deleted before their table is re-synced, so existing
                        // UserDefBO rows are dropped rather than migrated.
                        db.Execute("DELETE FROM UserDefBO");
                        db.CreateTable<UserDefBO>();

                        versions = "Version 24";
                    }

                    if (curVerNo < 25)
                    {
                        // PflegeleistungDefBO rows are discarded. PflegenachweisDefBO rows are
                        // kept and re-synced, so the columns read and written by the backfill
                        // below are present.
                        db.Execute("DELETE FROM PflegeleistungDefBO");
                        db.CreateTable<PflegeleistungDefBO>();
                        db.CreateTable<PflegenachweisDefBO>();

                        // Lookup name under which PlanungTyp items are stored in LookUpItemDefBO.
                        var ptsname = LookUpTypeEnum.PlanungTyp.GetStringValue();
                        // Deferred query: nothing is read here. Each FirstOrDefault below runs its
                        // own filtered query against the lookup table.
                        var pts = db.Table<LookUpItemDefBO>().Where(x => x.LookUpName == ptsname);

                        // ToList loads all rows first, so the updates inside the loop do not run
                        // while the table is still being read.
                        foreach (var pn in db.Table<PflegenachweisDefBO>().ToList())
                        {
                            // Only rows that have an ID but no text yet are filled. Rows that
                            // already have text are left as they are, and rows whose ID has no
                            // matching lookup stay empty.
                            if (string.IsNullOrEmpty(pn.PlanungTyp) && pn.PlanungTypID != null)
                            {
                                var bo = pts.FirstOrDefault(x => x.ID == pn.PlanungTypID.Value);

                                if (bo != null)
                                {
                                    // For example, a row with PlanungTypID 3 and an empty
                                    // PlanungTyp takes the ValueName of the PlanungTyp lookup item
                                    // with ID 3. This backfill has to run before the version 26
                                    // step, which deletes all LookUpItemDefBO rows.
                                    pn.PlanungTyp = bo.ValueName;
                                    db.Update(pn);
                                }
                            }
                        }

                        versions = "Version 25";
                    }

                    // Empties these twelve tables, including every LookUpItemDefBO row, without
                    // re-syncing any of them. Neither this step nor any later step in this block
                    // sets a version label. The note therefore keeps whatever label an earlier
                    // step set, or its initial value.
                    if (curVerNo < 26)
                    {
                        db.Execute("DELETE FROM MenuItemDefBO");
                        db.Execute("DELETE FROM HausDefBO");
                        db.Execute("DELETE FROM StationDefBO");
                        db.Execute("DELETE FROM PlSchichtDefBO");
                        db.Execute("DELETE FROM SchichtDefBO");
                        db.Execute("DELETE FROM LeiKatDefBO");
                        db.Execute("DELETE FROM DiagnoseKatDefBO");
                        db.Execute("DELETE FROM FachPersonDefBO");
                        db.Execute("DELETE FROM PflegeStufeDefBO");
                        db.Execute("DELETE FROM RaumGeratDefBO");
                        db.Execute("DELETE FROM ReiterTypDefBO");
                        db.Execute("DELETE FROM LookUpItemDefBO");
                    }

                    if (curVerNo < 27)
                    {
                        // Adds any columns that GespracheDefBO has gained.
                        db.CreateTable<GespracheDefBO>();
                    }

                    if (curVerNo < 28)
                    {
                        // Clears menu items and LeiKatDefBO rows, then re-syncs the LeiKat schema
                        // on the now empty table.
                        db.Execute("DELETE FROM MenuItemDefBO");
                        db.Execute("DELETE FROM LeiKatDefBO");

                        db.CreateTable<LeiKatDefBO>();
                    }

                    if (curVerNo < 29)
                    {
                        // GetTableInfo lists the table's actual columns, so the copy runs only
                        // while the old BedarfMedikamentID column is still present. A database
                        // without that column skips both statements.
                        if (db.GetTableInfo(nameof(PflegeberichtDefBO)).Any(x => x.Name == "BedarfMedikamentID"))
                        {
                            // Keeps any existing MedikamentID and fills only the null ones from
                            // the old column. For example, a row with MedikamentID NULL and
                            // BedarfMedikamentID 7 ends up with MedikamentID 7.
                            db.Execute("UPDATE PflegeberichtDefBO SET MedikamentID = BedarfMedikamentID WHERE MedikamentID IS NULL");

                            // The re-sync runs after the copy. It adds missing columns and leaves
                            // the old column in place.
                            db.CreateTable<PflegeberichtDefBO>();
                        }
                    }

                    if (curVerNo < 30)
                    {
                        // Lookup items are emptied together with menu items before the lookup
                        // table is re-synced.
                        db.Execute("DELETE FROM MenuItemDefBO");
                        db.Execute("DELETE FROM LookUpItemDefBO");

                        db.CreateTable<LookUpItemDefBO>();
                    }

                    if (curVerNo < 31)
                    {
                        // Full re-sync of all entity tables, including the lookup table and the
                        // AccountDefBO table this step adds.
                        db.CreateTable<LookUpItemDefBO>();
                        db.CreateTable<AccessRightDefBO>();
                        db.CreateTable<AccountDefBO>();
                        db.CreateTable<AnfallsLeidenDefBO>();
                        db.CreateTable<ArztBefundDefBO>();
                        db.CreateTable<AusscheidungDefBO>();
                        db.CreateTable<BewohnerBeobachtungDefBO>();
                        db.CreateTable<BewohnerDefBO>();
                        db.CreateTable<BezugsPersonDefBO>();
                        db.CreateTable<BinaryDataDefBO>();
                        db.CreateTable<BwFachpersonDefBO>();
                        db.CreateTable<ComburTestDefBO>();
                        db.CreateTable<DBVersionDefBO>();
                        db.CreateTable<DemoDefBO>();
                        db.CreateTable<DiagnoseKatDefBO>();
                        db.CreateTable<ExtDokumentDefBO>();
                        db.CreateTable<FachPersonDefBO>();
                        db.CreateTable<FragenDefBO>();
                        db.CreateTable<FreiheitMassnahmeDefBO>();
                        db.CreateTable<FreiheitMassnahmeDetailDefBO>();
                        db.CreateTable<GespracheDefBO>();
                        db.CreateTable<HausDefBO>();
                        db.CreateTable<InjektionCustomEntryDefBO>();
                        db.CreateTable<InjektionDefBO>();
                        db.CreateTable<InjektionTimeEntryDefBO>();
                        db.CreateTable<LeiKatDefBO>();
                        db.CreateTable<MandantDefBO>();
                        db.CreateTable<MatErfDefBO>();
                        db.CreateTable<MedikationCustomEntryDefBO>();
                        db.CreateTable<MedikationDefBO>();
                        db.CreateTable<MedikationTimeEntryDefBO>();
                        db.CreateTable<MenuItemDefBO>();
                        db.CreateTable<PflegeberichtDefBO>();
                        db.CreateTable<PflegeleistungDefBO>();
                        db.CreateTable<PflegeleistungTimeEntryDefBO>();
                        db.CreateTable<PflegenachweisDefBO>();
                        db.CreateTable<PflegeStufeDefBO>();
                        db.CreateTable<PlSchichtDefBO>();
                        db.CreateTable<RaumGeratDefBO>();
                        db.CreateTable<ReiterTypDefBO>();
                        db.CreateTable<SchichtDefBO>();
                        db.CreateTable<SchmerzprotDefBO>();
                        db.CreateTable<SettingsDefBO>();
                        db.CreateTable<SozBetreuDefBO>();
                        db.CreateTable<SozDienstDefBO>();
                        db.CreateTable<StationDefBO>();
                        db.CreateTable<SturzProtokollDefBO>();
                        db.CreateTable<TerminDefBO>();
                        db.CreateTable<TerminResourceDefBO>();
                        db.CreateTable<TerminSerieDefBO>();
                        db.CreateTable<UIItemCustomizationDefBO>();
                        db.CreateTable<UserDefBO>();
                        db.CreateTable<VerfugungDefBO>();
                        db.CreateTable<VerordnungCustomEntryDefBO>();
                        db.CreateTable<VerordnungDefBO>();
                        db.CreateTable<VerordnungTimeEntryDefBO>();
                        db.CreateTable<VitalwerteDefBO>();
                        db.CreateTable<VitalwerteOptionsDefBO>();
                        db.CreateTable<WunddokuDefBO>();
                        db.CreateTable<WundPhotoDefBO>();
                        db.CreateTable<ZusatzblattDefBO>();
                    }

                    if (curVerNo < 32)
                    {
                        // Adds any new LeiKatDefBO columns.
                        db.CreateTable<LeiKatDefBO>();
                    }

                    if (curVerNo < 33)
                    {
                        db.CreateTable<BinaryDataDefBO>();
                        // Removes binary data rows whose VersionSynced column equals their Version
                        // column. The re-sync must come first so that both columns exist.
                        db.Execute("DELETE FROM BinaryDataDefBO WHERE VersionSynced=Version");
                    }

                    if (curVerNo < 34)
                    {
                        // Adds any new BinaryDataDefBO columns.
                        db.CreateTable<BinaryDataDefBO>();
                    }

                    if (curVerNo < 35)
                    {
                        // The version 35 step gives each binary data row a fresh ID and renames
                        // its stored files so that the data type string appears in the file name.
                        db.CreateTable<BinaryDataDefBO>();
                        foreach (var bo in db.Table<BinaryDataDefBO>())
                        {
                            // Guid.NewGuid gives each row a distinct identifier, and the row is
                            // written back immediately.
                            bo.ID = Guid.NewGuid();
                            db.Update(bo);

                            // Files are named from GlobalID plus an adorner suffix from Constants.
                            // The full-data file and the alternative file are renamed
                            // independently, using the same pattern.
                            var suffixFull = Constants.FullBinDataFilenameAdorner;
                            var fpFull = Path.Combine(binfolderpath, $"{bo.GlobalID}{suffixFull}");
                            // For example, a GlobalID g, a DataType string value t and a suffix s
                            // turn the file "gs" into "g_ts" in the same folder.
                            var fpFullNew = Path.Combine(binfolderpath, $"{bo.GlobalID}_{bo.DataType.GetStringValue()}{suffixFull}");

                            // Missing files are skipped, so a row without a stored file still gets
                            // its new ID.
                            if (File.Exists(fpFull))
                            {
                                // File.Move throws if the target name already exists. A folder
                                // that already holds a renamed file therefore makes the whole
                                // update rethrow.
                                File.Move(fpFull, fpFullNew);
                            }

                            // The same rename is applied to the alternative file, using its own
                            // suffix.
                            var suffixAlt = Constants.AlternativeBinDataFilenameAdorner;
                            var fpAlt = Path.Combine(binfolderpath, $"{bo.GlobalID}{suffixAlt}");
                            var fpAltNew = Path.Combine(binfolderpath, $"{bo.GlobalID}_{bo.DataType.GetStringValue()}{suffixAlt}");

                            if (File.Exists(fpAlt))
                            {
                                File.Move(fpAlt, fpAltNew);
                            }
                        }
                    }

                    if (curVerNo < 36)
                    {
                        db.CreateTable<BinaryDataDefBO>();
                        foreach (var bo in db.Table<BinaryDataDefBO>().ToList())
                        {
                            // Seeds LastResponseAt from ValidAt on every binary data row. The
                            // re-sync above makes sure LastResponseAt exists, and ToList avoids
                            // updating rows while the table is still being enumerated.
                            bo.LastResponseAt = bo.ValidAt;
                            db.Update(bo);
                        }
                    }

                    if (curVerNo < 37)
                    {
                        // The re-syncs come first so that ErfassungsTyp exists before the UPDATE
                        // below refers to it.
                        db.CreateTable<LeiKatDefBO>();
                        db.CreateTable<PflegeleistungDefBO>();
                        db.CreateTable<PflegenachweisDefBO>();

                        // Clears LeiKatDefBO, PflegeleistungDefBO and
                        // PflegeleistungTimeEntryDefBO. The time-entry table is emptied but not
                        // re-synced in this step.
                        db.Execute("DELETE FROM LeiKatDefBO");
                        db.Execute("DELETE FROM PflegeleistungDefBO");
                        db.Execute("DELETE FROM PflegeleistungTimeEntryDefBO");
                        // Every PflegenachweisDefBO row gets ErfassungsTyp 'LN'; no row keeps its
                        // previous value.
                        db.Execute("UPDATE PflegenachweisDefBO SET ErfassungsTyp='LN'");
                    }

                    if (curVerNo < 38)
                    {
                        db.Execute("DELETE FROM MenuItemDefBO");
                        db.CreateTable<ComburTestDefBO>();
                        // After menu items are cleared and the table is re-synced, only
                        // ComburTestDefBO rows whose ID is not greater than 0 remain.
                        db.Execute("DELETE FROM ComburTestDefBO WHERE ID > 0");
                    }

                    if (curVerNo < 39)
                    {
                        db.Execute("DELETE FROM MenuItemDefBO");
                        // Dropping and recreating rebuilds UIItemCustomizationDefBO from its
                        // class, so all of its rows are lost. This differs from the column-adding
                        // re-sync used in the other steps.
                        db.DropTable<UIItemCustomizationDefBO>();
                        db.CreateTable<UIItemCustomizationDefBO>();
                        // Creates the EntityCustomizationDefBO table if it is missing.
                        db.CreateTable<EntityCustomizationDefBO>();
                    }

                    // A version row is written only when the stored number was below the target. A
                    // database already at the current number gets no new row, so repeated calls
                    // leave the history unchanged.
                    if (curVerNo < CurrentDBVersion)
                    {
                        // A fresh database is noted as created; an upgraded one gets the last
                        // label collected above.
                        if (versionrow == null)
                            versionrow = new DBVersionDefBO { MigratedOn = DateTimeOffset.Now, VersionNote = "Database created.", Deleted = false, VersionNumber = CurrentDBVersion };
                        else
                            versionrow = new DBVersionDefBO { MigratedOn = DateTimeOffset.Now, VersionNote = versions, Deleted = false, VersionNumber = CurrentDBVersion };
                        // Both identifiers are new GUIDs, so each migration run adds a distinct
                        // row rather than overwriting an earlier one.
                        versionrow.ID = Guid.NewGuid();
                        versionrow.GlobalID = Guid.NewGuid();
                        db.Insert(versionrow);
                    }
                }

                // The queue database has its own lock and its own version table, so its version
                // number is tracked independently of the main database.
                lock (DORRIVIKApplicationSource.Application.DBQueueLock)
                {
                    var db = DORRIVIKApplicationSource.Application.DBQueue;

                    var versions = string.Empty;

                    // Same version bookkeeping as the main database: create the table if missing,
                    // then read the highest recorded number.
                    db.CreateTable<DBVersionDefBO>();

                    var versionrow = db.Table<DBVersionDefBO>().OrderByDescending(x => x.VersionNumber).ToList().FirstOrDefault();
                    long curVerNo = 0;

                    if (versionrow != null)
                        curVerNo = versionrow.VersionNumber;

                    // Only the WebQueueItem steps change the schema here. The steps that only
                    // assign a label leave the database untouched and decide just the note of the
                    // new version row.
                    if (curVerNo < 22)
                    {
                        db.CreateTable<WebQueueItem>();

                        versions = "Version 22";
                    }

                    if (curVerNo < 23)
                    {
                        db.CreateTable<WebQueueItem>();

                        versions = "Version 23";
                    }

                    if (curVerNo < 24)
                    {
                        versions = "Version 24";
                    }

                    if (curVerNo < 25)
                    {
                        versions = "Version 25";
                    }

                    if (curVerNo < 26)
                    {
                        versions = "Version 26";
                    }

                    if (curVerNo < 27)
                    {
                        versions = "Version 27";
                    }

                    if (curVerNo < 28)
                    {
                        versions = "Version 28";
                    }

                    if (curVerNo < 29)
                    {
                        versions = "Version 29";
                    }

                    if (curVerNo < 30)
                    {
                        versions = "Version 30";
                    }

                    if (curVerNo < 31)
                    {
                        // Re-syncs WebQueueItem so that columns added to the class appear.
                        db.CreateTable<WebQueueItem>();

                        versions = "Version 31";
                    }

                    if (curVerNo < 32)
                    {
                        versions = "Version 32";
                    }

                    if (curVerNo < 33)
                    {
                        versions = "Version 33";
                    }

                    if (curVerNo < 34)
                    {
                        versions = "Version 34";
                    }

                    if (curVerNo < 35)
                    {
                        versions = "Version 35";
                    }

                    if (curVerNo < 36)
                    {
                        versions = "Version 36";
                    }

                    if (curVerNo < 37)
                    {
                        versions = "Version 37";
                    }

                    if (curVerNo < 38)
                    {
                        versions = "Version 38";
                    }

                    if (curVerNo < 39)
                    {
                        versions = "Version 39";
                    }

                    if (curVerNo < 40)
                    {
                        versions = "Version 40";
                    }

                    // Same row-writing rule as for the main database, with the same target number.
                    if (curVerNo < CurrentDBVersion)
                    {
                        if (versionrow == null)
                            versionrow = new DBVersionDefBO { MigratedOn = DateTimeOffset.Now, VersionNote = "Database created.", Deleted = false, VersionNumber = CurrentDBVersion };
                        else
                            versionrow = new DBVersionDefBO { MigratedOn = DateTimeOffset.Now, VersionNote = versions, Deleted = false, VersionNumber = CurrentDBVersion };
                        versionrow.ID = Guid.NewGuid();
                        versionrow.GlobalID = Guid.NewGuid();
                        db.Insert(versionrow);
                    }


                    // From here on, the cleanup runs on every call. Finished or failed GET
                    // requests are discarded. In SQLite '=' compares case-sensitively, so only the
                    // exact method text 'GET' matches.
                    db.Execute($"DELETE FROM WebQueueItem WHERE MethodString = 'GET' AND (StateInt={(int)QueueItemStateEnum.Done} OR StateInt={(int)QueueItemStateEnum.Failed})");
                    // The retry limit is bound as a parameter. GET requests whose retry count is
                    // above it are dropped, while requests exactly at the limit stay.
                    db.Execute($"DELETE FROM WebQueueItem WHERE MethodString = 'GET' AND RetryCount>?", WebQueueProcessor.MaxRetryCountSuper);
                    // LIKE with a leading % matches any POST path ending in /ErrorLogs, and
                    // SQLite's LIKE ignores ASCII case. Such POSTs over the retry limit are
                    // dropped.
                    db.Execute($"DELETE FROM WebQueueItem WHERE MethodString = 'POST' AND Path LIKE '%/ErrorLogs' AND RetryCount>?", WebQueueProcessor.MaxRetryCountSuper);
                    // Items that recorded response 200 are removed, whatever their method or
                    // state.
                    db.Execute($"DELETE FROM WebQueueItem WHERE Response = 200");
                    
                    // Runs after the deletions so that predecessors removed above are detected.
                    // ToList fixes the candidate set before any updates are made.
                    foreach (var wi in db.Table<WebQueueItem>().Where(x => x.Predecessor != null).ToList())
                    {
                        // A lookup by ID that finds nothing means the item this one was chained
                        // after no longer exists.
                        if (db.Table<WebQueueItem>().Where(x => x.ID == wi.Predecessor.Value).ToList().FirstOrDefault() == null)
                        {
                            // The dangling link is cleared and the item is reset to Waiting, so it
                            // no longer waits on an item that is gone.
                            db.Execute($"UPDATE WebQueueItem SET Predecessor=NULL, StateInt = {(int)QueueItemStateEnum.Waiting} WHERE ID = ?", wi.ID);
                        }
                    }
                    
                    // ToUpper makes this method match case-insensitive, unlike the exact 'GET' and
                    // 'POST' comparisons above.
                    foreach (var pi in db.Table<WebQueueItem>().Where(x => x.MethodString.ToUpper() == "POST").ToList())
                    {
                        // For example, a POST to ".../OfflineData" matches because the path is
                        // lowercased before the suffix check. This pass runs after the predecessor
                        // repair, so an item chained after one deleted here keeps that link until
                        // the next call repairs it.
                        if (pi.Path.ToLower().EndsWith("/offlinedata"))
                        {
                            db.Execute($"DELETE FROM WebQueueItem WHERE ID = ?", pi.ID);
                        }
                    }
                    
                    

                    // Failed items that are still present go back to Waiting so that they are
                    // tried again. Every failed GET has already been deleted above.
                    db.Execute($"UPDATE WebQueueItem SET StateInt = {(int)QueueItemStateEnum.Waiting} WHERE StateInt = {(int)QueueItemStateEnum.Failed}");
                    // Items still marked Processing are also reset to Waiting, so no item remains
                    // marked as in progress after this call.
                    db.Execute($"UPDATE WebQueueItem SET StateInt = {(int)QueueItemStateEnum.Waiting} WHERE StateInt = {(int)QueueItemStateEnum.Processing}");
                }


                // Called after both locks are released, and only when every step above succeeded,
                // because an exception skips it.
                DORRIVIKApplicationSource.Application.ForceCloseDB();
            }
            catch (Exception)
            {
                // When a debugger is attached, execution stops here so that the failing step can
                // be inspected; without one, the catch only rethrows.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                // A bare throw keeps the original exception and stack trace. No transaction is
                // opened here, so changes already written by earlier steps stay in place. A
                // failure before a database's version row is inserted leaves that database's
                // stored number unchanged, so its steps run again on the next call.
                throw;
            }

            // Reached only when nothing above threw.
            return new ServiceResponse<bool>(true);
        }
    }
}
