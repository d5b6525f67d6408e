using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>Starts stubs/Backend and stubs/DroidHost (built beside the tests) and drives the host's commands.</summary>
    static class HostPrograms
    {
        /// <summary>
        /// Runs the job on a fresh device (its data folder) in stubs/DroidHost against stubs/Backend on a free port.
        /// </summary>
        internal static void WithHost(string form, Action<DroidHostDriver, int, string> job)
        {
            int port = FreePort();
            string data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            var backend = Run("Backend.dll", port.ToString());
            backend.OutputDataReceived += (s, e) => { };
            backend.BeginOutputReadLine();
            try
            {
                using var host = new DroidHostDriver(Run("DroidHost.dll", form, "--data", data));
                WaitForBackend(port);
                job(host, port, data);
                host.Do("quit");
            }
            finally
            {
                backend.Kill(true);
                if (Directory.Exists(data))
                    Directory.Delete(data, true);
            }
        }

        /// <summary>
        /// What the backend answers AMU for a path under mandant M1, once it holds the text (the upload queue
        /// works in the background) or after 10 seconds.
        /// </summary>
        internal static string BackendRows(int port, string path, string text)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("AMU@demo:demo")));
            string url = "http://127.0.0.1:" + port + "/ws/MobileServiceV1.svc/DACs/demo/Mandants/M1/" + path;
            for (int i = 0; i < 50 && !client.GetStringAsync(url).Result.Contains(text); i++)
                Thread.Sleep(200);
            return client.GetStringAsync(url).Result;
        }

        /// <summary>
        /// From the start on a fresh device to the resident list: an account for the server, the
        /// login as AMU. Returns the screen that shows the first resident.
        /// </summary>
        internal static string LogIn(DroidHostDriver host, bool phone, int port)
        {
            ToLogin(host, phone, port);
            host.Do("tap LoginButton");

            host.Until("activity MainActivity");
            return host.Until("Brunner");
        }

        /// <summary>
        /// From the start on a fresh device to its login screen: an account for the server made and chosen, the
        /// user AMU chosen and the password typed in.
        /// </summary>
        internal static void ToLogin(DroidHostDriver host, bool phone, int port)
        {
            host.Until("activity MandantSelectActivity");
            host.Do("tap DifferentAccountButton");
            host.Until("activity AccountSelectActivity" + (phone ? "_Phone" : " "));
            if (phone)
            {
                host.Do("tap AccountSelectView_AddAccount");
                host.Until("dialog BrowseActionDialog_Phone");
                host.Do("tap Add manually");
            }
            else
                host.Do("tap AccountSelectView_Add");

            host.Until("activity AccountEditActivity");
            host.Do("type AccountEditView_AccountName_Edit Server");
            host.Do("type AccountEditView_URL_Edit http://127.0.0.1:" + port);
            host.Do("tap AccountEditView_Search");
            host.Until("AccountEditView_FoundDatabases_Db TextView \"demo\"");
            host.Do("pick AccountEditView_FoundDatabases_GridView 0");
            host.Until("AccountEditView_Db_Edit EditText \"demo\"");
            host.Do("tap AccountEditView_Create_button");

            // the accounts are listed by name: Demo, Server
            host.Until("activity AccountSelectActivity");
            host.Until("\"Server\"");
            host.Do(phone ? "pick AccountSelectView_AccountListView 1" : "pick AccountSelectView_GridView 1");
            host.Do(phone ? "tap AccountSelectView_ContinueButton" : "tap AccountSelectView_Choose");

            host.Until("activity MandantSelectActivity");
            host.Until("\"M1 - ");
            host.Do("tap UserSearchButton");
            host.Until("dialog UserBrowseDialog");
            host.Do(phone ? "type et_search AMU" : "type UserBrowseDialog_SearchText AMU");
            host.Do(phone ? "pick wg_userlist 0" : "pick UserBrowseDialog_UserListLayout 0");
            host.Do(phone ? "tap bt_choose" : "tap UserBrowseDialog_ChooseButton");
            host.Until("\"AMU - ");
            host.Do("type Password demo");
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A program built beside the tests (the test project references it), run with dotnet.</summary>
        internal static Process Run(string dll, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
            foreach (var a in args)
                info.ArgumentList.Add(a);
            return Process.Start(info);
        }

        internal static void WaitForBackend(int port)
        {
            using (var client = new HttpClient())
            {
                for (int i = 0; i < 300; i++)
                {
                    try
                    {
                        if (client.GetAsync("http://127.0.0.1:" + port + "/ws/MobileServiceV1.svc/ServiceInfo").Result.IsSuccessStatusCode)
                            return;
                    }
                    catch (AggregateException)
                    {
                    }
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("The backend did not start.");
        }
    }

    internal sealed class DroidHostDriver : IDisposable
    {
        readonly Process _process;

        public DroidHostDriver(Process process)
        {
            _process = process;
        }

        /// <summary>The command's answer; fails on an "error: ..." answer.</summary>
        public string Do(string command)
        {
            _process.StandardInput.WriteLine(command);
            var lines = new List<string>();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null && line != "ok")
            {
                Assert.False(line.StartsWith("error: "), command + " -> " + line + "\n" + string.Join("\n", lines));
                lines.Add(line);
            }
            Assert.True(line != null, command + ": the host ended\n" + string.Join("\n", lines));
            return string.Join("\n", lines);
        }

        /// <summary>Shows the screen until it holds the text (the app works in the background meanwhile).</summary>
        public string Until(string text, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            string screen;
            while (!(screen = Do("show")).Contains(text))
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "not shown: " + text + "\n" + screen);
                Thread.Sleep(200);
            }
            return screen;
        }

        public void Dispose()
        {
            if (!_process.WaitForExit(5000))
                _process.Kill(true);
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
