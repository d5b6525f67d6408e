/*
 * View logic for creating, viewing and versioning one pain protocol (SchmerzprotBO) with its
 * optional linked nursing report (Pflegebericht). OnLoadDataAsync reads the Parameters contract
 * set up in OnInitializeParameters. Create mode asks the backend for a new record for a resident.
 * Other modes load an existing record by GUID; edit mode turns the loaded copy into a new version
 * and fetches the predecessor a second time into OriginalSCHMPROT. OnVerifyDataAsync and
 * OnSaveDataAsync then check the record and write it back, and in edit mode they first close the
 * predecessor. PBOn, the lookup lists and OnEnableDisable share the mode flags and loading/saving
 * state to decide what the UI may change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
   /// <summary>
   /// Represents a VL that can be created and displayed
   /// </summary>
   public class SchmerzprotEditVL : DORRIVIKViewLogicBase
   {
      /// <summary>
      /// Resident the new record is created for, filled by the TryParse in create mode and kept
      /// across state saves.
      /// </summary>
      [ViewLogicState]
      private Int32 _bewohnerid;
      /// <summary>
      /// Lazily built lookup views, created on first property access and then reused.
      /// </summary>
      private CollectionView<LookUpItemBO> _ereignisList;
      private CollectionView<ReiterTypBO> _reiterTypList;
      private CollectionView<LookUpItemBO> _hauptschmerzList;
      private CollectionView<LookUpItemBO> _schmerzauslList;
      private CollectionView<LookUpItemBO> _schmerzlindList;
      /// <summary>
      /// Record being shown or edited; in edit mode it is the new version, not the stored one.
      /// </summary>
      [ViewLogicState]
      private SchmerzprotBO _currentSCHMPROT;
      /// <summary>
      /// Only set in edit mode: the stored predecessor, whose GultigBis is set when the new version
      /// is saved.
      /// </summary>
      [ViewLogicState]
      private SchmerzprotBO _originalSCHMPROT;
      /// <summary>
      /// Mirrors whether CurrentSCHMPROT has a Pflegebericht attached.
      /// </summary>
      [ViewLogicState]
      private Boolean _pbOn;
      /// <summary>
      /// Receives the parsed SchmerzprotID parameter; it stays Guid.Empty until a parse succeeds.
      /// </summary>
      [ViewLogicState]
      private Guid _schmprotid=Guid.Empty;


      /// <summary>
      /// Creates a new instance of the view's view logic
      /// </summary>
      public SchmerzprotEditVL()
         : base()
      {
      }

      /// <summary>
      /// Returns the ID for this view logic
      /// </summary>
      protected override String ViewID { get { return "SCHMERZPROTOKOLL"; } }

      /// <summary>
      /// Occurs when core details are about to be initialized
      /// </summary>
      protected override void OnInitialize()
      {
         base.OnInitialize();
      }

      protected override void OnLocalBOListChanged(Type t)
      {
         base.OnLocalBOListChanged(t);
      }

      protected override void OnLocalBOChanged(Object BO)
      {
         base.OnLocalBOChanged(BO);
      }

      /// <summary>
      /// Occurs when data is going to be loaded
      /// </summary>
      protected async override Task OnLoadDataAsync()
      {
         await base.OnLoadDataAsync();

         // Read-only mode shows all entries so that inactive values already stored on the record
         // still display; the editing modes offer only active ones.
         if (IsReadOnlyMode)
         {
            this.HauptschmerzList.Filter = null;
            this.SchmerzauslList.Filter = null;
            this.SchmerzlindList.Filter = null;
            this.EreignisList.Filter = null;
            this.ReiterTypList.Filter = null;
         }
         else
         {
            this.HauptschmerzList.Filter = (x) => x.BO.IsActive;
            this.SchmerzauslList.Filter = (x) => x.BO.IsActive;
            this.SchmerzlindList.Filter = (x) => x.BO.IsActive;
            this.EreignisList.Filter = (x) => x.BO.IsActive;
            this.ReiterTypList.Filter = (x) => x.BO.IsActive;
         }

         if (IsCreateNewMode)
         {
            // A missing or non-numeric BewohnerID leaves _bewohnerid at 0, so nothing is created
            // and CurrentSCHMPROT stays null.
            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            if (_bewohnerid != 0)
            {
               var schmprot = (await DORRIVIKApplicationSource.Application.CoreBackend.CreateSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid)).Payload;
               CurrentSCHMPROT = schmprot;
               // The backend may return the new record with a Pflegebericht already attached; PBOn
               // follows that result.
               PBOn = CurrentSCHMPROT.Pflegebericht != null;
            }
         }
         else
         {
            if (Guid.TryParse(Parameters["SchmerzprotID"], out _schmprotid))
            {
               CurrentSCHMPROT = await this.LoadSCHMPROT(_schmprotid);

               if (CurrentSCHMPROT != null)
               {
                  // Edit mode keeps the loaded content but makes it a new record: fresh GlobalID,
                  // ID -1, current user and time, date now and an open GultigBis. Outside edit
                  // mode, a new Pflegebericht is attached when the account's GetPBEintrag setting
                  // for Schmerzprot is true.
                  if (IsEditMode)
                  {
                     CurrentSCHMPROT.BO.GlobalID = System.Guid.NewGuid();
                     CurrentSCHMPROT.BO.ID = -1;
                     CurrentSCHMPROT.BO.CreatedOn = System.DateTimeOffset.Now;
                     CurrentSCHMPROT.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                     CurrentSCHMPROT.BO.ModifiedOn = System.DateTimeOffset.Now;
                     CurrentSCHMPROT.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                     CurrentSCHMPROT.BO.SchmerzprotDatum = System.DateTimeOffset.Now;
                     CurrentSCHMPROT.BO.GultigBis = null;

                     // The attached report is turned into a new record as well, takes the new
                     // version's audit data and date, and points its ReferenceGuid at the new
                     // GlobalID.
                     if (CurrentSCHMPROT.Pflegebericht != null)
                     {
                        CurrentSCHMPROT.Pflegebericht.BO.GlobalID = System.Guid.NewGuid();
                        CurrentSCHMPROT.Pflegebericht.BO.ID = -1;
                        CurrentSCHMPROT.Pflegebericht.BO.CreatedOn = CurrentSCHMPROT.BO.CreatedOn;
                        CurrentSCHMPROT.Pflegebericht.BO.CreatedBy = CurrentSCHMPROT.BO.CreatedBy;
                        CurrentSCHMPROT.Pflegebericht.BO.ModifiedOn = CurrentSCHMPROT.BO.CreatedOn;
                        CurrentSCHMPROT.Pflegebericht.BO.ModifiedBy = CurrentSCHMPROT.BO.CreatedBy;
                        CurrentSCHMPROT.Pflegebericht.BO.EreignisDatum = CurrentSCHMPROT.BO.SchmerzprotDatum;
                        CurrentSCHMPROT.Pflegebericht.BO.EreignisDatum2 = CurrentSCHMPROT.BO.SchmerzprotDatum;
                        CurrentSCHMPROT.Pflegebericht.BO.ReferenceGuid = CurrentSCHMPROT.BO.GlobalID;
                     }

                     // A second fetch of the same ID supplies the stored predecessor, because
                     // CurrentSCHMPROT has already been rewritten above.
                     OriginalSCHMPROT = await this.LoadSCHMPROT(_schmprotid);
                  }
                  else if(DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Schmerzprot).GetValueOrDefault())
                     CurrentSCHMPROT.Pflegebericht = CreatePB(CurrentSCHMPROT.BO.BewohnerID,CurrentSCHMPROT.BO.SchmerzprotDatum, CurrentSCHMPROT.BO.GlobalID, ReferenceFromEnum.Schmerzprot);

                  // PBOn is set from whether a Pflegebericht ended up attached, after the edit or
                  // account-setting branches above.
                  if (CurrentSCHMPROT != null)
                  {
                     if (CurrentSCHMPROT.Pflegebericht != null)
                     {
                        PBOn = true;
                     }
                     else
                     {
                        PBOn = false;
                     }
                  }
               }

               // Marks the loaded and adjusted state as unchanged, so the edits made during
               // loading do not count in OnHasChanges.
               CurrentSCHMPROT?.AcceptChanges();
            }
         }
      }

      /// <summary>
      /// Unsaved-change detection only applies in create and edit modes; viewing never reports
      /// changes.
      /// </summary>
      protected override Boolean OnHasChanges()
      {
         if (CurrentSCHMPROT != null)
         {
            if (IsEditMode || IsCreateNewMode)
               return CurrentSCHMPROT.IsChanged;
         }
         return false;
      }

      protected override void OnNavigatedTo(Boolean navigatedBack)
      {
         base.OnNavigatedTo(navigatedBack);

         // Covers a failed create, an unparsable ID or a load error: with no record there is
         // nothing to show, so the view goes back.
         if (CurrentSCHMPROT == null)
            NavigateBackAsync();
      }

/// <summary>
/// Occurs when data is going to be refreshed
/// </summary>
      protected async override Task OnRefreshDataAsync()
      {
         await base.OnRefreshDataAsync();
      }

      protected async override Task<bool> OnVerifyDataAsync()
      {
         if (!(await base.OnVerifyDataAsync()))
            return false;
         // A record cannot be saved until a pain location has been clicked on the body outline,
         // which sets WundX.
         if (!CurrentSCHMPROT.BO.WundX.HasValue)
         {
            await this.ShowMessageBoxAsync(GetStringTranslation("WundFehler", "Klicken Sie bitte der Schmerzort auf dem Umriss an."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error", "Error"), MessageButton.OK);
            return false;
         }
         // Outside edit mode the protocol date may not be later than CreatedOn. For example, with
         // CreatedOn at 10:00 a date of 10:05 is rejected. Edit mode skips this check because both
         // dates were set to the load time.
         if (!IsEditMode)
         {
            if (CurrentSCHMPROT.SchmerzprotDatum > CurrentSCHMPROT.BO.CreatedOn)
            {
               await this.ShowMessageBoxAsync(GetStringTranslation("DatumFehler", "Datum darf nicht in Zukunft liegen!"), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Occurs when data is going to be saved
      /// </summary>
      /// <returns></returns>
      protected async override Task<Boolean> OnSaveDataAsync()
      {
         if (!(await base.OnSaveDataAsync()))
            return false;
         // Create mode stamps the current user and time on the record and on any attached report,
         // then makes one write.
         if (this.IsCreateNewMode)
         {
            CurrentSCHMPROT.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            CurrentSCHMPROT.BO.ModifiedOn = System.DateTime.Now;
            CurrentSCHMPROT.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            CurrentSCHMPROT.BO.CreatedOn = System.DateTime.Now;

            if (CurrentSCHMPROT.Pflegebericht != null)
            {
               CurrentSCHMPROT.Pflegebericht.BO.ModifiedBy = CurrentSCHMPROT.BO.ModifiedBy;
               CurrentSCHMPROT.Pflegebericht.BO.ModifiedOn = CurrentSCHMPROT.BO.ModifiedOn;
               CurrentSCHMPROT.Pflegebericht.BO.CreatedBy = CurrentSCHMPROT.BO.CreatedBy;
               CurrentSCHMPROT.Pflegebericht.BO.CreatedOn = CurrentSCHMPROT.BO.CreatedOn;
            }

            var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentSCHMPROT);
            // A failed create write returns false without a message box.
            if (resp == null || resp.HasError)
            {
               return false;
            }
            CurrentSCHMPROT.AcceptChanges();
         }
         else if (IsEditMode)
         {
            // Both writes below pass this ID, derived from the predecessor's GlobalID, so the
            // queue can group them.
            Guid? saveid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalSCHMPROT.GlobalID, OriginalSCHMPROT.GlobalID);
            // Closes the predecessor at the new version's date. For example, a new version dated
            // 14:30 gives the old one GultigBis 14:30, so the two validity ranges meet with no
            // gap.
            this.OriginalSCHMPROT.BO.GultigBis = CurrentSCHMPROT.BO.SchmerzprotDatum;
            OriginalSCHMPROT.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            OriginalSCHMPROT.BO.ModifiedOn = System.DateTime.Now;
            CurrentSCHMPROT.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            CurrentSCHMPROT.BO.ModifiedOn = System.DateTime.Now;
            CurrentSCHMPROT.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            CurrentSCHMPROT.BO.CreatedOn = System.DateTime.Now;

            if (CurrentSCHMPROT.Pflegebericht != null)
            {
               CurrentSCHMPROT.Pflegebericht.BO.ModifiedBy = CurrentSCHMPROT.BO.ModifiedBy;
               CurrentSCHMPROT.Pflegebericht.BO.ModifiedOn = CurrentSCHMPROT.BO.ModifiedOn;
               CurrentSCHMPROT.Pflegebericht.BO.CreatedBy = CurrentSCHMPROT.BO.CreatedBy;
               CurrentSCHMPROT.Pflegebericht.BO.CreatedOn = CurrentSCHMPROT.BO.CreatedOn;
            }

            // The predecessor is written first; if that fails the new version is not sent. A null
            // response is reported as GeneralError.
            var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, this.OriginalSCHMPROT, saveid);
            if (resp == null || resp.HasError)
            {
               await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(resp?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
               return false;
            }

            resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentSCHMPROT, saveid);
            if (resp == null || resp.HasError)
            {
               await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(resp?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
               return false;
            }
            // Both records are marked unchanged only after both writes succeed.
            OriginalSCHMPROT.AcceptChanges();
            CurrentSCHMPROT.AcceptChanges();
         }
         return true;
      }

      /// <summary>
      /// Returns null for a null response or a backend error; callers treat null as "nothing
      /// loaded".
      /// </summary>
      private async Task<SchmerzprotBO> LoadSCHMPROT(Guid schmprotid)
      {
         var resp = await DORRIVIKApplicationSource.Application.CoreBackend.GetSchmerzprot(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, schmprotid);

         if (resp == null || resp.HasError)
            return null;

         return resp.Payload;
      }

      /// <summary>
      /// Saves the state of the view logic
      /// </summary>
      /// <param name="storage">The storage that keeps the sate for the view logic</param>
      public override void OnSaveState(IDictionary<String, object> storage)
      {
         base.OnSaveState(storage);
      }

      /// <summary>
      /// Recovers the state of the view logic
      /// </summary>
      /// <param name="storage">The storage that keeps the sate for the view logic</param>
      public override void OnLoadState(IDictionary<String, object> storage)
      {
         base.OnLoadState(storage);
      }

      /// <summary>
      /// Occurs when the parameter contract is about to be initialized
      /// </summary>
      protected override void OnInitializeParameters()
      {
         base.OnInitializeParameters();
         // Defaults for the navigation contract; callers override SchmerzprotID or BewohnerID to
         // choose the record or the resident.
         Parameters.Add("SchmerzprotID",Guid.Empty.ToString());
         Parameters.Add("BewohnerID", "0");
         Parameters.Add("CreateNew", "0");
         Parameters.Add("EditMode", "0");
      }

      /// <summary>
      /// Occurs when the commands are about to be initialized
      /// </summary>
      protected override void OnInitializeCommands()
      {
         base.OnInitializeCommands();

         Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
      }

      /// <summary>
      /// Looked up by key from Commands, so it is null until OnInitializeCommands has run.
      /// </summary>
      public PageCommand SaveCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand"); } }

      protected override void OnInitializeFeatureStates()
      {
         base.OnInitializeFeatureStates();
         this.FeatureStates.Add(new FeatureState("PflegeberichtFS"));
      }


      /// <summary>
      /// Enabled only in create or edit mode while the report toggle is on; see OnEnableDisable.
      /// </summary>
      public FeatureState PflegeberichtFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); } }
      public CollectionView<LookUpItemBO> EreignisList
      {
         get
         {
            // Design mode gets null. Otherwise the source is picked once, on first access: the
            // full ordered cache in read-only mode, active items otherwise. The Filter set in
            // OnLoadDataAsync is applied to that view.
            if (DORRIVIKApplicationSource.IsDesignMode) return null; if (_ereignisList == null)
               _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
            return _ereignisList;
         }
      }

      public CollectionView<ReiterTypBO> ReiterTypList
      {
         get
         {
            if (DORRIVIKApplicationSource.IsDesignMode) return null; if (_reiterTypList == null)
               _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered : DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems);
            return _reiterTypList;
         }
      }

      public CollectionView<LookUpItemBO> HauptschmerzList
      {
         get
         {
            if (DORRIVIKApplicationSource.IsDesignMode) return null; if (_hauptschmerzList == null)
               _hauptschmerzList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Hauptschmerz).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Hauptschmerz).ActiveItems);
            return _hauptschmerzList;
         }
      }
   

      public CollectionView<LookUpItemBO> SchmerzauslList
      {
         get
         {
            if (DORRIVIKApplicationSource.IsDesignMode) return null; if (_schmerzauslList == null)
               _schmerzauslList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Schmerzausl).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Schmerzausl).ActiveItems);
            return _schmerzauslList;
         }
      }
   

      public CollectionView<LookUpItemBO> SchmerzlindList
      {
         get
         {
            if (DORRIVIKApplicationSource.IsDesignMode) return null; if (_schmerzlindList == null)
               _schmerzlindList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Schmerzlind).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Schmerzlind).ActiveItems);
            return _schmerzlindList;
         }
      }
   

      /// <summary>
      /// Raises PropertyChanged only when a different value is assigned.
      /// </summary>
      public SchmerzprotBO CurrentSCHMPROT
      {
         get
         {
            return _currentSCHMPROT;
         }
         set
         {
            if (value == CurrentSCHMPROT)
               return;
            _currentSCHMPROT = value;
            OnPropertyChanged("CurrentSCHMPROT");
         }
      }

      public SchmerzprotBO OriginalSCHMPROT
      {
         get
         {
            return _originalSCHMPROT;
         }
         set
         {
            if (value == OriginalSCHMPROT)
               return;
            _originalSCHMPROT = value;
            OnPropertyChanged("OriginalSCHMPROT");
         }
      }

      public Boolean PBOn
      {
         get => _pbOn;
         // Turning the toggle on attaches a new Pflegebericht tied to the record's resident, date
         // and GlobalID; turning it off removes the attached one. While AsyncLoadingInProgress is
         // set the report is left untouched, so only the flag and the UI state change. This setter
         // needs CurrentSCHMPROT to be set.
         set
         {
            if (value == PBOn)
               return;
            if (!this.AsyncLoadingInProgress)
            {
               // The old value _pbOn is tested here, so false means the toggle is being switched
               // on.
               if (!_pbOn)
                  CurrentSCHMPROT.Pflegebericht = CreatePB(CurrentSCHMPROT.BO.BewohnerID, CurrentSCHMPROT.BO.SchmerzprotDatum, CurrentSCHMPROT.BO.GlobalID, ReferenceFromEnum.Schmerzprot);
               else
                  CurrentSCHMPROT.Pflegebericht = null;
            }
            _pbOn = value;
            OnPropertyChanged("PBOn");
            EnableDisable();
         }
      }

      /// <summary>
      /// Navigates back only when SaveDataAsync reports success; on failure the view stays open
      /// with its data.
      /// </summary>
      private async void OnSaveCommand()
      {
         if (!(await SaveDataAsync()))
            return;

         NavigateBackAsync();
      }

      protected override void OnEnableDisable()
      {
         base.OnEnableDisable();

         // Blocks leaving the view while a save is running.
         GoBackCommand.Enabled = !this.AsyncSavingInProgress;

         // Saving needs idle loading and saving, an editing mode, the Insert right for
         // SCHMERZPROTOKOLL, and EmergencyMode off.
         SaveCommand.Enabled = !this.AsyncLoadingInProgress && !this.AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;

         PflegeberichtFS.Enabled = !this.AsyncLoadingInProgress && !this.AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;

         // A missing account setting counts as false, so the event field stays visible.
         PBEreignisFS.Visible = !DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Schmerzprot).GetValueOrDefault();
      }
   }

/// <summary>
/// Request arguments for a barcode scan: IsScanned tells whether a scan happened and BarCodeContent
/// holds the scanned text.
/// </summary>
public class ScanBarCodeArgs : ViewRequestArgs
   {
      public ScanBarCodeArgs()
         : base()
      {
      }
      public Boolean IsScanned { get; set; }
      public String BarCodeContent { get; set; }
   }

   /// <summary>
   /// Design/demo variant with one fully populated record and a report carrying only a remark; its
   /// date is fixed in UTC and the wound position is given as X 70 and Y 20.
   /// </summary>
   public class SchmerzprotEditDemoVL : SchmerzprotEditVL
   {
      public SchmerzprotEditDemoVL()
         : base()
      {
         var pb = new PflegeberichtDefBO();
         pb.EreignisBemerkung = "Schmerzprot PB bemerkung";
         CurrentSCHMPROT = new SchmerzprotBO(new SchmerzprotDefBO
         {
            CreatedBy = 1,
            CreatedOn = DateTimeOffset.Now,
            ModifiedBy = 1,
            ModifiedOn = DateTimeOffset.Now,
            SchmerzprotDatum = new DateTimeOffset(2015, 12, 31, 20,00,0,TimeSpan.Zero),
            SchmerzenSeit = "Seit yesterday",
            HauptschmerzenID = 1,
            HauptschmerzenBemerkung = "Hauptschm Bemerkung",
            VAS = 1.5M,
            ECPA = 2.0M,
            SchmerzDauerBemerkung = "Dauer Bemerkung",
            SchmerzauslID = 1,
            SchmerzauslBemerkung = "Auslosung Bemerkung",
            SchmerzlindID = 1,
            SchmerzlindBemerkung = "Lind Bemerkung",
            IsNausea = true,
            IsEmesis = false,
            IsKonstipation = true,
            IsBenommenheit = false,
            IsHalluzinationen = true,
            IsAngst = false,
            IsDepression = true,
            IsSchlafrig = false,
            IsAktivitat = true,
            BegleitErschKommentar = "Begleit Bemerkung",
            SchmerzdurchBruche = "Durchbruche Bemerkung",
            WundNr = 2,
            WundX = 70,
            WundY = 20
         }, pb);
      }
   }
}
