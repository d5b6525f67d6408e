/*
 * Edits one care record that arrives as a PflegenachweisBO in CommunicationBag. On load, rejected
 * or Verlauf-error records are edited as the same instance; any other record is edited as a clone
 * whose missing actual times, quantity and duration are filled from the planned values. Saving in
 * edit mode writes CurrentPN to the backend and merges the result back into OriginalPN. The two
 * commands mark the record done or not done, attach or update a care report (Pflegebericht) where
 * settings ask for one, save, and hand results back through CommunicationBag. The not-done path
 * can also write a rescheduled copy for a chosen shift.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared.WebQueue;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace DORRIVIK.Shared.VL
{
public class PflegenachweisEditVL : EDKMViewLogicBase
{
/// <summary>
/// The four lookup views are built lazily by their properties and then cached, so the read-only
/// choice between Ordered and ActiveItems is fixed at first access.
/// </summary>
private CollectionView<LookUpItemBO> _ereignisList = null;
private CollectionView<ReiterTypBO> _reiterTypList = null;
private CollectionView<LookUpItemBO> _mitwirkungbewohnerList = null;
private CollectionView<LookUpItemBO> _anwesenheitPflegeList = null;
/// <summary>
/// Holds either the same instance as _originalPN or a clone of it, as decided in OnLoadDataAsync.
/// </summary>
[ViewLogicState] private PflegenachweisBO _currentPN = null;
[ViewLogicState] private PflegenachweisBO _originalPN = null; 
/// <summary>
/// Mirrors whether CurrentPN has a Pflegebericht attached; see the PBOn setter for its side
/// effects.
/// </summary>
[ViewLogicState] private bool _pbOn = false; 
public PflegenachweisEditVL() : base()
    {
    }
protected override string ViewID {
    get {
        // Also used as the key for the user's access rights in OnEnableDisable.
        return "LEISTUNGSNACHWEIS2";
    }
}

#region - Overrides -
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
    #region - Main Code -
    // Read-only mode shows every lookup entry, inactive ones included; the editable modes let only
    // active entries be picked.
    if (IsReadOnlyMode)
            {
            MitwirkungbewohnerList.Filter = null;
            AnwesenheitPflegeList.Filter = null;
            EreignisList.Filter = null;
            ReiterTypList.Filter = null;
        }
        else
        {
            MitwirkungbewohnerList.Filter = x => x.BO.IsActive;
            AnwesenheitPflegeList.Filter = x => x.BO.IsActive;
            EreignisList.Filter = x => x.BO.IsActive;
            ReiterTypList.Filter = x => x.BO.IsActive;
        }

        // Any other CommunicationBag content yields null here, which clears CurrentPN, and
        // OnNavigatedTo then navigates back.
        OriginalPN = CommunicationBag as PflegenachweisBO;
        if (OriginalPN != null)
        {
            // Rejected or Verlauf-error records are edited as the very same instance, so edits
            // show in the caller's object at once and no defaults are filled. Every other record
            // is cloned, and OriginalPN only receives values through Merge after a successful
            // save.
            if (OriginalPN.BO.Rejected || OriginalPN.BO.VerlaufError)
            {
                CurrentPN = OriginalPN;
            }
            else
            {
                CurrentPN = OriginalPN.Clone();
                if (CurrentPN.BO.ZeitVon == null || CurrentPN.BO.ZeitBis == null)
                {
                    CurrentPN.BO.ZeitVon = CurrentPN.BO.SollVon ?? DateTime.Now.FloorToMinutes();
                    if (CurrentPN.BO.ZeitVon != null)
                    { 
                        if (CurrentPN.BO.SollDauer != null)
                        {
                            CurrentPN.BO.ZeitBis = CurrentPN.BO.ZeitVon.Value.AddMinutes(CurrentPN.BO.SollDauer.Value);
                            CurrentPN.BO.PflegeDauer = CurrentPN.BO.SollDauer.Value;
                        }
                        else if (CurrentPN.BO.SollBis != null)
                            CurrentPN.BO.ZeitBis = CurrentPN.BO.SollBis.Value;
                        else
                            CurrentPN.BO.ZeitBis = CurrentPN.BO.ZeitVon;
                    }
                }
                
                // A missing quantity defaults to the planned quantity, which may itself be null.
                if (CurrentPN.BO.Menge == null)
                    CurrentPN.BO.Menge = CurrentPN.BO.SollMenge;
                // Both times are non-null here, because the block above fills any missing one.
                // Without SollDauer the duration is their difference in whole minutes, truncated
                // by the int cast: 08:00 to 08:45:30 gives 45.
                if (CurrentPN.BO.PflegeDauer == null)
                {
                    if (CurrentPN.BO.SollDauer != null)
                        CurrentPN.BO.PflegeDauer = CurrentPN.BO.SollDauer.Value;
                    else
                        CurrentPN.BO.PflegeDauer = (int)(CurrentPN.BO.ZeitBis.Value - CurrentPN.BO.ZeitVon.Value).TotalMinutes;
                }
            }
            // The PBOn setter only adds or removes a report when no asynchronous load is in
            // progress.
            if (CurrentPN.Pflegebericht != null)
            {
                PBOn = true;
            }
            else
            {
                PBOn = false;
            }
            // Accepting here keeps the filled-in defaults from counting as user changes, since
            // OnHasChanges reads IsChanged.
            CurrentPN.AcceptChanges();
        }
        else
            CurrentPN = null;
    #endregion - Main Code -
    }
/// <summary>
/// Read-only mode never reports changes, whatever state CurrentPN is in.
/// </summary>
protected override bool OnHasChanges()
    {
    if (CurrentPN != null)
        {
        if (IsEditMode||IsCreateNewMode)
            {
            return CurrentPN.IsChanged;
            }
    }
    return false;
    }
protected override void OnNavigatedTo(bool navigatedBack)
    {
    base.OnNavigatedTo(navigatedBack);
    // Without a record there is nothing to edit; the navigation is started but not awaited.
    if (CurrentPN == null)
        this.NavigateBackAsync();
    }
protected override async Task OnRefreshDataAsync()
    {
    await base.OnRefreshDataAsync();
    }
protected override async Task<bool> OnVerifyDataAsync()
{
    if (!await base.OnVerifyDataAsync())
        return false;

    // A record marked not done, i.e. with ErledigtDatum set, always needs a Verlauf remark.
    if (!CurrentPN.BO.Erledigt)
    {
        if (CurrentPN.BO.ErledigtDatum != null && string.IsNullOrEmpty(CurrentPN.BO.VerlaufBemerkung))
            {
                await ShowMessageBoxAsync(GetStringTranslation("VerlaufMandatoryFehler", "Enter 'Verlauf' please."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
    }
    // For a done record, the backend decides whether a Verlauf remark is required. If that call
    // returns an error, this check passes.
    if (CurrentPN.BO.Erledigt)
    {
        if (CurrentPN.BO.ErledigtDatum != null && string.IsNullOrEmpty(CurrentPN.BO.VerlaufBemerkung))
        {   
            var verlaufNeed = await EDKMApplicationSource.Application.CoreBackend.GetPNVerlaufNeed(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentPN); 
            if (!verlaufNeed.HasError && verlaufNeed.Payload == true)
            {
                await ShowMessageBoxAsync(GetStringTranslation("VerlaufMandatoryFehler", "Enter 'Verlauf' please."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
        }
    }
    // An attached report is only valid with an event code chosen.
    if (CurrentPN.Pflegebericht != null)
    {
        if (CurrentPN.Pflegebericht.BO.EreignisCode == null)
        {
            await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_EreignisFehler", "Choose 'Event' please."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK); 
            return false;
        }
    }
    return true;
}
protected override async Task<Boolean> OnSaveDataAsync()
    {
    if (!await base.OnSaveDataAsync())
        return false;

    // Only edit mode writes anything. Other modes return false, which stops both commands before
    // they navigate back.
    if (IsEditMode)
        {
        // Both flags are cleared before writing, so a resent record no longer counts as rejected
        // or in Verlauf error.
        CurrentPN.BO.VerlaufError = false;
        CurrentPN.BO.Rejected = false;
        // The record's GlobalID is passed as both arguments to obtain the serial group handed to
        // WritePflegenachweis.
        var serial = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(CurrentPN.GlobalID, CurrentPN.GlobalID);
        var retVal = await EDKMApplicationSource.Application.CoreBackend.WritePflegenachweis(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentPN, serial, true);
        if (retVal.HasError == false)
            {
            // The backend result is merged into CurrentPN and accepted as unchanged, then copied
            // into OriginalPN so the caller's object holds the saved values. When both fields hold
            // the same instance, the last merge targets itself.
            CurrentPN.Merge(retVal.Payload);
            CurrentPN.AcceptChanges();
            OriginalPN.Merge(CurrentPN);
        }
        }
    else
        {
        return false;
        }
    return true;
    }
public override void OnSaveState(IDictionary<string, Object> storage)
    {
    base.OnSaveState(storage);
    }
public override void OnLoadState(IDictionary<string, Object> storage)
    {
    base.OnLoadState(storage);
    }
protected override void OnInitializeParameters()
    {
    base.OnInitializeParameters();
    // Default parameter values registered for this view.
    this.Parameters.Add("BewohnerID", "0");
    this.Parameters.Add("EditMode", "0");
    }
protected override void OnInitializeCommands()
    {
    base.OnInitializeCommands();
    // Commands are stored by key. The ErledigtCommand and NichtErledigtCommand properties look
    // them up by these strings, so the keys must match.
    this.Commands.Add(new PageCommand("ErledigtCommand", OnErledigtCommand));
    this.Commands.Add(new PageCommand("NichtErledigtCommand", OnNichtErledigtCommand));

    }
public PageCommand ErledigtCommand
    {
    get
        {
        return (PageCommand)this.Commands.FirstOrDefault(x => x.Key == "ErledigtCommand");
    }
}
public PageCommand NichtErledigtCommand
    {
    get
        {
        return (PageCommand)this.Commands.FirstOrDefault(x => x.Key == "NichtErledigtCommand");
    }
}
protected override void OnInitializeFeatureStates()
    {
    base.OnInitializeFeatureStates();
    // Looked up by this name in PflegeberichtFS; a mismatch would make that property return null.
    this.FeatureStates.Add(new FeatureState("PflegeberichtFS"));
}
public FeatureState PflegeberichtFS
    {
    get
        {
        return this.FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS");
    }
}
/// <summary>
/// Returns null in design mode. Otherwise the view is created on first access from the Ordered or
/// ActiveItems cache, and OnLoadDataAsync later sets its Filter.
/// </summary>
public CollectionView<LookUpItemBO> EreignisList {      
    get
        {
        if (EDKMApplicationSource.IsDesignMode)
            {
            return null;
            }
        if (_ereignisList == null)
            {
            _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered:EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
        }
        return _ereignisList;
    }
    }
public CollectionView<ReiterTypBO> ReiterTypList {      
    get
        {
        if (EDKMApplicationSource.IsDesignMode)
            {
            return null;
            }
        if (_reiterTypList == null)
            {
            _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode? EDKMApplicationSource.Application.ReiterTypCache.Ordered:EDKMApplicationSource.Application.ReiterTypCache.ActiveItems);
        }
        return _reiterTypList;
    }
    }
public CollectionView<LookUpItemBO> MitwirkungbewohnerList {      
    get
        {
        if (EDKMApplicationSource.IsDesignMode)
            {
            return null;
            }
        if (_mitwirkungbewohnerList == null)
            {
            _mitwirkungbewohnerList = new CollectionView<LookUpItemBO>(IsReadOnlyMode? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Mitwirkungbewohner).Ordered:EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Mitwirkungbewohner).ActiveItems);
        }
        return _mitwirkungbewohnerList;
    }
    }
public CollectionView<LookUpItemBO> AnwesenheitPflegeList {      
    get
        {
        if (EDKMApplicationSource.IsDesignMode)
            {
            return null;
            }
        if (_anwesenheitPflegeList == null)
            {
            _anwesenheitPflegeList = new CollectionView<LookUpItemBO>(IsReadOnlyMode? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.AnwesenheitPflege).Ordered:EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.AnwesenheitPflege).ActiveItems);
        }
        return _anwesenheitPflegeList;
    }
    }
/// <summary>
/// Assigning the value already held raises no PropertyChanged.
/// </summary>
public PflegenachweisBO CurrentPN
    {
    get
        {
        return this._currentPN;
    }
set
    {
    if (value == this.CurrentPN)
        {
        return;
    }
        this._currentPN = value;
        this.OnPropertyChanged("CurrentPN");}
}
public PflegenachweisBO OriginalPN
    {
    get
        {
        return this._originalPN;
    }
set
    {
    if (value == this.OriginalPN)
        {
        return;
    }
        this._originalPN = value;
        this.OnPropertyChanged("OriginalPN");}
}
public bool PBOn
    {
    get
        {
        return this._pbOn;
    }
set
    {
    if (value == this.PBOn)
        {
        return;
    }
        // While a load is in progress, only the flag changes. Otherwise, switching on creates a
        // new report dated ZeitVon, else SollVon, else now, and switching off removes the attached
        // report.
        if (!AsyncLoadingInProgress)
        {           
            if (_pbOn == false)
            {
                CurrentPN.Pflegebericht = CreatePB(CurrentPN.BO.BewohnerID, CurrentPN.BO.ZeitVon == null ? (CurrentPN.BO.SollVon == null ? DateTimeOffset.Now : CurrentPN.BO.SollVon.Value) : CurrentPN.BO.ZeitVon.Value, CurrentPN.BO.GlobalID, ReferenceFromEnum.Pflegenachweis);
            }
            else
            {
                CurrentPN.Pflegebericht = null;

        }

        }
        this._pbOn = value;   
        this.OnPropertyChanged("PBOn");      
        // Refreshes PflegeberichtFS, whose Enabled state depends on PBOn.
        this.EnableDisable();}
}
protected override void OnGoBackCommand()
    {
        // Clearing CommunicationBag tells the previous view that nothing was returned.
        CommunicationBag = null;
    base.OnGoBackCommand();
    }
private async void OnErledigtCommand()
    {
    try
        {
        StartLongAction();
        await Task.Delay(100);
        CurrentPN.BO.Erledigt = true;
        CurrentPN.BO.ErledigtDatum = DateTime.Now;
        CurrentPN.BO.ErledigtID = EDKMApplicationSource.Application.CurrentUser.ID;

        // Without an attached report, one is created only when the account setting for
        // Pflegenachweis is true; null or false adds none. An existing report is updated in place
        // instead.
        if (CurrentPN.Pflegebericht == null)
        {
            bool? create = EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Pflegenachweis);
            if (create == true)
            {
                PflegeberichtBO pb = null;
                // The payload is used as returned by the backend.
                pb = (await EDKMApplicationSource.Application.CoreBackend.CreatePflegeberichtForEntity(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentPN.BO.BewohnerID, CurrentPN.BO.ZeitVon == null ? (CurrentPN.BO.SollVon == null ? DateTimeOffset.Now : CurrentPN.BO.SollVon.Value) : CurrentPN.BO.ZeitVon.Value, CurrentPN.GlobalID, ReferenceFromEnum.Pflegenachweis)).Payload;
                pb.BO.MassnahmenDauer = null;
                pb.BO.MassnahmenBemerkung = CurrentPN.BO.VerlaufBemerkung;
                pb.BO.MassnahmenID = CurrentPN.BO.MassnahmeID;
                // Medication is taken from Medikation, else from Injektion, else left null.
                pb.BO.MedikamentID = CurrentPN.Medikation?.MedikamentID == null ? CurrentPN.Injektion?.MedikamentID == null ? null : CurrentPN.Injektion?.MedikamentID.Value : CurrentPN.Medikation?.MedikamentID.Value;
                pb.BO.AnordnungID = CurrentPN.Verordnung?.VerordnungID == null ? null : CurrentPN.Verordnung?.VerordnungID.Value;
                // 1 marks the measure as done; the not-done path writes 0.
                pb.BO.MassnahmenErledigt = 1;
                pb.BO.EreignisBemerkung = string.Empty;
                pb.BO.IsActive = true;
                pb.BO.CreatedOn = CurrentPN.BO.CreatedOn;
                pb.BO.CreatedBy = CurrentPN.BO.CreatedBy;
                pb.BO.ModifiedOn = CurrentPN.BO.ModifiedOn;
                pb.BO.ModifiedBy = CurrentPN.BO.ModifiedBy;
                CurrentPN.Pflegebericht = pb;
            }           
        }
        else
        {
            CurrentPN.Pflegebericht.BO.MassnahmenDauer = null;
            CurrentPN.Pflegebericht.BO.MassnahmenBemerkung = CurrentPN.BO.VerlaufBemerkung;
            CurrentPN.Pflegebericht.BO.MassnahmenID = CurrentPN.BO.MassnahmeID;
            CurrentPN.Pflegebericht.BO.MedikamentID = CurrentPN.Medikation?.MedikamentID == null ? CurrentPN.Injektion?.MedikamentID == null ? null : CurrentPN.Injektion?.MedikamentID.Value : CurrentPN.Medikation?.MedikamentID.Value;
            CurrentPN.Pflegebericht.BO.AnordnungID = CurrentPN.Verordnung?.VerordnungID == null ? null : CurrentPN.Verordnung?.VerordnungID.Value;
            CurrentPN.Pflegebericht.BO.MassnahmenErledigt = 1;
            // An existing report is re-pointed to this record with the done reference, so a report
            // first created on another path ends up with matching reference data.
            CurrentPN.Pflegebericht.BO.ReferenceFrom = ReferenceFromEnum.Pflegenachweis.GetStringValue();
            CurrentPN.Pflegebericht.BO.ReferenceGuid = CurrentPN.BO.GlobalID;
            CurrentPN.Pflegebericht.BO.IsActive = true;
            CurrentPN.Pflegebericht.BO.CreatedOn = CurrentPN.BO.CreatedOn;
            CurrentPN.Pflegebericht.BO.CreatedBy = CurrentPN.BO.CreatedBy;
            CurrentPN.Pflegebericht.BO.ModifiedOn = CurrentPN.BO.ModifiedOn;
            CurrentPN.Pflegebericht.BO.ModifiedBy = CurrentPN.BO.ModifiedBy;
        }

        // If saving fails, the screen stays open with the done state and report kept in CurrentPN.
        if (await SaveDataAsync() == false)
        {
            return;
        }
        // On success, the caller receives a one-element list holding the saved record.
        CommunicationBag = new List<PflegenachweisBO>() { CurrentPN };
        NavigateBackAsync();
    }
    finally
    {
        FinishLongAction();
    }
}
private async void OnNichtErledigtCommand()
    {
    // Collects records to return: an optional rescheduled copy, then CurrentPN.
    List<PflegenachweisBO> pnlist = new List<PflegenachweisBO>();
    try
        {
        StartLongAction();
        await Task.Delay(100);
        // Asks the user for a new date and shift. The date starts at ZeitVon, or now, and the
        // shift ID defaults to the first cached shift, or 0 if there is none.
        var args = new BrowsePNPlaningArgs(CurrentPN.BO.ZeitVon == null ? DateTimeOffset.Now.SetLocalTime(TimeSpan.Zero) : CurrentPN.BO.ZeitVon.Value.SetLocalTime(TimeSpan.Zero), EDKMApplicationSource.Application.SchichtCache.FirstOrDefault()?.ID ?? 0, false);
        await RequestViewAction(args);
        // A null Chosen means the dialog was dismissed, and nothing is changed.
        if (args.Chosen != null)
            {
            CurrentPN.BO.Erledigt = false;
            CurrentPN.BO.ErledigtDatum = DateTime.Now;
            CurrentPN.BO.ErledigtID = EDKMApplicationSource.Application.CurrentUser.ID;
            // A not-done record keeps no actual times.
            CurrentPN.BO.ZeitVon = null;
            CurrentPN.BO.ZeitBis = null;
            bool delete = false;
            if (CurrentPN.Pflegebericht == null)
            {
                bool? create = EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.PflegenachweisNichtErl);
                if (create == true)
                {
                    PflegeberichtBO pb = null;
                    pb = (await EDKMApplicationSource.Application.CoreBackend.CreatePflegeberichtForEntity(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentPN.BO.BewohnerID, CurrentPN.BO.ZeitVon == null ? (CurrentPN.BO.SollVon == null ? DateTimeOffset.Now : CurrentPN.BO.SollVon.Value) : CurrentPN.BO.ZeitVon.Value, CurrentPN.GlobalID, ReferenceFromEnum.PflegenachweisNichtErl)).Payload;
                    pb.BO.MassnahmenDauer = null;
                    pb.BO.MassnahmenBemerkung = CurrentPN.BO.VerlaufBemerkung;
                    pb.BO.MassnahmenID = CurrentPN.BO.MassnahmeID;
                    pb.BO.MedikamentID = CurrentPN.Medikation?.MedikamentID == null ? CurrentPN.Injektion?.MedikamentID == null ? null : CurrentPN.Injektion?.MedikamentID.Value: CurrentPN.Medikation?.MedikamentID.Value;
                    pb.BO.AnordnungID = CurrentPN.Verordnung?.VerordnungID == null ? null : CurrentPN.Verordnung?.VerordnungID.Value;
                    pb.BO.MassnahmenErledigt = 0;
                    pb.BO.EreignisBemerkung = string.Empty;
                    pb.BO.IsActive = true;
                    pb.BO.CreatedOn = CurrentPN.BO.CreatedOn;
                    pb.BO.CreatedBy = CurrentPN.BO.CreatedBy;
                    pb.BO.ModifiedOn = CurrentPN.BO.ModifiedOn;
                    pb.BO.ModifiedBy = CurrentPN.BO.ModifiedBy;
                    CurrentPN.Pflegebericht = pb;
                    // Marks the report as created here, so a failed save can drop it again.
                    delete = true;
                }   
            }
            else
            {
                CurrentPN.Pflegebericht.BO.MassnahmenDauer = null;
                CurrentPN.Pflegebericht.BO.MassnahmenBemerkung = CurrentPN.BO.VerlaufBemerkung;
                CurrentPN.Pflegebericht.BO.MassnahmenID = CurrentPN.BO.MassnahmeID;
                CurrentPN.Pflegebericht.BO.MedikamentID = CurrentPN.Medikation?.MedikamentID == null ? CurrentPN.Injektion?.MedikamentID == null ? null : CurrentPN.Injektion?.MedikamentID.Value : CurrentPN.Medikation?.MedikamentID.Value;
                CurrentPN.Pflegebericht.BO.AnordnungID = CurrentPN.Verordnung?.VerordnungID == null ? null : CurrentPN.Verordnung?.VerordnungID.Value;
                CurrentPN.Pflegebericht.BO.MassnahmenErledigt = 0;
                CurrentPN.Pflegebericht.BO.ReferenceFrom = ReferenceFromEnum.PflegenachweisNichtErl.GetStringValue();
                CurrentPN.Pflegebericht.BO.ReferenceGuid = CurrentPN.BO.GlobalID;
                CurrentPN.Pflegebericht.BO.IsActive = true;
                CurrentPN.Pflegebericht.BO.CreatedOn = CurrentPN.BO.CreatedOn;
                CurrentPN.Pflegebericht.BO.CreatedBy = CurrentPN.BO.CreatedBy;
                CurrentPN.Pflegebericht.BO.ModifiedOn = CurrentPN.BO.ModifiedOn;
                CurrentPN.Pflegebericht.BO.ModifiedBy = CurrentPN.BO.ModifiedBy;
            }
            // A failed save stops the flow; a report created here is dropped and the screen stays
            // open.
            if (await SaveDataAsync() == false)
            {
                if (delete)
                {
                    CurrentPN.Pflegebericht = null;
                }
                return;
            }
            // True means a rescheduled copy is wanted. False saves only the not-done state.
            if ((bool)args.Chosen == true)
            {
                PflegenachweisBO pnc = CurrentPN.Clone();
                pnc.Pflegebericht = null;
                // A fresh GlobalID and ID 0 make the copy a separate record, and it carries no
                // report.
                pnc.BO.GlobalID = Guid.NewGuid();
                pnc.BO.ID = 0;
                // If the chosen shift is not in the cache, no copy is written, but CurrentPN is
                // still returned.
                PlSchichtBO plSchicht = EDKMApplicationSource.Application.PlSchichtCache.FirstOrDefault(x => x.ID == args.PLSchichtID);
                if (plSchicht != null)
                {
                    pnc.BO.ZeitVon = null;
                    pnc.BO.ZeitBis = null;
                    // Planned times come from the shift on the chosen date. Example: a shift from
                    // 22:00 to 06:00 ends before it starts, so SollBis moves to the next day,
                    // giving D 22:00 to D+1 06:00.
                    pnc.BO.SollVon = args.Date.SetLocalTime(plSchicht.BO.SchichtVon);
                    pnc.BO.SollBis = args.Date.SetLocalTime(plSchicht.BO.SchichtBis);
                    if (plSchicht.BO.SchichtBis < plSchicht.BO.SchichtVon)
                    {
                        pnc.BO.SollBis = pnc.BO.SollBis?.AddDays(1);
                    }
                    pnc.BO.VerlaufBemerkung = null;
                    // The copy starts clean: no remark, tab type, completion or time-slot links.
                    pnc.BO.ReiterTypID = null;
                    pnc.BO.Erledigt = false;
                    pnc.BO.ErledigtDatum = null;
                    pnc.BO.ErledigtID = null;
                    pnc.BO.ZeitPt = args.Zeitpunkt;
                    pnc.BO.PflegeleistungID = null;
                    pnc.BO.MedikationID = null;
                    pnc.BO.InjektionID = null;
                    pnc.BO.VerordnungID = null;
                    pnc.BO.PL_ZeitID = null;
                    pnc.BO.MED_ZeitID = null;
                    pnc.BO.INJ_ZeitID = null;
                    pnc.BO.VERORD_ZeitID = null;
                    // The copy keeps one link to its source: the Pflegeleistung's measure, else
                    // the first non-null of MassnahmeID, MedikationID, InjektionID, VerordnungID.
                    // If none is set, the method returns without navigating back, although
                    // CurrentPN has already been saved.
                    if (CurrentPN.BO.PflegeleistungID != null)
                        pnc.BO.MassnahmeID = CurrentPN.Pflegeleistung?.MassnahmeID;
                    else
                    {
                        if (CurrentPN.BO.PflegeleistungID == null && CurrentPN.BO.MassnahmeID != null)
                            pnc.BO.MassnahmeID = CurrentPN.BO.MassnahmeID;
                        else if (CurrentPN.BO.MedikationID != null)
                            pnc.BO.MedikationID = CurrentPN.BO.MedikationID;
                        else if (CurrentPN.BO.InjektionID != null)
                            pnc.BO.InjektionID = CurrentPN.BO.InjektionID;
                        else if (CurrentPN.BO.VerordnungID != null)
                            pnc.BO.VerordnungID = CurrentPN.BO.VerordnungID;
                        else
                            return;

                    }
                    // The copy is written with no serial group. On a backend error it is simply
                    // not returned.
                    var retVal = await EDKMApplicationSource.Application.CoreBackend.WritePflegenachweis(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, pnc, null, true);
                    if (retVal.HasError == false)
                    {
                        pnc.Merge(retVal.Payload);
                        pnlist.Add(pnc);
                    }
                }
            }
            // CommunicationBag now holds an array, so the array type is registered with the
            // application's known types.
            EDKMApplicationSource.Application.AddToKnownTypes(typeof(PflegenachweisBO[]));
            // CurrentPN is always last in the returned array, after the copy if one was written.
            pnlist.Add(CurrentPN);
            CommunicationBag = pnlist.ToArray();
            NavigateBackAsync();
        }
    }
    finally
    {
        FinishLongAction();
    }
}
protected override void OnEnableDisable()
    {
    base.OnEnableDisable();
    // Going back is blocked only while a save runs.
    this.GoBackCommand.Enabled = !this.AsyncSavingInProgress;
    // Both completion commands need a finished load, no save running, edit mode, insert rights for
    // this view and no emergency mode.
    this.ErledigtCommand.Enabled = !this.AsyncLoadingInProgress && !this.AsyncSavingInProgress && this.IsEditMode && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Insert &&!EDKMApplicationSource.Application.EmergencyMode;
    this.NichtErledigtCommand.Enabled = !this.AsyncLoadingInProgress && !this.AsyncSavingInProgress && this.IsEditMode && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
    // The report section is usable only while PBOn is true.
    this.PflegeberichtFS.Enabled = !this.AsyncLoadingInProgress && !this.AsyncSavingInProgress && this.IsEditMode &&  this.PBOn;
    // Only an explicit true from the setting hides the event field; null or false shows it.
    this.PBEreignisFS.Visible = !(EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Pflegenachweis) == true);
}
#endregion - Overrides -
    }   
}
