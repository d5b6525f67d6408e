/*
 * Drives the screen that creates, edits or shows one question record for a resident, along with an
 * optional linked care report. OnLoadDataAsync chooses the path: in create mode it asks the
 * backend for a new record for the BewohnerID parameter; otherwise it loads by FragenID. In edit
 * mode the loaded record is re-keyed into a fresh copy, and a second load becomes OriginalFRG.
 * OnSaveDataAsync writes a new record once, or first writes the original as inactive and then the
 * copy under one serial group. PBOn adds or drops the care report, and OnEnableDisable derives
 * command and field states from mode, progress flags and access rights.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

using Zendanix.Belmerel.Shared;
using Annotation = System.Runtime.CompilerServices.CallerMemberNameAttribute;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    public class FragenEditVL : DORRIVIKViewLogicBase
    {
        public FragenEditVL() {}
        protected override string ViewID { get { return "FRAGEN"; } }

        // internal states
        [ViewLogicState] int _bewohnerid = 0;
        /// <summary>
        /// The instance is never replaced, only cleared and refilled, so bindings to
        /// BezugspersonList keep seeing the same collection.
        /// </summary>
        ObservableCollection<BezugsPersonBO> _bezugspersonList = new ObservableCollection<BezugsPersonBO>();
        /// <summary>
        /// Null until EreignisList is first read, which creates it once.
        /// </summary>
        CollectionView<LookUpItemBO> _ereignisList;
        CollectionView<ReiterTypBO> _reiterTypList;
        CollectionView<UserBO> _mitarbeiterList;
        /// <summary>
        /// CurrentFRG is the record shown and saved; OriginalFRG is only set in edit mode and is
        /// the record deactivated at save.
        /// </summary>
        [ViewLogicState] FragenBO _currentFRG = null;
        [ViewLogicState] FragenBO _originalFRG = null;
        /// <summary>
        /// Parsed from the FragenID parameter; it stays Guid.Empty when create mode skips the
        /// parse.
        /// </summary>
        [ViewLogicState] Guid _frgid = Guid.Empty;
        /// <summary>
        /// Backing flag of PBOn; written directly only through the property setter.
        /// </summary>
        [ViewLogicState] bool _pbOn = false;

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

            // In read-only mode the filters are removed so every cached item shows; otherwise only
            // items whose IsActive is set pass.
            if (IsReadOnlyMode)
            {
                EreignisList.Filter = null;
                ReiterTypList.Filter = null;
            }
            else
            {
                EreignisList.Filter = (x => { return x.BO.IsActive; });
                ReiterTypList.Filter = (x => { return x.BO.IsActive; });
            }

            if (IsCreateNewMode)
            {
                // A missing or non-numeric BewohnerID leaves _bewohnerid at 0, so no record is
                // created and CurrentFRG stays null, which OnNavigatedTo treats as a reason to go
                // back.
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
                if (_bewohnerid != 0)
                {
                    BezugspersonList.Clear();
                    // A failed lookup gives null, replaced by an empty list; only active contact
                    // persons are offered for a new record.
                    BezugspersonList.AddRange((await LoadBezugsPersonList(_bewohnerid) ?? new List<BezugsPersonBO>()).Where(x => x.BO.IsActive));
                    CurrentFRG = (await  DORRIVIKApplicationSource.Application.CoreBackend.CreateFragen(
                                                                DORRIVIKApplicationSource.Application.CurrentAccount, 
                                                                DORRIVIKApplicationSource.Application.CurrentMandant,
                                                                _bewohnerid))
                                                    .Payload;

                    // The backend may return the new record with or without a care report, and the
                    // switch mirrors that.
                    PBOn = (CurrentFRG.Pflegebericht!= null);
                }
            }
            else if (Guid.TryParse(Parameters["FragenID"], out _frgid))
            {
                CurrentFRG = await LoadFRG(_frgid);
                if (CurrentFRG != null)
                {
                    BezugspersonList.Clear();
                    // Unlike create mode, this list is not filtered by IsActive here, though
                    // LoadBezugsPersonList already asks the backend for active entries only.
                    BezugspersonList.AddRange((await LoadBezugsPersonList(CurrentFRG.BO.BewohnerID) ?? new List<BezugsPersonBO>()));
                    // _bewohnerid is still 0 when the record is opened by FragenID, and then no
                    // second request is made.
                    if (_bewohnerid != 0)
                    foreach (var item in await LoadBezugsPersonList(_bewohnerid) ?? new List<BezugsPersonBO>())
                    {
                        BezugspersonList.Add(item);
                    }

                    // Editing does not change the loaded record in place: it gets a new GlobalID,
                    // ID -1 and fresh creation and modification stamps, so it is written as a
                    // separate record next to the original, which is deactivated at save.
                    if (IsEditMode)
                    {
                        CurrentFRG.BO.GlobalID = Guid.NewGuid();
                        CurrentFRG.BO.ID = -1;

                        CurrentFRG.BO.CreatedOn = DateTimeOffset.Now;
                        CurrentFRG.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;

                        CurrentFRG.BO.ModifiedOn = DateTimeOffset.Now;
                        CurrentFRG.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;

                        // An answered record gets a new completion time; an open one gets a new
                        // contact time, which is copied to FragenDatum.
                        if (CurrentFRG.IsAnswered)
                        {
                            CurrentFRG.BO.ErledigtDatum = DateTimeOffset.Now;
                        }
                        else
                        {
                            CurrentFRG.BO.KontaktDatum = DateTimeOffset.Now;
                            CurrentFRG.BO.FragenDatum = CurrentFRG.BO.KontaktDatum;
                        }

                        if (CurrentFRG.BO.ErledigtDatum != null)
                        {
                            CurrentFRG.BO.ErledigtDatum = DateTimeOffset.Now;
                        }

                        // An existing care report is re-keyed the same way, dated to the
                        // question's contact time and pointed at the copy's new GlobalID through
                        // ReferenceGuid.
                        if (CurrentFRG.Pflegebericht != null)
                        {
                            CurrentFRG.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                            CurrentFRG.Pflegebericht.BO.ID = -1;

                            CurrentFRG.BO.CreatedOn = CurrentFRG.BO.CreatedOn;
                            CurrentFRG.BO.CreatedBy = CurrentFRG.BO.CreatedBy;
                            CurrentFRG.BO.ModifiedOn = CurrentFRG.BO.CreatedOn;
                            CurrentFRG.BO.ModifiedBy = CurrentFRG.BO.CreatedBy;

                            CurrentFRG.Pflegebericht.BO.EreignisDatum = CurrentFRG.BO.KontaktDatum;
                            CurrentFRG.Pflegebericht.BO.EreignisDatum2 = CurrentFRG.BO.KontaktDatum;

                            CurrentFRG.Pflegebericht.BO.ReferenceGuid = CurrentFRG.BO.GlobalID;
                        }
                        else if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Fragen) == true)
                        {
                            CurrentFRG.Pflegebericht = CreatePB(CurrentFRG.BO.BewohnerID,
                                                                          (CurrentFRG.BO.FragenDatum != null) ? CurrentFRG.BO.FragenDatum.Value : DateTime.Now,
                                                                          CurrentFRG.BO.GlobalID,
                                                                          ReferenceFromEnum.Fragen);
                        }
                        // A second load by the same ID supplies the record that OnSaveDataAsync
                        // writes as inactive, while CurrentFRG now carries the new keys.
                        OriginalFRG = await LoadFRG(_frgid);

                       
                    }

                    

                    // Runs in view and edit mode alike, so the switch shows whether the record has
                    // a care report.
                    if (CurrentFRG.Pflegebericht != null)
                    {
                        PBOn = true;
                    }
                    else {
                        PBOn = false;                        
                    }
                }
            }


            // Resets change tracking so the setup above does not count as a user edit in
            // OnHasChanges; the null check covers a failed load.
            CurrentFRG?.AcceptChanges();
        }

        /// <summary>
        /// Returns null when the request fails or reports an error, and callers replace that with
        /// an empty list. On success the contact persons are sorted by FullName.
        /// </summary>
        public async Task<List<BezugsPersonBO>> LoadBezugsPersonList(int bewohnerid)
        {
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetBezugsPersonList(
                                                               DORRIVIKApplicationSource.Application.CurrentAccount,
                                                               DORRIVIKApplicationSource.Application.CurrentMandant,
                                                               bewohnerid,
                                                               onlyactive: true);

            if (response == null || response.HasError)
                return null;

            return new List<BezugsPersonBO>(response.Payload.OrderBy(x => x.FullName));
        }

        #region CHANGED EVENT HANDLERS

       
        #endregion

        #region LOCAL LOGIC

        /// <summary>
        /// Only create and edit mode can have unsaved changes; a read-only view, or one without a
        /// record, always reports none.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentFRG != null)
            {
                if (IsEditMode || IsCreateNewMode)
                {
                    return CurrentFRG.IsChanged;
                }
            }

            return false;
        }

        #endregion

        #region GENERIC OVERRIDES

       
        // lifecycle
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // No record means loading failed or was skipped, so the view leaves at once; the
            // returned task is not awaited.
            if (CurrentFRG == null)
                NavigateBackAsync();
        }
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
                return false;

            return true;
        }
        /// <summary>
        /// Runs only after the base save succeeds. In create mode one write stores the record. In
        /// edit mode two writes share a serial group, and if either fails the resolved error is
        /// shown and false is returned.
        /// </summary>
        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
                return false;

            if (IsCreateNewMode)
            {
                // Both stamps are set to the saving user and time just before the write, replacing
                // whatever the backend put on the new record.
                CurrentFRG.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentFRG.BO.ModifiedOn = DateTimeOffset.Now;

                CurrentFRG.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentFRG.BO.CreatedOn = DateTimeOffset.Now;
                var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFragen(
                    DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentFRG);

                // Unlike edit mode, a failure here returns false without a message box.
                if (response == null || response.HasError)
                    return false;

                CurrentFRG.AcceptChanges();
            }
            else if (IsEditMode)
            {
                // The deactivation and the new copy below are both written with this ID, so they
                // share one serial group derived from the original's GlobalID.
                var saveid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalFRG.GlobalID, OriginalFRG.GlobalID);

                // The original is marked inactive and written before the copy.
                OriginalFRG.BO.IsActive = false;
                OriginalFRG.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                OriginalFRG.BO.ModifiedOn = DateTimeOffset.Now;
                var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFragen(
                    DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalFRG, saveid);

                if (response == null || response.HasError)
                {
                    // A null response has no ErrorCode, so GeneralError is resolved instead.
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.OK);

                    return false;
                }

                response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFragen(
                    DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentFRG, saveid);

                if (response == null || response.HasError)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.OK);
                    return false;
                }

                // Both records are accepted only after both writes have succeeded.
                OriginalFRG.AcceptChanges();
                CurrentFRG.AcceptChanges();
            }

            return true;
        }
        /// <summary>
        /// Returns null on a failed request or an error response, which callers treat as no record.
        /// </summary>
        private async Task<FragenBO> LoadFRG(Guid frgid)
        {
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetFragen(
                                                                DORRIVIKApplicationSource.Application.CurrentAccount,
                                                                DORRIVIKApplicationSource.Application.CurrentMandant,
                                                                frgid);

            if (response == null || response.HasError)
                return null;

      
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



        #endregion

        #region PARAMETERS

        /// <summary>
        /// Defaults are FragenID Guid.Empty, BewohnerID 0 and both mode flags 0, all held as
        /// strings; OnLoadDataAsync parses FragenID and BewohnerID.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            Parameters.Add("FragenID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Each command is found again by its key through the properties below; if a key were not
        /// in Commands, the matching property would return null.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("SaveCommand", () => { OnSaveCommand(); }));
            Commands.Add(new PageCommand("BrowseFachPersonCommand", () => { OnBrowseFachPersonCommand(); }));
            Commands.Add(new PageCommand("ClearFachPersonCommand", () => { OnClearFachPersonCommand(); }));
        }

        public PageCommand SaveCommand { get { return (PageCommand)Commands.FirstOrDefault(x => { return x.Key == "SaveCommand"; }); } }
        public PageCommand BrowseFachPersonCommand { get { return (PageCommand)Commands.FirstOrDefault(x => { return x.Key == "BrowseFachPersonCommand"; }); } }
        public PageCommand ClearFachPersonCommand { get { return (PageCommand)Commands.FirstOrDefault(x => { return x.Key == "ClearFachPersonCommand"; }); } }
        #endregion

        #region FEATURE STATES

        /// <summary>
        /// The three feature states are looked up by name through the properties below, and
        /// OnEnableDisable sets them.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
            FeatureStates.Add(new FeatureState("QuestionEditableFS"));
            FeatureStates.Add(new FeatureState("AnswerEditableFS"));
        }

        public FeatureState PflegeberichtFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); } }
        public FeatureState QuestionEditableFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "QuestionEditableFS"); } }
        public FeatureState AnswerEditableFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "AnswerEditableFS"); } }



        /// <summary>
        /// Created on first read from the Ereignis lookup cache: all ordered items in read-only
        /// mode, only active ones otherwise. The mode at first read fixes this choice. In design
        /// mode no cache is touched and null is returned.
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
        /// Works like EreignisList, but draws on the tab type cache.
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

        public ObservableCollection<BezugsPersonBO> BezugspersonList
        {
            get { return _bezugspersonList; }
        }
        /// <summary>
        /// Works like EreignisList, but draws on the user cache.
        /// </summary>
        public CollectionView<UserBO> MitarbeiterList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_mitarbeiterList == null)
                    _mitarbeiterList = new CollectionView<UserBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.UserCache.Ordered : DORRIVIKApplicationSource.Application.UserCache.ActiveItems);

                return _mitarbeiterList;
            }
        }
        /// <summary>
        /// Setting the same reference again raises no change notification.
        /// </summary>
        public FragenBO CurrentFRG
        {
            get
            {
                return _currentFRG;
            }
            set
            {
                if (value == CurrentFRG)
                    return;

                _currentFRG = value;
                OnPropertyChanged();
            }
        }
        public FragenBO OriginalFRG
        {
            get
            {
                return _originalFRG;
            }
            set
            {
                if (value == OriginalFRG)
                    return;

                _originalFRG = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Toggling the switch outside loading adds or removes the care report on CurrentFRG. The
        /// flag is then stored, the change is announced and command states are refreshed.
        /// </summary>
        public bool PBOn
        {
            get { return _pbOn; }
            set
            {
                if (value == PBOn)
                    return;

                // While loading is in progress only the flag is stored, so PBOn assignments in
                // OnLoadDataAsync neither replace nor drop the report that was loaded.
                if (AsyncLoadingInProgress == false)
                {
                    // Switching on builds a new report dated to FragenDatum, or to now when it is
                    // unset, and referring to the question's GlobalID.
                    if (_pbOn == false)
                    {
                        CurrentFRG.Pflegebericht = CreatePB(CurrentFRG.BO.BewohnerID,
                                                                      (CurrentFRG.BO.FragenDatum != null) ? CurrentFRG.BO.FragenDatum.Value : DateTime.Now,
                                                                      CurrentFRG.BO.GlobalID,
                                                                      ReferenceFromEnum.Fragen);

                        


                       
                            // The note is prefilled from the question and answer. With the
                            // fallback texts, question A and answer B give Question:, A, Answer:,
                            // B on four lines separated by CRLF.
                            string bl = $"{GetStringTranslation("PBQuestion", "Question")}:\r\n{CurrentFRG.BO.Fragen}\r\n{GetStringTranslation("PBAnswer", "Answer")}:\r\n{CurrentFRG.BO.Antwort}";
                            CurrentFRG.Pflegebericht.BO.EreignisBemerkung = bl;

                    }
                    else
                    {
                        // Switching off discards the report, so it is not saved with the question.
                        CurrentFRG.Pflegebericht = null;
                    }
                }

                _pbOn = value;
                OnPropertyChanged();
                // Refreshes the states so PflegeberichtFS follows the new switch value.
                EnableDisable();
            }
        }

        /// <summary>
        /// Goes back only when the save succeeds; a failed save leaves the view open.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await SaveDataAsync())
                return;

            NavigateBackAsync();
        }
        private async void OnBrowseFachPersonCommand()
        {
            var args = new BrowseSearchItemArgs();
            // Shows the localized caption, falling back to Medician, and two 100-wide columns
            // bound to BO.Name and BO.Vorname.
            args.Caption = DORRIVIKApplicationSource.Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician");
            args.Columns = new[] { (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_LastName", "Lastname"), "BO.Name", 100),
                                   (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_FirstName", "Firstname"), "BO.Vorname", 100)};
            // Keys the picker by FachPersonBO ID; any other item gives no key.
            args.KeySelector = (x => { return (x is FachPersonBO) ? (x as FachPersonBO).BO.ID : (int?)null; });
            // The empty entry shows ... in both name columns.
            args.EmptyItemCreator = () => { return new FachPersonBO(new FachPersonDefBO() { Name = "...", Vorname = "..." }); };
            // Passes the search text and the maximum count to the backend and sorts the results by
            // Name and Vorname joined with an underscore. An error response yields null.
            args.ListLoader = async (searchtext, maxcnt) =>
            {
                var response = await DORRIVIKApplicationSource.Application.CoreBackend.SearchFachPerson(
                                                                                DORRIVIKApplicationSource.Application.CurrentAccount,
                                                                                DORRIVIKApplicationSource.Application.CurrentMandant,
                                                                                searchtext,
                                                                                true,
                                                                                maxcnt);

                if (response.HasError) return null;

                return response.Payload.OrderBy(x => x.BO.Name + "_" + x.BO.Vorname).Cast<object>().ToList();
            };

            await RequestViewAction(args);
            // Only a confirmed choice replaces FachpersonID; cancelling keeps the old value.
            if (args.Chosen)
            {
                CurrentFRG.BO.FachpersonID = args.SelectedItemID.ConvertToInt();
            }

            EnableDisable();
        }

        /// <summary>
        /// Removes the specialist link and refreshes command states.
        /// </summary>
        private void OnClearFachPersonCommand()
        {
            CurrentFRG.BO.FachpersonID = null;
            EnableDisable();
        }
        

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Going back stays possible during loading but not during saving.
            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Saving needs create or edit mode, the Insert right for this view even when editing,
            // no emergency mode, and no load or save in progress.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && ((IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode);
            // The report fields are enabled only while the switch is on, in an editing mode and
            // with no load or save running.
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && ((IsCreateNewMode || IsEditMode)) && PBOn == true;
            PBEreignisFS.Visible = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Fragen) != true;
            BrowseFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            ClearFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;

            if(CurrentFRG!=null)
            {
                // The question is locked once answered while editing, and always outside editing.
                // For example, an open question in edit mode stays editable, but an answered one
                // does not.
                QuestionEditableFS.ReadOnly = (CurrentFRG.IsAnswered  && (IsCreateNewMode || IsEditMode)) || (!IsCreateNewMode && !IsEditMode);
                // The answer is editable in create or edit mode and read-only otherwise.
                AnswerEditableFS.ReadOnly = !IsCreateNewMode && !IsEditMode;
            }

        }



        #endregion

    }
}
