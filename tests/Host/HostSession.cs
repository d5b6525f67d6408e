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
    /// <summary>
    /// stubs/Backend on a free port and stubs/DroidHost on a fresh data folder, used as a user does through the host's
    /// commands; the backend's rows are read over HTTP as the user AMU.
    /// </summary>
    sealed class HostSession : IDisposable
    {
        readonly string _data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
        readonly Process _backend;

        public HostSession(string form)
        {
            Phone = form == "--phone";
            Port = FreePort();
            _backend = Run("Backend.dll", Port.ToString());
            _backend.OutputDataReceived += (s, e) => { };
            _backend.BeginOutputReadLine();
            Host = new DroidHostDriver(Run("DroidHost.dll", form, "--data", _data));
            WaitForBackend(Port);
        }

        public int Port { get; }

        public bool Phone { get; }

        public DroidHostDriver Host { get; }

        /// <summary>From a fresh device to the main menu: an account for the server (finding its database), then the
        /// login as AMU.</summary>
        public void LogIn()
        {
            Host.Until("activity MandantSelectActivity");
            Host.Do("tap DifferentAccountButton");
            Host.Until("activity AccountSelectActivity" + (Phone ? "_Phone" : " "));
            if (Phone)
            {
                Host.Do("tap AccountSelectView_AddAccount");
                Host.Until("dialog BrowseActionDialog_Phone");
                Host.Do("tap Add manually");
            }
            else
                Host.Do("tap AccountSelectView_Add");

            Host.Until("activity AccountEditActivity");
            Host.Do("type AccountEditView_AccountName_Edit Server");
            Host.Do("type AccountEditView_URL_Edit http://127.0.0.1:" + Port);
            Host.Do("tap AccountEditView_Search");
            Host.Until("AccountEditView_FoundDatabases_Db TextView \"demo\"");
            Host.Do("pick AccountEditView_FoundDatabases_GridView 0");
            Host.Until("AccountEditView_Db_Edit EditText \"demo\"");
            Host.Do("tap AccountEditView_Create_button");

            // the accounts are listed by name: Demo, Server
            Host.Until("activity AccountSelectActivity");
            Host.Until("\"Server\"");
            Host.Do(Phone ? "pick AccountSelectView_AccountListView 1" : "pick AccountSelectView_GridView 1");
            Host.Do(Phone ? "tap AccountSelectView_ContinueButton" : "tap AccountSelectView_Choose");

            Host.Until("activity MandantSelectActivity");
            Host.Until("\"M1 - ");
            Host.Do("tap UserSearchButton");
            Host.Until("dialog UserBrowseDialog");
            Host.Do(Phone ? "type et_search AMU" : "type UserBrowseDialog_SearchText AMU");
            Host.Do(Phone ? "pick wg_userlist 0" : "pick UserBrowseDialog_UserListLayout 0");
            Host.Do(Phone ? "tap bt_choose" : "tap UserBrowseDialog_ChooseButton");
            Host.Until("\"AMU - ");
            Host.Do("type Password demo");
            Host.Do("tap LoginButton");
        }

        /// <summary>The backend's rows under DACs/demo/Mandants/M1/ once they hold the text (the app uploads through
        /// its queue), else as they are after 10 s.</summary>
        public string Rows(string path, string text)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("AMU@demo:demo")));
            string url = "http://127.0.0.1:" + Port + "/ws/MobileServiceV1.svc/DACs/demo/Mandants/M1/" + path;
            string rows;
            for (int i = 0; !(rows = client.GetStringAsync(url).Result).Contains(text) && i < 50; i++)
                Thread.Sleep(200);
            return rows;
        }

        public void Dispose()
        {
            try
            {
                Host.Dispose();
            }
            finally
            {
                _backend.Kill(true);
                if (Directory.Exists(_data))
                    Directory.Delete(_data, true);
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A program built beside the tests (the test project references it), run with dotnet.</summary>
        static Process Run(string dll, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
            foreach (var a in args)
                info.ArgumentList.Add(a);
            return Process.Start(info);
        }

        static void WaitForBackend(int port)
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

    sealed class DroidHostDriver : IDisposable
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
