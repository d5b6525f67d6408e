// Stand-in for the hosts' and the device's part around 003's sign-in and cloud storage: starts stubs/CloudHosts (the
// Dropbox and Google Drive hosts' stand-in), points DropboxAuthenticator, GoogleAuthenticator, DropboxFS and GoogleDriveFS
// at it, and is the browser the authenticators open.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.OAuth;
using Zendanix.Belmerel.Shared.Storage.DropboxFS;
using Zendanix.Belmerel.Shared.Storage.GoogleDriveFS;

namespace StorageHosts
{
    /// <summary>
    /// stubs/CloudHosts (built beside the caller) on a port, the sign-in addresses pointed at it, and the browser
    /// the authenticators open: it asks the authorize page and hands the redirect it answers with to the app.
    /// </summary>
    public class CloudHostsProcess : IDisposable
    {
        public const string Redirect = "http://localhost/signed-in";

        readonly Process _process;
        int _opened;

        public CloudHostsProcess(int port)
        {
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
}
