/*
 * Checks that PlatformHelpers picks the thumbnail and photo megapixel sizes and the binary cache
 * person capacity from the screen form the current application reports. The mocked application has
 * to be installed as the static BelmerelApplicationBase.Current before the helpers are asked.
 */
using Moq;
using Xunit;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Droid.PlatformHelpers;

namespace DORRIVIK.Tests.Storage
{
    /// <summary>
    /// 005 sizes photos and caches by the screen form 001 reports (the combined SScreen ... XXTVScreen forms).
    /// </summary>
    [Collection("BelmerelApplication")]
    public class ScreenFormTests
    {
        /// <summary>
        /// Each row gives a form and its expected thumb MPX, photo MPX and person capacity, e.g.
        /// SScreen expects 0.03, 0.3 and 100.
        /// </summary>
        [Theory]
        [InlineData(DeviceFormEnum.SScreen, 0.03, 0.3, 100)]
        [InlineData(DeviceFormEnum.LScreen, 0.1, 0.5, 100)]
        [InlineData(DeviceFormEnum.XTVScreen, 0.5, 5, 300)]
        [InlineData(DeviceFormEnum.XXTVScreen, 0.5, 5, 300)]
        public void ReportedScreenFormPicksItsSizes(DeviceFormEnum form, double thumb, double photo, int persons)
        {
            // As<IEDKMApplication> makes the one mocked object implement the interface as well, so
            // the cast below to BelmerelApplicationBase still holds.
            var app = new Mock<BelmerelApplicationBase>().As<IEDKMApplication>();
            app.SetupGet(a => a.CurrentDeviceForm).Returns(form);
            BelmerelApplicationBase.Current = (BelmerelApplicationBase)app.Object;
            var helpers = new PlatformHelpers();
            // Comparing one tuple checks all three sizes in a single assertion.
            Assert.Equal((thumb, photo, persons), (helpers.GetWundThumbMPX(), helpers.GetWundPhotoMPX(), helpers.GetBinaryCachePersonCapacity()));
        }
    }
}
