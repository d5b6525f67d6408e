/*
 * Shows two lists for the BewohnerID parameter: VerfugungBO records, and ExtDokumentBO documents
 * of category Verfuegung. Both are read from Application.CoreBackend. OnInitializeParameters seeds
 * the parameter, OnLoadDataAsync fills the lists wholesale, and the refresh paths and local change
 * notifications sync them in place by GlobalID on the UI scheduler. After each load or sync,
 * documents whose content is not yet stored locally get a background content fetch, and each fetch
 * ends in EnableDisable. _extdok_lock guards ExtDokumentList across loading, syncing and
 * scheduling. OnEnableDisable turns the user's access rights for ViewID and the emergency mode
 * into command and per-item enabled states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    public class VerfugungVL : DORRIVIKViewLogicBase
    {
        public VerfugungVL()
        {
        }

        /// <summary>
        /// Set from the "BewohnerID" parameter with int.TryParse, so text that is missing or not
        /// numeric leaves it 0; that value then goes to every backend list call and to new-item
        /// navigation.
        /// </summary>
        protected int _bewohnerid;

        /// <summary>
        /// Public backing field of VerfugungList; the load and sync paths change its contents but
        /// never replace the instance.
        /// </summary>
        public ObservableCollection<VerfugungBO> _verfugungList = new ObservableCollection<VerfugungBO>();
        public VerfugungBO _currentVERFUGUNG;

        #region Navigation Parameter

        [ViewLogicState]
        public ObservableCollection<ExtDokumentBO> _extDokumentList = new ObservableCollection<ExtDokumentBO>();
        /// <summary>
        /// Created lazily by the FilteredExtDokumentList getter and never reassigned afterwards.
        /// </summary>
        private CollectionView<ExtDokumentBO> _filteredExtDokumentList;
        /// <summary>
        /// Held while ExtDokumentList is cleared, refilled, synced or enumerated for scheduling, so
        /// those steps do not interleave.
        /// </summary>
        private Object _extdok_lock = new Object();
        /// <summary>
        /// Guards only the lazy creation of the filtered view, so two first callers cannot build
        /// two views.
        /// </summary>
        private Object _filteredExtDokumentList_lock = new Object();
        [ViewLogicState]
        private string _fullTextSearch = String.Empty;
        public ExtDokumentBO _currentEXTDOK;

        #endregion Navigation Parameter
        /// <summary>
        /// Key for Application.CurrentUser.GetAccessRight in OnEnableDisable, so the rights for
        /// this key decide which commands are enabled.
        /// </summary>
        protected override string ViewID => "VERFDOC";
        /// <summary>
        /// Reloads the list that matches the changed type, then updates enabled states. A
        /// BinaryDataBO change reloads the documents too, because HasContentInLocalDB on a list
        /// item only changes when a sync copies it from freshly loaded data.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(VerfugungBO))
            {
                base.LongActionAsync(async () =>
                    {
                        await RefreshVerfugungs();
                        EnableDisable();
                    });
            }

            if (t == typeof(ExtDokumentBO))
            {
                LongActionAsync(async () =>
                {
                    await RefreshExtDokuments();
                    EnableDisable();
                });
            }

            if (t == typeof(BinaryDataBO))
            {
                LongActionAsync(async () =>
                {
                    await RefreshExtDokuments();
                    EnableDisable();
                });
            }
        }
        /// <summary>
        /// Gives instant feedback for one changed object: the changed object is merged into the
        /// list item with the same GlobalID. Objects that are not in a list, or of any other type,
        /// are ignored.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            // GetType below needs a non-null object.
            if (BO == null)
                return;

            if (BO.GetType() == typeof(VerfugungBO) && BO != null)
            {
                // This code is necessary for instant local display of deleted items in the list view.
                var changed = BO as VerfugungBO;
                var tmp = VerfugungList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                if (tmp != null)
                    tmp.BO.Merge(changed.BO);
                EnableDisable();
            }

            if (BO.GetType() == typeof(ExtDokumentBO) && BO != null)
            {
                // This code is necessary for instant local display of deleted items in the list view.
                var changed = BO as ExtDokumentBO;
                var tmp = ExtDokumentList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                if (tmp != null)
                    tmp.BO.Merge(changed.BO);
                EnableDisable();
            }
        }
        /// <summary>
        /// On first load both lists are rebuilt from scratch; later reloads go through the SyncList
        /// refresh path instead.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            VerfugungList.Clear();
            // If the load failed, LoadVerfugungList returns null and the list stays empty; the same
            // holds for extdoklist below.
            foreach (var l in await LoadVerfugungList(_bewohnerid) ?? new List<VerfugungBO>())
            {
                VerfugungList.Add(l);
            }

            // The document list is fetched before the lock is taken, because C# does not allow an
            // await inside a lock block; only the clear and refill run under the lock.
            var extdoklist = await LoadExtDokumentList(_bewohnerid) ?? new List<ExtDokumentBO>();
            lock (_extdok_lock)
            {
                ExtDokumentList.Clear();
                foreach (var l in extdoklist)
                {
                    ExtDokumentList.Add(l);
                }
            }

            // Runs after the list is filled, so every freshly loaded document without local
            // content gets a fetch scheduled.
            ScheduleUpdateBinaryData();
        }
        /// <summary>
        /// Reads the parameter again before refreshing, so a changed BewohnerID is used. The two
        /// refreshes run one after the other.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            await RefreshVerfugungs();
            await RefreshExtDokuments();
        }

        /// <summary>
        /// Loads the current list and syncs it into VerfugungList in a continuation on
        /// Application.UITaskScheduler, so the ObservableCollection only changes on the UI thread.
        /// If the load faulted or returned null, the list and the selection stay as they were. If
        /// the selected item is gone afterwards, the selection falls back to the first (newest)
        /// item, or to null when the list is empty.
        /// </summary>
        protected Task RefreshVerfugungs()
        {
            return LoadVerfugungList(_bewohnerid)
                .ContinueWith(t =>
                {
                    // The selection is taken before the sync, so it can be compared against the
                    // list after items have been removed.
                    var tmpitem = CurrentVERFUGUNG;

                    if (t.IsFaulted || t.Result == null)
                        return;

                    var src = t.Result;
                    // Items are matched by GlobalID. The merge delegate updates matching items,
                    // and the comparer orders items by CreatedOn, newest first: when item1 was
                    // created after item2 it returns -1, so item1 sorts ahead.
                    VerfugungList.SyncList(src, x => x.GlobalID,
                        // Merging must be done before sorting, else changes would not be propagated to the UI.
                        (target, source) =>
                        {
                            // The merge happens only when the loaded copy is strictly newer. With
                            // equal ModifiedOn values, the local object is left as it is.
                            if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                                target.BO.Merge(source.BO);
                        },
                        (item1, item2) =>
                        {
                            if (item1.BO.CreatedOn > item2.BO.CreatedOn)
                                return -1;
                            else if (item1.BO.CreatedOn < item2.BO.CreatedOn)
                                return 1;
                            return 0;
                        });

                    // Dieses Statement ist nur erforderlich, wenn
                    // das aktuelle Item nicht mehr in der Liste enthalten ist.
                    if (tmpitem != null && VerfugungList.FirstOrDefault(x => x == tmpitem) == null)
                        CurrentVERFUGUNG = VerfugungList.FirstOrDefault();

                }, Application.UITaskScheduler);
        }
        /// <summary>
        /// Works like RefreshVerfugungs, but under _extdok_lock and ordered by DokumentDatum,
        /// newest first. A lost selection is reset through the _currentEXTDOK field, which raises
        /// no CurrentEXTDOK change notification. After the sync, content fetches are scheduled for
        /// any documents still lacking local content.
        /// </summary>
        protected Task RefreshExtDokuments()
        {
            return LoadExtDokumentList(_bewohnerid)
                .ContinueWith(t =>
                {
                    var tmpitem = CurrentEXTDOK;

                    if (t.IsFaulted || t.Result == null)
                        return;

                    var src = t.Result;
                    lock (_extdok_lock)
                    {
                        ExtDokumentList.SyncList(src, x => x.GlobalID,
                            // Merging must be done before sorting, else changes would not be propagated to the UI.
                            (target, source) =>
                            {
                                if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                                    target.BO.Merge(source.BO);
                                // The content flag is copied even when the timestamps leave the
                                // object unmerged, so a download that finished shows up on the
                                // next sync.
                                target.HasContentInLocalDB = source.HasContentInLocalDB;
                            },
                            (item1, item2) =>
                            {
                                if (item1.BO.DokumentDatum > item2.BO.DokumentDatum)
                                    return -1;
                                else if (item1.BO.DokumentDatum < item2.BO.DokumentDatum)
                                    return 1;
                                return 0;
                            });

                        // Dieses Statement ist nur erforderlich, wenn
                        // das aktuelle Item nicht mehr in der Liste enthalten ist.
                        if (tmpitem != null && ExtDokumentList.FirstOrDefault(x => x == tmpitem) == null)
                            _currentEXTDOK = ExtDokumentList.FirstOrDefault();
                    }

                    // Runs outside the lock block above because ScheduleUpdateBinaryData takes
                    // _extdok_lock itself.
                    ScheduleUpdateBinaryData();

                }, Application.UITaskScheduler);
        }

        /// <summary>
        /// Returns null when the backend gives no result or reports an error, and callers treat
        /// null as "keep what is shown". Otherwise it returns a new list sorted by CreatedOn,
        /// newest first.
        /// </summary>
        public async Task<List<VerfugungBO>> LoadVerfugungList(int bewohnerid)
        {
            var res = await Application.CoreBackend.GetVerfugungList(Application.CurrentAccount, Application.CurrentMandant, bewohnerid, true);
            if (res == null || res.HasError)
                return null;

            return new List<VerfugungBO>(res.Payload.OrderByDescending(x => x.BO.CreatedOn));
        }

        public async Task<List<ExtDokumentBO>> LoadExtDokumentList(int bewohnerid)
        {
            // The request is restricted to EnumDokumentKategorie.Verfuegung, so only documents of
            // that category enter ExtDokumentList.
            var res = await Application.CoreBackend.GetExtDokumentList(Application.CurrentAccount, Application.CurrentMandant, bewohnerid, true, EnumDokumentKategorie.Verfuegung);
            if (res == null || res.HasError)
                return null;

            return new List<ExtDokumentBO>(res.Payload.OrderByDescending(x => x.BO.DokumentDatum));
        }

        /// <summary>
        /// Starts one task for each listed document whose HasContentInLocalDB is false. Each task
        /// blocks on the backend scheduling call through Sync() and then calls EnableDisable, which
        /// raises the HasContentInLocalDB notification. The lock is held only while the tasks are
        /// enumerated and started. A document that still lacks content when this runs again is
        /// scheduled again.
        /// </summary>
        private void ScheduleUpdateBinaryData()
        {
            lock (_extdok_lock)
            {
                foreach (var edok in ExtDokumentList.Where(x => !x.HasContentInLocalDB))
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        Application.CoreBackend.ScheduleUpdateBinaryData(Application.CurrentAccount, Application.CurrentMandant, 
                            Application.CurrentUser.BO.Login, Application.CurrentUser.BO.Password, edok.GlobalID, EnumBinaryDataType.ExtDokument,
                            TimeSpan.Zero, 1).Sync();
                        EnableDisable();
                    });
                }
            }
        }

        /// <summary>
        /// Only the GlobalIDs of the current selections are stored; when a selection is null, its
        /// key is not written.
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            if (CurrentVERFUGUNG != null)
                storage.Set("CurrentItem", CurrentVERFUGUNG.GlobalID);
            if (CurrentEXTDOK != null)
                storage.Set("CurrentItemExtDok", CurrentEXTDOK.GlobalID);
        }

        /// <summary>
        /// Restores the selections by looking up the stored GlobalIDs in the lists as they are now;
        /// an id that is not in a list leaves that selection null.
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            CurrentVERFUGUNG = VerfugungList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
            CurrentEXTDOK = ExtDokumentList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItemExtDok"));
        }
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Default value, so the parameter always exists for int.TryParse in the load paths.
            Parameters.Add("BewohnerID", "0");
        }
        /// <summary>
        /// The string key of each command must match the key used by its accessor property below.
        /// With a mismatch the accessor returns null, and OnEnableDisable fails when it sets
        /// Enabled.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
            Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
            Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
            Commands.Add(new PageCommand("VerfPreviewCommand", OnVerfPreviewCommand));

            Commands.Add(new PageCommand("AddExDokCommand", OnAddExDokCommand));
            Commands.Add(new PageCommand<Guid>("OpenExDokCommand", OnOpenExDokCommand));
            Commands.Add(new PageCommand<Guid>("EditExDokCommand", OnEditExDokCommand));
            Commands.Add(new PageCommand<Guid>("DeleteExDokCommand", OnDeleteExDokCommand));

            Commands.Add(new PageCommand("RefreshVerfCommand", OnRefreshVerfCommand));
            Commands.Add(new PageCommand("RefreshExDokCommand", OnRefreshExDokCommand));
        }
        public PageCommand AddExDokCommand =>
            (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddExDokCommand");
        public PageCommand<Guid> OpenCommand =>
            (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand");
        public PageCommand<Guid> EditCommand =>
            (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand");
        public PageCommand<Guid> DeleteCommand =>
            (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand");
        public PageCommand VerfPreviewCommand =>
            (PageCommand)Commands.FirstOrDefault(x => x.Key == "VerfPreviewCommand");
        public PageCommand<Guid> OpenExDokCommand =>
            (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenExDokCommand");
        public PageCommand<Guid> EditExDokCommand =>
            (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditExDokCommand");
        public PageCommand<Guid> DeleteExDokCommand =>
            (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteExDokCommand");
        public PageCommand RefreshVerfCommand =>
            (PageCommand)Commands.FirstOrDefault(x => x.Key == "RefreshVerfCommand");
        public PageCommand RefreshExDokCommand =>
            (PageCommand)Commands.FirstOrDefault(x => x.Key == "RefreshExDokCommand");
        /// <summary>
        /// Only registered here; nothing in this class changes its state.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
        }
        public FeatureState ImportNewMediaFS =>
            FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS");

        /// <summary>
        /// The setter compares references, so assigning the same collection raises no notification.
        /// </summary>
        public ObservableCollection<VerfugungBO> VerfugungList
        {
            get
            {
                return _verfugungList;
            }
            protected set
            {
                if (value == VerfugungList)
                    return;

                _verfugungList = value;
                OnPropertyChanged("VerfugungList");
            }
        }

        public VerfugungBO CurrentVERFUGUNG
        {
            get
            {
                return _currentVERFUGUNG;
            }
            set
            {
                if (value == CurrentVERFUGUNG)
                    return;

                _currentVERFUGUNG = value;
                OnPropertyChanged("CurrentVERFUGUNG");
            }
        }

        public ObservableCollection<ExtDokumentBO> ExtDokumentList
        {
            get
            {
                return _extDokumentList;
            }
            protected set
            {
                if (value == ExtDokumentList)
                    return;

                _extDokumentList = value;
                OnPropertyChanged("ExtDokumentList");
            }
        }
        /// <summary>
        /// CollectionView which is bound to the UI.
        /// </summary>
        public CollectionView<ExtDokumentBO> FilteredExtDokumentList
        {
            get
            {
                // The view is built on the ExtDokumentList instance current at first access; later
                // changes to that collection's contents are what it shows.
                lock (_filteredExtDokumentList_lock)
                {
                    if (_filteredExtDokumentList == null)
                        _filteredExtDokumentList = new CollectionView<ExtDokumentBO>(ExtDokumentList);
                    return _filteredExtDokumentList;
                }
            }
        }
        public string FullTextSearch
        {
            get
            {
                return _fullTextSearch;
            }
            set
            {
                // Equal text is ignored, and so is any text set while Status is Loading; in that
                // case neither the notification nor the filter update happens.
                if (string.Equals(value, FullTextSearch) || this.Status == EnumViewLogicState.Loading)
                    return;
                _fullTextSearch = value;
                OnPropertyChanged("FullTextSearch");
                UpdateFilter();
            }
        }
        /// <summary>
        /// True once the content of every listed document is stored locally (the background fetch
        /// has finished); opening a document does nothing before.
        /// </summary>
        public bool HasContentInLocalDB => ExtDokumentList.All(x => x.HasContentInLocalDB);

        /// <summary>
        /// Besides the setter, RefreshExtDokuments can change this selection through the backing
        /// field, which raises no notification.
        /// </summary>
        public ExtDokumentBO CurrentEXTDOK
        {
            get
            {
                return _currentEXTDOK;
            }
            set
            {
                if (value == CurrentEXTDOK)
                    return;

                _currentEXTDOK = value;
                OnPropertyChanged("CurrentEXTDOK");
            }
        }

        /// <summary>
        /// Builds a case-insensitive substring filter over the category name, DokumentUrsprung and
        /// DokumentName, and sorts the view by DokumentDatum in reverse. For example, the search
        /// "ABC" is lowered to "abc" and matches a document named "Xabcy"; empty text matches every
        /// document.
        /// </summary>
        private void UpdateFilter()
        {
            Predicate<ExtDokumentBO> fulltextcond = null;
            // Lowered once here, so the predicate does not redo it for each document.
            var fulltextsearch = this.FullTextSearch?.ToLower();

            if (string.IsNullOrEmpty(FullTextSearch))
            {
                fulltextcond = (b) => true;
            }
            else
            {
                fulltextcond = (b) =>
                {
                    if (!string.IsNullOrEmpty(b.DokumentKategorieName) && b.DokumentKategorieName.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!string.IsNullOrEmpty(b.BO.DokumentUrsprung) && b.BO.DokumentUrsprung.ToLower().Contains(fulltextsearch))
                        return true;
                    if (!string.IsNullOrEmpty(b.BO.DokumentName) && b.BO.DokumentName.ToLower().Contains(fulltextsearch))
                        return true;
                    return false;
                };
            }

            // Filter needs to be set before OrderBy, else the orderby
            // has no effect.
            FilteredExtDokumentList.Filter = (b) => fulltextcond(b);
            // Together with Reverse = true, this shows the newest DokumentDatum first, the same
            // order that RefreshExtDokuments keeps in the source list.
            FilteredExtDokumentList.OrderBy = (b) => b.DokumentDatum;
            FilteredExtDokumentList.Reverse = true;
        }

        #region Commands

        // Open Current Item
        private void OnOpenCommand(Guid id)
        {
            // An unknown id does nothing; a known id becomes the selection and is passed to the
            // edit view without EditMode.
            var item = VerfugungList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            CurrentVERFUGUNG = item;

            NavigateToAsync("VERFDOC_EDIT", PrepareParams("VerfugungID", item.GlobalID));
        }
        /// <summary>
        /// An id that is not in the list (for example Guid.Empty) opens the edit view in create
        /// mode for the current BewohnerID; a known id opens that item with EditMode "1".
        /// </summary>
        public void OnEditCommand(Guid id)
        {
            var item = VerfugungList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
            {
                NavigateToAsync("VERFDOC_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
                return;
            }

            CurrentVERFUGUNG = item;

            NavigateToAsync("VERFDOC_EDIT", PrepareParams("VerfugungID", item.GlobalID, "EditMode", "1"));
        }
        /// <summary>
        /// Asks the view for a deletion remark and continues only if the user chose to. The record
        /// is then marked inactive, stamped with user and time, and written to the backend. It
        /// leaves the local list only after the write succeeded.
        /// </summary>
        private async void OnDeleteCommand(Guid id)
        {
            var item = VerfugungList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            var args = new BrowseLoschBemerkungArgs(String.Empty);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                // The remark has the form "<local time in G format> <Kuerzel2 of the user>
                // <entered remark>".
                item.BO.LoschBemerkung = $"{DateTimeOffset.Now.LocalDateTime:G} {Application.CurrentUser.BO.Kuerzel2} {args.Bemerkung}";

                var res = await Application.CoreBackend.WriteVerfugung(Application.CurrentAccount, Application.CurrentMandant,
                   item, null, null, null);
                if (res == null || res.HasError)
                    return;

                // Local, fake deletion
                VerfugungList.Remove(item);

                EnableDisable();
            }
        }
        /// <summary>
        /// Uses the first record that has an ExtDokumentID; the list is sorted newest first, so
        /// that is the newest such record. The document is fetched first for its name and then for
        /// its content. The content stream is disposed once LaunchFileAsync has finished.
        /// </summary>
        private async void OnVerfPreviewCommand()
        {
            var item = VerfugungList.FirstOrDefault(x => x.BO.ExtDokumentID.HasValue);
            if (item == null || !item.BO.ExtDokumentID.HasValue)
                return;

            var res = await Application.CoreBackend.GetExtDokument(Application.CurrentAccount, Application.CurrentMandant, item.BO.ExtDokumentID.Value);
            if (res == null || res.HasError)
                return;

            var res2 = await Application.CoreBackend.GetBinaryData(Application.CurrentAccount, Application.CurrentMandant,
                Application.CurrentUser, item.BO.ExtDokumentID.Value, EnumBinaryDataType.ExtDokument, false);
            if (!res2.HasError && res2.Payload != null)
            {
                await LaunchFileAsync(res.Payload.BO.DokumentName, res2.Payload);
                res2.Payload.Dispose();
            }
        }

        public void OnAddExDokCommand()
        {
            // The category is passed as the integer value of EnumDokumentKategorie.Verfuegung, so
            // a document created there belongs to this list.
            NavigateToAsync("EXTDOC_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1", "DokumentKategorie", ((int)EnumDokumentKategorie.Verfuegung).ToString()));
        }
        /// <summary>
        /// An unknown id does nothing; otherwise the document becomes the selection and opens with
        /// EditMode "1".
        /// </summary>
        public void OnEditExDokCommand(Guid id)
        {
            var item = ExtDokumentList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            CurrentEXTDOK = item;

            NavigateToAsync("EXTDOC_EDIT", PrepareParams("ExtDokumentID", item.GlobalID, "EditMode", "1"));
        }
        // Open Current Item
        public async void OnOpenExDokCommand(Guid id)
        {
            // The document becomes the selection even when it cannot be opened yet. Its content is
            // read with the last argument false and launched only when the read returned no error
            // and a payload.
            var item = ExtDokumentList.FirstOrDefault(x => x.GlobalID == id);


            if (item == null)
                return;

            CurrentEXTDOK = item;

            if (item.HasContentInLocalDB)
            {
                var res = await Application.CoreBackend.GetBinaryData(Application.CurrentAccount, Application.CurrentMandant,
                    Application.CurrentUser, item.GlobalID, EnumBinaryDataType.ExtDokument, false);
                if (!res.HasError && res.Payload != null)
                {
                    await LaunchFileAsync(item.BO.DokumentName, res.Payload);
                    res.Payload.Dispose();
                }
            }
        }

        /// <summary>
        /// Works like OnDeleteCommand, but for documents: a remark is asked for, the document is
        /// marked inactive and written, and it is removed locally only after a successful write.
        /// </summary>
        public async void OnDeleteExDokCommand(Guid id)
        {
            var item = ExtDokumentList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            var args = new BrowseLoschBemerkungArgs(String.Empty);
            await RequestViewAction(args);
            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                item.BO.LoschBemerkung = $"{DateTimeOffset.Now.LocalDateTime:G} {Application.CurrentUser.BO.Kuerzel2} {args.Bemerkung}";

                var res = await Application.CoreBackend.WriteExtDokument(Application.CurrentAccount, Application.CurrentMandant,
                   item, null, null);
                if (res == null || res.HasError)
                    return;

                // Local, fake deletion
                ExtDokumentList.Remove(item);

                EnableDisable();
            }
        }

        /// <summary>
        /// The refresh runs to completion before enabled states are updated, so they reflect the
        /// synced list.
        /// </summary>
        public async void OnRefreshVerfCommand()
        {
            await RefreshVerfugungs();
            EnableDisable();
        }
        public async void OnRefreshExDokCommand()
        {
            await RefreshExtDokuments();
            EnableDisable();
        }

        #endregion

        /// <summary>
        /// Recomputes every command and per-item flag. Going back is always disabled. Edit, delete
        /// and add need the Update or Insert right for ViewID and are off in emergency mode, and
        /// deleting a record also needs a non-empty list. Preview is enabled only when the first
        /// record has an ExtDokumentID. Refresh is off while any load or long action is running.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = false;

            OpenCommand.Enabled = true;
            EditCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Update && !Application.EmergencyMode;
            DeleteCommand.Enabled = VerfugungList.Count() > 0 && Application.CurrentUser.GetAccessRight(ViewID).Update && !Application.EmergencyMode;
            VerfPreviewCommand.Enabled = VerfugungList.FirstOrDefault()?.BO.ExtDokumentID != null;

            AddExDokCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Insert && !Application.EmergencyMode;
            OpenExDokCommand.Enabled = true;
            EditExDokCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Update && !Application.EmergencyMode;
            DeleteExDokCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Update && !Application.EmergencyMode;

            foreach (var b in ExtDokumentList)
            {
                // A document with BisDatum set cannot be edited even when the user has the Update
                // right; deleting it depends only on the command.
                b.EditEnabled = EditExDokCommand.Enabled && !b.BisDatum.HasValue;
                b.DeleteEnabled = DeleteExDokCommand.Enabled;
            }
            // HasContentInLocalDB is computed and has no setter, so this notification is the only
            // way the UI learns that background content fetches have finished.
            OnPropertyChanged(nameof(HasContentInLocalDB));

            RefreshVerfCommand.Enabled = !AsyncLoadingInProgress && !LongActionInProgress;
            RefreshExDokCommand.Enabled = !AsyncLoadingInProgress && !LongActionInProgress;
        }
    }
}
