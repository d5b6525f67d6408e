using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using DORRIVIK.Droid;
using DORRIVIK.Shared.VL;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// Starts stubs/Backend and stubs/DroidHost (built beside the tests) and drives the host's commands. The tests that
    /// do are one collection ("Host"), run one after another: each starts two programs.
    /// </summary>
    static class HostPrograms
    {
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

    /// <summary>The schemes of the app's links, read from its code.</summary>
    static class AppLinks
    {
        /// <summary>The scheme of the start link, which SplashActivity's IntentFilter takes.</summary>
        internal static string StartScheme => typeof(SplashActivity).GetCustomAttribute<IntentFilterAttribute>().DataSchemes[0];

        /// <summary>
        /// The scheme of an account's QR code, which AccountSelectVL's scan checks: the string its compiled body (the state
        /// machine of OnScanQRCodeCommand) loads (ldstr, 0x72, then a string token, 0x70 in its top byte) that ends in
        /// "://createaccount?".
        /// </summary>
        internal static string ScanScheme
        {
            get
            {
                var scan = typeof(AccountSelectVL).GetNestedTypes(BindingFlags.NonPublic).First(t => t.Name.StartsWith("<OnScanQRCodeCommand>"))
                    .GetMethod("MoveNext", BindingFlags.NonPublic | BindingFlags.Instance);
                var il = scan.GetMethodBody().GetILAsByteArray();
                return Enumerable.Range(0, il.Length - 4).Where(i => il[i] == 0x72 && il[i + 4] == 0x70)
                    .Select(i => scan.Module.ResolveString(BitConverter.ToInt32(il, i + 1)))
                    .First(x => x.EndsWith("://createaccount?")).Split(':')[0];
            }
        }
    }

    internal sealed class DroidHostDriver : IDisposable
    {
        readonly Process _process;

        public DroidHostDriver(Process process)
        {
            _process = process;
        }

        /// <summary>The command's answer; fails on an "error: ..." answer unless that is taken as the answer.</summary>
        public string Do(string command, bool errorIsAnswer = false)
        {
            _process.StandardInput.WriteLine(command);
            var lines = new List<string>();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null && line != "ok" && !line.StartsWith("error: "))
                lines.Add(line);
            Assert.True(line != null, command + ": the host ended\n" + string.Join("\n", lines));
            Assert.True(errorIsAnswer || line == "ok", command + " -> " + line + "\n" + string.Join("\n", lines));
            return line == "ok" ? string.Join("\n", lines) : line;
        }

        /// <summary>Taps the view once it takes the tap (the app may still be enabling it).</summary>
        public void Tap(string id, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            string answer;
            while ((answer = Do("tap " + id, errorIsAnswer: true)).StartsWith("error: "))
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "tap " + id + " -> " + answer);
                Thread.Sleep(200);
            }
        }

        /// <summary>Shows the screen until it holds the text, as often as asked (the app works in the background meanwhile).</summary>
        public string Until(string text, int times = 1, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            string screen;
            while ((screen = Do("show")).Split(text).Length <= times)
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "not shown: " + text + "\n" + screen);
                Thread.Sleep(200);
            }
            return screen;
        }

        /// <summary>
        /// Chooses row N (0: the empty row) of the open search picker and waits until the screen shows the row's cells:
        /// the choice reaches the view logic after the dialog closes, and a person's next tap comes after it shows. The
        /// empty row shows nothing to wait for; its callers choose it for a field that is still empty.
        /// </summary>
        public void ChooseSearchRow(int row)
        {
            Do("pick wg_userlist " + row);
            string cells = Do("show").Split("dialog BrowseSearchItemDialog")[1].Split("[" + row + "] ")[1].Split('\n')[0];
            Do("tap bt_choose");
            if (row > 0)
                Until("\"" + cells.Replace(" | ", " ") + "\"");
        }

        /// <summary>The text of the entry picked in the spinner of that id on the screen (null if none is).</summary>
        public static string Picked(string screen, string id)
        {
            var lines = screen.Split('\n');
            int at = Array.FindIndex(lines, x => x.TrimStart().StartsWith(id + " Spinner selected="));
            int row = Array.FindIndex(lines, at + 1, x => x.TrimStart().StartsWith("[" + lines[at].Split("selected=")[1].Split(' ')[0] + "] "));
            return row < 0 ? null : lines[row + 1].Split('"')[1];
        }

        /// <summary>Quits the host (killed if it does not end).</summary>
        public void Dispose()
        {
            try
            {
                _process.StandardInput.WriteLine("quit");
            }
            catch (IOException)
            {
            }
            if (!_process.WaitForExit(5000))
                _process.Kill(true);
            _process.WaitForExit();
            _process.Dispose();
        }
    }

    /// <summary>
    /// stubs/Backend on a free port and the app in stubs/DroidHost on a fresh data folder, with the steps the job tests
    /// share (the account for the server, the login as AMU, the care reports of the first resident); ends both programs
    /// and deletes the folder.
    /// </summary>
    internal sealed class AppSession : IDisposable
    {
        public readonly int Port = HostPrograms.FreePort();
        public readonly string Data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
        public readonly bool Phone;
        readonly string _form;
        Process _backend;

        public AppSession(string form = "--tablet", string firstScreen = "activity MandantSelectActivity")
        {
            _form = form;
            Phone = form == "--phone";
            try
            {
                StartBackend();
                StartHost(firstScreen);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public DroidHostDriver Host { get; private set; }

        public void StartBackend()
        {
            _backend = HostPrograms.Run("Backend.dll", Port.ToString());
            _backend.OutputDataReceived += (s, e) => { };
            _backend.BeginOutputReadLine();
            HostPrograms.WaitForBackend(Port);
        }

        public void StopBackend()
        {
            if (!_backend.HasExited)
                _backend.Kill(true);
            _backend.WaitForExit();
        }

        /// <summary>Starts the app (again) on the session's data folder, with a link opened as a device does: what it stored
        /// stays, unless fresh (a new install).</summary>
        public void StartHost(string firstScreen = "activity MandantSelectActivity", string link = null, bool fresh = false)
        {
            Host?.Dispose();
            if (fresh && Directory.Exists(Data))
                Directory.Delete(Data, true);
            Host = new DroidHostDriver(link == null ? HostPrograms.Run("DroidHost.dll", _form, "--data", Data) : HostPrograms.Run("DroidHost.dll", _form, "--data", Data, "--link", link));
            Host.Until(firstScreen);
        }

        /// <summary>From the login screen, an account "Server" for the backend with the database its search finds; ends on the account list.</summary>
        public void AddAccount()
        {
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
            Host.Until("activity AccountSelectActivity");
            Host.Until("\"Server\"");
        }

        /// <summary>The account of that row (by name: Demo, Server), to its login screen with the server's mandant.</summary>
        public void ChooseAccount(int row)
        {
            Host.Do((Phone ? "pick AccountSelectView_AccountListView " : "pick AccountSelectView_GridView ") + row);
            Host.Do(Phone ? "tap AccountSelectView_ContinueButton" : "tap AccountSelectView_Choose");
            Host.Until("activity MandantSelectActivity");
            Host.Until("\"M1 - ");
        }

        /// <summary>Types the text into the login screen's user search (opened if need be); the screen.</summary>
        public string SearchUser(string text)
        {
            if (!Host.Do("show").Contains("dialog UserBrowseDialog"))
            {
                Host.Do("tap UserSearchButton");
                Host.Until("dialog UserBrowseDialog");
            }
            Host.Do((Phone ? "type et_search " : "type UserBrowseDialog_SearchText ") + text);
            return Host.Do("show");
        }

        /// <summary>Finds AMU by the user search and chooses the user.</summary>
        public void ChooseUser()
        {
            SearchUser("AMU");
            Host.Do(Phone ? "pick wg_userlist 0" : "pick UserBrowseDialog_UserListLayout 0");
            Host.Do(Phone ? "tap bt_choose" : "tap UserBrowseDialog_ChooseButton");
            Host.Until("\"AMU - ");
        }

        public void Login(string password)
        {
            Host.Do("type Password " + password);
            Host.Tap("LoginButton");
        }

        /// <summary>From a fresh device: the account for the server and the login as AMU.</summary>
        public void LogIn()
        {
            AddAccount();
            ChooseAccount(1);
            ChooseUser();
            Login("demo");
        }

        /// <summary>From the resident list: the first resident (Brunner, ID 3) and the entry of the resident menu
        /// with that caption (e.g. "Pflegebericht"); none opens just the resident screen.</summary>
        public void OpenResident(string entry = null)
        {
            Host.Until("Brunner");
            Host.Do(Phone ? "pick BewohnerListFragmentP_BewohnerList 0" : "pick BewohnerGridView 0");
            Host.Until(Phone ? "fragment PersonalienFragment_Phone" : "fragment PersonalienFragment ");
            if (entry == null)
                return;
            Host.Do(Phone ? "tap TitleBarMenuButton" : "tap Button_Show_Expanded");
            Host.Do("tap " + entry);
        }

        /// <summary>From the resident list (tablet): the care reports of the first resident.</summary>
        public void OpenCareReports()
        {
            OpenResident("Pflegebericht");
            Host.Until("fragment PflegeberichtFragment");
        }

        public void AddCareReport(string text)
        {
            Host.Do("tap btnAdd");
            Host.Until("PflegeberichtEditView_SaveButton");
            Host.Do("pick PflegeberichtEditView_Eventtb 4");
            Host.Do("type PflegeberichtEditView_EventKommtb " + text);
            Host.Do("tap PflegeberichtEditView_SaveButton");
            Host.Until("lblPB_EreignisKomment TextView \"" + text + "\"");
        }

        /// <summary>GETs (or POSTs the JSON to) the path under the backend's /DACs/demo/ as AMU; the answer.</summary>
        public string Api(string path, string json = null)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("AMU@demo:demo")));
            string url = "http://127.0.0.1:" + Port + "/ws/MobileServiceV1.svc/DACs/demo/" + path;
            var answer = json == null ? client.GetAsync(url).Result : client.PostAsync(url, new StringContent(json, Encoding.UTF8, "text/json")).Result;
            Assert.True(answer.IsSuccessStatusCode, url + " -> " + answer.StatusCode);
            return answer.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Waits until the backend's rows at the path hold the text (the app's upload queue works meanwhile); the rows.</summary>
        public string UntilOnServer(string path, string text)
        {
            string rows;
            for (int i = 0; !(rows = Api(path)).Contains(text) && i < 100; i++)
                Thread.Sleep(200);
            Assert.Contains(text, rows);
            return rows;
        }

        public void Dispose()
        {
            Host?.Dispose();
            if (_backend != null)
                StopBackend();
            if (Directory.Exists(Data))
                Directory.Delete(Data, true);
        }
    }
}
