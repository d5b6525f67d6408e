/*
 * Gives the storage abstraction a Dropbox backend. The constructor checks the authenticator,
 * defaults the root path, and builds two OAuthHttpClient instances on the same authenticator, one
 * for the JSON API host and one for the content host, both asking for JSON replies. Retry count
 * and delay are held here, but each setter pushes the value to both clients so they stay in step.
 * The root folder is a DropboxFolder over RootFolderPath, and the small RR classes model request
 * and response bodies, serialized with shared settings that drop nulls and escape non-ASCII text.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Zendanix.Belmerel.Shared.OAuth;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.Storage;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace Zendanix.Belmerel.Shared.Storage.DropboxFS
{
    public class DropboxFS : IRemoteStorageFS
    {
        /// <summary>
        /// Shared by every instance: null properties are left out of request bodies, so unset
        /// optional fields such as PathRR.limit are not sent, and non-ASCII characters are written
        /// as escapes.
        /// </summary>
        private static JsonSerializerSettings _defaultJsonSerializerSettings = new JsonSerializerSettings()
        {
            NullValueHandling = NullValueHandling.Ignore,
            StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
        };

        IOAuthAuthenticator _authenticator;
        public DropboxFS(IOAuthAuthenticator authenticator, string rootfolderpath, Int32? maxRetryCount = default(Int32?), Int32? retryDelay = default(Int32?))
        {

            // Rejected before any client is built, since both HTTP clients are created from the
            // authenticator.
            if (authenticator == null)
            {
                throw new ArgumentNullException("authenticator");
            }

            // A null or empty path means the account root, so "" becomes "/".
            RootFolderPath = string.IsNullOrEmpty(rootfolderpath) ? "/" : rootfolderpath;

            _authenticator = authenticator;

            _httpClient = new OAuthHttpClient(_authenticator);
            // Field initializers run before the constructor body, so the base URIs are already set
            // when they are assigned here.
            _httpClient.BaseAddress = _baseDropboxUri;
            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json");

            _httpContentClient = new OAuthHttpClient(_authenticator);
            _httpContentClient.BaseAddress = _baseDropboxContentUri;
            _httpContentClient.DefaultRequestHeaders.Add("Accept", "application/json");

            // This must follow client creation, because the property setter writes to both
            // clients; without an argument the default of 3 retries applies.
            if (maxRetryCount.HasValue)
            {
                MaxRetryCount = maxRetryCount.Value;
            }
            else
            {
                MaxRetryCount = _defaultRetryCount;
            }

            // A missing delay falls back to 1000, passed unchanged through the setter to both
            // clients.
            if (retryDelay.HasValue)
            {
                RetryDelay = retryDelay.Value;
            }
            else
            {
                RetryDelay = _defaultRetryDelay;
            }
        }


        public string RootFolderPath { get; protected set; }
        public string ClientID { get; set; }

        public string RedirectUrl { get; set; }

        private Uri _baseDropboxUri = new Uri("https://api.dropboxapi.com/2/");
        private Uri _baseDropboxContentUri = new Uri("https://content.dropboxapi.com/2/");

        private OAuthHttpClient _httpClient { get; }
        private OAuthHttpClient _httpContentClient { get; }
        public OAuthHttpClient HttpClient => _httpClient;
        public OAuthHttpClient HttpContentClient => _httpContentClient;

        /// <summary>
        /// Wraps the JSON from CreateJson in string content labelled application/json, for use as a
        /// request body.
        /// </summary>
        internal HttpContent CreateJsonContent<T>(T rr)
        {
            HttpContent jsoncontent = new StringContent(CreateJson<T>(rr))
            {
                Headers = {
                        ContentType = new MediaTypeHeaderValue("application/json")
                    }
            };

            return jsoncontent;
        }
        internal string CreateJson<T>(T rr)
        {
            return JsonConvert.SerializeObject(rr, _defaultJsonSerializerSettings);
        }

        private const int _defaultRetryCount = 3;
        private const int _defaultRetryDelay = 1000;
        /// <summary>
        /// Backing values; the constructor always overwrites them through the properties, so the
        /// clients also receive them.
        /// </summary>
        private int _maxRetryCount = _defaultRetryCount;

        private int _retryDelay = _defaultRetryDelay;

        private const string _rootFolderID = "/";

        public int MaxRetryCount
        {
            get
            {
                return _maxRetryCount;
            }

            set
            {
                _maxRetryCount = value;
                HttpClient.MaxRetryCount = _maxRetryCount;
                HttpContentClient.MaxRetryCount = _maxRetryCount;
            }
        }

        public int RetryDelay
        {
            get
            {
                return _retryDelay;
            }

            set
            {
                _retryDelay = value;
                HttpClient.RetryDelay = _retryDelay;
                HttpContentClient.RetryDelay = _retryDelay;
            }
        }
        /// <summary>
        /// Builds the folder object directly from RootFolderPath with a null second argument,
        /// without contacting Dropbox; there is no await, so the task completes synchronously.
        /// </summary>
        public async Task<DropboxFolder> GetRootFolder()
        {
            return new DropboxFolder(this, null, RootFolderPath);
        }

        /// <summary>
        /// Explicit interface form that returns the same DropboxFolder typed as IStorageFolder.
        /// </summary>
        async Task<IStorageFolder> IStorageFS.GetRootFolder()
        {
            return await GetRootFolder();
        }
    }

    /// <summary>
    /// Shape of a folder-listing reply: cursor and has_more carry paging state, files starts as an
    /// empty list, while entries stays null until deserialized.
    /// </summary>
    class FileListRR
    {
        public List<FileRR> entries { get; set; }
        public string cursor { get; set; }
        public List<FileRR> files { get; set; } = new List<FileRR>();
        public bool has_more { get; set; }
    }
    class FolderMetadataRR
    {
        /// <summary>
        /// A public field rather than a property; Json.NET maps both.
        /// </summary>
        public FileRR metadata;
    }
    class FileRR
    {
        /// <summary>
        /// Dropbox names the kind field ".tag", which is not a valid C# name, so it is mapped here.
        /// </summary>
        [JsonProperty(".tag")]
        public string tag { get; set; }
        public string name { get; set; }

        public string path_lower { get; set; }
        public string path_display { get; set; }
        public string id { get; set; }
        public DateTime? client_modified { get; set; }
        public DateTime? server_modified { get; set; }

        public string rev { get; set; }
        public long? size { get; set; }
        public bool? is_downloadable { get; set; }
        public string content_hash { get; set; }
    }

    class CursorRR
    {
        public string cursor { get; set; }
    }

    /// <summary>
    /// limit is nullable so that, with nulls ignored, it is omitted from the body unless set.
    /// </summary>
    class PathRR
    {
        public string path { get; set; }
        public int? limit { get; set; }
    }

    /// <summary>
    /// Body for calls that name both a source and a destination path.
    /// </summary>
    class PathFromToRR
    {
        public string from_path { get; set; }
        public string to_path { get; set; }
    }

    class CreateNewFileRR
    {
        public string path { get; set; }
        public string mode { get; set; }
    }


    class CreateNewFolderRR
    {
        public string path { get; set; }
        public string mode { get; set; }
    }
}
