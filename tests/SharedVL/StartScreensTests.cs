/*
 * Tests the account, main menu, resident and data sync screens by hosting their view logic through
 * VLTestHost. Each test builds a fresh host under the shared Gate and drives the logic's
 * properties and commands. It then checks the recorded view requests, the DataContext, or the
 * mocked application's state. Host.Answer is swapped per test to play the view's side, such as
 * confirming a navigation or typing a password.
 */
using System.Linq;
using Moq;
using Xunit;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Localizations;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Tests.SharedVL
{
    /// <summary>
    /// Account, main menu and resident screens through their view logics.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class StartScreensTests
    {
        [Fact]
        public void AccountIsCreatedOnlyWithNameUrlAndDatabase()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                // The "Create=1" parameter starts the logic in create mode.
                var vl = host.Show(new AccountEditVL(), "Create=1");
                Assert.True(vl.CreateMode);
                Assert.True(vl.CreateCommand.Enabled);

                vl.AccountName = "Haus am See";
                vl.AccountURL = "http://127.0.0.1:9/ws";
                // The save is refused while the DAC is empty, nothing reaches
                // DataContext.Accounts, and the reason goes out as a message box request.
                Assert.False(vl.SaveDataAsync().Result);
                Assert.Equal("The DAC is missing. Please fill it in.", host.Requests.OfType<MessageBoxRequestArgs>().Last().Text);
                Assert.Empty(host.App.Object.DataContext.Accounts);

                vl.AccountDAC = "DAC1";
                // Offline mode is chosen, which the stored account must carry as
                // ConnectionModeEnum.Offline.
                vl.ConnectionModeOffline = true;
                Assert.True(vl.SaveDataAsync().Result);
                var stored = Assert.Single(host.App.Object.DataContext.Accounts);
                Assert.Equal(("Haus am See", "DAC1", ConnectionModeEnum.Offline), (stored.Name, stored.DAC, stored.ConnectionMode));

                // A second account under the same name is refused.
                var second = host.Show(new AccountEditVL(), "Create=1");
                // The name differs only in case, yet the save is still refused, so the duplicate
                // check ignores case.
                second.AccountName = "haus am see";
                second.AccountURL = "http://127.0.0.1:9/ws";
                second.AccountDAC = "DAC2";
                Assert.False(second.SaveDataAsync().Result);
                Assert.Single(host.App.Object.DataContext.Accounts);
            }
        }

        [Fact]
        public void AStoredAccountLeftUntouchedAsksNothingAChangedOneAsksToSave()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                // The account is created and written through the real CoreBackend, so the edit
                // screen loads it by ID exactly as it was stored.
                var account = host.App.Object.CoreBackend.CreateAccount().Result.Payload;
                account.BO.Name = "Server";
                host.App.Object.CoreBackend.WriteAccount(account).Wait();

                var vl = host.Show(new AccountEditVL(), "AccountID=" + account.ID);
                // With nothing changed, leaving is allowed without asking anything.
                Assert.True(vl.NavigatingFromAsync(true).Result);
                Assert.Empty(host.Requests.OfType<MessageBoxRequestArgs>());
                vl.AccountDAC = "demo";
                // Once the DAC has changed, leaving raises the save question. The host answers Yes
                // to every message box.
                vl.NavigatingFromAsync(true).Wait();
                Assert.Equal("Save changes?", host.Requests.OfType<MessageBoxRequestArgs>().First().Text);
            }
        }

        [Fact]
        public void MainMenuOpensResidentListAndTheResidentPickedThere()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var anna = host.AddBewohner(7, "Muster");
                var main = host.Show(new MainVL());

                // The main view offers three menu entries; none of them comes from MenuItemDefBO
                // rows, since this test inserts none.
                Assert.Equal(3, main.MenuItems.Count);
                var open = host.Requests.OfType<OpenTargetArgs>().Single();
                // When it is shown, the main view opens the resident list as an embedded target
                // with no parameters.
                Assert.Equal(("BewohnerListView", ""), (open.Target, open.TargetParameters));

                // The resident list (inside the main view) opens a resident: the main view shows the resident screen.
                var list = new BewohnerListVL();
                // Without EnableDisable the command is not enabled, and Execute would have nothing
                // to act on.
                list.EnableDisable();
                list.OpenBewohnerCommand.Execute(anna);
                var nav = host.Requests.OfType<NavigateToRequestArgs>().Single();
                // BewohnerID carries the resident's numeric ID, 7, not its GlobalID.
                Assert.Equal(("BewohnerView", "7"), (nav.ViewID, nav.Parameters["BewohnerID"]));
                Assert.Same(anna, host.App.Object.CurrentBewohner);

                // Left, the main view no longer opens residents.
                main.NavigatedFrom(false);
                list.OpenBewohnerCommand.Execute(anna);
                Assert.Single(host.Requests.OfType<NavigateToRequestArgs>());
            }
        }

        [Fact]
        public void ResidentScreenShowsTheResidentMenuForTheChosenResident()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                var berta = host.AddBewohner(8, "Zeller");
                var folder = new MenuItemDefBO { ID = 1, GlobalID = System.Guid.NewGuid(), MenuType = "MAIN", IsFolder = true, Caption = "Pflege", SeqNr = 1, IsActive = true };
                host.DB.Insert(folder);
                host.DB.Insert(new MenuItemDefBO { ID = 2, GlobalID = System.Guid.NewGuid(), MenuType = "MAIN", ViewID = "PERSONALIEN", Caption = "Personalien", SeqNr = 2, Parent = folder.GlobalID, IsActive = true });
                host.DB.Insert(new MenuItemDefBO { ID = 3, GlobalID = System.Guid.NewGuid(), MenuType = "MAIN", ViewID = "ZUSATZBLATT", Caption = "Zusatzblatt", SeqNr = 3, IsActive = true });
                host.DB.Insert(new MenuItemDefBO { ID = 4, GlobalID = System.Guid.NewGuid(), MenuType = "MAIN", ViewID = "NOTIMPLEMENTED", Caption = "x", SeqNr = 4, IsActive = true });
                // Marking each OpenTargetArgs as navigated tells the logic that the embedded
                // screen really opened.
                host.Answer = args => { if (args is OpenTargetArgs ota) ota.Navigated = true; return true; };

                var vl = host.Show(new BewohnerVL(), "BewohnerID=7");
                // The caption is the surname followed by the first name, which AddBewohner always
                // sets to "Anna".
                Assert.Equal("Muster Anna", vl.CurrentCaption);
                // The folder becomes a group that holds its child item. The NOTIMPLEMENTED item
                // does not appear among the top entries.
                var group = Assert.IsType<GroupMenuItem>(vl.MenuItems[0]);
                Assert.Equal("Personalien", ((MenuItemBase)Assert.Single(group.SubItems)).DisplayName);
                Assert.Equal(new[] { "Pflege", "Zusatzblatt" }, vl.MenuItems.Select(x => ((MenuItemBase)x).DisplayName));
                var open = host.Requests.OfType<OpenTargetArgs>().Single();
                // The first leaf item, the folder's Personalien, opens by itself with the
                // resident's ID and becomes the current menu item.
                Assert.Equal(("PERSONALIEN", "BewohnerID=7"), (open.Target, open.TargetParameters));
                Assert.Same(group.SubItems[0], vl.CurrentMenuItem);

                // The next resident of the list gets the same screen.
                Assert.False(vl.BewohnerLeftCommand.Enabled);
                vl.BewohnerRightCommand.Execute(null);
                // Moving right reopens the same target for resident 8 and makes that resident
                // current. As resident 8 is last in the list, moving right is then disabled.
                Assert.Equal("BewohnerID=8", host.Requests.OfType<OpenTargetArgs>().Last().TargetParameters);
                Assert.Same(berta, host.App.Object.CurrentBewohner);
                Assert.False(vl.BewohnerRightCommand.Enabled);
            }
        }
    
        [Fact]
        public void SyncAreasAreNamedByTheirOwnTexts()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                // the app's own texts, where a format text stands under another key
                host.App.Setup(a => a.GetStringTranslation(It.IsAny<string>(), It.IsAny<string>())).Returns((string k, string d) => StringTranslator.GetStringTranslation(k, out var t) ? t : d);
                var vl = host.Show(new DataSyncVL());
                // The expected names are the translated texts, in the order the screen lists its
                // sync areas.
                Assert.Equal(new[] { "Pending writes", "Lookups", "Users, houses, stations", "Residents" }, vl.SyncAreaList.Select(x => x.AreaName));
            }
        }

        [Fact]
        public void EmergencyModeNeedsTheAccountsEmergencyPassword()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                // SetupProperty turns EmergencyMode into a settable property that starts as false.
                host.App.SetupProperty(a => a.EmergencyMode);
                // This is the stored emergency password that the screen compares the typed text
                // against.
                host.DB.Insert(new SettingsDefBO { ID = System.Guid.NewGuid(), Domain = "MOBILE", Group = "EINSTELLUNGEN", Attribute = "emergencymode_pwd", Value = "4711", IsActive = true });
                string typed = "1234";
                // The handler captures the variable typed, so changing it below changes what the
                // next text prompt receives.
                host.Answer = args => { if (args is BrowseTextArgs t) { t.Text = typed; t.Chosen = true; } return true; };
                var vl = host.Show(new DataSyncVL());
                Assert.Equal(4, vl.SyncAreaList.Count);
                Assert.True(vl.EmergencyModeCommand.Enabled);

                // With the wrong text, emergency mode stays off and no navigation is requested.
                vl.EmergencyModeCommand.Execute(null);
                Assert.False(host.App.Object.EmergencyMode);
                Assert.Empty(host.Requests.OfType<NavigateToRequestArgs>());

                typed = "4711";
                // With the matching text, emergency mode is switched on and exactly one navigation
                // to MainView follows.
                vl.EmergencyModeCommand.Execute(null);
                Assert.True(host.App.Object.EmergencyMode);
                Assert.Equal("MainView", host.Requests.OfType<NavigateToRequestArgs>().Single().ViewID);
            }
        }
    }
}
