/*
 * Sends telemetry records as JSON by POST to a telemetry server, over one HttpClient that each
 * instance creates lazily. Each send method gets the base URL, serializes its record with
 * Newtonsoft.Json, and builds an absolute URI from the base URL, the api path and a resource name
 * through RESTUtil.BuildUri. The client is built on the first send under a lock, carries the
 * accept and bearer headers and a certificate callback, and is released by Dispose. Exceptions in
 * either send method are caught and turn into a false result.
 */
namespace DORRIVIK.Shared.Telemetry
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    using Zendanix.Belmerel.Shared.REST;

    using Newtonsoft.Json;

    public class TelemetryServiceClient : IDisposable
    {
        private static string _telemetryUrl = null;

        private const string _telemetryUrl_default = "https://telemetry.example/Telemetry";

        private static bool _telemetryUrlIgnoreSecurityErrors = false;

        private static string _accessToken = "<ACCESS_TOKEN>";

        private const string _apipath = "api/v2";

        /// <summary>
        /// The lock object is per instance, so each instance creates and guards its own client and
        /// handler.
        /// </summary>
        private object _telemetryClient_lock = new object();

        private HttpClient _telemetryClient;

        private HttpClientHandler _telemetryClientHandler;

        public void Dispose()
        {
            if (_telemetryClient != null) _telemetryClient.Dispose();
        }

        /// <summary>
        /// Overwrites the static field with the constant default on every call, so the returned URL
        /// is always that default.
        /// </summary>
        private static string GetTelemetryUrl()
        {
            _telemetryUrl = _telemetryUrl_default;
            return _telemetryUrl;
        }

        private HttpClient GetTelemetryClient()
        {
            // Checking for null inside the lock means two concurrent first sends on one instance
            // still create only one client.
            lock (_telemetryClient_lock)
                if (_telemetryClient == null)
                {
                    _telemetryClientHandler = new HttpClientHandler();
                    _telemetryClientHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;
                    // Accepts any server certificate when the ignore flag is set; otherwise a
                    // connection succeeds only if validation reported no policy errors.
                    _telemetryClientHandler.ServerCertificateCustomValidationCallback = (httpRequestMessage, cert, certChain, policyErrors) =>
                    {
                        if (_telemetryUrlIgnoreSecurityErrors) return true;
                        else return (policyErrors == System.Net.Security.SslPolicyErrors.None);
                    };
                    _telemetryClient = new HttpClient(_telemetryClientHandler);
                    _telemetryClient.DefaultRequestHeaders.Add("accept", "application/json");
                    // The bearer header is added only when the token is non-empty.
                    if (!String.IsNullOrEmpty(_accessToken))
                        _telemetryClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);

                    // HttpClient cancels a request that runs longer than one minute by throwing,
                    // which the send methods catch and report as false.
                    _telemetryClient.Timeout = new TimeSpan(0, 1, 0);
                }

            return _telemetryClient;
        }

        public async Task<bool> SendErrorReport(TelemetryErrorReportRR rr)
        {
            try
            {
                string telemetryServer = GetTelemetryUrl();
                if (!string.IsNullOrEmpty(telemetryServer))
                {
                    // Properties marked JsonIgnore, such as CustomerNameFlattened, are left out of
                    // the payload.
                    string data = JsonConvert.SerializeObject(rr);
                    HttpRequestMessage request = new HttpRequestMessage();
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(RESTUtil.BuildUri(telemetryServer, _apipath, "ErrorReport", null), UriKind.Absolute);
                    request.Content = new StringContent(data);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    HttpResponseMessage wr = await GetTelemetryClient().SendAsync(request);
                    // A non-success status returns false; the response body is read in both
                    // branches, but its text is not used.
                    if (wr.IsSuccessStatusCode)
                    {
                        var rData = wr.Content.ReadAsStringAsync().Result;
                    }
                    else
                    {
                        var rData = wr.Content.ReadAsStringAsync().Result;
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch { }
            // Reached only after an exception, for example a network failure, a timeout or a URI
            // that cannot be parsed.
            return false;
        }

        public async Task<bool> UploadBinaryContent(BinaryContentRR rr)
        {
            try
            {
                string telemetryServer = GetTelemetryUrl();
                if (!string.IsNullOrEmpty(telemetryServer))
                {
                    // Newtonsoft.Json writes the byte array ContentData as a base64 string inside
                    // this indented JSON.
                    string data = JsonConvert.SerializeObject(rr, Formatting.Indented);
                    HttpRequestMessage request = new HttpRequestMessage();
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(RESTUtil.BuildUri(telemetryServer, _apipath, "BinaryContents", null), UriKind.Absolute);
                    request.Content = new StringContent(data);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    HttpResponseMessage wr = await GetTelemetryClient().SendAsync(request);
                    if (wr.IsSuccessStatusCode)
                    {
                        var rData = wr.Content.ReadAsStringAsync().Result;
                    }
                    else
                    {
                        var rData = wr.Content.ReadAsStringAsync().Result;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch { }
            // Reached only when an exception was thrown anywhere in the upload.
            return false;
        }
    }
}
