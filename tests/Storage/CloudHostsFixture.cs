using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.OAuth;
using Zendanix.Belmerel.Shared.Storage.DropboxFS;
using Zendanix.Belmerel.Shared.Storage.GoogleDriveFS;

namespace DORRIVIK.Tests.Storage
{
    /// <summary>
    /// stubs/CloudHosts (built beside the tests) on a free port, the sign-in addresses pointed at it, and the browser
    /// the authenticators open: it asks the authorize page and hands the redirect it answers with to the app.
    /// </summary>
    public class CloudHostsFixture : IDisposable
    {
        public const string Redirect = "http://localhost/signed-in";

        readonly Process _process;
        int _opened;

        public CloudHostsFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port;

            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "CloudHosts.dll"));
            info.ArgumentList.Add(port.ToString());
            _process = Process.Start(info);
            _process.OutputDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        break;
                }
                catch (SocketException) when (i < 300)
                {
                    Thread.Sleep(100);
                }
            }

            DropboxAuthenticator._authorizeUrl = Url + "/dropbox/oauth2/authorize";
            GoogleAuthenticator._authorizeUrl = Url + "/google/o/oauth2/auth";
            GoogleAuthenticator._accessTokenUrl = Url + "/google/oauth2/v4/token";
        }

        public string Url { get; }

        /// <summary>How often a browser was opened for a sign-in.</summary>
        public int Opened => _opened;

        /// <summary>A browser whose user signs in, or cancels (the app then gets an empty redirect).</summary>
        public Action<Uri, Guid> Browser(Func<string, Guid, Task> finish, bool cancel = false) => (uri, session) =>
        {
            Interlocked.Increment(ref _opened);
            Task.Run(async () =>
            {
                using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                    await finish(cancel ? string.Empty : (await client.GetAsync(uri)).Headers.Location.OriginalString, session);
            });
        };

        public DropboxFS Dropbox(IOAuthAuthenticator authenticator)
        {
            var fs = new DropboxFS(authenticator, "/");
            fs.HttpClient.BaseAddress = fs.HttpContentClient.BaseAddress = new Uri(Url + "/dropbox/2/");
            return fs;
        }

        public GoogleDriveFS Drive(IOAuthAuthenticator authenticator, string rootfolderid = null)
        {
            var fs = new GoogleDriveFS(authenticator, rootfolderid);
            fs.HttpClient.BaseAddress = new Uri(Url + "/google/drive/v3/");
            fs.HttpUploadClient.BaseAddress = new Uri(Url + "/google/upload/drive/v3/");
            return fs;
        }

        public void Dispose()
        {
            _process.Kill(true);
            _process.Dispose();
        }
    }

    /// <summary>The device's secure storage, in memory.</summary>
    class SecureMemory : ISecureStorage
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public Task<string> GetAsync(string key) => Task.FromResult(_values.TryGetValue(key, out var value) ? value : null);

        public Task SetAsync(string key, string value)
        {
            _values[key] = value;
            return Task.CompletedTask;
        }

        public Task Remove(string key)
        {
            _values.Remove(key);
            return Task.CompletedTask;
        }
    }
}
