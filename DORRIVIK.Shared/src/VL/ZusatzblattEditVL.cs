/*
 * Drives the edit page for one Zusatzblatt and its optional Pflegebericht entry. OnLoadDataAsync
 * reads the page parameters. In create mode it asks the backend for a new record for the
 * BewohnerID; otherwise it loads the record named by ZusatzblattID and, in edit mode, restamps it
 * and prepares its Pflegebericht. PBOn mirrors whether a Pflegebericht is attached and, outside
 * loading, attaches or removes one when toggled. OnVerifyDataAsync requires a Bemerkung and
 * OnSaveDataAsync writes through WriteZusatzblatt. OnSaveCommand navigates back only after a
 * successful save, and OnNavigatedTo leaves the page when nothing was loaded.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// Auto-generated Code-Behind class for ZusatzblattEditView
	/// </summary>
	public class ZusatzblattEditVL : DORRIVIKViewLogicBase
	{
		public ZusatzblattEditVL()
			: base()
		{
		}
			
		/// <summary>
		/// Stays 0 when BewohnerID is not a valid integer, which skips record creation in
		/// OnLoadDataAsync.
		/// </summary>
		[ViewLogicState]
		private int _bewohnerid;
		/// <summary>
		/// Filled by Guid.TryParse from ZusatzblattID; the default parameter value Guid.Empty still
		/// parses and is then passed to GetZusatzblatt.
		/// </summary>
		[ViewLogicState]
		private System.Guid _zusatzblattid = System.Guid.Empty;

		#region Overrides of ViewLogicBase
		
		protected override string ViewID
		{
			get { return "ZUSATZBLATT"; }
		}
			
		protected override void OnInitialize()
		{
			base.OnInitialize();

		}

		protected override void OnLocalBOListChanged(Type t)
		{
			base.OnLocalBOListChanged(t);
		}

		protected override void OnLocalBOChanged(object BO)
		{
			base.OnLocalBOChanged(BO);
		}

		protected override async Task OnLoadDataAsync()
		{

			await base.OnLoadDataAsync();

			// Read-only mode clears the filters so every item shows. Editable modes show only
			// active items, matching the ActiveItems source the lists are built from.
			if (IsReadOnlyMode)
			{
				EreignisList.Filter = null;
				ReiterTypList.Filter = null;

			}
			else
			{
				EreignisList.Filter = x => x.BO.IsActive;
				ReiterTypList.Filter = x => x.BO.IsActive;
			}
			
			if (IsCreateNewMode)
			{
			
				// If BewohnerID fails to parse, _bewohnerid is 0, so nothing is assigned to
				// CurrentZUSATZBLATT and OnNavigatedTo navigates back.
				int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
				if (_bewohnerid != 0)
				{
					//create new Zusatzblatt object
                    var zbl = (await Application.CoreBackend.CreateZusatzblatt(Application.CurrentAccount, Application.CurrentMandant, _bewohnerid)).Payload;

                    CurrentZUSATZBLATT = zbl;
                    // Set only after CurrentZUSATZBLATT is assigned, since the PBOn setter may
                    // read it.
                    PBOn = CurrentZUSATZBLATT.Pflegebericht != null;
				}
			

			}
			else if (Guid.TryParse(Parameters["ZusatzblattID"], out _zusatzblattid))
			{
				//load the current object in a local BO because we don't want to modify the 
				//original object coming from the cached collection view
                CurrentZUSATZBLATT = await LoadZUSATZBLATT(_zusatzblattid);

                // LoadZUSATZBLATT returns null on a backend error; then no mode handling runs and
                // PBOn keeps its value.
                if (CurrentZUSATZBLATT != null)
                {
                    if (IsEditMode)
                    {
                        CurrentZUSATZBLATT.BO.ModifiedBy = CurrentZUSATZBLATT.BO.ModifiedBy;
                        
                        CurrentZUSATZBLATT.BO.ModifiedOn = CurrentZUSATZBLATT.BO.ModifiedOn;
                        CurrentZUSATZBLATT.BO.CreatedBy = CurrentZUSATZBLATT.BO.CreatedBy;
                        CurrentZUSATZBLATT.BO.CreatedOn = CurrentZUSATZBLATT.BO.CreatedOn;
                        // The record is stamped with the current time and user here. The
                        // AcceptChanges call at the end of the method makes these stamps part of
                        // the unchanged baseline.
                        CurrentZUSATZBLATT.BO.ModifiedOn = DateTimeOffset.Now;
                        CurrentZUSATZBLATT.BO.ModifiedBy = Application.CurrentUser.ID;

                        if (CurrentZUSATZBLATT.Pflegebericht != null)
                        {
                            // The attached Pflegebericht gets a new GlobalID and ID -1. It takes
                            // the record's new modification user and time as its creation,
                            // modification and event values, and its ReferenceGuid points back at
                            // the Zusatzblatt's GlobalID.
                            CurrentZUSATZBLATT.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                            CurrentZUSATZBLATT.Pflegebericht.BO.ID = -1;

                            CurrentZUSATZBLATT.Pflegebericht.BO.CreatedOn = CurrentZUSATZBLATT.BO.ModifiedOn;
                            CurrentZUSATZBLATT.Pflegebericht.BO.CreatedBy = CurrentZUSATZBLATT.BO.ModifiedBy;
                            CurrentZUSATZBLATT.Pflegebericht.BO.ModifiedOn = CurrentZUSATZBLATT.BO.ModifiedOn;
                            CurrentZUSATZBLATT.Pflegebericht.BO.ModifiedBy = CurrentZUSATZBLATT.BO.ModifiedBy;
                            CurrentZUSATZBLATT.Pflegebericht.BO.EreignisDatum = CurrentZUSATZBLATT.BO.ModifiedOn.Value;
                            CurrentZUSATZBLATT.Pflegebericht.BO.EreignisDatum2 = CurrentZUSATZBLATT.BO.ModifiedOn.Value;
                            CurrentZUSATZBLATT.Pflegebericht.BO.ReferenceGuid = CurrentZUSATZBLATT.BO.GlobalID;
                        }
                        else
                        {
                            // A null account setting counts as false, so a Pflegebericht is
                            // created only when the setting is true. Its date falls back to now
                            // when CreatedOn is empty.
                            if (Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Zusatzblatt) ?? false)
                            {
                                CurrentZUSATZBLATT.Pflegebericht = CreatePB(CurrentZUSATZBLATT.BO.BewohnerID,
                                   (CurrentZUSATZBLATT.BO.CreatedOn.HasValue ? CurrentZUSATZBLATT.BO.CreatedOn.Value : DateTime.Now), CurrentZUSATZBLATT.BO.GlobalID, ReferenceFromEnum.Zusatzblatt);

                            }
                        }
                    }

                    if (CurrentZUSATZBLATT.Pflegebericht != null)
                        PBOn = true;
                    else
                        PBOn = false;
                }

			}
			
			// Accepting here makes OnHasChanges report only edits made on the page afterwards. The
			// null-conditional call covers a failed load or create.
			CurrentZUSATZBLATT?.AcceptChanges();
		}

		protected override bool OnHasChanges()
		{
			
			if (CurrentZUSATZBLATT != null)
			{
				// Read-only mode never reports changes, even if the BO was altered.
				if (IsEditMode || IsCreateNewMode)
					return CurrentZUSATZBLATT.IsChanged;
			}
			
			return false;
		}

		protected override void OnNavigatedTo(bool navigatedBack)
		{
			base.OnNavigatedTo(navigatedBack);
			// A failed create or load leaves CurrentZUSATZBLATT null, and later steps such as
			// verification dereference it, so the page is left at once.
			if (CurrentZUSATZBLATT == null)
			{
				NavigateBackAsync();
				return;
			}
				
		}
		
		protected override async Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();
		}

		protected override async Task<bool> OnVerifyDataAsync()
		{
			if (!await base.OnVerifyDataAsync())
				return false;

			// Only null or empty text is rejected, so a Bemerkung of spaces passes.
			// CurrentZUSATZBLATT must be non-null here.
			if (string.IsNullOrEmpty( CurrentZUSATZBLATT.BO.Bemerkung))
			{
				await ShowMessageBoxAsync(GetStringTranslation("ZusatzblattFehler", "Enter the 'Zusatzblatt' please!"), Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
				return false;
			}

			return true;
		}

		protected override async Task<bool> OnSaveDataAsync()
		{
			if (!await base.OnSaveDataAsync())
				return false;

            ServiceResponse<ZusatzblattBO> response = await Application.CoreBackend.WriteZusatzblatt(Application.CurrentAccount, Application.CurrentMandant, CurrentZUSATZBLATT);

            // On failure the BO keeps its pending changes, so OnHasChanges still reports them.
            if (response == null || response.HasError )
            {
                return false;
            }

            // Clears IsChanged, so OnHasChanges reports nothing right after a successful write.
            CurrentZUSATZBLATT.AcceptChanges();

			return true;
		}

        /// <summary>
        /// Both a null response and a backend error become null, which OnLoadDataAsync treats as
        /// nothing loaded.
        /// </summary>
        private async Task<ZusatzblattBO> LoadZUSATZBLATT(Guid zusblid)
        {
            ServiceResponse<ZusatzblattBO> result = await Application.CoreBackend.GetZusatzblatt(Application.CurrentAccount, Application.CurrentMandant, zusblid);

            if (result == null || result.HasError)
            {
                return null;
            }

            return result.Payload;

        }


        #endregion Overrides of ViewLogicBase

			
		#region State Preservation
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
		}
			
		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);
		}
			
		#endregion State Preservation
			
		#region Parameters
	
		protected override void OnInitializeParameters()
		{

			base.OnInitializeParameters();
			// These are defaults for the parameters read in OnLoadDataAsync. For example,
			// BewohnerID "0" parses to 0 and so creates nothing.
			Parameters.Add("ZusatzblattID", Guid.Empty.ToString());
			Parameters.Add("BewohnerID", "0");
			Parameters.Add("CreateNew", "0");
			Parameters.Add("EditMode", "0");

		}

		#endregion Parameters
			
		#region PageCommands
		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();
			Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
		}
		
		public PageCommand SaveCommand
		{
			// Returns null if no command was registered under this key; OnInitializeCommands
			// registers it.
			get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand"); }
		}

		#endregion PageCommands

		#region FeatureStates

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();
			 
			FeatureStates.Add(new FeatureState("PflegeberichtFS")); 

		}

		public FeatureState PflegeberichtFS
		{
			get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); }
		}
		#endregion FeatureStates
		
		#region LocalBO	
        private CollectionView<LookUpItemBO> _ereignisList;
        /// <summary>
        /// Built lazily on first access. The mode at that moment fixes its source: all ordered
        /// items in read-only mode, active items otherwise.
        /// </summary>
        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (_ereignisList == null)
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                return _ereignisList;
            }
        }

        private CollectionView<ReiterTypBO> _reiterTypList;
        /// <summary>
        /// Built lazily like EreignisList, from the ReiterTyp cache.
        /// </summary>
        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (_reiterTypList == null)
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? Application.ReiterTypCache.Ordered : Application.ReiterTypCache.ActiveItems);
                return _reiterTypList;
            }

        }

		[ViewLogicState]
        private ZusatzblattBO _currentZUSATZBLATT;
        public ZusatzblattBO CurrentZUSATZBLATT
		{
            get
            {
                return _currentZUSATZBLATT;
            }

			set
			{
                // Assigning the same value raises no PropertyChanged.
                if (value == CurrentZUSATZBLATT)
					return;
                _currentZUSATZBLATT = value;
                OnPropertyChanged("CurrentZUSATZBLATT");
			}
		}

		[ViewLogicState]
		private bool _pbOn = false;
		public bool PBOn
		{
			get
			{
				return _pbOn;
			}

			set
			{
				if (value == PBOn)
					return;

                // While AsyncLoadingInProgress is true, only the flag changes and the
                // Pflegebericht is left alone. Otherwise the old value decides: false to true
                // attaches a new Pflegebericht via CreatePB, dated from CreatedOn or now, and true
                // to false removes it. CurrentZUSATZBLATT must be non-null on this path.
                if (!AsyncLoadingInProgress)
                {
                    if (!_pbOn)
                        CurrentZUSATZBLATT.Pflegebericht = CreatePB(CurrentZUSATZBLATT.BO.BewohnerID, (CurrentZUSATZBLATT.BO.CreatedOn.HasValue ? CurrentZUSATZBLATT.BO.CreatedOn.Value : DateTime.Now), CurrentZUSATZBLATT.BO.GlobalID, ReferenceFromEnum.Zusatzblatt);
                    else
                        CurrentZUSATZBLATT.Pflegebericht = null;
                }

                _pbOn = value;
				OnPropertyChanged("PBOn");
				// Refreshes PflegeberichtFS, whose Enabled state depends on PBOn.
				EnableDisable();
			}
		}
	

		#endregion LocalBO


		#region PageCommand Implementation
		
		/// <summary>
		/// Navigates back only when SaveDataAsync reports success; on failure the page stays open
		/// with the edits.
		/// </summary>
		private async void OnSaveCommand()
		{
			if (!await SaveDataAsync())
				return;
				
			NavigateBackAsync();
		}

		#endregion PageCommand Implementation
		
		#region Enable/Disable
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = !AsyncSavingInProgress;
			// Saving needs the Insert right for ViewID "ZUSATZBLATT" in both create and edit mode.
			// It is off in emergency mode and while loading or saving.
			SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && Application.CurrentUser.GetAccessRight(ViewID).Insert && !Application.EmergencyMode;

            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;

            // A null setting counts as not hidden, so the feature stays visible by default.
            PBEreignisFS.Visible = !(Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Zusatzblatt) ?? false);

		}

		#endregion Enable/Disable

	}

}
