/*
 * Checks the basics screens rely on. A logic loading with one house and station selects them. An
 * account opened for editing raises a change for every field shown. The About command asks to
 * navigate to AboutView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Tests.SharedVL
{
    /// <summary>
    /// What the screens rest on in their view logics: the defaults a logic sets while it loads, the
    /// names its bindings follow, the About command.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class BaseJoinsTests
    {
        [Fact]
        public void QuestionsToAnswerOpenOnTheFirstHouseAndItsStation()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                // One house of M1 and one station in it, with both caches set so the logic can
                // read them while it loads.
                host.DB.Insert(new HausDefBO { ID = 1, Name = "Haus A", MandID = "M1", IsActive = true, GlobalID = Guid.NewGuid() });
                host.DB.Insert(new StationDefBO { ID = 2, HausID = 1, Name = "Station 1", IsActive = true, GlobalID = Guid.NewGuid() });
                host.App.SetupGet(a => a.HausCache).Returns(new HausCache());
                host.App.SetupGet(a => a.StationCache).Returns(new StationCache());

                var vl = host.Show(new FragenAntwortenVL());
                // The logic has picked the first house and its station on its own.
                Assert.Equal(("Haus A", "Station 1"), (vl.CurrentHaus?.BO.Name, vl.CurrentStation?.BO.Name));
            }
        }

        [Fact]
        public void AnAccountOpenedForEditingTellsEachOfItsFields()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var id = Guid.NewGuid();
                // The account is put into the DataContext, where the edit logic looks it up by ID.
                host.App.Object.DataContext.Accounts.Add(new AccountDefBO { ID = id, Name = "Server", URL = "http://127.0.0.1:9", DAC = "demo", IsDefault = true, ConnectionMode = ConnectionModeEnum.Offline });
                var vl = new AccountEditVL();
                var changed = new List<string>();
                // Subscribed before Show, so the changes raised while loading are caught.
                vl.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

                host.Show(vl, "AccountID=" + id);
                // ConnectionModeOffline is true because the stored account is Offline.
                Assert.Equal(("Server", true, true), (vl.AccountName, vl.DefaultAccount, vl.ConnectionModeOffline));
                // An empty difference means every listed field was raised at least once.
                Assert.Empty(new[] { nameof(vl.AccountName), nameof(vl.AccountURL), nameof(vl.AccountDAC), nameof(vl.DefaultAccount), nameof(vl.ConnectionModeOffline), nameof(vl.ConnectionModeOccasionally) }.Except(changed));
            }
        }

        [Fact]
        public void AboutOpensTheAboutScreen()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                // "Create=1" opens the screen for a new account.
                var vl = host.Show(new AccountEditVL(), "Create=1");
                vl.AboutCommand.Execute(null);
                // The last navigation request is the one the command raised.
                Assert.Equal("AboutView", host.Requests.OfType<NavigateToRequestArgs>().Last().ViewID);
            }
        }
    }
}
