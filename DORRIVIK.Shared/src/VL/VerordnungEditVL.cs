/*
 * View logic for creating, editing or viewing a prescription record (VerordnungBO) of one
 * resident, together with an optional linked care-report entry (Pflegebericht) and a planning
 * descriptor for dosing times. OnLoadDataAsync picks the path from the mode. Create mode asks the
 * backend for a fresh record. Edit mode turns the loaded record into a successor copy and keeps
 * the stored one as OriginalVERORD, which saving later closes. EnhanceVerordnung rebuilds the
 * shift-based time and day tables before the page shows them. OnVerifyDataAsync checks the input
 * per planning type before OnSaveDataAsync writes it, and OnEnableDisable gates commands and
 * feature sections on the mode and loading/saving flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using Zendanix.Belmerel.Shared.Extensions;

namespace DORRIVIK.Shared.VL
{
    #region Model
    /// <summary>
    /// Page logic for the "VERORDNUNG" view. It holds the record being edited, the stored original
    /// it may supersede, and the on/off state of the linked care-report entry.
    /// </summary>
    public class VerordnungEditVL : DORRIVIKViewLogicBase
    {
        /// <summary>
        /// Resident ID. In create mode it comes from the "BewohnerID" parameter, otherwise from the
        /// loaded record. OnAllergyCommand reads it to fetch the resident.
        /// </summary>
        [ViewLogicState]
        int _bewohnerid;
        /// <summary>
        /// Lookup views, each built once on first access by its property. The mode at that moment
        /// decides whether the view wraps the Ordered or the ActiveItems source.
        /// </summary>
        CollectionView<LookUpItemBO> _ereignisList;
        CollectionView<ReiterTypBO> _reiterTypList;
        CollectionView<LookUpItemBO> _einheitList;
        CollectionView<SchichtBO> _schichtList;
        /// <summary>
        /// The record bound to the page. In edit mode this is already a new copy with fresh IDs,
        /// not the stored record.
        /// </summary>
        [ViewLogicState]
        VerordnungBO _currentVERORD;
        /// <summary>
        /// Freshly reloaded stored record that a non-rejected edit supersedes. It is null in create
        /// mode and when editing a rejected record.
        /// </summary>
        [ViewLogicState]
        VerordnungBO _originalVERORD;
        /// <summary>
        /// Backing flag for PBOn, which mirrors whether CurrentVERORD has a care-report entry.
        /// </summary>
        [ViewLogicState]
        bool _pbOn;
        /// <summary>
        /// Parsed "VerordnungID" parameter. It stays Guid.Empty when parsing fails.
        /// </summary>
        [ViewLogicState]
        Guid _verordid = Guid.Empty;


        public VerordnungEditVL()
        {
        }


        protected override string ViewID
        {
            get
            {
                // Key of this view. OnEnableDisable passes it to GetAccessRight to decide whether
                // saving is allowed.
                return "VERORDNUNG";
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


        /// <summary>
        /// Loads data depending on the mode. Create mode needs a non-zero, parseable BewohnerID.
        /// The other modes need a parseable VerordnungID that the backend resolves. When either
        /// condition fails, CurrentVERORD stays null and OnNavigatedTo navigates back in create or
        /// edit mode.
        /// </summary>
        protected async override Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            if (IsCreateNewMode)    // CREATE NEW VERORDNUNG
            {
                if (int.TryParse(Parameters["BewohnerID"], out _bewohnerid))
                {
                    // A BewohnerID of 0 (the default parameter value) means no resident was
                    // passed, so no record is created.
                    if (_bewohnerid != 0)
                    {
                        VerordnungBO verord = (await DORRIVIKApplicationSource.Application.CoreBackend.CreateVerordnung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid)).Payload;
                        // The backend's new record gets its time and day tables filled with one
                        // row per qualifying shift before it is bound.
                        EnhanceVerordnung(verord);
                        CurrentVERORD = verord;
                        // PBOn is set while loading is in progress, so its setter only records the
                        // flag and does not create or drop a care-report entry.
                        PBOn = CurrentVERORD.Pflegebericht != null;
                    }
                }
            }
            else    // EDIT OR VIEW VERORDNUNG
            {
                if (Guid.TryParse(Parameters["VerordnungID"], out _verordid))
                {
                    CurrentVERORD = await LoadVERORD(_verordid);
                    if (CurrentVERORD != null)
                    {
                        _bewohnerid = CurrentVERORD.BO.BewohnerID;
                        // Editing a non-rejected record does not overwrite it. The loaded object
                        // becomes a new record: new GlobalID, ID -1, timestamps and user set to
                        // now, validity starting now and open-ended.
                        if (IsEditMode && !CurrentVERORD.BO.Rejected)
                        {   // CREATE COPY
                            CurrentVERORD.BO.GlobalID = Guid.NewGuid();
                            CurrentVERORD.BO.ID = -1;
                            CurrentVERORD.BO.CreatedOn = DateTimeOffset.Now;
                            CurrentVERORD.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                            CurrentVERORD.BO.ModifiedOn = DateTimeOffset.Now;
                            CurrentVERORD.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                            CurrentVERORD.BO.VerordnungDatum = DateTimeOffset.Now;
                            CurrentVERORD.BO.Von = CurrentVERORD.BO.VerordnungDatum;
                            CurrentVERORD.BO.Bis = null;
                            // Every planning row is detached from the stored record the same way
                            // (ID -1, new GlobalID), so saving writes them as rows of the new
                            // record.
                            foreach (PlaningDescriptor.PlaningTimeTableItem item in CurrentVERORD.PlanDescriptor.ZeitTabelle)
                            {
                                item.ID = -1;
                                item.GlobalID = Guid.NewGuid();
                            }
                            foreach (PlaningDescriptor.PlaningCustomTableItem item in CurrentVERORD.PlanDescriptor.CustomTabelle)
                            {
                                item.ID = -1;
                                item.GlobalID = Guid.NewGuid();
                            }
                            // An existing care-report entry is copied along with the record. It
                            // takes the new record's audit fields and dates, and its ReferenceGuid
                            // is pointed at the new record's GlobalID.
                            if (CurrentVERORD.Pflegebericht != null)
                            {
                                CurrentVERORD.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                                CurrentVERORD.Pflegebericht.BO.ID = -1;
                                CurrentVERORD.Pflegebericht.BO.CreatedOn = CurrentVERORD.BO.CreatedOn;
                                CurrentVERORD.Pflegebericht.BO.CreatedBy = CurrentVERORD.BO.CreatedBy;
                                CurrentVERORD.Pflegebericht.BO.ModifiedOn = CurrentVERORD.BO.ModifiedOn;
                                CurrentVERORD.Pflegebericht.BO.ModifiedBy = CurrentVERORD.BO.ModifiedBy;
                                CurrentVERORD.Pflegebericht.BO.EreignisDatum = CurrentVERORD.BO.VerordnungDatum;
                                CurrentVERORD.Pflegebericht.BO.EreignisDatum2 = CurrentVERORD.BO.VerordnungDatum;
                                CurrentVERORD.Pflegebericht.BO.ReferenceGuid = CurrentVERORD.BO.GlobalID;
                            }
                            else if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Verordnung).GetValueOrDefault())
                            {
                                CurrentVERORD.Pflegebericht = CreatePB(CurrentVERORD.BO.BewohnerID, CurrentVERORD.BO.VerordnungDatum, CurrentVERORD.BO.GlobalID, ReferenceFromEnum.Verordnung);
                            }
                            EnhanceVerordnung(CurrentVERORD);
                            // The original is loaded a second time as a separate object.
                            // CurrentVERORD has already been rewritten in place, and
                            // OnSaveDataAsync needs the unmodified record to close its validity.
                            OriginalVERORD = await LoadVERORD(_verordid);
                        }
                        else if (IsEditMode && CurrentVERORD.BO.Rejected)
                        {   // CREATE NEW FROM REJECTED
                            EnhanceVerordnung(CurrentVERORD);
                            OriginalVERORD = null;
                        }
                        // Edit and view modes derive PBOn from whether an entry exists. During
                        // loading the setter leaves Pflegebericht untouched.
                        if (CurrentVERORD.Pflegebericht != null)
                        {
                            PBOn = true;
                        }
                        else
                        {
                            PBOn = false;
                        }
                    }
                }
            }
            // Marks the loaded state, including the copy changes and added table rows above, as
            // unchanged. IsChanged then reflects only user edits. If nothing was loaded, the
            // null-conditional skips this.
            CurrentVERORD?.AcceptChanges();
        }

        /// <summary>
        /// Reports pending changes only in edit or create mode. A read-only view, or a page with no
        /// record, always reports none.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentVERORD != null)
            {
                if (IsEditMode || IsCreateNewMode)
                {
                    return CurrentVERORD.IsChanged;
                }
            }
            return false;
        }


        /// <summary>
        /// When no record could be loaded in create or edit mode, the page navigates back. It also
        /// scrolls the plan to today if TodayCommand is enabled, and reacts to shift changes in the
        /// planning descriptor.
        /// </summary>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);
            if (IsCreateNewMode && CurrentVERORD == null)
            {
                NavigateBackAsync();
            }
            if (IsEditMode && CurrentVERORD == null)
            {
                NavigateBackAsync();
            }
            if (TodayCommand.CanExecute(DateTime.Today))
            {
                TodayCommand.Execute(DateTime.Today);
            }
            if (CurrentVERORD != null)
            {
                // Hooks PlanDescriptor changes so that choosing an interval shift fills in its
                // times.
                CurrentVERORD.PlanDescriptor.PropertyChanged += PlanDescriptor_PropertyChanged;
            }
        }


        /// <summary>
        /// When IntervallSchichtID changes, the period start and end are copied from the matching
        /// shift in SchichtCache. An ID with no match leaves IntervallVon and IntervallBis as they
        /// were.
        /// </summary>
        private void PlanDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IntervallSchichtID")
            {
                SchichtBO schicht = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == CurrentVERORD.PlanDescriptor.IntervallSchichtID);
                if (schicht != null)
                {
                    CurrentVERORD.PlanDescriptor.IntervallVon = schicht.BO.SchichtVon;
                    CurrentVERORD.PlanDescriptor.IntervallBis = schicht.BO.SchichtBis;
                }
            }
        }


        /// <summary>
        /// Re-raises change notification for CurrentVERORD after the base refresh, so bindings
        /// re-read the record.
        /// </summary>
        protected async override Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
            OnPropertyChanged("CurrentVERORD");
        }


        /// <summary>
        /// Validates in a fixed order and stops at the first failure, after showing a message box
        /// for it. Some planning-descriptor values that are null are set to false or 0 before they
        /// are checked. These writes stay on the record even when a later check fails.
        /// </summary>
        protected async override Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
            {
                return false;
            }
            if (!CurrentVERORD.VerordnungID.HasValue)
            {
                await ShowMessageBoxAsync(GetStringTranslation("VerordnungFehler", "'Prescription' must be entered."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error", "Error"), MessageButton.OK);
                return false;
            }
            if (!CurrentVERORD.FachPersonID.HasValue)
            {
                await ShowMessageBoxAsync(GetStringTranslation("FachPersonFehler", "'OrderedBy' must be entered."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            // A successor must start strictly after its original. For example, original Von 08:00
            // and new Von 08:00 on the same day fails. Only edits with a predecessor are checked.
            if (IsEditMode && OriginalVERORD != null && CurrentVERORD.BO.Von <= OriginalVERORD.BO.Von)
            {
                string str = string.Format(GetStringTranslation("VonEditFehler", "New 'From' must be later than original one ({0:G})."), OriginalVERORD.Von.LocalDateTime);
                await ShowMessageBoxAsync(str, DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            // An open-ended record (Bis null) passes. Otherwise Bis equal to Von is allowed, and
            // Bis earlier than Von is rejected.
            if (CurrentVERORD.Bis != null && CurrentVERORD.Bis < CurrentVERORD.Von)
            {
                await ShowMessageBoxAsync(GetStringTranslation("VonBisFehler", "'From' must be sooner than 'To'."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            // Only the fields of the selected planning type are checked. Types not listed in the
            // switch pass without extra checks.
            switch (CurrentVERORD.PlanDescriptor.PlaningType)
            {
                case PlaningTypeEnum.Bedarf:
                    // Missing amounts become 0, which the next check rejects, so both must be
                    // entered and positive.
                    if (!CurrentVERORD.PlanDescriptor.BedarfMenge.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.BedarfMenge = 0;
                    }
                    if (!CurrentVERORD.PlanDescriptor.BedarfMaxMenge.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.BedarfMaxMenge = 0;
                    }
                    if (CurrentVERORD.PlanDescriptor.BedarfMenge.Value <= 0 || CurrentVERORD.PlanDescriptor.BedarfMaxMenge.Value <= 0)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("BedarfFehler", "'Amount' and 'Max daily' must be greater than 0."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                        return false;
                    }
                    // The single amount may equal the daily maximum but not exceed it. For
                    // example, Menge 2 with max 3 passes, and Menge 4 with max 3 fails.
                    if (CurrentVERORD.PlanDescriptor.BedarfMenge.Value > CurrentVERORD.PlanDescriptor.BedarfMaxMenge.Value)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("BedarfFehler2", "'Amount' must be less then 'Max daily'."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                        return false;
                    }
                    break;
                case PlaningTypeEnum.Intervall:
                    if (!CurrentVERORD.PlanDescriptor.IntervallZeitPunkt.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.IntervallZeitPunkt = false;
                    }
                    // All interval fields are required and the amount must be positive. Missing
                    // values trigger one combined message.
                    if (!CurrentVERORD.PlanDescriptor.Intervall.HasValue || !CurrentVERORD.PlanDescriptor.IntervallEinheitID.HasValue || !CurrentVERORD.PlanDescriptor.IntervallSchichtID.HasValue || !CurrentVERORD.PlanDescriptor.IntervallVon.HasValue || !CurrentVERORD.PlanDescriptor.IntervallBis.HasValue || !CurrentVERORD.PlanDescriptor.IntervallMenge.HasValue || CurrentVERORD.PlanDescriptor.IntervallMenge.Value <= 0)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("IntervallFehler", "'Interval', 'Unit', 'Period/From/To', 'Amount' must be entered."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                        return false;
                    }
                    // The 24 limit applies only when the chosen unit is the active
                    // IntervallEinheit lookup item with ValueName "STD". If that item is absent,
                    // no upper bound is checked. For example, Intervall 30 with that unit fails,
                    // and 24 passes.
                    LookUpItemBO einheit = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).ActiveItems.FirstOrDefault(x => x.BO.ValueName == "STD");
                    if (einheit != null && CurrentVERORD.PlanDescriptor.IntervallEinheitID == einheit.ID)
                    {
                        if (CurrentVERORD.PlanDescriptor.Intervall.Value > 24)
                        {
                            await ShowMessageBoxAsync(GetStringTranslation("IntervallFehler2", "The number of hours can be maximally 24."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                            return false;
                        }
                    }
                    break;
                case PlaningTypeEnum.Tabelle:
                    // Unset weekday flags are normalized to false so that the "no weekday
                    // selected" test below can read .Value on each of them.
                    if (!CurrentVERORD.PlanDescriptor.TabelleMo.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.TabelleMo = false;
                    }
                    if (!CurrentVERORD.PlanDescriptor.TabelleDi.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.TabelleDi = false;
                    }
                    if (!CurrentVERORD.PlanDescriptor.TabelleMi.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.TabelleMi = false;
                    }
                    if (!CurrentVERORD.PlanDescriptor.TabelleDo.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.TabelleDo = false;
                    }
                    if (!CurrentVERORD.PlanDescriptor.TabelleFr.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.TabelleFr = false;
                    }
                    if (!CurrentVERORD.PlanDescriptor.TabelleSa.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.TabelleSa = false;
                    }
                    if (!CurrentVERORD.PlanDescriptor.TabelleSo.HasValue)
                    {
                        CurrentVERORD.PlanDescriptor.TabelleSo = false;
                    }
                    // A time table without any positive amount only warns. OK continues the
                    // verification, and only Cancel fails it.
                    if (CurrentVERORD.PlanDescriptor.ZeitTabelle.FirstOrDefault(x => x.Menge > 0) == null)
                    {
                        if (await ShowMessageBoxAsync(GetStringTranslation("TabelleFehler", "At least one row must have 'Amount' greater than 0."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OKCancel) == MessageResult.Cancel)
                        {
                            return false;
                        }
                    }
                    // At least one of the seven weekday flags must be true. Otherwise the check
                    // fails.
                    if (!CurrentVERORD.PlanDescriptor.TabelleMo.Value && !CurrentVERORD.PlanDescriptor.TabelleDi.Value && !CurrentVERORD.PlanDescriptor.TabelleMi.Value && !CurrentVERORD.PlanDescriptor.TabelleDo.Value && !CurrentVERORD.PlanDescriptor.TabelleFr.Value && !CurrentVERORD.PlanDescriptor.TabelleSa.Value && !CurrentVERORD.PlanDescriptor.TabelleSo.Value)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("TabelleFehler2", "At least one weekday must be selected."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                        return false;
                    }
                    break;
                case PlaningTypeEnum.Custom:
                    // A custom table needs at least one row with a positive amount. Unlike the
                    // Tabelle case, this is a hard failure.
                    if (CurrentVERORD.PlanDescriptor.CustomTabelle.FirstOrDefault(x => x.Menge > 0) == null)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("CustomFehler", "At least one row must have 'Amount' greater than 0."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                        return false;
                    }
                    break;
            }
            // When a care-report entry is attached, an event code is required.
            if (CurrentVERORD.Pflegebericht != null && !CurrentVERORD.Pflegebericht.BO.EreignisCode.HasValue)
            {
                await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_EreignisFehler", "Choose 'Event' please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Writes the record through the backend and returns false if the base save or any write
        /// fails. On success, AcceptChanges clears the changed state, so OnHasChanges reports false
        /// afterwards.
        /// </summary>
        protected async override Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
            {
                return false;
            }
            if (IsCreateNewMode)
            {
                // Create mode stamps creation and modification with the current user and local
                // time. The record and its care-report entry are written as not rejected.
                CurrentVERORD.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentVERORD.BO.ModifiedOn = DateTime.Now;
                CurrentVERORD.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentVERORD.BO.CreatedOn = DateTime.Now;
                CurrentVERORD.BO.Rejected = false;
                if (CurrentVERORD.Pflegebericht != null)
                {
                    CurrentVERORD.Pflegebericht.BO.Rejected = false;
                    CurrentVERORD.Pflegebericht.BO.ModifiedBy = CurrentVERORD.BO.ModifiedBy;
                    CurrentVERORD.Pflegebericht.BO.ModifiedOn = CurrentVERORD.BO.ModifiedOn;
                    CurrentVERORD.Pflegebericht.BO.ModifiedBy = CurrentVERORD.BO.CreatedBy;
                    CurrentVERORD.Pflegebericht.BO.ModifiedOn = CurrentVERORD.BO.CreatedOn;
                }
                ServiceResponse<VerordnungBO> response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVerordnung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentVERORD);
                // In create mode a failed or missing response returns false without showing a
                // message.
                if (response == null || response.HasError)
                {
                    return false;
                }
                CurrentVERORD.AcceptChanges();
            }
            else if (IsEditMode)
            {
                // Both writes below receive the same ID, obtained from the original's GlobalID.
                // Without an original, it is null.
                Guid? saveid = OriginalVERORD != null ? WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalVERORD.GlobalID, OriginalVERORD.GlobalID) : null;
                if (OriginalVERORD != null)
                {
                    // The original's validity ends where the successor's begins. For example, a
                    // successor with Von 10:00 sets the original's Bis to 10:00. The original is
                    // written first, so if that write fails, the successor is not written.
                    OriginalVERORD.BO.Bis = CurrentVERORD.Von;
                    OriginalVERORD.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                    OriginalVERORD.BO.ModifiedOn = DateTime.Now;
                    ServiceResponse<VerordnungBO> response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVerordnung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalVERORD, saveid);
                    if (response == null || response.HasError)
                    {
                        // An absent response is shown as GeneralError. Otherwise the response's
                        // own error code is resolved to text.
                        await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                        return false;
                    }
                }
                // The successor, or the record edited in place when there is no original, is
                // written after the original.
                ServiceResponse<VerordnungBO> response2 = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVerordnung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentVERORD, saveid);
                if (response2 == null || response2.HasError)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(response2?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }
                CurrentVERORD.AcceptChanges();
            }
            return true;
        }


        /// <summary>
        /// Fetches a record by GlobalID and returns null on a null or failed response. Callers
        /// treat null as "not found".
        /// </summary>
        private async Task<VerordnungBO> LoadVERORD(Guid id)
        {
            ServiceResponse<VerordnungBO> response = await DORRIVIKApplicationSource.Application.CoreBackend.GetVerordnung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, id);
            if (response == null || response.HasError)
            {
                return null;
            }
            return response.Payload;
        }


        /// <summary>
        /// Rebuilds both planning tables so that they hold exactly one row per active shift with
        /// MediSort between 1 and 6, in order of shift start. Existing rows for those shifts are
        /// kept, missing ones are added with amount 0, and rows for other shifts are dropped.
        /// </summary>
        private void EnhanceVerordnung(VerordnungBO verord)
        {
            // Sync of the time-table view is paused during the clear and refill and resumed after.
            verord.PlanDescriptor.ZeitTabelleView.PauseSourceSync();
            List<PlaningDescriptor.PlaningTimeTableItem> rows = verord.PlanDescriptor.ZeitTabelle.ToList();
            verord.PlanDescriptor.ZeitTabelle.Clear();
            foreach (SchichtBO schicht in DORRIVIKApplicationSource.Application.SchichtCache.Where(x => x.BO.MediSort.HasValue && x.BO.MediSort.Value > 0 && x.BO.MediSort.Value < 7 && x.BO.IsActive).OrderBy(x => x.BO.SchichtVon))
            {
                // Rows are matched by shift ID only. If several stored rows share a shift, the
                // first one is reused and the rest are dropped.
                PlaningDescriptor.PlaningTimeTableItem row = rows.FirstOrDefault(x => x.SchichtID == schicht.ID);
                if (row == null)
                {
                    PlaningDescriptor.PlaningTimeTableItem item = new PlaningDescriptor.PlaningTimeTableItem();
                    item.ID = -1;
                    item.GlobalID = Guid.NewGuid();
                    item.SchichtID = schicht.ID;
                    item.Von = schicht.BO.SchichtVon;
                    item.Bis = schicht.BO.SchichtBis;
                    item.Menge = 0;
                    item.Zeitpunkt = false;
                    verord.PlanDescriptor.ZeitTabelle.Add(item);
                }
                else
                {
                    verord.PlanDescriptor.ZeitTabelle.Add(row);
                }
            }
            verord.PlanDescriptor.ZeitTabelleView.ResumeSourceSync();

            // The custom table covers 14 days starting today. Each stored row is matched by shift
            // and by the calendar date of its Von, so rows dated before today or after the 14-day
            // window are dropped.
            List<PlaningDescriptor.PlaningCustomTableItem> rows2 = verord.PlanDescriptor.CustomTabelle.ToList();
            verord.PlanDescriptor.CustomTabelle.Clear();
            DateTime date = DateTime.Today;
            DateTime endtime = date.AddDays(14);
            while (date < endtime)
            {
                foreach (SchichtBO schicht in DORRIVIKApplicationSource.Application.SchichtCache.Where(x => x.BO.MediSort.HasValue && x.BO.MediSort.Value > 0 && x.BO.MediSort.Value < 7 && x.BO.IsActive).OrderBy(x => x.BO.SchichtVon))
                {
                    PlaningDescriptor.PlaningCustomTableItem row = rows2.FirstOrDefault(x => x.SchichtID == schicht.ID && x.Von.Date == date);
                    if (row == null)
                    {
                        PlaningDescriptor.PlaningCustomTableItem item = new PlaningDescriptor.PlaningCustomTableItem();
                        item.ID = -1;
                        item.GlobalID = Guid.NewGuid();
                        item.SchichtID = schicht.ID;
                        // Shift times are TimeSpan offsets added to the day. If the end lies
                        // before the start, the shift runs past midnight and Bis moves to the next
                        // day. For example, 22:00–06:00 on the 5th gives 5th 22:00 to 6th 06:00.
                        item.Von = date + schicht.BO.SchichtVon;
                        item.Bis = date + schicht.BO.SchichtBis;
                        if (schicht.BO.SchichtVon > schicht.BO.SchichtBis)
                        {
                            item.Bis = item.Bis.AddDays(1);
                        }
                        item.Menge = 0;
                        verord.PlanDescriptor.CustomTabelle.Add(item);
                    }
                    else
                    {
                        verord.PlanDescriptor.CustomTabelle.Add(row);
                    }
                }
                date = date.AddDays(1);
            }
        }


        #region  State saving

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }

        #endregion

        #region  Parameters
        /// <summary>
        /// Defaults for the navigation parameters. "VerordnungID" and "BewohnerID" are parsed in
        /// OnLoadDataAsync. The empty Guid and "0" mean nothing was passed.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            Parameters.Add("VerordnungID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");     // CreateNew
            Parameters.Add("EditMode", "0");     // EditMode
        }
        #endregion
        #region  Commands

        /// <summary>
        /// Registers page commands under string keys. The properties below look them up by the same
        /// keys, so a key must match in both places.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("AddCustomDayCommand", OnAddCustomDayCommand));
            Commands.Add(new PageCommand("TodayCommand", OnTodayCommand));
            Commands.Add(new PageCommand("BrowseMedikamentCommand", OnBrowseMedikamentCommand));
            Commands.Add(new PageCommand("BrowseFachPersonCommand", OnBrowseFachPersonCommand));
            Commands.Add(new PageCommand("ClearFachPersonCommand", OnClearFachPersonCommand));
            Commands.Add(new PageCommand("AllergyCommand", OnAllergyCommand));
        }


        /// <summary>
        /// Each command property searches Commands by key on every access. It returns null if the
        /// key was not registered.
        /// </summary>
        public PageCommand SaveCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "SaveCommand") as PageCommand; }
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


        public PageCommand AllergyCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "AllergyCommand") as PageCommand; }
        }


        public PageCommand BrowseFachPersonCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "BrowseFachPersonCommand") as PageCommand; }
        }


        public PageCommand ClearFachPersonCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "ClearFachPersonCommand") as PageCommand; }
        }
        #endregion
        #region  Feature states

        /// <summary>
        /// Registers the sections whose Enabled flag OnEnableDisable sets: the care-report section
        /// and one section per planning type.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
            FeatureStates.Add(new FeatureState("BedarfFS"));
            FeatureStates.Add(new FeatureState("IntervallFS"));
            FeatureStates.Add(new FeatureState("TabelleFS"));
            FeatureStates.Add(new FeatureState("CustomFS"));
        }


        /// <summary>
        /// Feature-state properties search FeatureStates by name on every access, like the command
        /// properties.
        /// </summary>
        public FeatureState PflegeberichtFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); }
        }


        public FeatureState BedarfFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "BedarfFS"); }
        }


        public FeatureState IntervallFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "IntervallFS"); }
        }


        public FeatureState TabelleFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "TabelleFS"); }
        }


        public FeatureState CustomFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "CustomFS"); }
        }
        #endregion
        #region  Local BO collections
        /// <summary>
        /// Event lookup list. It returns null in design mode. A read-only page lists the Ordered
        /// items, and the other modes list only ActiveItems. The first access fixes the choice.
        /// </summary>
        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_ereignisList == null)
                {
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                }
                return _ereignisList;
            }
        }


        /// <summary>
        /// Same lazy pattern for tab types, using ReiterTypCache.
        /// </summary>
        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_reiterTypList == null)
                {
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered : DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems);
                }
                return _reiterTypList;
            }
        }


        /// <summary>
        /// Interval-unit list, from the same lookup type that the 24-limit check in
        /// OnVerifyDataAsync searches.
        /// </summary>
        public CollectionView<LookUpItemBO> EinheitList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_einheitList == null)
                {
                    _einheitList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).ActiveItems);
                }
                return _einheitList;
            }
        }


        /// <summary>
        /// Shift list, built from SchichtCache in the same way.
        /// </summary>
        public CollectionView<SchichtBO> SchichtList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_schichtList == null)
                {
                    _schichtList = new CollectionView<SchichtBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.SchichtCache.Ordered : DORRIVIKApplicationSource.Application.SchichtCache.ActiveItems);
                }
                return _schichtList;
            }
        }
        #endregion


        #region  Local BOs


        /// <summary>
        /// Currently selected VERORD object
        /// </summary>
        public VerordnungBO CurrentVERORD
        {
            get
            {
                return _currentVERORD;
            }
            set
            {
                // Assigning the current value again raises no property-changed notification.
                if (value == CurrentVERORD)
                {
                    return;
                }
                _currentVERORD = value;
                OnPropertyChanged("CurrentVERORD");
            }
        }



        /// <summary>
        /// Original VERORD object for creating FROM
        /// </summary>
        public VerordnungBO OriginalVERORD
        {
            get
            {
                return _originalVERORD;
            }
            set
            {
                // Assigning the current value again raises no property-changed notification.
                if (value == OriginalVERORD)
                {
                    return;
                }
                _originalVERORD = value;
                OnPropertyChanged("OriginalVERORD");
            }
        }


        /// <summary>
        /// Pflegebericht on/off
        /// </summary>
        public bool PBOn
        {
            get
            {
                return _pbOn;
            }
            // Outside loading, switching on creates a new care-report entry linked to the record's
            // GlobalID and date, and switching off removes the entry. The branch tests the old
            // value, so it runs before the flag is stored. During async loading only the flag
            // changes. Afterwards, OnEnableDisable re-evaluates PflegeberichtFS.
            set
            {
                if (value != PBOn)
                {
                    if (!AsyncLoadingInProgress)
                    {
                        if (!_pbOn)
                        {
                            CurrentVERORD.Pflegebericht = CreatePB(CurrentVERORD.BO.BewohnerID, CurrentVERORD.BO.VerordnungDatum, CurrentVERORD.BO.GlobalID, ReferenceFromEnum.Verordnung);
                        }
                        else
                        {
                            CurrentVERORD.Pflegebericht = null;
                        }
                    }
                    _pbOn = value;
                    OnPropertyChanged("PBOn");
                    EnableDisable();
                }
            }
        }
        #endregion


        #region Command implementations


        /// <summary>
        /// Runs the save and navigates back only when SaveDataAsync reports success. On failure the
        /// page stays open.
        /// </summary>
        async private void OnSaveCommand()
        {
            if (!await SaveDataAsync())
            {
                return;
            }
            NavigateBackAsync();
        }


        /// <summary>
        /// Appends one day to the custom table. The day after the latest row date is used, or today
        /// if the table is empty. For example, rows through the 20th add the 21st. This shift
        /// filter does not check IsActive, unlike EnhanceVerordnung. The view is then scrolled to
        /// the new day.
        /// </summary>
        private void OnAddCustomDayCommand()
        {
            DateTime datum;
            if (CurrentVERORD.PlanDescriptor.CustomTabelle.Count == 0)
            {
                datum = DateTime.Now.Date;
            }
            else
            {
                datum = CurrentVERORD.PlanDescriptor.CustomTabelle.Max(x => x.Von.Date).AddDays(1);
            }
            foreach (SchichtBO schicht in DORRIVIKApplicationSource.Application.SchichtCache.Where(x => x.BO.MediSort.HasValue && x.BO.MediSort.Value > 0 && x.BO.MediSort.Value < 7).OrderBy(x => x.BO.SchichtVon))
            {
                PlaningDescriptor.PlaningCustomTableItem item = new PlaningDescriptor.PlaningCustomTableItem();
                item.SchichtID = schicht.ID;
                item.Von = datum + schicht.BO.SchichtVon;
                item.Bis = datum + schicht.BO.SchichtBis;
                if (schicht.BO.SchichtVon > schicht.BO.SchichtBis)
                {
                    item.Bis = item.Bis.AddDays(1);
                }
                item.Menge = 0;
                CurrentVERORD.PlanDescriptor.CustomTabelle.Add(item);
            }
            RequestViewAction(new BringDayIntoViewArgs(datum));
            EnableDisable();
        }


        /// <summary>
        /// Asks the view to scroll the plan to today's date.
        /// </summary>
        private void OnTodayCommand()
        {
            RequestViewAction(new BringDayIntoViewArgs(DateTime.Now.Date));
            EnableDisable();
        }


        /// <summary>
        /// Opens a search dialog over LeiKat entries of type Anordnung. Only a confirmed choice
        /// changes VerordnungID. Cancelling leaves the current value.
        /// </summary>
        async private void OnBrowseMedikamentCommand()
        {
            BrowseSearchItemArgs args = new BrowseSearchItemArgs();
            args.Caption = DORRIVIKApplicationSource.Application.GetStringTranslation("VerordnungEditVL_BrowseVerordnung", "Prescription");
            args.Columns = new (string, string, int)[] { (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Description", "Description"), "BO.Bezeichnung", 200) };
            // Keys are the entry's BO.ID. Objects that are not LeiKatBO map to null.
            args.KeySelector = x => (x as LeiKatBO) != null ? (x as LeiKatBO).BO.ID : default(int?);
            args.EmptyItemCreator = () => new LeiKatBO(new LeiKatDefBO { Bezeichnung = "...", Kontraindikation = "...", Indikation = "...", Posologie = "..." });
            // The dialog calls this with its search text and maximum count. A backend error gives
            // null, and otherwise the results are sorted by description.
            args.ListLoader = async (searchtext, maxcnt) =>
            {
                ServiceResponse<List<LeiKatBO>> response = await DORRIVIKApplicationSource.Application.CoreBackend.SearchLeiKat(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, LeistungTypEnum.Anordnung, null, null, searchtext, true, false, maxcnt);
                if (response.HasError)
                {
                    return null;
                }
                return response.Payload.OrderBy(x => x.BO.Bezeichnung).Cast<object>().ToList();
            };

            await RequestViewAction(args);
            if (args.Chosen)
            {
                CurrentVERORD.VerordnungID = args.SelectedItemID.ConvertToInt();
            }
            EnableDisable();
        }


        /// <summary>
        /// Opens a search dialog over professionals and, on a confirmed choice, stores the ID in
        /// FachPersonID, which verification requires.
        /// </summary>
        async private void OnBrowseFachPersonCommand()
        {
            BrowseSearchItemArgs args = new BrowseSearchItemArgs();
            args.Caption = DORRIVIKApplicationSource.Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician");
            args.Columns = new (string, string, int)[] { (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_LastName", "Lastname"), "BO.Name", 100),
                                                         (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_FirstName", "Firstname"), "BO.Vorname", 100)};
            args.KeySelector = x => (x as FachPersonBO) != null ? (x as FachPersonBO).BO.ID : default(int?);
            args.EmptyItemCreator = () => new FachPersonBO(new FachPersonDefBO { Name = "...", Vorname = "..." });
            args.ListLoader = async (searchtext, maxcnt) =>
            {
                ServiceResponse<List<FachPersonBO>> response = await DORRIVIKApplicationSource.Application.CoreBackend.SearchFachPerson(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, searchtext, true, maxcnt);
                if (response.HasError)
                {
                    return null;
                }
                // Sorting by surname, "_" and first name orders equal surnames by first name.
                return response.Payload.OrderBy(x => x.BO.Name + "_" + x.BO.Vorname).Cast<object>().ToList();
            };

            await RequestViewAction(args);
            if (args.Chosen)
            {
                CurrentVERORD.BO.FachPersonID = args.SelectedItemID.ConvertToInt();
            }
            EnableDisable();
        }


        /// <summary>
        /// Clears the ordering professional. OnVerifyDataAsync then blocks saving until a new one
        /// is chosen.
        /// </summary>
        private void OnClearFachPersonCommand()
        {
            CurrentVERORD.BO.FachPersonID = null;
            EnableDisable();
        }


        /// <summary>
        /// Loads the resident by _bewohnerid and shows the drug-allergy text in a text dialog. A
        /// failed response shows nothing.
        /// </summary>
        async private void OnAllergyCommand()
        {
            ServiceResponse<BewohnerBO> response = await DORRIVIKApplicationSource.Application.CoreBackend.GetBewohner(DORRIVIKApplicationSource.Application.CurrentAccount, _bewohnerid);
            if (response.HasError)
            {
                return;
            }
            BewohnerBO bewohner = response.Payload;
            BrowseTextArgs args = new BrowseTextArgs(GetStringTranslation("DrugAllergiesCaption", "Drug Allergies"), string.Empty, bewohner.BO.MedikamentenAllergie, string.Empty, true, true);
            await RequestViewAction(args);
        }


        #endregion


        /// <summary>
        /// Recomputes command and section availability from the loading and saving flags, the mode,
        /// the user's Insert right on this view and the emergency mode.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = !AsyncSavingInProgress;
            AllergyCommand.Enabled = !AsyncSavingInProgress;
            // Saving requires create or edit mode, no load or save running, the Insert right for
            // this view and emergency mode off.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            AddCustomDayCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode);
            TodayCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress;
            BrowseMedikamentCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode);
            BrowseFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode);
            ClearFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode);

            // The care-report section is editable only when an entry is switched on and the page
            // is editable.
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;
            // Visibility follows the account setting for prescription references. A null setting
            // counts as not hidden.
            PBEreignisFS.Visible = !DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Verordnung).GetValueOrDefault();

            if (CurrentVERORD != null)
            {
                // A planning section is enabled either when it matches the record's planning type
                // or whenever saving is possible. On a read-only page only the active type's
                // section is enabled.
                BedarfFS.Enabled = CurrentVERORD.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf || SaveCommand.Enabled;
                IntervallFS.Enabled = CurrentVERORD.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall || SaveCommand.Enabled;
                TabelleFS.Enabled = CurrentVERORD.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle || SaveCommand.Enabled;
                CustomFS.Enabled = CurrentVERORD.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom || SaveCommand.Enabled;
            }
            else
            {
                // Without a loaded record, all four planning sections are disabled.
                BedarfFS.Enabled = false;
                IntervallFS.Enabled = false;
                TabelleFS.Enabled = false;
                CustomFS.Enabled = false;
            }
        }
    }
    #endregion
}
