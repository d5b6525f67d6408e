/*
 * Represents one file inside a SambaFolder and turns file operations into calls on SambaFXProxy.
 * Each operation builds a backslash-separated share path from the file system's root path, the
 * parent folder's FullPath and the file name. It passes that path with the FS user name, password,
 * retry count and retry delay. Proxy failures come back wrapped in StorageException, and a
 * not-found failure on delete becomes NotFoundException. The explicit IStorageFile members accept
 * only a SambaFolder of the same FS and forward to the typed methods.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.Samba
{
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Filename} - {ParentFolder.Foldername} - {ParentFolder.AbsolutePath}")]
    public partial class SambaFile : IStorageFile
    {
        /// <summary>
        /// The parent folder, name and FS are stored as given and nothing is checked on the share,
        /// so the file need not exist yet.
        /// </summary>
        public SambaFile(SambaFS fs, SambaFolder parentfolder, string filename)
        {
            _parentFolder = parentfolder;
            Filename = filename;
            FS = fs;
        }
        public SambaFS FS {
            get;
            set;
        }
        /// <summary>
        /// No share access happens here; the stored parent comes back as an already completed task.
        /// </summary>
        public async Task<SambaFolder> GetParentFolder()
        {
            return _parentFolder;
        }
        public string Filename { 
            get; 
            protected set; 
        }
        public string FullPath {
            get {
                return System.IO.Path.Combine(_parentFolder.FullPath, Filename);
            }
        }
        public async Task<System.IO.Stream> OpenForReadingAsync()
        {
            try
            {
                // Trailing backslashes are trimmed at each join so an empty parent path adds no
                // extra separator: root "R\" with parent FullPath "" and Filename "a.txt" gives
                // "R\", then "R\a.txt".
                var input = await SambaFXProxy.GetInputStream(
                    (FS.RootFolderPath.TrimEnd('\\') + '\\' + _parentFolder.FullPath.TrimEnd('\\')).TrimEnd('\\') + '\\' + Filename,
                    FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay
                    );
                return input;
            }
            catch (Exception ex)
            {
                // Any proxy failure, whatever its type, reaches callers as StorageException with
                // the original as inner exception.
                throw new StorageException(ex.Message, ex);
            }
        }
        public async Task<System.IO.Stream> OpenForWritingAsync()
        {
            try
            {
                var output = await SambaFXProxy.GetOutputStream(
                    (FS.RootFolderPath.TrimEnd('\\') + '\\' + _parentFolder.FullPath.TrimEnd('\\')).TrimEnd('\\') + '\\' + Filename,
                    FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
                return output;
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }
        public async Task DeleteAsync()
        {
            try
            {
                await SambaFXProxy.Delete(
                    (FS.RootFolderPath.TrimEnd('\\') + '\\' + _parentFolder.FullPath.TrimEnd('\\')).TrimEnd('\\') + '\\' + Filename,
                    FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
            }
            catch (Exception ex)
            {
                // Not-found is detected by message text, so any error whose message contains
                // both "cannot" and "find" is reported as NotFoundException.
                if (ex.Message.Contains("cannot") && ex.Message.Contains("find"))
                    throw new NotFoundException();
                throw new StorageException(ex.Message, ex);
            }

        }
        /// <summary>
        /// The collision option defaults to FailIfExists.
        /// </summary>
        public async Task MoveAsync(SambaFolder targetfolder)
        {
            await MoveAsync(targetfolder, CollisionOptions.FailIfExists);
        }
        protected SambaFolder _parentFolder;

        #region IStorageFile Member

        async Task IStorageFile.MoveAsync(IStorageFolder targetfolder)
        {
            // FS is compared with ==, so a folder from another SambaFS instance, or any other
            // IStorageFolder type, is rejected with ArgumentException before any share access.
            if (targetfolder is SambaFolder && ((SambaFolder)targetfolder).FS == FS)
                await MoveAsync((SambaFolder)targetfolder, CollisionOptions.FailIfExists);
            else
                throw new ArgumentException("'targetfolder' must be SambaFolder type and must belong to the same FS.");
        }
        async Task IStorageFile.MoveAsync(IStorageFolder targetfolder, CollisionOptions options)
        {
            if (targetfolder is SambaFolder && ((SambaFolder)targetfolder).FS == FS)
                await MoveAsync((SambaFolder)targetfolder, options);
            else
                throw new ArgumentException("'targetfolder' must be SambaFolder type and must belong to the same FS.");
        }
        async Task<IStorageFolder> IStorageFile.GetParentFolder()
        {
            return await GetParentFolder();
        }

        #endregion

    }
}
