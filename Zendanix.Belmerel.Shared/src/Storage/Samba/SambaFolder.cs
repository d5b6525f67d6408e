/*
 * Represents a folder on a share as a node in a chain of parent links, and maps create, list,
 * look-up, delete and rename to SambaFXProxy calls. FullPath is rebuilt on every read by walking
 * the parent chain. Every share path joins FS.RootFolderPath, that path and the item name with
 * backslashes. Collision handling follows CollisionOptions, and "already exists" and "cannot find"
 * failures are recognised by the words in the exception message. Returned files and folders are
 * new handle objects that share this folder's FS and name this folder as parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.Samba
{
    [System.Diagnostics.DebuggerDisplay("{GetType()} {ParentFolder.Foldername} - {ParentFolder.AbsolutePath}")]
    public class SambaFolder : IStorageFolder 
    {   
        /// <summary>
        /// No share access happens here; a null parent marks the top of the chain, which FullPath
        /// and GetParentFolder rely on.
        /// </summary>
        public SambaFolder(SambaFS fs, SambaFolder parentfolder, string foldername)
        {
            _parentFolder = parentfolder;
            Foldername = foldername;
            FS = fs;
        }
        public SambaFS FS {
            get;
            set;
        }
        public async Task<SambaFolder> GetParentFolder()
        {
            return _parentFolder;
        }
        public string Foldername { 
            get; 
            protected set; 
        }
        public string FullPath {
            get {
                // The stack reverses the child-to-root walk so names are appended root first.
                Stack<string> names = new Stack<string>();
                SambaFolder current = this;
                do
                {
                    names.Push(current.Foldername);
                    current = current._parentFolder;
                }
                while (current != null);

                StringBuilder fullpath = new StringBuilder();
                while (names.Count > 0)
                {
                    var name = names.Pop();
                    // A folder named "\" is appended bare so it does not become a doubled
                    // separator.
                    if (name == "\\")
                        fullpath.Append(name);
                    else
                        fullpath.Append(name + "\\");
                }
                var sfullpath = fullpath.ToString();
                // Every name adds at least one character, so the string is never empty here.
                // Trace: root "\" with child "docs" and grandchild "img" gives "\docs\img\", then
                // "\docs\img"; a root named "\" on its own gives an empty string.
                return sfullpath.Substring(0, sfullpath.Length - 1);   //remove last char '\\'
            }
        }
        public async Task<SambaFile> CreateFileAsync(string filename, CollisionOptions options)
        {
            // StorageNames.GenerateUniqueNameAsync gets FileExistsAsync as its existence check, so
            // each check lists the whole folder.
            if (options == CollisionOptions.GenerateUniqueName)
                filename = await StorageNames.GenerateUniqueNameAsync(filename, FileExistsAsync);
            // FullPath is trimmed at both ends before the join: with root "R" and FullPath
            // "\docs", the path becomes "R\docs", then "R\docs\a.txt".
            var filepath = FS.RootFolderPath.TrimEnd('\\') + '\\' + FullPath.Trim('\\');
            filepath = filepath.TrimEnd('\\') + '\\' + filename;

            try
            {
                try
                {
                    // Only OverwriteIfExists deletes first; a delete that fails with a not-found
                    // message means there is nothing to overwrite and is ignored.
                    if (options == CollisionOptions.OverwriteIfExists)
                        await SambaFXProxy.Delete(filepath, FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
                }
                catch (Exception exc)
                {
                    // A rethrown error goes to the outer catch and is wrapped in StorageException
                    // there.
                    if (!(exc.Message.Contains("cannot") && exc.Message.Contains("find")))
                        throw;    // different error than not found
                }
                await SambaFXProxy.CreateFile(filepath, FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
            }
            catch (Exception ex) {
                // An "already exists" failure throws only for FailIfExists. ReturnIfExists falls
                // through and returns a handle to the existing file.
                if (ex.Message.Contains("exists") && ex.Message.Contains("already")) { 
                    if(options == CollisionOptions.FailIfExists )
                        throw new AlreadyExistsException();
                }
                else
                {
                    throw new StorageException(ex.Message, ex);
                }
            }

            // Reached on success, and on an already-exists failure under any option other than
            // FailIfExists.
            return new SambaFile(FS, this, filename);
        }
        public async Task<SambaFolder> CreateFolderAsync(string newfoldername, CollisionOptions options)
        {
            // Folders get unique names by appending underscores: if "new" and "new_" exist,
            // "new__" is used. Every round lists all subfolders again.
            if (options == CollisionOptions.GenerateUniqueName)
                while (await FolderExistsAsync(newfoldername))
                    newfoldername += "_";
            var filepath = FS.RootFolderPath.TrimEnd('\\') + '\\' + FullPath.Trim('\\');
            filepath = filepath.TrimEnd('\\') + '\\' + newfoldername;
            try
            {
                await SambaFXProxy.CreateFolder(filepath, FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
            }
            catch (Exception ex)
            {
                // OverwriteIfExists does not delete a folder here; like every option other than
                // FailIfExists, it ends up returning a handle to the existing folder.
                if (ex.Message.Contains("exists") && ex.Message.Contains("already"))
                {
                    if (options == CollisionOptions.FailIfExists)
                        throw new AlreadyExistsException();
                }
                else
                    throw new StorageException(ex.Message, ex);
            }
            return new SambaFolder(FS, this, newfoldername);
        }
        public async Task<SambaFile> GetFileAsync(string filename)
        {
            try
            {
                // The proxy receives the folder path and the name separately and returns a name;
                // that returned name, not the argument, is stored in the handle. A null or empty
                // result counts as not found.
                filename = await SambaFXProxy.GetFile(FS.RootFolderPath.TrimEnd('\\') + '\\' + FullPath.Trim('\\'), filename, FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
                if (!string.IsNullOrEmpty(filename))
                    return new SambaFile(FS, this, filename);
                throw new NotFoundException();
            }
            catch (Exception ex)
            {
                // NotFoundException is thrown inside this try, so it is let through here instead
                // of being wrapped.
                if (ex is NotFoundException)
                    throw;
                throw new StorageException(ex.Message, ex);
            }
        }
        public async Task<List<SambaFile>> GetFilesAsync()
        {
            try {
                var files = new List<SambaFile>();
                // Each returned name becomes a handle with this folder as parent; any failure,
                // including a listing error, surfaces as StorageException.
                var names = await SambaFXProxy.GetFiles(FS.RootFolderPath.TrimEnd('\\') + '\\' + FullPath.Trim('\\'), FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
                foreach (var name in names)
                {
                    var file = new SambaFile(FS, this, name);
                    files.Add(file);
                }

                return files;           
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }          
        }
        public async Task<SambaFolder> GetFolderAsync(string foldername)
        {
            try
            {
                // Same lookup pattern as GetFileAsync; RenameAsync depends on a missing folder
                // raising NotFoundException rather than returning null.
                foldername = await SambaFXProxy.GetFolder(FS.RootFolderPath.TrimEnd('\\') + '\\' + FullPath.Trim('\\'), foldername, FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
                if (!string.IsNullOrEmpty(foldername))
                    return new SambaFolder(FS, this, foldername);
                throw new NotFoundException();
            }
            catch (Exception ex)
            {
                if (ex is NotFoundException)
                    throw;
                throw new StorageException(ex.Message, ex);
            }
        }
        public async Task<List<SambaFolder>> GetFoldersAsync()
        {
            try
            {
                var folders = new List<SambaFolder>();
                var names = await SambaFXProxy.GetFolders(FS.RootFolderPath.TrimEnd('\\') + '\\' + FullPath.Trim('\\'), FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
                foreach (var name in names)
                {
                    var folder = new SambaFolder(FS, this, name);
                    folders.Add(folder);
                }

                return folders;
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }
        public async Task<bool> FolderExistsAsync(string foldername)
        {
            // Lists every subfolder and compares names with ==, which is ordinal and
            // case-sensitive; a listing failure throws StorageException instead of returning
            // false.
            return (await GetFoldersAsync()).FirstOrDefault(x => x.Foldername == foldername) != null;
        }
        public async Task<bool> FileExistsAsync(string filename)
        {
            return (await GetFilesAsync()).FirstOrDefault(x => x.Filename == filename) != null;
        }
        public async Task DeleteAsync()
        {
            try
            {
                // The path is built from the parent's FullPath plus this folder's name, ending in
                // a backslash.
                await SambaFXProxy.Delete(
                    (FS.RootFolderPath.TrimEnd('\\') + '\\' + _parentFolder.FullPath.TrimEnd('\\')).TrimEnd('\\') + '\\' + Foldername + '\\',    
                    FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("cannot") && ex.Message.Contains("find"))
                    throw new NotFoundException();
                throw new StorageException(ex.Message, ex);
            }
        }
        public async Task RenameAsync(string newfoldername, CollisionOptions options)
        {
            // The old full path is fixed before any renaming so it names the folder as it still is
            // on the share.
            var filepath = FS.RootFolderPath.TrimEnd('\\') + '\\' + FullPath.Trim('\\');
            try
            {
                // GetFolderAsync never returns null. A free name shows up as NotFoundException,
                // caught by the empty handler below. That is also how the underscore loop ends,
                // with newfoldername holding the first unused name.
                var folder = await (await GetParentFolder()).GetFolderAsync(newfoldername);
                if (folder != null && options == CollisionOptions.GenerateUniqueName)
                {  // generate unique name
                    do
                    {
                        newfoldername += "_";
                        folder = await (await GetParentFolder()).GetFolderAsync(newfoldername);
                    }
                    while (folder != null);
                }
                else if (folder != null)
                    throw new AlreadyExistsException();
            }
            catch (NotFoundException) { }

            // The new path keeps every segment of the old one except the first and the last. For
            // "\\host\share\docs\img", the split gives "", "", "host", "share", "docs", "img";
            // rejoining indexes 1 to 4 gives "\\host\share\docs", then "\\host\share\docs\new".
            var sparts = filepath.Split('\\');
            var newfolderpath = string.Empty;
            for (int i = 1; i < sparts.Length - 1; i++)
                newfolderpath += "\\" + sparts[i];
            newfolderpath = newfolderpath + '\\' + newfoldername;
            try
            {
                await SambaFXProxy.RenameFolder(filepath, newfolderpath, FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
                // Foldername changes only after the share rename succeeds, so a failure leaves the
                // handle naming the old folder; FullPath of this folder and of its children
                // derives from it.
                Foldername = newfoldername;
            }
            catch (Exception ex)
            {
                // Only FailIfExists turns an already-exists failure into AlreadyExistsException;
                // other options get StorageException.
                if (ex.Message.Contains("exists") && ex.Message.Contains("already"))
                {
                    if (options == CollisionOptions.FailIfExists)
                        throw new AlreadyExistsException();
                    else
                        throw new StorageException(ex.Message, ex);
                }
                else
                    throw new StorageException(ex.Message, ex);
            }

        }
        protected SambaFolder _parentFolder;


        #region IStorageFolder Member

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
            // The typed list is copied into a new list of the interface type.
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
        #endregion
    }
}
