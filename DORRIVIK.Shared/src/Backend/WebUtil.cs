using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;

namespace DORRIVIK.Shared.Backend
{
    /// <summary>
    /// Creates the HttpClient for backend calls: the app's user agent, the timeout, Basic
    /// credentials "user:password" when a user is given (the callers pass "login@DAC"), and the
    /// account's switch to accept any server certificate.
    /// </summary>
    public static class WebUtil
    {
        private static readonly TimeSpan DefaultTimeout = new TimeSpan(0, 1, 0);

        public static HttpClient CreateEDKMClient()
        {
            return CreateDORRIVIKClient(1);
        }

        public static HttpClient CreateEDKMClient(TimeSpan timeout, bool ignoressl)
        {
            return CreateEDKMClient(1, null, null, timeout, ignoressl);
        }

        public static HttpClient CreateEDKMClient(int apilevel, TimeSpan timeout, bool ignoressl)
        {
            return CreateEDKMClient(apilevel, null, null, timeout, ignoressl);
        }

        public static HttpClient CreateEDKMClient(int apilevel, string username, string password, TimeSpan? timeout, bool ignoressl)
        {
            HttpClientHandler handler = new HttpClientHandler();
            if (ignoressl)
            {
                handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => true;
            }

            HttpClient client = new HttpClient(handler, true);
            client.Timeout = timeout ?? DefaultTimeout;
            if (BelmerelApplicationBase.Current != null)
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", RESTUtil.GenerateUserAgentString());
            }

            if (!String.IsNullOrWhiteSpace(username))
            {
                string s = String.Format("{0}:{1}", username, password ?? String.Empty);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(s)));
            }

            return client;
        }

        /// <summary>
        /// Client of the web queue and the availability poll: credentials are set per request, the
        /// certificate switch is the current account's.
        /// </summary>
        public static HttpClient CreateDORRIVIKClient(int apilevel, TimeSpan? timeout = null)
        {
            AccountBO account = DORRIVIKApplicationSource.Application?.CurrentAccount;
            return CreateEDKMClient(apilevel, null, null, timeout, account != null && account.BO.IgnoreSSLError);
        }
    }
}
