/*
 * View logic behind a page that creates, edits or shows one test record with ten measured values,
 * each picked from a lookup list, and an optional linked report held in Pflegebericht. Page
 * parameters choose the path: OnLoadDataAsync either asks the backend to create a record for a
 * resident or loads one by GUID. The user then edits CurrentCT through the lookup lists and
 * commands. OnVerifyDataAsync checks the record and OnSaveDataAsync writes it. In edit mode the
 * loaded record becomes a new copy, and the original is reloaded, deactivated and written in the
 * same serial group. OnEnableDisable derives command and field states from the mode, the loading
 * and saving flags, access rights and the record's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Page view logic for the test record; ViewID names it for access-right checks and the page
    /// parameters decide between create, edit and read-only handling.
    /// </summary>
    public class ComburTestEditVL : EDKMViewLogicBase
    {
        #region PageMembers

        /// <summary>
        /// Resident ID taken from the BewohnerID parameter in create mode; int.TryParse leaves it 0
        /// when the text is not a number, and 0 skips creation.
        /// </summary>
        [ViewLogicState]
        int _bewohnerid = 0;

        /// <summary>
        /// Record GUID parsed from the ComburTestID parameter when not creating; it is also passed
        /// a second time to LoadCT in edit mode to fetch the original.
        /// </summary>
        [ViewLogicState]
        Guid _id = Guid.Empty;

        /// <summary>
        /// Backing fields for the lookup list properties below; each is built lazily on first read
        /// and then reused.
        /// </summary>
        CollectionView<LookUpItemBO> _ereignisList;

        CollectionView<ReiterTypBO> _reiterTypList;

        CollectionView<UserBO> _userList;

        CollectionView<LookUpItemBO> _cBLcList;

        CollectionView<LookUpItemBO> _cBNitritList;

        CollectionView<LookUpItemBO> _cBPHList;

        CollectionView<LookUpItemBO> _cBEiweissList;

        CollectionView<LookUpItemBO> _cBGlucoseList;

        CollectionView<LookUpItemBO> _cBKetonList;

        CollectionView<LookUpItemBO> _cBUrobilinogenList;

        CollectionView<LookUpItemBO> _cBBilirubinList;

        CollectionView<LookUpItemBO> _cBBlutList;

        CollectionView<LookUpItemBO> _cBHaemoglobinList;

        CollectionView<LookUpItemBO> _cBUrinTypList;

        /// <summary>
        /// Record being shown or edited; in edit mode it is a detached copy with a new identity
        /// rather than the stored row.
        /// </summary>
        [ViewLogicState]
        ComburTestBO _currentCT;

        /// <summary>
        /// Second, separately loaded instance of the edited record, set only in edit mode and
        /// written back deactivated on save.
        /// </summary>
        [ViewLogicState]
        ComburTestBO _originalCT;

        /// <summary>
        /// Backing flag for PBOn, mirroring whether CurrentCT carries a linked report.
        /// </summary>
        [ViewLogicState]
        bool _pbOn;

        #endregion

        #region PageBehavior

        /// <summary>
        /// Key passed to CurrentUser.GetAccessRight in OnEnableDisable to decide whether saving and
        /// choosing a person are allowed.
        /// </summary>
        protected override string ViewID => "COMBURTEST";


        #endregion

        #region PageLifecycle

        /// <summary>
        /// Adds nothing to the base initialization.
        /// </summary>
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
        /// Loads the page data after the base load: sets list filters, then creates, loads or
        /// copies the record depending on the mode, and finally clears change tracking so the
        /// freshly loaded state does not count as a user edit.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();
            // Read-only mode removes the filters so values already stored show even if their
            // lookup item has since been deactivated; editable modes offer only active items.
            if (IsReadOnlyMode)
            {
                // Reading each list property here also creates its CollectionView, so
                // IsReadOnlyMode at this moment also picks Ordered or ActiveItems as the source.
                UserList.Filter = null;
                CBLcList.Filter = null;
                CBNitritList.Filter = null;
                CBPHList.Filter = null;
                CBEiweissList.Filter = null;
                CBGlucoseList.Filter = null;
                CBKetonList.Filter = null;
                CBUrobilinogenList.Filter = null;
                CBBilirubinList.Filter = null;
                CBBlutList.Filter = null;
                CBHaemoglobinList.Filter = null;
                EreignisList.Filter = null;
                ReiterTypList.Filter = null;
            }
            else
            {
                UserList.Filter = x => x.BO.IsActive;
                CBLcList.Filter = x => x.BO.IsActive;
                CBNitritList.Filter = x => x.BO.IsActive;
                CBPHList.Filter = x => x.BO.IsActive;
                CBEiweissList.Filter = x => x.BO.IsActive;
                CBGlucoseList.Filter = x => x.BO.IsActive;
                CBKetonList.Filter = x => x.BO.IsActive;
                CBUrobilinogenList.Filter = x => x.BO.IsActive;
                CBBilirubinList.Filter = x => x.BO.IsActive;
                CBBlutList.Filter = x => x.BO.IsActive;
                CBHaemoglobinList.Filter = x => x.BO.IsActive;
                EreignisList.Filter = x => x.BO.IsActive;
                ReiterTypList.Filter = x => x.BO.IsActive;
            }
            // Create mode asks the backend for a new record for the resident; with the default
            // BewohnerID "0" nothing is created, CurrentCT stays null and OnNavigatedTo leaves the
            // page.
            if (IsCreateNewMode)
            {
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
                if ((_bewohnerid != 0))
                {
                    var localresult = await EDKMApplicationSource.Application.CoreBackend.CreateComburTest(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, _bewohnerid);
                    CurrentCT = localresult.Payload;
                    // The backend may already attach a report; the flag follows it. Because this
                    // runs during loading, the PBOn setter only stores the flag and does not add
                    // or remove a report.
                    PBOn = CurrentCT.Pflegebericht != null;
                }
            }
            else if (Guid.TryParse(Parameters["ComburTestID"], out _id))
            {
                // LoadCT returns null on a null result or a backend error, which skips the rest of
                // this branch and later makes OnNavigatedTo navigate back.
                CurrentCT = await LoadCT(_id);
                if (CurrentCT != null)
                {
                    // Edit mode turns the loaded record into a new one: a fresh GlobalID, ID -1,
                    // the current user as employee, creator and modifier, and now as test date and
                    // timestamps.
                    if (IsEditMode)
                    {
                        CurrentCT.BO.GlobalID = Guid.NewGuid();
                        CurrentCT.BO.ID = -1;
                        CurrentCT.BO.MitarbeiterID = EDKMApplicationSource.Application.CurrentUser.ID;
                        CurrentCT.BO.CreatedOn = DateTimeOffset.Now;
                        CurrentCT.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                        CurrentCT.BO.ModifiedOn = DateTimeOffset.Now;
                        CurrentCT.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                        CurrentCT.BO.ComburTestDatum = DateTimeOffset.Now;
                        // An attached report is turned into a new one as well, taking its
                        // timestamps and event dates from the record and pointing ReferenceGuid at
                        // the record's new GlobalID so it links to the copy, not the original.
                        if (CurrentCT.Pflegebericht != null)
                        {
                            CurrentCT.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                            CurrentCT.Pflegebericht.BO.ID = -1;
                            CurrentCT.Pflegebericht.BO.CreatedOn = CurrentCT.BO.CreatedOn;
                            CurrentCT.Pflegebericht.BO.CreatedBy = CurrentCT.BO.CreatedBy;
                            CurrentCT.Pflegebericht.BO.ModifiedOn = CurrentCT.BO.CreatedOn;
                            CurrentCT.Pflegebericht.BO.ModifiedBy = CurrentCT.BO.CreatedBy;
                            CurrentCT.Pflegebericht.BO.EreignisDatum = CurrentCT.BO.ComburTestDatum;
                            CurrentCT.Pflegebericht.BO.EreignisDatum2 = CurrentCT.BO.ComburTestDatum;
                            CurrentCT.Pflegebericht.BO.ReferenceGuid = CurrentCT.BO.GlobalID;
                        }
                        else
                        {
                            // Without a report, the account setting for this reference type
                            // decides whether one is created automatically for the copy.
                            if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.ComburTest) == true)
                            {
                                CurrentCT.Pflegebericht = CreatePB(CurrentCT.BO.BewohnerID, CurrentCT.BO.ComburTestDatum, CurrentCT.BO.GlobalID, ReferenceFromEnum.ComburTest);
                            }
                        }
                        // A second load gives an independent instance of the stored record;
                        // OnSaveDataAsync deactivates and writes this one, so it must not share
                        // the identity changes made to CurrentCT above.
                        OriginalCT = await LoadCT(_id);
                    }
                    // In every branch that loaded a record, PBOn follows whether a report is
                    // attached, again only setting the flag because loading is still in progress.
                    if (CurrentCT.Pflegebericht != null)
                    {
                        PBOn = true;
                    }
                    else
                    {
                        PBOn = false;
                    }
                }
            }

            // Marks the current values as the baseline so OnHasChanges reports only edits made
            // after loading; a null record is skipped.
            CurrentCT?.AcceptChanges();
        }

        /// <summary>
        /// Reports unsaved edits only in create or edit mode; in read-only mode or without a record
        /// it returns false.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentCT != null)
            {
                if (IsEditMode || IsCreateNewMode)
                {
                    return CurrentCT.IsChanged;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaves the page right away when loading produced no record, such as a failed load or a
        /// resident ID of 0 in create mode.
        /// </summary>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            if (CurrentCT == null)
            {
                NavigateBackAsync();
            }
        }

        /// <summary>
        /// Adds nothing to the base refresh.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        /// <summary>
        /// Runs the base checks first, then requires an employee and at least one of the ten
        /// measured values. For example, a record with only PHID set passes, while one with an
        /// employee and no value gets the ValueFehler message.
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
            {
                return false;
            }
            // Each failed check shows a translated message with the given fallback text and
            // returns false.
            if (!CurrentCT.BO.MitarbeiterID.HasValue)
            {
                await ShowMessageBoxAsync(GetStringTranslation("MitarbeiterFehler", "Choose 'Mitarbeiter' please."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            if (!CurrentCT.BO.LcID.HasValue && !CurrentCT.BO.NitritID.HasValue && !CurrentCT.BO.PHID.HasValue && !CurrentCT.BO.EiweissID.HasValue && !CurrentCT.BO.GlucoseID.HasValue && !CurrentCT.BO.KetonID.HasValue && !CurrentCT.BO.UrobilinogenID.HasValue && !CurrentCT.BO.BilirubinID.HasValue && !CurrentCT.BO.BlutID.HasValue  && !CurrentCT.BO.HaemoglobinID.HasValue)     
            {
                await ShowMessageBoxAsync(GetStringTranslation("ValueFehler", "Choose at least one value please."), EDKMApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the record after the base save succeeds. Lookup texts are copied first, then
        /// create mode writes the one record and edit mode writes the deactivated original followed
        /// by the new copy.
        /// </summary>
        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
            {
                return false;
            }

            // Copies each selected item's Bezeichnung from the lookup cache into the matching text
            // field. GetValueOrDefault turns a missing ID into 0, so the text becomes null unless
            // the cache holds an item with ID 0.
            CurrentCT.BO.Lc = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBLc).FirstOrDefault(x => x.ID == CurrentCT.BO.LcID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.Nitrit = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBNitrint).FirstOrDefault(x => x.ID == CurrentCT.BO.NitritID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.PH = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBPH).FirstOrDefault(x => x.ID == CurrentCT.BO.PHID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.Eiweiss = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBEiweiss).FirstOrDefault(x => x.ID == CurrentCT.BO.EiweissID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.Glucose = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBGlucose).FirstOrDefault(x => x.ID == CurrentCT.BO.GlucoseID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.Keton = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBKeton).FirstOrDefault(x => x.ID == CurrentCT.BO.KetonID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.Urobilinogen = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBUrobilinogen).FirstOrDefault(x => x.ID == CurrentCT.BO.UrobilinogenID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.Bilirubin = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBBilirubin).FirstOrDefault(x => x.ID == CurrentCT.BO.BilirubinID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.Blut = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBBlut).FirstOrDefault(x => x.ID == CurrentCT.BO.BlutID.GetValueOrDefault())?.BO.Bezeichnung;
            CurrentCT.BO.Haemoglobin = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBHaemoglobin).FirstOrDefault(x => x.ID == CurrentCT.BO.HaemoglobinID.GetValueOrDefault())?.BO.Bezeichnung;

            // Create mode stamps creator and modifier with the current user and time at save, and
            // gives an attached report the same values so both carry one timestamp.
            if (IsCreateNewMode)
            {
                CurrentCT.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentCT.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentCT.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentCT.BO.CreatedOn = DateTimeOffset.Now;
                if(CurrentCT.Pflegebericht != null)
                {
                    CurrentCT.Pflegebericht.BO.ModifiedBy = CurrentCT.BO.ModifiedBy;
                    CurrentCT.Pflegebericht.BO.ModifiedOn = CurrentCT.BO.ModifiedOn;
                    CurrentCT.Pflegebericht.BO.CreatedBy = CurrentCT.BO.CreatedBy;
                    CurrentCT.Pflegebericht.BO.CreatedOn = CurrentCT.BO.CreatedOn;
                }
                // Null serial group ID: the new record is written on its own; a null or failed
                // result returns false and leaves change tracking untouched.
                var result = await EDKMApplicationSource.Application.CoreBackend.WriteComburTest(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentCT, null);
                if ((result == null) || (result.HasError))
                {
                    return false;
                }
                CurrentCT.AcceptChanges();
            }

            else if (IsEditMode)
            {
                // Both writes in edit mode share one serial group ID obtained from the original's
                // GlobalID.
                var saveid = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalCT.GlobalID, OriginalCT.GlobalID);

                // The original is kept but marked inactive, while the copy gets the current user
                // and time as creator and modifier.
                OriginalCT.BO.IsActive = false;
                OriginalCT.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                OriginalCT.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentCT.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentCT.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentCT.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentCT.BO.CreatedOn = DateTimeOffset.Now;
                if (CurrentCT.Pflegebericht != null)
                {
                    CurrentCT.Pflegebericht.BO.ModifiedBy = CurrentCT.BO.ModifiedBy;
                    CurrentCT.Pflegebericht.BO.ModifiedOn = CurrentCT.BO.ModifiedOn;
                    CurrentCT.Pflegebericht.BO.CreatedBy = CurrentCT.BO.CreatedBy;
                    CurrentCT.Pflegebericht.BO.CreatedOn = CurrentCT.BO.CreatedOn;
                }
                // The original is written first; if that fails, an error text resolved from the
                // result's code, or GeneralError when there is no result, is shown and the copy is
                // not written.
                var result = await EDKMApplicationSource.Application.CoreBackend.WriteComburTest(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, OriginalCT, saveid);
                if ((result == null) || (result.HasError))
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(result?.ErrorCode ?? Backend.ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }
                // Only after the original succeeds is the copy written under the same serial
                // group, with the same error handling.
                result = await EDKMApplicationSource.Application.CoreBackend.WriteComburTest(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentCT, saveid);
                if ((result == null) || (result.HasError))
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(result?.ErrorCode ?? Backend.ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }
                // Both instances reset change tracking so the page no longer reports unsaved
                // edits.
                OriginalCT.AcceptChanges();
                CurrentCT.AcceptChanges();
            }

            return true;
        }

        /// <summary>
        /// Fetches one record by GUID for the current account and mandant; a null result or a
        /// backend error both give null, so callers test only for null.
        /// </summary>
        private async Task<ComburTestBO> LoadCT(Guid id)
        {
            var localresult = await EDKMApplicationSource.Application.CoreBackend.GetComburTest(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, id);
            if ((localresult == null) || localresult.HasError)
            {
                return null;
            }
            return localresult.Payload;
        }

        /// <summary>
        /// Adds nothing to the base state saving.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        /// <summary>
        /// Adds nothing to the base state loading.
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }

        #endregion

        #region PageParameters

        /// <summary>
        /// Declares the page parameters with defaults: an empty GUID for the record, "0" for the
        /// resident, and "0" for both mode switches.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            Parameters.Add("ComburTestID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }

        #endregion

        #region PageCommands

        /// <summary>
        /// Registers the page commands by key; the properties below find them by the same keys, so
        /// a renamed key makes its property return null.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            // ClearCommand takes a string naming the value to clear; see OnClearCommand for the
            // accepted keys.
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand<string>("ClearCommand", OnClearCommand));
            Commands.Add(new PageCommand("BrowseFachPersonCommand", OnBrowseFachPersonCommand));
            Commands.Add(new PageCommand("ClearFachPersonCommand", OnClearFachPersonCommand));
        }

        /// <summary>
        /// Looks up the command registered under this key on each read and casts it to its command
        /// type.
        /// </summary>
        public PageCommand SaveCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");

        public PageCommand<string> ClearCommand => (PageCommand<string>)Commands.FirstOrDefault(x => x.Key == "ClearCommand");

        public PageCommand BrowseFachPersonCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseFachPersonCommand");

        public PageCommand ClearFachPersonCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "ClearFachPersonCommand");

        #endregion

        #region PageFeatureStates

        /// <summary>
        /// Registers one feature state for the report section and one for each measured value plus
        /// the urine type; the properties below find them by name.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
            FeatureStates.Add(new FeatureState("LCFS"));
            FeatureStates.Add(new FeatureState("NitritFS"));
            FeatureStates.Add(new FeatureState("PHFS"));
            FeatureStates.Add(new FeatureState("EiweissFS"));
            FeatureStates.Add(new FeatureState("GlucoseFS"));
            FeatureStates.Add(new FeatureState("KetonFS"));
            FeatureStates.Add(new FeatureState("UrobilinogenFS"));
            FeatureStates.Add(new FeatureState("BilirubinFS"));
            FeatureStates.Add(new FeatureState("BlutFS"));
            FeatureStates.Add(new FeatureState("HaemoglobinFS"));
            FeatureStates.Add(new FeatureState("UrinTypFS"));
        }

        /// <summary>
        /// Each of these properties searches FeatureStates by name on every read and returns null
        /// when no state with that name exists.
        /// </summary>
        public FeatureState PflegeberichtFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS");

        public FeatureState LCFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "LCFS");

        public FeatureState NitritFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "NitritFS");

        public FeatureState PHFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "PHFS");

        public FeatureState EiweissFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "EiweissFS");

        public FeatureState GlucoseFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "GlucoseFS");

        public FeatureState KetonFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "KetonFS");

        public FeatureState UrobilinogenFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "UrobilinogenFS");

        public FeatureState BilirubinFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "BilirubinFS");

        public FeatureState BlutFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "BlutFS");

        public FeatureState HaemoglobinFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "HaemoglobinFS");

        public FeatureState UrinTypFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "UrinTypFS");

        #endregion
        
        #region PageLists

        /// <summary>
        /// Lookup list for the event choice, built once: read-only mode uses all ordered items so
        /// stored values still display, other modes use only active items. Design mode gets null so
        /// no cache is touched.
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
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                }
                return _ereignisList;
            }
           
        }

        /// <summary>
        /// Same lazy pattern as EreignisList, over the ReiterTyp cache rather than a lookup type.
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
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.ReiterTypCache.Ordered : EDKMApplicationSource.Application.ReiterTypCache.ActiveItems);
                }
                return _reiterTypList;
            }

        }

        /// <summary>
        /// User list for the employee choice, built once from the ordered user cache; in editable
        /// modes the filter set in OnLoadDataAsync limits it to active users.
        /// </summary>
        public CollectionView<UserBO> UserList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_userList == null)
                {
                    _userList = new CollectionView<UserBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.UserCache.Ordered : EDKMApplicationSource.Application.UserCache.Ordered);
                }
                return _userList;
            }

        }

        /// <summary>
        /// The lists from here to CBUrinTypList follow the EreignisList pattern, one per lookup
        /// type, feeding the value choices on the page.
        /// </summary>
        public CollectionView<LookUpItemBO> CBLcList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBLcList == null)
                {
                    _cBLcList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBLc).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBLc).ActiveItems);
                }
                return _cBLcList;
            }

        }

        public CollectionView<LookUpItemBO> CBNitritList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBNitritList == null)
                {
                    // Uses the lookup type CBNitrint, the same one OnSaveDataAsync uses to resolve
                    // the Nitrit text.
                    _cBNitritList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBNitrint).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBNitrint).ActiveItems);
                }
                return _cBNitritList;
            }

        }

        public CollectionView<LookUpItemBO> CBPHList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBPHList == null)
                {
                    _cBPHList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBPH).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBPH).ActiveItems);
                }
                return _cBPHList;
            }

        }

        public CollectionView<LookUpItemBO> CBEiweissList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBEiweissList == null)
                {
                    _cBEiweissList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBEiweiss).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBEiweiss).ActiveItems);
                }
                return _cBEiweissList;
            }

        }

        public CollectionView<LookUpItemBO> CBGlucoseList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBGlucoseList == null)
                {
                    _cBGlucoseList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBGlucose).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBGlucose).ActiveItems);
                }
                return _cBGlucoseList;
            }

        }

        public CollectionView<LookUpItemBO> CBKetonList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBKetonList == null)
                {
                    _cBKetonList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBKeton).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBKeton).ActiveItems);
                }
                return _cBKetonList;
            }

        }

        public CollectionView<LookUpItemBO> CBUrobilinogenList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBUrobilinogenList == null)
                {
                    _cBUrobilinogenList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBUrobilinogen).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBUrobilinogen).ActiveItems);
                }
                return _cBUrobilinogenList;
            }

        }

        public CollectionView<LookUpItemBO> CBBilirubinList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBBilirubinList == null)
                {
                    _cBBilirubinList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBBilirubin).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBBilirubin).ActiveItems);
                }
                return _cBBilirubinList;
            }

        }

        public CollectionView<LookUpItemBO> CBBlutList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBBlutList == null)
                {
                    _cBBlutList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBBlut).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBBlut).ActiveItems);
                }
                return _cBBlutList;
            }

        }

        public CollectionView<LookUpItemBO> CBHaemoglobinList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBHaemoglobinList == null)
                {
                    _cBHaemoglobinList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBHaemoglobin).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBHaemoglobin).ActiveItems);
                }
                return _cBHaemoglobinList;
            }

        }

        /// <summary>
        /// Urine type list; OnLoadDataAsync sets no filter on it, so its contents depend only on
        /// the source chosen here.
        /// </summary>
        public CollectionView<LookUpItemBO> CBUrinTypList
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }
                if (_cBUrinTypList == null)
                {
                    _cBUrinTypList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBUrinTyp).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBUrinTyp).ActiveItems);
                }
                return _cBUrinTypList;
            }

        }

        #endregion

        #region PageProperties

        /// <summary>
        /// Raises a change notification only when a different instance is assigned; the comparison
        /// is by reference, so changes inside the same instance raise nothing here.
        /// </summary>
        public ComburTestBO CurrentCT
        {
            get
            {
                return _currentCT;
            }

            set
            {
                if (value == CurrentCT)
                {
                    return;
                }
                _currentCT = value;
                OnPropertyChanged(nameof(CurrentCT));
            }
        }

        /// <summary>
        /// Same change-notified pattern as CurrentCT for the separately loaded original.
        /// </summary>
        public ComburTestBO OriginalCT
        {
            get
            {
                return _originalCT;
            }

            set
            {
                if (value == OriginalCT)
                {
                    return;
                }
                _originalCT = value;
                OnPropertyChanged(nameof(OriginalCT));
            }
        }

        /// <summary>
        /// Switches the linked report on or off. Outside loading, turning it on while off creates a
        /// new report tied to the record's resident, date and GlobalID, and turning it off drops
        /// the report. It then stores the flag and refreshes states so PflegeberichtFS follows it.
        /// </summary>
        public bool PBOn
        {
            get
            {
                return _pbOn;
            }

            set
            {
                if (value == PBOn)
                {
                    return;
                }
                // While loading, only the flag changes, so OnLoadDataAsync can mirror an existing
                // report without replacing or removing it.
                if (!AsyncLoadingInProgress) 
                { 
                    // The old value decides the action: _pbOn still holds it here because the new
                    // value is stored only further down.
                    if (!_pbOn)
                    {
                        CurrentCT.Pflegebericht = CreatePB(CurrentCT.BO.BewohnerID, CurrentCT.BO.ComburTestDatum, CurrentCT.BO.GlobalID, ReferenceFromEnum.ComburTest);
                    }
                    else
                    {
                        CurrentCT.Pflegebericht = null;
                    }
                }
                _pbOn = value;
                OnPropertyChanged(nameof(PBOn));
                EnableDisable();
            }
        }

        #endregion

        #region PageCommandMethods

        /// <summary>
        /// Saves through the base pipeline and leaves the page only when the save returned true; on
        /// failure the user stays on the page.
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
        /// Opens a search dialog for a person and stores the chosen ID on the record. The dialog
        /// shows last and first name columns, 100 wide each, and offers a "..." placeholder entry.
        /// </summary>
        private async void OnBrowseFachPersonCommand()
        {
            BrowseSearchItemArgs arg = new BrowseSearchItemArgs
            {
                Caption = EDKMApplicationSource.Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician"),
                Columns = new[]
                {
                    (EDKMApplicationSource.Application.GetStringTranslation("Global_LastName", "Lastname"), "BO.Name", 100),
                    (EDKMApplicationSource.Application.GetStringTranslation("Global_FirstName", "Firstname"), "BO.Vorname", 100)
                },
                KeySelector = (x) => (x is FachPersonBO) ? (int?)(x as FachPersonBO).BO.ID : null,
                EmptyItemCreator = () => new FachPersonBO(new FachPersonDefBO() { Name = "...", Vorname = "..." }),
                ListLoader = async (searchtext, maxcnt) => 
                {
                    var result = await EDKMApplicationSource.Application.CoreBackend.SearchFachPerson(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, searchtext, true, maxcnt);
                    if(result.HasError)
                    {
                        return null;
                    }
                    return result.Payload.OrderBy(x => x.BO.Name + "_" + x.BO.Vorname).Cast<object>().ToList();
                }
            };
            await RequestViewAction(arg);
            // FachPersonID changes only when the user actually chose an entry; states are
            // refreshed either way.
            if (arg.Chosen)
            {
                CurrentCT.BO.FachPersonID = arg.SelectedItemID.ConvertToInt();
            }
            EnableDisable();
        }

        /// <summary>
        /// Removes the chosen person from the record and refreshes the states.
        /// </summary>
        private void OnClearFachPersonCommand()
        {
            CurrentCT.BO.FachPersonID = null;
            EnableDisable();
        }

        /// <summary>
        /// Clears one measured value, chosen by a case-insensitive key such as "ph" or "PH" for
        /// PHID; a key matching no case changes nothing, and states are refreshed either way.
        /// </summary>
        private void OnClearCommand(string cttype)
        {
            switch(cttype.ToLower())
            {
                case "lc":
                    CurrentCT.BO.LcID = null;
                    break;
                case "nitrit":
                    CurrentCT.BO.NitritID = null;
                    break;
                case "ph":
                    CurrentCT.BO.PHID = null;
                    break;
                case "eiweiss":
                    CurrentCT.BO.EiweissID = null;
                    break;
                case "glucose":
                    CurrentCT.BO.GlucoseID = null;
                    break;
                case "keton":
                    CurrentCT.BO.KetonID = null;
                    break;
                case "urobilinogen":
                    CurrentCT.BO.UrobilinogenID = null;
                    break;
                case "bilirubin":
                    CurrentCT.BO.BilirubinID = null;
                    break;
                case "blut":
                    CurrentCT.BO.BlutID = null;
                    break;
                case "haemoglobin":
                    CurrentCT.BO.HaemoglobinID = null;
                    break;
            }
            EnableDisable();
        }

        #endregion

        #region PageAccessMethods

        /// <summary>
        /// Recomputes every command and feature state. SaveCommand.Enabled is set first because the
        /// measured value fields reuse it: they are editable only when saving is possible, and
        /// visible then or when the record already holds that value.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            // Going back is blocked only while a save runs.
            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Saving needs no load or save in progress, create or edit mode, the Insert right for
            // this view, and emergency mode off.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            // The report section is usable only in an editable state with the report switched on.
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;
            PBEreignisFS.Visible = EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.ComburTest) != true;
            // For example, in read-only mode with an LC value present, LCFS is shown but disabled;
            // without the value it is hidden.
            LCFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasLC == true);
            LCFS.Enabled = SaveCommand.Enabled;
            NitritFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasNitrit == true);
            NitritFS.Enabled = SaveCommand.Enabled;
            PHFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasPH == true);
            PHFS.Enabled = SaveCommand.Enabled;
            EiweissFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasEiweiss == true);
            EiweissFS.Enabled = SaveCommand.Enabled;
            GlucoseFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasGlucose == true);
            GlucoseFS.Enabled = SaveCommand.Enabled;
            KetonFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasKeton == true);
            KetonFS.Enabled = SaveCommand.Enabled;
            UrobilinogenFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasUrobilinogen == true);
            UrobilinogenFS.Enabled = SaveCommand.Enabled;
            BilirubinFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasBilirubin == true);
            BilirubinFS.Enabled = SaveCommand.Enabled;
            BlutFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasBlut == true);
            BlutFS.Enabled = SaveCommand.Enabled;
            HaemoglobinFS.Visible = SaveCommand.Enabled || (CurrentCT?.HasHaemoglobin == true);
            HaemoglobinFS.Enabled = SaveCommand.Enabled;
            // The urine type field is enabled only when the account's highest API version reaches
            // V12.
            UrinTypFS.Enabled = (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12);
            // Clearing values needs only an editable mode with no load or save running, while
            // choosing or clearing a person also needs the Insert right and emergency mode off.
            ClearCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode);
            BrowseFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            ClearFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
        }

        #endregion

    }
}
