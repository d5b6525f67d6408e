/*
 * Drives the page for creating or editing a resident's injection plan, an InjektionBO with a
 * PlanDescriptor that holds a planning type and its time tables. OnLoadDataAsync picks one of
 * three paths from the mode and parameters: create a new record for a resident, edit a rejected
 * record in place, or turn a loaded record into a new successor while a second loaded copy,
 * OriginalINJ, is kept to be closed off. OnVerifyDataAsync checks the fields for the chosen
 * planning type and asks the backend about conflicts. It stores the user's answer in
 * _ignoreconflictwhensave, which OnSaveDataAsync then reads, so that answer only counts if
 * verification runs before the save. OnEnableDisable ties command and section availability to
 * mode, loading state, access rights and emergency mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using Newtonsoft.Json;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
  /// <summary>
  /// Holds two InjektionBO instances during a successor edit: CurrentINJ, which is edited and
  /// written as a new record, and OriginalINJ, which is written back with its end set to the new
  /// start.
  /// </summary>
  public class InjektionEditVL: DORRIVIKViewLogicBase
  {
    #region Constructors
    public InjektionEditVL() : base()
    {
    }
    #endregion Constructors

    #region Properties
    /// <summary>
    /// Also serves as the key for the user's access rights in OnEnableDisable, so changing it
    /// changes which rights enable saving.
    /// </summary>
    protected override string ViewID { get { return "INJEKTION"; } }
    /// <summary>
    /// Set to true only after the user answers Yes to the conflict prompt in OnVerifyDataAsync;
    /// OnSaveDataAsync passes it to the backend write.
    /// </summary>
    [ViewLogicState]
    private bool _ignoreconflictwhensave;

    /// <summary>
    /// Parsed from the BewohnerID parameter in create mode; OnAllergyCommand falls back to it when
    /// no injection is loaded.
    /// </summary>
    [ViewLogicState]
    private int _bewohnerid;
    /// <summary>
    /// Lazily built lookup views behind the public list properties; each is created on first access
    /// and reused after that.
    /// </summary>
    private CollectionView<LookUpItemBO> _ereignisList;
    private CollectionView<ReiterTypBO> _reiterTypList;
    private CollectionView<LookUpItemBO> _applikationList;
    private CollectionView<LookUpItemBO> _applikationArtList;
    private CollectionView<LookUpItemBO> _einheitList;
    private CollectionView<SchichtBO> _schichtList;

    /// <summary>
    /// The record bound to the page; stays null when loading or creation fails, and OnNavigatedTo
    /// then leaves the page.
    /// </summary>
    [ViewLogicState]
    private InjektionBO _currentINJ;

    /// <summary>
    /// A separately loaded instance of the stored record being replaced; null in create mode and
    /// for rejected records, and that null is what switches save to a single write.
    /// </summary>
    [ViewLogicState]
    private InjektionBO _originalINJ;

    [ViewLogicState]
    private Guid _injid = Guid.Empty;

    /// <summary>
    /// The setter compares by reference, so assigning the same instance raises no change
    /// notification, while assigning a freshly loaded but equal record does.
    /// </summary>
    public InjektionBO CurrentINJ
    {
      get { return _currentINJ; }
      set
      {
        if (ReferenceEquals(value, CurrentINJ))
          return;
        _currentINJ = value;
        OnPropertyChanged(nameof(CurrentINJ));
      }
    }

    public InjektionBO OriginalINJ
    {
      get { return _originalINJ; }
      set
      {
        if (ReferenceEquals(value, OriginalINJ))
          return;
        _originalINJ = value;
        OnPropertyChanged(nameof(OriginalINJ));
      }
    }
    #endregion Properties

    #region LogicBase implementation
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

    /// <summary>
    /// Create mode asks the backend for a new record for the resident. Otherwise the record named
    /// by InjektionID is loaded and prepared for editing. Both paths end by accepting changes.
    /// </summary>
    protected async override Task OnLoadDataAsync()
    {
      await base.OnLoadDataAsync();

      if (IsCreateNewMode)
      {
        // If the parameter does not parse, _bewohnerid ends up 0, so no record is created,
        // CurrentINJ stays null and OnNavigatedTo navigates back.
        int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
        if (_bewohnerid != 0)
        {
          var r = await DORRIVIKApplicationSource.Application.CoreBackend.CreateInjektion(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
          var bo = r.Payload;
          // Padding the tables before AcceptChanges means the added empty rows do not count as
          // user changes.
          EnhanceInjektion(bo);
          CurrentINJ = bo;
        }
      }
      else if (Guid.TryParse(Parameters["InjektionID"], out _injid))
      {
        // LoadINJ returns null on a backend error, which skips all preparation below.
        CurrentINJ = await LoadINJ(_injid);
        if(CurrentINJ != null)
        {
          // A non-rejected record is not overwritten. The loaded instance becomes a new record
          // with ID -1, a new GlobalID, fresh creation stamps, a start of now and an open end.
          if (IsEditMode && !CurrentINJ.BO.Rejected)
          {
            CurrentINJ.BO.GlobalID = Guid.NewGuid();
            CurrentINJ.BO.ID = -1;
            CurrentINJ.BO.CreatedOn = DateTimeOffset.Now;
            CurrentINJ.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            CurrentINJ.BO.ModifiedOn = DateTimeOffset.Now;
            CurrentINJ.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            CurrentINJ.BO.InjektionDatum = DateTimeOffset.Now;
            CurrentINJ.BO.Von = CurrentINJ.BO.InjektionDatum;
            CurrentINJ.BO.Bis = null;
            // Each table row also gets ID -1 and a new GlobalID, so the successor's rows are new
            // rows and not the stored rows of the original.
            foreach (var item in CurrentINJ.PlanDescriptor.ZeitTabelle)
            {
              item.ID = -1;
              item.GlobalID = Guid.NewGuid();
            }
            foreach (var item in CurrentINJ.PlanDescriptor.CustomTabelle)
            {
              item.ID = -1;
              item.GlobalID = Guid.NewGuid();
            }
            EnhanceInjektion(CurrentINJ);
            // Loads a second, untouched instance rather than reusing CurrentINJ, whose ids and
            // dates were just replaced; save closes this instance.
            OriginalINJ = await LoadINJ(_injid);
          }
          else if(IsEditMode && CurrentINJ.BO.Rejected)
          {
            EnhanceInjektion(CurrentINJ);
            OriginalINJ = null;
          }
        }
      }
      // Sets the prepared state as the baseline, so OnHasChanges reports only what the user
      // changes afterward.
      CurrentINJ?.AcceptChanges();
    }

    /// <summary>
    /// Read-only mode never reports changes, whatever the record's change tracking says.
    /// </summary>
    protected override bool OnHasChanges()
    {
      if (CurrentINJ != null && (IsEditMode || IsCreateNewMode))
        return CurrentINJ.IsChanged;
      return false;
    }

    /// <summary>
    /// Leaves the page when create or edit mode has no record. Then scrolls to today and starts
    /// listening for shift changes in the plan.
    /// </summary>
    protected override void OnNavigatedTo(bool navigatedBack)
    {
      base.OnNavigatedTo(navigatedBack);
      // NavigateBackAsync is not awaited, so the method keeps running; with CurrentINJ null the
      // subscription further down is skipped.
      if (IsCreateNewMode && CurrentINJ == null)
        NavigateBackAsync();
      if (IsEditMode && CurrentINJ == null)
        NavigateBackAsync();
      if (TodayCommand.CanExecute(DateTime.Today))
        TodayCommand.Execute(DateTime.Today);

      if (CurrentINJ != null)
        CurrentINJ.PlanDescriptor.PropertyChanged += PlanDescriptor_PropertyChanged;
    }

    /// <summary>
    /// When the interval shift changes, copies that shift's start and end into IntervallVon and
    /// IntervallBis. If the ID is not in SchichtCache, the old times stay.
    /// </summary>
    void PlanDescriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(PlaningDescriptor.IntervallSchichtID))
      {
        var sc = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == CurrentINJ.PlanDescriptor.IntervallSchichtID);
        if (sc != null)
        {
          CurrentINJ.PlanDescriptor.IntervallVon = sc.BO.SchichtVon;
          CurrentINJ.PlanDescriptor.IntervallBis = sc.BO.SchichtBis;
        }
      }
    }

    /// <summary>
    /// Raises CurrentINJ again so bindings read the record anew after the base refresh.
    /// </summary>
    protected async override Task OnRefreshDataAsync()
    {
      await base.OnRefreshDataAsync();
      OnPropertyChanged(nameof(CurrentINJ));
    }

    /// <summary>
    /// Runs the checks in a fixed order. The first failure shows a message and returns false. Some
    /// null plan fields are filled with defaults as a side effect, even when verification then
    /// fails.
    /// </summary>
    protected async override Task<Boolean> OnVerifyDataAsync()
    {
      if (await base.OnVerifyDataAsync() == false)
        return false;

      if (CurrentINJ.MedikamentID == null)
      {
        await ShowMessageBoxAsync(GetStringTranslation("MedikamentFehler", "'Drug' must be entered."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error", "Error"), MessageButton.OK);
        return false;
      }
      if (CurrentINJ.FachPersonID == null)
      {
        await ShowMessageBoxAsync(GetStringTranslation("FachPersonFehler", "'OrderedBy' must be entered."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
        return false;
      }
      // Save closes the original at the new start, so the new start must be strictly later.
      // Example: original Von 08:00 and new Von 08:00 is rejected; 08:01 passes this check.
      if (IsEditMode && OriginalINJ != null && CurrentINJ.BO.Von <= OriginalINJ.BO.Von)
      {
        var m = String.Format(GetStringTranslation("VonEditFehler", "New 'From' must be later than original one ({0:G})."), OriginalINJ.Von.LocalDateTime);
        await ShowMessageBoxAsync(m, DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
        return false;
      }
      // An open end (null) is allowed, and so is an end equal to the start.
      if (CurrentINJ.Bis != null && CurrentINJ.Bis < CurrentINJ.Von)
      {
        await ShowMessageBoxAsync(GetStringTranslation("VonBisFehler", "'From' must be sooner than 'To'."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
        return false;
      }
      switch(CurrentINJ.PlanDescriptor.PlaningType)
      {
        // Missing amounts become 0 and then fail the positive check, so an empty field gets the
        // same message as a zero. Example: amount 2 with max 1 fails the second check; 2 with 2
        // passes.
        case PlaningTypeEnum.Bedarf:
          if(CurrentINJ.PlanDescriptor.BedarfMenge == null)
            CurrentINJ.PlanDescriptor.BedarfMenge = 0M;
          if (CurrentINJ.PlanDescriptor.BedarfMaxMenge == null)
            CurrentINJ.PlanDescriptor.BedarfMaxMenge = 0M;
          if(CurrentINJ.PlanDescriptor.BedarfMenge.Value <= 0 || CurrentINJ.PlanDescriptor.BedarfMaxMenge.Value <= 0)
          {
            await ShowMessageBoxAsync(GetStringTranslation("BedarfFehler", "'Amount' and 'Max daily' must be greater than 0."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
            return false;
          }
          if (CurrentINJ.PlanDescriptor.BedarfMenge.Value > CurrentINJ.PlanDescriptor.BedarfMaxMenge.Value)
          {
            await ShowMessageBoxAsync(GetStringTranslation("BedarfFehler2", "'Amount' must be less then 'Max daily'."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
            return false;
          }
          break;
        case PlaningTypeEnum.Intervall:
          // IntervallZeitPunkt is not required; null simply becomes false. All other interval
          // fields must be set, and the amount must be above 0.
          if (CurrentINJ.PlanDescriptor.IntervallZeitPunkt == null)
            CurrentINJ.PlanDescriptor.IntervallZeitPunkt = false;
          if (CurrentINJ.PlanDescriptor.Intervall == null || CurrentINJ.PlanDescriptor.IntervallEinheitID == null || CurrentINJ.PlanDescriptor.IntervallSchichtID == null || CurrentINJ.PlanDescriptor.IntervallVon == null || CurrentINJ.PlanDescriptor.IntervallBis == null || CurrentINJ.PlanDescriptor.IntervallMenge == null || CurrentINJ.PlanDescriptor.IntervallMenge.Value <= 0)
          {
            await ShowMessageBoxAsync(GetStringTranslation("IntervallFehler", "'Interval', 'Unit', 'Period/From/To', 'Amount' must be entered."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
            return false;
          }
          // Finds the active interval unit whose ValueName is "STD". Only if it exists and is
          // selected is the interval capped: 25 is rejected, 24 passes. Without that item there is
          // no cap.
          var ereignis = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).ActiveItems.FirstOrDefault(x => x.BO.ValueName == "STD");
          if (ereignis != null)
          {
            if (CurrentINJ.PlanDescriptor.IntervallEinheitID == ereignis.ID &&  CurrentINJ.PlanDescriptor.Intervall > 24)
            {
              await ShowMessageBoxAsync(GetStringTranslation("IntervallFehler2", "The number of hours can be maximally 24."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
              return false;
            }
          }
          break;
        // Null weekday flags become false. The table then needs at least one time row with Menge
        // above 0 and at least one weekday set.
        case PlaningTypeEnum.Tabelle:
          if (CurrentINJ.PlanDescriptor.TabelleMo == null)
            CurrentINJ.PlanDescriptor.TabelleMo = false;
          if (CurrentINJ.PlanDescriptor.TabelleDi == null)
            CurrentINJ.PlanDescriptor.TabelleDi = false;
          if (CurrentINJ.PlanDescriptor.TabelleMi == null)
            CurrentINJ.PlanDescriptor.TabelleMi = false;
          if (CurrentINJ.PlanDescriptor.TabelleDo == null)
            CurrentINJ.PlanDescriptor.TabelleDo = false;
          if (CurrentINJ.PlanDescriptor.TabelleFr == null)
            CurrentINJ.PlanDescriptor.TabelleFr = false;
          if (CurrentINJ.PlanDescriptor.TabelleSa == null)
            CurrentINJ.PlanDescriptor.TabelleSa = false;
          if (CurrentINJ.PlanDescriptor.TabelleSo == null)
            CurrentINJ.PlanDescriptor.TabelleSo = false;
          if (CurrentINJ.PlanDescriptor.ZeitTabelle.FirstOrDefault(x => x.Menge > 0) == null)
          {
            await ShowMessageBoxAsync(GetStringTranslation("TabelleFehler", "At least one row must have 'Amount' greater than 0."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.YesNo);
            return false;
          }
          // The if branch is an empty statement. The error in the else branch is reached only when
          // every weekday flag is false.
          if (CurrentINJ.PlanDescriptor.TabelleMo == true || 
              CurrentINJ.PlanDescriptor.TabelleDi == true || 
              CurrentINJ.PlanDescriptor.TabelleMi == true || 
              CurrentINJ.PlanDescriptor.TabelleDo == true || 
              CurrentINJ.PlanDescriptor.TabelleFr == true || 
              CurrentINJ.PlanDescriptor.TabelleSa == true || 
              CurrentINJ.PlanDescriptor.TabelleSo == true
            ) ;
          else
          {
            await ShowMessageBoxAsync(GetStringTranslation("TabelleFehler2", "At least one weekday must be selected."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
            return false;
          }
          break;
        // Custom plans need one row above 0 anywhere in CustomTabelle, which holds the padded 14
        // days plus any days added by the user. Any other planning type has no extra checks.
        case PlaningTypeEnum.Custom:
          if (CurrentINJ.PlanDescriptor.CustomTabelle.FirstOrDefault(x => x.Menge > 0) == null)
          {
            await ShowMessageBoxAsync(GetStringTranslation("CustomFehler", "At least one row must have 'Amount' greater than 0."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
            return false;
          }
          break;
      }

      // Sends the original's GlobalID when an original exists, otherwise the current record's own
      // GlobalID.
      var ret = await DORRIVIKApplicationSource.Application.CoreBackend.IsInjektionConflict(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentINJ, OriginalINJ?.GlobalID ?? CurrentINJ.GlobalID);
      // A failed or missing backend answer blocks the save without a message here.
      if (ret == null || ret.HasError == true)
        return false;
      if (ret.Payload == true)
      {
        // The flag is cleared before the prompt, so cancelling leaves it false, and it becomes
        // true only on Yes.
        _ignoreconflictwhensave = false;
        if (await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_DataConflictMessage", "Conflicting data already exists. Do you want to continue?"), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_DataConflictCaption", "Data conflict"), MessageButton.YesNo) != MessageResult.Yes)
          return false;
        _ignoreconflictwhensave = true;
      }

      return true;
    }

    /// <summary>
    /// Create mode makes one write. Edit mode first writes the closed original, if there is one,
    /// and then the current record; a failed write shows the resolved error and stops.
    /// </summary>
    protected async override Task<Boolean> OnSaveDataAsync()
    {
      if (await base.OnSaveDataAsync() == false)
        return false;
      // A rejected record always skips the backend conflict check, as does any record the user
      // confirmed during verification.
      bool ignoreconflict = CurrentINJ.BO.Rejected == true || _ignoreconflictwhensave == true ? true : false;
      if (IsCreateNewMode)
      {
        CurrentINJ.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
        CurrentINJ.BO.ModifiedOn = DateTimeOffset.Now;
        CurrentINJ.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
        CurrentINJ.BO.CreatedOn = DateTimeOffset.Now;
        // A newly created record is always written as not rejected.
        CurrentINJ.BO.Rejected = false;

        var r = await DORRIVIKApplicationSource.Application.CoreBackend.WriteInjektion(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentINJ, ignoreconflict);
        if (r == null || r.HasError == true)
          return false;
        CurrentINJ.AcceptChanges();
      }
      else if (IsEditMode)
      {
        // Gets a serial group ID from the web queue for the original's GlobalID and passes it to
        // both writes below. It stays null when there is no original.
        Guid? saveid = OriginalINJ != null ? WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalINJ.GlobalID, OriginalINJ.GlobalID) : null;

        if (OriginalINJ != null)
        {
          // Closes the original exactly at the new record's start, which is why verification
          // requires the new start to be later.
          OriginalINJ.BO.Bis = CurrentINJ.Von;
          OriginalINJ.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
          OriginalINJ.BO.ModifiedOn = DateTimeOffset.Now;
          CurrentINJ.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
          CurrentINJ.BO.ModifiedOn = DateTimeOffset.Now;
          CurrentINJ.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
          CurrentINJ.BO.CreatedOn = DateTimeOffset.Now;
          // The original is written with conflict checking on (false), whatever the user answered.
          // If this write fails, the current record is not written at all.
          var m = await DORRIVIKApplicationSource.Application.CoreBackend.WriteInjektion(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalINJ,false, saveid);
          if (m == null || m.HasError == true)
          {
            await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(m?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
            return false;
          }
        }
        var r = await DORRIVIKApplicationSource.Application.CoreBackend.WriteInjektion(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentINJ, ignoreconflict, saveid);
        if (r == null || r.HasError == true)
        {
          await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(r?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
          return false;
        }
        // Clears change tracking after a successful write, so HasChanges is false before the page
        // is left.
        CurrentINJ.AcceptChanges();
      }

      return true;
    }
    #endregion

    #region Data Access
    /// <summary>
    /// Returns null for both a missing response and an error response; callers cannot tell these
    /// apart.
    /// </summary>
    private async Task<InjektionBO> LoadINJ(Guid id)
    {
      var ret = await DORRIVIKApplicationSource.Application.CoreBackend.GetInjektion(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, id);
      if (ret == null || ret.HasError)
        return null;
      return ret.Payload;
    }

    /* Ergaenzt die Tabellen um alle Items fuer die aktiven Schichten, damit im GridControl alle Eintraege angezeigt werden, 
     * andernfalls nur die die bereits in der Datenbank sind
     * */
    private void EnhanceInjektion(InjektionBO inj)
    {
      // The clear and rebuild of ZeitTabelle are done with ZeitTabelleView sync paused, then
      // resumed. CustomTabelle is rebuilt without a pause.
      inj.PlanDescriptor.ZeitTabelleView.PauseSourceSync();

      // Takes a snapshot before clearing. Rows whose shift is not active or has MediSort outside 1
      // to 6 are not re-added and so drop out of the table.
      List<PlaningDescriptor.PlaningTimeTableItem> lst = inj.PlanDescriptor.ZeitTabelle.ToList();
      inj.PlanDescriptor.ZeitTabelle.Clear();
      // Qualifying shifts are active with MediSort from 1 to 6, ordered by start time. Each gets
      // the existing row for that shift, or a new empty row with ID -1; when two rows match, only
      // the first is kept.
      foreach (var schicht in DORRIVIKApplicationSource.Application.SchichtCache.Where(x => x.BO.MediSort.HasValue && x.BO.MediSort.Value > 0 && x.BO.MediSort.Value < 7 && x.BO.IsActive == true).OrderBy(x => x.BO.SchichtVon))
      {
        var nsi = lst.FirstOrDefault(x => x.SchichtID == schicht.ID);
        if (nsi == null)
        {
          var na = new PlaningDescriptor.PlaningTimeTableItem();
          na.ID = -1;
          na.GlobalID = Guid.NewGuid();
          na.SchichtID = schicht.ID;
          na.Von = schicht.BO.SchichtVon;
          na.Bis = schicht.BO.SchichtBis;
          na.Menge = 0;
          na.Zeitpunkt = false;

          inj.PlanDescriptor.ZeitTabelle.Add(na);
        }
        else
          inj.PlanDescriptor.ZeitTabelle.Add(nsi);
      }
      inj.PlanDescriptor.ZeitTabelleView.ResumeSourceSync();

      // Rebuilds the custom table for 14 days starting today, one row per day per qualifying
      // shift. Example: 3 shifts give 42 rows. Rows dated before today or after that window are
      // dropped.
      List<PlaningDescriptor.PlaningCustomTableItem> lst2 = inj.PlanDescriptor.CustomTabelle.ToList();
      inj.PlanDescriptor.CustomTabelle.Clear();
      DateTime dat1 = DateTime.Today;
      DateTime dat2 = dat1.AddDays(14);
      while (dat1 < dat2)
      {
        foreach (var schicht in DORRIVIKApplicationSource.Application.SchichtCache.Where(x => x.BO.MediSort.HasValue && x.BO.MediSort.Value > 0 && x.BO.MediSort.Value < 7 && x.BO.IsActive == true).OrderBy(x => x.BO.SchichtVon))
        {
          // Existing rows are matched by shift and by the calendar date of their start.
          var nsi = lst2.FirstOrDefault(x => x.SchichtID == schicht.ID && x.Von.Date == dat1);
          if (nsi == null)
          {
            var na = new PlaningDescriptor.PlaningCustomTableItem();
            na.ID = -1;
            na.GlobalID = Guid.NewGuid();
            na.SchichtID = schicht.ID;
            na.Von = dat1 + schicht.BO.SchichtVon;
            na.Bis = dat1 + schicht.BO.SchichtBis;
            // A shift that starts later than it ends runs past midnight: start 22:00 and end 06:00
            // gives an end at 06:00 on the next day.
            if (schicht.BO.SchichtVon > schicht.BO.SchichtBis)
              na.Bis = na.Bis.AddDays(1);
            na.Menge = 0;

            inj.PlanDescriptor.CustomTabelle.Add(na);
          }
          else
            inj.PlanDescriptor.CustomTabelle.Add(nsi);
        }
        dat1 = dat1.AddDays(1);
      }
    }
    #endregion

    #region View States
    public override void OnSaveState(IDictionary<string, Object> storage)
    {
      base.OnSaveState(storage);
    }

    public override void OnLoadState(IDictionary<string, Object> storage)
    {
      base.OnLoadState(storage);
    }
    #endregion View States

    #region Parameters
    /// <summary>
    /// Defaults for the page parameters. A BewohnerID of "0" means create mode builds no record,
    /// and the empty GUID is what InjektionID holds when none is passed.
    /// </summary>
    protected override void OnInitializeParameters()
    {
      base.OnInitializeParameters();
      this.Parameters.Add("InjektionID", Guid.Empty.ToString());
      this.Parameters.Add("BewohnerID", "0");
      this.Parameters.Add("CreateNew", "0");
      this.Parameters.Add("EditMode", "0");
    }
    #endregion Parameters

    #region Page Commands
    /// <summary>
    /// Commands are registered under string keys that the properties below look up; a key changed
    /// in one place but not the other makes the property return null.
    /// </summary>
    protected override void OnInitializeCommands()
    {
      base.OnInitializeCommands();

      this.Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
      this.Commands.Add(new PageCommand("AllergyCommand", OnAllergyCommand));
      this.Commands.Add(new PageCommand("AddCustomDayCommand", OnAddCustomDayCommand));
      this.Commands.Add(new PageCommand("TodayCommand", OnTodayCommand));
      this.Commands.Add(new PageCommand("BrowseMedikamentCommand", OnBrowseMedikamentCommand));
      this.Commands.Add(new PageCommand("BrowseFachPersonCommand", OnBrowseFachPersonCommand));
      this.Commands.Add(new PageCommand("ClearFachPersonCommand", OnClearFachPersonCommand));
    }

    /// <summary>
    /// Each access does a linear search of Commands by key.
    /// </summary>
    public PageCommand SaveCommand
    {
      get { return Commands.FirstOrDefault(x => x.Key == "SaveCommand") as PageCommand; }
    }

    public PageCommand AllergyCommand
    {
      get { return Commands.FirstOrDefault(x => x.Key == "AllergyCommand") as PageCommand; }
    }

    public PageCommand AddCustomDayCommand
    {
      get { return Commands.FirstOrDefault(x => x.Key == "AddCustomDayCommand") as PageCommand; }
    }

    public PageCommand TodayCommand
    {
      get { return Commands.FirstOrDefault(x => x.Key == "TodayCommand") as PageCommand; }
    }

    public PageCommand BrowseMedikamentCommand
    {
      get { return Commands.FirstOrDefault(x => x.Key == "BrowseMedikamentCommand") as PageCommand; }
    }

    public PageCommand BrowseFachPersonCommand
    {
      get { return Commands.FirstOrDefault(x => x.Key == "BrowseFachPersonCommand") as PageCommand; }
    }

    public PageCommand ClearFachPersonCommand
    {
      get { return Commands.FirstOrDefault(x => x.Key == "ClearFachPersonCommand") as PageCommand; }
    }
    #endregion Page Commands

    #region FeatureStates
    /// <summary>
    /// The four sections match the four planning types; OnEnableDisable decides which of them are
    /// enabled.
    /// </summary>
    protected override void OnInitializeFeatureStates()
    {
      base.OnInitializeFeatureStates();
      this.FeatureStates.Add(new FeatureState("BedarfFS"));
      this.FeatureStates.Add(new FeatureState("IntervallFS"));
      this.FeatureStates.Add(new FeatureState("TabelleFS"));
      this.FeatureStates.Add(new FeatureState("CustomFS"));
    }

    public FeatureState BedarfFS
    {
      get { return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "BedarfFS"); }
    }
    public FeatureState IntervallFS
    {
      get { return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "IntervallFS"); }
    }
    public FeatureState TabelleFS
    {
      get { return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "TabelleFS"); }
    }
    public FeatureState CustomFS
    {
      get { return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "CustomFS"); }
    }
    #endregion FeatureStates

    #region CollectionViews
    /// <summary>
    /// Returns null in design mode. In read-only mode the view wraps Ordered, otherwise
    /// ActiveItems. The mode is read only when the view is first built, so a later mode change does
    /// not rebuild it.
    /// </summary>
    public CollectionView<LookUpItemBO> EreignisList
    {
      get
      {
        if (DORRIVIKApplicationSource.IsDesignMode)
          return null;
        if (_ereignisList == null)
          _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
        return _ereignisList;
      }
    }

    /// <summary>
    /// Built the same way as EreignisList, from ReiterTypCache.
    /// </summary>
    public CollectionView<ReiterTypBO> ReiterTypList
    {
      get
      {
        if (DORRIVIKApplicationSource.IsDesignMode)
          return null;
        if (_reiterTypList == null)
          _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered : DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems);
        return _reiterTypList;
      }
    }

    /// <summary>
    /// Same pattern, for the Applikation lookup type.
    /// </summary>
    public CollectionView<LookUpItemBO> ApplikationList
    {
      get
      {
        if (DORRIVIKApplicationSource.IsDesignMode)
          return null;
        if (_applikationList == null)
          _applikationList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Applikation).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Applikation).ActiveItems);
        return _applikationList;
      }
    }

    /// <summary>
    /// Same pattern, for the ApplikationArt lookup type.
    /// </summary>
    public CollectionView<LookUpItemBO> ApplikationArtList
    {
      get
      {
        if (DORRIVIKApplicationSource.IsDesignMode)
          return null;
        if (_applikationArtList == null)
          _applikationArtList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ApplikationArt).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ApplikationArt).ActiveItems);
        return _applikationArtList;
      }
    }

    /// <summary>
    /// Same pattern, for the IntervallEinheit lookup type, the same list verification searches for
    /// the "STD" unit.
    /// </summary>
    public CollectionView<LookUpItemBO> EinheitList
    {
      get
      {
        if (DORRIVIKApplicationSource.IsDesignMode)
          return null;
        if (_einheitList == null)
          _einheitList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).ActiveItems);
        return _einheitList;
      }
    }

    /// <summary>
    /// Same pattern, from SchichtCache directly.
    /// </summary>
    public CollectionView<SchichtBO> SchichtList
    {
      get
      {
        if (DORRIVIKApplicationSource.IsDesignMode)
          return null;
        if (_schichtList == null)
          _schichtList = new CollectionView<SchichtBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.SchichtCache.Ordered : DORRIVIKApplicationSource.Application.SchichtCache.ActiveItems);
        return _schichtList;
      }
    }
    #endregion CollectionViews

    #region Command Handler
    /// <summary>
    /// Navigates back only when the save returns true, so a failed check or write keeps the page
    /// open.
    /// </summary>
    private async void OnSaveCommand()
    {
      if (await SaveDataAsync() == false)
        return;
      await NavigateBackAsync();
    }

    /// <summary>
    /// Appends one day after the latest start date in the custom table, or today when the table is
    /// empty. Example: a last row dated the 14th adds rows for the 15th.
    /// </summary>
    private void OnAddCustomDayCommand()
    {
      DateTime dat = default(DateTime);
      if (CurrentINJ.PlanDescriptor.CustomTabelle.Count == 0)
        dat = DateTime.Now.Date;
      else
      {
        var maxda = CurrentINJ.PlanDescriptor.CustomTabelle.Max(x => x.Von.Date);
        dat = maxda.AddDays(1);
      }
      // This filter checks MediSort 1 to 6 but not IsActive. The new rows get no ID or GlobalID
      // here, unlike the rows made by EnhanceInjektion.
      foreach (var schicht in DORRIVIKApplicationSource.Application.SchichtCache.Where(x => x.BO.MediSort.HasValue && x.BO.MediSort.Value > 0 && x.BO.MediSort.Value < 7).OrderBy(x => x.BO.SchichtVon))
      {
        var na = new PlaningDescriptor.PlaningCustomTableItem();
        na.SchichtID = schicht.ID;
        na.Von = dat + schicht.BO.SchichtVon;
        na.Bis = dat + schicht.BO.SchichtBis;
        if (schicht.BO.SchichtVon > schicht.BO.SchichtBis)
          na.Bis = na.Bis.AddDays(1);
        na.Menge = 0;
        CurrentINJ.PlanDescriptor.CustomTabelle.Add(na);
      }
      // Asks the view to scroll to the added day.
      RequestViewAction(new BringDayIntoViewArgs(dat));
      EnableDisable();
    }

    /// <summary>
    /// Also run from OnNavigatedTo, so the page opens scrolled to today.
    /// </summary>
    private void OnTodayCommand()
    {
      RequestViewAction(new BringDayIntoViewArgs(DateTime.Now.Date));
      EnableDisable();
    }

    /// <summary>
    /// Passes the current drug so the browser can start from it. The ID is replaced only when the
    /// user makes a choice.
    /// </summary>
    private async void OnBrowseMedikamentCommand()
    {
      BrowseMedikamentArgs ba = new BrowseMedikamentArgs(CurrentINJ.MedikamentID);
      await RequestViewAction(ba);
      if (ba.Chosen)
      {
        CurrentINJ.MedikamentID = ba.MedikamentID;
      }
      EnableDisable();
    }

    /// <summary>
    /// Opens a generic search for medical staff, showing last and first name, keyed by the staff
    /// member's BO ID, with a "..." placeholder as the empty item.
    /// </summary>
    private async void OnBrowseFachPersonCommand()
    {
      BrowseSearchItemArgs ba = new BrowseSearchItemArgs();
      ba.Caption = DORRIVIKApplicationSource.Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician");
      ba.Columns = new (String title, String path, int width)[] {
          (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_LastName", "Lastname"), nameof(FachPersonBO.BO) + "." + nameof(FachPersonDefBO.Name), 100),
          (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_FirstName", "Firstname"), nameof(FachPersonBO.BO) + "." + nameof(FachPersonDefBO.Vorname), 100)
        };
      ba.KeySelector = x => (x as FachPersonBO)?.BO.ID;
      ba.EmptyItemCreator = () => new FachPersonBO(new FachPersonDefBO() { Name = "...", Vorname = "..." });
      // Returns null when the search fails. Otherwise results are sorted by last name, then first
      // name, joined with an underscore.
      ba.ListLoader = async (String searchtext, int? maxcnt) =>
      {
        var ret = await DORRIVIKApplicationSource.Application.CoreBackend.SearchFachPerson(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, searchtext, true, maxcnt);
        if (ret.HasError)
          return null;
        var lst = from xr in ret.Payload
                  orderby xr.BO.Name + "_" + xr.BO.Vorname
                  select (Object)xr;
        return lst.ToList();
      };
      await RequestViewAction(ba);
      if (ba.Chosen)
      {
        // The chosen key is converted back to an int, matching the int ID returned by KeySelector.
        CurrentINJ.BO.FachPersonID = ba.SelectedItemID.ConvertToInt();
      }
      EnableDisable();
    }

    /// <summary>
    /// Clears the ordering staff member; verification then fails until one is chosen again.
    /// </summary>
    private void OnClearFachPersonCommand()
    {
      CurrentINJ.BO.FachPersonID = null;
      EnableDisable();
    }

    private async void OnAllergyCommand()
    {
      // The resident is taken from the loaded injection; _bewohnerid is used only when none is
      // loaded.
      var ret = await DORRIVIKApplicationSource.Application.CoreBackend.GetBewohner(DORRIVIKApplicationSource.Application.CurrentAccount, CurrentINJ?.BO.BewohnerID ?? _bewohnerid);
      // A failed lookup ends the command silently.
      if (ret.HasError == true)
        return;
      var bew = ret.Payload;

      // Shows the resident's drug allergy text in a text browser.
      BrowseTextArgs ba = new BrowseTextArgs(GetStringTranslation("DrugAllergiesCaption", "Drug Allergies"), String.Empty, bew.BO.MedikamentenAllergie, String.Empty, true, true);
      await RequestViewAction(ba);
    }
    #endregion Command Handler

    #region INotifyPropertyChanged
    /// <summary>
    /// Save needs no load or save in progress, create or edit mode, the Insert right for this view,
    /// and no emergency mode. The allergy command needs only the right and no emergency mode.
    /// </summary>
    protected override void OnEnableDisable()
    {
      base.OnEnableDisable();

      // Going back is blocked only while a save is running, not while loading.
      GoBackCommand.Enabled = AsyncSavingInProgress == false;
      SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode == true || IsEditMode == true) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert == true && ! DORRIVIKApplicationSource.Application.EmergencyMode;
      AllergyCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert == true && !DORRIVIKApplicationSource.Application.EmergencyMode;
      AddCustomDayCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode == true || IsEditMode == true);
      TodayCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress;
      BrowseMedikamentCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode == true || IsEditMode == true);
      BrowseFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode == true || IsEditMode == true);
      ClearFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode == true || IsEditMode == true);
      // The section for the current planning type is always enabled. The other sections are
      // enabled only while Save is enabled, so with saving disabled only the chosen type's section
      // is active.
      if (CurrentINJ != null)
      {
        BedarfFS.Enabled = CurrentINJ.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf || SaveCommand.Enabled;
        IntervallFS.Enabled = CurrentINJ.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall || SaveCommand.Enabled;
        TabelleFS.Enabled = CurrentINJ.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle || SaveCommand.Enabled;
        CustomFS.Enabled = CurrentINJ.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom || SaveCommand.Enabled;
      }
      else
      {
        // With no record loaded, every section is disabled.
        BedarfFS.Enabled = false;
        IntervallFS.Enabled = false;
        TabelleFS.Enabled = false;
        CustomFS.Enabled = false;
      }     
    }
    #endregion INotifyPropertyChanged
  }
}
