/*
 * Holds the shared connection state for a Google Drive storage tree. That state is two
 * OAuth-authenticated HTTP clients, one for the Drive v3 metadata endpoints and one for the upload
 * endpoints, plus the retry settings applied to both. The constructor must create both clients
 * before assigning MaxRetryCount and RetryDelay, because those setters push each value into both
 * clients. GetRootFolder turns the configured root id into a GoogleDriveFolder. FileListRR and
 * FileRR mirror Drive JSON fields through their lower-case property names.
 */
using Zendanix.Belmerel.Shared.OAuth;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.GoogleDriveFS
{
    public class GoogleDriveFS : IRemoteStorageFS
    {
        const int _defaultRetryCount = 3;
        const int _defaultRetryDelay = 0x3e8;
        IOAuthAuthenticator _authenticator;

        public GoogleDriveFS(IOAuthAuthenticator authenticator, string rootfolderid = null, int? maxRetryCount = null, int? retryDelay = null)
        {
            // Both clients below are built from the authenticator, so a null one is rejected
            // before anything is created.
            if (authenticator == null)
            {
                throw new ArgumentNullException("googleAuthenticator");
            }
            // A null or empty id falls back to "root", the one id that GetRootFolder resolves
            // without a network call.
            RootFolderID = string.IsNullOrEmpty(rootfolderid) ? _rootFolderID : rootfolderid;
            this._authenticator = authenticator;

            this._httpClient = new OAuthHttpClient(this._authenticator);
            this._httpClient.BaseAddress = this._baseGoogleDriveUri;
            this._httpClient.DefaultRequestHeaders.Add("Accept", "application/json");

            this._httpUploadClient = new OAuthHttpClient(this._authenticator);
            this._httpUploadClient.BaseAddress = this._baseGoogleDriveUploadUri;
            this._httpUploadClient.DefaultRequestHeaders.Add("Accept", "application/json");

            // These assignments go through the property setters, so they also configure both
            // clients. They must stay after the clients are created, because the setters
            // dereference HttpClient and HttpUploadClient.
            if (maxRetryCount != null)
            {
                this.MaxRetryCount = maxRetryCount.Value;
            }
            else
            {
                this.MaxRetryCount = _defaultRetryCount;
            }

            if (retryDelay != null)
            {
                this.RetryDelay = retryDelay.Value;
            }
            else
            {
                this.RetryDelay = _defaultRetryDelay;
            }
        }

        
        public string RootFolderID { get; protected set; }
        public string ClientID { get; set; }
        public string RedirectUrl { get; set; }



        /// <summary>
        /// NullValueHandling.Ignore leaves null properties out of the JSON. The content type is
        /// replaced with application/json, which also drops the charset parameter that
        /// StringContent sets by default.
        /// </summary>
        internal HttpContent CreateJsonContent<T>(T rr)
        {
            HttpContent content = new StringContent(JsonConvert.SerializeObject(rr, _defaultJsonSerializerSettings));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            return content;
        }

        OAuthHttpClient _httpClient;
        public OAuthHttpClient HttpClient {
            get {
                return this._httpClient;
            }
        }
        OAuthHttpClient _httpUploadClient;
        public OAuthHttpClient HttpUploadClient {
            get {
                return this._httpUploadClient;
            }
        }
        /// <summary>
        /// The field initializer does not reach the clients. Only the setter copies the value into
        /// both of them.
        /// </summary>
        int _maxRetryCount = _defaultRetryCount;
        public int MaxRetryCount {
            get
            {
                return this._maxRetryCount;
            }
            set
            {
                this._maxRetryCount = value;
                this.HttpClient.MaxRetryCount = this._maxRetryCount;
                this.HttpUploadClient.MaxRetryCount = this._maxRetryCount;
            }
        }
        /// <summary>
        /// As with the retry count, assigning the field directly would leave the two clients
        /// unchanged.
        /// </summary>
        int _retryDelay = _defaultRetryDelay;
        public int RetryDelay {
            get
            {
                return this._retryDelay;
            }
            set
            {
                this._retryDelay = value;
                this.HttpClient.RetryDelay = this._retryDelay;
                this.HttpUploadClient.RetryDelay = this._retryDelay;
            }
        }

        const string _rootFolderID = "root";
        Uri _baseGoogleDriveUri = new Uri("https://www.googleapis.com/drive/v3/");
        Uri _baseGoogleDriveUploadUri = new Uri("https://www.googleapis.com/upload/drive/v3/");

        public async Task<GoogleDriveFolder> GetRootFolder()
        {
            // The default root id needs no lookup and is given the display name "\". Any other id
            // is fetched from Drive to confirm it exists and to take its name.
            if (this.RootFolderID == _rootFolderID)
            {
                return new GoogleDriveFolder(this, null, this.RootFolderID, @"\");

            }
            else
            {
                //Get the folder Info, and verify that it exists
                HttpResponseMessage responseMessage = await this.HttpClient.GetAsync("files/" + this.RootFolderID);
                if (responseMessage.IsSuccessStatusCode)
                {
                    FileRR rr = await responseMessage.Content.ReadAsJsonObject<FileRR>();
                    // A failed call (e.g. an unknown id) or an empty answer both end in a null
                    // return, not an exception, so callers must check for null.
                    if (rr != null)
                    {
                        return new GoogleDriveFolder(this, null, this.RootFolderID, rr.name);
                    }
                }
            }
            return null;
        }

        async Task<IStorageFolder> IStorageFS.GetRootFolder()
        {
            return await this.GetRootFolder();
        }

        /// <summary>
        /// Shared by every CreateJsonContent call, so all request bodies omit null properties the
        /// same way.
        /// </summary>
        static JsonSerializerSettings _defaultJsonSerializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
    }


    internal class FileListRR
    {
        public string kind { get; set; }
        public string nextPageToken { get; set; }
        public bool incompleteSearch { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is not null when the JSON omits files.
        /// </summary>
        public List<FileRR> files { get; set; } = new List<FileRR>();
    }

    internal class FileRR
    {
        public string id { get; set; }
        public string mimeType { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is not null when the JSON has no parents field.
        /// </summary>
        public List<string> parents { get; set; } = new List<string>();
    }
}
