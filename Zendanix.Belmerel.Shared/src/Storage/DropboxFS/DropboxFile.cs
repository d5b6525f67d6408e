/*
 * Represents one file in a Dropbox-backed storage tree and moves its bytes through the Dropbox
 * HTTP API. Both reading and writing start by downloading the whole file into a local temporary
 * stream, so all edits happen on that local copy. For writing, handlers are attached to the
 * returned ObservableStream; when the stream closes, they upload the full contents in overwrite
 * mode and then detach themselves. Reading, writing and deleting rethrow a StorageException as it
 * is and wrap any other exception in one. The interface members forward to the typed ones after
 * checking that a target folder is a DropboxFolder of the same FS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Zendanix.Belmerel.Shared.Storage.DropboxFS
{
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Filename} - {FullPath}")]
    public partial class DropboxFile : IStorageFile
    {

        /// <summary>
        /// Set once in the constructor. FullPath and GetParentFolder both read it, and FullPath
        /// dereferences it, so a null parent fails there.
        /// </summary>
        DropboxFolder _parentFolder;

        public DropboxFile(DropboxFS fs, DropboxFolder parentfolder, string filename)
        {
            this._parentFolder = parentfolder;
            this.Filename = filename;
            this.FS = fs;
        }

        public DropboxFS FS { get; set; }
        public async Task<DropboxFolder> GetParentFolder()
        {
            return this._parentFolder;
        }

        public string Filename { get; protected set; }
        /// <summary>
        /// Strips trailing slashes from the parent path, then joins the file name with exactly one
        /// slash. A parent of "/" with "a.txt" gives "" + "/" + "a.txt" = "/a.txt", and a parent of
        /// "/docs/" gives "/docs/a.txt".
        /// </summary>
        public string FullPath
        {
            get
            {
                return this._parentFolder.FullPath.TrimEnd(new[] { '/' }) + "/" + this.Filename;
            }
        }


        /// <summary>
        /// The whole file is downloaded before this returns, so the caller gets a seekable local
        /// copy rather than a live network stream.
        /// </summary>
        public async Task<ObservableStream> OpenForReadingAsync()
        {
            try
            {
                Stream tmpstream = null;
                CreateNewFileRR rr = new CreateNewFileRR();
                rr.path = this.FullPath;
                // Dropbox content endpoints take their arguments as JSON in the Dropbox-API-Arg
                // header, which is why the request body below is empty.
                string arg = this.FS.CreateJson(rr);

                var content = new ByteArrayContent(new byte[0]);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                HttpResponseMessage response = await this.FS.HttpContentClient.PostAsync("files/download", content, new Dictionary<string, string>() {
                        { "Dropbox-API-Arg",  arg}
                    });
                if (response.IsSuccessStatusCode)
                {
                    using (Stream contentstream = await response.Content.ReadAsStreamAsync())
                    {
                        // The temporary stream stays open here and is handed to the
                        // ObservableStream returned below.
                        tmpstream = await BelmerelApplicationBase.Current.CreateTemporaryFileStream();
                        contentstream.CopyTo(tmpstream);
                        // Rewinds so the caller reads from the first byte instead of the end of
                        // the copied data.
                        tmpstream.Seek(0, SeekOrigin.Begin);
                    }
                }
                else
                {
                    throw new RemoteServiceException($"{response.StatusCode} - {response.ReasonPhrase}");
                }

                return new ObservableStream(tmpstream);
            }
            catch (StorageException)
            {
                // A StorageException passes through unchanged and any other failure is wrapped, so
                // the caller sees a StorageException either way, including for the
                // RemoteServiceException thrown on a non-success status.
                throw;
            }
            catch (Exception exc)
            {
                throw new StorageException(exc.Message, exc);
            }
        }

        /// <summary>
        /// Starts from the current remote contents, so an existing file can be edited in place. A
        /// file that cannot be downloaded makes this throw rather than return an empty stream.
        /// </summary>
        public async Task<ObservableStream> OpenForWritingAsync()
        {
            try
            {
                Stream tmpstream = null;
                CreateNewFileRR rr = new CreateNewFileRR();
                rr.path = this.FullPath;
                string arg = this.FS.CreateJson(rr);

                var content = new ByteArrayContent(new byte[0]);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                HttpResponseMessage response = await this.FS.HttpContentClient.PostAsync("files/download", content, new Dictionary<string, string>() {
                        { "Dropbox-API-Arg",  arg}
                    });
                if (response.IsSuccessStatusCode)
                {
                    using (Stream contentstream = await response.Content.ReadAsStreamAsync())
                    {
                        tmpstream = await BelmerelApplicationBase.Current.CreateTemporaryFileStream();
                        contentstream.CopyTo(tmpstream);
                        tmpstream.Seek(0, SeekOrigin.Begin);
                    }
                }
                else
                {
                    throw new RemoteServiceException($"{response.StatusCode} - {response.ReasonPhrase}");
                }

                var stream = new ObservableStream(tmpstream);
                // Nothing is uploaded until the caller closes the stream. Closing performs the
                // upload and Closed removes both handlers.
                stream.Closing += WriteableStream_Closing;
                stream.Closed += WriteableStream_Closed;
                return stream;
            }
            catch (StorageException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new StorageException(exc.Message, exc);
            }
        }

        /// <summary>
        /// Runs synchronously inside Close, so the async calls are made blocking through
        /// BelmerelTask.Sync.
        /// </summary>
        private void WriteableStream_Closing(object sender, ObservableStreamCloseEventArgs e)
        {
            var stream = sender as ObservableStream;

            if (stream == null)
            {
                return;
            }

            // Rewinds first so the copy takes every byte, whatever position the writer left the
            // stream at.
            stream.Seek(0, SeekOrigin.Begin);

            // The contents are copied into a second temporary stream for StreamContent to send,
            // and the ObservableStream is rewound again. This copy is disposed when the using
            // block ends, which is after the blocking upload has finished.
            using (Stream tmpstream = BelmerelTask.Sync<Stream>(() =>
            {
                return BelmerelApplicationBase.Current.CreateTemporaryFileStream();
            }))
            {
                stream.CopyTo(tmpstream);
                stream.Seek(0, SeekOrigin.Begin);
                tmpstream.Seek(0, SeekOrigin.Begin);

                CreateNewFileRR rr = new CreateNewFileRR();
                rr.path = this.FullPath;
                // Overwrite mode lets the upload replace the file that was downloaded when the
                // stream was opened.
                rr.mode = "overwrite";
                string arg = this.FS.CreateJson(rr);

                var content = new StreamContent(tmpstream);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                var response = BelmerelTask.Sync<HttpResponseMessage>(() =>
                {
                    return this.FS.HttpContentClient.PostAsync("files/upload", content, new Dictionary<string, string>() {
                            { "Dropbox-API-Arg",  arg}
                        });
                });

                // A failed upload does not throw here. It is reported only through e.CanClose.
                if (response.IsSuccessStatusCode)
                {
                    e.CanClose = true;
                }
                else
                {
                    e.CanClose = false;
                }
            }
        }

        /// <summary>
        /// Removes both handlers once the stream has closed, so the stream no longer references
        /// this file's handlers.
        /// </summary>
        private void WriteableStream_Closed(object sender, ObservableStreamCloseEventArgs e)
        {
            var stream = sender as ObservableStream;
            if (stream == null)
            {
                return;
            }

            stream.Closing -= WriteableStream_Closing;
            stream.Closed -= WriteableStream_Closed;
        }

        public async Task DeleteAsync()
        {
            try
            {

                // Delete goes through the JSON API client rather than the content client. It sends
                // the path in the request body with any trailing slash removed.
                HttpContent content = this.FS.CreateJsonContent(new
                {
                    path = this.FullPath.TrimEnd(new[] { '/' })
                });
                HttpResponseMessage message = await this.FS.HttpClient.PostAsync("files/delete_v2", content);
                if (!message.IsSuccessStatusCode)
                {
                    throw new RemoteServiceException($"{message.StatusCode} - {message.ReasonPhrase}");
                }
            }
            catch (StorageException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new StorageException(exc.Message, exc);
            }
        }
        /// <summary>
        /// Uses FailIfExists when no collision option is given.
        /// </summary>
        public async Task MoveAsync(DropboxFolder targetfolder)
        {
            await this.MoveAsync(targetfolder, CollisionOptions.FailIfExists);
        }

        async Task<IStorageFolder> IStorageFile.GetParentFolder()
        {
            return await this.GetParentFolder();
        }

        async Task IStorageFile.MoveAsync(IStorageFolder targetfolder)
        {
            // Only a DropboxFolder that belongs to this same FS instance is accepted; any other
            // folder throws ArgumentException.
            if ((targetfolder is DropboxFolder) && (((DropboxFolder)targetfolder).FS == this.FS))
            {
                await this.MoveAsync((DropboxFolder)targetfolder, CollisionOptions.FailIfExists);
            }
            else
            {
                throw new ArgumentException("'targetfolder' must be GoogleDriveFolder type and must belong to the same FS.");
            }

        }

        async Task IStorageFile.MoveAsync(IStorageFolder targetfolder, CollisionOptions options)
        {
            if ((targetfolder is DropboxFolder) && (((DropboxFolder)targetfolder).FS == this.FS))
            {
                await this.MoveAsync((DropboxFolder)targetfolder, options);
            }
            else
            {
                throw new ArgumentException("'targetfolder' must be GoogleDriveFolder type and must belong to the same FS.");
            }
        }

        /// <summary>
        /// Returns the ObservableStream to the interface as a plain Stream.
        /// </summary>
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
