/*
 * Backs the editing page for one wound documentation record (WunddokuBO) and its wound photos, in
 * three modes: create-new builds a record for a resident from the BewohnerID parameter, edit loads
 * a record by WunddokuID and prepares it as a new version while a second load (OriginalWD) is kept
 * to be closed on save, and read-only loads every record of the same wound number into WundStages
 * for browsing with the arrow commands. OnLoadDataAsync must set CurrentWD before
 * RefreshWundPhotosAsync runs, because the photo query and every later photo link take BewohnerID,
 * WundNr and GlobalID from it. Photos live in WundPhotos, where a negative ID marks an unsaved
 * photo and IsActive false marks a deleted one. OnSaveDataAsync writes the record(s) first and
 * then exactly those marked photos, sharing one save id. OnEnableDisable recomputes command and
 * feature states from the mode, the loading and saving flags, the user's access right for ViewID
 * and the current selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using System.Threading;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// View logic for the wound documentation page; which of the three load and save paths runs
	/// depends on IsCreateNewMode, IsEditMode and IsReadOnlyMode from the base class.
	/// </summary>
	public class WunddokuEditVL : DORRIVIKViewLogicBase
	{
		/// <summary>
		/// Also the key passed to GetAccessRight in OnEnableDisable, so the Insert right for this
		/// id gates saving and all photo commands.
		/// </summary>
		protected override string ViewID => "WUNDDOKU";

		/// <summary>
		/// Parsed from the WunddokuID parameter in OnLoadDataAsync; used again to reload the
		/// original record in edit mode and to pick the matching stage in read-only mode.
		/// </summary>
		[ViewLogicState]
		private Guid _wdid = Guid.Empty;
		/// <summary>
		/// Parsed from the BewohnerID parameter in create-new mode; it stays 0 when parsing fails
		/// or the default "0" is passed, and then no record is created.
		/// </summary>
		[ViewLogicState]
		private int _bewohnerid;
		/// <summary>
		/// Set on the first OnNavigatedTo outside create-new mode so that the photo refresh there
		/// runs only once for this view logic.
		/// </summary>
		[ViewLogicState]
		private bool _onlyOnceOnNavigatedToLock = false;
        
		CollectionView<LookUpItemBO> _ereignisList;
        /// <summary>
        /// Each lookup list follows this pattern: it is built on first read and kept, with
        /// ActiveItems as source in editable modes and the full Ordered list in read-only mode;
        /// IsReadOnlyMode is read only at that first access, and OnLoadDataAsync later sets or
        /// clears an IsActive filter on top.
        /// </summary>
        public CollectionView<LookUpItemBO> EreignisList { get { return _ereignisList ?? (_ereignisList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered)); } }

		CollectionView<ReiterTypBO> _reiterTypList;
		public CollectionView<ReiterTypBO> ReiterTypList { get { return _reiterTypList ?? (_reiterTypList = new CollectionView<ReiterTypBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems : DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered)); } }

		CollectionView<LookUpItemBO> _wundtypList;
		public CollectionView<LookUpItemBO> WundtypList { get { return _wundtypList ?? (_wundtypList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Wundtyp).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Wundtyp).Ordered)); } }

		CollectionView<LookUpItemBO> _wundHerkunftList;
		public CollectionView<LookUpItemBO> WundHerkunftList { get { return _wundHerkunftList ?? (_wundHerkunftList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundHerkunft).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundHerkunft).Ordered)); } }

		CollectionView<LookUpItemBO> _wundKlassifikationList;
		public CollectionView<LookUpItemBO> WundKlassifikationList { get { return _wundKlassifikationList ?? (_wundKlassifikationList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundKlassifikation).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundKlassifikation).Ordered)); } }

		CollectionView<LookUpItemBO> _wundFlacheEinheitList;
		public CollectionView<LookUpItemBO> WundFlacheEinheitList { get { return _wundFlacheEinheitList ?? (_wundFlacheEinheitList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundFlacheEinheit).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundFlacheEinheit).Ordered)); } }

		CollectionView<LookUpItemBO> _wundTiefeEinheitList;
		public CollectionView<LookUpItemBO> WundTiefeEinheitList { get { return _wundTiefeEinheitList ?? (_wundTiefeEinheitList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundTiefeEinheit).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundTiefeEinheit).Ordered)); } }

		CollectionView<LookUpItemBO> _wundNekroseList;
		public CollectionView<LookUpItemBO> WundNekroseList { get { return _wundNekroseList ?? (_wundNekroseList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundNekrose).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundNekrose).Ordered)); } }

		CollectionView<LookUpItemBO> _wundInfektZeichList;
		public CollectionView<LookUpItemBO> WundInfektZeichList { get { return _wundInfektZeichList ?? (_wundInfektZeichList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundInfektZeich).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundInfektZeich).Ordered)); } }

		CollectionView<LookUpItemBO> _wundExsudationList;
		public CollectionView<LookUpItemBO> WundExsudationList { get { return _wundExsudationList ?? (_wundExsudationList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundExsudation).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundExsudation).Ordered)); } }

		CollectionView<LookUpItemBO> _wundGranulationList;
		public CollectionView<LookUpItemBO> WundGranulationList { get { return _wundGranulationList ?? (_wundGranulationList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundGranulation).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundGranulation).Ordered)); } }

		CollectionView<LookUpItemBO> _wundEpithelbildungList;
		public CollectionView<LookUpItemBO> WundEpithelbildungList { get { return _wundEpithelbildungList ?? (_wundEpithelbildungList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundEpithelbildung).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundEpithelbildung).Ordered)); } }

		CollectionView<LookUpItemBO> _wundGeruchList;
		public CollectionView<LookUpItemBO> WundGeruchList { get { return _wundGeruchList ?? (_wundGeruchList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundGeruch).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundGeruch).Ordered)); } }

		CollectionView<LookUpItemBO> _wundUmgebungList;
		public CollectionView<LookUpItemBO> WundUmgebungList { get { return _wundUmgebungList ?? (_wundUmgebungList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundUmgebung).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundUmgebung).Ordered)); } }

		CollectionView<LookUpItemBO> _wundReinigungList;
		public CollectionView<LookUpItemBO> WundReinigungList { get { return _wundReinigungList ?? (_wundReinigungList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundReinigung).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundReinigung).Ordered)); } }

		CollectionView<LookUpItemBO> _wundLokDesinfList;
		public CollectionView<LookUpItemBO> WundLokDesinfList { get { return _wundLokDesinfList ?? (_wundLokDesinfList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundLokDesinf).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundLokDesinf).Ordered)); } }

		CollectionView<LookUpItemBO> _wundFullerList;
		public CollectionView<LookUpItemBO> WundFullerList { get { return _wundFullerList ?? (_wundFullerList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundFuller).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundFuller).Ordered)); } }

		CollectionView<LookUpItemBO> _wundAbdeckerList;
		public CollectionView<LookUpItemBO> WundAbdeckerList { get { return _wundAbdeckerList ?? (_wundAbdeckerList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundAbdecker).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundAbdecker).Ordered)); } }

		CollectionView<LookUpItemBO> _wundVakuumversiegelungList;
		public CollectionView<LookUpItemBO> WundVakuumversiegelungList { get { return _wundVakuumversiegelungList ?? (_wundVakuumversiegelungList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundVakuumversiegelung).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundVakuumversiegelung).Ordered)); } }

		CollectionView<LookUpItemBO> _wundRandschutzList;
		public CollectionView<LookUpItemBO> WundRandschutzList { get { return _wundRandschutzList ?? (_wundRandschutzList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundRandschutz).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundRandschutz).Ordered)); } }

		CollectionView<LookUpItemBO> _wundEinbindenList;
		public CollectionView<LookUpItemBO> WundEinbindenList { get { return _wundEinbindenList ?? (_wundEinbindenList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundEinbinden).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundEinbinden).Ordered)); } }

		/// <summary>
		/// Every record of the current wound number, sorted by GultigVonDatum, filled only on the
		/// read-only load path; the Left and Right commands step through it, and it stays empty in
		/// create-new and edit mode.
		/// </summary>
		[ViewLogicState]
		ObservableCollection<WunddokuBO> _wundStages = new ObservableCollection<WunddokuBO>();
		public ObservableCollection<WunddokuBO> WundStages {
			get {
				return _wundStages;
			}
		}

		[ViewLogicState]
		WunddokuBO _currentWD;
		/// <summary>
		/// The record shown and edited; in read-only mode it is the element of WundStages the
		/// arrows have reached.
		/// </summary>
		public WunddokuBO CurrentWD
		{
			get
			{
				return _currentWD;
			}
			set
			{
				// Reference comparison: assigning the same object raises no change notification
				// and leaves PBOn untouched.
				if (value == _currentWD)
					return;

				_currentWD = value;
				OnPropertyChanged("CurrentWD");

				// PBOn is set from whether the new record carries a Pflegebericht; outside async
				// loading the PBOn setter also creates or drops a report on CurrentWD, so this
				// assignment can change the record itself.
				if (CurrentWD.Pflegebericht != null) {
					PBOn = true;
				} else {
					PBOn = false;
				}
			}
		}

		[ViewLogicState]
		WunddokuBO _originalWD;
		/// <summary>
		/// Filled only in edit mode, by a second load of the same id; OnSaveDataAsync sets its
		/// GultigBisDatum to the new version's GultigVonDatum and writes it before the new version.
		/// </summary>
		public WunddokuBO OriginalWD
		{
			get
			{
				return _originalWD;
			}
			set
			{
				if (value == _originalWD)
					return;

				_originalWD = value;
				OnPropertyChanged("OriginalWD");
			}
		}

		/// <summary>
		/// Kept out of the state attributes; OnSaveState and OnLoadState store and restore only its
		/// GlobalID instead.
		/// </summary>
		WundPhotoBO _currentPhoto;
		public WundPhotoBO CurrentPhoto
		{
			get
			{
				return _currentPhoto;
			}
			set
			{
				if (value == _currentPhoto)
					return;

				_currentPhoto = value;
				OnPropertyChanged("CurrentPhoto");

				// Delete and description editing depend on the selection, so command states are
				// recomputed on every change.
				EnableDisable();
			}
		}

		/// <summary>
		/// Holds all photos, including deactivated ones and unsaved ones with negative IDs; the
		/// save writes exactly those with ID &lt; 0 or IsActive false.
		/// </summary>
		[ViewLogicState]
		ObservableCollection<WundPhotoBO> _wundPhotos = new ObservableCollection<WundPhotoBO>();
		public ObservableCollection<WundPhotoBO> WundPhotos
		{
			get
			{
				return _wundPhotos;
			}
			protected set
			{
				if (value == _wundPhotos)
					return;

				_wundPhotos = value;
				OnPropertyChanged("WundPhotos");
			}
		}

		/// <summary>
		/// Filtered view over WundPhotos that shows only active photos, keyed for ordering on
		/// CreatedOn; deactivated photos stay in WundPhotos but vanish from here.
		/// </summary>
		CollectionView<WundPhotoBO> _filteredWundPhotos;
		object _filteredWundPhotoList_lock = new object();
		public CollectionView<WundPhotoBO> FilteredWundPhotos
		{
			get
			{
				// The lock makes the lazy creation happen once even if the getter is reached from
				// two threads at the same time.
				lock (_filteredWundPhotoList_lock)
				{
					return _filteredWundPhotos ??
						(_filteredWundPhotos = new CollectionView<WundPhotoBO>(WundPhotos, x => x.BO.IsActive, x => x.CreatedOn, true));

				}

			}
		}

		/// <summary>
		/// Whether the current record carries a nursing report (Pflegebericht); drives
		/// PflegeberichtFS.
		/// </summary>
		[ViewLogicState]
		bool _pbOn;


		public bool PBOn {
			get {
				return _pbOn;
			}

			// The branch below tests the old _pbOn before it is overwritten: switching on (old
			// false) creates a report linked by CurrentWD's GlobalID and WunddokuDatum, switching
			// off (old true) removes it; while AsyncLoadingInProgress is true only the flag
			// changes, so a report that came with the loaded record is kept as it is.
			set {
				if (value == PBOn)
					return;

				if (!AsyncLoadingInProgress) {
					if (!_pbOn) {
						CurrentWD.Pflegebericht = CreatePB(CurrentWD.BO.BewohnerID, CurrentWD.BO.WunddokuDatum, CurrentWD.BO.GlobalID, ReferenceFromEnum.Wunddoku);
					} else {
						CurrentWD.Pflegebericht = null;
					}
				}

				_pbOn = value;		
				OnPropertyChanged("PBOn");
				EnableDisable();
			}
		}



        public WunddokuEditVL ()
		{
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();


        }

		/// <summary>
		/// Any local change to the photo or binary data lists triggers a fresh photo reload through
		/// LongActionAsync.
		/// </summary>
		protected override void OnLocalBOListChanged(Type t)
		{
			base.OnLocalBOListChanged(t);

			if (t == typeof(WundPhotoBO) || t == typeof(BinaryDataBO))
			{
				LongActionAsync(RefreshWundPhotosAsync);
			}


		}

		protected override void OnLocalBOChanged (object BO)
		{
			base.OnLocalBOChanged (BO);
		}

		/// <summary>
		/// Applies lookup filters, then takes one of three paths to set CurrentWD (create-new,
		/// edit, read-only), reloads photos and finally marks everything loaded as unchanged.
		/// </summary>
		protected override async Task OnLoadDataAsync ()
		{
			await base.OnLoadDataAsync ();

			// Read-only views show every lookup entry so stored values can be displayed; editable
			// views offer only active entries.
			if (IsReadOnlyMode)  // Read-only
			{
				WundtypList.Filter = null;
				WundHerkunftList.Filter = null;
				WundKlassifikationList.Filter = null;
				WundFlacheEinheitList.Filter = null;
				WundTiefeEinheitList.Filter = null;
				WundNekroseList.Filter = null;
				WundInfektZeichList.Filter = null;
				WundExsudationList.Filter = null;
				WundGranulationList.Filter = null;
				WundEpithelbildungList.Filter = null;
				WundGeruchList.Filter = null;
				WundUmgebungList.Filter = null;
				WundReinigungList.Filter = null;
				WundLokDesinfList.Filter = null;
				WundFullerList.Filter = null;
				WundAbdeckerList.Filter = null;
				WundVakuumversiegelungList.Filter = null;
				WundRandschutzList.Filter = null;
				WundEinbindenList.Filter = null;
				EreignisList.Filter = null;
				ReiterTypList.Filter = null;
			}
			else
			{
				WundtypList.Filter = x => x.BO.IsActive;
				WundHerkunftList.Filter = x => x.BO.IsActive;
				WundKlassifikationList.Filter = x => x.BO.IsActive;
				WundFlacheEinheitList.Filter = x => x.BO.IsActive;
				WundTiefeEinheitList.Filter = x => x.BO.IsActive;
				WundNekroseList.Filter = x => x.BO.IsActive;
				WundInfektZeichList.Filter = x => x.BO.IsActive;
				WundExsudationList.Filter = x => x.BO.IsActive;
				WundGranulationList.Filter = x => x.BO.IsActive;
				WundEpithelbildungList.Filter = x => x.BO.IsActive;
				WundGeruchList.Filter = x => x.BO.IsActive;
				WundUmgebungList.Filter = x => x.BO.IsActive;
				WundReinigungList.Filter = x => x.BO.IsActive;
				WundLokDesinfList.Filter = x => x.BO.IsActive;
				WundFullerList.Filter = x => x.BO.IsActive;
				WundAbdeckerList.Filter = x => x.BO.IsActive;
				WundVakuumversiegelungList.Filter = x => x.BO.IsActive;
				WundRandschutzList.Filter = x => x.BO.IsActive;
				WundEinbindenList.Filter = x => x.BO.IsActive;
				EreignisList.Filter = x => x.BO.IsActive;
				ReiterTypList.Filter = x => x.BO.IsActive;
			}

            // CreateNewMode:
            if (IsCreateNewMode)
            {                
                // A failed parse leaves _bewohnerid at 0, so no record is created, CurrentWD stays
                // null and OnNavigatedTo navigates back.
                Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);
				if (_bewohnerid != 0) {
					CurrentWD = (await DORRIVIKApplicationSource.Application.CoreBackend.CreateWunddoku(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid)).Payload;
					// Set explicitly after the record arrives; if AsyncLoadingInProgress is true
					// here, the setter only records the flag and keeps whatever report the backend
					// attached.
					PBOn = (CurrentWD.Pflegebericht != null);
				}
				// Returns at once when CurrentWD is still null, so a failed creation does not
				// query photos.
				await RefreshWundPhotosAsync();
            }
			else if(Guid.TryParse(Parameters["WunddokuID"], out _wdid))
			{
				CurrentWD = await LoadWD(_wdid);
				if (CurrentWD != null) {
					
					// Turns the loaded copy into the next version: every timestamp becomes now and
					// the current user becomes creator; the record's GlobalID itself is replaced
					// only in OnSaveDataAsync.
					if (IsEditMode) {
						// New version:
						CurrentWD.BO.CreatedOn = DateTimeOffset.Now;
						CurrentWD.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
						CurrentWD.BO.ModifiedOn = DateTimeOffset.Now;
						CurrentWD.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
						CurrentWD.BO.WunddokuDatum = DateTimeOffset.Now;
						CurrentWD.BO.GultigVonDatum = DateTimeOffset.Now;
						// An existing report is made into a new report (new GlobalID, ID -1) with
						// the new timestamps, both event dates set to WunddokuDatum and
						// ReferenceGuid set to the record's current GlobalID.
						if (CurrentWD.Pflegebericht != null) {
							CurrentWD.Pflegebericht.BO.GlobalID = Guid.NewGuid();
							CurrentWD.Pflegebericht.BO.ID = -1;
							CurrentWD.Pflegebericht.BO.CreatedOn = CurrentWD.BO.CreatedOn;
							CurrentWD.Pflegebericht.BO.CreatedBy = CurrentWD.BO.CreatedBy;
							CurrentWD.Pflegebericht.BO.ModifiedOn = CurrentWD.BO.ModifiedOn;
							CurrentWD.Pflegebericht.BO.ModifiedBy = CurrentWD.BO.ModifiedBy;
							CurrentWD.Pflegebericht.BO.EreignisDatum = CurrentWD.BO.WunddokuDatum;
							CurrentWD.Pflegebericht.BO.EreignisDatum2 = CurrentWD.BO.WunddokuDatum;
							CurrentWD.Pflegebericht.BO.ReferenceGuid = CurrentWD.BO.GlobalID;
						} else if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Wunddoku) ?? false) {
							CurrentWD.Pflegebericht = CreatePB(CurrentWD.BO.BewohnerID, CurrentWD.BO.WunddokuDatum, CurrentWD.BO.GlobalID, ReferenceFromEnum.Wunddoku);
						}


						// Loaded again by the same id; this second result is what OnSaveDataAsync
						// closes via GultigBisDatum.
						OriginalWD = await LoadWD(_wdid);

						// close behind scene:
						WundStages.Clear();
					} else {	
						// Read-only path: the list is rebuilt from scratch on each load.
						WundStages.Clear();
						// Load WD-Stages
						if (CurrentWD.BO.WundNr != null)
						{
							// A record without WundNr gets no stages, so WundStages stays empty
							// and both arrow commands stay disabled.
							var stageswds = await LoadWDs(CurrentWD.BO.BewohnerID, (int)CurrentWD.BO.WundNr);
							WundStages.AddRange(stageswds);
							// CurrentWD is replaced by the list's own instance so Contains and
							// IndexOf in the arrow commands find it; it becomes null if the list
							// has no entry with that GlobalID.
							CurrentWD = WundStages.FirstOrDefault(x => x.GlobalID == _wdid);
						}
					}
				}


				await RefreshWundPhotosAsync();
			}

			// Marks the changes made while loading (new timestamps, created reports) as accepted,
			// so OnHasChanges and the IsChanged check in the edit save path react only to later
			// user edits.
			foreach (var wys in WundStages)
			{
				wys.AcceptChanges();
			}
			CurrentWD?.AcceptChanges();		
		}

		/// <summary>
		/// Only editable modes report changes; a changed record or any changed photo counts, and
		/// photos come back unchanged from RefreshWundPhotosAsync because it accepts them all.
		/// </summary>
		protected override bool OnHasChanges ()
		{
			if (CurrentWD != null && (IsEditMode || IsCreateNewMode))
			{
				return CurrentWD.IsChanged || (WundPhotos.Any(x => x.IsChanged));
			}

			return false;
		}

		protected override void OnNavigatedTo (bool navigatedBack)
		{
			base.OnNavigatedTo (navigatedBack);

			if (CurrentWD == null) {
				// Leaves a page that has nothing loaded; the call is not awaited, so the code
				// below still runs.
				NavigateBackAsync ();
			}

			// In create-new mode OnLoadDataAsync has already loaded the photos; otherwise one
			// extra refresh happens on the first navigation, not awaited.
			if (!IsCreateNewMode)
			{
				if (!_onlyOnceOnNavigatedToLock)
				{
					_onlyOnceOnNavigatedToLock = true;
					RefreshWundPhotosAsync();
				}
			}
		}	

        protected override async Task OnRefreshDataAsync ()
		{
			await base.OnRefreshDataAsync ();
		}
        
        /// <summary>
        /// Saving is blocked unless the base checks pass, a wound position (WundX) is set and, when
        /// a report exists, its EreignisCode is chosen; each failure shows a message box and
        /// returns false.
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
            {
                return false;
            }


			if (!CurrentWD.BO.WundX.HasValue)
			{
				await ShowMessageBoxAsync(GetStringTranslation("WundFehler", "Klicken Sie bitte der Schmerzort auf dem Umriss an."), 
					DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error", "Error"), MessageButton.OK);
				return false;
			}

			if (CurrentWD.Pflegebericht != null)
			{
                if (!CurrentWD.Pflegebericht.BO.EreignisCode.HasValue)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_EreignisFehler", "Choose 'Event' please."),
                        DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                    return false;
                }
			}

	        return true;
        }

		/// <summary>
		/// Writes the record according to mode, then every new or deactivated photo, and hands
		/// CurrentWD back through CommunicationBag; returns false when the base save or a record
		/// write fails.
		/// </summary>
		protected override async Task<bool> OnSaveDataAsync()
		{
			if (!await base.OnSaveDataAsync()) {
				return false;
			}

			// Guid for the pflegebereicht saveid :
			Guid? saveid = null;

			if (IsCreateNewMode) 
			{
				// A fresh GlobalID and ID -1 are assigned before the write, and the same GlobalID
				// doubles as the save id.
				CurrentWD.BO.GlobalID = Guid.NewGuid();
				CurrentWD.BO.ID = -1;
				CurrentWD.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				CurrentWD.BO.ModifiedOn = DateTimeOffset.Now;
				CurrentWD.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				CurrentWD.BO.CreatedOn = DateTimeOffset.Now;

				saveid = CurrentWD.GlobalID;
				var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.WriteWunddoku(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentWD, saveid.Value);
				if ((serviceResponse == null) || (serviceResponse.HasError))
				{
					return false;
				}

				// The server's version of the record is merged into the local one before photos
				// are linked to it.
				CurrentWD.BO.Merge(serviceResponse.Payload.BO);
				CurrentWD.AcceptChanges();


				// Links new or deactivated photos to the saved record; AcceptChanges here does not
				// keep them out of the write loop below, which selects by ID and IsActive, not by
				// IsChanged.
				foreach (var wp in WundPhotos.Where(x => (x.ID < 0) || (x.BO.IsActive == false)))
				{
					wp.BO.WundNr = (int)CurrentWD.BO.WundNr;
					wp.BO.WundGUID = CurrentWD.BO.GlobalID;
					wp.AcceptChanges();
				}
			}
			else if (IsEditMode)
			{
				// With no change to the record, no version is written; only photos are saved
				// below, with a freshly generated save id.
				if (CurrentWD.IsChanged)
				{
					// handle new wundphotos:
					foreach (var wp in WundPhotos.Where(x => (x.ID < 0) || (x.BO.IsActive == false)))
					{
						wp.BO.WundNr = (int)CurrentWD.BO.WundNr;
						wp.BO.WundGUID = CurrentWD.BO.GlobalID;
					}


					// New GlobalID and ID -1 make the edited copy a separate record next to the
					// original instead of overwriting it.
					CurrentWD.BO.GlobalID = Guid.NewGuid();
					CurrentWD.BO.ID = -1;
					CurrentWD.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
					CurrentWD.BO.ModifiedOn = DateTimeOffset.Now;
					CurrentWD.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
					CurrentWD.BO.CreatedOn = DateTimeOffset.Now;

					if (CurrentWD.Pflegebericht != null) {
						CurrentWD.Pflegebericht.BO.ModifiedBy = CurrentWD.BO.ModifiedBy;
						CurrentWD.Pflegebericht.BO.ModifiedOn = CurrentWD.BO.ModifiedOn;
						CurrentWD.Pflegebericht.BO.CreatedBy = CurrentWD.BO.CreatedBy;
						CurrentWD.Pflegebericht.BO.CreatedOn = CurrentWD.BO.CreatedOn;
					}

					// Closes the original: its GultigBisDatum becomes the new version's
					// GultigVonDatum, which the load set to the moment editing started.
					OriginalWD.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
					OriginalWD.BO.ModifiedOn = DateTimeOffset.Now;
					OriginalWD.BO.GultigBisDatum = CurrentWD.GultigVonDatum;

					// The original's GlobalID is passed as both arguments; the returned id is then
					// used for the original's write, the new version's write and the photo writes.
					saveid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalWD.GlobalID, OriginalWD.GlobalID);				

					var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.WriteWunddoku(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalWD, saveid.Value);
					if ((serviceResponse == null) || (serviceResponse.HasError))
					{
						// A null response is reported as GeneralError; otherwise the response's
						// own error code is resolved to a message.
						await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(serviceResponse?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
						return false;
					}

					OriginalWD.BO.Merge(serviceResponse.Payload.BO);

					// The new version is written second; if this write fails, the original has
					// already been written with its GultigBisDatum and false is returned.
					serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.WriteWunddoku(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentWD, saveid.Value);
					if ((serviceResponse == null) || (serviceResponse.HasError))
					{
						await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(serviceResponse?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
						return false;
					}

					CurrentWD.BO.Merge(serviceResponse.Payload.BO);


					OriginalWD.AcceptChanges();
					CurrentWD.AcceptChanges();


				}
			}


			// Ensure valid global guid, if saveid is nulll :

			if (saveid == null) {
				saveid = Guid.NewGuid ();
			}

			// Save new and deleted wundphotos:
			foreach (var wp in WundPhotos.Where(x => (x.ID < 0) || (x.BO.IsActive == false)))
			{
				await DORRIVIKApplicationSource.Application.CoreBackend.WriteWundPhoto(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, wp, saveid.Value);
				wp.AcceptChanges();
			}

			// The saved record is placed in CommunicationBag before true is returned.
			CommunicationBag = CurrentWD;
			return true;
		}

		/// <summary>
		/// Returns the record for the id, or null on a null response or an error response.
		/// </summary>
		async Task<WunddokuBO> LoadWD(Guid wdid) {
			var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.GetWunddoku(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, wdid);
			if ((serviceResponse == null) || (serviceResponse.HasError))
			{
				return null;
			}

			return serviceResponse.Payload;
		}

		/// <summary>
		/// Returns all records of the wound number sorted ascending by GultigVonDatum, oldest
		/// first; null on a null or error response.
		/// </summary>
		async Task<List<WunddokuBO>> LoadWDs(int bewohnerid, int wundnr) {
			var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.GetWunddokuListForWundNr(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, wundnr);
			if ((serviceResponse == null) || (serviceResponse.HasError))
			{
				return null;
			}

			return serviceResponse.Payload.OrderBy (x => x.GultigVonDatum).ToList ();
		}

		/// <summary>
		/// Reloads the photos of CurrentWD's wound from the backend, merges them into WundPhotos on
		/// the UI task scheduler and restores the selection; does nothing when CurrentWD is null or
		/// the request fails.
		/// </summary>
		async Task RefreshWundPhotosAsync()
		{
			if (CurrentWD == null)
			{
				return;
			}

			// The selection is remembered by GlobalID, Guid.Empty when nothing is selected,
			// because the objects in the list can change during the sync.
			Guid origphotoid = CurrentPhoto?.GlobalID ?? Guid.Empty;

			// A null WundNr is sent as 0; the query also carries the record's GlobalID and the
			// flag true.
			var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.GetWundPhotoList(DORRIVIKApplicationSource.Application.CurrentAccount,
				DORRIVIKApplicationSource.Application.CurrentMandant, CurrentWD.BO.BewohnerID, CurrentWD.BO.WundNr.GetValueOrDefault(), CurrentWD.BO.GlobalID, true);
			if ((serviceResponse == null) || (serviceResponse.HasError))
			{
				return;
			}

			// All list changes below run through the application's UITaskScheduler, so bound
			// collections change on that scheduler.
			await Task.Factory.StartNew(() =>
			{
				// Keeps the filtered view from following WundPhotos until ResumeSourceSync below.
				FilteredWundPhotos.PauseSourceSync();

				// hold back newly created objects:
				var holdback = WundPhotos.Where(x => x.ID < 0).ToList();

				// Items are matched by GlobalID; a local item takes the server's data only when
				// the server's ModifiedOn is newer.
				WundPhotos.SyncList(serviceResponse.Payload, x => x.GlobalID, (target, source) =>
				{
					if (target.BO.ModifiedOn < source.BO.ModifiedOn)
					{
						target.BO.Merge(source.BO);
					}

				}, (item1, item2) =>
				{
					if (item1.BO.CreatedOn > item2.BO.CreatedOn)
					{
						return -1;
					}
					else if (item1.BO.CreatedOn < item2.BO.CreatedOn)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				});


				// insert back hold back photos:
				WundPhotos.AddRange(holdback);


				// After the sync every photo, including the held-back new ones, is set
				// non-editable and marked unchanged.
				foreach (var wp in WundPhotos)
				{
					wp.EditEnabled = false;
					wp.AcceptChanges();
				}


				FilteredWundPhotos.ResumeSourceSync();

				// Try to set CurrentPhoto back to the previous original photo. if succeded PhotoDescriptionBox will be updated properly.
				CurrentPhoto = FilteredWundPhotos.FirstOrDefault(x => x.GlobalID == origphotoid);

				if (CurrentPhoto == null)
				{
					CurrentPhoto = FilteredWundPhotos.FirstOrDefault();
				}
			}, CancellationToken.None, TaskCreationOptions.None, DORRIVIKApplicationSource.Application.UITaskScheduler);
		}

		/// <summary>
		/// Only the selected photo's GlobalID is stored; OnLoadState looks it up again in
		/// WundPhotos.
		/// </summary>
		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);

			if (CurrentPhoto != null)
			{
				storage.Set("CurrentPhoto", CurrentPhoto.GlobalID);
			}
		
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			// If no photo with the stored GlobalID is in WundPhotos, the selection becomes null.
			CurrentPhoto = WundPhotos.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentPhoto"));
		}

		/// <summary>
		/// Defaults used when the caller omits a parameter: an empty Guid, resident 0, and "0" for
		/// both mode flags.
		/// </summary>
		protected override void OnInitializeParameters() 
		{
			base.OnInitializeParameters();

			Parameters.Add("WunddokuID", Guid.Empty.ToString());
			Parameters.Add("BewohnerID", "0");
			Parameters.Add("CreateNew", "0");
		    Parameters.Add("EditMode", "0");
		}

		/// <summary>
		/// Each command is registered under a string key; the accessor properties below look them
		/// up by the same key, so both spellings must match.
		/// </summary>
		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();
			Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
			Commands.Add(new PageCommand("LeftCommand", OnLeftCommand));
			Commands.Add(new PageCommand("RightCommand", OnRightCommand));
			Commands.Add(new PageCommand("EditPhotoDescriptionCommand", OnEditPhotoDescriptionCommand));
			Commands.Add(new PageCommand("AddPhotoCommand", OnAddPhotoCommand));
			Commands.Add(new PageCommand("CapturePhotoCommand", OnCapturePhotoCommand));
			Commands.Add(new PageCommand("DeletePhotoCommand", OnDeletePhotoCommand));
		}


		/// <summary>
		/// Returns null if no command with this key was registered.
		/// </summary>
		public PageCommand LeftCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "LeftCommand");
			}
		}

		public PageCommand RightCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "RightCommand");
			}
		}

		public PageCommand SaveCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
			}
		}		

		public PageCommand AddPhotoCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddPhotoCommand");
			}
		}

		public PageCommand EditPhotoDescriptionCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "EditPhotoDescriptionCommand");
			}
		}

		public PageCommand CapturePhotoCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "CapturePhotoCommand");
			}
		}

		public PageCommand DeletePhotoCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "DeletePhotoCommand");
			}
		}

		/// <summary>
		/// PflegeberichtFS is enabled in OnEnableDisable and NoPhotosFS is made visible there; both
		/// accessors find them by these names.
		/// </summary>
		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			FeatureStates.Add(new FeatureState("PflegeberichtFS"));
			FeatureStates.Add(new FeatureState("NoPhotosFS"));
		}

		public FeatureState PflegeberichtFS
		{
			get
			{
				return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS");
			}
		}

		public FeatureState NoPhotosFS
		{
			get
			{
				return FeatureStates.FirstOrDefault(x => x.FeatureName == "NoPhotosFS");
			}
		}

		/// <summary>
		/// Navigates back only when the whole save returns true; on failure the page stays open.
		/// </summary>
		private async void OnSaveCommand()
		{
			if (await SaveDataAsync() == true)
			{
				NavigateBackAsync();
			}
		}

		/// <summary>
		/// Steps to the previous (older) stage; does nothing when CurrentWD is not in WundStages or
		/// is already the first entry.
		/// </summary>
		private async void OnLeftCommand()
		{
			if (WundStages.Contains(CurrentWD))
			{
				int idx = WundStages.IndexOf(CurrentWD);
				if (idx > 0)
				{
					idx--;
					CurrentWD = WundStages[idx];
					EnableDisable();
				}
			}
		}

		/// <summary>
		/// Steps to the next (newer) stage; does nothing at the last entry or when CurrentWD is not
		/// in the list.
		/// </summary>
		private async void OnRightCommand()
		{
			if (WundStages.Contains(CurrentWD))
			{
				int idx = WundStages.IndexOf(CurrentWD);
				if (idx < WundStages.Count - 1)
				{
					idx++;
					CurrentWD = WundStages[idx];
					EnableDisable();
				}
			}
		}

		/// <summary>
		/// Only photos whose ID is not positive can get a description; saved photos and a missing
		/// match return without a dialog.
		/// </summary>
		private async void OnEditPhotoDescriptionCommand()
		{
			var wp = WundPhotos.FirstOrDefault(x => x.GlobalID == CurrentPhoto.GlobalID);
			if ((wp == null) || (wp.ID > 0))
			{
				return;
			}

			var bta = new BrowseTextArgs(GetStringTranslation("WundPhotoDescription", "Woundphoto description"), null, wp.BO.Bezeichnung, null, false, false);
			await RequestViewAction(bta);

			// The description is changed only when the dialog reports a chosen text.
			if (bta.Chosen)
			{
				wp.BO.Bezeichnung = bta.Text;
			}
		}

		/// <summary>
		/// Picks an image file and builds two Base64 strings from it, a full image and a thumbnail,
		/// each through FixImageRotationAndResize; any exception clears both and nothing is added.
		/// </summary>
		private async void OnAddPhotoCommand()
		{
			string content = null;
			string thumbcontent = null;

			var pickedfile = await PickFileAsync (FileTypeEnum.Image, new string[] { ".jpg", ".jpeg", ".png", ".bmp" });
			if (pickedfile != null)
			{
		        // Try to get the image:
		        try
		        {
					// Full-size limit is the smaller of the account's WD_MAXRESMPX and the
					// platform value: 4 against 8 gives 4.
					var content1 = await DORRIVIKApplicationSource.Application.PlatformDependentHelpers.FixImageRotationAndResize(pickedfile.Filecontent, Math.Min(DORRIVIKApplicationSource.Application.CurrentAccountSettings.WD_MAXRESMPX, DORRIVIKApplicationSource.Application.PlatformDependentHelpers.GetWundPhotoMPX()), true);
					byte[] buffer = new byte[content1.Length];
					// The whole resized stream is read into a buffer of its reported length in a
					// single Read call.
					content1.Read(buffer, 0, (int)content1.Length);
					content = Convert.ToBase64String(buffer);

					var content2 = await DORRIVIKApplicationSource.Application.PlatformDependentHelpers.FixImageRotationAndResize(pickedfile.Filecontent, DORRIVIKApplicationSource.Application.PlatformDependentHelpers.GetWundThumbMPX(), true);
					buffer = new byte[content2.Length];
					content2.Read(buffer, 0, (int)content2.Length);
					thumbcontent = Convert.ToBase64String(buffer);
		        }
		        catch
		        {
					content = null;
					thumbcontent = null;
		        } finally
		        {
					// The picked file's stream is disposed whether or not conversion succeeded.
					pickedfile.Filecontent.Dispose ();
		        }
			}

			// A photo is added only when both the image and its thumbnail were produced.
			if ((string.IsNullOrEmpty(content)) || (string.IsNullOrEmpty(thumbcontent)))
			{
				return;
			}

			await AddPhoto(content, thumbcontent);
			EnableDisable();
		}

		/// <summary>
		/// Same conversion as OnAddPhotoCommand, but with a camera capture as source; the capture
		/// stream is disposed in the finally block.
		/// </summary>
		private async void OnCapturePhotoCommand()
		{
			string content = null;
			string thumbcontent = null;

			var capturedfile = await CapturePhotoAsync ();
			if (capturedfile != null)
			{
				// Try to get the image:
				try
				{
					var content1 = await DORRIVIKApplicationSource.Application.PlatformDependentHelpers.FixImageRotationAndResize(capturedfile, Math.Min(DORRIVIKApplicationSource.Application.CurrentAccountSettings.WD_MAXRESMPX, DORRIVIKApplicationSource.Application.PlatformDependentHelpers.GetWundPhotoMPX()), true);
					byte[] buffer = new byte[content1.Length];
					content1.Read(buffer, 0, (int)content1.Length);
					content = Convert.ToBase64String(buffer);

					var content2 = await DORRIVIKApplicationSource.Application.PlatformDependentHelpers.FixImageRotationAndResize(capturedfile, DORRIVIKApplicationSource.Application.PlatformDependentHelpers.GetWundThumbMPX(), true);
					buffer = new byte[content2.Length];
					content2.Read(buffer, 0, (int)content2.Length);
					thumbcontent = Convert.ToBase64String(buffer);
				}
				catch
				{
					content = null;
					thumbcontent = null;
				} finally {
					capturedfile.Dispose ();
				}
			}

			if ((string.IsNullOrEmpty(content)) || (string.IsNullOrEmpty(thumbcontent)))
			{
				return;
			}

			await AddPhoto(content, thumbcontent);
			EnableDisable();
		}

		/// <summary>
		/// Creates a photo through the backend, gives it a local negative ID and links it to
		/// CurrentWD; a null or error response adds nothing.
		/// </summary>
		private async Task AddPhoto(string content, string thumbcontent)
		{
			var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.CreateWundPhoto(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant);
			if ((serviceResponse == null) || (serviceResponse.HasError))
			{
				return;
			}

			var wup = serviceResponse.Payload;
            
			// The new ID is one below the smallest existing ID, kept negative: IDs {12, -2} give
			// -3, IDs {5, 7} give 4 which becomes -1, and an empty list gives 0 which becomes -1.
			int id = 0;

			if (WundPhotos.Any())
			{
				id = WundPhotos.Min(x => x.ID) - 1;		
			}

			if (id >= 0)
			{
				id = -1;
			}

			wup.BO.ID = id;
			wup.BO.Bezeichnung = null;
			wup.Content = content;
			wup.ThumbContent = thumbcontent;
			// New photos start editable; RefreshWundPhotosAsync sets every photo back to
			// non-editable.
			wup.EditEnabled = true;

			// Linked by resident, current GlobalID and wound number, with a null WundNr stored as
			// 0.
			wup.BO.BewohnerID = CurrentWD.BewohnerID;
			wup.BO.WundGUID = CurrentWD.GlobalID;
			wup.BO.WundNr = CurrentWD.BO.WundNr.GetValueOrDefault();

			WundPhotos.Add(wup);
			// The new photo becomes the selection, which also recomputes command states through
			// the CurrentPhoto setter.
			CurrentPhoto = wup;  // Display added photo.
			EnableDisable();
		}

		/// <summary>
		/// Deletes the selected photo: a saved photo (ID &gt; 0) is only deactivated and stamped so
		/// the save writes the deactivation, while an unsaved one (ID 0 or below) is removed from
		/// WundPhotos outright.
		/// </summary>
		private async void OnDeletePhotoCommand()
		{
			var wp = WundPhotos.FirstOrDefault(x => x.GlobalID == CurrentPhoto.GlobalID);

			if (wp == null)
			{
				return;
			}

			if (wp.ID > 0)
			{
				// Deactivating drops the photo from FilteredWundPhotos, whose filter is IsActive,
				// while it stays in WundPhotos for the save.
				FilteredWundPhotos.PauseSourceSync();
				wp.BO.IsActive = false;
				wp.BO.ModifiedOn = DateTimeOffset.Now;
				wp.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
				FilteredWundPhotos.ResumeSourceSync();
			}
			else
			{
				WundPhotos.Remove(wp);
				// After removal the selection moves to the first active photo, or null when none
				// is left.
				CurrentPhoto = FilteredWundPhotos.FirstOrDefault();
			}

			EnableDisable();
		}

		/// <summary>
		/// Recomputes every command and feature state; called after load-relevant changes such as
		/// selection, photo edits and stage navigation.
		/// </summary>
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			// Leaving is blocked only while a save is running.
			GoBackCommand.Enabled = !AsyncSavingInProgress;

			// Saving needs no load or save in progress, the Insert right for ViewID and no
			// EmergencyMode, plus either an editable mode or pending photo changes: a read-only
			// view with one newly added photo can still be saved.
			SaveCommand.Enabled = (!AsyncLoadingInProgress && !AsyncSavingInProgress) &&
			((IsCreateNewMode || IsEditMode || WundPhotos.Any(x => (x.ID < 0) || (x.IsActive == false)))
								&& (DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert)
								&& (!DORRIVIKApplicationSource.Application.EmergencyMode));




			// The arrows work only in read-only mode with at least one stage; Left is disabled at
			// the first entry and Right at the last.
			LeftCommand.Enabled = (!AsyncLoadingInProgress && !AsyncSavingInProgress && (!IsCreateNewMode && !IsEditMode) && WundStages.Count > 0 &&
									WundStages.FirstOrDefault() != CurrentWD);

			RightCommand.Enabled = (!AsyncLoadingInProgress && !AsyncSavingInProgress && (!IsCreateNewMode && !IsEditMode) && WundStages.Count > 0 &&
									WundStages.LastOrDefault() != CurrentWD);

			// Adding and capturing photos need the same Insert right and non-emergency state as
			// saving, in every mode.
			AddPhotoCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress &&
				(DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert) && (!DORRIVIKApplicationSource.Application.EmergencyMode);

			CapturePhotoCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress &&
				(DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert) && (!DORRIVIKApplicationSource.Application.EmergencyMode);

			// Deleting additionally needs a selected photo.
			DeletePhotoCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress &&
				(DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert) && (!DORRIVIKApplicationSource.Application.EmergencyMode) &&
				CurrentPhoto != null;

			// Edit selected photo only allowed for new photos:
			EditPhotoDescriptionCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress &&
				(DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert) && 
				(!DORRIVIKApplicationSource.Application.EmergencyMode) && CurrentPhoto != null 
			    && (CurrentPhoto.ID < 0);

			// The nursing report area is editable only in create-new or edit mode while PBOn is
			// true.
			PflegeberichtFS.Enabled = (!AsyncLoadingInProgress && !AsyncSavingInProgress) && 
				(IsCreateNewMode || IsEditMode) && PBOn;

			// The event field is hidden when the account setting for Wunddoku says so; a null
			// setting leaves it visible.
			PBEreignisFS.Visible = !(DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Wunddoku) ?? false);

			// Counts all photos, inactive ones included, so a list holding only deleted photos
			// still hides this state.
			NoPhotosFS.Visible = WundPhotos.Count == 0;
        }
	}
}
