/*
 * Wraps a directory path and offers create, look up, list, delete and rename operations on it
 * through System.IO, returning LocalFolder and LocalFile objects that hold only paths. Nothing is
 * cached: each call checks the disk again, so objects may refer to entries that have since
 * disappeared. CollisionOptions decide what happens when a target name is taken, with LocalFS's
 * underscore helpers serving GenerateUniqueName. Failures surface as StorageException, but some
 * methods pass existing StorageException instances through while others wrap them again. The
 * explicit interface members forward to the typed methods and convert result types for
 * IStorageFolder callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.LocalFS
{
    using System.Diagnostics;

    [DebuggerDisplay("{GetType()} {FolderName} - {FullPath}")]
    public class LocalFolder : IStorageFolder
    {
        /// <summary>
        /// The path is stored as given, neither checked nor normalized; only RenameAsync changes it
        /// afterwards.
        /// </summary>
        public LocalFolder(string folderpath)
        {
            FullPath = folderpath;
        }

        /// <summary>
        /// Last segment after splitting on the platform separator, e.g. "/home/u/docs" gives
        /// "docs"; a path ending in a separator, such as the root "C:\", gives an empty string.
        /// </summary>
        public string Foldername
        {
            get { return FullPath.Split(System.IO.Path.DirectorySeparatorChar).LastOrDefault(); }
        }

        public string FullPath { get; protected set; }

        /// <summary>
        /// At a root GetDirectoryName yields null and GetFolderFromPath then returns null, so
        /// callers must handle a null parent.
        /// </summary>
        public async Task<LocalFolder> GetParentFolder()
        {
            return LocalFS.Current.GetFolderFromPath(System.IO.Path.GetDirectoryName(FullPath));
        }

        public async Task<LocalFile> CreateFileAsync(string newfilename, CollisionOptions options)
        {
            try
            {
                string path = System.IO.Path.Combine(FullPath, newfilename);

                if (System.IO.File.Exists(path))
                {
                    switch (options)
                    {
                        // File.Create below truncates the existing file, so overwriting leaves an
                        // empty file under the same name.
                        case CollisionOptions.OverwriteIfExists:
                            break;
                        case CollisionOptions.ReturnIfExists:
                            // Hands back the existing file without touching its contents.
                            return new LocalFile(this, newfilename);
                        case CollisionOptions.FailIfExists:
                            throw new AlreadyExistsException();
                        case CollisionOptions.GenerateUniqueName:
                            // The path becomes e.g. "notes_.txt", and the returned LocalFile takes
                            // that new name via GetFileName.
                            path = LocalFS.GenerateUniqueFilename(path);
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                }

                // Creates the empty file and releases the handle at once; 1000 is the buffer size.
                using (FileStream fs = System.IO.File.Create(path, 1000, System.IO.FileOptions.None))
                {
                    fs.Flush();
                    fs.Close();
                }


                return new LocalFile(this, System.IO.Path.GetFileName(path));

            }
            catch (Exception ex)
            {
                // Every exception, AlreadyExistsException included, is wrapped in a new
                // StorageException here, whereas CreateFolderAsync rethrows StorageException
                // instances unchanged.
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task<LocalFolder> CreateFolderAsync(string newfoldername, CollisionOptions options)
        {
            try
            {
                string path = System.IO.Path.Combine(FullPath, newfoldername);

                if (System.IO.Directory.Exists(path))
                {
                    switch (options)
                    {
                        case CollisionOptions.ReturnIfExists:
                            return new LocalFolder(path);
                        case CollisionOptions.FailIfExists:
                            throw new AlreadyExistsException();
                        case CollisionOptions.OverwriteIfExists:
                            // An existing folder cannot be replaced by creating it, so this option
                            // is refused.
                            throw new StorageException("Not applicable for CreateFolderAsync.");
                        case CollisionOptions.GenerateUniqueName:
                            path = LocalFS.GenerateUniqueFoldername(path);
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                }

                // CreateDirectory also creates any missing intermediate directories, e.g. for a
                // name like "a/b".
                System.IO.Directory.CreateDirectory(path);

                return new LocalFolder(path);
            }
            catch (Exception ex)
            {
                // StorageException instances thrown above reach the caller as they are instead of
                // being nested.
                if (ex is StorageException) throw;
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task<LocalFile> GetFileAsync(string filename)
        {
            try
            {
                // A missing file raises NotFoundException inside the try. It is rethrown as it is,
                // so callers can tell "absent" from other failures.
                if (!System.IO.File.Exists(System.IO.Path.Combine(FullPath, filename)))
                    throw new NotFoundException();

                return new LocalFile(this, filename);

            }
            catch (Exception ex)
            {
                if (ex is StorageException) throw;
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task<List<LocalFile>> GetFilesAsync()
        {
            try
            {
                List<LocalFile> files = new List<LocalFile>();
                // Lists only files directly in this folder, not those in subfolders.
                foreach (string file in System.IO.Directory.EnumerateFiles(FullPath))
                    files.Add(new LocalFile(this, System.IO.Path.Combine(FullPath, file)));
                return files;
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task<LocalFolder> GetFolderAsync(string foldername)
        {
            try
            {
                string folderpath = System.IO.Path.Combine(FullPath, foldername);

                if (!System.IO.Directory.Exists(folderpath))
                    throw new NotFoundException();

                return new LocalFolder(folderpath);

            }
            catch (Exception ex)
            {
                // Here a missing folder's NotFoundException is also wrapped in a new
                // StorageException, so callers find it as the inner exception.
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task<List<LocalFolder>> GetFoldersAsync()
        {
            try
            {
                List<LocalFolder> folders = new List<LocalFolder>();
                // Only immediate subdirectories are listed.
                foreach (string folder in System.IO.Directory.EnumerateDirectories(FullPath))
                    folders.Add(new LocalFolder(System.IO.Path.Combine(FullPath, folder)));
                return folders;
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task<bool> FolderExistsAsync(string foldername)
        {
            try
            {
                // Yields false, not an error, when the name is missing or names a file instead of
                // a folder.
                return System.IO.Directory.Exists(System.IO.Path.Combine(FullPath, foldername));
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task<bool> FileExistsAsync(string filename)
        {
            try
            {
                // Likewise false when the name is missing or names a folder.
                return System.IO.File.Exists(System.IO.Path.Combine(FullPath, filename));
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
                // Non-recursive delete: a folder still holding files or subfolders fails with
                // IOException, surfaced as StorageException.
                System.IO.Directory.Delete(FullPath);
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task RenameAsync(string newname, CollisionOptions options)
        {
            // Checked before the try so a bad option reaches the caller as ArgumentException
            // rather than wrapped.
            if (options != CollisionOptions.FailIfExists && options != CollisionOptions.GenerateUniqueName)
                throw new ArgumentException("'options' can be only FailIfExists or GenerateUniqueName");

            try
            {
                // The new name stays in the same parent directory; only the last path segment
                // changes.
                string newfolderpath = System.IO.Path.Combine (System.IO.Path.GetDirectoryName(FullPath), newname);

                if (System.IO.Directory.Exists(newfolderpath))
                {
                    switch (options)
                    {
                        case CollisionOptions.FailIfExists:
                            throw new AlreadyExistsException();
                        case CollisionOptions.GenerateUniqueName:
                            newfolderpath = LocalFS.GenerateUniqueFoldername(newfolderpath);
                            break;
                        default:
                            throw new NotImplementedException("'options' can be only FailIfExists or GenerateUniqueName");

                    }
                }

                // Moved before FullPath is updated, so a failed move leaves this object pointing
                // at the old path.
                System.IO.Directory.Move(FullPath, newfolderpath);

                // Other LocalFolder objects built from the old path keep the stale path.
                this.FullPath = newfolderpath;
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }

        async Task<IStorageFile> IStorageFolder.CreateFileAsync(string filename, CollisionOptions options)
        {
            return await CreateFileAsync(filename, options);
        }

        async Task<IStorageFolder> IStorageFolder.CreateFolderAsync(string newfoldername, CollisionOptions options)
        {
            return await CreateFolderAsync(newfoldername, options);
        }

        async Task<IStorageFolder> IStorageFolder.GetParentFolder()
        {
            return await GetParentFolder();
        }

        async Task<IStorageFile> IStorageFolder.GetFileAsync(string filename)
        {
            return await GetFileAsync(filename);
        }

        async Task<List<IStorageFile>> IStorageFolder.GetFilesAsync()
        {
            // Copied into a new list because a List<LocalFile> is not a List<IStorageFile>;
            // generic lists are not covariant.
            return new List<IStorageFile>(await GetFilesAsync());
        }

        async Task<IStorageFolder> IStorageFolder.GetFolderAsync(string foldername)
        {
            return await GetFolderAsync(foldername);
        }

        async Task<List<IStorageFolder>> IStorageFolder.GetFoldersAsync()
        {
            return new List<IStorageFolder>(await GetFoldersAsync());
        }
    }
}
