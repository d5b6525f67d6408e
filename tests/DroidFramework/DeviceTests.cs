using System.Globalization;
using Android.App;
using Android.OS;
using Xunit;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.DroidFramework
{
    /// <summary>
    /// XDroidApplicationBase's device services read the stand-in device; its regional helper formats amounts.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class DeviceTests : DroidTest
    {
        [Fact]
        public void UserBatteryAndScreenFormComeFromTheDevice()
        {
            AndroidHost.Accounts.Clear();
            // The first account has no mail address, so the test expects the login to come from
            // the second one.
            AndroidHost.Accounts.Add(new global::Android.Accounts.Account("no mail address", "com.google"));
            AndroidHost.Accounts.Add(new global::Android.Accounts.Account("anna.maria.berg@example.org", "com.google"));
            // A level of 37 on a scale of 50 is expected to show as 74 percent.
            AndroidHost.BatteryLevel = 37;
            AndroidHost.BatteryScale = 50;
            AndroidHost.BatteryStatus = BatteryStatus.Charging;
            AndroidHost.BatteryPlugged = (int)BatteryPlugged.Usb;
            try
            {
                var app = DroidTestApp.Start();

                var user = app.GetUserInfo().Result;
                Assert.Equal("anna.maria.berg@example.org", user.LoginName);
                // The local part "anna.maria.berg" is expected to give "anna" as the first name
                // and the rest, with spaces for dots, as the last name.
                Assert.Equal("anna", user.FirstName);
                Assert.Equal("maria berg", user.LastName);

                var power = app.GetPowerInfoAsync().Result;
                Assert.Equal(74, power.BatteryLevel);
                Assert.Equal(PowerStatusEnum.Pluged | PowerStatusEnum.USBPower | PowerStatusEnum.Charging, power.Status);

                Assert.Equal(DeviceFormEnum.Phone, app.CurrentDeviceForm);

                var culture = CultureInfo.CurrentCulture;
                // The culture is restored in finally, so later code on this thread keeps its own
                // culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    // The first overload adds the currency sign; the second, with its extra false,
                    // leaves it off.
                    Assert.Equal("12,50 €", app.RegionalHelper.FormatNumber(12.5m, true, 2, ""));
                    Assert.Equal("12,50", app.RegionalHelper.FormatNumber(12.5m, true, false, 2, ""));
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            }
            finally
            {
                // Clearing removes the accounts added above, so later tests in the collection
                // don't see them.
                AndroidHost.Accounts.Clear();
                AndroidHost.BatteryPlugged = 0;
            }
        }
    }
}
