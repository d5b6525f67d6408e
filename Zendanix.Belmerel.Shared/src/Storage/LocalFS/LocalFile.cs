/*
 * Models a file on local disk as a parent folder plus a file name, and opens, deletes and moves it
 * with System.IO calls. Each path is rebuilt from the parent's FullPath and Filename when it is
 * used, so a move only has to replace those two fields. The MoveAsync overloads all end in the
 * string-path version, and I/O errors come back as StorageException.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.LocalFS
{
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Filename} - {FullPath}")]
    public class LocalFile : IStorageFile
    {
        /// <summary>
        /// Only the name part of filepath is kept, and the directory comes from parentfolder; for
        /// example, "C:\data\x.log" gives Filename "x.log".
        /// </summary>
        public LocalFile(LocalFolder parentfolder, string filepath)
        {
            _parentFolder = parentfolder;
            Filename = Path.GetFileName(filepath);
        }

        protected LocalFS FS { get; set; }
        protected LocalFolder _parentFolder;

        // Public members

        public async Task<LocalFolder> GetParentFolder()
        {
            return _parentFolder;
        }

        #region Explicit implementation of IStorageFile
        /// <summary>
        /// Only LocalFolder targets are accepted, because the move needs a local FullPath to
        /// combine with Filename.
        /// </summary>
        async Task IStorageFile.MoveAsync(IStorageFolder targetfolder)
        {
            if (targetfolder is LocalFolder)
                await this.MoveAsync((LocalFolder)targetfolder);
            else
                throw new ArgumentException("'targetfolder' must be LocalFolder type.");
        }
        async Task IStorageFile.MoveAsync(IStorageFolder targetfolder, CollisionOptions options)
        {
            if (targetfolder is LocalFolder)
                await this.MoveAsync((LocalFolder)targetfolder, options);
            else
                throw new ArgumentException("'targetfolder' must be LocalFolder type.");
        }
        async Task<IStorageFolder> IStorageFile.GetParentFolder()
        {
            return await this.GetParentFolder();
        }
        #endregion

        public string Filename { get; protected set; }
        public string FullPath { get { return System.IO.Path.Combine(_parentFolder.FullPath, Filename); } }

        /// <summary>
        /// There is no await, so the file opens synchronously, and a failure is stored in the
        /// returned task and thrown when that task is awaited.
        /// </summary>
        public async Task<Stream> OpenForReadingAsync()
        {
            try
            {
                return System.IO.File.OpenRead(System.IO.Path.Combine(_parentFolder.FullPath, this.Filename));
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }
        public async Task<Stream> OpenForWritingAsync()
        {
            try
            {
                // FileMode.Open requires the file to exist already and does not truncate it, so
                // writes start at offset 0 and overwrite the existing bytes in place.
                return System.IO.File.Open(System.IO.Path.Combine(_parentFolder.FullPath, this.Filename), System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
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
                System.IO.File.Delete(System.IO.Path.Combine(_parentFolder.FullPath, this.Filename));
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }

        }

        public async Task MoveAsync(LocalFolder targetfolder)
        {
            await this.MoveAsync(targetfolder, CollisionOptions.FailIfExists);
        }
        public async Task MoveAsync(LocalFolder targetfolder, CollisionOptions options)
        {
            // The file keeps its name in the new folder; for example, target "D:\out" with
            // Filename "a.txt" gives "D:\out\a.txt".
            await this.MoveAsync(System.IO.Path.Combine(targetfolder.FullPath, this.Filename), options);
        }
        public async Task MoveAsync(string targetpath)
        {
            await this.MoveAsync(targetpath, CollisionOptions.FailIfExists);
        }
        public async Task MoveAsync(string targetpath, CollisionOptions options)
        {
            try
            {
                if (System.IO.File.Exists(targetpath))
                {
                    // Any option not listed here skips the switch, so File.Move meets the existing
                    // file and its IOException is wrapped below.
                    switch (options)
                    {
                        case CollisionOptions.FailIfExists:
                            throw new AlreadyExistsException();
                        case CollisionOptions.OverwriteIfExists:
                            System.IO.File.Delete(targetpath);
                            break;
                        case CollisionOptions.GenerateUniqueName:
                            // Replaces the whole target path, so the name the file ends up with
                            // can differ from the one requested.
                            targetpath = LocalFS.GenerateUniqueFilename(targetpath);
                            break;
                        case CollisionOptions.ReturnIfExists:
                            throw new StorageException("'CollisionOptions.ReturnIfExists' and 'CollisionOptions.TruncateIfExists' not applicable for Move operation.");
                    }
                }
                System.IO.File.Move(this.FullPath, targetpath);
                // The file now lives in the target folder, under the name it was moved to.
                _parentFolder = new LocalFolder(System.IO.Path.GetDirectoryName(targetpath));
                Filename = System.IO.Path.GetFileName(targetpath);
            }
            catch (Exception ex)
            {
                // A StorageException raised above passes through unchanged instead of being
                // wrapped a second time.
                if (ex is StorageException)
                    throw;
                else
                    throw new StorageException(ex.Message, ex);
            }
        }
    }
}
