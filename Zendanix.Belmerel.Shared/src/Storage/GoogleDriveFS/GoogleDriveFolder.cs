/*
 * Implements IStorageFolder over the Google Drive API, where a folder is an item with the folder
 * MIME type and its children name it in their parents. Every lookup by name lists all children
 * through ListAsync, which pages through the results, and then filters in memory, so each exists
 * check or lookup is a full listing. New items are created by CreateAsync, which posts metadata
 * and requires an id back, and every request goes through CallAsync, which
 * GoogleDriveFile.MoveAsync uses too. Each folder holds its parent object, and FullPath is rebuilt
 * from that chain on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.OAuth;

namespace Zendanix.Belmerel.Shared.Storage.GoogleDriveFS
{
    /// <summary>
    /// A Drive folder, addressed by its file id; names are looked up among the folder's children
    /// (Drive allows the same name twice, the first match wins). Every call goes to the Drive API
    /// through the FS's authenticated clients.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Foldername} - {FullPath}")]
    public class GoogleDriveFolder : IStorageFolder
    {
        /// <summary>
        /// Items with this MIME type are treated as folders; anything else counts as a file.
        /// </summary>
        internal const string FolderMimeType = "application/vnd.google-apps.folder";

        /// <summary>
        /// Null for the root; RenameAsync then skips the collision check, and FullPath ends its
        /// walk here.
        /// </summary>
        GoogleDriveFolder _parentFolder;

        public GoogleDriveFolder(GoogleDriveFS fs, GoogleDriveFolder parentfolder, string folderid, string foldername)
        {
            _parentFolder = parentfolder;
            FolderID = folderid;
            Foldername = foldername;
            FS = fs;
        }

        public GoogleDriveFS FS { get; set; }

        public string FolderID { get; protected set; }

        public string Foldername { get; protected set; }

        /// <summary>
        /// The names from the root down, joined by '\' (the root is named "\"): "\a\b".
        /// </summary>
        public string FullPath
        {
            // A root named "\" with a child "a" gives "" + "\" + "a" = "\a", and a child "b" of
            // that gives "\a\b". Since the path is recomputed on each read, a rename shows up in
            // the paths of descendants built from this object.
            get { return _parentFolder == null ? Foldername : _parentFolder.FullPath.TrimEnd('\\') + "\\" + Foldername; }
        }

        public async Task<GoogleDriveFolder> GetParentFolder()
        {
            return _parentFolder;
        }

        public async Task<GoogleDriveFile> GetFileAsync(string filename)
        {
            // Names are compared with ==, so the match is exact and case-sensitive.
            var entry = (await ListAsync()).FirstOrDefault(x => x.mimeType != FolderMimeType && x.name == filename);
            if (entry == null)
                throw new NotFoundException();
            // The returned object carries the Drive id, which later calls use instead of the name.
            return new GoogleDriveFile(FS, this, entry.id, entry.name);
        }

        public async Task<List<GoogleDriveFile>> GetFilesAsync()
        {
            return (await ListAsync()).Where(x => x.mimeType != FolderMimeType).Select(x => new GoogleDriveFile(FS, this, x.id, x.name)).ToList();
        }

        public async Task<GoogleDriveFolder> GetFolderAsync(string foldername)
        {
            var entry = (await ListAsync()).FirstOrDefault(x => x.mimeType == FolderMimeType && x.name == foldername);
            if (entry == null)
                throw new NotFoundException();
            return new GoogleDriveFolder(FS, this, entry.id, entry.name);
        }

        public async Task<List<GoogleDriveFolder>> GetFoldersAsync()
        {
            return (await ListAsync()).Where(x => x.mimeType == FolderMimeType).Select(x => new GoogleDriveFolder(FS, this, x.id, x.name)).ToList();
        }

        public async Task<bool> FolderExistsAsync(string foldername)
        {
            return (await ListAsync()).Any(x => x.mimeType == FolderMimeType && x.name == foldername);
        }

        public async Task<bool> FileExistsAsync(string filename)
        {
            return (await ListAsync()).Any(x => x.mimeType != FolderMimeType && x.name == filename);
        }

        public async Task<GoogleDriveFile> CreateFileAsync(string filename, CollisionOptions options)
        {
            if (await FileExistsAsync(filename))
            {
                switch (options)
                {
                    case CollisionOptions.ReturnIfExists:
                        // ReturnIfExists lists the folder a second time to get the existing file's
                        // id.
                        return await GetFileAsync(filename);
                    case CollisionOptions.FailIfExists:
                        throw new AlreadyExistsException();
                    case CollisionOptions.OverwriteIfExists:
                        // The old file is deleted and a new one is created below, so the result
                        // has a new id.
                        await (await GetFileAsync(filename)).DeleteAsync();
                        break;
                    case CollisionOptions.GenerateUniqueName:
                        filename = await StorageNames.GenerateUniqueNameAsync(filename, FileExistsAsync);
                        break;
                }
            }

            // No MIME type is set, so the item is created as a file in this folder, named filename
            // or the generated unique name.
            var rr = await CreateAsync(new FileRR() { name = filename, parents = new List<string>() { FolderID } });
            return new GoogleDriveFile(FS, this, rr.id, rr.name);
        }

        public async Task<GoogleDriveFolder> CreateFolderAsync(string newfoldername, CollisionOptions options)
        {
            if (await FolderExistsAsync(newfoldername))
            {
                switch (options)
                {
                    case CollisionOptions.ReturnIfExists:
                        return await GetFolderAsync(newfoldername);
                    case CollisionOptions.FailIfExists:
                        throw new AlreadyExistsException();
                    case CollisionOptions.OverwriteIfExists:
                        throw new StorageException("Not applicable for CreateFolderAsync.");
                    case CollisionOptions.GenerateUniqueName:
                        while (await FolderExistsAsync(newfoldername))
                            newfoldername += "_";
                        break;
                }
            }

            // The folder MIME type makes the new item a folder rather than a file.
            var rr = await CreateAsync(new FileRR() { name = newfoldername, mimeType = FolderMimeType, parents = new List<string>() { FolderID } });
            return new GoogleDriveFolder(FS, this, rr.id, rr.name);
        }

        public async Task DeleteAsync()
        {
            // Deletes by id with no cancellation.
            await CallAsync(() => FS.HttpClient.DeleteAsync("files/" + FolderID, default(System.Threading.CancellationToken)));
        }

        public async Task RenameAsync(string newname, CollisionOptions options)
        {
            if (options != CollisionOptions.FailIfExists && options != CollisionOptions.GenerateUniqueName)
                throw new ArgumentException("'options' can be only FailIfExists or GenerateUniqueName");

            // The root has no parent, so its new name is sent without any collision check.
            if (_parentFolder != null)
            {
                while (await _parentFolder.FolderExistsAsync(newname))
                {
                    if (options == CollisionOptions.FailIfExists)
                        throw new AlreadyExistsException();
                    newname += "_";
                }
            }

            // Only the name is patched; the folder keeps its id and its parent.
            await CallAsync(() => FS.HttpClient.PatchAsync("files/" + FolderID, FS.CreateJsonContent(new { name = newname }), null));
            Foldername = newname;
        }

        /// <summary>
        /// The folder's children that are not in the trash, following nextPageToken.
        /// </summary>
        async Task<List<FileRR>> ListAsync()
        {
            var entries = new List<FileRR>();
            // Single quotes in the id are escaped with a backslash so they stay inside the quoted
            // id, and then the whole query is URL-encoded; an id x gives "'x' in parents and
            // trashed = false".
            string query = Uri.EscapeDataString("'" + FolderID.Replace("'", "\\'") + "' in parents and trashed = false");
            string pagetoken = null;
            do
            {
                // CallAsync runs the lambda at once, so each request carries the token of the page
                // before, and the first request carries none. The fields list limits the reply to
                // the values this class reads.
                var response = await CallAsync(() => FS.HttpClient.GetAsync("files?q=" + query + "&fields=nextPageToken,files(id,name,mimeType,parents)"
                    + (pagetoken == null ? string.Empty : "&pageToken=" + Uri.EscapeDataString(pagetoken))));
                var rr = await response.Content.ReadAsJsonObject<FileListRR>();
                if (rr == null)
                    break;
                entries.AddRange(rr.files);
                pagetoken = rr.nextPageToken;
            }
            while (!string.IsNullOrEmpty(pagetoken));
            return entries;
        }

        async Task<FileRR> CreateAsync(FileRR rr)
        {
            var response = await CallAsync(() => FS.HttpClient.PostAsync("files", FS.CreateJsonContent(rr)));
            var created = await response.Content.ReadAsJsonObject<FileRR>();
            if (created == null || string.IsNullOrEmpty(created.id))
                throw new RemoteServiceException("The created item has no id.");
            return created;
        }

        /// <summary>
        /// Runs the request and turns a failure into the StorageException family (404 = not found).
        /// </summary>
        internal static async Task<HttpResponseMessage> CallAsync(Func<Task<HttpResponseMessage>> request)
        {
            HttpResponseMessage response;
            try
            {
                response = await request();
            }
            catch (Exception ex)
            {
                // An exception from the request itself becomes a StorageException carrying the
                // original as its inner exception.
                throw new StorageException(ex.Message, ex);
            }
            if (response.IsSuccessStatusCode)
                return response;
            if (response.StatusCode == HttpStatusCode.NotFound)
                throw new NotFoundException();
            // Any other unsuccessful status is reported with its code and reason phrase.
            throw new RemoteServiceException(String.Format("{0} - {1}", response.StatusCode, response.ReasonPhrase));
        }

        #region IStorageFolder Member

        async Task<IStorageFolder> IStorageFolder.GetParentFolder()
        {
            // The explicit interface members forward to the typed methods, and the list members
            // copy the results into lists of the interface type.
            return await GetParentFolder();
        }

        async Task<IStorageFile> IStorageFolder.GetFileAsync(string filename)
        {
            return await GetFileAsync(filename);
        }

        async Task<List<IStorageFile>> IStorageFolder.GetFilesAsync()
        {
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

        async Task<IStorageFile> IStorageFolder.CreateFileAsync(string filename, CollisionOptions options)
        {
            return await CreateFileAsync(filename, options);
        }

        async Task<IStorageFolder> IStorageFolder.CreateFolderAsync(string foldername, CollisionOptions options)
        {
            return await CreateFolderAsync(foldername, options);
        }

        #endregion
    }
}
