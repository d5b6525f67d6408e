/*
 * Runs whole user jobs against the app host and backend that AppSession starts and, being disposed
 * at the end of each test, stops. host.Do performs one command and returns text of the screen;
 * host.Until is called after actions to reach a screen showing the given text, and assertions read
 * the text it returns.
 */
using System;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// Jobs of the app used as a user does, through stubs/DroidHost's commands (tablet screens) against stubs/Backend.
    /// </summary>
    [Collection("Host")]
    public class AppJobsTests
    {
        [Fact]
        public void LoginFindsTheUserRefusesAWrongPasswordShowsTheProfileAndLogsOutAndInAgain()
        {
            using var app = new AppSession();
            var host = app.Host;
            // a house and a station listed before the user's (house 1 "Haus A", station 1 "Station 1")
            app.Api("Hauses", "{\"ID\":0,\"Name\":\"Haus 0\",\"MandID\":\"M1\",\"IsActive\":true}");
            app.Api("Stations", "{\"ID\":0,\"Name\":\"Station 0\",\"MandID\":\"M1\",\"HausID\":1,\"IsActive\":true}");
            app.AddAccount();
            app.ChooseAccount(1);
            // A name no user has lists no rows.
            Assert.Contains("SfDataGrid rows=0", app.SearchUser("Niemand"));
            app.ChooseUser();

            // A wrong password shows the login error; Button1 closes it and the mandant selection
            // is still shown.
            app.Login("falsch");
            host.Until("Message TextView \"Fehler beim Login\"");
            host.Do("tap Button1");
            Assert.StartsWith("activity MandantSelectActivity", host.Do("show"));
            app.Login("demo");
            host.Until("activity MainActivity");

            host.Do("tap user_button");
            host.Until("activity UserProfileActivity");
            var profile = host.Until("Item TextView \"Station 1\"");
            // The profile's spinners show the user's own house and station, not the first ones
            // listed.
            Assert.Equal("Haus A", DroidHostDriver.Picked(profile, "UserProfileActivity_HausSpinner"));
            Assert.Equal("Station 1", DroidHostDriver.Picked(profile, "UserProfileActivity_StationSpinner"));
            host.Do("back");

            host.Until("activity MainActivity");
            host.Do("tap txt_logout");
            host.Until("activity MandantSelectActivity");
            // After logging out, the same user can log in again.
            app.Login("demo");
            host.Until("activity MainActivity");
        }

        /// <summary>The residents opened lately are the user's own: after AMU opened Brunner, BHU's list of them is empty.</summary>
        [Fact]
        public void RecentResidentsAreThoseOfTheUserLoggedIn()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.LogIn();
            app.OpenResident();
            host.Do("back");
            // One resident was opened, so the recent list has one row.
            host.Do("tap view#1");
            host.Until("BewohnerGridView GridView rows=1\n");

            host.Do("tap txt_logout");
            host.Until("activity MandantSelectActivity");
            app.SearchUser("BHU");
            // Picks the first search hit and waits for it to show as the chosen user.
            host.Do("pick UserBrowseDialog_UserListLayout 0");
            host.Do("tap UserBrowseDialog_ChooseButton");
            host.Until("\"BHU - ");
            app.Login("demo");
            host.Until("user_name_text TextView \"BHU\"");
            // BHU's resident grid first shows three rows; the recent view then shows none.
            host.Until("BewohnerGridView GridView rows=3\n");
            host.Do("tap view#1");
            host.Until("BewohnerGridView GridView rows=0\n");
        }

        [Fact]
        public void AccountsAreFoundImportedFromAQrCodeDeletedAndTheDefaultOneOpensOnTheNextStart()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.AddAccount();
            host.Do("tap AccountSelectView_ScanQRCode");
            host.Until("scanner open");
            // The link names the account QR, points it at this session's backend port and marks it
            // as the default one.
            host.Do("scan " + AppLinks.ScanScheme + "://createaccount?accountname=QR&address=http://127.0.0.1:" + app.Port + "&dac=demo&defaultaccount=true");
            host.Until("QR Code was read");
            // Button1 closes the message that the code was read.
            host.Do("tap Button1");

            // the accounts are listed by name: Demo, QR, Server
            host.Do("pick AccountSelectView_GridView 2");
            host.Do("tap AccountSelectView_Delete");
            // Deleting asks for confirmation, and Button1 confirms it.
            host.Until("dialog AlertDialog");
            host.Do("tap Button1");
            Assert.DoesNotContain("\"Server\"", host.Until("AccountSelectView_GridView GridView rows=2"));

            // the next start opens the default account, QR: its login lists the server's mandant; Server stays deleted
            app.StartHost();
            app.Host.Until("\"M1 - ");
            app.Host.Do("tap DifferentAccountButton");
            Assert.DoesNotContain("\"Server\"", app.Host.Until("\"QR\""));
        }

        [Fact]
        public void SyncRunSetsTheAreasDoneAndBringsARowAddedOnTheServer()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.AddAccount();
            app.ChooseAccount(1);
            // offline, the login leads to the data sync
            host.Do("tap AccountEditView_ConnectionModeOffline");
            app.ChooseUser();
            app.Login("demo");
            host.Until("activity DataSyncActivity");

            // Adds a care report for resident 3 on the server, dated now in the service's
            // millisecond date wrapper, before the sync runs.
            app.Api("Mandants/M1/Pflegeberichts", "{\"ID\":0,\"BewohnerID\":3,\"EreignisDatum\":{\"DateTime\":\"/Date(" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ")/\",\"OffsetMinutes\":0},\"EreignisBemerkung\":\"Vom Server\",\"IsActive\":true}");
            host.Do("tap DataSyncView_BtnDoSync");
            host.Until("SyncView_ItemValueStatus TextView \"Ok\"", 4);
            host.Do("tap DataSyncView_BtnContinue");
            host.Until("activity MainActivity");
            app.OpenCareReports();
            // The report added on the server shows in the care reports after the sync.
            host.Until("lblPB_EreignisKomment TextView \"Vom Server\"");
        }

        [Fact]
        public void ItemSavedWhileTheBackendIsDownIsUploadedOnceItIsBack()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Host.Until("activity MainActivity");
            app.OpenCareReports();

            // With the backend down the saved report waits in the upload queue, shown as 1; once
            // the backend is back, UntilOnServer waits for the text in the resident's care
            // reports.
            app.StopBackend();
            app.AddCareReport("Offline erfasst");
            app.Host.Until("TextQueueUp TextView \"1\"");
            app.StartBackend();
            app.UntilOnServer("Mandants/M1/Bewohners/3/Pflegeberichts", "Offline erfasst");
        }
    }
}
