/*
 * Implements IStorageFolder over the Dropbox HTTP API: a folder object holds only its path and
 * parent, and every query or change is a POST through the FS clients. Name lookups go through
 * GetMetadataAsync, which turns a missing entry into null, and listings go through ListAsync,
 * which follows the cursor. Every request passes through CallAsync, which wraps transport errors
 * and maps error bodies to NotFoundException, AlreadyExistsException or RemoteServiceException;
 * DropboxFile.MoveAsync uses it too. The create and rename methods check for an existing name
 * first and then send their request, so they take at least two round trips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.OAuth;

namespace Zendanix.Belmerel.Shared.Storage.DropboxFS
{
    /// <summary>
    /// A Dropbox folder, addressed by its path ("/a/b"; the root is the FS's RootFolderPath). Every
    /// call goes to the Dropbox API through the FS's authenticated clients.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Foldername} - {FullPath}")]
    public class DropboxFolder : IStorageFolder
    {
        /// <summary>
        /// Null marks the root; RenameAsync refuses to rename a folder that has no parent.
        /// </summary>
        DropboxFolder _parentFolder;

        public DropboxFolder(DropboxFS fs, DropboxFolder parentfolder, string folderpath)
        {
            _parentFolder = parentfolder;
            // The path is kept as given, with or without a trailing '/'; ApiPath and Foldername
            // trim it when they read it.
            FullPath = folderpath;
            FS = fs;
        }

        public DropboxFS FS { get; set; }

        public string FullPath { get; protected set; }

        /// <summary>
        /// The last part of the path; the root "/" keeps "/" as its name.
        /// </summary>
        public string Foldername
        {
            get
            {
                // "/a/b/" trims to "/a/b", the last '/' is at index 2, and the name is "b"; "/"
                // trims to "" and is named "/".
                var path = FullPath.TrimEnd('/');
                return path.Length == 0 ? "/" : path.Substring(path.LastIndexOf('/') + 1);
            }
        }

        public async Task<DropboxFolder> GetParentFolder()
        {
            // Returns the stored parent without a request, or null for a folder built without one.
            return _parentFolder;
        }

        /// <summary>
        /// The API names the root "" and every other folder by its path without a trailing '/'.
        /// </summary>
        string ApiPath
        {
            // "/" gives "" and "/a/" gives "/a".
            get { return FullPath.TrimEnd('/'); }
        }

        string ChildPath(string name)
        {
            // Because ApiPath is used, the root's child "x" becomes "/x", not "//x".
            return ApiPath + "/" + name;
        }

        public async Task<DropboxFile> GetFileAsync(string filename)
        {
            var entry = await GetMetadataAsync(ChildPath(filename));
            // A folder at that path counts as not found, the same as no entry at all.
            if (entry == null || entry.tag != "file")
                throw new NotFoundException();
            // The name comes from the API's entry, not from the argument.
            return new DropboxFile(FS, this, entry.name);
        }

        public async Task<List<DropboxFile>> GetFilesAsync()
        {
            return (await ListAsync()).Where(x => x.tag == "file").Select(x => new DropboxFile(FS, this, x.name)).ToList();
        }

        public async Task<DropboxFolder> GetFolderAsync(string foldername)
        {
            var entry = await GetMetadataAsync(ChildPath(foldername));
            if (entry == null || entry.tag != "folder")
                throw new NotFoundException();
            // path_display is preferred, and ChildPath is the fallback when the API leaves it out.
            return new DropboxFolder(FS, this, entry.path_display ?? ChildPath(foldername));
        }

        public async Task<List<DropboxFolder>> GetFoldersAsync()
        {
            // One listing serves every child folder, instead of one metadata request per name.
            return (await ListAsync()).Where(x => x.tag == "folder").Select(x => new DropboxFolder(FS, this, x.path_display ?? ChildPath(x.name))).ToList();
        }

        public async Task<bool> FolderExistsAsync(string foldername)
        {
            var entry = await GetMetadataAsync(ChildPath(foldername));
            // A file with that name gives false here.
            return entry != null && entry.tag == "folder";
        }

        public async Task<bool> FileExistsAsync(string filename)
        {
            var entry = await GetMetadataAsync(ChildPath(filename));
            return entry != null && entry.tag == "file";
        }

        /// <summary>
        /// Uploads an empty file; "overwrite" replaces an existing one.
        /// </summary>
        public async Task<DropboxFile> CreateFileAsync(string filename, CollisionOptions options)
        {
            // "add" is the upload mode unless an existing file is to be overwritten.
            string mode = "add";
            if (await FileExistsAsync(filename))
            {
                switch (options)
                {
                    case CollisionOptions.ReturnIfExists:
                        // No request is made; an object for the existing file is returned as it
                        // is.
                        return new DropboxFile(FS, this, filename);
                    case CollisionOptions.FailIfExists:
                        throw new AlreadyExistsException();
                    case CollisionOptions.OverwriteIfExists:
                        // The overwrite mode is sent to the API instead of deleting first, so
                        // replacing takes a single upload.
                        mode = "overwrite";
                        break;
                    case CollisionOptions.GenerateUniqueName:
                        // The generated name is used both in the upload path and for the returned
                        // object.
                        filename = await StorageNames.GenerateUniqueNameAsync(filename, FileExistsAsync);
                        break;
                }
            }

            await CallAsync(async () =>
            {
                // The body is zero bytes; the file's arguments travel as JSON in the
                // Dropbox-API-Arg header sent through the content client.
                var content = new ByteArrayContent(new byte[0]);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                return await FS.HttpContentClient.PostAsync("files/upload", content, new Dictionary<string, string>() {
                        { "Dropbox-API-Arg", FS.CreateJson(new CreateNewFileRR() { path = ChildPath(filename), mode = mode }) }
                    });
            });
            return new DropboxFile(FS, this, filename);
        }

        public async Task<DropboxFolder> CreateFolderAsync(string newfoldername, CollisionOptions options)
        {
            if (await FolderExistsAsync(newfoldername))
            {
                switch (options)
                {
                    case CollisionOptions.ReturnIfExists:
                        // Built from ChildPath without a request, unlike the new-folder path
                        // below, which uses the path the API returns.
                        return new DropboxFolder(FS, this, ChildPath(newfoldername));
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

            var response = await CallAsync(() => FS.HttpClient.PostAsync("files/create_folder_v2", FS.CreateJsonContent(new CreateNewFolderRR() { path = ChildPath(newfoldername) })));
            var rr = await response.Content.ReadAsJsonObject<FolderMetadataRR>();
            // When the reply or its metadata is missing, ChildPath of the final name is used.
            return new DropboxFolder(FS, this, rr?.metadata?.path_display ?? ChildPath(newfoldername));
        }

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        public async Task DeleteAsync()
        {
            // ApiPath is sent, so the root goes out as "".
            await CallAsync(() => FS.HttpClient.PostAsync("files/delete_v2", FS.CreateJsonContent(new PathRR() { path = ApiPath })));
        }

        public async Task RenameAsync(string newname, CollisionOptions options)
        {
            // ReturnIfExists and OverwriteIfExists are refused before any request is made.
            if (options != CollisionOptions.FailIfExists && options != CollisionOptions.GenerateUniqueName)
                throw new ArgumentException("'options' can be only FailIfExists or GenerateUniqueName");
            if (_parentFolder == null)
                throw new StorageException("The root folder cannot be renamed.");

            // With FailIfExists the first hit throws; with GenerateUniqueName each hit adds "_"
            // and checks again.
            while (await _parentFolder.FolderExistsAsync(newname))
            {
                if (options == CollisionOptions.FailIfExists)
                    throw new AlreadyExistsException();
                newname += "_";
            }

            // A parent at the root gives "/b" for the name "b"; a parent "/a" gives "/a/b".
            var newpath = _parentFolder.ChildPath(newname);
            await CallAsync(() => FS.HttpClient.PostAsync("files/move_v2", FS.CreateJsonContent(new PathFromToRR() { from_path = ApiPath, to_path = newpath })));
            // FullPath changes only after the move has succeeded, and _parentFolder stays the
            // same.
            FullPath = newpath;
        }

        /// <summary>
        /// All entries of the folder, following the cursor while the API reports more.
        /// </summary>
        async Task<List<FileRR>> ListAsync()
        {
            var entries = new List<FileRR>();
            // The first page comes from list_folder; later pages come from list_folder/continue
            // with the cursor of the page before.
            var response = await CallAsync(() => FS.HttpClient.PostAsync("files/list_folder", FS.CreateJsonContent(new PathRR() { path = ApiPath })));
            var rr = await response.Content.ReadAsJsonObject<FileListRR>();
            while (rr != null)
            {
                // A page with no entries list counts as empty; a null reply ends the loop with
                // what has been gathered.
                entries.AddRange(rr.entries ?? new List<FileRR>());
                if (!rr.has_more)
                    break;
                // CallAsync runs the lambda at once, so it reads the rr of the page just handled
                // and sends that page's cursor.
                response = await CallAsync(() => FS.HttpClient.PostAsync("files/list_folder/continue", FS.CreateJsonContent(new CursorRR() { cursor = rr.cursor })));
                rr = await response.Content.ReadAsJsonObject<FileListRR>();
            }
            return entries;
        }

        /// <summary>
        /// The entry at the path, or null when there is none.
        /// </summary>
        async Task<FileRR> GetMetadataAsync(string path)
        {
            try
            {
                var response = await CallAsync(() => FS.HttpClient.PostAsync("files/get_metadata", FS.CreateJsonContent(new PathRR() { path = path })));
                return await response.Content.ReadAsJsonObject<FileRR>();
            }
            catch (NotFoundException)
            {
                // Only NotFoundException becomes null; any other failure from CallAsync still
                // propagates to the caller.
                return null;
            }
        }

        /// <summary>
        /// Runs the request and turns a failure into the StorageException family: the API answers
        /// a missing path with "not_found" and a taken one with "conflict" in its error summary.
        /// </summary>
        internal static async Task<HttpResponseMessage> CallAsync(Func<Task<HttpResponseMessage>> request)
        {
            HttpResponseMessage response;
            try
            {
                // An exception from the request itself, such as a transport failure, becomes a
                // StorageException carrying the original as its inner exception.
                response = await request();
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
            if (response.IsSuccessStatusCode)
                return response;

            // With no content the text is empty, which matches neither check below.
            string error = response.Content != null ? await response.Content.ReadAsStringAsync() : string.Empty;
            // "not_found" is tested first, so a body that contains both words gives
            // NotFoundException.
            if (error.Contains("not_found"))
                throw new NotFoundException();
            if (error.Contains("conflict"))
                throw new AlreadyExistsException();
            // Any other unsuccessful status ends here, reported with its code and reason phrase.
            throw new RemoteServiceException($"{response.StatusCode} - {response.ReasonPhrase}");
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
