/*
 * Drives the page for creating, editing or viewing one ArztBefund record of a resident, along with
 * an optional attached Pflegebericht entry. OnLoadDataAsync picks the mode from the page
 * parameters. It fetches a new record from the backend, or loads an existing one. In edit mode it
 * turns the loaded copy into a fresh record and reloads the stored one as OriginalARZTBEFUND.
 * Property setters link the record to the diagnosis subcategory list and to the Pflegebericht
 * toggle. OnSaveDataAsync writes one record in create mode. In edit mode it writes two records,
 * the original before the new copy, both under one serial group ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections;

using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared.Backend;
using System.Runtime.CompilerServices;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
  public class ArztBefundEditVL : EDKMViewLogicBase
  {
    public ArztBefundEditVL()
    {
    }

    /// <summary>
    /// Resident ID read from the "BewohnerID" parameter in create mode; it stays 0 when that
    /// parameter is missing or not an integer.
    /// </summary>
    [ViewLogicState]
    private int _bewohnerid = 0;

    #region LookupLists
    /// <summary>
    /// Lookup views built lazily by the matching public properties below and cached for the life of
    /// this object.
    /// </summary>
    private CollectionView<LookUpItemBO> _ereignisList = null;
    private CollectionView<ReiterTypBO> _reiterTypList = null;
    private CollectionView<LookUpItemBO> _arztKontaktList = null;
    private CollectionView<LookUpItemBO> _behandlungList = null;
    private CollectionView<LookUpItemBO> _befundList = null;
    #endregion LookupLists

    /// <summary>
    /// The record bound to the page; in edit mode this is the new copy that will replace the stored
    /// record.
    /// </summary>
    [ViewLogicState]
    private ArztBefundBO _currentARZTBEFUND = null;
    /// <summary>
    /// Only set in edit mode: a second load of the stored record, which is marked as superseded and
    /// written back on save.
    /// </summary>
    [ViewLogicState]
    private ArztBefundBO _originalARZTBEFUND = null;
    /// <summary>
    /// Backing field of PBOn; it tracks whether CurrentARZTBEFUND carries a Pflegebericht.
    /// </summary>
    [ViewLogicState]
    private bool _pbOn = false;
    /// <summary>
    /// Mirrors CurrentARZTBEFUND.BO.DiagnoseKategorieID; changing it reloads UnterDiagnoseKatList.
    /// </summary>
    [ViewLogicState]
    private int? _currentDiagnoseKategorieID;

    /// <summary>
    /// Record ID parsed from the "ArztBefundID" parameter; it is used for the first load and again
    /// for the reload of the original.
    /// </summary>
    [ViewLogicState]
    private Guid _gespid = Guid.Empty;
    /// <summary>
    /// Subcategories of the chosen diagnosis category, sorted by Bezeichnung; refilled on the UI
    /// scheduler whenever CurrentDiagnoseKategorieID changes.
    /// </summary>
    public ObservableCollection<DiagnoseKatBO> UnterDiagnoseKatList { get; set; } = new ObservableCollection<DiagnoseKatBO>();

    #region Overridables

    /// <summary>
    /// Key of this view for GetAccessRight in OnEnableDisable, so the Insert right for "ARZTDIAG"
    /// gates saving and browsing.
    /// </summary>
    protected override string ViewID { get { return "ARZTDIAG"; } }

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

    protected override async Task OnLoadDataAsync()
    {
      await base.OnLoadDataAsync();

      // init lookup lists
      if (IsReadOnlyMode)
      {
        ArztKontaktList.Filter = null;
        BehandlungList.Filter = null;
        BefundList.Filter = null;
        EreignisList.Filter = null;
        ReiterTypList.Filter = null;
      }
      else
      {
        ArztKontaktList.Filter = x => x.BO.IsActive;
        BehandlungList.Filter = x => x.BO.IsActive;
        BefundList.Filter = x => x.BO.IsActive;
        EreignisList.Filter = x => x.BO.IsActive;
        ReiterTypList.Filter = x => x.BO.IsActive;
      }

      // Create mode asks the backend for a new record of the resident. If BewohnerID is 0, no
      // record is created, CurrentARZTBEFUND stays null and OnNavigatedTo leaves the page.
      if (IsCreateNewMode)
      {
        // Initialize edit mode...
        Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

        if (_bewohnerid != 0)
        {
          var response = await EDKMApplicationSource.Application.CoreBackend.CreateArztBefund(EDKMApplicationSource.Application.CurrentAccount,
            EDKMApplicationSource.Application.CurrentMandant,
            _bewohnerid);

          var arztbefund = response.Payload;

          CurrentARZTBEFUND = arztbefund;

          // At this point _pbOn is still false. If the new record already has a Pflegebericht,
          // this setter would attach a fresh one unless AsyncLoadingInProgress is set during
          // loading.
          PBOn = CurrentARZTBEFUND.Pflegebericht != null;
        }
      }
      else if (Guid.TryParse(Parameters["ArztBefundID"], out _gespid))
      {
        // Initialize edit or view mode...
        CurrentARZTBEFUND = await LoadARZTBEFUND(_gespid);
        // LoadARZTBEFUND returns null on a failed or missing response, which leaves the record
        // unset so OnNavigatedTo navigates back.
        if (CurrentARZTBEFUND != null)
        {
          // Editing never changes the stored row in place. The loaded object gets a new GlobalID,
          // ID -1, the current user and "now" as stamps, and becomes a new record dated now.
          if (IsEditMode)
          {
            // prepare creation of new entry
            CurrentARZTBEFUND.BO.GlobalID = Guid.NewGuid();
            CurrentARZTBEFUND.BO.ID = -1;
            CurrentARZTBEFUND.BO.CreatedOn = DateTimeOffset.Now;
            CurrentARZTBEFUND.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
            CurrentARZTBEFUND.BO.ModifiedOn = DateTimeOffset.Now;
            CurrentARZTBEFUND.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
            CurrentARZTBEFUND.BO.ArztBefundDatum = DateTimeOffset.Now;

            // An existing Pflegebericht is re-stamped the same way. Its ReferenceGuid is pointed
            // at the new GlobalID so it belongs to the new record, and both of its event dates
            // take the new ArztBefundDatum.
            if (CurrentARZTBEFUND.Pflegebericht != null)
            {
              CurrentARZTBEFUND.Pflegebericht.BO.GlobalID = Guid.NewGuid();
              CurrentARZTBEFUND.Pflegebericht.BO.ID = -1;
              CurrentARZTBEFUND.Pflegebericht.BO.CreatedOn = CurrentARZTBEFUND.BO.CreatedOn;
              CurrentARZTBEFUND.Pflegebericht.BO.CreatedBy = CurrentARZTBEFUND.BO.CreatedBy;
              CurrentARZTBEFUND.Pflegebericht.BO.ModifiedOn = CurrentARZTBEFUND.BO.CreatedOn;
              CurrentARZTBEFUND.Pflegebericht.BO.ModifiedBy = CurrentARZTBEFUND.BO.CreatedBy;
              CurrentARZTBEFUND.Pflegebericht.BO.EreignisDatum = CurrentARZTBEFUND.BO.ArztBefundDatum;
              CurrentARZTBEFUND.Pflegebericht.BO.EreignisDatum2 = CurrentARZTBEFUND.BO.ArztBefundDatum;
              CurrentARZTBEFUND.Pflegebericht.BO.ReferenceGuid = CurrentARZTBEFUND.BO.GlobalID;
            }
            else if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.ArztBefund) == true)
            {
              CurrentARZTBEFUND.Pflegebericht = CreatePB(CurrentARZTBEFUND.BO.BewohnerID, CurrentARZTBEFUND.BO.ArztBefundDatum, CurrentARZTBEFUND.BO.GlobalID, ReferenceFromEnum.ArztBefund);
            }

            // Load the "original" for comparison from the database ...
            OriginalARZTBEFUND = await LoadARZTBEFUND(_gespid);
          }

          if (CurrentARZTBEFUND.Pflegebericht != null)
          {
            PBOn = true;
          }
          else
          {
            PBOn = false;
          }

          // Resets change tracking after all the programmatic stamping, so IsChanged, and with it
          // OnHasChanges, reports only what the user changes afterwards.
          CurrentARZTBEFUND.AcceptChanges();
        }
      }
    }

    /// <summary>
    /// Unsaved changes count only in edit or create mode; a view-only page never reports changes,
    /// even if IsChanged is set.
    /// </summary>
    protected override bool OnHasChanges()
    {
      if (CurrentARZTBEFUND != null)
      {
        if (IsEditMode || IsCreateNewMode)
        {
          // Only allow saving changes in edit mode or new mode..
          return CurrentARZTBEFUND.IsChanged;
        }
      }

      return false;
    }

    protected override void OnNavigatedTo(bool navigatedBack)
    {
      base.OnNavigatedTo(navigatedBack);

      // Covers a failed load or a create-mode page without a resident ID, so the page never stays
      // open without a record.
      if (CurrentARZTBEFUND == null)
      {
        // Navigate away directly if we don't have an ArztBefund Object
        NavigateBackAsync();
      }
    }

    protected async override Task OnRefreshDataAsync()
    {
      await base.OnRefreshDataAsync();
    }

    protected override async Task<bool> OnVerifyDataAsync()
    {
      if (!await base.OnVerifyDataAsync())
      {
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

      // Create and edit stamps are set again at save time, so the stored times reflect the save
      // and not the load; the Pflegebericht copies these stamps.
      if (IsCreateNewMode)
      {
        // save only "current" ArztBefund new.....
        CurrentARZTBEFUND.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
        CurrentARZTBEFUND.BO.ModifiedOn = DateTimeOffset.Now;
        CurrentARZTBEFUND.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
        CurrentARZTBEFUND.BO.CreatedOn = DateTimeOffset.Now;

        if (CurrentARZTBEFUND.Pflegebericht != null)
        {
          CurrentARZTBEFUND.Pflegebericht.BO.ModifiedBy = CurrentARZTBEFUND.BO.ModifiedBy;
          CurrentARZTBEFUND.Pflegebericht.BO.ModifiedOn = CurrentARZTBEFUND.BO.ModifiedOn;
          CurrentARZTBEFUND.Pflegebericht.BO.CreatedBy = CurrentARZTBEFUND.BO.CreatedBy;
          CurrentARZTBEFUND.Pflegebericht.BO.CreatedOn = CurrentARZTBEFUND.BO.CreatedOn;
        }

        var response = await EDKMApplicationSource.Application.CoreBackend.WriteArztBefund(EDKMApplicationSource.Application.CurrentAccount,
                                                                                      EDKMApplicationSource.Application.CurrentMandant,
                                                                                      CurrentARZTBEFUND);
        // In create mode a failed write returns false without a message box, unlike the edit
        // branch below.
        if ((response == null) || (response.HasError))
        {
          return false;
        }

        CurrentARZTBEFUND.AcceptChanges();
      }
      else if (IsEditMode)
      {
        // Both writes share one serial group ID taken from the original's GlobalID, which ties the
        // two queued writes together.
        Guid? saveid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalARZTBEFUND.GlobalID, OriginalARZTBEFUND.GlobalID);

        // update modified info of original 
        OriginalARZTBEFUND.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
        OriginalARZTBEFUND.BO.ModifiedOn = DateTimeOffset.Now;
        // The original is closed with the new record's date and the current user as the person who
        // closed it. Example: a copy dated at load time T marks the stored record as closed at T.
        OriginalARZTBEFUND.BO.AbgesetztDatum = CurrentARZTBEFUND.BO.ArztBefundDatum;
        OriginalARZTBEFUND.BO.AbgesetztID = EDKMApplicationSource.Application.CurrentUser.ID;

        CurrentARZTBEFUND.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
        CurrentARZTBEFUND.BO.ModifiedOn = DateTimeOffset.Now;
        CurrentARZTBEFUND.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
        CurrentARZTBEFUND.BO.CreatedOn = DateTimeOffset.Now;

        if (CurrentARZTBEFUND.Pflegebericht != null)
        {
          CurrentARZTBEFUND.Pflegebericht.BO.ModifiedBy = CurrentARZTBEFUND.BO.ModifiedBy;
          CurrentARZTBEFUND.Pflegebericht.BO.ModifiedOn = CurrentARZTBEFUND.BO.ModifiedOn;
          CurrentARZTBEFUND.Pflegebericht.BO.CreatedBy = CurrentARZTBEFUND.BO.CreatedBy;
          CurrentARZTBEFUND.Pflegebericht.BO.CreatedOn = CurrentARZTBEFUND.BO.CreatedOn;
        }

        // make sure we write the original first
        var response = await EDKMApplicationSource.Application.CoreBackend.WriteArztBefund(EDKMApplicationSource.Application.CurrentAccount,
                                                                                      EDKMApplicationSource.Application.CurrentMandant,
                                                                                      OriginalARZTBEFUND, saveid);

        if ((response == null) || (response.HasError))
        {
          // If our original was not stored successfully, save operation fails
          await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError));
          return false;
        }

        // This write runs only after the original was accepted; a failure here shows the resolved
        // error and keeps the page open.
        response = await EDKMApplicationSource.Application.CoreBackend.WriteArztBefund(EDKMApplicationSource.Application.CurrentAccount,
                                                                                   EDKMApplicationSource.Application.CurrentMandant,
                                                                                   CurrentARZTBEFUND, saveid);

        if ((response == null) || (response.HasError))
        {
          // If our current was not stored successfully, save operation fails
          await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError));
          return false;
        }

        // Change tracking is reset on both objects only after both writes succeeded.
        OriginalARZTBEFUND.AcceptChanges();
        CurrentARZTBEFUND.AcceptChanges();
      }

      return true;
    }

    /// <summary>
    /// Wraps GetArztBefund and turns a null or error response into null; callers test the result
    /// instead of handling errors.
    /// </summary>
    private async Task<ArztBefundBO> LoadARZTBEFUND(Guid id)
    {
      var response = await EDKMApplicationSource.Application.CoreBackend.GetArztBefund(EDKMApplicationSource.Application.CurrentAccount,
                                                                                              EDKMApplicationSource.Application.CurrentMandant,
                                                                                              id);
      if ((response == null) || (response.HasError))
      {
        return null;
      }

      return response.Payload;
    }

    public override void OnSaveState(IDictionary<string, object> storage)
    {
      base.OnSaveState(storage);
    }

    public override void OnLoadState(IDictionary<string, object> storage)
    {
      base.OnLoadState(storage);
    }

    #endregion Overridables

    #region Parameters

    /// <summary>
    /// Default values for the parameters. The "0" and empty GUID defaults make the create branch
    /// skip creation when BewohnerID is not passed.
    /// </summary>
    protected override void OnInitializeParameters()
    {
      base.OnInitializeParameters();
      Parameters.Add("ArztBefundID", Guid.Empty.ToString());
      Parameters.Add("BewohnerID", "0");
      Parameters.Add("CreateNew", "0");
      Parameters.Add("EditMode", "0");
    }

    #endregion Parameters

    #region Commands

    /// <summary>
    /// Each command is registered under its property name; the properties below look it up by that
    /// key and return null if it was never added.
    /// </summary>
    protected override void OnInitializeCommands()
    {
      base.OnInitializeCommands();

      Commands.Add(new PageCommand(nameof(SaveCommand), OnSaveCommand));
      Commands.Add(new PageCommand(nameof(BrowseDiagKatCommand), OnBrowseDiagKatCommand));
      Commands.Add(new PageCommand(nameof(ClearDiagKatCommand), OnClearDiagKatCommand));
      Commands.Add(new PageCommand(nameof(BrowseFachPersonCommand), OnBrowseFachPersonCommand));
      Commands.Add(new PageCommand(nameof(ClearFachPersonCommand), OnClearFachPersonCommand));
    }

    public PageCommand SaveCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(SaveCommand)); } }
    public PageCommand BrowseDiagKatCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(BrowseDiagKatCommand)); } }
    public PageCommand ClearDiagKatCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(ClearDiagKatCommand)); } }
    public PageCommand BrowseFachPersonCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(BrowseFachPersonCommand)); } }
    public PageCommand ClearFachPersonCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == nameof(ClearFachPersonCommand)); } }
    #endregion Commands

    #region FeatureStates

    /// <summary>
    /// PflegeberichtFS controls the Pflegebericht part of the page; OnEnableDisable enables it only
    /// while PBOn is set.
    /// </summary>
    protected override void OnInitializeFeatureStates()
    {
      base.OnInitializeFeatureStates();
      this.FeatureStates.Add(new FeatureState(nameof(PflegeberichtFS)));
    }

    public FeatureState PflegeberichtFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == nameof(PflegeberichtFS)); ; } }
    #endregion FeatureStates

    #region LookupLists
    /// <summary>
    /// Returns null in design mode. Otherwise the view is built once, on the first call: read-only
    /// mode uses the ordered list of all Ereignis entries, and other modes use only the active
    /// entries. The mode at first access decides the source for good.
    /// </summary>
    public CollectionView<LookUpItemBO> EreignisList
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
        {
          return null;
        }

        if (_ereignisList == null)
        {
          _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ?
                                                             EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered :
                                                             EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
        }

        return _ereignisList;
      }
    }

    /// <summary>
    /// Same lazy pattern as EreignisList, but built from ReiterTypCache instead of a lookup-item
    /// cache.
    /// </summary>
    public CollectionView<ReiterTypBO> ReiterTypList
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
        {
          return null;
        }

        if (_reiterTypList == null)
        {
          _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ?
                                                             EDKMApplicationSource.Application.ReiterTypCache.Ordered :
                                                             EDKMApplicationSource.Application.ReiterTypCache.ActiveItems);
        }

        return _reiterTypList;
      }
    }
    /// <summary>
    /// Same lazy pattern for ArztKontakt entries: all entries in read-only mode, active ones
    /// otherwise.
    /// </summary>
    public CollectionView<LookUpItemBO> ArztKontaktList
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
        {
          return null;
        }

        if (_arztKontaktList == null)
        {
          _arztKontaktList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ?
                                                             EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ArztKontakt).Ordered :
                                                             EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ArztKontakt).ActiveItems);
        }

        return _arztKontaktList;
      }
    }

    /// <summary>
    /// Same lazy pattern for Behandlung entries.
    /// </summary>
    public CollectionView<LookUpItemBO> BehandlungList
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
        {
          return null;
        }

        if (_behandlungList == null)
        {
          _behandlungList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ?
                                                             EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Behandlung).Ordered :
                                                             EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Behandlung).ActiveItems);
        }

        return _behandlungList;
      }
    }

    /// <summary>
    /// Same lazy pattern for Befund entries.
    /// </summary>
    public CollectionView<LookUpItemBO> BefundList
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
        {
          return null;
        }

        if (_befundList == null)
        {
          _befundList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ?
                                                             EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Befund).Ordered :
                                                             EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Befund).ActiveItems);
        }

        return _befundList;
      }
    }
    #endregion LookupLists

    #region Properties

    public ArztBefundBO CurrentARZTBEFUND
    {
      get
      {
        return _currentARZTBEFUND;
      }

      // Assigning the same reference does nothing; a new record pushes its diagnosis category into
      // CurrentDiagnoseKategorieID, which fills UnterDiagnoseKatList. The setter reads value.BO,
      // so it expects a non-null record.
      set
      {
        if (value == _currentARZTBEFUND)
          return;

        _currentARZTBEFUND = value;
        OnPropertyChanged(nameof(CurrentARZTBEFUND));

        // The category is the same value the record already holds, so the write-back in
        // CurrentDiagnoseKategorieID stores an equal value; its main effect is loading the
        // subcategories.
        CurrentDiagnoseKategorieID = _currentARZTBEFUND.BO.DiagnoseKategorieID;
      }
    }

    public ArztBefundBO OriginalARZTBEFUND
    {
      get
      {
        return _originalARZTBEFUND;
      }

      set
      {
        if (value == _originalARZTBEFUND)
          return;

        _originalARZTBEFUND = value;
        OnPropertyChanged(nameof(OriginalARZTBEFUND));
      }
    }

    public Boolean PBOn
    {
      get
      {
        return _pbOn;
      }

      // Toggling on while not loading creates a Pflegebericht that refers to the record's
      // resident, date and GlobalID; toggling off removes it. During async loading only the flag
      // changes, so load code can mirror an existing Pflegebericht.
      set
      {
        if (value == _pbOn)
          return;

        if (!this.AsyncLoadingInProgress)
        {
          if (_pbOn == false)
          {
            CurrentARZTBEFUND.Pflegebericht = CreatePB(CurrentARZTBEFUND.BO.BewohnerID, CurrentARZTBEFUND.BO.ArztBefundDatum, CurrentARZTBEFUND.BO.GlobalID, ReferenceFromEnum.ArztBefund);
          }
          else
          {
            CurrentARZTBEFUND.Pflegebericht = null;
          }
        }

        _pbOn = value;
        OnPropertyChanged(nameof(PBOn));
        // Refreshes PflegeberichtFS, whose enabled state depends on PBOn.
        this.EnableDisable();
      }
    }

    public int? CurrentDiagnoseKategorieID
    {
      get
      {
        return _currentDiagnoseKategorieID;
      }

      // Writes the new category into the record and then reloads the subcategories. Null only
      // clears the list, without a backend call.
      set
      {
        if (value == _currentDiagnoseKategorieID)
          return;

        _currentDiagnoseKategorieID = value;

        OnPropertyChanged(nameof(CurrentDiagnoseKategorieID));

        if (CurrentARZTBEFUND != null)
        {
          CurrentARZTBEFUND.BO.DiagnoseKategorieID = _currentDiagnoseKategorieID;
        }

        if (_currentDiagnoseKategorieID.HasValue)
        {
          // The request is not awaited; the continuation runs on the UI task scheduler because it
          // changes a bound collection. A faulted or cancelled request leaves the old list in
          // place.
          EDKMApplicationSource.Application.CoreBackend.GetDiagnoseKats(EDKMApplicationSource.Application.CurrentAccount,
            EDKMApplicationSource.Application.CurrentMandant, _currentDiagnoseKategorieID, true).ContinueWith(t =>
          {
            if (t.IsFaulted || t.IsCanceled)
            {
              return;
            }

            UnterDiagnoseKatList.Clear();
            UnterDiagnoseKatList.AddRange(t.Result.Payload.OrderBy(x => x.BO.Bezeichnung));

              // Setting the subcategory ID to null and back leaves its value unchanged, but gives
              // listeners of that property two changes after the list was refilled.
              if (CurrentARZTBEFUND != null)
              {
                int? uk = CurrentARZTBEFUND.BO.UnterDiagnoseKategorieID;
                CurrentARZTBEFUND.BO.UnterDiagnoseKategorieID = null;
                CurrentARZTBEFUND.BO.UnterDiagnoseKategorieID = uk;
              }
            }, System.Threading.CancellationToken.None, TaskContinuationOptions.None, EDKMApplicationSource.Application.UITaskScheduler);
        }
        else
        {
          UnterDiagnoseKatList.Clear();
        }
      }
    }
    #endregion Properties

    #region PageCommands

    /// <summary>
    /// async void because it serves as a command handler; the view first pushes content that isn't
    /// bound into the record, so the save sees the user's latest input.
    /// </summary>
    private async void OnSaveCommand()
    {
      // Have the view update all non-bindable content to the viewmodel first
      await this.RequestViewAction(new UpdateNonbindableContentArgs());

      // SaveDataAsync returns false on a failed verify or write; the page stays open so the user
      // can retry.
      if (!await this.SaveDataAsync())
      {
        // Dont quit if save fails...
        return;
      }

      this.NavigateBackAsync();
    }

    /// <summary>
    /// Opens a search dialog for diagnosis categories and applies the choice through
    /// CurrentDiagnoseKategorieID, so choosing a category also reloads the subcategories.
    /// </summary>
    private async void OnBrowseDiagKatCommand()
    {
      BrowseSearchItemArgs args = new BrowseSearchItemArgs();
      args.Caption = EDKMApplicationSource.Application.GetStringTranslation("ArztBefundEditVL_BrowseDiagnoseKategorie", "Diagnose Category");

      args.Columns = new(string HeaderText, string BindingPath, int Width)[]
        {
          (EDKMApplicationSource.Application.GetStringTranslation("Global_Description","Description"),"BO.Bezeichnung",200),
        };

      // Definition what object type to work with and what object is marked as current
      args.KeySelector = (x) => { return x is DiagnoseKatBO ? (x as DiagnoseKatBO).BO.ID : (int?)null; };
      args.EmptyItemCreator = () => { return new DiagnoseKatBO(new DiagnoseKatDefBO() { Bezeichnung = "..." }); };

      // Handle loading and search
      args.ListLoader = async (searchtext, maxcnt) =>
      {
        // The null argument is passed as the first search parameter after account and mandant, and
        // the true flag is passed the same way as in the other backend calls here. A result with
        // HasError yields null instead of a list.
        var response = await EDKMApplicationSource.Application.CoreBackend.SearchDiagnoseKat(EDKMApplicationSource.Application.CurrentAccount,
                                                                    EDKMApplicationSource.Application.CurrentMandant,
                                                                    null,
                                                                    searchtext,
                                                                    true,
                                                                    maxcnt);

        if (response.HasError)
        {
          return null;
        }

        var list = response.Payload.OrderBy(x => x.BO.Bezeichnung).Cast<object>().ToList();
        return list;
      };

      // Request the action on the currently attached view
      await this.RequestViewAction(args);

      // pass on the result
      if (args.Chosen)
      {
        CurrentDiagnoseKategorieID = args.SelectedItemID.ConvertToInt();
      }

      // refresh some command states depending on selection
      this.EnableDisable();
    }

    /// <summary>
    /// Clearing the category also clears the subcategory list through the property setter, without
    /// a backend call.
    /// </summary>
    private void OnClearDiagKatCommand()
    {
      CurrentDiagnoseKategorieID = null;
      this.EnableDisable();
    }


    /// <summary>
    /// Same dialog pattern as the category browse, for medical staff; the choice goes straight into
    /// FachPersonID, with no extra property in between.
    /// </summary>
    private async void OnBrowseFachPersonCommand()
    {
      BrowseSearchItemArgs args = new BrowseSearchItemArgs();
      args.Caption = EDKMApplicationSource.Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician");

      args.Columns = new(string HeaderText, string BindingPath, int Width)[]
        {
          (EDKMApplicationSource.Application.GetStringTranslation("Global_LastName","Lastname"),"BO.Name",100),
          (EDKMApplicationSource.Application.GetStringTranslation("Global_FirstName","Firstname"),"BO.Vorname",100),
        };

      // Definition what object type to work with and what object is marked as current
      args.KeySelector = (x) => { return x is FachPersonBO ? (x as FachPersonBO).BO.ID : (int?)null; };
      args.EmptyItemCreator = () => { return new FachPersonBO(new FachPersonDefBO() { Name = "...", Vorname = "..." }); };

      // Handle loading and search
      args.ListLoader = async (searchtext, maxcnt) =>
      {
        var response = await EDKMApplicationSource.Application.CoreBackend.SearchFachPerson(EDKMApplicationSource.Application.CurrentAccount,
                                                                    EDKMApplicationSource.Application.CurrentMandant,
                                                                    searchtext,
                                                                    true,
                                                                    maxcnt);

        if (response.HasError)
        {
          return null;
        }

        // The sort key is Name, an underscore and then Vorname; for example, name "Ab" with first
        // name "Cd" sorts as "Ab_Cd", so entries with the same last name are ordered by first
        // name.
        var list = response.Payload.OrderBy(x => x.BO.Name + "_" + x.BO.Vorname).Cast<object>().ToList();
        return list;
      };

      // Request the action on the currently attached view
      await this.RequestViewAction(args);

      // pass on the result
      if (args.Chosen)
      {
        // ConvertToInt turns the selected key into the int? ID stored on the record.
        CurrentARZTBEFUND.BO.FachPersonID = args.SelectedItemID.ConvertToInt();
      }

      // refresh some command states depending on selection
      this.EnableDisable();
    }


    /// <summary>
    /// Clears the medical staff link on the record; CurrentARZTBEFUND must be set when this runs.
    /// </summary>
    private void OnClearFachPersonCommand()
    {
      CurrentARZTBEFUND.BO.FachPersonID = null;
      this.EnableDisable();
    }


    #endregion PageCommands

    protected override void OnEnableDisable()
    {
      base.OnEnableDisable();

      // Going back is blocked only while a save is running, so the two writes in edit mode can't
      // be left half done by leaving the page.
      GoBackCommand.Enabled = !AsyncSavingInProgress;

      // Saving needs no running load or save, create or edit mode, the Insert right for this view,
      // and the application not being in emergency mode.
      SaveCommand.Enabled = !AsyncLoadingInProgress &&
                            !AsyncSavingInProgress &&
                            (IsCreateNewMode || IsEditMode) &&
                            EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert &&
                            !EDKMApplicationSource.Application.EmergencyMode;

      PflegeberichtFS.Enabled = !AsyncLoadingInProgress &&
                                 !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;

      // The Ereignis area is hidden only when the account setting says so; a null setting counts
      // as false and leaves it visible.
      PBEreignisFS.Visible = !EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.ArztBefund).GetValueOrDefault();

      // The four browse and clear commands use the same conditions as SaveCommand, so selections
      // can change only when saving is allowed.
      BrowseDiagKatCommand.Enabled = !AsyncLoadingInProgress &&
                                    !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) &&
                                    EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert &&
                                    !EDKMApplicationSource.Application.EmergencyMode;

      ClearDiagKatCommand.Enabled = !AsyncLoadingInProgress &&
                                    !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) &&
                                    EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert &&
                                    !EDKMApplicationSource.Application.EmergencyMode;

      BrowseFachPersonCommand.Enabled = !AsyncLoadingInProgress &&
                                    !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) &&
                                    EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert &&
                                    !EDKMApplicationSource.Application.EmergencyMode;

      ClearFachPersonCommand.Enabled = !AsyncLoadingInProgress &&
                                    !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) &&
                                    EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert &&
                                    !EDKMApplicationSource.Application.EmergencyMode;
    }
  }
}
