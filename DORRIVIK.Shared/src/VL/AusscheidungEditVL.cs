/*
 * View logic for one Ausscheidung record and its optional attached Pflegebericht, in create-new,
 * edit or read-only mode. On load it either asks the backend to create a fresh record for the
 * resident in the BewohnerID parameter, or loads the record named by AusscheidungID. In edit mode
 * the loaded copy is re-keyed as a brand-new record, and a second copy is kept in OriginalAUSSCH.
 * On save, create-new writes the record once; edit writes the original marked inactive and then
 * the new copy, both under one serial group ID. PBOn adds or removes the Pflegebericht and drives
 * the feature state, while the lookup lists are built lazily from application caches.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
	public class AusscheidungEditVL : DORRIVIKViewLogicBase
	{
		/// <summary>
		/// Also serves as the key for the access-right lookup in OnEnableDisable, where the Insert
		/// right gates SaveCommand.
		/// </summary>
		protected override string ViewID { get { return "AUSSCHEIDUNG"; } }

		/// <summary>
		/// Filled only in create-new mode from the BewohnerID parameter; a value that does not
		/// parse leaves 0, and then no record is created.
		/// </summary>
		[ViewLogicState]
		private int _bewohnerid;

		public AusscheidungEditVL() { }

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

			// Reading these properties here also builds the lists, whose source (Ordered or
			// ActiveItems) is fixed by IsReadOnlyMode at that first access. Read-only mode clears
			// the filters so every source item stays visible; the other modes show only items
			// whose BO is active.
			if(IsReadOnlyMode)
			{
				AusscheidungartList.Filter = null;
				AusscheidungbemerkungList.Filter = null;
				EreignisList.Filter = null;
				ReiterTypList.Filter = null;
			}
			else
			{
				AusscheidungartList.Filter = (x) => { return x.BO.IsActive; };
				AusscheidungbemerkungList.Filter = (x) => { return x.BO.IsActive; };
				EreignisList.Filter = (x) => { return x.BO.IsActive; };
				ReiterTypList.Filter = (x) => { return x.BO.IsActive; };
			}

			if (IsCreateNewMode)
			{
				// The default parameter "0" parses to 0 as well, so without a real resident ID
				// nothing is created here.
				int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

				if (_bewohnerid != 0)
				{
					var del = await DORRIVIKApplicationSource.Application.CoreBackend.CreateAusscheidung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant,_bewohnerid);
					CurrentAUSSCH = del.Payload;

					// PBOn just mirrors whether the new record already carries a Pflegebericht;
					// its setter adds or drops one only when no async load is in progress.
					PBOn = CurrentAUSSCH.Pflegebericht != null;
				}

				
			}
			else if (Guid.TryParse(Parameters["AusscheidungID"], out _ausschid))
			{
				// LoadAus yields null on a missing response or a backend error, which leaves
				// CurrentAUSSCH null.
				CurrentAUSSCH = await LoadAus(_ausschid);

				if(CurrentAUSSCH != null)
				{
					// Edit mode never changes the stored record in place: this copy gets a new
					// GlobalID, ID -1 and fresh creator and modifier stamps so it is saved as a
					// new record.
					if (IsEditMode)
					{
						CurrentAUSSCH.BO.GlobalID = Guid.NewGuid();
						CurrentAUSSCH.BO.ID = -1;
						CurrentAUSSCH.BO.CreatedOn = DateTimeOffset.Now;
						CurrentAUSSCH.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
						CurrentAUSSCH.BO.ModifiedOn = DateTimeOffset.Now;
						CurrentAUSSCH.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;

						// An existing Pflegebericht is re-keyed the same way, its event dates are
						// aligned with AusscheidungDatum, and its ReferenceGuid is pointed at the
						// new GlobalID so it links to the new record.
						if (CurrentAUSSCH.Pflegebericht != null)
						{
							CurrentAUSSCH.Pflegebericht.BO.GlobalID = Guid.NewGuid();
							CurrentAUSSCH.Pflegebericht.BO.ID = -1;
							CurrentAUSSCH.Pflegebericht.BO.CreatedOn = CurrentAUSSCH.BO.CreatedOn;
							CurrentAUSSCH.Pflegebericht.BO.CreatedBy = CurrentAUSSCH.BO.CreatedBy;
							CurrentAUSSCH.Pflegebericht.BO.ModifiedOn = CurrentAUSSCH.BO.CreatedOn;
							CurrentAUSSCH.Pflegebericht.BO.ModifiedBy = CurrentAUSSCH.BO.CreatedBy;
							CurrentAUSSCH.Pflegebericht.BO.EreignisDatum = CurrentAUSSCH.BO.AusscheidungDatum;
							CurrentAUSSCH.Pflegebericht.BO.EreignisDatum2 = CurrentAUSSCH.BO.AusscheidungDatum;
							CurrentAUSSCH.Pflegebericht.BO.ReferenceGuid = CurrentAUSSCH.BO.GlobalID;
						}
						else
						{
							// Without an attached Pflegebericht, the account setting for
							// Ausscheidung decides whether one is created automatically; null or
							// false creates none.
							var cSetting = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Ausscheidung);

							if (cSetting == true)
							{
								CurrentAUSSCH.Pflegebericht = CreatePB(CurrentAUSSCH.BO.BewohnerID, CurrentAUSSCH.BO.AusscheidungDatum, CurrentAUSSCH.BO.GlobalID, ReferenceFromEnum.Ausscheidung); ;
							}
						}

						// Loaded again instead of reusing CurrentAUSSCH, whose keys were just
						// replaced; this copy keeps the stored GlobalID and is later written back
						// as inactive.
						OriginalAUSSCH = await LoadAus(_ausschid);
					}



					if (CurrentAUSSCH.Pflegebericht != null)
					{
						PBOn = true;
					}
					else
					{
						PBOn = false;
					}
				}
			}

			//reset State
			CurrentAUSSCH?.AcceptChanges();
        }

		/// <summary>
		/// Reports changes only in edit or create-new mode; read-only mode or a missing record
		/// always reports none.
		/// </summary>
		protected override bool OnHasChanges()
		{
			if(CurrentAUSSCH != null)
			{
				if (IsEditMode || IsCreateNewMode)
				{
					return CurrentAUSSCH.IsChanged;
				}
			}
			return false;
		}

		protected override void OnNavigatedTo(bool navigatedBack)
		{
			base.OnNavigatedTo(navigatedBack);

			// A record that failed to load or was never created sends the user back instead of
			// showing an empty page.
			if (CurrentAUSSCH == null) { NavigateBackAsync(); return; }
		}

		protected override async Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();
		}

		protected override async Task<bool> OnVerifyDataAsync()
		{
			if (!await base.OnVerifyDataAsync()) return false;

			// Compared with the current local time, so any date later than the moment of saving is
			// rejected.
			if(CurrentAUSSCH.BO.AusscheidungDatum> DateTimeOffset.Now)
			{
				await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_NoFutureDate", "Date cannot be in the future."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
				return false;
			}

			// A type must be chosen; the remaining fields are not checked here.
			if(!CurrentAUSSCH.BO.AusscheidungartID.HasValue)
			{
				await ShowMessageBoxAsync(GetStringTranslation("AusscheidungArtFehler", "Choose 'Ausscheidungsart' please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
				return false;
			}

			
			return true;
		}

		protected override async Task<bool> OnSaveDataAsync()
		{
			if (!(await base.OnSaveDataAsync())) return false;


			if (IsCreateNewMode)
			{

				// Stamps are set again at save time, replacing the ones set when the record was
				// loaded or created.
				CurrentAUSSCH.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				CurrentAUSSCH.BO.ModifiedOn = DateTimeOffset.Now;

				CurrentAUSSCH.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				CurrentAUSSCH.BO.CreatedOn = DateTimeOffset.Now;

				if (CurrentAUSSCH.Pflegebericht != null)
				{
					// The Pflegebericht receives exactly the same user and timestamps as the
					// Ausscheidung it belongs to.
					CurrentAUSSCH.Pflegebericht.BO.ModifiedBy = CurrentAUSSCH.BO.ModifiedBy;
					CurrentAUSSCH.Pflegebericht.BO.ModifiedOn = CurrentAUSSCH.BO.ModifiedOn;
					CurrentAUSSCH.Pflegebericht.BO.CreatedBy = CurrentAUSSCH.BO.CreatedBy;
					CurrentAUSSCH.Pflegebericht.BO.CreatedOn = CurrentAUSSCH.BO.CreatedOn;
				}

				// No serial group ID is passed for a new record; on failure the method returns
				// false without showing a message.
				var createres = await DORRIVIKApplicationSource.Application.CoreBackend.WriteAusscheidung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentAUSSCH, null);


				if (createres == null || createres.HasError)
				{
					return false;
				}

				// Clears change tracking so OnHasChanges reports false after a successful save.
				CurrentAUSSCH.AcceptChanges();

				
				
			}
			else if (IsEditMode)
			{
				// Both writes below pass this one ID, derived from the original's GlobalID.
				var saveid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalAUSSCH.GlobalID, OriginalAUSSCH.GlobalID);

				// The original is kept but deactivated, so an edit leaves an inactive old record
				// and an active new one.
				OriginalAUSSCH.BO.IsActive = false;
				OriginalAUSSCH.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				OriginalAUSSCH.BO.ModifiedOn = DateTimeOffset.Now;


				CurrentAUSSCH.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				CurrentAUSSCH.BO.ModifiedOn = DateTimeOffset.Now;

				CurrentAUSSCH.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				CurrentAUSSCH.BO.CreatedOn = DateTimeOffset.Now;

				if(CurrentAUSSCH.Pflegebericht != null)
				{
					CurrentAUSSCH.Pflegebericht.BO.ModifiedBy = CurrentAUSSCH.BO.ModifiedBy;
					CurrentAUSSCH.Pflegebericht.BO.ModifiedOn = CurrentAUSSCH.BO.ModifiedOn;
					CurrentAUSSCH.Pflegebericht.BO.CreatedBy = CurrentAUSSCH.BO.CreatedBy;
					CurrentAUSSCH.Pflegebericht.BO.CreatedOn = CurrentAUSSCH.BO.CreatedOn;
				}

				// The deactivation is written first; if it fails, the new copy is never written. A
				// null response is reported as GeneralError.
				var deactivateres = await DORRIVIKApplicationSource.Application.CoreBackend.WriteAusscheidung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalAUSSCH, saveid);

				if (deactivateres == null || deactivateres.HasError)
				{
					await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(deactivateres?.ErrorCode ?? Backend.ServiceErrorCodeEnum.GeneralError), String.Empty);
					return false;
				}
				else
				{
					var createres = await DORRIVIKApplicationSource.Application.CoreBackend.WriteAusscheidung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentAUSSCH, saveid);

					if (createres == null || createres.HasError)
					{
						await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(createres?.ErrorCode ?? Backend.ServiceErrorCodeEnum.GeneralError), String.Empty);
						return false;
					}
				}

				// Change tracking is reset on both objects only after both writes have succeeded.
				OriginalAUSSCH.AcceptChanges();
				CurrentAUSSCH.AcceptChanges();
			}
			

			return true;
		}

		/// <summary>
		/// Returns the payload, or null on a null response or an error, without showing any
		/// message.
		/// </summary>
		private async Task <AusscheidungBO> LoadAus(Guid id)
		{
			var resp = await DORRIVIKApplicationSource.Application.CoreBackend.GetAusscheidung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, id);

			if (resp == null) return null;

			if (resp.HasError)
			{
				return null;
			}
			else
			{
				return resp.Payload;
			}

		}

		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);
		}

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();

			// Defaults of Guid.Empty and 0 mean that a missing parameter leads to no record rather
			// than to a parse failure.
			Parameters.Add("AusscheidungID", Guid.Empty.ToString());
			Parameters.Add("BewohnerID", 0.ToString());
			Parameters.Add("CreateNew", "0");
			Parameters.Add("EditMode", "0");
		}

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();
			Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
		}

		/// <summary>
		/// Looked up by key on every read, so it depends on OnInitializeCommands having added the
		/// command.
		/// </summary>
		public PageCommand SaveCommand { get { return (PageCommand)Commands.FirstOrDefault((x) => { return x.Key == "SaveCommand"; }); } }

		private CollectionView<LookUpItemBO> _ereignisList;
		public CollectionView<LookUpItemBO> EreignisList
		{
			get
			{
				// Returns null in design mode so no application cache is touched there.
				if (DORRIVIKApplicationSource.IsDesignMode) return null;

				if (_ereignisList == null)
				{
					// Built once; a later change of IsReadOnlyMode does not rebuild the list with
					// the other source.
					_ereignisList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered);
				}

				return _ereignisList;
			}
		}

		private CollectionView<ReiterTypBO> _reiterTypList;
		public CollectionView<ReiterTypBO> ReiterTypList
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) return null;

				if (_reiterTypList == null)
				{
					_reiterTypList = new CollectionView<ReiterTypBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems : DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered);
				}

				return _reiterTypList;
			}
		}

		private CollectionView<LookUpItemBO> _ausscheidungartList;
		public CollectionView<LookUpItemBO> AusscheidungartList
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) return null;

				if (_ausscheidungartList == null)
				{
					_ausscheidungartList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ausscheidungart).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ausscheidungart).Ordered);
				}

				return _ausscheidungartList;
			}
		}

		private CollectionView<LookUpItemBO> _ausscheidungbemerkungList;
		public CollectionView<LookUpItemBO> AusscheidungbemerkungList
		{
			get
			{

				// Unlike the other three lists, there is no design-mode check here.
				if (_ausscheidungbemerkungList == null)
				{
					_ausscheidungbemerkungList = new CollectionView<LookUpItemBO>(!IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ausscheidungbemerkung).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ausscheidungbemerkung).Ordered);
				}

				return _ausscheidungbemerkungList;
			}
		}




		[ViewLogicState]
		private AusscheidungBO _currentAUSSCH;
		public AusscheidungBO CurrentAUSSCH
		{
			get { return _currentAUSSCH; }
			set
			{
				// Skips the change notification when the same value is assigned again.
				if (value == _currentAUSSCH) return;

				_currentAUSSCH = value;
				OnPropertyChanged("CurrentAUSSCH");
			}
		}

		private AusscheidungBO _originalAUSSCH;
		public AusscheidungBO OriginalAUSSCH
		{
			get { return _originalAUSSCH; }
			set
			{
				if (value == _originalAUSSCH)return;

				_originalAUSSCH = value;
				OnPropertyChanged("OriginalAUSSCH");
			}
		}

		[ViewLogicState]
		private bool _pbOn;
		public bool PBOn
		{
			get { return _pbOn; }
			set
			{
				if (value == PBOn) return;

				// Outside a load, turning the flag on (the old value is false) creates a
				// Pflegebericht tied to the record's resident, date and GlobalID, and turning it
				// off discards the attached one. During a load only the flag changes.
				if (!AsyncLoadingInProgress)
				{
					if (!_pbOn)
					{
						CurrentAUSSCH.Pflegebericht = CreatePB(CurrentAUSSCH.BO.BewohnerID, CurrentAUSSCH.BO.AusscheidungDatum, CurrentAUSSCH.BO.GlobalID, ReferenceFromEnum.Ausscheidung);
					}
					else
					{
						CurrentAUSSCH.Pflegebericht = null;
					}
				}

				_pbOn = value;
				OnPropertyChanged("PBOn");
				// Re-evaluates PflegeberichtFS, which depends on PBOn.
				EnableDisable();
			}
		}

		/// <summary>
		/// Parsed from the AusscheidungID parameter and used for both loads in edit mode.
		/// </summary>
		[ViewLogicState]
		private Guid _ausschid = Guid.Empty;

		/// <summary>
		/// Navigates back only when SaveDataAsync reports success; on failure the page stays open.
		/// </summary>
		private async void OnSaveCommand()
		{
			if (!await SaveDataAsync()) return;

			NavigateBackAsync();
		}

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			FeatureStates.Add(new FeatureState("PflegeberichtFS"));
		}

		public FeatureState PflegeberichtFS { get { return FeatureStates.FirstOrDefault((x) => { return x.FeatureName == "PflegeberichtFS"; }); } }

		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = !AsyncSavingInProgress;
			// Saving needs the Insert right for ViewID in both create-new and edit mode, and is
			// always off in emergency mode.
			SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
			PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;
			// A missing account setting counts as not hidden, so the feature is visible.
			PBEreignisFS.Visible = !DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Ausscheidung).GetValueOrDefault();
		}
	}
}
