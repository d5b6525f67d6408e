using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Dynamic;
#if !PORTABLE
using System.Threading.Tasks;
#endif
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared.WebQueue;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL {
	public class GespracheVL: DORRIVIKViewLogicBase  {

		//
		// Parameters
		//
		public int _bewohnerid = 0;

		//
		// ViewLogic States
		//
		[ViewLogicState()] string _fullTextSearch = String.Empty;

		//
		// Private Lists
		//
		private CollectionView<GespracheBO> _filteredGespracheList;

		//
		// Selection Properties
		//
		public GespracheBO _currentGESP = null;

		public GespracheVL() : base() {
		}

		#region DORRIVIKViewProperties

		//Override ViewID for every ViewLogic
		protected override string ViewID {
			get {return "GESPRACHE";}
		}

		protected override int? BewohnerID {
			get { return _bewohnerid; }
		}
			
		protected override EnumDokumentKategorie? ExtDokumenteKategorie {
			get { return EnumDokumentKategorie.Gesprache; }
		}

		#endregion
		#region EventProcessing

		protected override void OnLocalBOListChanged(Type t) {
			base.OnLocalBOListChanged(t);
			if (t == typeof(GespracheBO)) {
				LongActionAsync(()=>RefreshGespraches());
			}
		}

		protected override void OnLocalBOChanged(object BO) {
			base.OnLocalBOChanged(BO);
			if (BO == null) return;

			if ((BO.GetType() == typeof(GespracheBO)) && (BO != null)) {
				var changed = BO as GespracheBO;
				var current = GespracheList.FirstOrDefault(x=>x.GlobalID == changed.GlobalID);
				if (current != null) current.BO.Merge (changed.BO);
			}
		}

		#endregion

		#region LoadStore

		protected async override Task OnLoadDataAsync() {
			await base.OnLoadDataAsync();
			Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

			//
			// Load Data
			//
			GespracheList.Clear();
			var tmpGespraechList = await LoadGespracheList(_bewohnerid);
			if (tmpGespraechList == null) return;
			foreach (var item in tmpGespraechList) {
				GespracheList.Add (item);
			}
		}

		protected async override Task OnRefreshDataAsync() {
			await base.OnRefreshDataAsync();
			Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

			//
			// Refresh only GespraechList
			// There is no need to refresh the syncstates, because the sync sign 
			// is only linked to the container. The change event is fired anyway, if 
			// any reiter has changed. So it is considered unchanged in this place.
			//
			await RefreshGespraches();
		}

		/// <summary>
		/// Refreshs the GespraechList, but preserves the deep properties of the items
		/// </summary>
		protected Task RefreshGespraches(){
			return LoadGespracheList (_bewohnerid).ContinueWith (t => {

				GespracheBO tmpitem = CurrentGESP;

				if (t.IsFaulted || t.Result == null) return;
				var refreshed = t.Result;

				GespracheList.SyncList(refreshed,
					x=>x.GlobalID,
					(target,source)=>{
						if (target.BO.ModifiedOn<source.BO.ModifiedOn) 
							target.BO.Merge(source.BO);
					},
					(item1,item2) =>
					item1.BO.GespracheDatum > item2.BO.GespracheDatum?-1:
					item1.BO.GespracheDatum < item2.BO.GespracheDatum?1:0
 				);

				//
				// Preserve the Pointer
				//
				if ((tmpitem!=null)&&(GespracheList.FirstOrDefault(x=>x==tmpitem)==null))
					CurrentGESP = GespracheList.FirstOrDefault(); // possibly you have re-added the old items again

			}, Application.UITaskScheduler);

		}


		public async Task<List<GespracheBO>> LoadGespracheList(int bewohnerid) {

			var result = await Application.CoreBackend.GetGespracheList(
				Application.CurrentAccount,
				Application.CurrentMandant,
				bewohnerid,
				true
			);

			if (result == null || result.HasError)
				return null;

			var returnValue =
				new List<GespracheBO>(
					result.Payload.OrderByDescending(x=>x.BO.GespracheDatum)
				);

			return returnValue;
		}

		#endregion

		#region StateManagement

		public override void OnSaveState(IDictionary<string, object> storage) {
			base.OnSaveState(storage);
			if (CurrentGESP != null) storage.Set("CurrentItem",CurrentGESP.GlobalID);
		}

		public override void OnLoadState(IDictionary<string, object> storage) {
			base.OnLoadState(storage);

			CurrentGESP = GespracheList.FirstOrDefault(x=>x.GlobalID == storage.Get<Guid>("CurrentItem"));
		}

		#endregion

		#region InitializePageStructure

		protected override void OnInitializeParameters() {	
			base.OnInitializeParameters();
			Parameters.Add("BewohnerID","0");
		}

		protected override void OnInitializeCommands() {	
			base.OnInitializeCommands();
			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
			Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
			Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
			Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
			Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
		}

		public PageCommand AddCommand {get {return (PageCommand)Commands.FirstOrDefault(x=>x.Key == "AddCommand");}}
		public PageCommand<Guid> OpenCommand {get {return (PageCommand<Guid>)Commands.FirstOrDefault(x=>x.Key == "OpenCommand");}}
		public PageCommand<Guid> EditCommand {get {return (PageCommand<Guid>)Commands.FirstOrDefault(x=>x.Key == "EditCommand");}}
		public PageCommand<Guid> ReiterCommand {get {return (PageCommand<Guid>)Commands.FirstOrDefault(x=>x.Key == "ReiterCommand");}}
		public PageCommand<Guid> DeleteCommand {get {return (PageCommand<Guid>)Commands.FirstOrDefault(x=>x.Key == "DeleteCommand");}}

		protected override void OnInitializeFeatureStates() {	
			base.OnInitializeFeatureStates();

			FeatureStates.Add (new FeatureState ("ImportNewMediaFS"));
		}

		#endregion

		#region PublicPropertyInterface

		//
		// UI-Formular
		//
		public FeatureState ImportNewMediaFS {get {return FeatureStates.FirstOrDefault(x=>x.FeatureName=="ImportNewMediaFS");}}

		public ObservableCollection<GespracheBO> GespracheList {
			get { return _gespracheList; }
			protected set { 
				if (value == GespracheList) return;
				_gespracheList = value;
				OnPropertyChanged ("GespracheList"); 
			}
		}
		public ObservableCollection<GespracheBO> _gespracheList = new ObservableCollection<GespracheBO>();

		private object _filteredGespracheList_lock = new object();
		public CollectionView<GespracheBO> FilteredGespracheList {
			get {
				lock(_filteredGespracheList_lock) {
					if (_filteredGespracheList == null) _filteredGespracheList = new CollectionView<GespracheBO>(GespracheList);
					return _filteredGespracheList;
				}
			}
		}

		public string FullTextSearch {
			get {return _fullTextSearch;}
			set {
				if (String.Equals(value,FullTextSearch) || (Status == EnumViewLogicState.Loading)) return;
				_fullTextSearch = value;
				OnPropertyChanged ("FullTextSearch"); UpdateFilter();
			}
		}

		public GespracheBO CurrentGESP {
			get {return _currentGESP;}
			set {
				if (value == CurrentGESP) return;
				_currentGESP = value;
				OnPropertyChanged ("CurrentGESP"); 
			}
		}

		#endregion

		#region Methods

		void UpdateFilter() {

			string fulltextsearch = FullTextSearch?.ToLower ();

			Predicate<GespracheBO> fulltextcond;

			if (String.IsNullOrEmpty (FullTextSearch)) {
				fulltextcond = (b) => true;
			} else {
				fulltextcond = (b) => {
					if (!String.IsNullOrEmpty (b.BO.ThemaBemerkung) && b.BO.ThemaBemerkung.ToLower ().Contains (fulltextsearch))
						return true;
					if (!String.IsNullOrEmpty (b.BO.Teilnehmende) && b.BO.Teilnehmende.ToLower ().Contains (fulltextsearch))
						return true;
					return false;
				};
			}

			FilteredGespracheList.Filter = (b) => fulltextcond (b);
			FilteredGespracheList.OrderBy = (b) => b.GespracheDatum;
			FilteredGespracheList.Reverse = true;
		}

		#region Commands

        public void OnAddCommand() {
            NavigateToAsync("GESPRACHE_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }

		void OnOpenCommand(Guid id) {
			var item = GespracheList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null) return;
			CurrentGESP = item;
            NavigateToAsync("GESPRACHE_EDIT", PrepareParams("GespracheID", item.GlobalID));
		}

        public void OnEditCommand(Guid id) {
            var item = GespracheList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;
            CurrentGESP = item;
            NavigateToAsync("GESPRACHE_EDIT", PrepareParams("GespracheID", item.GlobalID, "EditMode", "1"));
        }

		async void OnReiterCommand(Guid id) {
			var item = GespracheList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null) return;

			var args = new BrowseReiterTypArgs (item.BO.ReiterTypID);
			await RequestViewAction (args);

			if (args.Chosen) {
				if (args.ReiterTypID != null) {

					var newSerialGroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID,item.GlobalID);

					//
					// Neuer Reiter wurde ausgesucht
					//
					item.BO.ReiterTypID = args.ReiterTypID;
					var result = await Application.CoreBackend.WriteGesprache(Application.CurrentAccount, Application.CurrentMandant, item, newSerialGroup);
					if (result == null || result.HasError) return;
					item.BO.Merge (result.Payload.BO);

				} else {

					if (item.BO.ReiterTypID == null) return;

					//
					// Der Reiter soll gelöscht werden
					//
					if (await ShowMessageBoxAsync (Application.GetStringTranslation ("Global_ReallyClearReiter", "Really clear the Reiter?"), String.Empty, MessageButton.YesNo) != MessageResult.Yes)
						return;

					var newSerialGroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID,item.GlobalID);

					item.BO.ReiterTypID = null;
					var result = await Application.CoreBackend.WriteGesprache(Application.CurrentAccount, Application.CurrentMandant, item, newSerialGroup);
					if (result == null || result.HasError) return;
					item.BO.Merge (result.Payload.BO);

				}
			}

			EnableDisable ();
		}

		async void OnDeleteCommand(Guid id) {
			var item = GespracheList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null) return;

			var args = new BrowseLoschBemerkungArgs (String.Empty);
			await RequestViewAction (args);

			if (args.Chosen) {

				item.BO.IsActive = false;
				item.BO.ModifiedBy = Application.CurrentUser.ID;
				item.BO.ModifiedOn = DateTime.Now;
				item.BO.LoschBemerkung = String.Format("{0:G} {1} {2}",DateTimeOffset.Now.LocalDateTime, Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

				var newSerialGroup = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID,item.GlobalID);

				var result = await Application.CoreBackend.WriteGesprache(Application.CurrentAccount, Application.CurrentMandant, item, newSerialGroup);
				if (result == null || result.HasError) return;

				GespracheList.Remove(item);

				EnableDisable ();
			}
		}

		#endregion
		#region Check Permissions FEATURE STATES

		protected override void OnEnableDisable() {
			base.OnEnableDisable ();

			//
			// Home
			//
			GoBackCommand.Enabled = false;

			//
			// Global Functions
			//
			AddCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Insert && (!Application.EmergencyMode);
			OpenCommand.Enabled = true;
			EditCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Update  && (!Application.EmergencyMode);
			ReiterCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Reiterset && (!Application.EmergencyMode);
			DeleteCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Update && (!Application.EmergencyMode);

			foreach (var item in GespracheList) {
				item.EditEnabled = EditCommand.Enabled;
				item.ReiterEnabled = ReiterCommand.Enabled;
				item.DeleteEnabled = DeleteCommand.Enabled;
			}

		}

		#endregion

		#endregion
	}
}
