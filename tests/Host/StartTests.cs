using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using static DORRIVIK.Tests.Host.HostPrograms;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// The start, used as a user does through stubs/DroidHost's commands, against stubs/Backend on a free port: a fresh
    /// device lands on the login of the app's demo account, makes an account for the server (finding its database),
    /// logs in as AMU and reaches the main menu and the resident list with the seeded residents.
    /// </summary>
    public class StartTests
    {
        [Theory]
        [InlineData("--phone")]
        [InlineData("--tablet")]
        [InlineData("--tablet", true)]
        public void FromSplashToResidentList(string form, bool document = false)
        {
            int port = FreePort();
            string data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            bool phone = form == "--phone";
            var backend = Run("Backend.dll", port.ToString());
            backend.OutputDataReceived += (s, e) => { };
            backend.BeginOutputReadLine();
            try
            {
                using var host = new DroidHostDriver(Run("DroidHost.dll", form, "--data", data));
                WaitForBackend(port);

                Login(host, port, phone);
                host.Do("tap LoginButton");

                host.Until("activity MainActivity");
                var screen = host.Until("Brunner");
                Assert.Contains("Meier", screen);
                Assert.Contains("Keller", screen);
                if (document)
                {
                    // a care report for the first resident (Brunner, ID 3) reaches the backend through the upload queue
                    host.Do("pick BewohnerGridView 0");
                    host.Until("fragment PersonalienFragment");
                    host.Do("tap Button_Show_Expanded");
                    host.Do("tap Pflegebericht");
                    host.Until("fragment PflegeberichtFragment");
                    host.Do("tap btnAdd");
                    host.Until("PflegeberichtEditView_SaveButton");
                    host.Do("pick PflegeberichtEditView_Eventtb 4");
                    host.Do("type PflegeberichtEditView_EventKommtb Testeintrag");
                    host.Do("tap PflegeberichtEditView_SaveButton");
                    host.Until("lblPB_EreignisKomment TextView \"Testeintrag\"");
                    using var client = new HttpClient();
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("AMU@demo:demo")));
                    string url = "http://127.0.0.1:" + port + "/ws/MobileServiceV1.svc/DACs/demo/Mandants/M1/Bewohners/3/Pflegeberichts";
                    for (int i = 0; i < 50 && !client.GetStringAsync(url).Result.Contains("Testeintrag"); i++)
                        Thread.Sleep(200);
                    Assert.Contains("Testeintrag", client.GetStringAsync(url).Result);
                }
                host.Do("quit");
            }
            finally
            {
                backend.Kill(true);
                if (Directory.Exists(data))
                    Directory.Delete(data, true);
            }
        }

        /// <summary>From the start (past the splash) to the login on the backend's account: AMU chosen, the password typed in.</summary>
        internal static void Login(DroidHostDriver host, int port, bool phone)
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
    }
}
