/*
 * Represents one file stored in Google Drive and reads, writes and deletes it through Drive REST
 * endpoints reached by the owning GoogleDriveFS's HTTP clients. Reading and writing both first
 * download the whole file into a temporary local stream, so callers work on a seekable local copy
 * rather than the network response. The stream returned for writing carries Closing and Closed
 * handlers: Closing uploads the full contents back with a media PATCH, and Closed detaches both
 * handlers. Errors from opening and deleting reach callers as StorageException, and the interface
 * members accept only folders of the same GoogleDriveFS.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using System.Diagnostics;

namespace Zendanix.Belmerel.Shared.Storage.GoogleDriveFS
{
    using System.IO;
    using System.Net.Http;

    [DebuggerDisplay("{GetType()} {Filename} - {FullPath}")]
    public partial class GoogleDriveFile : IStorageFile
    {
        /// <summary>
        /// Set once by the constructor and read by GetParentFolder and FullPath, so a null parent
        /// makes FullPath throw.
        /// </summary>
        GoogleDriveFolder _parentFolder;

        /// <summary>
        /// fileid is the Drive identifier put into every request URL; filename is used only to
        /// build FullPath and for display.
        /// </summary>
        public GoogleDriveFile(GoogleDriveFS fs, GoogleDriveFolder parentfolder, string fileid, string filename)
        {
            _parentFolder = parentfolder;
            Filename = filename;
            this.FileID = fileid;
            this.FS = fs;
        }

        public GoogleDriveFS FS { get; set; }

        public async Task<GoogleDriveFolder> GetParentFolder()
        {
            return _parentFolder;
        }

        public string Filename { get; protected set; }

        public string FileID { get; protected set; }

        /// <summary>
        /// Built from names, not queried from Drive, using the local OS separator: parent "/Docs"
        /// and "a.txt" give "/Docs/a.txt".
        /// </summary>
        public string FullPath
        {
            get { return System.IO.Path.Combine(this._parentFolder.FullPath, this.Filename); }
        }

        public async Task<ObservableStream> OpenForReadingAsync()
        {
            try
            {
                Stream readstream = null;
                // Relative URL resolved against the client's base address; alt=media asks Drive
                // for the file's bytes rather than its metadata.
                var response = await FS.HttpClient.GetAsync("files/" + FileID + "?alt=media", null);

                if (response.IsSuccessStatusCode)
                {
                    Stream contentstream = await response.Content.ReadAsStreamAsync();

                    // The whole body is copied to a temporary local file before returning, so the
                    // result is seekable and no longer tied to the HTTP response.
                    readstream = await BelmerelApplicationBase.Current.CreateTemporaryFileStream();

                    contentstream.CopyTo(readstream);
                    // Rewind so the caller reads from the first byte, not from the end where
                    // CopyTo left the position.
                    readstream.Seek(0, System.IO.SeekOrigin.Begin);
                }
                else
                {
                    throw new RemoteServiceException(String.Format("{0} - {1}", response.StatusCode, response.ReasonPhrase));
                }

                return new ObservableStream(readstream);

            }
            catch (StorageException)
            {
                // StorageException passes through unchanged; any other failure, such as a network
                // error, is wrapped below with the original kept as inner exception.
                throw;
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Starts from the current remote content so a caller can read, change or append to it;
        /// nothing is sent to Drive until the stream closes.
        /// </summary>
        public async Task<ObservableStream> OpenForWritingAsync()
        {
            try
            {

                Stream readstream = null;
                var response = await FS.HttpClient.GetAsync("files/" + FileID + "?alt=media", null);

                if (response.IsSuccessStatusCode)
                {
                    Stream contentstream = await response.Content.ReadAsStreamAsync();

                    readstream = await BelmerelApplicationBase.Current.CreateTemporaryFileStream();

                    contentstream.CopyTo(readstream);
                    readstream.Seek(0, System.IO.SeekOrigin.Begin);
                }
                else
                {
                    throw new RemoteServiceException(String.Format("{0} - {1}", response.StatusCode, response.ReasonPhrase));
                }

                ObservableStream newostream = new ObservableStream(readstream);

                // Closing performs the upload and Closed removes both handlers once the stream is
                // finished.
                newostream.Closing += WriteableStream_Closing;
                newostream.Closed += WriteableStream_Closed;

                return newostream;

            }
            catch (StorageException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Copies the closing stream's full contents into a second temporary file and uploads that
        /// as the file's new body.
        /// </summary>
        void WriteableStream_Closing(object sender, ObservableStreamCloseEventArgs e)
        {
            var os = sender as ObservableStream;
            if (os == null)
                return;

            // Copy from the start no matter where the caller's writes left the position.
            os.Seek(0, System.IO.SeekOrigin.Begin);

            using (Stream filestream = BelmerelTask.Sync(async () => { return await BelmerelApplicationBase.Current.CreateTemporaryFileStream(); })) //USING, because to Flush to really work
            {
                os.CopyTo(filestream);
                os.Seek(0, System.IO.SeekOrigin.Begin);
                // Rewind the copy so StreamContent sends it from byte 0; left at its end, the
                // upload would carry no bytes.
                filestream.Seek(0, System.IO.SeekOrigin.Begin);

                StreamContent content = new StreamContent(filestream);

                // uploadType=media sends the raw bytes as the complete new content;
                // BelmerelTask.Sync obtains the result inside this synchronous handler.
                var response = BelmerelTask.Sync(async () => { return await FS.HttpUploadClient.PatchAsync("files/" + FileID + "?uploadType=media", content, null); });

                // The upload outcome is reported through e.CanClose; exceptions from the request
                // are not caught here and leave the handler.
                if (response.IsSuccessStatusCode)
                    e.CanClose = true;
                else
                    e.CanClose = false;
            }
        }

        void WriteableStream_Closed(object sender, ObservableStreamCloseEventArgs e)
        {
            var ws = sender as ObservableStream;
            if (ws == null)
                return;

            // Detaching both handlers drops the stream's references back to this file object.
            ws.Closing -= this.WriteableStream_Closing;
            ws.Closed -= this.WriteableStream_Closed;
        }

        public async Task DeleteAsync()
        {
            try
            {
                var responseMessage = await FS.HttpClient.DeleteAsync("files/" + FileID);

                if (!responseMessage.IsSuccessStatusCode)
                {
                    throw new RemoteServiceException(String.Format("{0} - {1}", responseMessage.StatusCode, responseMessage.ReasonPhrase));
                }
            }
            catch (StorageException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new StorageException(ex.Message, ex);
            }
        }

        public async Task MoveAsync(GoogleDriveFolder targetfolder)
        {
            // FailIfExists is the collision policy used when none is given.
            await MoveAsync(targetfolder, CollisionOptions.FailIfExists);
        }

        async Task<IStorageFolder> IStorageFile.GetParentFolder()
        {
            return await this.GetParentFolder();
        }

        async Task IStorageFile.MoveAsync(IStorageFolder targetfolder)
        {
            // Only a GoogleDriveFolder whose FS equals this file's FS is accepted; anything else
            // gets ArgumentException, which is not wrapped in StorageException.
            if (targetfolder is GoogleDriveFolder && ((GoogleDriveFolder)targetfolder).FS == this.FS)
                await MoveAsync((GoogleDriveFolder)targetfolder, CollisionOptions.FailIfExists);
            else
                throw new ArgumentException("'targetfolder' must be GoogleDriveFolder type and must belong to the same FS.");
        }

        async Task IStorageFile.MoveAsync(IStorageFolder targetfolder, CollisionOptions options)
        {
            if (targetfolder is GoogleDriveFolder && ((GoogleDriveFolder)targetfolder).FS == this.FS)
                await MoveAsync((GoogleDriveFolder)targetfolder, options);
            else
                throw new ArgumentException("'targetfolder' must be GoogleDriveFolder type and must belong to the same FS.");
        }

        async Task<Stream> IStorageFile.OpenForReadingAsync()
        {
            return await this.OpenForReadingAsync();
        }

        async Task<Stream> IStorageFile.OpenForWritingAsync()
        {
            return await this.OpenForWritingAsync();

        }
    }
}
