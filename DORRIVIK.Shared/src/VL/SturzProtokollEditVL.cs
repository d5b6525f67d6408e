/*
 * View logic for one SturzProtokollBO record, with three modes chosen by page parameters: create
 * new, edit, and EditArztMode. Edit mode saves the changes as a new record and deactivates the
 * loaded one, while EditArztMode updates the loaded record in place. OnLoadDataAsync reads the
 * parameters set up in OnInitializeParameters and creates or loads CurrentSP. It then fills
 * MedikamentList from the backend's medication list for the record's date and calls AcceptChanges,
 * so later edits register as changes. Lookup lists are lazy CollectionViews over application
 * caches, and PBOn attaches or detaches a Pflegebericht on CurrentSP. OnEnableDisable gates the
 * save and browse commands and the feature states on mode, loading and saving flags, access rights
 * and EmergencyMode.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace DORRIVIK.Shared.VL
{
    public class SturzProtokollEditVL : EDKMViewLogicBase
    {
        #region Private Fields (private)

        /// <summary>
        /// Set from the BewohnerID parameter, and only in create-new mode; 0 means no usable value
        /// was given, and then no record is created.
        /// </summary>
        [ViewLogicState]
        private int _bewohnerid;
        /// <summary>
        /// Backing fields for the lookup list properties. Each is built on first access and then
        /// reused, so the IsReadOnlyMode value at that first access fixes which cache collection it
        /// wraps.
        /// </summary>
        private CollectionView<LookUpItemBO> _ereignisList;
        private CollectionView<ReiterTypBO> _reiterTypList;
        private CollectionView<LookUpItemBO> _sturzOrtList;
        private CollectionView<LookUpItemBO> _sturzArtList;
        private CollectionView<LookUpItemBO> _sturzUrsacheList;
        private CollectionView<LookUpItemBO> _verlArtList;
        private CollectionView<LookUpItemBO> _pflIntenList;
        private CollectionView<LookUpItemBO> _bodenVList;
        private CollectionView<LookUpItemBO> _schuhWList;
        private CollectionView<LookUpItemBO> _bettNivList;
        private CollectionView<LookUpItemBO> _spitalWeisList;
        private CollectionView<LookUpItemBO> _stRisikoList;
        private CollectionView<LookUpItemBO> _bettGiList;
        private CollectionView<LookUpItemBO> _rollRaeList;
        private CollectionView<LookUpItemBO> _sturzFolgList;

        //Arzt Edit
        private CollectionView<LookUpItemBO> _arztDiagList;
        private CollectionView<LookUpItemBO> _sturzRoenList;
        private CollectionView<LookUpItemBO> _sturzMarztList;
        private CollectionView<LookUpItemBO> _sturzIntenList;
        private CollectionView<LookUpItemBO> _sturzMangList;
        private CollectionView<LookUpItemBO> _sturzMpdlList;

        /// <summary>
        /// The record that is bound and edited. In edit mode its identity is replaced during
        /// loading, so saving it writes a new record.
        /// </summary>
        [ViewLogicState]
        private SturzProtokollBO _currentSP;
        /// <summary>
        /// Parsed from the SturzProtokollID parameter, whose default is Guid.Empty. It is used both
        /// for the first load and for the second load into OriginalSP.
        /// </summary>
        [ViewLogicState]
        private Guid _id = Guid.Empty;
        
        /// <summary>
        /// Set only in edit mode (not EditArztMode), by a second fetch of the same id.
        /// OnSaveDataAsync deactivates and writes it next to the new record.
        /// </summary>
        [ViewLogicState]
        private SturzProtokollBO _originalSP;

        /// <summary>
        /// Created up front so the property is never null. Loading clears and refills this instance
        /// rather than replacing it, so bound views receive collection notifications.
        /// </summary>
        [ViewLogicState]
        private ObservableCollection<LeiKatBO> _medikamentList = new ObservableCollection<LeiKatBO>();

        /// <summary>
        /// Backing field for PBOn. It is compared before assignment, so setting the same value does
        /// not touch the Pflegebericht.
        /// </summary>
        [ViewLogicState]
        private bool _pbOn;

        #endregion


        #region Constructor (public)

        public SturzProtokollEditVL()
        {
        }

        #endregion


        #region Properties (public)

        /// <summary>
        /// In read-only mode the view wraps the cache's Ordered collection, otherwise its
        /// ActiveItems. OnLoadDataAsync then sets or clears an IsActive filter on top of it. The
        /// lookup properties below follow the same pattern, each for its own LookUpTypeEnum value.
        /// </summary>
        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (_ereignisList == null)
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                return _ereignisList;
            }
        }

        /// <summary>
        /// Same lazy pattern, but over ReiterTypCache instead of a lookup type cache, which is why
        /// the element type is ReiterTypBO.
        /// </summary>
        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (_reiterTypList == null)
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.ReiterTypCache.Ordered: EDKMApplicationSource.Application.ReiterTypCache.ActiveItems);
                return _reiterTypList;
            }
        }

        public CollectionView<LookUpItemBO> SturzOrtList
        {
            get
            {
                if (_sturzOrtList == null)
                    _sturzOrtList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzOrt).Ordered : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzOrt).ActiveItems);
                return _sturzOrtList;
            }
        }

        public CollectionView<LookUpItemBO> SturzArtList
        {
            get
            {
                if (_sturzArtList == null)
                    _sturzArtList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzArt).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzArt).ActiveItems);
                return _sturzArtList;
            }
        }

        public CollectionView<LookUpItemBO> SturzUrsacheList
        {
            get
            {
                if (_sturzUrsacheList == null)
                    _sturzUrsacheList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzUrsache).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzUrsache).ActiveItems);
                return _sturzUrsacheList;
            }
        }

        public CollectionView<LookUpItemBO> VerlArtList
        {
            get
            {
                if (_verlArtList == null)
                    _verlArtList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.VerlArt).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.VerlArt).ActiveItems);
                return _verlArtList;
            }
        }

        public CollectionView<LookUpItemBO> PflIntenList
        {
            get
            {
                if (_pflIntenList == null)
                    _pflIntenList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Intensitat).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Intensitat).ActiveItems);
                return _pflIntenList;
            }
        }



        public CollectionView<LookUpItemBO> BodenVList
        {
            get
            {
                if (_bodenVList == null)
                    _bodenVList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BodenV).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BodenV).ActiveItems);
                return _bodenVList;
            }
        }

        public CollectionView<LookUpItemBO> SchuhWList
        {
            get
            {
                if (_schuhWList == null)
                    _schuhWList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SchuhW).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SchuhW).ActiveItems);
                return _schuhWList;
            }
        }

        public CollectionView<LookUpItemBO> BettNivList
        {
            get
            {
                if (_bettNivList == null)
                    _bettNivList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BettNiv).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BettNiv).ActiveItems);
                return _bettNivList;
            }
        }

        public CollectionView<LookUpItemBO> SpitalWeisList
        {
            get
            {
                if (_spitalWeisList == null)
                    _spitalWeisList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SpitalWeis).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SpitalWeis).ActiveItems);
                return _spitalWeisList;
            }
        }

        public CollectionView<LookUpItemBO> StRisikoList
        {
            get
            {
                if (_stRisikoList == null)
                    _stRisikoList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.StRisiko).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.StRisiko).ActiveItems);
                return _stRisikoList;
            }
        }

        public CollectionView<LookUpItemBO> BettGiList
        {
            get
            {
                if (_bettGiList == null)
                    _bettGiList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BettGi).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BettGi).ActiveItems);
                return _bettGiList;
            }
        }

        public CollectionView<LookUpItemBO> RollRaeList
        {
            get
            {
                if (_rollRaeList == null)
                    _rollRaeList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.RollRae).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.RollRae).ActiveItems);
                return _rollRaeList;
            }
        }

        /// <summary>
        /// Both branches here pass the Ordered collection, so the only thing that narrows this list
        /// in edit modes is the IsActive filter set in OnLoadDataAsync.
        /// </summary>
        public CollectionView<LookUpItemBO> SturzFolgList
        {
            get
            {
                if (_sturzFolgList == null)
                    _sturzFolgList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzFolg).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzFolg).Ordered);
                return _sturzFolgList;
            }
        }

        public CollectionView<LookUpItemBO> ArztDiagList
        {
            get
            {
                if (_arztDiagList == null)
                    _arztDiagList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ArztDiag).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ArztDiag).ActiveItems);
                return _arztDiagList;
            }
        }

        public CollectionView<LookUpItemBO> SturzRoenList
        {
            get
            {
                if (_sturzRoenList == null)
                    _sturzRoenList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzRoen).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzRoen).ActiveItems);
                return _sturzRoenList;
            }
        }
        public CollectionView<LookUpItemBO> SturzMarztList
        {
            get
            {
                if (_sturzMarztList == null)
                    _sturzMarztList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzMarzt).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzMarzt).ActiveItems);
                return _sturzMarztList;
            }
        }
        public CollectionView<LookUpItemBO> SturzIntenList
        {
            get
            {
                if (_sturzIntenList == null)
                    _sturzIntenList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzInten).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzInten).ActiveItems);
                return _sturzIntenList;
            }
        }
        public CollectionView<LookUpItemBO> SturzMangList
        {
            get
            {
                if (_sturzMangList == null)
                    _sturzMangList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzMang).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzMang).ActiveItems);
                return _sturzMangList;
            }
        }
        public CollectionView<LookUpItemBO> SturzMpdlList
        {
            get
            {
                if (_sturzMpdlList == null)
                    _sturzMpdlList = new CollectionView<LookUpItemBO>(
                        IsReadOnlyMode
                        ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzMpdl).Ordered
                        : EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzMpdl).ActiveItems);
                return _sturzMpdlList;
            }
        }


        /// <summary>
        /// PropertyChanged is raised only when the reference changes. Reassigning the same object
        /// does nothing, which is why OnLoadDataAsync sets null and then the object again.
        /// </summary>
        public SturzProtokollBO CurrentSP
        {
            get { return _currentSP; }
            set
            {
                if (value == _currentSP)
                    return;

                _currentSP = value;
                OnPropertyChanged(nameof(CurrentSP));
            }
        }

        /// <summary>
        /// Same change check as CurrentSP. It is only assigned in edit mode and is read by
        /// OnSaveDataAsync in that mode.
        /// </summary>
        public SturzProtokollBO OriginalSP
        {
            get { return _originalSP; }
            set
            {
                if (value == _originalSP)
                    return;

                _originalSP = value;
                OnPropertyChanged(nameof(OriginalSP));
            }
        }

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged. The code in this class clears and
        /// refills the existing instance instead.
        /// </summary>
        public ObservableCollection<LeiKatBO> MedikamentList
        {
            get { return _medikamentList; }
            set
            {
                if (value == _medikamentList)
                    return;

                _medikamentList = value;
                OnPropertyChanged(nameof(MedikamentList));
            }
        }

        /// <summary>
        /// Turning this on attaches a new Pflegebericht to CurrentSP, and turning it off sets it to
        /// null. Both happen only when no async load is running, and EnableDisable always runs
        /// afterwards so PflegeberichtFS follows the flag.
        /// </summary>
        public bool PBOn
        {
            get { return _pbOn; }
            set
            {
                if (value == _pbOn)
                    return;

                // During loading, PBOn is only set to mirror whether the loaded record already has
                // a Pflegebericht. Skipping this block keeps that existing Pflegebericht from
                // being replaced or dropped.
                if (!AsyncLoadingInProgress)
                {
                    if (_pbOn == false)
                    {
                        // _pbOn is still false here, so this is the off-to-on switch.
                        // BelmerelTask.Sync waits for the backend to create a Pflegebericht for
                        // the record's BewohnerID, and its Payload is assigned directly.
                        CurrentSP.Pflegebericht = BelmerelTask.Sync<ServiceResponse<PflegeberichtBO>>(() => EDKMApplicationSource.Application.CoreBackend.CreatePflegebericht(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentSP.BO.BewohnerID), null).Payload;
                        CurrentSP.Pflegebericht.BO.BewohnerID = CurrentSP.BO.BewohnerID;
                        // Both EreignisDatum fields take the protocol date as it is at the moment
                        // of switching on. A later date change on CurrentSP is not copied here.
                        CurrentSP.Pflegebericht.BO.EreignisDatum = CurrentSP.SturzProtokollDatum;
                        CurrentSP.Pflegebericht.BO.EreignisDatum2 = CurrentSP.SturzProtokollDatum;
                        CurrentSP.Pflegebericht.BO.MassnahmenErledigt = 1;
                        // ReferenceGuid and ReferenceFrom link the Pflegebericht back to this
                        // record. In edit mode, loading re-points ReferenceGuid after the record's
                        // GlobalID has been regenerated.
                        CurrentSP.Pflegebericht.BO.ReferenceGuid = CurrentSP.GlobalID;
                        CurrentSP.Pflegebericht.BO.ReferenceFrom = ReferenceFromEnum.SturzProtokoll.GetStringValue();
                    }
                    else
                    {
                        CurrentSP.Pflegebericht = null;
                    }
                }

                // The field is updated after the record has changed, and only then are the
                // notification and EnableDisable raised, so handlers see the record and the flag
                // agree.
                _pbOn = value;
                OnPropertyChanged(nameof(PBOn));
                EnableDisable();
            }
        }

        
            

        #endregion


        #region FeatureState (public)

        /// <summary>
        /// Feature states are found by the names registered in OnInitializeFeatureStates;
        /// FirstOrDefault gives null for a name that was never added. The two properties below work
        /// the same way.
        /// </summary>
        public FeatureState PflegeberichtFS
        {
            get
            {
                return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS");
            }
        }

        public FeatureState ArztEditFS
        {
            get
            {
                return FeatureStates.FirstOrDefault(x => x.FeatureName == "ArztEditFS");
            }
        }

        public FeatureState EditFS
        {
            get
            {
                return FeatureStates.FirstOrDefault(x => x.FeatureName == "EditFS");
            }
        }
        #endregion


        #region Public Methods (public):

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }

        #endregion


        #region Protected Methods (protected):

        /// <summary>
        /// Defaults for every parameter this view reads. The mode flags use "0" for off, and the
        /// keys must match the strings read in IsEditArztMode and OnLoadDataAsync.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters(); 
            Parameters.Add("SturzProtokollID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
            Parameters.Add("EditArztMode", "0");
        }

        /// <summary>
        /// Commands are stored by key string, and the SaveCommand and BrowseMedikamentCommand
        /// properties look them up by the same strings, so both places must change together.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("BrowseMedikamentCommand", OnBrowseMedikamentCommand));
        }
        public PageCommand SaveCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
            }
        }
        public PageCommand BrowseMedikamentCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseMedikamentCommand");
            }
        }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
            FeatureStates.Add(new FeatureState("ArztEditFS"));
            FeatureStates.Add(new FeatureState("EditFS"));
        }

        /// <summary>
        /// True for any nonzero integer, for example "1" or "-1". A non-numeric value fails
        /// TryParse, leaves mode at 0 and therefore counts as false.
        /// </summary>
        public bool IsEditArztMode
        {
            get
            {
                int mode;
                Int32.TryParse(Parameters["EditArztMode"], out mode);
                return mode == 0x00 ? false : true;
            }
        }



        /// <summary>
        /// async void command handler. It navigates back only when SaveDataAsync reports success,
        /// so a failed save keeps the page open.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await SaveDataAsync())
                return;
            NavigateBackAsync();
        }

        /// <summary>
        /// Offers MedikamentList as (ID, Bezeichnung) pairs together with the current
        /// RisikoMedikamentID. A null result leaves the current value unchanged.
        /// </summary>
        private async void OnBrowseMedikamentCommand()
        {
            var selectedItemID = await BrowseItem(EDKMApplicationSource.Application.GetStringTranslation("Global_Browse", "Browse"), MedikamentList.Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)), CurrentSP.BO.RisikoMedikamentID);
            if (selectedItemID != null)
                CurrentSP.BO.RisikoMedikamentID = selectedItemID;
        }

        #endregion

        /// <summary>
        /// Besides identifying the view, this key selects the access right checked for Insert in
        /// OnEnableDisable.
        /// </summary>
        protected override string ViewID
        {
            get { return "STURZPROTOKOLL"; }
        }


        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// When local lists of LeiKatBO or MedikationBO change, MedikamentList is rebuilt
        /// synchronously. An empty list is passed to BelmerelTask.Sync as the second argument.
        /// LoadMedikamente reads CurrentSP, so this relies on a record being loaded.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(LeiKatBO) ||
                t == typeof(MedikationBO))
            {
                MedikamentList.Clear();
                foreach (LeiKatBO m in BelmerelTask.Sync(() => LoadMedikamente(CurrentSP.BO.BewohnerID, CurrentSP.BO.SturzProtokollDatum), new List<LeiKatBO>()))
                {
                    MedikamentList.Add(m);
                }
            }
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
        }


        /// <summary>
        /// Runs in a fixed order: set the list filters, create or load CurrentSP, set PBOn, fill
        /// MedikamentList, re-raise CurrentSP, and finally AcceptChanges.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // Reading each property here also creates every lazy list. Read-only mode clears all
            // filters so every cached item can show, while editable modes keep only items whose
            // BO.IsActive is true.
            if (IsReadOnlyMode == true)
            {
                SturzOrtList.Filter = null;
                SturzArtList.Filter = null;
                SturzUrsacheList.Filter = null;
                VerlArtList.Filter = null;
                PflIntenList.Filter = null;
                BodenVList.Filter = null;
                SchuhWList.Filter = null;
                BettNivList.Filter = null;
                SpitalWeisList.Filter = null;
                StRisikoList.Filter = null;
                BettGiList.Filter = null;
                RollRaeList.Filter = null;
                SturzFolgList.Filter = null;
                ArztDiagList.Filter = null;
                SturzRoenList.Filter = null;
                SturzMarztList.Filter = null;
                SturzIntenList.Filter = null;
                SturzMangList.Filter = null;
                SturzMpdlList.Filter = null;
                EreignisList.Filter = null;
                ReiterTypList.Filter = null;
            }
            else
            {
                SturzOrtList.Filter = x => x.BO.IsActive;
                SturzArtList.Filter = x => x.BO.IsActive;
                SturzUrsacheList.Filter = x => x.BO.IsActive;
                VerlArtList.Filter = x => x.BO.IsActive;
                PflIntenList.Filter = x => x.BO.IsActive;
                BodenVList.Filter = x => x.BO.IsActive;
                SchuhWList.Filter = x => x.BO.IsActive;
                BettNivList.Filter = x => x.BO.IsActive;
                SpitalWeisList.Filter = x => x.BO.IsActive;
                StRisikoList.Filter = x => x.BO.IsActive;
                BettGiList.Filter = x => x.BO.IsActive;
                RollRaeList.Filter = x => x.BO.IsActive;
                SturzFolgList.Filter = x => x.BO.IsActive;
                ArztDiagList.Filter = x => x.BO.IsActive;
                SturzRoenList.Filter = x => x.BO.IsActive;
                SturzMarztList.Filter = x => x.BO.IsActive;
                SturzIntenList.Filter = x => x.BO.IsActive;
                SturzMangList.Filter = x => x.BO.IsActive;
                SturzMpdlList.Filter = x => x.BO.IsActive;
                EreignisList.Filter = x => x.BO.IsActive;
                ReiterTypList.Filter = x => x.BO.IsActive;
            }


            // If BewohnerID is missing or non-numeric, TryParse leaves _bewohnerid at 0, no record
            // is created, and OnNavigatedTo later navigates back because CurrentSP is null.
            if (IsCreateNewMode)
            {
                // check parameters
                Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

                if (_bewohnerid != 0)
                {
                    // load new entry
                    var r = await EDKMApplicationSource.Application.CoreBackend.CreateSturzProtokoll(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, _bewohnerid);
                    var original = r.Payload;
                    // PBOn is reset before the new record is assigned. _pbOn normally starts
                    // false, so the setter usually returns at its equality check.
                    PBOn = false;
                    CurrentSP = original;

                }
            }
            else
            {
                // check parameters
                if (Guid.TryParse(Parameters["SturzProtokollID"], out _id))
                {
                    // LoadSP returns null on a missing response or an error. The nested block is
                    // then skipped, and CurrentSP stays null.
                    CurrentSP = await LoadSP(_id);
                    if (CurrentSP != null)
                    {
                        // make a copy
                        if (IsEditMode == true || IsEditArztMode == true)
                        {
                            // arzt edit mode, no copy only modified props needed
                            if(IsEditArztMode == true)
                            {
                                // EditArztMode keeps the record's identity and only stamps the
                                // modification. ArztEintragDatum takes the same timestamp as
                                // ModifiedOn.
                                CurrentSP.BO.ModifiedOn = DateTimeOffset.Now;
                                CurrentSP.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                                CurrentSP.BO.ArztEintragDatum = CurrentSP.BO.ModifiedOn;
                            }
                            else
                            {
                                // Edit mode turns the loaded object into a new record: it gets a
                                // new GlobalID, ID -1, current created and modified stamps, and a
                                // SturzProtokollDatum reset to now.
                                CurrentSP.BO.GlobalID = Guid.NewGuid();
                                CurrentSP.BO.ID = -1;
                                CurrentSP.BO.CreatedOn = DateTimeOffset.Now;
                                CurrentSP.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                                CurrentSP.BO.ModifiedOn = DateTimeOffset.Now;
                                CurrentSP.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                                CurrentSP.BO.SturzProtokollDatum = DateTimeOffset.Now;
                                // An attached Pflegebericht gets a new identity the same way,
                                // copies the new stamps and date, and has its ReferenceGuid
                                // pointed at the record's new GlobalID.
                                if (CurrentSP.Pflegebericht != null)
                                {
                                    CurrentSP.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                                    CurrentSP.Pflegebericht.BO.ID = -1;
                                    CurrentSP.Pflegebericht.BO.CreatedOn = CurrentSP.BO.CreatedOn;
                                    CurrentSP.Pflegebericht.BO.CreatedBy = CurrentSP.BO.CreatedBy;
                                    CurrentSP.Pflegebericht.BO.ModifiedOn = CurrentSP.BO.ModifiedOn;
                                    CurrentSP.Pflegebericht.BO.ModifiedBy = CurrentSP.BO.ModifiedBy;
                                    CurrentSP.Pflegebericht.BO.EreignisDatum = CurrentSP.BO.SturzProtokollDatum;
                                    CurrentSP.Pflegebericht.BO.EreignisDatum2 = CurrentSP.BO.SturzProtokollDatum;
                                    CurrentSP.Pflegebericht.BO.ReferenceGuid = CurrentSP.BO.GlobalID;
                                }

                                // Fetched again rather than taken from CurrentSP, because
                                // CurrentSP now carries the new identity. This second object
                                // represents the stored record that saving deactivates.
                                OriginalSP = await LoadSP(_id);
                            }

                        }

                        // Runs in every non-create mode once a record is loaded, so the toggle
                        // reflects whether a Pflegebericht is attached.
                        if(CurrentSP.Pflegebericht != null)
                            PBOn = true;
                        else
                            PBOn = false;
                    }
                }
            }

            if (CurrentSP != null)
            {

                // The medication list is built from the loaded record's resident and date, so it
                // has to follow the record load above.
                MedikamentList.Clear();
                foreach (LeiKatBO m in await LoadMedikamente(CurrentSP.BO.BewohnerID, CurrentSP.BO.SturzProtokollDatum))
                {
                    MedikamentList.Add(m);
                }

                //trigger somehow
                var t = CurrentSP;
                // Because the setter ignores same-reference assignments, going through null and
                // back raises PropertyChanged twice, making bindings re-read the record after
                // MedikamentList has been filled.
                CurrentSP = null;
                CurrentSP = t;

            }
            else
                MedikamentList.Clear();

            // Sets the change baseline after all the programmatic changes above, so OnHasChanges
            // reports only the user's edits. The null check covers loads that produced no record.
            CurrentSP?.AcceptChanges();
        }

        /// <summary>
        /// The date is used as both the start and the end of the range. The resident id sent to the
        /// backend is read from CurrentSP.BO.BewohnerID, so CurrentSP must be set before this is
        /// called.
        /// </summary>
        async Task<List<LeiKatBO>> LoadMedikamente(int bewohnerid, DateTimeOffset date)
        {
            var all = new List<LeiKatBO>();
            // The last argument is passed as true to GetMedikationList. On an error response the
            // method returns an empty list.
            var r = await EDKMApplicationSource.Application.CoreBackend.GetMedikationList(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentSP.BO.BewohnerID, date, date, true);
            if (!r.HasError)
            {
                // Entries without a Medikament are skipped, and a medicament is added only the
                // first time its GlobalID appears. For example, entries with GlobalIDs A, B, A
                // give the list A, B.
                foreach (MedikationBO med in r.Payload.Where(x => x.Medikament != null))
                {
                    //unique
                    if (all.FirstOrDefault(x => x.GlobalID == med.Medikament.GlobalID) == null)
                        all.Add(med.Medikament);
                }
            }

            // The result is sorted by Bezeichnung so the browse dialog shows names in order.
            return all.OrderBy(x => x.BO.Bezeichnung).ToList();
        }


        /// <summary>
        /// Only create and edit modes report changes. In EditArztMode and read-only mode this is
        /// always false, even after the load stamps in EditArztMode.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentSP != null && (IsEditMode || IsCreateNewMode))
            {
                return CurrentSP.IsChanged;
            }
            return false;
        }

        /// <summary>
        /// A load that produced no record leaves nothing to show, so the page navigates back right
        /// away.
        /// </summary>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            if (CurrentSP == null)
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
        /// Each branch writes through WriteSturzProtokoll and calls AcceptChanges only after a
        /// successful write. A failure returns false, which keeps OnSaveCommand from navigating.
        /// </summary>
        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
                return false;

            // In create mode a failed write returns false without showing a message, unlike the
            // other two branches.
            if ( IsCreateNewMode )
            {

                // The created and modified stamps are set at save time, so they reflect when the
                // user saved rather than when the record was created.
                CurrentSP.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentSP.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentSP.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentSP.BO.CreatedOn = DateTimeOffset.Now;

                var r = await EDKMApplicationSource.Application.CoreBackend.WriteSturzProtokoll(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentSP);
                if (r == null || r.HasError)
                {
                    return false;
                }
                CurrentSP.AcceptChanges();

            }
            else if (IsEditMode)
            {
                // The group id comes from the original record's GlobalID, and both writes below
                // pass it.
                Guid? saveid = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalSP.GlobalID, OriginalSP.GlobalID);
                // The original is marked inactive and written first, and the new record second. If
                // the second write fails, the deactivated original has already been written.
                OriginalSP.BO.IsActive = false;
                OriginalSP.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                OriginalSP.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentSP.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentSP.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentSP.BO.CreatedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                CurrentSP.BO.CreatedOn = DateTimeOffset.Now;

                // An attached Pflegebericht copies the record's stamps, so both carry the same
                // user and times.
                if(CurrentSP.Pflegebericht != null)
                {
                    CurrentSP.Pflegebericht.BO.ModifiedBy = CurrentSP.BO.ModifiedBy;
                    CurrentSP.Pflegebericht.BO.ModifiedOn = CurrentSP.BO.ModifiedOn;
                    CurrentSP.Pflegebericht.BO.CreatedBy = CurrentSP.BO.CreatedBy;
                    CurrentSP.Pflegebericht.BO.CreatedOn = CurrentSP.BO.CreatedOn;
                }

                // When r is null, the message falls back to ServiceErrorCodeEnum.GeneralError
                // before the save is reported as failed.
                var r = await EDKMApplicationSource.Application.CoreBackend.WriteSturzProtokoll(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, OriginalSP, saveid);
                if (r == null || r.HasError)
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(r?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.Ok);
                    return false;
                }

                r = await EDKMApplicationSource.Application.CoreBackend.WriteSturzProtokoll(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentSP, saveid);
                if (r == null || r.HasError)
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(r?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.Ok);
                    return false;
                }

                // The baseline is reset on both objects only after both writes have succeeded.
                OriginalSP.AcceptChanges();
                CurrentSP.AcceptChanges();

            }
            else if (IsEditArztMode)
            {

                // EditArztMode writes the loaded record in place, with no group id. Its
                // modification stamps were already set during loading.
                var r = await EDKMApplicationSource.Application.CoreBackend.WriteSturzProtokoll(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, CurrentSP);
                if (r == null || r.HasError)
                {
                    await ShowMessageBoxAsync(EDKMApplicationSource.Application.ResolveErrorMessage(r?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), String.Empty, MessageButton.Ok);
                    return false;
                }
                CurrentSP.AcceptChanges();
            }
            return true;
        }

        /// <summary>
        /// Returns null both when the response is missing and when it reports an error, so callers
        /// only need a null check.
        /// </summary>
        async Task<SturzProtokollBO> LoadSP(Guid id)
        {
            var r = await EDKMApplicationSource.Application.CoreBackend.GetSturzProtokoll(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, id);
            if (r == null || r.HasError)
                return null;
            else
            {
                return r.Payload;
            }
        }


        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            // Going back is blocked only while a save is running; loading does not block it.
            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Save requires that no load or save is running, a writable mode, the Insert right for
            // ViewID and no EmergencyMode. A failure of any one of these disables it.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode || IsEditArztMode) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            ArztEditFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && IsEditArztMode && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            
            EditFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            // The Pflegebericht fields use the create and edit mode checks together with PBOn, and
            // there is no access-right or EmergencyMode check.
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;
            // Choosing the risk medicament is enabled only in EditArztMode, under the same access
            // and EmergencyMode conditions as ArztEditFS.
            BrowseMedikamentCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && IsEditArztMode && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
        }

    }
}
