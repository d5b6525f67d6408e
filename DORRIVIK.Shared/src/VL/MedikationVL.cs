/*
 * Loads the medication records of one resident, wraps each in a MedAdapter and keeps them in one
 * ObservableCollection. Five CollectionViews are built over that collection: four each show one
 * planning type (Bedarf, Intervall, Tabelle, Custom), and a combined view follows the four type
 * toggles. All five also apply the full-text search. Loading and refreshing pause sync on all five
 * views, fill or merge the list, set the filters, and then resume sync. The row commands change
 * the adapter's BO in place, write it through CoreBackend and put the old field values back when
 * the write fails. OnEnableDisable then works out the page-level and per-row enabled flags from
 * the user's access rights and each record's state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Utils;
using Zendanix.Belmerel.Shared;


namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// Page logic for the "MEDIKATION" view. Every list view below is created from whichever
	/// MedikationList instance exists when that view is first read.
	/// </summary>
	public class MedikationVL : EDKMViewLogicBase
	{
		#region Constructors
		public MedikationVL()
		{
		}
		#endregion

		#region State ViewID
		/// <summary>
		/// The same ID is the key for the access-right lookups in OnEnableDisable.
		/// </summary>
		protected override string ViewID { get {
			return "MEDIKATION";
		} }
		#endregion

		/// <summary>
		/// Master collection of row adapters. Loading, refreshing, merging and deleting all act on
		/// this one collection.
		/// </summary>
		private ObservableCollection<MedAdapter> _medikationList = new ObservableCollection<MedAdapter>();
		/// <summary>
		/// Resident id parsed from the "BewohnerID" parameter. int.TryParse writes 0 when parsing
		/// fails, so an invalid parameter loads resident 0.
		/// </summary>
		private int _bewohnerid;
		/// <summary>
		/// Combined view that is filtered by the type toggles and the search text. Like the other
		/// views, it is created lazily in its getter.
		/// </summary>
		private CollectionView<MedAdapter> _filteredMedikationList;
		/// <summary>
		/// Each lock object guards only the lazy creation of its matching view, not later reads of
		/// that view.
		/// </summary>
		private object _filteredMedikationList_lock = new object();
		private CollectionView<MedAdapter> _bedarfMedikationList;
		private CollectionView<MedAdapter> _intervalMedikationList;
		private CollectionView<MedAdapter> _zeittabelleMedikationList;
		private CollectionView<MedAdapter> _customtabelleMedikationList;
		private object _bedarfMedikationList_lock = new object();
		private object _intervalMedikationList_lock = new object();
		private object _zeittabelleMedikationList_lock = new object();
		private object _customMedikationList_lock = new object();
		/// <summary>
		/// Selected row. It is restored from saved state by GlobalID, and it falls back to the
		/// first row when a refresh drops it.
		/// </summary>
		private MedAdapter _currentMED;

		/// <summary>
		/// Always returns the parsed id, so the base class sees 0 rather than null before any load.
		/// </summary>
		protected override int? BewohnerID { get { return _bewohnerid; } }
		protected override EnumDokumentKategorie? ExtDokumenteKategorie { get { return EnumDokumentKategorie.Medikat; } }

		/// <summary>
		/// A change to the MedikationBO list type triggers a full background reload through
		/// RefreshMedikations. Any other type is handled only by the base class.
		/// </summary>
		protected override void OnLocalBOListChanged (Type t)
		{
			base.OnLocalBOListChanged (t);

			if (t == typeof(MedikationBO)) {
				// reload all
				LongActionAsync(RefreshMedikations);
			}
		}
		/// <summary>
		/// Merges a single changed MedikationBO into the adapter that has the same GlobalID. A
		/// record not yet in the list is ignored, so new records appear only after a list reload.
		/// </summary>
		protected override void OnLocalBOChanged(object BO)
		{
			base.OnLocalBOChanged(BO);

            if (BO == null)
                return;

			// The type check compares exact runtime types, so a subclass of MedikationBO is not
			// merged here.
			if (BO.GetType() == typeof(MedikationBO) && BO != null)
			{
				// update entity
				MedikationBO changed = BO as MedikationBO;
				var me = MedikationList.FirstOrDefault(x => x.Item.GlobalID == changed.GlobalID);
				if (me != null)
				{
					me.Item.BO.Merge(changed.BO);
				}
			}
		}

		/// <summary>
		/// Full load. The list is cleared, filled in name order, the first row is selected, the
		/// per-type filters are installed, and the type toggles are then set from which categories
		/// have rows.
		/// </summary>
		protected override async Task OnLoadDataAsync()
		{
			await base.OnLoadDataAsync();

			int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

			// Sync is paused on all five views while the list is cleared, refilled and given new
			// filters. It is resumed only after these steps, and the toggle flags are read after
			// resuming.
			ZeittabelleMedikationList.PauseSourceSync();
			IntervalMedikationList.PauseSourceSync();
			BedarfMedikationList.PauseSourceSync();
			CustomtabelleMedikationList.PauseSourceSync();
			FilteredMedikationList.PauseSourceSync();

			MedikationList.Clear();

			var meddefs = await LoadMedikationList(_bewohnerid);

			MedikationList.AddRange(meddefs);

			// Selects the first row, or null when the resident has no medication.
			CurrentMED = MedikationList.FirstOrDefault();

			UpdatePartialFilters();

			ZeittabelleMedikationList.ResumeSourceSync();
			IntervalMedikationList.ResumeSourceSync();
			BedarfMedikationList.ResumeSourceSync();
			CustomtabelleMedikationList.ResumeSourceSync();
			FilteredMedikationList.ResumeSourceSync();

			// The order of these four assignments matters, because each toggle setter refuses a
			// change when the other three are all off. For example, starting with all four true
			// and every list empty: Custom becomes false, OnDemand becomes false and Interval
			// becomes false. TimeTable is then refused because the other three are off, so it
			// stays true.
			CustomOn = CustomtabelleMedikationList.Count > 0;
			OnDemandOn = BedarfMedikationList.Count > 0;
			IntervalOn = IntervalMedikationList.Count > 0;
            TimeTableOn = ZeittabelleMedikationList.Count > 0;

			// The combined filter is rebuilt last so that it uses the toggle values settled above.
			UpdateFilteredMedikationList();
		}

		/// <summary>
		/// Refresh does not clear the list. It merges through RefreshMedikations, keeps the current
		/// partial filters and only ever switches toggles on, never off.
		/// </summary>
		protected async override Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();

			int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

			ZeittabelleMedikationList.PauseSourceSync();
			IntervalMedikationList.PauseSourceSync();
			BedarfMedikationList.PauseSourceSync();
			CustomtabelleMedikationList.PauseSourceSync();
			FilteredMedikationList.PauseSourceSync();

			// The task from RefreshMedikations is the ContinueWith continuation, so awaiting it
			// also waits for the merge to finish.
			await RefreshMedikations();

			ZeittabelleMedikationList.ResumeSourceSync();
			IntervalMedikationList.ResumeSourceSync();
			BedarfMedikationList.ResumeSourceSync();
			CustomtabelleMedikationList.ResumeSourceSync();
			FilteredMedikationList.ResumeSourceSync();

			UpdateFilteredMedikationList();
		}

		/// <summary>
		/// Reload path shared by OnRefreshDataAsync and OnLocalBOListChanged. The merge runs as a
		/// continuation on the application's UITaskScheduler. A faulted load or a null result
		/// leaves the list unchanged.
		/// </summary>
		protected Task RefreshMedikations()
		{
			return LoadMedikationList(_bewohnerid)
                .ContinueWith(t =>
                {
                    // The selection is captured before SyncList runs, so the code can check
                    // afterwards whether that adapter was dropped.
                    var tmpitem = CurrentMED;

                    if (t.IsFaulted || t.Result == null)
                        return;
                    
					var lst = t.Result;
					// Rows are matched by GlobalID. An existing row takes the incoming data only
					// when the incoming ModifiedOn is later or the incoming record is Rejected.
					// The comparer ranks a later MedikationDatum first, unlike the name order used
					// on a full load.
					MedikationList.SyncList(lst, x=>x.Item.GlobalID, (target, source) => {
							if (source.Item.BO.ModifiedOn > target.Item.BO.ModifiedOn || source.Item.BO.Rejected)
							{
								// update entity
								target.Item.BO.Merge(source.Item.BO);
							}
						}, (item1, item2)=> {
							if (item1.Item.BO.MedikationDatum > item2.Item.BO.MedikationDatum)
								return -1;
							else if (item1.Item.BO.MedikationDatum < item2.Item.BO.MedikationDatum)
								return 1;
							return 0;
						});

					// When the previously selected adapter is no longer in the list, the selection
					// moves to the first row. A selection that was null stays null.
					if (tmpitem != null && MedikationList.FirstOrDefault(x => x == tmpitem)==null)
						CurrentMED = MedikationList.FirstOrDefault();
                			
					// make sure we enable the filter when we get "new ones" that are the first of its kind
					if (CustomtabelleMedikationList.Count > 0 && CustomOn == false)
					{
						CustomOn = true;
					}
					if (ZeittabelleMedikationList.Count > 0 && TimeTableOn == false)
					{
						TimeTableOn = true;
					}
					if (BedarfMedikationList.Count > 0 && OnDemandOn == false)
					{
						OnDemandOn = true;
					}
					if (IntervalMedikationList.Count > 0 && IntervalOn == false)
					{
						IntervalOn = true;
					}

				}, EDKMApplicationSource.Application.UITaskScheduler);
		}

		/// <summary>
		/// Queries the backend for the resident, with DateTimeOffset.Now as both time arguments. It
		/// returns null on a null or error response, otherwise the adapters ordered by
		/// MedikamentName.
		/// </summary>
		private async Task<List<MedAdapter>> LoadMedikationList(int bewohnerid)
		{
			var ent = await EDKMApplicationSource.Application.CoreBackend.GetMedikationList(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, bewohnerid, DateTimeOffset.Now, DateTimeOffset.Now, true);

			if (ent == null || ent.HasError)
				return null;
			return new List<MedAdapter>(ent.Payload.OrderBy(x=>x.MedikamentName).Select(x => new MedAdapter(x)));
		}


		/// <summary>
		/// The property panel is hidden on every arrival at the page, including when navigating
		/// back.
		/// </summary>
		protected override void OnNavigatedTo(bool navigatedBack)
		{
			base.OnNavigatedTo(navigatedBack);
			PropertyPanelFS.Visible = false;
		}

		#region State Save/Restore and Params
		/// <summary>
		/// Only the GlobalID of the selection is stored, under the key "CurrentItem".
		/// </summary>
		public override void OnSaveState(System.Collections.Generic.IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);

			if (CurrentMED != null)
			{
				storage.Set("CurrentItem", CurrentMED.Item.GlobalID);
			}
		}
		/// <summary>
		/// Restores the selection by GlobalID from the current list, so it becomes null when that
		/// list is empty or lacks the id.
		/// </summary>
		public override void OnLoadState(System.Collections.Generic.IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			CurrentMED = MedikationList.FirstOrDefault(x => x.Item.GlobalID == storage.Get<Guid>("CurrentItem"));

			// Both filters are rebuilt because they read FullTextSearch and the toggles at the
			// moment they are built.
			UpdateFilteredMedikationList();
            UpdatePartialFilters();
		}

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();

			// Default "0" makes sure Parameters["BewohnerID"] exists for the parse in load and
			// refresh.
			Parameters.Add("BewohnerID", "0");
		}
		#endregion

		#region State Commands
		/// <summary>
		/// Each command is registered under a string key. The getters below look commands up by the
		/// same key. If a key differs, its getter returns null and OnEnableDisable fails when it
		/// sets Enabled.
		/// </summary>
		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
			Commands.Add(new PageCommand("AllergyCommand", OnAllergyCommand));
			Commands.Add(new PageCommand<MedAdapter>("OpenCommand", OnOpenCommand));
			Commands.Add(new PageCommand<MedAdapter>("EditCommand", OnEditCommand));
			Commands.Add(new PageCommand<MedAdapter>("AbsetzenCommand", OnAbsetzenCommand));
			Commands.Add(new PageCommand<MedAdapter>("VorzeitigAbsetzenCommand", OnVorzeitigAbsetzenCommand));
			Commands.Add(new PageCommand<MedAdapter>("VisierenCommand", OnVisierenCommand));
			Commands.Add(new PageCommand<MedAdapter>("ReiterCommand", OnReiterCommand));
			Commands.Add(new PageCommand<MedAdapter>("DeleteCommand", OnDeleteCommand));
			Commands.Add(new PageCommand<MedAdapter>("OrderCommand", OnOrderCommand));
		}

		/// <summary>
		/// Looks the command up on every read, and the cast matches the non-generic type it was
		/// registered with.
		/// </summary>
		public PageCommand AddCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand"); } }
		public PageCommand AllergyCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AllergyCommand"); } }
		public PageCommand<MedAdapter> EditCommand { get { return (PageCommand<MedAdapter>)Commands.FirstOrDefault(x => x.Key == "EditCommand"); } }
		public PageCommand<MedAdapter> OpenCommand { get { return (PageCommand<MedAdapter>)Commands.FirstOrDefault(x => x.Key == "OpenCommand"); } }
		public PageCommand<MedAdapter> ReiterCommand { get { return (PageCommand<MedAdapter>)Commands.FirstOrDefault(x => x.Key == "ReiterCommand"); } }
		public PageCommand<MedAdapter> AbsetzenCommand { get { return (PageCommand<MedAdapter>)Commands.FirstOrDefault(x => x.Key == "AbsetzenCommand"); } }
		public PageCommand<MedAdapter> VorzeitigAbsetzenCommand { get { return (PageCommand<MedAdapter>)Commands.FirstOrDefault(x => x.Key == "VorzeitigAbsetzenCommand"); } }
		public PageCommand<MedAdapter> VisierenCommand { get { return (PageCommand<MedAdapter>)Commands.FirstOrDefault(x => x.Key == "VisierenCommand"); } }
		public PageCommand<MedAdapter> DeleteCommand { get { return (PageCommand<MedAdapter>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand"); } }
		public PageCommand<MedAdapter> OrderCommand { get { return (PageCommand<MedAdapter>)Commands.FirstOrDefault(x => x.Key == "OrderCommand"); } }
		#endregion

		#region FeatureStates
		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			// The panel registered here is looked up by the same name in PropertyPanelFS and
			// hidden in OnNavigatedTo.
			FeatureStates.Add(new FeatureState("PropertyPanelFS"));

		}

		public FeatureState PropertyPanelFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PropertyPanelFS"); } }
		#endregion

		/// <summary>
		/// The setter raises a change notification only when the instance actually changes.
		/// </summary>
		public ObservableCollection<MedAdapter> MedikationList
		{
			get { return _medikationList; }
			protected set
			{
				if (value == MedikationList)
					return;

				_medikationList = value;
				OnPropertyChanged("MedikationList");
			}
		}

		/// <summary>
		/// Created on first read under its own lock. Every later read returns that same instance.
		/// </summary>
		public CollectionView<MedAdapter> FilteredMedikationList
		{
			get
			{ lock (_filteredMedikationList_lock) { if (_filteredMedikationList == null) _filteredMedikationList = new CollectionView<MedAdapter>(MedikationList); return _filteredMedikationList; } }
		}
		public CollectionView<MedAdapter> BedarfMedikationList
		{
			get
			{ lock (_bedarfMedikationList_lock) { if (_bedarfMedikationList == null) _bedarfMedikationList = new CollectionView<MedAdapter>(MedikationList); return _bedarfMedikationList; } }
		}
		public CollectionView<MedAdapter> IntervalMedikationList
		{
			get
			{ lock (_intervalMedikationList_lock) { if (_intervalMedikationList == null) _intervalMedikationList = new CollectionView<MedAdapter>(MedikationList); return _intervalMedikationList; } }
		}

		public CollectionView<MedAdapter> ZeittabelleMedikationList
		{
			get
			{ lock (_zeittabelleMedikationList_lock) { if (_zeittabelleMedikationList == null) _zeittabelleMedikationList = new CollectionView<MedAdapter>(MedikationList); return _zeittabelleMedikationList; } }
		}

		public CollectionView<MedAdapter> CustomtabelleMedikationList
		{
			get
			{ lock (_customMedikationList_lock) { if (_customtabelleMedikationList == null) _customtabelleMedikationList = new CollectionView<MedAdapter>(MedikationList); return _customtabelleMedikationList; } }
		}

		/// <summary>
		/// Reference comparison, so assigning the same adapter raises no notification.
		/// </summary>
		public MedAdapter CurrentMED
		{
			get { return _currentMED; }
			set
			{
				if (value == CurrentMED)
					return;

				_currentMED = value;
				OnPropertyChanged("CurrentMED");
			}
		}

		/// <summary>
		/// Search text; changes are dropped while Status is Loading. Both filter sets are rebuilt
		/// because each captures the search predicate at build time.
		/// </summary>
		[ViewLogicState]
		private string _fullTextSearch = String.Empty;
		public string FullTextSearch
		{
			get { return _fullTextSearch; }
			set
			{
				if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
					return;

				_fullTextSearch = value;
				OnPropertyChanged("FullTextSearch");

				UpdatePartialFilters();
				UpdateFilteredMedikationList();
			}
		}

		/// <summary>
		/// The guard returns whenever Interval, TimeTable and Custom are all off, so the only
		/// category still shown cannot be hidden.
		/// </summary>
		[ViewLogicState]
		private bool _onDemandOn = true;
		public bool OnDemandOn
		{
			get
			{
				return _onDemandOn;
			}
			set
			{
				if (value == OnDemandOn || (!IntervalOn && !TimeTableOn && !CustomOn))
					return;

				_onDemandOn = value;
				OnPropertyChanged("OnDemandOn");

				UpdateFilteredMedikationList();
			}
		}
		/// <summary>
		/// Same rule as OnDemandOn: no change when the other three are all off.
		/// </summary>
		[ViewLogicState]
		private bool _intervalOn = true;
		public bool IntervalOn
		{
			get
			{
				return _intervalOn;
			}
			set
			{
				if (value == IntervalOn || (!OnDemandOn && !TimeTableOn && !CustomOn))
					return;

				_intervalOn = value;
				OnPropertyChanged("IntervalOn");

				UpdateFilteredMedikationList();
			}
		}
		/// <summary>
		/// Same rule as OnDemandOn: no change when the other three are all off.
		/// </summary>
		[ViewLogicState]
		private bool _timeTableOn = true;
		public bool TimeTableOn
		{
			get
			{
				return _timeTableOn;
			}
			set
			{
				if (value == TimeTableOn || (!OnDemandOn && !IntervalOn && !CustomOn))
					return;

				_timeTableOn = value;
				OnPropertyChanged("TimeTableOn");

				UpdateFilteredMedikationList();
			}
		}
		/// <summary>
		/// Same rule as OnDemandOn: no change when the other three are all off.
		/// </summary>
		[ViewLogicState]
		private bool _customOn = true;
		public bool CustomOn
		{
			get
			{
				return _customOn;
			}
			set
			{
				if (value == CustomOn || (!OnDemandOn && !IntervalOn && !TimeTableOn))
					return;

				_customOn = value;
				OnPropertyChanged("CustomOn");

				UpdateFilteredMedikationList();
			}
		}

		/// <summary>
		/// Each category view keeps one PlaningType and also applies the search predicate captured
		/// now, ordered by MedikamentInfo. The toggles do not affect these views, but this method
		/// must run again after any search change.
		/// </summary>
		private void UpdatePartialFilters()
		{
            var fulltextcond = GetFullTextCond();

			BedarfMedikationList.Filter = (MedAdapter b) => { return b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf && fulltextcond(b); };
			BedarfMedikationList.OrderBy = (MedAdapter b) => { return b.Item.MedikamentInfo; };

			IntervalMedikationList.Filter = (MedAdapter b) => { return b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall && fulltextcond(b); };
			IntervalMedikationList.OrderBy = (MedAdapter b) => { return b.Item.MedikamentInfo; };

			ZeittabelleMedikationList.Filter = (MedAdapter b) => { return b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle && fulltextcond(b); };
			ZeittabelleMedikationList.OrderBy = (MedAdapter b) => { return b.Item.MedikamentInfo; };

			CustomtabelleMedikationList.Filter = (MedAdapter b) => { return b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom && fulltextcond(b); };
			CustomtabelleMedikationList.OrderBy = (MedAdapter b) => { return b.Item.MedikamentInfo; };
		}

		/// <summary>
		/// The type predicate reads the toggle properties on every evaluation. The search predicate
		/// is fixed when this method runs. The toggle setters call this method after changing their
		/// flag.
		/// </summary>
		private void UpdateFilteredMedikationList()
		{
			var fulltextcond = GetFullTextCond();
			var typecond = GetTypeCond();

			FilteredMedikationList.Filter = (MedAdapter b) => { return typecond(b) && fulltextcond(b); };
			FilteredMedikationList.OrderBy = (MedAdapter b) => { return b.Item.MedikamentInfo; };
		}

		/// <summary>
		/// The search text is lowercased once. Each text field of the row is lowercased and tested
		/// for containment, and the first hit accepts the row. For example, "Ibu" becomes "ibu" and
		/// matches a MedikamentName of "Ibuprofen 400".
		/// </summary>
		private Predicate<MedAdapter> GetFullTextCond()
		{
			string fulltextsearch = FullTextSearch?.ToLower();

			// An empty or null search matches everything; FullTextSearch starts as String.Empty.
			if (String.IsNullOrEmpty(FullTextSearch))
			{
				return (MedAdapter b) =>
				{
					return true;
				};
			}

			return (MedAdapter b) =>
			{

				// Null or empty fields are skipped so that ToLower is never called on null.
				if (!string.IsNullOrEmpty(b.Item.ItemCaption) && b.Item.ItemCaption.ToLower().Contains(fulltextsearch))
					return true;

				if (!string.IsNullOrEmpty(b.Item.MedikamentName) && b.Item.MedikamentName.ToLower().Contains(fulltextsearch))
					return true;

				if (!string.IsNullOrEmpty(b.Item.FachPersonName) && b.Item.FachPersonName.ToLower().Contains(fulltextsearch))
					return true;

				if (!string.IsNullOrEmpty(b.Item.MedikamentBemerkung) && b.Item.MedikamentBemerkung.ToLower().Contains(fulltextsearch))
					return true;

				if (!String.IsNullOrEmpty(b.Item.FachPersonBemerkung) && b.Item.FachPersonBemerkung.ToLower().Contains(fulltextsearch))
					return true;

				if (!String.IsNullOrEmpty(b.Item.CreatedInfo) && b.Item.CreatedInfo.ToLower().Contains(fulltextsearch))
					return true;

				if (!String.IsNullOrEmpty(b.Item.AbgesetztBemerkung) && b.Item.AbgesetztBemerkung.ToLower().Contains(fulltextsearch))
					return true;

				if (!String.IsNullOrEmpty(b.Item.VorzeitigAbgesetztBemerkung) && b.Item.VorzeitigAbgesetztBemerkung.ToLower().Contains(fulltextsearch))
					return true;

				if (!String.IsNullOrEmpty(b.Item.VisiertInfo) && b.Item.VisiertInfo.ToLower().Contains(fulltextsearch))
					return true;

				if (!String.IsNullOrEmpty(b.Item.BedarfDescription) && b.Item.BedarfDescription.ToLower().Contains(fulltextsearch))
					return true;

				if (!String.IsNullOrEmpty(b.Item.IntervallDescription) && b.Item.IntervallDescription.ToLower().Contains(fulltextsearch))
					return true;

				if (!String.IsNullOrEmpty(b.Item.TabelleDescription) && b.Item.TabelleDescription.ToLower().Contains(fulltextsearch))
					return true;
				
				// No field contained the text, so the row is filtered out.
				return false;
			};
		}

		/// <summary>
		/// Accepts a row when its PlaningType belongs to an enabled category. For example, with
		/// only OnDemandOn true, only Bedarf rows pass. A PlaningType outside the four is always
		/// rejected.
		/// </summary>
		private Predicate<MedAdapter> GetTypeCond()
		{
			return delegate(MedAdapter b)
				{
					if (OnDemandOn == true && b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf)
						return true;
					if (IntervalOn == true && b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall)
						return true;
					if (TimeTableOn == true && b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
						return true;
					if (CustomOn == true && b.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
						return true;
					
					return false;
				};
		}

		#region Test
		/// <summary>
		/// Design mode returns a fixed label. Otherwise this is the Kuerzel of the first cached
		/// shift with MediSort 1, or null when there is none.
		/// </summary>
		public string Menge1Caption
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Mo";

				var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 1);


				if (item != null)
					return item.BO.Kuerzel;
				return null;
			}
		}
		/// <summary>
		/// Same lookup for MediSort 2.
		/// </summary>
		public string Menge2Caption
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Vm";

				var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 2);


				if (item != null)
					return item.BO.Kuerzel;
				return null;
			}
		}
		/// <summary>
		/// Same lookup for MediSort 3.
		/// </summary>
		public string Menge3Caption
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Mi";

				var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 3);

				if (item != null)
					return item.BO.Kuerzel;
				return null;
			}
		}
		/// <summary>
		/// Same lookup for MediSort 4.
		/// </summary>
		public string Menge4Caption
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Nm";

				var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 4);

				if (item != null)
					return item.BO.Kuerzel;
				return null;
			}
		}
		/// <summary>
		/// Same lookup for MediSort 5.
		/// </summary>
		public string Menge5Caption
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ab";

				var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 5);

				if (item != null)
					return item.BO.Kuerzel;
				return null;
			}
		}
		/// <summary>
		/// Same lookup for MediSort 6.
		/// </summary>
		public string Menge6Caption
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Na";

				var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 6);

				if (item != null)
					return item.BO.Kuerzel;
				return null;
			}
		}
        /// <summary>
        /// Joins the trimmed Kuerzel of the shifts with MediSort 1 to 6 that exist, using " - ".
        /// For example, shifts 1 and 3 give "Mo - Mi - ", and TrimEnd turns that into "Mo - Mi".
        /// </summary>
        public string MengeCaption
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Mo - Vm - Mi - Na - Ab - Na";

                var sb = new System.Text.StringBuilder();

                for (int i = 1; i <= 6; i++)
                {
                    var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == i);
                    if (item != null)
                        sb.AppendFormat("{0} - ", item.BO.Kuerzel.Trim());
                }
                return sb.ToString().TrimEnd(' ', '-');
            }
        }
		#endregion

		#region Helper
		/// <summary>
		/// Opens the edit page in create mode for this resident. The navigation task is not
		/// awaited.
		/// </summary>
		private void OnAddCommand()
		{
			NavigateToAsync("MEDIKATION_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
		}
		/// <summary>
		/// Loads the resident and shows the drug-allergy text for editing. A confirmed text is
		/// written back together with the existing blood group and rhesus factor, and an error
		/// message appears if the write fails.
		/// </summary>
		private async void OnAllergyCommand()
		{
			var bewo = await EDKMApplicationSource.Application.CoreBackend.GetBewohner(EDKMApplicationSource.Application.CurrentAccount, this._bewohnerid);

			if (bewo.HasError)
				return;

			var bewohner = bewo.Payload;

			var args = new BrowseTextArgs(GetStringTranslation("DrugAllergiesCaption", "Drug Allergies"), String.Empty, bewohner.BO.MedikamentenAllergie, String.Empty, true, true);
			await RequestViewAction(args);

			if (args.Chosen == true)
			{
				var res = await EDKMApplicationSource.Application.CoreBackend.WriteBewohnerGesundheitInfo(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, this._bewohnerid, args.Text, bewohner.BO.BlutGruppeID, bewohner.BO.RHesusFaktorID);

				if (res == null || res.HasError)
				{
					await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(res?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.OK);
					return;
				}
			}
		}
		/// <summary>
		/// The row is selected before navigating, so OnSaveState stores it for the return.
		/// </summary>
		private void OnOpenCommand(MedAdapter item)
		{
			CurrentMED = item;

			NavigateToAsync("MEDIKATION_EDIT", PrepareParams("MedikationID", item.Item.GlobalID));
		}
		/// <summary>
		/// Same as OnOpenCommand, but also passes EditMode "1".
		/// </summary>
		private void OnEditCommand(MedAdapter item)
		{
			CurrentMED = item;

			NavigateToAsync("MEDIKATION_EDIT", PrepareParams("MedikationID", item.Item.GlobalID, "EditMode", "1"));
		}
		/// <summary>
		/// Stops a medication. The row must still be in the list, compared by reference. The chosen
		/// date goes into both Bis and AbgesetztDatum. EnableDisable runs after a success or a
		/// cancel, and the row then has a Bis, which turns off editing and stopping.
		/// </summary>
		private async void OnAbsetzenCommand(MedAdapter item)
		{
			if (item == null || MedikationList.FirstOrDefault(x => x == item) == null)
				return;

			MedikationBO med = item.Item;

			var args = new BrowseAbsetzenArgs(DateTimeOffset.Now, string.Empty);
			await RequestViewAction(args);

			if (args.Chosen == true)
			{
				// Snapshot of every field changed below, used to restore the BO if the backend
				// write fails.
				DateTimeOffset? oldbis = med.BO.Bis;
				int? oldabg = med.BO.AbgesetztID;
				DateTimeOffset? oldabgdat = med.BO.AbgesetztDatum;
				string oldabgbem = med.BO.AbgesetztBemerkung;
				int? oldmodby = med.BO.ModifiedBy;
				DateTimeOffset? oldmodon = med.BO.ModifiedOn;

				med.BO.Bis = args.AbsetzenDate;
				med.BO.AbgesetztID = EDKMApplicationSource.Application.CurrentUser.ID;
				med.BO.AbgesetztDatum = args.AbsetzenDate;
				med.BO.AbgesetztBemerkung = args.Bemerkung;
				med.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				med.BO.ModifiedOn = DateTime.Now;

				var res = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item.Item, item.Item.BO.Rejected);

				if (res == null || res.HasError)
				{
					await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(res?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.OK);

                    // The message box is awaited before the values are restored, so the row shows
                    // the unsaved values while the message is open.
                    med.BO.Bis = oldbis;
                    med.BO.AbgesetztID = oldabg;
                    med.BO.AbgesetztDatum = oldabgdat;
                    med.BO.AbgesetztBemerkung = oldabgbem;
                    med.BO.ModifiedBy = oldmodby;
                    med.BO.ModifiedOn = oldmodon;
					return;
				}
			}
			EnableDisable();
		}
		/// <summary>
		/// Early stop. It applies only when Bis is set and not yet past, and the dialog is
		/// prefilled with now and the current Bis. An optional care report can be attached to the
		/// medication before it is written.
		/// </summary>
		private async void OnVorzeitigAbsetzenCommand(MedAdapter item)
		{
			if (item == null || MedikationList.FirstOrDefault(x => x == item) == null)
				return;

			MedikationBO med = item.Item;

			if (!med.Bis.HasValue)
				return;
			if (med.Bis.Value < DateTimeOffset.Now)
				return;

			var args = new BrowseVorzeitigAbsetzenArgs(DateTimeOffset.Now, med.Bis.Value, string.Empty, false, 0, String.Empty);
			await RequestViewAction(args);

			if (args.Chosen == true)
			{
				var oldbis = med.BO.Bis;
				var oldvabg = med.BO.VorzeitigID;
				DateTimeOffset? oldvabgdat = med.BO.VorzeitigDatum;
				string oldvabgbem = med.BO.VorzeitigBemerkung;
				int? oldmodby = med.BO.ModifiedBy;
				DateTimeOffset? oldmodon = med.BO.ModifiedOn;
                // The attached care report is part of the snapshot, so a failed write also
                // detaches a report created in this call.
                PflegeberichtBO oldpb = med.Pflegebericht;

                // absetzen
				med.BO.Bis = args.AbsetzenDate;
				med.BO.VorzeitigID = EDKMApplicationSource.Application.CurrentUser.ID;
				med.BO.VorzeitigDatum = args.AbsetzenDate;
				med.BO.VorzeitigBemerkung = args.Bemerkung;

				med.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				med.BO.ModifiedOn = DateTime.Now;

                // -> if pb on
                if (args.PBOn)
                {
                    var pb_res = await EDKMApplicationSource.Application.CoreBackend.CreatePflegebericht(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, _bewohnerid);

                    if (!pb_res.HasError)
                    {
                        var pb = pb_res.Payload;

                        pb.BO.BewohnerID = med.BO.BewohnerID;
                        pb.BO.EreignisDatum = args.AbsetzenDate;
                        pb.BO.EreignisDatum2 = args.AbsetzenDate;
                        pb.BO.EreignisCode = args.EreignisTyp;
                        pb.BO.MassnahmenErledigt = 1;
                        pb.BO.EreignisBemerkung = args.EreignisBemerkung;
                        pb.BO.ReferenceGuid = med.BO.GlobalID;
                        pb.BO.ReferenceFrom = ReferenceFromEnum.Medikation.GetStringValue();

                        med.Pflegebericht = pb;
                    }
                }

				var res = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item.Item, item.Item.BO.Rejected);

				if (res == null || res.HasError)
				{
					await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(res?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.OK);

                    med.BO.Bis = oldbis;
                    med.BO.VorzeitigID = oldvabg;
                    med.BO.VorzeitigDatum = oldvabgdat;
                    med.BO.VorzeitigBemerkung = oldvabgbem;
                    med.BO.ModifiedBy = oldmodby;
                    med.BO.ModifiedOn = oldmodon;
                    med.Pflegebericht = oldpb;
					return;
				}
			}
			EnableDisable();
		}

		/// <summary>
		/// After confirmation, records the current user and time as the Visiert values. On a failed
		/// write those fields and the Modified fields are put back.
		/// </summary>
		private async void OnVisierenCommand(MedAdapter item)
		{
			if (item == null || MedikationList.FirstOrDefault(x => x == item) == null)
				return;

			MedikationBO med = item.Item;

			if (await ShowMessageBoxAsync(GetStringTranslation("ReallyVisieren", "Really visieren?"), String.Empty, MessageButton.OKCancel) == MessageResult.OK)
			{
				var oldvis = med.BO.VisiertID;
				DateTimeOffset? oldvisdat = med.BO.VisiertDatum;
				int? oldmodby = med.BO.ModifiedBy;
				DateTimeOffset? oldmodon = med.BO.ModifiedOn;

				med.BO.VisiertID = EDKMApplicationSource.Application.CurrentUser.ID;
				med.BO.VisiertDatum = DateTimeOffset.Now;
				med.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				med.BO.ModifiedOn = DateTime.Now;

				var res = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item.Item, item.Item.BO.Rejected);

				if (res == null || res.HasError)
				{
					await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(res?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.OK);

                    med.BO.VisiertID = oldvis;
                    med.BO.VisiertDatum = oldvisdat;
                    med.BO.ModifiedBy = oldmodby;
                    med.BO.ModifiedOn = oldmodon;

					return;
				}
			}
			EnableDisable();
		}
		/// <summary>
		/// The dialog is prefilled with the current ReiterTypID. A non-null choice is saved. A null
		/// choice clears an existing value after confirmation and is a no-op when no value is set.
		/// Each write passes a serial group id derived from the record's GlobalID, and the returned
		/// BO is merged into the row.
		/// </summary>
		private async void OnReiterCommand(MedAdapter item)
		{
			if (item == null)
				return;

			var args = new BrowseReiterTypArgs(item.Item.BO.ReiterTypID);
			await RequestViewAction(args);

			if (args.Chosen == true)
			{
				if (args.ReiterTypID != null)
				{
					item.Item.BO.ReiterTypID = args.ReiterTypID;

					// save it in DB
					var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
					var res = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item.Item, item.Item.BO.Rejected, serialgroupid);

					// A failed write returns early and skips EnableDisable.
					if (res == null || res.HasError)
						return;

					// update the object
					item.Item.BO.Merge(res.Payload.BO);		
				}
                else
				{ 
					if (item.Item.BO.ReiterTypID == null)
						return;

					if (await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), String.Empty, MessageButton.OKCancel) != MessageResult.OK)
						return;

					item.Item.BO.ReiterTypID = null;

					// save it in DB
					var serialgroupid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
					var res = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item.Item, item.Item.BO.Rejected, serialgroupid);

					if (res == null || res.HasError)
						return;

					// update the object
					item.Item.BO.Merge(res.Payload.BO);
				}
			}
			EnableDisable();
		}

		/// <summary>
		/// Rejected records are removed on the server after a confirmation. All other records are
		/// deactivated by setting IsActive to false, with a deletion remark made of the local
		/// timestamp in general format, the user's Kuerzel2 and the entered text. In both cases the
		/// row leaves the local list only after the backend call succeeds.
		/// </summary>
		private async void OnDeleteCommand(MedAdapter item)
		{
			if (item == null || MedikationList.FirstOrDefault(x => x == item) == null)
				return;

			if (item.Item.BO.Rejected)
			{
				if (await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyDelete", "Do you want really to delete?"), EDKMApplicationSource.Application.GetStringTranslation("Global_Delete", "Delete"), MessageButton.OKCancel) != MessageResult.OK)
					return;

				var res = await EDKMApplicationSource.Application.CoreBackend.RemoveMedikation(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item.Item.GlobalID);
				if (res == null || res.HasError)
					return;

				MedikationList.Remove(item);
				EnableDisable();
			}
			else
			{
				var args = new BrowseLoschBemerkungArgs(String.Empty);
				await RequestViewAction (args);

                if (args.Chosen)
                {
                    var med = item.Item;

                    med.BO.IsActive = false;
                    med.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                    med.BO.ModifiedOn = DateTime.Now;

                    med.BO.LoschBemerkung = String.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

                    var res = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item.Item, item.Item.BO.Rejected);
                    if (res == null || res.HasError)
                        return;

                    MedikationList.Remove(item);
                    EnableDisable();
                }
			}
		}

		/// <summary>
		/// The order dialog repeats only after a backend error. Chosen is reset before each
		/// showing, so a cancel ends the loop. A confirmed dialog without a supplier or amount also
		/// ends it without ordering.
		/// </summary>
		private async void OnOrderCommand (MedAdapter item)
		{
			if (item == null || item.Item.MedikamentID == null || MedikationList.FirstOrDefault (x => x == item) == null)
				return;

			var args = new BrowseBestellungDetailArgs (null, item.Item.BO.MedikamentID.Value, null, null);

            bool retry;
            do
            {
                retry = false;
                args.Chosen = false;
                await RequestViewAction(args);
                if (args.Chosen)
                {
                    if (args.LieferantID != null && args.Menge != null)
                    {
                        var res = await EDKMApplicationSource.Application.CoreBackend.ScheduleCreateBestellungDetail(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, null, item.Item.BO.BewohnerID, args.LieferantID.Value, args.LeikatID, args.Menge.Value, args.Bemerkung);

                        if (res.HasError == false)
                        {
                            await this.ShowMessageBoxAsync(GetStringTranslation("MediOrderSuccess", "Drug order was created."), null, MessageButton.OK);
                        }
                        else
                        {
                            await this.ShowMessageBoxAsync(GetStringTranslation("MediOrderFailure", "Failure to create the order of Drug."), null, MessageButton.OK);
                            retry = true;
                        }
                    }
                }
            }
            while (retry == true);
		}
		#endregion

		#region EnableDisable
		/// <summary>
		/// Page commands need the matching access right on ViewID and no emergency mode. Reiter
		/// uses the Reiterset right, and Order also requires an account MaxApiVersion of at least
		/// 10. Row flags add record state. For example, an active, non-rejected row whose Bis is
		/// one day ahead and with no VorzeitigID or VorzeitigDatum gets VorzeitigAbsetzenEnabled
		/// true, while EditEnabled and AbsetzenEnabled are false.
		/// </summary>
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = false;
			AddCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
			AllergyCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight("MEDIKATION").Insert && !EDKMApplicationSource.Application.EmergencyMode;
			OpenCommand.Enabled = true;
			EditCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
			AbsetzenCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
			VorzeitigAbsetzenCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
			VisierenCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
			ReiterCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !EDKMApplicationSource.Application.EmergencyMode;
			DeleteCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
			OrderCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode && !(EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion < 10);

			foreach (var item in MedikationList)
			{
				// Absetzen, VorzeitigAbsetzen and Visieren are gated by EditCommand.Enabled.
				// Reiter, Delete and Order use their own commands.
				item.EditEnabled = EditCommand.Enabled && item.Item.BO.IsActive == true && item.Item.BO.Bis == null;
				item.AbsetzenEnabled = EditCommand.Enabled && item.Item.BO.IsActive == true && item.Item.BO.Bis == null && item.Item.BO.AbgesetztID == null && item.Item.BO.AbgesetztDatum == null && !item.Item.BO.Rejected;
				item.VorzeitigAbsetzenEnabled = EditCommand.Enabled && item.Item.BO.IsActive == true && item.Item.BO.Bis != null && item.Item.BO.Bis.Value > DateTimeOffset.Now && item.Item.BO.VorzeitigID == null && item.Item.BO.VorzeitigDatum == null && !item.Item.BO.Rejected;
				item.VisierenEnabled = EditCommand.Enabled && item.Item.BO.IsActive == true && item.Item.BO.VisiertDatum == null && item.Item.BO.VisiertID == null && !item.Item.BO.Rejected;
				item.ReiterEnabled = ReiterCommand.Enabled && item.Item.BO.IsActive == true && !item.Item.BO.Rejected;
				item.DeleteEnabled = DeleteCommand.Enabled && item.Item.BO.IsActive == true;
				item.OrderEnabled = OrderCommand.Enabled && item.Item.BO.IsActive == true;
			}
		}
		#endregion

		#region Adapter
		/// <summary>
		/// Row wrapper around a MedikationBO. Each enabled flag raises a change notification only
		/// when its value changes. The DataMember attributes include the flags in data-contract
		/// serialization.
		/// </summary>
		[System.Runtime.Serialization.DataContract]
		public class MedAdapter : ItemAdapter<MedikationBO>
		{
			public MedAdapter(MedikationBO adaptedbo) : base(adaptedbo, false)
			{
			}

			private bool _editEnabled;
			[System.Runtime.Serialization.DataMember]
			public bool EditEnabled { get { return _editEnabled; } set { if (value == EditEnabled) return; _editEnabled = value;  OnPropertyChanged("EditEnabled"); } }
			private bool _absetzenEnabled;
			[System.Runtime.Serialization.DataMember]
			public bool AbsetzenEnabled { get { return _absetzenEnabled; } set { if (value == AbsetzenEnabled) return; _absetzenEnabled = value; OnPropertyChanged("AbsetzenEnabled"); } }
			private bool _vorzeitigAbsetzenEnabled;
			[System.Runtime.Serialization.DataMember]
			public bool VorzeitigAbsetzenEnabled { get { return _vorzeitigAbsetzenEnabled; } set { if (value == VorzeitigAbsetzenEnabled) return; _vorzeitigAbsetzenEnabled = value; OnPropertyChanged("VorzeitigAbsetzenEnabled"); } }
			private bool _visierenEnabled;
			[System.Runtime.Serialization.DataMember]
			public bool VisierenEnabled { get { return _visierenEnabled; } set { if (value == VisierenEnabled) return; _visierenEnabled = value; OnPropertyChanged("VisierenEnabled"); } }
			private bool _reiterEnabled;
			[System.Runtime.Serialization.DataMember]
			public bool ReiterEnabled { get { return _reiterEnabled; } set { if (value == ReiterEnabled) return; _reiterEnabled = value; OnPropertyChanged("ReiterEnabled"); } }
			private bool _deleteEnabled;
			[System.Runtime.Serialization.DataMember]
			public bool DeleteEnabled { get { return _deleteEnabled; } set { if (value == DeleteEnabled) return; _deleteEnabled = value; OnPropertyChanged("DeleteEnabled"); } }
			private bool _orderEnabled;
			[System.Runtime.Serialization.DataMember]
			public bool OrderEnabled { get { return _orderEnabled; } set { if (value == OrderEnabled) return; _orderEnabled = value; OnPropertyChanged("OrderEnabled"); } }

			#region Properties
			/// <summary>
			/// Maps a MediSort position to a shift ID through SchichtCache, then returns the Menge
			/// of the time-table entry for that shift. It returns "-" when the shift or the entry
			/// is missing.
			/// </summary>
			private string GetZTMenge(int schichtseqnr)
			{
				var moschichtid = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == schichtseqnr)?.ID;
				if (moschichtid != null)
				{
					var zti = this.Item.PlanDescriptor.ZeitTabelle.FirstOrDefault(x => x.SchichtID == moschichtid.Value);
					if (zti != null)
						return zti.Menge.ToString();
				}
				return "-";
			}
			/// <summary>
			/// Like GetZTMenge, but the custom-table entry must also have Von on today's local
			/// date, so the result can change from one day to the next.
			/// </summary>
			private string GetCustomMenge(int schichtseqnr)
			{
				var today = DateTime.Now.Date;
				var moschichtid = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == schichtseqnr)?.ID;
				if (moschichtid != null)
				{
					var ctitem = this.Item.PlanDescriptor.CustomTabelle.FirstOrDefault(x => x.SchichtID == moschichtid.Value && x.Von.ExtractLocalDate()==today);
					if (ctitem != null)
						return ctitem.Menge.ToString();
				}
				return "-";
			}
			/// <summary>
			/// Amount for the MediSort 1 slot. Planning types other than Tabelle and Custom always
			/// show "-".
			/// </summary>
			public string Menge1 
			{ 
				get 
				{ 
					const int schichtseqnr = 1;

					if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
						return GetZTMenge(schichtseqnr);
					else if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
						return GetCustomMenge(schichtseqnr);
					
					return "-";
				} 
			}
			/// <summary>
			/// Same as Menge1 for slot 2.
			/// </summary>
			public string Menge2 
			{ 
				get 
				{ 
					const int schichtseqnr = 2;

					if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
						return GetZTMenge(schichtseqnr);
									else if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
						return GetCustomMenge(schichtseqnr);
					
					return "-";
				} 
			}
			/// <summary>
			/// Same as Menge1 for slot 3.
			/// </summary>
			public string Menge3 
			{ 
				get 
				{ 
					const int schichtseqnr = 3;
					if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
						return GetZTMenge(schichtseqnr);
					else if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
						return GetCustomMenge(schichtseqnr);

					return "-";
				} 
			}
			/// <summary>
			/// Same as Menge1 for slot 4.
			/// </summary>
			public string Menge4 
			{ 
				get 
				{ 
					const int schichtseqnr = 4;
					if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
						return GetZTMenge(schichtseqnr);
					else if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
						return GetCustomMenge(schichtseqnr);

					return "-";
				} 
			}
			/// <summary>
			/// Same as Menge1 for slot 5.
			/// </summary>
			public string Menge5 
			{ 
				get 
				{ 
					const int schichtseqnr = 5;
					if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
						return GetZTMenge(schichtseqnr);
					else if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
						return GetCustomMenge(schichtseqnr);

					return "-";
				} 
			}
			/// <summary>
			/// Same as Menge1 for slot 6.
			/// </summary>
			public string Menge6 
			{ 
				get 
				{
					const int schichtseqnr = 6;
					if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
						return GetZTMenge(schichtseqnr);
					else if (Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
						return GetCustomMenge(schichtseqnr);

					return "-";
				} 
			}
			/// <summary>
			/// Per-row copy of the page-level caption lookup, so a row template can bind to it
			/// without reaching the page.
			/// </summary>
			public string Menge1Caption
			{
				get
				{
					if (EDKMApplicationSource.IsDesignMode)
						return "Mo";

					var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 1);


					if (item != null)
						return item.BO.Kuerzel;
					return null;
				}
			}
			public string Menge2Caption
			{
				get
				{
					if (EDKMApplicationSource.IsDesignMode)
						return "Vm";

					var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 2);


					if (item != null)
						return item.BO.Kuerzel;
					return null;
				}
			}
			public string Menge3Caption
			{
				get
				{
					if (EDKMApplicationSource.IsDesignMode)
						return "Mi";

					var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 3);

					if (item != null)
						return item.BO.Kuerzel;
					return null;
				}
			}
			public string Menge4Caption
			{
				get
				{
					if (EDKMApplicationSource.IsDesignMode)
						return "Nm";

					var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 4);

					if (item != null)
						return item.BO.Kuerzel;
					return null;
				}
			}
			public string Menge5Caption
			{
				get
				{
					if (EDKMApplicationSource.IsDesignMode)
						return "Ab";

					var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 5);

					if (item != null)
						return item.BO.Kuerzel;
					return null;
				}
			}
			public string Menge6Caption
			{
				get
				{
					if (EDKMApplicationSource.IsDesignMode)
						return "Na";

					var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == 6);

					if (item != null)
						return item.BO.Kuerzel;
					return null;
				}
			}
			/// <summary>
			/// Per-row copy of the page-level MengeCaption, with the same join and trim.
			/// </summary>
			public string MengeCaption
			{
				get
				{
                    if (EDKMApplicationSource.IsDesignMode)
                        return "Mo - Vm - Mi - Na - Ab - Na";

                    var sb = new System.Text.StringBuilder();

                    for (int i = 1; i <= 6; i++)
                    {
                        var item = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.BO.MediSort == i);
                        if (item != null)
                            sb.AppendFormat("{0} - ", item.BO.Kuerzel.Trim());
                    }
                    return sb.ToString().TrimEnd(' ', '-');
				}
			}
            /// <summary>
            /// Menge reads the time table and CustomMenge reads today's custom table, one figure
            /// for each of the six shift slots.
            /// </summary>
            public string Menge { get { return GetMenge(false); } }
            public string CustomMenge { get { return GetMenge(true); } }
            /// <summary>
            /// Each slot is written as the value right-aligned to width 3 plus five spaces. A
            /// missing value shows as "  0     ", so "2" becomes "  2     ". PadLeft does not
            /// shorten longer values. Outer spaces are trimmed at the end.
            /// </summary>
            private string GetMenge(bool isCustom)
            {
                if (EDKMApplicationSource.IsDesignMode) return "1 - 0.4 - 1 - 2 - 3 - 1";
                var sb = new System.Text.StringBuilder();
                for (int mediSort = 1; mediSort <= 6; mediSort++)
                {
                    string menge =  isCustom ? GetCustomMenge(mediSort) : GetZTMenge(mediSort);
                    if (menge != "-")
                        sb.AppendFormat("{0}     ", menge.PadLeft(3, ' '));
                    else
                        sb.AppendFormat("  0     ", menge);
                }
                return sb.ToString().Trim(' ', '-');
            }
			#endregion
		}
		#endregion
	}
}
