/*
 * Shows and manages the list of MatErfBO records for the BewohnerID page parameter.
 * OnLoadDataAsync fills MatErfList from the backend, and list-change notifications and refreshes
 * later resync it in place through RefreshMatErfs on the UI task scheduler. FilteredMatErfList
 * wraps MatErfList, and each new FullTextSearch value rebuilds its filter and sort key. The Guid
 * commands find a record by GlobalID in MatErfList, then either navigate to the edit view or
 * change its ReiterTypID or active flag through WriteMatErf and merge the server's reply.
 * OnEnableDisable sets the command flags from the user's access rights and emergency mode, then
 * copies them onto every list item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DORRIVIK.Shared.WebQueue;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.ObjectModel;

namespace DORRIVIK.Shared.VL 
{
	public class MatErfVL : DORRIVIKViewLogicBase
	{	
		/// <summary>
		/// Parsed again from the BewohnerID parameter on every load and refresh, and becomes 0 when
		/// parsing fails because Int32.TryParse writes 0 on failure. It feeds both the backend
		/// query and the add navigation.
		/// </summary>
		public int _bewohnerid = 0;

		#region collections

		public ObservableCollection<MatErfBO> _matErfList = new ObservableCollection<MatErfBO>();

		/// <summary>
		/// Created lazily on the first read of FilteredMatErfList, wrapping whichever MatErfList
		/// instance exists at that moment.
		/// </summary>
		private CollectionView<MatErfBO> _filteredMatErfList = null;
		/// <summary>
		/// Guards the lazy creation so that concurrent first reads share a single view.
		/// </summary>
		private object _filteredMatErfList_lock = new object();

		/// <summary>
		/// Public backing field of CurrentME; assigning it directly skips the change notification.
		/// </summary>
		public MatErfBO _currentME;
		#endregion

		#region state

		[ViewLogicState]
		private string _fullTextSearch = string.Empty;

		#endregion

		#region constructor

		public MatErfVL ()
		{
		}

		#endregion

		#region DORRIVIKViewLogicBase overrides

		protected override string ViewID {
			get {
				return "MATERIALERFASSUNG";
			}
		}

		protected override int? BewohnerID {
			get {
				return _bewohnerid;
			}
		}

		protected override EnumDokumentKategorie? ExtDokumenteKategorie {
			get {
				return EnumDokumentKategorie.MaterialErfassung;  
			}
		}
 

		/// <summary>
		/// Any reported change to the local MatErfBO list triggers a full reload through
		/// LongActionAsync; other types are handled by the base only.
		/// </summary>
		protected override void OnLocalBOListChanged (Type t)
		{
			base.OnLocalBOListChanged (t);

			if (t == typeof(MatErfBO)) {

				LongActionAsync (this.RefreshMatErfs);

			}
		}

		/// <summary>
		/// A single changed MatErfBO is merged into the list entry with the same GlobalID. If no
		/// entry matches, the ?. makes this a no-op, so new records only appear after a list
		/// reload.
		/// </summary>
		protected override void OnLocalBOChanged (object BO)
		{
			base.OnLocalBOChanged (BO);

			if (BO == null)
				return;

			if (BO.GetType () == typeof(MatErfBO) && (BO != null)) {
				
				MatErfBO changed = (BO as MatErfBO);

				MatErfList.FirstOrDefault (x => x.GlobalID == changed.GlobalID)?.BO.Merge (changed.BO);


			}


		}

		/// <summary>
		/// Clears the list before loading so that no stale items remain. The backend result is
		/// appended in the order LoadMatErfList returns it, and a failed request leaves the list
		/// empty.
		/// </summary>
		protected async override Task OnLoadDataAsync ()
		{
			await base.OnLoadDataAsync();
				
			Int32.TryParse(Parameters[ "BewohnerID" ], out _bewohnerid );

			MatErfList.Clear();

			var list = await LoadMatErfList( _bewohnerid );

			if (list == null)
				return;

			foreach (var o in list )
			{
				MatErfList.Add( o );
			}
		}


		/// <summary>
		/// Unlike the initial load, a refresh keeps the existing item objects and syncs them rather
		/// than clearing the list.
		/// </summary>
		protected async override Task OnRefreshDataAsync() 
		{
			await base.OnRefreshDataAsync();

			Int32.TryParse(Parameters[ "BewohnerID" ], out _bewohnerid );

			await RefreshMatErfs();
		}

		/// <summary>
		/// Fetches the list again and syncs MatErfList in place on the UI scheduler, keyed by
		/// GlobalID, with a merge step and a comparer. The returned task is the continuation
		/// itself, so awaiting it also waits for the sync.
		/// </summary>
		protected Task RefreshMatErfs()
		{
			return LoadMatErfList( _bewohnerid )
						.ContinueWith( t => {

							// Captured before the sync so the selection can be checked against the
							// list afterwards.
							var tmpitem = CurrentME;

							// A faulted load or an error response leaves the list untouched;
							// checking IsFaulted first keeps t.Result from throwing.
							if (t.IsFaulted || t.Result == null)
								return;

							List<MatErfBO> list = t.Result;

							MatErfList.SyncList (list, x => x.GlobalID, 
												(target, source) => {

													// Newer server data wins. For example, a local
													// ModifiedOn of 10:00 and a fetched 10:05 merges,
													// while an equal or older fetched copy is ignored.
													if (target.BO.ModifiedOn < source.BO.ModifiedOn)
													{
														target.BO.Merge (source.BO);
													}

												},
								(item1, item2) => { 
									// Returns -1 when item1 is later, so later MatErfDatum values
									// sort first: dates of the 3rd and the 1st give the 3rd ahead.
									if (item1.BO.MatErfDatum > item2.BO.MatErfDatum)
										return -1;
									else if (item1.BO.MatErfDatum < item2.BO.MatErfDatum)
										return 1;
									else
										return 0;
								}
							);

							// If the selected item is no longer in the list after the sync, the
							// selection moves to the first entry, or to null when the list is
							// empty. A selection that was already null stays null.
							if ((tmpitem != null) && (MatErfList.FirstOrDefault(x => x == tmpitem) == null))
								CurrentME = MatErfList.FirstOrDefault();


						}, DORRIVIKApplicationSource.Application.UITaskScheduler);

		}

		/// <summary>
		/// Queries the backend for the current account and mandant. Returns null on a null or error
		/// response; otherwise it returns a new list sorted by MatErfDatum, latest first.
		/// </summary>
		public async Task<List<MatErfBO>> LoadMatErfList(int bewohnerid)
		{
			ServiceResponse<List<MatErfBO>> r = await DORRIVIKApplicationSource.Application.CoreBackend.GetMatErfList(DORRIVIKApplicationSource.Application.CurrentAccount,

																				DORRIVIKApplicationSource.Application.CurrentMandant,

																				bewohnerid, 
			                                                                    true);

			if ((r == null) || (r.HasError)) return null;

			return new List<MatErfBO>(r.Payload.OrderByDescending(x => x.BO.MatErfDatum));
		}


		/// <summary>
		/// Stores only the GlobalID of the selection under CurrentItem, and writes nothing when no
		/// item is selected.
		/// </summary>
		public override void OnSaveState (IDictionary<string, object> storage)
		{
			base.OnSaveState (storage);

			if (CurrentME != null)
				storage.Set ("CurrentItem", CurrentME.GlobalID);
		}

		public override void OnLoadState (IDictionary<string, object> storage)
		{
			base.OnLoadState (storage);


			// Restores the selection by matching the stored GlobalID against the list as it is
			// now. If no item matches, CurrentME becomes null.
			CurrentME = MatErfList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));

		}

		protected override void OnInitializeParameters ()
		{
			base.OnInitializeParameters ();

			// Registers BewohnerID with the default "0"; load and refresh read it back through
			// Parameters.
			Parameters.Add ("BewohnerID", "0");
		
		}

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			// These keys must match the ones the command properties below look up.
			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
			Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
			Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
			Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
			Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));




		}

		/// <summary>
		/// Finds the command by key on every read. The cast assumes the same command type that
		/// OnInitializeCommands registered.
		/// </summary>
		public PageCommand AddCommand
		{
			get
			{
				return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand");
			}
		}

		public PageCommand<Guid> OpenCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand");
			}
		}

		public PageCommand<Guid> EditCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand");
			}
		}

		public PageCommand<Guid> ReiterCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "ReiterCommand");
			}
		}

		public PageCommand<Guid> DeleteCommand
		{
			get
			{
				return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand");
			}
		}

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			// Registered by name; ImportNewMediaFS finds it again by that same string.
			FeatureStates.Add(new FeatureState("ImportNewMediaFS"));

		}

		public FeatureState ImportNewMediaFS
		{
			get
			{
				return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS");
			}
		}

		#endregion

		#region BO Collections
 
		public ObservableCollection<MatErfBO> MatErfList
		{
			get
			{
				return _matErfList;
			}
			// Ignores the same instance, so a change notification is raised only on a real
			// replacement.
			protected set
			{
				if (value == MatErfList)
					return;

				_matErfList = value;

				OnPropertyChanged("MatErfList");
			}
		}
 
		public CollectionView<MatErfBO> FilteredMatErfList
		{
			get
			{
				// The lock makes creation happen at most once even if the first reads race.
				lock (_filteredMatErfList_lock)
				{
					if (_filteredMatErfList == null)
						_filteredMatErfList = new CollectionView<MatErfBO>(MatErfList);

					return _filteredMatErfList;
				}
			}
		}
 
 
		#endregion

		#region BO Selection


        public string FullTextSearch
        {
            get
            {
                return _fullTextSearch;
            }
            set
            {

                // New text is ignored while Status is Loading. An unchanged value neither notifies
                // nor rebuilds the filter.
                if (String.Equals(value, FullTextSearch) || (this.Status == EnumViewLogicState.Loading))
                    return;

                _fullTextSearch = value;

                OnPropertyChanged("FullTextSearch");

                UpdateFilter();
            }
        }


		public MatErfBO CurrentME
		{
			get
			{
				return _currentME;
			}
			set
			{
				// Uses reference comparison, so assigning the same object does not raise CurrentME
				// again.
				if (value == CurrentME)
					return;

				_currentME = value;

				OnPropertyChanged("CurrentME");
			}

		}

        /// <summary>
        /// With empty or null search text, every item passes. Otherwise an item passes when its
        /// Material's Bezeichnung or its own Bemerkung contains the text, ignoring case; for
        /// example, "Ab" matches a Bemerkung of "tab". Items with a null Material and an empty
        /// Bemerkung fail.
        /// </summary>
        private void UpdateFilter()
        {

	        // Lowered once here and captured by the predicate, so it is not recomputed for every
	        // item.
	        string fulltextsearch = FullTextSearch?.ToLower();

	        Predicate<MatErfBO> fulltextcond = (b) => { return true; };

            if (!string.IsNullOrEmpty(FullTextSearch))
            {
				
				fulltextcond = (b) => {

	                if ((b.Material != null) && (!string.IsNullOrEmpty(b.Material.BO.Bezeichnung)) 
	                    && b.Material.BO.Bezeichnung.ToLower().Contains(fulltextsearch))
		                return true;


	                if ((!string.IsNullOrEmpty(b.BO.Bemerkung))
	                    && b.BO.Bemerkung.ToLower().Contains(fulltextsearch))
		                return true;


	                return false;
					};
			}

            FilteredMatErfList.Filter = (b) =>
            {
				return fulltextcond(b);
            };

			// The sort key is set on every rebuild, together with Reverse.
			FilteredMatErfList.OrderBy = (b) => (IComparable)b.MatErfDatum;

			FilteredMatErfList.Reverse = true;
        }

		#endregion


		#region PageCommands

		/// <summary>
		/// Opens the edit view in create mode with the current BewohnerID; the selection is left
		/// unchanged.
		/// </summary>
		public void OnAddCommand()
		{
			NavigateToAsync("MATERIALERFASSUNG_EDIT", PrepareParams("BewohnerID", _bewohnerid, 
			                                                        "CreateNew", "1"));		

		}

		/// <summary>
		/// Unknown ids are ignored. Otherwise the record is selected and the edit view opens with
		/// only its MatErfID.
		/// </summary>
		private void OnOpenCommand(Guid id)
		{
			MatErfBO bo = MatErfList.FirstOrDefault(x => x.GlobalID == id);

			if (bo == null)
				return;

			CurrentME = bo;

			NavigateToAsync("MATERIALERFASSUNG_EDIT", PrepareParams("MatErfID", bo.GlobalID));		
		}

		/// <summary>
		/// Same as open, but also passes EditMode=1.
		/// </summary>
		public void OnEditCommand(Guid id)
		{
			MatErfBO bo = MatErfList.FirstOrDefault(x => x.GlobalID == id);

			if (bo == null)
				return;

			CurrentME = bo;

			NavigateToAsync("MATERIALERFASSUNG_EDIT", PrepareParams("MatErfID", bo.GlobalID,
			                                                        "EditMode", "1"));		
		}

		/// <summary>
		/// Asks the view to choose a ReiterTypID, starting from the current one. A chosen non-null
		/// value is written; a chosen null clears the value after a yes/no confirmation, and does
		/// nothing when the value is already null. On success the item is merged with the server's
		/// reply.
		/// </summary>
		private async void OnReiterCommand(Guid id)
		{
			MatErfBO item = MatErfList.FirstOrDefault(x => x.GlobalID == id);

			if (item == null)
				return;

			
			var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);

			await this.RequestViewAction(args);
			
			if( args.Chosen )
			{
				if (args.ReiterTypID != null)
				{
					// The id the web queue gives for this item's GlobalID is sent along with the
					// write.
					Guid? serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID( item.GlobalID, item.GlobalID );

					// Set on the local item before the write so that the request carries the new
					// value.
					item.BO.ReiterTypID = args.ReiterTypID;

					var r = await DORRIVIKApplicationSource.Application.CoreBackend.WriteMatErf(DORRIVIKApplicationSource.Application.CurrentAccount,
																				DORRIVIKApplicationSource.Application.CurrentMandant,
																				item,
					                                                            serialgroupid );
					if ((r == null) || (r.HasError))
						return;

					// Takes over the fields the server returns for the written record.
					item.BO.Merge(r.Payload.BO);

				}
				else
				{
					if (item.BO.ReiterTypID == null)
						return;

					// Any answer other than Yes stops the method before anything changes.
					if (await this.ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"),
						string.Empty,
						MessageButton.YesNo) != MessageResult.Yes)
						return;

					Guid? serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID( item.GlobalID, item.GlobalID );

					item.BO.ReiterTypID = null;

					var r = await DORRIVIKApplicationSource.Application.CoreBackend.WriteMatErf(DORRIVIKApplicationSource.Application.CurrentAccount,
						DORRIVIKApplicationSource.Application.CurrentMandant,
						item,
						serialgroupid );
					if ((r == null) || (r.HasError))
						return;

					item.BO.Merge(r.Payload.BO);

				}
				
			}

 			// Reapplies the command flags to the items after the change.
 			EnableDisable();
			
		}

		/// <summary>
		/// Asks for a remark, then marks the record inactive instead of removing it on the server.
		/// LoschBemerkung is built as the local time in G format, the user's Kuerzel2 and the
		/// remark, separated by spaces. Only a successful write removes the item from the list.
		/// </summary>
		private async void OnDeleteCommand(Guid id)
		{

			MatErfBO item = MatErfList.FirstOrDefault(x => x.GlobalID == id);

			if (item == null)
				return;


			var args = new BrowseLoschBemerkungArgs(string.Empty);

			await this.RequestViewAction(args);

			if (args.Chosen)
			{

				item.BO.IsActive = false;
				item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				// A fresh ModifiedOn lets this version win the newer-wins merge in RefreshMatErfs.
				item.BO.ModifiedOn = DateTime.Now; 
				item.BO.LoschBemerkung =	string.Format("{0:G} {1} {2}",
				                                                        DateTimeOffset.Now.LocalDateTime,
				                                                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2,
				                                                        args.Bemerkung); 

				Guid? serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID( item.GlobalID, item.GlobalID );

				var r = await DORRIVIKApplicationSource.Application.CoreBackend.WriteMatErf(DORRIVIKApplicationSource.Application.CurrentAccount,
					DORRIVIKApplicationSource.Application.CurrentMandant,
					item,
					serialgroupid );
				if ((r == null) || (r.HasError))
					return;


				MatErfList.Remove(item);
				

			}
			else
			{
				return;
			}

			EnableDisable();
		}
		#endregion


		/// <summary>
		/// GoBack is disabled and Open is enabled. Add needs Insert, Edit and Delete need Update,
		/// and Reiter needs Reiterset, each also with emergency mode off. For example, a user with
		/// Update in emergency mode gets Edit and Delete disabled.
		/// </summary>
		protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

	        GoBackCommand.Enabled = false;

            AddCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            OpenCommand.Enabled = true;


            EditCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;

            ReiterCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !DORRIVIKApplicationSource.Application.EmergencyMode;
            DeleteCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;

			// Copies the flags onto each item so that per-row actions follow the same rights.
			foreach (var o in MatErfList)
			{
				o.EditEnabled = this.EditCommand.Enabled;
				o.ReiterEnabled = this.ReiterCommand.Enabled;
				o.DeleteEnabled = this.DeleteCommand.Enabled;
			}


        }

	}
}
