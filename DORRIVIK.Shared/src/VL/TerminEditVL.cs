/*
 * Drives the screen that creates, edits or shows a single appointment through the backend.
 * OnLoadDataAsync reads the navigation parameters, then either asks the backend to create an
 * appointment for a BewohnerID or loads one by TerminID. In edit mode it loads the record twice:
 * it gives the working copy a fresh identity and keeps the other as OriginalTERMIN.
 * OnSaveDataAsync writes a new appointment in one call, but saves an edit as two writes under one
 * serial group ID: first the original, deactivated, then the re-stamped copy. OnEnableDisable
 * enables the save and recurrence commands from the mode, progress flags, access rights and the
 * OnlyTermin flag.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Bildschirmübergreifendes ViewLogic-Objekt
    /// </summary>
    public class TerminEditVL : DORRIVIKViewLogicBase
    {
        /// <summary>
        /// Created lazily by ReiterTypList; the source list is chosen by IsReadOnlyMode at first
        /// access, which OnLoadDataAsync triggers when it sets the filter.
        /// </summary>
        private CollectionView<ReiterTypBO> _reiterTypList;

        /// <summary>
        /// Id dieses Bildschirms
        /// </summary>
        protected override string ViewID => "TERMIN";

        /// <summary>
        /// True when the OnlyTermin parameter was non-zero; it is passed to both edit-mode writes
        /// and restricts the recurrence commands, and OnWiederholungCommand clears it once a series
        /// is attached.
        /// </summary>
        [ViewLogicState]
        bool _onlytermin;

        /// <summary>
        /// Parsed from BewohnerID only in create-new mode; 0 means no appointment is created.
        /// </summary>
        [ViewLogicState]
        int _bewohnerid;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public TerminEditVL()
        {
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
        /// Lädt die Daten, die nicht schon durch eine vorher aufgerufene Seite geladen wurde.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();


            // A missing or unparsable OnlyTermin value leaves onlytermin at 0, so the flag
            // defaults to false.
            int onlytermin;
            int.TryParse(Parameters["OnlyTermin"], out onlytermin);
            _onlytermin = onlytermin != 0;

            // Read-only mode removes both filters so inactive entries appear too; otherwise only
            // entries whose BO is active are offered.
            if (IsReadOnlyMode)
            {
                TerminKatList.Filter = null;
                ReiterTypList.Filter = null;
            }
            else
            {
                TerminKatList.Filter = (LookUpItemBO x) => { return x.BO.IsActive; };
                ReiterTypList.Filter = (x) => { return x.BO.IsActive; };
            }

            if (IsCreateNewMode)
            {
                // BewohnerID 0, which is the default, or an unparsable value skips the backend
                // call and leaves CurrentTERMIN as it was; if it stays null, OnNavigatedTo
                // navigates back.
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
                if(_bewohnerid != 0) { 
                    var result = await DORRIVIKApplicationSource.Application.CoreBackend.CreateTermin(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
                    var termin = result.Payload;                    
                    CurrentTERMIN = termin;
                }
            }
            else
            {
                // The default TerminID is the empty GUID's string, which parses, so a load is
                // attempted even without a real ID; a failed load assigns null.
                if(Guid.TryParse( Parameters["TerminID"], out _id))
                { 
                    CurrentTERMIN = await LoadTERMIN(_id);
                    // stamp neue Guids für den Original-Termin (mit neuer ID)
                    if(CurrentTERMIN !=null && IsEditMode)
                    {
                        // The working copy gets a new GlobalID, ID -1 and current audit values, so
                        // it no longer carries the stored record's identity.
                        CurrentTERMIN.BO.GlobalID = Guid.NewGuid();
                        CurrentTERMIN.BO.ID = -1;
                        CurrentTERMIN.BO.CreatedOn = System.DateTimeOffset.Now;
                        CurrentTERMIN.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                        CurrentTERMIN.BO.ModifiedOn = System.DateTimeOffset.Now;
                        CurrentTERMIN.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;

                        // Loaded a second time rather than taken from CurrentTERMIN, whose
                        // identity fields were just replaced; OnSaveDataAsync uses this object for
                        // the serial group ID and the deactivation write.
                        OriginalTERMIN = await LoadTERMIN(_id);

                        // Each resource also gets ID -1, a new GlobalID and IsActive true, so a
                        // resource that was inactive in the stored record is active in the copy.
                        foreach (var r in CurrentTERMIN.Resources)
                        {
                            r.BO.ID = -1;
                            r.BO.GlobalID = Guid.NewGuid();
                            r.BO.IsActive = true;                            
                            r.BO.CreatedOn = System.DateTimeOffset.Now;
                            r.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                            r.BO.ModifiedOn = System.DateTimeOffset.Now;
                            r.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                        }
                    }
                }
            }

            // Änderungen auf "versioniert"
            CurrentTERMIN?.AcceptChanges();
        }

        /// <summary>
        /// Wird aufgerufen, um herauszufinden, ob Daten auf der Seite zum BaseLoad-Marker erkannt werden.
        /// </summary>
        /// <returns></returns>
        protected override bool OnHasChanges()
        {
            // Only create-new and edit mode report changes; read-only mode or a null appointment
            // yields false.
            if (CurrentTERMIN != null)
            {
                if (IsEditMode || IsCreateNewMode)
                    return CurrentTERMIN.IsChanged;
            }

            return false;
        }


        /// <summary>
        /// Wird von OnPartialClearAndLoadData aufgerufen.
        /// </summary>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // Reached, for example, when create-new mode had no BewohnerID or the load by TerminID
            // failed; NavigateBackAsync is not awaited.
            if (CurrentTERMIN == null)
            {
                this.NavigateBackAsync();
                return;
            }
        }

        /// <summary>
        /// Lädt die Daten, die normalerweise nur zum Start neu geladen werden, in ViewLogic neu
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }



        /// <summary>
        /// Überprüft die Eingaben
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            // BaseBO hat Basisprüfung, die vorhanden sein muss

            if (!await base.OnVerifyDataAsync())
                return false;

            

            return true;
        }

        /// <summary>
        /// Speichert Änderungen
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> OnSaveDataAsync()
        {
            // A failing base save stops here, before any field is changed.
            if (!await base.OnSaveDataAsync())
                return false;

            // The series time fields are cleared before any write, in both create-new and edit
            // mode.
            if (CurrentTERMIN.Serie != null)
            {
                CurrentTERMIN.Serie.BO.ZeitVon = null;
                CurrentTERMIN.Serie.BO.ZeitBis = null;
            }

            // Update des Main DTO
            if (IsCreateNewMode) {

                // A new appointment gets the current user and time in both the created and
                // modified fields just before the write; a failed write returns false without a
                // message.
                CurrentTERMIN.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentTERMIN.BO.ModifiedOn = System.DateTimeOffset.Now;
                CurrentTERMIN.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentTERMIN.BO.CreatedOn = System.DateTimeOffset.Now;
                var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.WriteTermin(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentTERMIN, false, false, null);
                if (serviceResponse == null || serviceResponse.HasError)
                    return false;

                CurrentTERMIN.AcceptChanges();
            }
            else if (IsEditMode) {

                
                // The original's GlobalID is passed as both arguments, and the returned ID is
                // handed to both writes below so they share one serial group.
                var saveid=WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(this.OriginalTERMIN.GlobalID, this.OriginalTERMIN.GlobalID);
                

                 // The original record, its resources and its series are deactivated and written
                 // first; the re-stamped copy is written only after that write succeeds.
                 this.OriginalTERMIN.BO.IsActive = false;
                this.OriginalTERMIN.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                this.OriginalTERMIN.BO.ModifiedOn = System.DateTimeOffset.Now;


                
                foreach (var r in this.OriginalTERMIN.Resources)
                {
                    r.BO.IsActive = false;
                }
                if (this.OriginalTERMIN.Serie != null)
                {
                    this.OriginalTERMIN.Serie.BO.IsActive = false;
                }
                
                var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.WriteTermin(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalTERMIN,_onlytermin, false, saveid);

                if (serviceResponse == null || serviceResponse.HasError)
                {
                    // A null response has no ErrorCode, so the message is resolved from
                    // GeneralError.
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(serviceResponse?.ErrorCode ?? Backend.ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }
                // If this second write fails, the original's deactivation has already been sent
                // under the same serial group ID.
                serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.WriteTermin(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentTERMIN,_onlytermin,false, saveid);
                if (serviceResponse == null || serviceResponse.HasError)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(serviceResponse?.ErrorCode ?? Backend.ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }


                // Both objects accept their changes only after both writes succeeded.
                this.OriginalTERMIN.AcceptChanges();
                CurrentTERMIN.AcceptChanges();
            }

            // Read-only mode falls through both branches and reports success without writing.
            return true;
        }

        /// <summary>
        /// Returns null on a null response or an error, without showing a message; OnLoadDataAsync
        /// then skips the edit-mode stamping.
        /// </summary>
        private async Task<TerminBO> LoadTERMIN(Guid id)
        {
            var serviceResponse = await DORRIVIKApplicationSource.Application.CoreBackend.GetTermin(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, id);
            if (serviceResponse == null || serviceResponse.HasError)
                return null;
            return serviceResponse.Payload;
        }

        /// <summary>
        /// ViewZustand speichern
        /// </summary>
        /// <param name="storage"></param>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            // es wird angenommen, dass die BOs vom jeweiligen Service aktuell sind bzw. nachgeladen werden.
        }

        /// <summary>
        /// ViewZustand wiederherstellen
        /// </summary>
        /// <param name="storage"></param>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }
        

        /// <summary>
        /// Declares the parameter keys with string defaults; OnLoadDataAsync reads TerminID,
        /// BewohnerID and OnlyTermin with TryParse, so the defaults parse to the empty GUID or 0.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Parameter für dieses VL hinzufügen

            Parameters.Add("TerminID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", 0.ToString());
            Parameters.Add("CreateNew", 0.ToString());
            Parameters.Add("EditMode", 0.ToString());
            Parameters.Add("OnlyTermin", 0.ToString());
            
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // These keys must match the strings that the command properties below look up.
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("WiederholungCommand", OnWiederholungCommand));
            Commands.Add(new PageCommand("WiederholungRemoveCommand", OnWiederholungRemoveCommand));
        }

        public PageCommand SaveCommand
        {
            get
            {
                // FirstOrDefault returns null when no command with this key was added, and the
                // cast then yields null.
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
            }
        }

        public PageCommand WiederholungCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "WiederholungCommand");
            }
        }

        public PageCommand WiederholungRemoveCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "WiederholungRemoveCommand");
            }
        }
        
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
        }

        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (_reiterTypList == null)
                {
                    _reiterTypList = new CollectionView<ReiterTypBO>(this.IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered : DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems);
            }
                return _reiterTypList;
        }
        }

        /// <summary>
        /// Built in the field initializer from the ordered category cache; OnLoadDataAsync adds the
        /// active-only filter outside read-only mode.
        /// </summary>
        CollectionView<LookUpItemBO> _terminKatList = new CollectionView<LookUpItemBO>(DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.TerminKat).Ordered);
        public CollectionView<LookUpItemBO> TerminKatList
        {
            get { return _terminKatList; }
        }

        [ViewLogicState]

        TerminBO _currentTERMIN;
        public TerminBO CurrentTERMIN
        {
            get
            {
                return _currentTERMIN;
            }
            set
            {
                // PropertyChanged is raised only when the new value differs from the stored one by
                // the != operator.
                if (value != _currentTERMIN)
                {
                    _currentTERMIN = value;
                OnPropertyChanged("CurrentTERMIN");
                }
            }
        }

        [ViewLogicState]

        TerminBO _originalTERMIN;
        public TerminBO OriginalTERMIN
        {
            get
            {
                return _originalTERMIN;
            }
            set
            {
                if (value != _originalTERMIN)
                {
                    _originalTERMIN = value;
                OnPropertyChanged("OriginalTERMIN");
            }
        }
        }
        
        /// <summary>
        /// Filled by the TerminID parse in OnLoadDataAsync; in create-new mode it keeps its initial
        /// empty GUID.
        /// </summary>
        [ViewLogicState]

        Guid _id = Guid.Empty;

        /// <summary>
        /// Navigates back only when SaveDataAsync reports success; being async void, it returns
        /// nothing the command could await.
        /// </summary>
        private async void OnSaveCommand()

        {
            if (!await SaveDataAsync())
                return;

            NavigateBackAsync();
        }
        private async void OnWiederholungCommand()
        {
            // Once the view has handled the recurrence request, an attached series clears
            // _onlytermin, so an edit is written with that flag off and the remove command can
            // become enabled.
            await RequestViewAction(new WiederholungViewRequestArgs());
            if (CurrentTERMIN.Serie != null)
            {
                _onlytermin = false;
            }
            EnableDisable();
        }
        private void OnWiederholungRemoveCommand()
        {
            // Both the series object and the appointment's SerieGUID are cleared, so no reference
            // to the series remains on the appointment.
            CurrentTERMIN.Serie = null;
            CurrentTERMIN.BO.SerieGUID = null;
            EnableDisable();
        }
        /// <summary>
        /// Passt die Enablements der Kommandos an
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Saving needs the Insert right for this view ID even in edit mode, no load or save in
            // progress, and emergency mode off.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            // In edit mode, recurrence is allowed unless OnlyTermin is set and a series exists:
            // OnlyTermin=1 with a series disables it, and OnlyTermin=1 without a series enables
            // it.
            WiederholungCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || (IsEditMode && (!_onlytermin || CurrentTERMIN.Serie == null))) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            // Removing a series also needs an attached series, and in edit mode OnlyTermin must be
            // off.
            WiederholungRemoveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || (IsEditMode && !_onlytermin)) && CurrentTERMIN?.Serie!=null && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
        }

    }

    /// <summary>
    /// Carries no data; OnWiederholungCommand passes it to RequestViewAction to request the
    /// recurrence view action.
    /// </summary>
    public class WiederholungViewRequestArgs : ViewRequestArgs
    {
        public WiederholungViewRequestArgs()
        {
        }
    }



}
