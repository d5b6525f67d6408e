/*
 * Keeps an observable list of adapters around FreiheitMassnahmeBO items for the BewohnerID page
 * parameter. It loads and refreshes that list from the core backend and exposes page commands that
 * open, soft-delete, set Reiter, apply VorzeitigAbsetzen or add Uberprufung detail entries.
 * OnLoadDataAsync and OnRefreshDataAsync parse the parameter into _bewohnerid first, then fill the
 * list through LoadFreiheitMassnahmeList; the refresh path syncs on the UI task scheduler. Each
 * item command finds its adapter by GlobalID, asks the view for input through RequestViewAction,
 * changes the BO, writes the whole item back with WriteFreiheitMassnahme, and then merges or
 * reverts. OnEnableDisable derives command and per-row flags from access rights and EmergencyMode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Utils;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
	public class FreiheitMassnahmeVL : DORRIVIKViewLogicBase
	{
    /// <summary>
    /// Wraps one FreiheitMassnahmeBO and adds four per-row enable flags, which OnEnableDisable
    /// recomputes. Each setter raises PropertyChanged only when the value actually differs, so
    /// repeated recomputation does not notify bindings for unchanged rows.
    /// </summary>
    [DataContract]
    public class FMAdapter : ItemAdapter<FreiheitMassnahmeBO>
    {
      public FMAdapter(FreiheitMassnahmeBO adaptedbo): base(adaptedbo, false)
      { }

      private bool _uberprufungEnabled;
      [DataMember]
      public bool UberprufungEnabled
      {
        get { return _uberprufungEnabled; }
        set
        {
          if (value != UberprufungEnabled)
          {
            _uberprufungEnabled = value;
            OnPropertyChanged("UberprufungEnabled");
          }
        }
      }

      private bool _vorzeitigAbsetzenEnabled;
      [DataMember]
      public bool VorzeitigAbsetzenEnabled
      {
        get { return _vorzeitigAbsetzenEnabled; }
        set
        {
          if (value != VorzeitigAbsetzenEnabled)
          {
            _vorzeitigAbsetzenEnabled = value;
            OnPropertyChanged("VorzeitigAbsetzenEnabled");
          }
        }
      }

      private bool _reiterEnabled;
      [DataMember]
      public bool ReiterEnabled
      {
        get { return _reiterEnabled; }
        set
        {
          if (value != ReiterEnabled)
          {
            _reiterEnabled = value;
            OnPropertyChanged("ReiterEnabled");
          }
        }
      }

      private bool _deleteEnabled;
      [DataMember]
      public bool DeleteEnabled
      {
        get { return _deleteEnabled; }
        set
        {
          if (value != DeleteEnabled)
          {
            _deleteEnabled = value;
            OnPropertyChanged("DeleteEnabled");
          }
        }
      }
    }

    /// <summary>
    /// Stays 0 until a load or refresh parses the parameter; int.TryParse also writes 0 when the
    /// text is not a valid integer.
    /// </summary>
    public int _bewohnerid = 0;

		/// <summary>
		/// Instance the view binds to; FilteredFreiheitMassnahmeList wraps whichever instance is
		/// present on its first access.
		/// </summary>
		public ObservableCollection<FMAdapter> _freiheitMassnahmeList = new ObservableCollection<FMAdapter>();
    private CollectionView<FMAdapter> _filteredFreiheitMassnahmeList = null;
    /// <summary>
    /// Guards only the lazy creation of the filtered view, so concurrent first reads build a single
    /// CollectionView.
    /// </summary>
    private object _filteredFreiheitMassnahmeList_lock = new object();

		/// <summary>
		/// Backing field of CurrentFM; OnSaveState and OnLoadState persist it by the item's
		/// GlobalID, not by reference.
		/// </summary>
		public FMAdapter _currentFM = null;

    //ViewState properties

    [ViewLogicState]
    private string _fullTextSearch = string.Empty;
		
		public FreiheitMassnahmeVL()
		{}

		protected override string ViewID {
			get {
				return "FREIHEITMASS";
			}
		}

    protected override int? BewohnerID {
      get {
        return _bewohnerid;
      }
    }

    protected override EnumDokumentKategorie? ExtDokumenteKategorie {
			get {
        return EnumDokumentKategorie.Selbstsm;
			}
		}

		/// <summary>
		/// A change to the local list of FreiheitMassnahmeBO triggers a full reload through
		/// LongActionAsync; changes to other types only reach the base handler.
		/// </summary>
		protected override void OnLocalBOListChanged(Type t)
		{
			base.OnLocalBOListChanged(t);
			if (t == typeof(FreiheitMassnahmeBO))
			{
				LongActionAsync(RefreshFreiheitMassnahmes);
			}
		}

		/// <summary>
		/// Merges a changed BO into the matching adapter in place, so existing bindings keep the
		/// same adapter object; a BO with no match in the list is ignored, not added.
		/// </summary>
		protected override void OnLocalBOChanged(object BO)
		{
			base.OnLocalBOChanged(BO);

      if (BO == null)
        return;

			// Uses exact GetType equality, so only instances of FreiheitMassnahmeBO itself are
			// handled, not derived types.
			if (BO.GetType() == typeof(FreiheitMassnahmeBO) && BO != null)
			{
        FreiheitMassnahmeBO changed = BO as FreiheitMassnahmeBO;
        
        FMAdapter tochange = FreiheitMassnahmeList.FirstOrDefault(x => x.Item.GlobalID == changed.GlobalID);
        
        if (tochange != null)        
          tochange.Item.BO.Merge(changed.BO);
			}
		}

		/// <summary>
		/// The list is cleared before loading; if the backend call fails, LoadFreiheitMassnahmeList
		/// returns null and the list stays empty.
		/// </summary>
		protected override async Task OnLoadDataAsync()
		{
			await base.OnLoadDataAsync();
			
			int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

      FreiheitMassnahmeList.Clear();
      foreach (var it in await LoadFreiheitMassnahmeList(_bewohnerid) ?? new List<FMAdapter>())
        FreiheitMassnahmeList.Add(it);
		}

		protected override async Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();
			
			// The parameter is parsed again here so that a refresh after a parameter change loads
			// the new BewohnerID.
			int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
			
      await RefreshFreiheitMassnahmes();
		}

		/// <summary>
		/// Unlike OnLoadDataAsync, this syncs the existing list instead of clearing it. The
		/// continuation runs on the UI task scheduler because it changes the bound collection. A
		/// faulted task or null result leaves the list as it was.
		/// </summary>
		protected Task RefreshFreiheitMassnahmes()
		{
			return LoadFreiheitMassnahmeList(_bewohnerid).ContinueWith(t => 
      {
        // Captured before the sync so the check below can tell whether the selected adapter
        // survived.
        FMAdapter tmpitem = CurrentFM;

				if (t.IsFaulted || t.Result == null)
					return;

				List<FMAdapter> itl = t.Result;
        // Items are matched by GlobalID, and an existing one takes the incoming BO only when its
        // ValidAt is older. The comparer returns -1 when item1 has the later Von, so newer entries
        // sort first, the same order as the load.
        FreiheitMassnahmeList.SyncList(itl, x => x.Item.GlobalID, (target, source) => 
        {
          if (target.Item.BO.ValidAt < source.Item.BO.ValidAt)
            target.Item.BO.Merge(source.Item.BO);
        }, (item1, item2) => item1.Item.BO.Von > item2.Item.BO.Von ? -1 : (item1.Item.BO.Von < item2.Item.BO.Von ? 1 : 0));
        // Reference check on the previously selected adapter; if it is gone, selection moves to
        // the first item, or to null when the list is empty. Nothing changes when nothing was
        // selected.
        if (tmpitem != null && FreiheitMassnahmeList.FirstOrDefault(x => x == tmpitem) == null)
          CurrentFM = FreiheitMassnahmeList.FirstOrDefault();
			}, DORRIVIKApplicationSource.Application.UITaskScheduler);
		}

		public async Task<List<FMAdapter>> LoadFreiheitMassnahmeList(int bewohnerid)
		{
			// get FreiheitMassnahmen
      ServiceResponse<List<FreiheitMassnahmeBO>> responseRoot = await DORRIVIKApplicationSource.Application.CoreBackend.GetFreiheitMassnahmeList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, true);
			
      // Returns null rather than an empty list on a failed call. RefreshFreiheitMassnahmes skips
      // a null t.Result, and OnLoadDataAsync then adds nothing.
      if (responseRoot == null || responseRoot.HasError)
        return null;

      // Sorts by BO.Von descending and wraps every BO in a new FMAdapter, so callers get fresh
      // adapters on each call.
      return new List<FMAdapter>(responseRoot.Payload.OrderByDescending(x => x.BO.Von).Select(x => new FMAdapter(x)));
		}

		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);

			// Nothing is stored when no item is selected.
			if (CurrentFM != null)
				storage.Set("CurrentItem", CurrentFM.Item.GlobalID);
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			// The restore can only match if the list already holds an item with the saved
			// GlobalID; otherwise CurrentFM becomes null.
			CurrentFM = FreiheitMassnahmeList.FirstOrDefault(x => x.Item.GlobalID == storage.Get<string, Guid>("CurrentItem"));
			
		}

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();
			// Default "0" means a caller that supplies no BewohnerID ends up with _bewohnerid 0.
			Parameters.Add("BewohnerID", "0");
		}

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();
			// The keys here must equal the strings the command properties below look up.
			// AddCommand takes no argument; every other command receives the GlobalID of a main or
			// detail item.
			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
      Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
      Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
      Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
      Commands.Add(new PageCommand<Guid>("DeleteDetailCommand", OnDeleteDetailCommand));
      Commands.Add(new PageCommand<Guid>("VorzeitigAbsetzenCommand", OnVorzeitigAbsetzenCommand));
      Commands.Add(new PageCommand<Guid>("UberprufungCommand", OnUberprufungCommand));
      Commands.Add(new PageCommand<Guid>("ReiterDetailCommand", OnReiterDetailCommand));
    }

		/// <summary>
		/// Each property searches Commands by key on every access and casts; a missing key yields
		/// null.
		/// </summary>
		public PageCommand AddCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand"); } }
		public PageCommand<Guid> OpenCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand"); } }
    public PageCommand<Guid> ReiterCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "ReiterCommand"); } }
    public PageCommand<Guid> DeleteCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand"); } }
    public PageCommand<Guid> DeleteDetailCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteDetailCommand"); } }
    public PageCommand<Guid> VorzeitigAbsetzenCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "VorzeitigAbsetzenCommand"); } }
    public PageCommand<Guid> UberprufungCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "UberprufungCommand"); } }
    public PageCommand<Guid> ReiterDetailCommand { get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "ReiterDetailCommand"); } }

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();
			// Registers the feature under the name that ImportNewMediaFS looks up.
			FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
		}

		public FeatureState ImportNewMediaFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS"); } }

		public ObservableCollection<FMAdapter> FreiheitMassnahmeList
		{
			get { return _freiheitMassnahmeList; }
			protected set
			{
				// Notifies only on a reference change, not when items inside the collection
				// change.
				if (value != FreiheitMassnahmeList)
				{
					_freiheitMassnahmeList = value;
					OnPropertyChanged("FreiheitMassnahmeList");
				}
			}
		}

    public CollectionView<FMAdapter> FilteredFreiheitMassnahmeList
    {
      get
      {
        // Created once and kept; a later replacement of FreiheitMassnahmeList through its setter
        // does not reach this view.
        lock (_filteredFreiheitMassnahmeList_lock)
          if (_filteredFreiheitMassnahmeList == null)
            _filteredFreiheitMassnahmeList = new CollectionView<FMAdapter>(FreiheitMassnahmeList);

        return _filteredFreiheitMassnahmeList;
      }
    }

    public string FullTextSearch
    {
      get { return _fullTextSearch; }
      set
      {
        // Input is ignored while Status is Loading, so text typed during a load is dropped.
        // Otherwise the value is stored and the filter rebuilt at once.
        if (!string.Equals(value, FullTextSearch) && Status != EnumViewLogicState.Loading)
        {
          _fullTextSearch = value;
          OnPropertyChanged("FullTextSearch");
          UpdateFilter();
        }
      }
    }

    public FMAdapter CurrentFM
    {
      get { return _currentFM; }
      set
      {
        if (value != CurrentFM)
        {
          _currentFM = value;
          OnPropertyChanged("CurrentFM");
        }
      }
    }

    /// <summary>
    /// Rebuilds both filter and sort on each call. The search is a case-insensitive substring match
    /// done by lowercasing both sides; for example, search text "AB" becomes "ab" and matches a
    /// name "xAbY". Any one matching field is enough.
    /// </summary>
    private void UpdateFilter()
    {
			Predicate<FMAdapter> fulltextcond = null;

			string fulltextsearch = FullTextSearch?.ToLower();

			// An empty or null search accepts every item.
			if (string.IsNullOrEmpty(FullTextSearch))
      {
        fulltextcond = b => true;
      }
      else
      {
        fulltextcond = delegate(FMAdapter b)
        {
          if (!string.IsNullOrEmpty(b.Item.EinschrArtName) && b.Item.EinschrArtName.ToLower().Contains(fulltextsearch))
            return true;
          if (!string.IsNullOrEmpty(b.Item.EinschrGrundName) && b.Item.EinschrGrundName.ToLower().Contains(fulltextsearch))
            return true;
          if (!string.IsNullOrEmpty(b.Item.BO.EinschrArtBemerkung) && b.Item.BO.EinschrArtBemerkung.ToLower().Contains(fulltextsearch))
            return true;
          if (!string.IsNullOrEmpty(b.Item.VorzeitigAbgesetztBemerkung) && b.Item.VorzeitigAbgesetztBemerkung.ToLower().Contains(fulltextsearch))
            return true;
          if (!string.IsNullOrEmpty(b.Item.VorzeitigAbgesetztVisumName) && b.Item.VorzeitigAbgesetztVisumName.ToLower().Contains(fulltextsearch))
            return true;
          // Detail entries count too: any entry whose BeteiligtePersonen, WasGepruft or
          // Entscheidung contains the text makes the parent item match.
          if (b.Item.DetailEntries.Any(x => (!string.IsNullOrEmpty(x.BO.BeteiligtePersonen) && x.BO.BeteiligtePersonen.ToLower().Contains(fulltextsearch)) || (!string.IsNullOrEmpty(x.BO.WasGepruft) && x.BO.WasGepruft.ToLower().Contains(fulltextsearch)) || (!string.IsNullOrEmpty(x.BO.Entscheidung) && x.BO.Entscheidung.ToLower().Contains(fulltextsearch))))
            return true;

          return false;
        };

      }

			FilteredFreiheitMassnahmeList.Filter = b => fulltextcond(b);

			// The filtered view sorts by BO.Nr with Reverse set, so highest Nr first. This differs
			// from the Von order of the underlying list.
			FilteredFreiheitMassnahmeList.OrderBy = b => b.Item.BO.Nr;
      FilteredFreiheitMassnahmeList.Reverse = true;
    }

		public void OnAddCommand()
		{
			// CreateNew "1" together with the current BewohnerID tells the edit page to start a
			// new entry.
			NavigateToAsync("FREIHEITMASS_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
		}

		public void OnOpenCommand(Guid id)
		{
			// An unknown id does nothing.
			if (FreiheitMassnahmeList.FirstOrDefault(x => x.Item.GlobalID == id) == null)
				return;

			// The selection is set before navigating so OnSaveState records this item.
			CurrentFM = FreiheitMassnahmeList.FirstOrDefault(x => x.Item.GlobalID == id);

			NavigateToAsync("FREIHEITMASS_EDIT", PrepareParams("FreiheitMassnahmeID", id));
		}
		    
    /// <summary>
    /// Async void command handler. A chooser opens preset with the current ReiterTypID. A chosen
    /// non-null value is written; a chosen null clears the Reiter, but only if one is set and the
    /// user confirms. EnableDisable runs only when the write succeeds or the dialog is cancelled.
    /// </summary>
    private async void OnReiterCommand(Guid id)
    {
      var item = FreiheitMassnahmeList.FirstOrDefault(x => x.Item.GlobalID == id);      
      if (item == null)
        return;

      var args = new BrowseReiterTypArgs(item.Item.BO.ReiterTypID);
      await RequestViewAction(args);
      if (args.Chosen)
      {
        if (args.ReiterTypID != null)
        {
          // The value is set on the local BO before the write because WriteFreiheitMassnahme sends
          // item.Item; on a failed response the local value is not reverted.
          item.Item.BO.ReiterTypID = args.ReiterTypID;

          // The serial group id is derived from the item's GlobalID, passed as both arguments.
          var sgid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);

          var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, sgid);
          
          if (resp == null || resp.HasError)
            return;
          
          // The server's copy is merged back so locally held fields match what was stored.
          item.Item.BO.Merge(resp.Payload.BO);
        }
        else
        {
          if (item.Item.BO.ReiterTypID == null)
            return;
          if (await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), string.Empty, MessageButton.YesNo) != MessageResult.Yes)
            return;
          
          item.Item.BO.ReiterTypID = null;

          var sgid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);

          var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, sgid);
          
          if (resp == null || resp.HasError)
            return;
          
          item.Item.BO.Merge(resp.Payload.BO);          
        }
      }

      EnableDisable();
    }

    /// <summary>
    /// Like OnReiterCommand, but for a detail entry. The id is searched in the DetailEntries of
    /// every adapter, and the loop stops at the parent that holds it. The whole parent is written,
    /// then both the parent BO and the matching detail from the response are merged.
    /// </summary>
    private async void OnReiterDetailCommand(Guid id)
    {
      FMAdapter item = null;
      FreiheitMassnahmeDetailBO detailitem = null;

      foreach (var it in FreiheitMassnahmeList)
      {
        item = it;
        detailitem = it.Item.DetailEntries.FirstOrDefault(y => y.GlobalID == id);
        if (detailitem != null)
          break;
      }
      
      if (detailitem == null)
        return;

      var args = new BrowseReiterTypArgs(detailitem.BO.ReiterTypID);
      await RequestViewAction(args);
      if (args.Chosen)
      {
        if (args.ReiterTypID != null)
        {
          // The group id comes from the parent's GlobalID, so detail writes share the parent's
          // serial group.
          var sgid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
          
          detailitem.BO.ReiterTypID = args.ReiterTypID;

          var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, sgid);
          
          if (resp == null || resp.HasError)
            return;

          item.Item.BO.Merge(resp.Payload.BO);
          // The detail is matched by GlobalID in the response; if the response lacks it, the local
          // detail keeps its edited value unmerged.
          var rfmd = resp.Payload.DetailEntries.FirstOrDefault(x => x.GlobalID == detailitem.GlobalID);
          if (rfmd != null)
            detailitem.BO.Merge(rfmd.BO);
        }
        else
        {
          if (detailitem.BO.ReiterTypID == null)
            return;
          if (await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), string.Empty, MessageButton.YesNo) != MessageResult.Yes)
            return;

          var sgid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
          
          detailitem.BO.ReiterTypID = null;

          var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, sgid);
          
          if (resp == null || resp.HasError)
            return;
          
          item.Item.BO.Merge(resp.Payload.BO);
          var rfmd = resp.Payload.DetailEntries.FirstOrDefault(x => x.GlobalID == detailitem.GlobalID);
          if (rfmd != null)
            detailitem.BO.Merge(rfmd.BO);
        }
      }

      EnableDisable();
    }

    /// <summary>
    /// Soft delete: after the user confirms with a remark, the item is marked inactive and stamped
    /// with modifier data, then written. It is removed from the local list only when the write
    /// succeeds.
    /// </summary>
    private async void OnDeleteCommand(Guid id)
    {
      var item = FreiheitMassnahmeList.FirstOrDefault(x => x.Item.GlobalID == id);

      if (item == null)
        return;

			var args = new BrowseLoschBemerkungArgs(string.Empty);
			await RequestViewAction(args);
			if (args.Chosen)
			{
        var fmbo = item.Item;
        fmbo.BO.IsActive = false;
        fmbo.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
        fmbo.BO.ModifiedOn = System.DateTime.Now;
        // The remark is the local time in general "G" format, the user's Kuerzel2 and the entered
        // Bemerkung, joined by single spaces.
        fmbo.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

        var sgid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);

        var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, sgid);
        
        if (resp == null || resp.HasError)
          return;

        FreiheitMassnahmeList.Remove(item);

        EnableDisable();
			}
		}

    /// <summary>
    /// Soft delete of a detail entry, found by scanning every adapter's DetailEntries. The parent
    /// item is written with a null serial group id. The detail is removed from its parent only
    /// after a successful response.
    /// </summary>
    private async void OnDeleteDetailCommand(Guid id)
    {
      FMAdapter item = null;
      FreiheitMassnahmeDetailBO detailitem = null;

      foreach (var it in FreiheitMassnahmeList)
      {
        item = it;
        detailitem = it.Item.DetailEntries.FirstOrDefault(y => y.GlobalID == id);
        if (detailitem != null)
          break;
      }

      if (detailitem == null)
        return;

      var args = new BrowseLoschBemerkungArgs(string.Empty);
			await RequestViewAction(args);
			if (args.Chosen)
      {
        detailitem.BO.IsActive = false;
        detailitem.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
        detailitem.BO.ModifiedOn = System.DateTime.Now;
        detailitem.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

        var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, null);
        
        if (resp == null || resp.HasError)
          return;

        item.Item.DetailEntries.Remove(detailitem);  

        EnableDisable();
      }
    }

    /// <summary>
    /// Available only while Bis is unset or not yet past. The dialog is preset with now as start
    /// and Bis, or now when Bis is null. On confirmation the end and Vorzeitig fields are applied
    /// and optionally a Pflegebericht is attached. The item is then written, and every changed
    /// field is restored if the write fails.
    /// </summary>
    private async void OnVorzeitigAbsetzenCommand(Guid id)
    {
      var item = FreiheitMassnahmeList.FirstOrDefault(x => x.Item.GlobalID == id);

      if (item == null)
        return;
      
      var fm = item.Item;
      
      if (fm.Bis != null && fm.Bis.Value < DateTimeOffset.Now)
        return;
      
      var args = new BrowseVorzeitigAbsetzenArgs(DateTimeOffset.Now, fm.Bis ?? DateTimeOffset.Now, string.Empty, false, 0, string.Empty);
      await RequestViewAction(args);
      if (args.Chosen)
      {
        // A snapshot of every field changed below, including Pflegebericht, so the failure branch
        // can roll the item back exactly.
        var oldbis = fm.BO.Bis;
        var oldvabg = fm.BO.VorzeitigID;
        var oldvabgdat = fm.BO.VorzeitigDatum;
        var oldvabgbem = fm.BO.VorzeitigBemerkung;
        var oldmodby = fm.BO.ModifiedBy;
        var oldmodon = fm.BO.ModifiedOn;
        var oldpb = fm.Pflegebericht;

        fm.BO.Bis = args.AbsetzenDate;
        fm.BO.VorzeitigID = DORRIVIKApplicationSource.Application.CurrentUser.ID;
        fm.BO.VorzeitigDatum = args.AbsetzenDate;
        fm.BO.VorzeitigBemerkung = args.Bemerkung;
        fm.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
        fm.BO.ModifiedOn = System.DateTime.Now;

        // When PBOn is set, a new Pflegebericht is requested for _bewohnerid, filled from the
        // dialog, linked to this item by GlobalID and ReferenceFrom, and attached to fm.
        if (args.PBOn)
        {
          var pbresp = await DORRIVIKApplicationSource.Application.CoreBackend.CreatePflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
          // If creating the Pflegebericht returns an error, the item is still written, just
          // without one.
          if (!pbresp.HasError)
          {
            var pb = pbresp.Payload;
            pb.BO.BewohnerID = fm.BO.BewohnerID;
            pb.BO.EreignisDatum = args.AbsetzenDate;
            pb.BO.EreignisDatum2 = args.AbsetzenDate;
            pb.BO.EreignisCode = args.EreignisTyp;
            pb.BO.MassnahmenErledigt = 1;
            pb.BO.EreignisBemerkung = args.EreignisBemerkung;
            pb.BO.ReferenceGuid = fm.BO.GlobalID;
            pb.BO.ReferenceFrom = EnumExtensions.GetStringValue(ReferenceFromEnum.FreiheitMassnahme);

            fm.Pflegebericht = pb;
          }
        }

        var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, null);

        if (resp == null || resp.HasError)
        {
          // A null response is reported with the GeneralError message, since resp?.ErrorCode is
          // then null.
          await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(resp?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
          fm.BO.Bis = oldbis;
          fm.BO.VorzeitigID = oldvabg;
          fm.BO.VorzeitigDatum = oldvabgdat;
          fm.BO.VorzeitigBemerkung = oldvabgbem;
          fm.BO.ModifiedBy = oldmodby;
          fm.BO.ModifiedOn = oldmodon;
          fm.Pflegebericht = oldpb;
          
          return;
        }
      }
    }

    /// <summary>
    /// Adds an Uberprufung detail entry from the dialog input; both dates are preset to now. The
    /// detail is added to DetailEntries before the write so it is sent with the item, and removed
    /// again if the write fails. The dialog result flag is named Choosen on this args type.
    /// </summary>
    private async void OnUberprufungCommand(Guid id)
    {
      var item = FreiheitMassnahmeList.FirstOrDefault(x => x.Item.GlobalID == id);

      if (item == null)
        return;

      var fm = item.Item;
      
      var args = new FreiheitMassnahmeDetailArgs(DateTimeOffset.Now, DateTimeOffset.Now, string.Empty, string.Empty, string.Empty);
      await RequestViewAction(args);
      if (args.Choosen)
      {
        // Created and modified stamps both use the current time and the current user's BO.ID.
        FreiheitMassnahmeDetailDefBO bo = new FreiheitMassnahmeDetailDefBO
        {
          UberprufungDatum = args.UberprufungDatum,
          NachsteUberprufungDatum = args.NachsteUberprufungDatum,
          BeteiligtePersonen = args.BeteiligtePersonen,
          WasGepruft = args.WasGepruft,
          Entscheidung = args.Entscheidung,
          IsActive = true,
          CreatedOn = DateTimeOffset.Now,
          CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID,
          ModifiedOn = DateTimeOffset.Now,
          ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID
        };

        FreiheitMassnahmeDetailBO fmd = new FreiheitMassnahmeDetailBO(bo);
        
        // add new freiheitmassnahmedetail
        fm.DetailEntries.Add(fmd);

        var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, fm, null);
        if (resp == null || resp.HasError)
        {
          await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(resp?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
          fm.DetailEntries.Remove(fmd);
          return;
        }
      }
    }

    /// <summary>
    /// Each command is enabled only when the user's access right for this view allows it and
    /// EmergencyMode is off; GoBackCommand is always disabled. The per-row flags then combine these
    /// command states with each item's own state.
    /// </summary>
    protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = false;

			AddCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
      OpenCommand.Enabled = true;
      ReiterCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !DORRIVIKApplicationSource.Application.EmergencyMode;
      DeleteCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
      VorzeitigAbsetzenCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
      UberprufungCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
      ReiterDetailCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !DORRIVIKApplicationSource.Application.EmergencyMode;
      DeleteDetailCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;

      foreach (var item in FreiheitMassnahmeList)
      {
        // An item counts as running when BO.Bis is null or later than now; for example, a Bis one
        // hour in the past makes isactive false.
        var isactive = item.Item.BO.Bis == null || item.Item.BO.Bis > DateTimeOffset.Now;
        
        // VorzeitigAbsetzenEnabled does not depend on VorzeitigAbsetzenCommand.Enabled. It
        // requires an active, still-running item that has neither VorzeitigID nor VorzeitigDatum,
        // so it can be applied at most once.
        item.VorzeitigAbsetzenEnabled = item.Item.BO.IsActive && isactive && item.Item.BO.VorzeitigID == null && item.Item.BO.VorzeitigDatum == null;
        item.ReiterEnabled = ReiterCommand.Enabled && item.Item.BO.IsActive;        
        item.DeleteEnabled = DeleteCommand.Enabled && item.Item.BO.IsActive;
        // This reads item.Item.Bis rather than BO.Bis. DateTimeOffset.MaxValue is also accepted as
        // an open end, alongside null or a future date.
        item.UberprufungEnabled = UberprufungCommand.Enabled && ((item.Item.Bis == null || item.Item.Bis == DateTimeOffset.MaxValue || item.Item.Bis > DateTimeOffset.Now) && item.Item.BO.IsActive);
      }
    }
	}
}
