/*
 * Drives the page that creates or edits one SozDienst entry, which may have a linked
 * Pflegebericht. OnInitializeParameters declares the parameters that OnLoadDataAsync reads. In
 * create mode, the backend builds a new entry for BewohnerID. Otherwise the entry is loaded by
 * SozDienstID, and in edit mode it becomes a fresh copy, while a second load is kept as
 * OriginalSOZD. On save, an edit writes the original with BisDatum closed at the copy's date, then
 * writes the copy, both under one serial group ID. PBOn adds or removes the Pflegebericht and
 * refreshes the enabled states.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
	public class SozDienstEditVL : EDKMViewLogicBase
	{
		#region constructor
		public SozDienstEditVL()
		{
		}
		#endregion

		#region members
		/// <summary>
		/// Parsed from the BewohnerID parameter in create mode; 0 means parsing failed or no
		/// resident was given, and no entry is created.
		/// </summary>
		[ViewLogicState]
		int _bewohnerid;
		/// <summary>
		/// Parsed from the SozDienstID parameter, and reused to load OriginalSOZD a second time in
		/// edit mode.
		/// </summary>
		[ViewLogicState]
		Guid _id = Guid.Empty;


		/// <summary>
		/// These three views are created lazily by their getters, which keep whichever source
		/// IsReadOnlyMode selected on first access.
		/// </summary>
		CollectionView<LookUpItemBO> _ereignisList;
		CollectionView<ReiterTypBO> _reiterTypList;
		CollectionView<LookUpItemBO> _sozDienstList;

		/// <summary>
		/// The entry bound to the page; in edit mode it is a copy with a new identity rather than
		/// the stored record.
		/// </summary>
		[ViewLogicState]
		SozDienstBO _currentSOZD;
		/// <summary>
		/// Set only in edit mode; OnSaveDataAsync writes it back with BisDatum set before writing
		/// CurrentSOZD.
		/// </summary>
		[ViewLogicState]
		SozDienstBO _originalSOZD;
		/// <summary>
		/// Tracks whether CurrentSOZD carries a Pflegebericht; its setter creates or drops that
		/// report.
		/// </summary>
		[ViewLogicState]
		bool _pbOn;

		#endregion

		#region base overrides

		protected override string ViewID {
			get {
				return "SOZDIENST";
			}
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

			// Read-only mode shows inactive lookup items too, so old entries still display their
			// values; editing offers only active ones.
			if (IsReadOnlyMode)
			{
				SozDienstList.Filter = null;
				EreignisList.Filter = null;
				ReiterTypList.Filter = null;
			}
			else
			{
				SozDienstList.Filter = x => x.BO.IsActive == true;
				EreignisList.Filter = x => x.BO.IsActive == true;
				ReiterTypList.Filter = x => x.BO.IsActive == true;
			}

			if (IsCreateNewMode)
			{
				// If parsing fails, _bewohnerid stays 0, CurrentSOZD stays null, and OnNavigatedTo
				// then leaves the page.
				int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
				if (_bewohnerid != 0)
				{
					// Erzeugen eines neuen SozDienstBO mit vorregistiertem PB
					var sozdr = await EDKMApplicationSource.Application.CoreBackend.CreateSozDienst(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, _bewohnerid);
					SozDienstBO sozd = sozdr.Payload;

					CurrentSOZD = sozd;
					// PBOn follows whether the backend already attached a Pflegebericht to the new
					// entry.
					PBOn = CurrentSOZD.Pflegebericht != null;
				}
			}
			else if (Guid.TryParse(Parameters["SozDienstID"], out _id))
			{
				// LoadSOZD returns null on a failed request, in which case nothing below runs.
				CurrentSOZD = await LoadSOZD(_id);
				if (CurrentSOZD != null)
				{
					if (IsEditMode)
					{
						// A fresh GlobalID and ID -1 give the copy an identity distinct from the
						// loaded record; its stamps and SozDienstDatum restart at now.
						CurrentSOZD.BO.GlobalID = Guid.NewGuid();
						CurrentSOZD.BO.ID = -1;
						CurrentSOZD.BO.CreatedOn = DateTimeOffset.Now;
						CurrentSOZD.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
						CurrentSOZD.BO.ModifiedOn = DateTimeOffset.Now;
						CurrentSOZD.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
						CurrentSOZD.BO.SozDienstDatum = DateTimeOffset.Now;

						if (CurrentSOZD.Pflegebericht != null)
						{
							// The report copy gets the same stamps, and its event dates and
							// ReferenceGuid follow the new entry, so it points to the copy's
							// GlobalID.
							CurrentSOZD.Pflegebericht.BO.GlobalID = Guid.NewGuid();
							CurrentSOZD.Pflegebericht.BO.ID = -1;
							CurrentSOZD.Pflegebericht.BO.CreatedOn = CurrentSOZD.BO.CreatedOn;
							CurrentSOZD.Pflegebericht.BO.CreatedBy = CurrentSOZD.BO.CreatedBy;
							CurrentSOZD.Pflegebericht.BO.ModifiedOn = CurrentSOZD.BO.CreatedOn;
							CurrentSOZD.Pflegebericht.BO.ModifiedBy = CurrentSOZD.BO.CreatedBy;

							CurrentSOZD.Pflegebericht.BO.EreignisDatum = CurrentSOZD.BO.SozDienstDatum;
							CurrentSOZD.Pflegebericht.BO.EreignisDatum2 = CurrentSOZD.BO.SozDienstDatum;
							CurrentSOZD.Pflegebericht.BO.ReferenceGuid = CurrentSOZD.BO.GlobalID;
						}
						else if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.SozDienst) == true)
						{
							// When there is no report but the account settings ask for one on
							// SozDienst, a new one is created for the copy.
							CurrentSOZD.Pflegebericht = CreatePB(CurrentSOZD.BO.BewohnerID, CurrentSOZD.BO.SozDienstDatum, CurrentSOZD.BO.GlobalID, ReferenceFromEnum.SozDienst);
						}
						// This separate load supplies the record that OnSaveDataAsync closes with
						// BisDatum.
						OriginalSOZD = await LoadSOZD(_id);
					}
					if (CurrentSOZD.Pflegebericht != null)
					{
						PBOn = true;
					}
					else
					{
						PBOn = false;
					}
				}
			}
			// Accepting here, after all the edit-mode rewrites, means OnHasChanges reports only
			// the user's own edits.
			CurrentSOZD?.AcceptChanges();
		}

		protected override bool OnHasChanges()
		{
			// Read-only mode never reports changes, even if CurrentSOZD was altered.
			if (CurrentSOZD != null)
			{
				if (IsEditMode || IsCreateNewMode)
				{
					return CurrentSOZD.IsChanged;
				}
				return false;
			}
			return false;			
		}

		protected override void OnNavigatedTo(bool navigatedBack)
		{
			base.OnNavigatedTo(navigatedBack);
			if (CurrentSOZD == null)
			{
				// The result is not awaited; the method returns while navigation proceeds.
				NavigateBackAsync();
			}
		}

		protected override async Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();
		}
		protected override async Task<bool> OnVerifyDataAsync()
		{
			if (!await base.OnVerifyDataAsync())
			{
				return false;
			}

			// A null SozDienstID means no Betreuung was chosen.
			if (CurrentSOZD.BO.SozDienstID == null)
			{
				await ShowMessageBoxAsync(GetStringTranslation("SozDienstFehler","Choose 'Betreuung' please."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
				return false;
			}

			// The date is compared with the current local time, so a date one minute ahead is
			// rejected.
			if (CurrentSOZD.SozDienstDatum > DateTimeOffset.Now)
			{
				await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_NoFutureDate", "Date cannot be in the future."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
				return false;
			}
			return true;
		}

		protected override async Task<bool> OnSaveDataAsync()
		{
			if (!await base.OnSaveDataAsync())
			{
				return false;
			}

			if (IsCreateNewMode) {
				// In create mode the stamps are set at save time, replacing whatever the backend
				// put there, and the report copies them.
				CurrentSOZD.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				CurrentSOZD.BO.ModifiedOn = DateTimeOffset.Now;
				CurrentSOZD.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				CurrentSOZD.BO.CreatedOn = DateTimeOffset.Now;

				if (CurrentSOZD.Pflegebericht != null)
				{
					CurrentSOZD.Pflegebericht.BO.ModifiedBy = CurrentSOZD.BO.ModifiedBy;
					CurrentSOZD.Pflegebericht.BO.ModifiedOn = CurrentSOZD.BO.ModifiedOn;
					CurrentSOZD.Pflegebericht.BO.CreatedBy = CurrentSOZD.BO.CreatedBy;
					CurrentSOZD.Pflegebericht.BO.CreatedOn = CurrentSOZD.BO.CreatedOn;
				}
				var this_r = await EDKMApplicationSource.Application.CoreBackend.WriteSozDienst(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentSOZD);
				if (this_r == null || this_r.HasError)
				{
					// Unlike the edit branch, a failed write here returns false without a message
					// box.
					return false;
				}
				CurrentSOZD.AcceptChanges();
			}
			else if (IsEditMode)
			{
				// Both writes below pass this same saveid, derived from the original's GlobalID.
				Guid? saveid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalSOZD.GlobalID, OriginalSOZD.GlobalID);

				//alt
				OriginalSOZD.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				OriginalSOZD.BO.ModifiedOn = DateTimeOffset.Now;
				// The old entry ends where the new one starts: its BisDatum becomes the copy's
				// SozDienstDatum, which may be the load time or a date the user chose.
				OriginalSOZD.BO.BisDatum = CurrentSOZD.BO.SozDienstDatum;

				//neu
				CurrentSOZD.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				CurrentSOZD.BO.ModifiedOn = DateTimeOffset.Now;
				CurrentSOZD.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
				CurrentSOZD.BO.CreatedOn = DateTimeOffset.Now;

				if (CurrentSOZD.Pflegebericht != null)
				{
					CurrentSOZD.Pflegebericht.BO.ModifiedBy = CurrentSOZD.BO.ModifiedBy;
					CurrentSOZD.Pflegebericht.BO.ModifiedOn = CurrentSOZD.BO.ModifiedOn;
					CurrentSOZD.Pflegebericht.BO.CreatedBy = CurrentSOZD.BO.CreatedBy;
					CurrentSOZD.Pflegebericht.BO.CreatedOn = CurrentSOZD.BO.CreatedOn;
				}

				// The original is written first; if this write fails, the copy is not written. If
				// the second write fails, the original has already been sent with its new
				// BisDatum.
				var this_r = await EDKMApplicationSource.Application.CoreBackend.WriteSozDienst(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, OriginalSOZD, saveid);

				if (this_r == null || this_r.HasError)
				{
					await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(this_r?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
					return false;
				}
				this_r = await EDKMApplicationSource.Application.CoreBackend.WriteSozDienst(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentSOZD, saveid);

				if (this_r == null || this_r.HasError)
				{
					await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(this_r?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
					return false;
				}
				// Both objects are accepted only after both writes succeed, so a failure leaves
				// OnHasChanges true.
				OriginalSOZD.AcceptChanges();
				CurrentSOZD.AcceptChanges();
			}
			return true;
		}

		async Task<SozDienstBO> LoadSOZD(Guid id)
		{
			// A null response and an error response both yield null, so callers only check for
			// null.
			var sozr = await EDKMApplicationSource.Application.CoreBackend.GetSozDienst(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, id);
			if (sozr == null || sozr.HasError)
			{
				return null;
			}
			return sozr.Payload;
		}

		#endregion

		#region state handling

		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);
		}

		#endregion

		#region parameter handling

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();

			// The defaults ensure that OnLoadDataAsync always finds both keys. "0" and Guid.Empty
			// parse successfully but name no resident and no entry.
			Parameters.Add("SozDienstID", Guid.Empty.ToString());
			Parameters.Add("BewohnerID", "0");
			Parameters.Add("CreateNew", "0");
			Parameters.Add("EditMode", "0");
		}
			
		#endregion

		#region commands	

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
		}

		public PageCommand SaveCommand{
			get{
				// The command is looked up by key on each access and is null if "SaveCommand" was
				// not added.
				return Commands.FirstOrDefault(x => x.Key == "SaveCommand") as PageCommand; }}
			
		#endregion

		#region featurestates

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			FeatureStates.Add(new FeatureState("PflegeberichtFS"));
		}

		public FeatureState PflegeberichtFS {
			// Returns null if the feature state was not registered in OnInitializeFeatureStates.
			get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); }}
			
		#endregion

		#region ui bindings

		public CollectionView<LookUpItemBO> EreignisList {
			get {
				// In design mode no view is created or cached, so a later non-design access still
				// builds one.
				if (EDKMApplicationSource.IsDesignMode)
				{
					return null;
				}
				return _ereignisList ?? (_ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems));
			}
		}

		public CollectionView<ReiterTypBO> ReiterTypList {
			get {
				if (EDKMApplicationSource.IsDesignMode)
				{
					return null;
				}
				return _reiterTypList ?? (_reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.ReiterTypCache.Ordered : EDKMApplicationSource.Application.ReiterTypCache.ActiveItems));
			}
		}

		public CollectionView<LookUpItemBO> SozDienstList {
			get {
				if (EDKMApplicationSource.IsDesignMode)
				{
					return null;
				}
				return _sozDienstList ?? (_sozDienstList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SozDienst).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SozDienst).ActiveItems));
			}
		}

		public SozDienstBO CurrentSOZD {
			get {
				return _currentSOZD;
			}
			set {
				// An equal value returns early, raising no PropertyChanged and leaving the
				// Pflegebericht untouched.
				if (value == CurrentSOZD) {
					return;
				}
				_currentSOZD = value;
				OnPropertyChanged("CurrentSOZD");
			}
		}

		public SozDienstBO OriginalSOZD {
			get {
				return _originalSOZD;
			}
			set {
				if (value == OriginalSOZD) {
					return;
				}
				_originalSOZD = value;
				OnPropertyChanged("OriginalSOZD");
			}
		}

		public bool PBOn {
			get {
				return _pbOn;
			}
			set {
				if (value == PBOn) {
					return;
				}
                // Outside loading, switching from off to on builds a new report from the entry's
                // resident, date and GlobalID, and switching off removes it. During loading only
                // the flag changes.
                if (AsyncLoadingInProgress == false)
                {
                    if (!_pbOn)
                    {
                        CurrentSOZD.Pflegebericht = CreatePB(CurrentSOZD.BO.BewohnerID, CurrentSOZD.BO.SozDienstDatum, CurrentSOZD.BO.GlobalID, ReferenceFromEnum.SozDienst);
                    }
                    else
                    {
                        CurrentSOZD.Pflegebericht = null;
                    }
                }
                
				_pbOn = value;
				OnPropertyChanged("PBOn");
					// This keeps PflegeberichtFS enabled only while PBOn is true.
					EnableDisable();
				}
			}
		#endregion

		#region action handling

		async void OnSaveCommand()
		{
			// ok, save data (triggers view model to verify data first)
			await RequestViewAction(new UpdateNonbindableContentArgs());
			// SaveDataAsync is expected to run verification first; the page is left only when
			// saving succeeds.
			if (await SaveDataAsync() == false)
			{
				return;
			}
			NavigateBackAsync();
		}

		#endregion

		#region enable/disable

		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = !AsyncSavingInProgress;
			// For example, read-only mode, emergency mode or a missing Insert right each disable
			// saving.
			SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
			PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;
			// A setting that has no value yields false, so the field stays visible.
			PBEreignisFS.Visible = !EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.SozDienst).GetValueOrDefault();
		}
		#endregion
	}

}
