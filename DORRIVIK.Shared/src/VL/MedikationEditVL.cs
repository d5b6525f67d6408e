/*
 * Drives the page for creating or editing one MedikationBO of a resident, together with its dosage
 * plan and an optional linked Pflegebericht. OnLoadDataAsync either asks the backend for a new
 * record (create mode) or loads a stored one. In edit mode a record that is not rejected is turned
 * into a copy under a fresh identity starting now, and the stored record is fetched again into
 * OriginalMED so that saving can close it. EnhanceMedikation then lays out the plan tables with
 * one row per shift. OnVerifyDataAsync checks the input and asks the backend about conflicts
 * before OnSaveDataAsync writes the records, and OnEnableDisable keeps commands and feature states
 * in step with the mode and the loading and saving flags.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared.Backend;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Holds up to two records during an edit. CurrentMED is what the page binds, checks and saves.
    /// OriginalMED is the stored record that gets closed on save, or null when there is nothing to
    /// close (create mode, or a rejected record edited in place).
    /// </summary>
    public class MedikationEditVL : EDKMViewLogicBase
    {
        #region Member
        /// <summary>
        /// Reset to false when the backend reports a conflict and set to true only after the user
        /// confirms it; OnSaveDataAsync passes it, or'ed with Rejected, as the ignore-conflict flag
        /// for CurrentMED.
        /// </summary>
        [ViewLogicState]
        private bool _ignoreconflictwhensave;

        /// <summary>
        /// Parsed from the MedikationID parameter in OnLoadDataAsync and used to load the record
        /// twice in edit mode; it is not parsed in create mode.
        /// </summary>
        [ViewLogicState]
        private Guid _medid = Guid.Empty;

		/// <summary>
		/// Parsed from the BewohnerID parameter only in create mode; a missing or unparsable value
		/// leaves 0, so no record is created. OnAllergyCommand falls back to it when CurrentMED is
		/// null.
		/// </summary>
		[ViewLogicState]
		private int _bewohnerid;

        /// <summary>
        /// Backing fields for the lookup list properties further down; each is built on the first
        /// read outside design mode and then reused for the life of the page.
        /// </summary>
        private CollectionView<LookUpItemBO> _ereignisList;
        private CollectionView<ReiterTypBO> _reiterTypList;
        private CollectionView<LookUpItemBO> _applikationList;
        private CollectionView<LookUpItemBO> _medikamentTypList;
        private CollectionView<LookUpItemBO> _medikamentArtList;
        private CollectionView<LookUpItemBO> _richtInfoList;
        private CollectionView<LookUpItemBO> _einheitList;
        private CollectionView<SchichtBO> _schichtList;

        /// <summary>
        /// Assigned only through the CurrentMED property so that its PropertyChanged handler is
        /// moved from the old record to the new one.
        /// </summary>
        [ViewLogicState]
        private MedikationBO _currentMED;

        /// <summary>
        /// The stored version of the record being superseded; its Von is the lower bound for the
        /// new Von in OnVerifyDataAsync and its Bis is set on save.
        /// </summary>
        [ViewLogicState]
        private MedikationBO _originalMED;

        /// <summary>
        /// Backing field for PBOn; written directly only through the property, whose setter also
        /// creates or drops the Pflegebericht.
        /// </summary>
        [ViewLogicState]
        private bool _pbOn;
        #endregion

        #region Overriden methods

        protected override string ViewID => "MEDIKATION";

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
        /// Builds CurrentMED from the page parameters: create mode asks the backend for a new
        /// record, otherwise MedikationID selects a stored one. If neither yields a record,
        /// CurrentMED stays null and OnNavigatedTo leaves the page.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();
            if (IsCreateNewMode)
            {
                // TryParse writes 0 into the field on failure, so a bad parameter takes the same
                // path as a missing resident.
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
                if (_bewohnerid != 0)
                {
                    // The backend builds the new record for the current account, mandant and
                    // resident; only the Payload is used here, with no check of the response for
                    // errors.
                    MedikationBO newmed = (await EDKMApplicationSource.Application.CoreBackend.CreateMedikation(EDKMApplicationSource.Application.CurrentAccount, 
                        EDKMApplicationSource.Application.CurrentMandant, _bewohnerid)).Payload;
                    // Fills the plan tables before the record is bound, so the shift rows exist
                    // from the start.
                    EnhanceMedikation(newmed);
                    CurrentMED = newmed;
                    // Mirrors whether the backend already attached a Pflegebericht, so the toggle
                    // shows the record's real state.
                    PBOn = CurrentMED.Pflegebericht != null;
                }
            }
            else if (Guid.TryParse(Parameters["MedikationID"], out _medid))
            {
                // LoadMED returns null when the backend fails; the block below is then skipped and
                // OnNavigatedTo navigates back in edit mode.
                CurrentMED = await LoadMED(_medid);
                if (CurrentMED != null)
                {
                    // An edit of a record that is not rejected does not overwrite it. The loaded
                    // object is turned into a new record (ID -1, new GlobalID, new audit fields)
                    // that replaces the stored one from now on.
                    if (IsEditMode && !CurrentMED.BO.Rejected)
                    {
                        CurrentMED.BO.GlobalID = Guid.NewGuid();
                        CurrentMED.BO.ID = -1;
                        CurrentMED.BO.CreatedOn = DateTimeOffset.Now;
                        CurrentMED.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                        CurrentMED.BO.ModifiedOn = DateTimeOffset.Now;
                        CurrentMED.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                        
                        // The copy is valid from the moment of editing and open-ended.
                        // OnSaveDataAsync later sets OriginalMED's Bis to this Von, so the two
                        // periods meet without a gap.
                        CurrentMED.BO.MedikationDatum = DateTimeOffset.Now;
                        CurrentMED.BO.Von = CurrentMED.BO.MedikationDatum;
                        CurrentMED.BO.Bis = null;

                        // The plan rows also get ID -1 and new GlobalIDs so that they are written
                        // as rows of the new record rather than moved from the old one.
                        foreach (var item in CurrentMED.PlanDescriptor.ZeitTabelle)
                        {
                            item.ID = -1;
                            item.GlobalID = Guid.NewGuid();
                        }
                        foreach (var item in CurrentMED.PlanDescriptor.CustomTabelle)
                        {
                            item.ID = -1;
                            item.GlobalID = Guid.NewGuid();
                        }

                        // An existing Pflegebericht is re-keyed the same way, takes the new
                        // record's audit values and event dates, and points its ReferenceGuid at
                        // the new GlobalID.
                        if (CurrentMED.Pflegebericht != null)
                        {
                            CurrentMED.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                            CurrentMED.Pflegebericht.BO.ID = -1;
                            CurrentMED.Pflegebericht.BO.CreatedOn = CurrentMED.BO.CreatedOn;
                            CurrentMED.Pflegebericht.BO.CreatedBy = CurrentMED.BO.CreatedBy;
                            CurrentMED.Pflegebericht.BO.ModifiedOn = CurrentMED.BO.CreatedOn;
                            CurrentMED.Pflegebericht.BO.ModifiedBy = CurrentMED.BO.CreatedBy;
                            CurrentMED.Pflegebericht.BO.EreignisDatum = CurrentMED.BO.MedikationDatum;
                            CurrentMED.Pflegebericht.BO.EreignisDatum2 = CurrentMED.BO.MedikationDatum;
                            CurrentMED.Pflegebericht.BO.ReferenceGuid = CurrentMED.BO.GlobalID;
                        }
                        else if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Medikation)==true)
                        {
                            // When the record had no Pflegebericht, one is added only if the
                            // account setting for medication entries returns true; null or false
                            // leave it off.
                            CurrentMED.Pflegebericht = CreatePB(CurrentMED.BO.BewohnerID, CurrentMED.BO.MedikationDatum, CurrentMED.BO.GlobalID, ReferenceFromEnum.Medikation);
                        }

                        EnhanceMedikation(CurrentMED);

                        // The stored version is fetched again from the backend rather than taken
                        // from CurrentMED, whose identity and dates were overwritten above; it
                        // keeps the old Von that the new one must exceed.
                        OriginalMED = await LoadMED(_medid);
                    }
                    else if (IsEditMode && CurrentMED.BO.Rejected)
                    {
                        // A rejected record is edited in place under its own identity; with
                        // OriginalMED null, saving writes only this record and no earlier period
                        // is closed.
                        EnhanceMedikation(CurrentMED);
                        OriginalMED = null;
                    }

                    // Set after all changes to Pflegebericht above, so the toggle matches the
                    // final state.
                    if (CurrentMED.Pflegebericht != null)
                    {
                        PBOn = true;                        
                    }
                    else
                    {
                        PBOn = false;
                    }
                }
            }
            // Marks the loaded state, including everything set above, as unchanged; OnHasChanges
            // then reports only edits made by the user.
            CurrentMED?.AcceptChanges();
        }

        /// <summary>
        /// Unsaved changes count only in create or edit mode, where the record can be saved; in any
        /// other mode or without a record this returns false.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentMED != null && (IsEditMode || IsCreateNewMode))
            {
                return CurrentMED.IsChanged;
            }
            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);
            // A create or edit page without a record (resident 0, or a failed load) has nothing to
            // show, so the page navigates back at once.
            if (IsCreateNewMode && CurrentMED == null)
            {
                NavigateBackAsync();
            }
            if (IsEditMode && CurrentMED == null)
            {
                NavigateBackAsync();
            }
            // Scrolls the plan view to today on each arrival, if the command is currently enabled.
            if (TodayCommand.CanExecute(DateTime.Today))
            {
                TodayCommand.Execute(DateTime.Today);
            }
            if (CurrentMED != null)
            {
                // Hooked here instead of in OnLoadDataAsync; the handler below keeps the interval
                // times in step with the chosen shift.
                CurrentMED.PlanDescriptor.PropertyChanged += PlanDescriptor_PropertyChanged;
            }
        }

        private void PlanDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Choosing a shift for the interval plan copies that shift's start and end into
            // IntervallVon and IntervallBis. An ID not found in SchichtCache leaves the times as
            // they are.
            if (e.PropertyName == "IntervallSchichtID")
            {
                SchichtBO schicht = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == CurrentMED.PlanDescriptor.IntervallSchichtID);
                if (schicht != null)
                {
                    CurrentMED.PlanDescriptor.IntervallVon = schicht.BO.SchichtVon;
                    CurrentMED.PlanDescriptor.IntervallBis = schicht.BO.SchichtBis;
                }
            }
        }
        
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            // Raises a change for the whole record so bindings re-read it after the base refresh.
            OnPropertyChanged(nameof(CurrentMED));
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure after showing its
        /// message: drug, FachPerson, Von against the original, Von/Bis, then the plan type's own
        /// rules, the Pflegebericht event, and finally the backend conflict test. Some checks also
        /// store defaults (0 or false) into null plan fields before testing them.
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            bool baseresult = await base.OnVerifyDataAsync();
            if (!baseresult)
            {
                return false;
            }

            // Both the drug and the FachPerson are required before any date or plan rules are
            // checked.
            if (CurrentMED.MedikamentID == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("MedikamentFehler", "'Drug' must be entered."),
                                          EDKMApplicationSource.Application.GetStringTranslation("Global_Error", "Error"),
                                          MessageButton.OK);
                return false;
            }

            if (CurrentMED.FachPersonID == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("FachPersonFehler", "'OrderedBy' must be entered."),
                                          EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                          MessageButton.OK);
                return false;
            }

            string msg;

            // Only for a superseding edit: the new Von must be strictly after the stored one. For
            // example, with a stored Von of day D 08:00, a new Von of D 08:00 fails and D 08:01
            // passes.
            if (IsEditMode && OriginalMED != null && CurrentMED.BO.Von <= OriginalMED.BO.Von)
            {
                msg = string.Format(GetStringTranslation("VonEditFehler", "New 'From' must be later than original one ({0:G})."), OriginalMED.Von.LocalDateTime);
                await ShowMessageBoxAsync(msg, EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            // An open Bis (null) is always accepted; otherwise Bis may equal Von but not come
            // before it.
            if (CurrentMED.Bis != null && CurrentMED.Bis < CurrentMED.Von)
            {
                await ShowMessageBoxAsync(GetStringTranslation("VonBisFehler", "'From' must be sooner than 'To'."),
                                          EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                          MessageButton.OK);
                return false;
            }

            LookUpItemBO li;

            // Each plan type has its own required fields; a plan type not listed here needs no
            // extra check.
            switch (CurrentMED.PlanDescriptor.PlaningType)
            {
                case PlaningTypeEnum.Bedarf:
                    // Null amounts become 0 here, so a missing value fails the positive check
                    // below instead of throwing on .Value.
                    if (CurrentMED.PlanDescriptor.BedarfMenge == null)
                    {
                        CurrentMED.PlanDescriptor.BedarfMenge = 0;
                    }
                    if (CurrentMED.PlanDescriptor.BedarfMaxMenge == null)
                    {
                        CurrentMED.PlanDescriptor.BedarfMaxMenge = 0;
                    }
                    // Both values must be positive and the single amount may not exceed the daily
                    // maximum. For example, 2 and 6 pass, 0 and 6 fail here, and 8 and 6 fail on
                    // the next check.
                    if (CurrentMED.PlanDescriptor.BedarfMenge.Value <= 0 || CurrentMED.PlanDescriptor.BedarfMaxMenge.Value <= 0)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("BedarfFehler", "'Amount' and 'Max daily' must be greater than 0."),
                                                EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                                MessageButton.OK);
                        return false;
                    }
                    if (CurrentMED.PlanDescriptor.BedarfMenge.Value > CurrentMED.PlanDescriptor.BedarfMaxMenge.Value)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("BedarfFehler2", "'Amount' must be less then 'Max daily'."),
                                                EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                                MessageButton.OK);
                        return false;
                    }
                    break;
                case PlaningTypeEnum.Intervall:
                    // A missing IntervallZeitPunkt is stored as false; it is not part of the
                    // required fields.
                    if (CurrentMED.PlanDescriptor.IntervallZeitPunkt == null)
                    {
                        CurrentMED.PlanDescriptor.IntervallZeitPunkt = false;
                    }
                    // Every interval field must be set, including the shift and its times, and the
                    // amount must be positive.
                    if (CurrentMED.PlanDescriptor.Intervall == null
                        || CurrentMED.PlanDescriptor.IntervallEinheitID == null
                        || CurrentMED.PlanDescriptor.IntervallSchichtID == null
                        || CurrentMED.PlanDescriptor.IntervallVon == null
                        || CurrentMED.PlanDescriptor.IntervallBis == null
                        || CurrentMED.PlanDescriptor.IntervallMenge == null || CurrentMED.PlanDescriptor.IntervallMenge.Value <= 0)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("IntervallFehler", "'Interval', 'Unit', 'Period/From/To', 'Amount' must be entered."),
                                                EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                                MessageButton.OK);
                        return false;
                    }
                    // Looks up the active interval unit with ValueName "STD". When that unit is
                    // chosen, the interval is capped at 24; for example, 24 passes and 25 fails.
                    // If no such unit is active, there is no cap.
                    li = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).ActiveItems.FirstOrDefault(x => x.BO.ValueName == "STD");
                    if (li != null)
                    {
                        if (CurrentMED.PlanDescriptor.IntervallEinheitID == li.ID)
                        {
                            if (CurrentMED.PlanDescriptor.Intervall.Value > 24)
                            {
                                await ShowMessageBoxAsync(GetStringTranslation("IntervallFehler2", "The number of hours can be maximally 24."),
                                              EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                              MessageButton.OK);
                                return false;
                            }
                        }
                    }
                    break;
                case PlaningTypeEnum.Tabelle:
                    // All seven weekday flags get a stored false in place of null, so the weekday
                    // test below compares real values.
                    if (CurrentMED.PlanDescriptor.TabelleMo == null)
                    {
                        CurrentMED.PlanDescriptor.TabelleMo = false;
                    }
                    if (CurrentMED.PlanDescriptor.TabelleDi == null)
                    {
                        CurrentMED.PlanDescriptor.TabelleDi = false;
                    }
                    if (CurrentMED.PlanDescriptor.TabelleMi == null)
                    {
                        CurrentMED.PlanDescriptor.TabelleMi = false;
                    }
                    if (CurrentMED.PlanDescriptor.TabelleDo == null)
                    {
                        CurrentMED.PlanDescriptor.TabelleDo = false;
                    }
                    if (CurrentMED.PlanDescriptor.TabelleFr == null)
                    {
                        CurrentMED.PlanDescriptor.TabelleFr = false;
                    }
                    if (CurrentMED.PlanDescriptor.TabelleSa == null)
                    {
                        CurrentMED.PlanDescriptor.TabelleSa = false;
                    }
                    if (CurrentMED.PlanDescriptor.TabelleSo == null)
                    {
                        CurrentMED.PlanDescriptor.TabelleSo = false;
                    }
                    // A table without any positive amount is only a warning: OK goes on with the
                    // checks, and only Cancel stops the save.
                    if (CurrentMED.PlanDescriptor.ZeitTabelle.FirstOrDefault(x => x.Menge > 0) == null)
                    {
                        if (await ShowMessageBoxAsync(GetStringTranslation("TabelleFehler", "At least one row must have 'Amount' greater than 0."),
                                                EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                                MessageButton.OKCancel) == MessageResult.Cancel)
                        {
                            return false;
                        }
                    }
                    // At least one weekday flag must be true; the empty branch is the accepted
                    // case.
                    if (CurrentMED.PlanDescriptor.TabelleMo == true
                        || CurrentMED.PlanDescriptor.TabelleDi == true
                        || CurrentMED.PlanDescriptor.TabelleMi == true
                        || CurrentMED.PlanDescriptor.TabelleDo == true
                        || CurrentMED.PlanDescriptor.TabelleFr == true
                        || CurrentMED.PlanDescriptor.TabelleSa == true
                        || CurrentMED.PlanDescriptor.TabelleSo == true)
                    {
                        // alle ok
                    }
                    else
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("TabelleFehler2", "At least one weekday must be selected."),
                                                EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                                MessageButton.OK);
                        return false;
                    }
                    break;
                case PlaningTypeEnum.Custom:
                    // Unlike the weekday table, a custom table without a positive amount is a hard
                    // error.
                    if (CurrentMED.PlanDescriptor.CustomTabelle.FirstOrDefault(x => x.Menge > 0) == null)
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("CustomFehler", "At least one row must have 'Amount' greater than 0."),
                                                EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                                MessageButton.OK);
                        return false;
                    }
                    break;
            }

            // A Pflegebericht, when present, needs an event code; without one it needs nothing.
            if (CurrentMED.Pflegebericht != null)
            {
                if (CurrentMED.Pflegebericht.BO.EreignisCode == null)
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_EreignisFehler", "Choose 'Event' please."),
                                               EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"),
                                               MessageButton.OK);
                    return false;
                }
            }

            ServiceResponse<bool> sr;
            // The conflict test is keyed by the original's GlobalID when one exists, otherwise by
            // the record's own; in an edit this refers to the stored record rather than the new
            // copy.
            sr = await EDKMApplicationSource.Application.CoreBackend.IsMedikationConflict(EDKMApplicationSource.Application.CurrentAccount, 
                                                                                          EDKMApplicationSource.Application.CurrentMandant, 
                                                                                          CurrentMED,
                                                                                          OriginalMED != null ? OriginalMED.GlobalID : CurrentMED.GlobalID);
            // A missing or failed response blocks the save without any message of its own.
            if (sr == null || sr.HasError)
            {
                return false;
            }
            // A reported conflict needs the user's OK; confirming sets the flag that lets
            // OnSaveDataAsync write in spite of the conflict.
            if (sr.Payload == true)
            {
                _ignoreconflictwhensave = false;
                if ((await ShowMessageBoxAsync(EDKMApplicationSource.Application.GetStringTranslation("Global_DataConflictMessage", "Conflicting data already exists. Do you want to continue?"),
                                         EDKMApplicationSource.Application.GetStringTranslation("Global_DataConflictCaption", "Data conflict"),
                                         MessageButton.OKCancel)) != MessageResult.OK)
                {
                    return false;
                }
                _ignoreconflictwhensave = true;
            }

            return true;
        }

        /// <summary>
        /// Writes the record after the base class has agreed. Create mode writes CurrentMED once.
        /// Edit mode first closes OriginalMED, when there is one, and then writes CurrentMED with
        /// the same saveid. AcceptChanges runs only after a successful write, so a failure keeps
        /// the page marked as changed.
        /// </summary>
        protected override async Task<bool> OnSaveDataAsync()
        {
            bool baseresult = await base.OnSaveDataAsync();
            if (!baseresult)
            {
                return false;
            }

            // Rejected records are always written with conflicts ignored, as are records whose
            // conflict the user confirmed during verification.
            bool ignoreconflict = CurrentMED.BO.Rejected || _ignoreconflictwhensave;

            if (IsCreateNewMode)
            {
                // Create mode stamps both audit pairs with the current user and time at save,
                // replacing whatever the backend put there, and clears Rejected.
                CurrentMED.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentMED.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentMED.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentMED.BO.CreatedOn = DateTimeOffset.Now;
                CurrentMED.BO.Rejected = false;

                // The Pflegebericht is also marked not rejected and takes the same audit values as
                // its record.
                if (CurrentMED.Pflegebericht != null)
                {
                    CurrentMED.Pflegebericht.BO.Rejected = false;
                    CurrentMED.Pflegebericht.BO.ModifiedBy = CurrentMED.BO.ModifiedBy;
                    CurrentMED.Pflegebericht.BO.ModifiedOn = CurrentMED.BO.ModifiedOn;
                    CurrentMED.Pflegebericht.BO.CreatedBy = CurrentMED.BO.CreatedBy;
                    CurrentMED.Pflegebericht.BO.CreatedOn = CurrentMED.BO.CreatedOn;
                }

                var s = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, 
                                                                                            EDKMApplicationSource.Application.CurrentMandant, 
                                                                                            CurrentMED, ignoreconflict);
                // In create mode a failed write returns false without a message.
                if (s == null || s.HasError)
                {
                    return false;
                }

                CurrentMED.AcceptChanges();
            }
            else if (IsEditMode)
            {
                // The saveid is obtained from WebQueueProcessor using the original's GlobalID and
                // is passed to both writes below; with no original it stays null.
                var saveid = OriginalMED != null
                    ? WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalMED.GlobalID, OriginalMED.GlobalID)
                    : null;
                if (OriginalMED != null)
                {
                    // Closing the old period: its Bis becomes the new Von. For example, an old
                    // record from day D with the copy starting at D+3 09:00 ends at D+3 09:00.
                    OriginalMED.BO.Bis = CurrentMED.Von;
                    OriginalMED.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                    OriginalMED.BO.ModifiedOn = DateTimeOffset.Now;

                    // The new record's audit stamps are refreshed to the moment of saving, after
                    // those set at load.
                    CurrentMED.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                    CurrentMED.BO.ModifiedOn = DateTimeOffset.Now;
                    CurrentMED.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                    CurrentMED.BO.CreatedOn = DateTimeOffset.Now;

                    if (CurrentMED.Pflegebericht != null)
                    {
                        CurrentMED.Pflegebericht.BO.ModifiedBy = CurrentMED.BO.ModifiedBy;
                        CurrentMED.Pflegebericht.BO.ModifiedOn = CurrentMED.BO.ModifiedOn;
                        CurrentMED.Pflegebericht.BO.CreatedBy = CurrentMED.BO.CreatedBy;
                        CurrentMED.Pflegebericht.BO.CreatedOn = CurrentMED.BO.CreatedOn;
                    }

                    // The stored record is written first and never with conflicts ignored. If this
                    // fails, the new record is not written at all.
                    var r = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, 
                                                                                            EDKMApplicationSource.Application.CurrentMandant, 
                                                                                            OriginalMED, false, saveid);

                    if (r == null || r.HasError)
                    {
                        // A null response is shown as the general error code.
                        await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(r?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError),
                                                  string.Empty,
                                                  MessageButton.OK);
                        return false;
                    }
                }

                // Written after the original (or alone when OriginalMED is null) with the conflict
                // flag chosen above.
                var s = await EDKMApplicationSource.Application.CoreBackend.WriteMedikation(EDKMApplicationSource.Application.CurrentAccount, 
                                                                                            EDKMApplicationSource.Application.CurrentMandant, 
                                                                                            CurrentMED, ignoreconflict, saveid);
                if (s == null || s.HasError)
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(s?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), 
                                              string.Empty, 
                                              MessageButton.OK);
                    return false;
                }

                // The new state becomes the baseline, so leaving the page does not report changes.
                CurrentMED.AcceptChanges();
            }
            return true;
        }
        #endregion

        #region Privates

        /// <summary>
        /// Fetches one record by GlobalID; a null response or one with an error yields null instead
        /// of throwing.
        /// </summary>
        private async Task<MedikationBO> LoadMED(Guid medid)
        {
            ServiceResponse<MedikationBO> sr = await EDKMApplicationSource.Application.CoreBackend.GetMedikation(EDKMApplicationSource.Application.CurrentAccount, 
                                                                                                                 EDKMApplicationSource.Application.CurrentMandant, medid);
            if (sr == null || sr.HasError)
            {
                return null;
            }
            MedikationBO med = sr.Payload;
            return med;
        }

        /// <summary>
        /// Rebuilds both plan tables around the shifts in SchichtCache whose MediSort is between 1
        /// and 6, ordered by start time. Existing rows are reused where they match, and new rows
        /// get ID -1, a new GlobalID and amount 0. Rows that match no such shift are dropped.
        /// </summary>
        private void EnhanceMedikation(MedikationBO med)
        {
            // The view's source sync is paused while ZeitTabelle is cleared and refilled, and
            // resumed once all rows are in.
            med.PlanDescriptor.ZeitTabelleView.PauseSourceSync();
            // Copies the current rows before Clear so that they can still be found and reused
            // below.
            List<PlaningDescriptor.PlaningTimeTableItem> exitem = med.PlanDescriptor.ZeitTabelle.ToList();
            med.PlanDescriptor.ZeitTabelle.Clear();
            // The weekday table uses only shifts that are also active; the custom table below
            // checks MediSort alone.
            foreach (var schicht in EDKMApplicationSource.Application.SchichtCache
                .Where(x => x.BO.MediSort != null && x.BO.MediSort > 0 && x.BO.MediSort < 7 && x.BO.IsActive)
                .OrderBy(x => x.BO.SchichtVon))
            {
                // Matches by SchichtID, so saved amounts survive; with two rows for the same
                // shift, FirstOrDefault keeps only the first.
                var ni = exitem.FirstOrDefault(x => x.SchichtID == schicht.ID);
                if (ni == null)
                {
                    // A shift without a row gets an empty one with the shift's times and amount 0,
                    // which counts as not planned in verification.
                    var item = new PlaningDescriptor.PlaningTimeTableItem();
                    item.ID = -1;
                    item.GlobalID = Guid.NewGuid();
                    item.SchichtID = schicht.ID;
                    item.Von = schicht.BO.SchichtVon;
                    item.Bis = schicht.BO.SchichtBis;
                    item.Menge = 0;
                    item.Zeitpunkt = false;
                    med.PlanDescriptor.ZeitTabelle.Add(item);
                }
                else
                {
                    med.PlanDescriptor.ZeitTabelle.Add(ni);
                }
            }
            med.PlanDescriptor.ZeitTabelleView.ResumeSourceSync();

            // The custom table is rebuilt the same way for each day in a window.
            List<PlaningDescriptor.PlaningCustomTableItem> oldcustomdates = med.PlanDescriptor.CustomTabelle.ToList();
            med.PlanDescriptor.CustomTabelle.Clear();


            // The window covers 14 days starting today: the loop runs for today through today +
            // 13. Saved rows outside this window are not put back.
            DateTime start = DateTime.Today;
            DateTime ende = start.AddDays(14);

            while (start < ende)
            {
                foreach (var schicht in EDKMApplicationSource.Application.SchichtCache
                .Where(x => x.BO.MediSort != null && x.BO.MediSort > 0 && x.BO.MediSort < 7)
                .OrderBy(x => x.BO.SchichtVon))
                {
                    // A saved row is reused when both the shift and the calendar day of its Von
                    // match the day being filled.
                    var ni = oldcustomdates.FirstOrDefault(x => x.SchichtID == schicht.ID && x.Von.Date == start);
                    if (ni == null)
                    {
                        var item = new PlaningDescriptor.PlaningCustomTableItem();
                        item.ID = -1;
                        item.GlobalID = Guid.NewGuid();
                        item.SchichtID = schicht.ID;
                        // Von and Bis are the day plus the shift's start and end offsets.
                        item.Von = start + schicht.BO.SchichtVon;
                        item.Bis = start + schicht.BO.SchichtBis;
                        // A shift that ends before it starts runs past midnight. For example,
                        // 22:00 to 06:00 on day D gives Von D 22:00 and Bis D+1 06:00.
                        if (schicht.BO.SchichtVon > schicht.BO.SchichtBis)
                        {
                            item.Bis = item.Bis.AddDays(1);
                        }
                        item.Menge = 0;
                        med.PlanDescriptor.CustomTabelle.Add(item);
                    }
                    else
                    {
                        med.PlanDescriptor.CustomTabelle.Add(ni);
                    }
                }
                start = start.AddDays(1);
            }
        }
        #endregion

        #region State functions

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
            // Defaults for every parameter this page reads, so lookups such as
            // Parameters["BewohnerID"] in OnLoadDataAsync find a value even when the caller passed
            // none.
            Parameters.Add("MedikationID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is registered under the nameof of its property; the properties below find
        /// it again by that key, so both sides must keep the same name.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            Commands.Add(new PageCommand(nameof(SaveCommand), OnSaveCommand));
            Commands.Add(new PageCommand(nameof(AddCustomDayCommand), OnAddCustomDayCommand));
            Commands.Add(new PageCommand(nameof(TodayCommand), OnTodayCommand));
            Commands.Add(new PageCommand(nameof(BrowseMedikamentCommand), OnBrowseMedikamentCommand));
            Commands.Add(new PageCommand(nameof(BrowseFachPersonCommand), OnBrowseFachPersonCommand));
            Commands.Add(new PageCommand(nameof(ClearFachPersonCommand), OnClearFachPersonCommand));
            Commands.Add(new PageCommand(nameof(AllergyCommand), OnAllergyCommand));
        }

		/// <summary>
		/// Looks the command up on each read; the result is null if no command with that key was
		/// registered.
		/// </summary>
		public PageCommand SaveCommand => Commands.FirstOrDefault(x => x.Key == nameof(SaveCommand)) as PageCommand;
        public PageCommand AddCustomDayCommand => Commands.FirstOrDefault(x => x.Key == nameof(AddCustomDayCommand)) as PageCommand;
        public PageCommand TodayCommand => Commands.FirstOrDefault(x => x.Key == nameof(TodayCommand)) as PageCommand;
        public PageCommand BrowseMedikamentCommand => Commands.FirstOrDefault(x => x.Key == nameof(BrowseMedikamentCommand)) as PageCommand;
        public PageCommand AllergyCommand => Commands.FirstOrDefault(x => x.Key == nameof(AllergyCommand)) as PageCommand;
        public PageCommand BrowseFachPersonCommand => Commands.FirstOrDefault(x => x.Key == nameof(BrowseFachPersonCommand)) as PageCommand;
        public PageCommand ClearFachPersonCommand => Commands.FirstOrDefault(x => x.Key == nameof(ClearFachPersonCommand)) as PageCommand;


        #endregion

        #region Featurestates

        /// <summary>
        /// Registers the feature states by the nameof of their properties, which find them by that
        /// name.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState(nameof(PflegeberichtFS)));
            FeatureStates.Add(new FeatureState(nameof(BedarfFS)));
            FeatureStates.Add(new FeatureState(nameof(IntervallFS)));
            FeatureStates.Add(new FeatureState(nameof(TabelleFS)));
            FeatureStates.Add(new FeatureState(nameof(CustomFS)));
        }

        public FeatureState PflegeberichtFS => FeatureStates.FirstOrDefault(x => x.FeatureName == nameof(PflegeberichtFS));
        public FeatureState BedarfFS => FeatureStates.FirstOrDefault(x => x.FeatureName == nameof(BedarfFS));
        public FeatureState IntervallFS => FeatureStates.FirstOrDefault(x => x.FeatureName == nameof(IntervallFS));
        public FeatureState TabelleFS => FeatureStates.FirstOrDefault(x => x.FeatureName == nameof(TabelleFS));
        public FeatureState CustomFS => FeatureStates.FirstOrDefault(x => x.FeatureName == nameof(CustomFS));


        #endregion

        #region Lists
        /// <summary>
        /// Lookup lists are null in design mode and otherwise built once. In read-only mode the
        /// cache's Ordered list is used, otherwise ActiveItems. Because the view is cached, the
        /// mode at the first read decides the list for the life of the page.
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
                    // The same pattern recurs in every list property below, each with its own
                    // cache or lookup type.
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                }
                return _ereignisList;
            }
        }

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
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode
                        ? EDKMApplicationSource.Application.ReiterTypCache.Ordered
                        : EDKMApplicationSource.Application.ReiterTypCache.ActiveItems);
                }
                return _reiterTypList;
            }
        }

        public CollectionView<LookUpItemBO> ApplikationList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_applikationList == null)
                {
                    _applikationList = new CollectionView<LookUpItemBO>(IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Applikation).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Applikation).ActiveItems);
                }
                return _applikationList;
            }
        }

        public CollectionView<LookUpItemBO> MedikamentTypList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_medikamentTypList == null)
                {
                    _medikamentTypList = new CollectionView<LookUpItemBO>(IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.MedikamentTyp).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.MedikamentTyp).ActiveItems);
                }
                return _medikamentTypList;
            }
        }

        public CollectionView<LookUpItemBO> MedikamentArtList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_medikamentArtList == null)
                {
                    _medikamentArtList = new CollectionView<LookUpItemBO>(IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.MedikationArt).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.MedikationArt).ActiveItems);
                }
                return _medikamentArtList;
            }
        }

        public CollectionView<LookUpItemBO> RichtInfoList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_richtInfoList == null)
                {
                    _richtInfoList = new CollectionView<LookUpItemBO>(IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.RichtInfo).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.RichtInfo).ActiveItems);
                }
                return _richtInfoList;
            }
        }

        public CollectionView<LookUpItemBO> EinheitList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_einheitList == null)
                {
                    _einheitList = new CollectionView<LookUpItemBO>(IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).ActiveItems);
                }
                return _einheitList;
            }
        }

        /// <summary>
        /// Shifts follow the same rule, using SchichtCache.
        /// </summary>
        public CollectionView<SchichtBO> SchichtList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_schichtList == null)
                {
                    _schichtList = new CollectionView<SchichtBO>(IsReadOnlyMode
                        ? EDKMApplicationSource.Application.SchichtCache.Ordered
                        : EDKMApplicationSource.Application.SchichtCache.ActiveItems);
                }
                return _schichtList;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting the same instance again does nothing. Otherwise the handler is moved from the
        /// old record to the new one before the change is announced, so edits on a replaced record
        /// no longer reach MED_PropertyChanged.
        /// </summary>
        public MedikationBO CurrentMED
        {
            get => _currentMED;
            set
            {
                if (value == CurrentMED)
                {
                    return;
                }
                if (_currentMED != null)
                {
                    _currentMED.PropertyChanged -= MED_PropertyChanged;
                }
                _currentMED = value;
                if (_currentMED != null)
                {
                    _currentMED.PropertyChanged += MED_PropertyChanged;
                }
                OnPropertyChanged(nameof(CurrentMED));
            }
        }

        /// <summary>
        /// When the drug changes, its MedikationsArtID is copied into the record. A drug that
        /// cannot be resolved leaves the current value.
        /// </summary>
        private void MED_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CurrentMED.MedikamentID))
            {
                var med = CurrentMED.Medikament;
                if (med != null)
                {
                    CurrentMED.BO.MedikationArtID = med.BO.MedikationsArtID;
                }
            }
        }

        /// <summary>
        /// Raises a change only when a different instance (or null) is assigned.
        /// </summary>
        public MedikationBO OriginalMED
        {
            get => _originalMED;
            set
            {
                if (value == OriginalMED)
                {
                    return;
                }
                _originalMED = value;
                OnPropertyChanged(nameof(OriginalMED));
            }
        }

        /// <summary>
        /// Switches the Pflegebericht on or off. When the value really changes and no async load is
        /// in progress, switching on creates a new Pflegebericht tied to the record's GlobalID and
        /// date, and switching off removes it. During a load only the flag changes, so it can
        /// mirror what OnLoadDataAsync set.
        /// </summary>
        public bool PBOn
        {
            get => _pbOn;
            set
            {
                if (value == PBOn)
                {
                    return;
                }
                if (!AsyncLoadingInProgress)
                {
                    // _pbOn still holds the old value here, so false means the user is turning the
                    // Pflegebericht on.
                    if (_pbOn == false)
                    {
                        CurrentMED.Pflegebericht = CreatePB(CurrentMED.BO.BewohnerID, CurrentMED.BO.MedikationDatum, CurrentMED.BO.GlobalID, ReferenceFromEnum.Medikation);
                    }
                    else
                    {
                        CurrentMED.Pflegebericht = null;
                    }
                }
                _pbOn = value;
                OnPropertyChanged(nameof(PBOn));
                // PflegeberichtFS depends on PBOn, so the enabled states are refreshed after each
                // change.
                EnableDisable();
            }
        }

        #endregion

        #region Command Handlers
        /// <summary>
        /// Leaves the page only when SaveDataAsync reports success; on failure the user stays on
        /// the page with the entered data.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await SaveDataAsync())
            {
                return;
            }
            NavigateBackAsync();
        }

        /// <summary>
        /// Appends one more day to the custom table with an empty row for each qualifying shift,
        /// then scrolls the view to it.
        /// </summary>
        private void OnAddCustomDayCommand()
        {
            DateTime start;
            if (CurrentMED.PlanDescriptor.CustomTabelle.Count == 0)
            {
                start = DateTime.Now.Date;
            }
            else
            {
                // The new day follows the latest day any row starts on. For example, if the last
                // rows are on day D, including a 22:00 shift ending D+1, the new day is D+1,
                // because Von.Date is used rather than Bis.
                start = CurrentMED.PlanDescriptor.CustomTabelle.Max(x => x.Von.Date).AddDays(1);
            }
            foreach (var schicht in EDKMApplicationSource.Application.SchichtCache
            .Where(x => x.BO.MediSort != null && x.BO.MediSort > 0 && x.BO.MediSort < 7)
            .OrderBy(x => x.BO.SchichtVon))
            {
                var item = new PlaningDescriptor.PlaningCustomTableItem();
                item.SchichtID = schicht.ID;
                item.Von = start + schicht.BO.SchichtVon;
                item.Bis = start + schicht.BO.SchichtBis;
                // Rows for a shift past midnight end on the next day, as in EnhanceMedikation.
                if (schicht.BO.SchichtVon > schicht.BO.SchichtBis)
                {
                    item.Bis = item.Bis.AddDays(1);
                }
                item.Menge = 0;
                CurrentMED.PlanDescriptor.CustomTabelle.Add(item);
            }
            // Asks the view to scroll to the added day.
            RequestViewAction(new BringDayIntoViewArgs(start));
            EnableDisable();
        }

        /// <summary>
        /// Only scrolls the view to today; the data is not changed.
        /// </summary>
        private void OnTodayCommand()
        {
            RequestViewAction(new BringDayIntoViewArgs(DateTime.Now.Date));
            EnableDisable();
        }

        /// <summary>
        /// Opens the drug picker preset with the current drug. Only a confirmed choice changes
        /// MedikamentID, which in turn sets the MedikationArtID through MED_PropertyChanged.
        /// </summary>
        private async void OnBrowseMedikamentCommand()
        {
            BrowseMedikamentArgs args = new BrowseMedikamentArgs(CurrentMED.MedikamentID);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                CurrentMED.MedikamentID = args.MedikamentID;
            }
            EnableDisable();
        }

        /// <summary>
        /// Configures a search picker for FachPersonBO: two columns, a key selector, a placeholder
        /// item and a backend search.
        /// </summary>
        private async void OnBrowseFachPersonCommand()
        {
            BrowseSearchItemArgs args = new BrowseSearchItemArgs();
            args.Caption = EDKMApplicationSource.Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician");
            args.Columns = new[] {
                (name:EDKMApplicationSource.Application.GetStringTranslation("Global_LastName","Lastname"),path:"BO.Name",width:100),
                (name:EDKMApplicationSource.Application.GetStringTranslation("Global_FirstName","Firstname"),path:"BO.Vorname",width:100)
            };
            // Items are keyed by their BO.ID; anything other than a FachPersonBO has no key.
            args.KeySelector = delegate (object x)
            {
                return x is FachPersonBO ? (x as FachPersonBO).BO.ID : (int?)null;
            };
            // The placeholder item shows "..." for both names.
            args.EmptyItemCreator = delegate ()
            {
                return new FachPersonBO(new FachPersonDefBO() { Name = "...", Vorname = "..." });
            };
            // Searches the backend with the typed text and maximum count. On error it returns
            // null, otherwise it returns the hits sorted by last name, then first name, joined
            // with "_".
            args.ListLoader = async delegate (string searchtext, int? maxcnt)
            {
                ServiceResponse<List<FachPersonBO>> sr = await EDKMApplicationSource.Application.CoreBackend.SearchFachPerson(EDKMApplicationSource.Application.CurrentAccount,
                                                                                                                              EDKMApplicationSource.Application.CurrentMandant,
                                                                                                                              searchtext, true, maxcnt);
                if (sr.HasError)
                {
                    return null;
                }
                return sr.Payload.OrderBy(x => x.BO.Name + "_" + x.BO.Vorname).Cast<object>().ToList();
            };

            await RequestViewAction(args);

            if (args.Chosen)
            {
                // The selected key is converted to int? and stored directly on the BO; a cancelled
                // picker leaves the current FachPerson.
                int? chosenid = args.SelectedItemID.ConvertToInt();
                CurrentMED.BO.FachPersonID = chosenid;
            }
            EnableDisable();
        }

        /// <summary>
        /// Clearing the FachPerson makes OnVerifyDataAsync reject the record until a new one is
        /// chosen.
        /// </summary>
        private void OnClearFachPersonCommand()
        {
            CurrentMED.BO.FachPersonID = null;
            EnableDisable();
        }

        private async void OnAllergyCommand()
        {
            // The resident is taken from the loaded medication; _bewohnerid is used only when none
            // is loaded.
            ServiceResponse<BewohnerBO> sr = await EDKMApplicationSource.Application.CoreBackend.GetBewohner(EDKMApplicationSource.Application.CurrentAccount, CurrentMED?.BO.BewohnerID ?? _bewohnerid);

            // A failed lookup ends the command without a message.
            if (sr.HasError)
            {
                return;
            }

            BewohnerBO bew = sr.Payload;
            // Shows the resident's MedikamentenAllergie text in a text view under a translated
            // caption.
            BrowseTextArgs args = new BrowseTextArgs(GetStringTranslation("DrugAllergiesCaption", "Drug Allergies"), string.Empty, bew.BO.MedikamentenAllergie, string.Empty, true, true);
            await RequestViewAction(args);
        }
        #endregion


        #region Enable/disable

        /// <summary>
        /// Recomputes all command and feature states from the loading, saving and mode flags, the
        /// user's Insert right on this view, and emergency mode.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Going back is blocked only while a save runs.
            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Saving needs a create or edit mode, no running load or save, the Insert right and no
            // emergency mode.
            SaveCommand.Enabled = !AsyncLoadingInProgress
                                && !AsyncSavingInProgress
                                && (IsCreateNewMode || IsEditMode)
                                && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert
                                && !EDKMApplicationSource.Application.EmergencyMode;
            // The allergy view needs only the Insert right and no emergency mode; it works in any
            // page mode.
            AllergyCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert
                                && !EDKMApplicationSource.Application.EmergencyMode;
            AddCustomDayCommand.Enabled = !AsyncLoadingInProgress
                                && !AsyncSavingInProgress
                                && (IsCreateNewMode || IsEditMode);
            TodayCommand.Enabled = !AsyncLoadingInProgress
                                && !AsyncSavingInProgress;
            BrowseMedikamentCommand.Enabled = !AsyncLoadingInProgress
                                && !AsyncSavingInProgress
                                && (IsCreateNewMode || IsEditMode);
            BrowseFachPersonCommand.Enabled = !AsyncLoadingInProgress
                                && !AsyncSavingInProgress
                                && (IsCreateNewMode || IsEditMode);
            ClearFachPersonCommand.Enabled = !AsyncLoadingInProgress
                                && !AsyncSavingInProgress
                                && (IsCreateNewMode || IsEditMode);

            // The Pflegebericht fields are editable only when PBOn is on and the page can be
            // edited.
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress
                                      && !AsyncSavingInProgress
                                      && (IsCreateNewMode || IsEditMode)
                                      && PBOn == true;
            // The event field is hidden only when the account setting returns true; null or false
            // keep it visible.
            PBEreignisFS.Visible = EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Medikation) != true;

            if (CurrentMED != null)
            {
                // A plan section is enabled when it is the record's plan type or when saving is
                // possible. With SaveCommand disabled, for example in read-only mode, only the
                // section of the current plan type stays enabled.
                BedarfFS.Enabled = CurrentMED.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf || SaveCommand.Enabled;
                IntervallFS.Enabled = CurrentMED.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall || SaveCommand.Enabled;
                TabelleFS.Enabled = CurrentMED.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle || SaveCommand.Enabled;
                CustomFS.Enabled = CurrentMED.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom || SaveCommand.Enabled;
            }
            else
            {
                // Without a record, every plan section is disabled.
                BedarfFS.Enabled = false;
                IntervallFS.Enabled = false;
                TabelleFS.Enabled = false;
                CustomFS.Enabled = false;

            }

        }
        #endregion
    }


}
