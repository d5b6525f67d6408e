/*
 * View logic for the SOZDIENST list page of one Bewohner. It loads SozDienstBO records from
 * CoreBackend for the BewohnerID parameter into SozDienstList, exposes a filtered view for
 * full-text search, and keeps the list in step with local change notifications. OnLoadDataAsync
 * and OnRefreshDataAsync both parse BewohnerID into _bewohnerid before loading. The add, open,
 * edit, Reiter and delete commands look items up by GlobalID in SozDienstList. Reiter and delete
 * changes go through WriteSozDienst and are merged or removed only after a successful response,
 * and OnEnableDisable sets command and per-item flags from the user's access rights and emergency
 * mode.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    public class SozDienstVL : EDKMViewLogicBase
    {

	protected override string ViewID { get { return "SOZDIENST"; } }
    
    /// <summary>
    /// Set from the BewohnerID parameter on load and refresh, and 0 when that text does not parse,
    /// because int.TryParse writes 0 on failure. It feeds the loader, the add command and the
    /// BewohnerID override.
    /// </summary>
    public int _bewohnerid = 0;

	public ObservableCollection<SozDienstBO> _sozDienstList = new ObservableCollection<SozDienstBO>();
	public ObservableCollection<SozDienstBO> SozDienstList
	{
	    get { return _sozDienstList; }
	    protected set
	    {
		if (value == this.SozDienstList) return;
		_sozDienstList = value;
		OnPropertyChanged("SozDienstList");
	    }
	}
        private CollectionView<SozDienstBO> _filteredSozDienstList;
        private object _filteredSozDienstList_lock = new object();
	/// <summary>
	/// Created lazily under a lock, wrapping the collection that SozDienstList holds at the first
	/// access.
	/// </summary>
	public CollectionView<SozDienstBO> FilteredSozDienstList
	{
	    get
	    {
		lock (_filteredSozDienstList_lock)
		{
		    if (_filteredSozDienstList==null)
		    {
			_filteredSozDienstList = new CollectionView<SozDienstBO>(SozDienstList);
		    }		
		    return _filteredSozDienstList;	
		}
	    }
	}


        [ViewLogicState]
	private string _fullTextSearch = string.Empty;
	public string FullTextSearch
	{
	    get { return _fullTextSearch; }
	    set 
	    {
		// Changes are ignored while the view logic is loading. Otherwise the new text raises a
		// change notification and rebuilds the filter.
		if (value == this.FullTextSearch || this.Status == EnumViewLogicState.Loading) return;
		_fullTextSearch = value;
		OnPropertyChanged("FullTextSearch");
	    UpdateFilter();
	    }
	}

	public	SozDienstBO _currentSOZDIENST;
	public	SozDienstBO CurrentSOZDIENST
	{
	    get { return _currentSOZDIENST; }
	    set 
	    { 
		if (value == this.CurrentSOZDIENST) return;
		_currentSOZDIENST = value;
		OnPropertyChanged("CurrentSOZDIENST");
	    }
	}

        #region Upddate Filter

        /// <summary>
        /// Matching is case-insensitive because both sides are lowercased. With search text "Bad",
        /// an item whose Bemerkung is "Badezimmer" passes because "badezimmer" contains "bad". An
        /// empty or null search text lets every item through.
        /// </summary>
        private void UpdateFilter()
        {
	    #region FullTextSearch condition
	    string fulltextsearch = FullTextSearch?.ToLower();
	    Predicate<SozDienstBO> fulltextcond;
	    if (string.IsNullOrEmpty(FullTextSearch))	
	    {
		fulltextcond = b => true;
	    }
	    else
	    {
		fulltextcond = b => (
				    (!string.IsNullOrEmpty(b.SozDienstName) && b.SozDienstName.ToLower().Contains(fulltextsearch))                    ||  
				    (!string.IsNullOrEmpty(b.BO.SozDienstBemerkung) && b.BO.SozDienstBemerkung.ToLower().Contains(fulltextsearch))  ||  
				    (!string.IsNullOrEmpty(b.BO.Bemerkung) && b.BO.Bemerkung.ToLower().Contains(fulltextsearch))                    ||  
				    false
				    );
	    }
	    #endregion

	    // The search condition becomes the view filter, and items are sorted on SozDienstDatum
	    // with Reverse set.
	    FilteredSozDienstList.Filter = b => (fulltextcond(b));
	    FilteredSozDienstList.OrderBy = b => (b.SozDienstDatum);
	    FilteredSozDienstList.Reverse = true;
        }

        #endregion


        /// <summary>
        /// A change to the local list of SozDienstBO reruns the backend sync as a long action.
        /// Other types only reach the base handler.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
	{
	    base.OnLocalBOListChanged(t);

	    if (t==typeof(SozDienstBO))
	    {
		LongActionAsync(RefreshSozDiensts);
	    }
	}

	protected override void OnLocalBOChanged(object BO)
	{
	    base.OnLocalBOChanged(BO);
	    if (BO==null) return;

	    // Copies the changed values into the matching list entry. Entries not in the list are
	    // skipped.
	    if (BO.GetType()==typeof(SozDienstBO) && BO!=null)
	    {
		SozDienstBO changed = BO as SozDienstBO;
	    
		//update Values
		var existing = SozDienstList.FirstOrDefault(x=>x.GlobalID==changed.GlobalID);
		if (existing != null) existing.BO.Merge(changed.BO);
	    }
	}

	protected override async Task OnLoadDataAsync()
	{
	    await base.OnLoadDataAsync();

	    int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

	    // Replaces the whole list: it is cleared first, then the loaded items are added. A failed
	    // load returns null, which leaves the list empty.
	    SozDienstList.Clear();
	    foreach(var bo in (await LoadSozDienstList(_bewohnerid)) ?? new List<SozDienstBO>())
	    {
		SozDienstList.Add(bo);
	    }

	   }

	/// <summary>
	/// Unlike OnLoadDataAsync, refresh goes through RefreshSozDiensts, which syncs the loaded items
	/// into the existing list instead of clearing it.
	/// </summary>
	protected override async Task OnRefreshDataAsync()
	{
	    await base.OnRefreshDataAsync();
	    int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
	    await RefreshSozDiensts();
	}

	protected Task RefreshSozDiensts()
        {
            // The continuation runs on the UI task scheduler, so SozDienstList is changed there. A
            // faulted or null load leaves the list untouched.
            return LoadSozDienstList(_bewohnerid).ContinueWith(
                t =>
                {
                    // The selection is captured before the sync. If the sync drops that item, the
                    // first remaining item is selected; if nothing was selected beforehand, the
                    // selection is left alone.
                    var tmpitem = this.CurrentSOZDIENST;
                    if (t.IsFaulted || t.Result == null) return;
                    var list = t.Result;
                    // Items are matched by GlobalID. A matched item is merged only when the
                    // incoming ModifiedOn is later. The comparison returns -1 when item1 has the
                    // later SozDienstDatum, so newer entries come first.
                    SozDienstList.SyncList(list,
                        x => x.GlobalID,
                        (target, source) =>
                        {
                            //only update changed BO
                            if (target.BO.ModifiedOn < source.BO.ModifiedOn) target.BO.Merge(source.BO);
                        },
                        (item1, item2) => item1.BO.SozDienstDatum > item2.BO.SozDienstDatum ? -1 : (item1.BO.SozDienstDatum < item2.BO.SozDienstDatum ? 1 : 0)
                        );

					if ((tmpitem != null) && (SozDienstList.FirstOrDefault(x => x == tmpitem) == null))
					{
						this.CurrentSOZDIENST = SozDienstList.FirstOrDefault();
					}

        }, EDKMApplicationSource.Application.UITaskScheduler);
        }

        /// <summary>
        /// Returns null when the response is null or reports an error, so callers treat null as a
        /// failed load. Otherwise it returns the payload ordered by SozDienstDatum, newest first.
        /// </summary>
        public async Task<List<SozDienstBO>> LoadSozDienstList(int bewohnerid)
        {
            var response = await EDKMApplicationSource.Application.CoreBackend.GetSozDienstList(
                EDKMApplicationSource.Application.CurrentAccount,
                EDKMApplicationSource.Application.CurrentMandant,bewohnerid, true);
            if (response == null || response.HasError) return null;
			return new List<SozDienstBO>(response.Payload.OrderByDescending(x =>x.BO.SozDienstDatum));
         }

	public override void OnSaveState(System.Collections.Generic.IDictionary<string, object> storage)
	{
	    base.OnSaveState(storage);

            // Only the GlobalID is stored, and OnLoadState resolves it against SozDienstList.
            // Nothing is stored when no item is selected.
            if (CurrentSOZDIENST!=null) storage.Set("CurrentItem", CurrentSOZDIENST.GlobalID);
	}
        
	public override void OnLoadState(System.Collections.Generic.IDictionary<string, object> storage)
	{
	    //First SozDienstList!!! then CurrentItem
	    base.OnLoadState(storage);

            // If no list item has the stored GlobalID, CurrentSOZDIENST becomes null.
            CurrentSOZDIENST = SozDienstList.FirstOrDefault(x=>x.GlobalID== storage.Get<Guid>("CurrentItem"));
	    
	}
				#region Initialize Parameters
		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();

			// The default is "0", the same value _bewohnerid gets when parsing fails.
			Parameters.Add("BewohnerID","0");
		}
		#endregion

		#region Initialize Commands

		protected override void OnInitializeCommands()
	{
	    base.OnInitializeCommands();
				// Each key must match the string its lookup property below searches for; a
				// mismatched key makes that property return null.
				Commands.Add(new PageCommand(@"AddCommand", OnAddCommand));  
				Commands.Add(new PageCommand<System.Guid>(@"OpenCommand", OnOpenCommand));  
				Commands.Add(new PageCommand<System.Guid>(@"EditCommand", OnEditCommand));  
				Commands.Add(new PageCommand<System.Guid>(@"ReiterCommand", OnReiterCommand));  
				Commands.Add(new PageCommand<System.Guid>(@"DeleteCommand", OnDeleteCommand));  
	}
		public PageCommand AddCommand { get { return Commands.FirstOrDefault(x => x.Key == "AddCommand") as PageCommand; } }
		public PageCommand<System.Guid> OpenCommand { get { return Commands.FirstOrDefault(x => x.Key == "OpenCommand") as PageCommand<System.Guid>; } }
		public PageCommand<System.Guid> EditCommand { get { return Commands.FirstOrDefault(x => x.Key == "EditCommand") as PageCommand<System.Guid>; } }
		public PageCommand<System.Guid> ReiterCommand { get { return Commands.FirstOrDefault(x => x.Key == "ReiterCommand") as PageCommand<System.Guid>; } }
		public PageCommand<System.Guid> DeleteCommand { get { return Commands.FirstOrDefault(x => x.Key == "DeleteCommand") as PageCommand<System.Guid>; } }
		#endregion

		#region Initialize FeatureStates
		protected override void OnInitializeFeatureStates()
	{
	    base.OnInitializeFeatureStates();
		FeatureStates.Add(new FeatureState(@"ImportNewMediaFS"));  
	}

		public FeatureState ImportNewMediaFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS"); } }
		#endregion

    
        /// <summary>
        /// Opens SOZDIENST_EDIT in create mode for the current _bewohnerid.
        /// </summary>
        public void OnAddCommand()
        {
	    var param = PrepareParams(
                    "BewohnerID", _bewohnerid,
                    "CreateNew", "1");
            this.NavigateToAsync("SOZDIENST_EDIT",param);

        }

        /// <summary>
        /// Unknown IDs do nothing. Otherwise the item becomes CurrentSOZDIENST, so a saved state
        /// keeps it, and its GlobalID is passed to SOZDIENST_EDIT.
        /// </summary>
        private void OnOpenCommand(Guid id)
        {

            var item = SozDienstList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;
            CurrentSOZDIENST = item;

            var param = PrepareParams(
                "SozDienstID", item.GlobalID);
            this.NavigateToAsync("SOZDIENST_EDIT", param);
        }

        public void OnEditCommand(Guid id)
        {

            var item = SozDienstList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;
            CurrentSOZDIENST = item;

            // EditMode "1" is the only parameter that differs from OnOpenCommand.
            var param = PrepareParams(
                "SozDienstID", item.GlobalID,
                "EditMode", "1");
            this.NavigateToAsync("SOZDIENST_EDIT", param);
        }

        /// <summary>
        /// Asks the view for a Reiter type choice. A chosen ID is written to the backend. A chosen
        /// null clears an existing ReiterTypID only after the user confirms. A null choice on an
        /// item without a ReiterTypID returns early. If nothing is chosen, no write happens, but
        /// EnableDisable still runs.
        /// </summary>
        private async void OnReiterCommand(Guid id)
        {

            var item = SozDienstList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;


            var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);

            await this.RequestViewAction(args);

            if (args.Chosen)
            {
                if (args.ReiterTypID != null)
                {
                    // The serial group is derived from the item's GlobalID and passed with the
                    // write. On success, the BO returned by the server is merged back into the
                    // item.
                    var serialgroup = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                    item.BO.ReiterTypID = args.ReiterTypID;
                    var result = await EDKMApplicationSource.Application.CoreBackend.WriteSozDienst(EDKMApplicationSource.Application.CurrentAccount,
                                                                    EDKMApplicationSource.Application.CurrentMandant,
									    item,
									    serialgroup);
			if (result==null || result.HasError) return;
                    item.BO.Merge(result.Payload.BO);
                }
                else if (item.BO.ReiterTypID!=null)
                {
                    var result = await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), string.Empty, MessageButton.YesNo);
                    if (result != MessageResult.Yes) return;

                   var serialgroup = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
                   item.BO.ReiterTypID = null;
                   var resSaveSPB = await EDKMApplicationSource.Application.CoreBackend.WriteSozDienst(EDKMApplicationSource.Application.CurrentAccount,
                                                                    EDKMApplicationSource.Application.CurrentMandant,
						      item,
						      serialgroup);
			if (resSaveSPB==null || resSaveSPB.HasError) return;
                    item.BO.Merge(resSaveSPB.Payload.BO);
                }
                else return;
            }

            EnableDisable();
        }


        /// <summary>
        /// Soft delete: the item is marked inactive and stamped with modifier, time and a deletion
        /// remark, then written to the backend. It is removed from SozDienstList only if the write
        /// succeeds.
        /// </summary>
        private async void OnDeleteCommand(Guid id)
        {
            var item = SozDienstList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null) return;

            var args = new BrowseLoschBemerkungArgs(string.Empty);

            await this.RequestViewAction(args);

            if(args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                // The remark is the local date and time in general "G" format, then the user's
                // Kuerzel2, then the entered text, separated by spaces.
                item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}",DateTimeOffset.Now.LocalDateTime,EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);
                var serialgroup = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);

                var result = await EDKMApplicationSource.Application.CoreBackend.WriteSozDienst(
                    EDKMApplicationSource.Application.CurrentAccount,
                                                            EDKMApplicationSource.Application.CurrentMandant,
										    item,
										    serialgroup);
			if (result==null || result.HasError) return;
                SozDienstList.Remove(item);
                EnableDisable();
            }
        }

	protected override void OnEnableDisable()
	{
	    base.OnEnableDisable();
	    
		GoBackCommand.Enabled = false;
		// Add needs Insert, Edit and Delete need Update, and Reiter needs Reiterset. All four are
		// off in emergency mode, while Open is always enabled and GoBack always disabled.
		AddCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
		OpenCommand.Enabled = true;
		EditCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
		ReiterCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !EDKMApplicationSource.Application.EmergencyMode;
		DeleteCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;

	    foreach (var sozdienst in SozDienstList)
	    {
		// Items that have a BisDatum cannot be edited, even when the Edit command is enabled.
		sozdienst.EditEnabled=EditCommand.Enabled && (sozdienst.BO.BisDatum==null);
		sozdienst.ReiterEnabled=ReiterCommand.Enabled;
		sozdienst.DeleteEnabled=DeleteCommand.Enabled;
	    }
	}

	/// <summary>
	/// Passes the parsed _bewohnerid to the base class.
	/// </summary>
	protected override System.Nullable<int> BewohnerID { get {return _bewohnerid; } }

	protected override EnumDokumentKategorie? ExtDokumenteKategorie { get { return EnumDokumentKategorie.SozDienst; } }
    }


}
