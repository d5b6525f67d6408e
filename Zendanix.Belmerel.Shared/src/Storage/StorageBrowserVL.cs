/*
 * Drives a storage browser page that runs in one of three modes: open a file, save under a file
 * name, or select a folder. The starting folder arrives through CommunicationBag, and the mode and
 * default extension arrive through page parameters. The chosen file or folder goes back through
 * CommunicationBag when saving succeeds. StorageItemsList shows the current folder's subfolders,
 * then its files, and RefreshFileList reloads it when the folder changes or a refresh is asked
 * for. Changes to the folder, selection or file name re-run EnableDisable, so command and feature
 * states follow the mode and selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace Zendanix.Belmerel.Shared.Storage
{
    public class StorageBrowserVL : ViewLogicBase
    {
        public StorageBrowserVL()
        {
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // The bag is read as the start folder and then cleared, and OnSaveDataAsync later puts
            // the result into it. A bag holding anything but an IStorageFolder yields null here,
            // which OnNavigatedTo rejects.
            CurrentFolder = CommunicationBag as IStorageFolder;
            CommunicationBag = null;

            // A value that does not convert leaves BrowseMode as Unknown, which OnNavigatedTo
            // rejects.
            var browsemode = Parameters["BrowseMode"].ToEnum<BrowseModeEnum>();
            if (browsemode.HasValue)
                BrowseMode = browsemode.Value;
            else
                BrowseMode = BrowseModeEnum.Unknown;

            DefaultExtension = Parameters["DefaultExtension"];
            try
            {
                // A listing failure is shown to the user instead of failing the load, and the list
                // keeps whatever was added before the failure.
                await RefreshFileList();
            }
            catch (Exception ex)
            {
                await ShowMessageBoxAsync(ex.Message, string.Empty, MessageButton.Close);
            }
        }
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // A missing start folder or an unusable BrowseMode becomes an exception at navigation
            // time.
            if (CurrentFolder == null)
                throw new InvalidOperationException("Set CommunicationBag to initial folder.");
            if (BrowseMode == BrowseModeEnum.Unknown)
                throw new InvalidOperationException("Set parameter 'BrowseMode' to Zendanix.Belmerel.Shared.Storage.StorageBrowserVL.BrowseMode.XXXX.GetStringValue().");
        }
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
                return false;

            // Each mode checks only what its result needs; returning false after a message refuses
            // the selection.
            switch (BrowseMode)
            {
                case BrowseModeEnum.FolderSelect:
                    if (!(CurrentStorageItem is IStorageFolder))
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("SelectFolder", "Select folder please."), string.Empty, MessageButton.Close);
                        return false;
                    }
                    break;
                case BrowseModeEnum.FileOpen:
                    if (!(CurrentStorageItem is IStorageFile))
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("SelectFile", "Select file please."), string.Empty, MessageButton.Close);
                        return false;
                    }
                    break;
                case BrowseModeEnum.FileSaveAs:
                    // An empty name is refused before any extension is added.
                    if (string.IsNullOrEmpty(Filename))
                    {
                        await ShowMessageBoxAsync(GetStringTranslation("EnterFilename", "Enter filename please."), string.Empty, MessageButton.Close);
                        return false;
                    }
                    // DefaultExtension is appended as-is, so it must carry its own dot, and the
                    // check ignores case: with ".txt", "report" becomes "report.txt" and
                    // "REPORT.TXT" stays unchanged.
                    if (!string.IsNullOrEmpty(DefaultExtension) && !Filename.ToLower().EndsWith(DefaultExtension.ToLower()))
                        Filename = Filename + DefaultExtension;

                    try
                    {
                        // A found file means an overwrite and needs a Yes. A NotFoundException
                        // means the name is new and verification passes. Any other error rejects
                        // the name silently.
                        var file = await CurrentFolder.GetFileAsync(Filename);
                        if (await ShowMessageBoxAsync(GetStringTranslation("OverwriteFile", "File already exists. Overwrite?"), string.Empty, MessageButton.YesNo) != MessageResult.Yes)
                            return false;
                    }
                    catch (NotFoundException)
                    {
                    }
                    catch { 
                        return false;
                    }
                    break;
             }
            return true;
        }
        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
                return false;

            switch (BrowseMode)
            {
                case BrowseModeEnum.FolderSelect:
                    // FolderSelect and FileOpen hand back the selected list item unchanged.
                    CommunicationBag = CurrentStorageItem;
                    break;
                case BrowseModeEnum.FileOpen:
                    CommunicationBag = CurrentStorageItem;
                    break;
                case BrowseModeEnum.FileSaveAs:
                    try
                    {
                        // Overwriting was confirmed in OnVerifyDataAsync, so an existing file is
                        // emptied and the caller writes it anew.
                        CommunicationBag = await CurrentFolder.CreateFileAsync(Filename, CollisionOptions.OverwriteIfExists);
                    }
                    catch {
                        // A failed create rejects the save without a message.
                        return false;
                    }
                   break;
            }
            return true;

        }
        /// <summary>
        /// Only base state is kept; the folder, selection and file name are not stored.
        /// </summary>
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
            // Both parameters start empty and are read in OnLoadDataAsync.
            Parameters.Add("BrowseMode", string.Empty);
            Parameters.Add("DefaultExtension", string.Empty);
        }

        #region Implement Commands

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            // These keys must match the lookups in the command properties below, since First
            // throws when no entry has the key.
            Commands.Add(new PageCommand("UpCommand", OnUpCommand));
            Commands.Add(new PageCommand("DownCommand", OnDownCommand));
            Commands.Add(new PageCommand("RefreshListCommand", OnRefreshListCommand));
            Commands.Add(new PageCommand<string>("CreateFolderCommand", OnCreateFolderCommand));
            Commands.Add(new PageCommand("DeleteFolderCommand", OnDeleteFolderCommand));
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
        }
        public PageCommand UpCommand {
            // Each property looks its command up by key on every read, so it returns the entry
            // registered in OnInitializeCommands.
            get { return (PageCommand)Commands.First(x => x.Key == "UpCommand"); }
        }
        public PageCommand DownCommand {
            get { return (PageCommand)Commands.First(x => x.Key == "DownCommand"); }
        }
        public PageCommand RefreshListCommand {
            get { return (PageCommand)Commands.First(x => x.Key == "RefreshListCommand"); }
        }
        public PageCommand<string> CreateFolderCommand {
            get { return (PageCommand<string>)Commands.First(x => x.Key == "CreateFolderCommand"); }
        }
        public PageCommand DeleteFolderCommand {
            get { return (PageCommand)Commands.First(x => x.Key == "DeleteFolderCommand"); }
        }
        public PageCommand SaveCommand {
            get { return (PageCommand)Commands.First(x => x.Key == "SaveCommand"); }
        }
        private void OnCancelCommand()
        {
#pragma warning disable CS4014
            NavigateBackAsync();
#pragma warning restore CS4014
        }
        private async void OnUpCommand()
        {
            try
            {
                // At the top of the chain GetParentFolder gives null, and the view stays on the
                // current folder.
                var parentfolder = await CurrentFolder?.GetParentFolder();
                if (parentfolder != null)
                {
                    // The CurrentFolder setter already runs EnableDisable; it runs again after the
                    // list is reloaded.
                    CurrentFolder = parentfolder;
                    await RefreshFileList();
                    EnableDisable();
                }
            }
            catch (StorageException ex)
            {
                await ShowMessageBoxAsync(ex.Message, string.Empty, MessageButton.Close);
            }

        }
        private async void OnDownCommand()
        {
            try
            {
                // Only a selected folder can be entered; a selected file does nothing.
                if (!(CurrentStorageItem is IStorageFolder))
                    return;

                CurrentFolder = CurrentStorageItem as IStorageFolder;
                await RefreshFileList();
            }
            catch (StorageException ex)
            {
                await ShowMessageBoxAsync(ex.Message, string.Empty, MessageButton.Close);
            }
            // EnableDisable runs after a failure too, so command states match whatever the list
            // now holds.
            EnableDisable();
        }
        private async void OnRefreshListCommand()
        {
            try
            {
                await RefreshFileList();
            }
            catch(StorageException ex)
            {
                await ShowMessageBoxAsync(ex.Message, string.Empty, MessageButton.Close);
            }
            EnableDisable();
        }
        private async void OnCreateFolderCommand(string foldername)
        {
            try
            {
                // FailIfExists turns an existing name into an error shown below rather than a
                // second list entry for the same folder.
                var newfolder = await CurrentFolder.CreateFolderAsync(foldername, CollisionOptions.FailIfExists);
                // The new folder is appended at the end, not in sorted position, and stays the
                // selection until the next refresh re-sorts the list.
                StorageItemsList.Add(newfolder);
                CurrentStorageItem = newfolder;
            }
            catch (Exception ex)
            {
                // Any failure, including AlreadyExistsException, is shown with the translated
                // prefix followed by the exception message.
                await ShowMessageBoxAsync(GetStringTranslation("CouldNotCreateFolder", "Folder could not be created.") + " - " + ex.Message, string.Empty, MessageButton.Close);
            }
            EnableDisable();
        }
        private async void OnDeleteFolderCommand()
        {
            // Only folders can be deleted here; a selected file or no selection does nothing.
            var folder = CurrentStorageItem as IStorageFolder;
            if (folder == null)
                return;
            // Deletion needs an explicit Yes; any other answer leaves the folder in place.
            if (await ShowMessageBoxAsync(GetStringTranslation("ReallyDeleteFolder", "Really delete?"), string.Empty, MessageButton.YesNo) != MessageResult.Yes)
                return;

            try
            {
                await folder.DeleteAsync();
                // The item leaves the list only after the share delete succeeds.
                StorageItemsList.Remove(folder);
            }
            catch (Exception ex)
            {
                await ShowMessageBoxAsync(GetStringTranslation("CouldNotDeleteFolder", "Folder could not be deleted.") + " - " + ex.Message, string.Empty, MessageButton.Close);
            }
            EnableDisable();
        }
        private async void OnSaveCommand()
        {
            // Navigation back happens only when saving succeeds, and it is started without waiting
            // for it.
            if (await SaveDataAsync())
#pragma warning disable CS4014
                NavigateBackAsync();
#pragma warning restore CS4014

        }
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Every command is disabled while LongActionInProgress is set.
            GoBackCommand.Enabled = !LongActionInProgress;
            UpCommand.Enabled = !LongActionInProgress;
            DownCommand.Enabled = (CurrentStorageItem is IStorageFolder) && !LongActionInProgress;
            // Refresh is offered only in FolderSelect mode.
            RefreshListCommand.Enabled = ((BrowseMode == BrowseModeEnum.FolderSelect)) && !LongActionInProgress;
            CreateFolderCommand.Enabled = ((BrowseMode == BrowseModeEnum.FileSaveAs) || (BrowseMode == BrowseModeEnum.FolderSelect)) && !LongActionInProgress;
            DeleteFolderCommand.Enabled = ((CurrentStorageItem is IStorageFolder) && ((BrowseMode == BrowseModeEnum.FileSaveAs) || (BrowseMode == BrowseModeEnum.FolderSelect))) && !LongActionInProgress;
            // Save needs a folder selected in FolderSelect, a file selected in FileOpen, or a
            // non-empty Filename in FileSaveAs. For example, FileOpen with a folder selected
            // leaves it disabled.
            SaveCommand.Enabled = ((BrowseMode == BrowseModeEnum.FolderSelect) && (CurrentStorageItem != null && CurrentStorageItem is IStorageFolder) || (BrowseMode == BrowseModeEnum.FileOpen && CurrentStorageItem != null && CurrentStorageItem is IStorageFile) || (BrowseMode == BrowseModeEnum.FileSaveAs && !string.IsNullOrEmpty(Filename))) && !LongActionInProgress;
            // The file name box appears only in FileSaveAs; the create and delete folder features
            // appear in FileSaveAs and FolderSelect and are enabled exactly when their commands
            // are.
            FilenameFS.Visible = BrowseMode == BrowseModeEnum.FileSaveAs;
            FilenameFS.Enabled = BrowseMode == BrowseModeEnum.FileSaveAs;
            CreateFolderFS.Visible = ((BrowseMode == BrowseModeEnum.FileSaveAs) || (BrowseMode == BrowseModeEnum.FolderSelect));
            CreateFolderFS.Enabled = CreateFolderCommand.Enabled;
            DeleteFolderFS.Visible = ((BrowseMode == BrowseModeEnum.FileSaveAs) || (BrowseMode == BrowseModeEnum.FolderSelect));
            DeleteFolderFS.Enabled = DeleteFolderCommand.Enabled;
        }
        #endregion
        #region Implement FeatureStates
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            // These names must match the FeatureName lookups in the properties below.
            FeatureStates.Add(new FeatureState("DeleteFolderFS"));
            FeatureStates.Add(new FeatureState("CreateFolderFS"));
            FeatureStates.Add(new FeatureState("FilenameFS"));
        }
        public FeatureState DeleteFolderFS
        {
            get { return FeatureStates.First(x => x.FeatureName == "DeleteFolderFS"); }
        }
        public FeatureState CreateFolderFS
        {
            get { return FeatureStates.First(x => x.FeatureName == "CreateFolderFS"); }
        }
        public FeatureState FilenameFS
        {
            get { return FeatureStates.First(x => x.FeatureName == "FilenameFS"); }
        }
        #endregion

        #region Properties

        private IStorageFolder _currentFolder;
        /// <summary>
        /// Items are typed as object because folders and files share the one list.
        /// </summary>
        private ObservableCollection<object> _storageItems = new ObservableCollection<object>();
        private object _currentStorageItem;
        private string _fileName;

        public ObservableCollection<object> StorageItemsList {
            get { return _storageItems; } 
        }
        public IStorageFolder CurrentFolder {
            get { return _currentFolder; }
            set {
                // The setters return early on an equal value, so no change notification or
                // EnableDisable runs for it.
                if (value == _currentFolder)
                    return;
                _currentFolder = value;
                OnPropertyChanged("CurrentFolder");
                EnableDisable();
            }
        }
        public object CurrentStorageItem {
            get { return _currentStorageItem; }
            set {
                if (value == _currentStorageItem)
                    return ;
                _currentStorageItem = value;
                OnPropertyChanged("CurrentStorageItem");
                EnableDisable();
            }
        }
        public string Filename {
            get { return _fileName; }
            set {
                if (value == _fileName)
                    return; 
                _fileName = value;
                OnPropertyChanged("Filename");
                EnableDisable();
            }
        }
        public BrowseModeEnum BrowseMode {
            get { return _browseMode; }
            set {
                if (value == _browseMode)
                    return;
                _browseMode = value;
                // BrowseMode and DefaultExtension do not call EnableDisable, unlike the other
                // setters.
                OnPropertyChanged("BrowseMode");
            }
        }
        private BrowseModeEnum _browseMode;
        public string DefaultExtension {
            get { return _defaultExtension; }
            set {
                if (value == _defaultExtension)
                    return;
                _defaultExtension = value;
                OnPropertyChanged("DefaultExtension");
            }
        }
        private string _defaultExtension;

        private async Task RefreshFileList()
        {
            // The list is cleared before the share calls, so a failure leaves it empty or holding
            // only the folders.
            StorageItemsList.Clear();

            if (CurrentFolder != null)
            {
                // Subfolders come first, then files, each sorted by name with the default string
                // comparer.
                foreach (var fsf in (await CurrentFolder.GetFoldersAsync()).OrderBy(x => x.Foldername))
                    StorageItemsList.Add(fsf);
                foreach (var fsf in (await CurrentFolder.GetFilesAsync()).OrderBy(x => x.Filename))
                    StorageItemsList.Add(fsf);
            }
        }
        #endregion

        #region Implement Types
        public enum BrowseModeEnum
        {
            [StringValue("FileOpen")] FileOpen = 0,
            [StringValue("FileSaveAs")] FileSaveAs = 1,
            [StringValue("FolderSelect")] FolderSelect = 2,
            /// <summary>
            /// Unknown has no StringValue and serves as the fallback when the BrowseMode parameter
            /// does not convert.
            /// </summary>
            Unknown = 3
        };
        #endregion

    }
}
