/*
 * Checks that FixImageRotationAndResize scales a large JPEG down into a new stream while leaving
 * the input rewound and readable, and returns the input stream itself for a small picture or for
 * bytes that are no image.
 */
using System.IO;
using Moq;
using Xunit;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Droid.PlatformHelpers;

namespace DORRIVIK.Tests.DroidFramework
{
    /// <summary>
    /// 005 shrinks photos through the Android bitmap codec and hands back the caller's stream, still
    /// usable, when it has nothing to do or cannot read the picture.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class PlatformHelpersTests
    {
        /// <summary>
        /// Builds an RGB picture, three bytes per pixel, encodes it as JPEG at quality 90 and
        /// rewinds the stream so readers start at its beginning.
        /// </summary>
        static Stream Jpeg(int width, int height)
        {
            var pixels = new byte[width * height * 3];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (byte)(i % 251);
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, 90);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void PhotoIsShrunkToTheTargetSizeAndTheOriginalStaysUsable()
        {
            // A Moq mock of the abstract base that also implements IEDKMApplication; each call of
            // CreateTemporaryFileStream gets a new MemoryStream.
            var app = new Mock<BelmerelApplicationBase>().As<IEDKMApplication>();
            app.Setup(a => a.CreateTemporaryFileStream()).ReturnsAsync(() => new MemoryStream());
            BelmerelApplicationBase.Current = (BelmerelApplicationBase)app.Object;
            var helpers = new PlatformHelpers();

            var original = Jpeg(400, 300);
            // With 0.03 as the target, 400 × 300 comes back as 200 × 150: both sides halved and
            // the aspect kept.
            var shrunk = helpers.FixImageRotationAndResize(original, 0.03).Result;
            Assert.NotSame(original, shrunk);
            var bitmap = global::Android.Graphics.BitmapFactory.DecodeStream(shrunk);
            Assert.Equal((200, 150), (bitmap.Width, bitmap.Height));
            Assert.Equal(0, original.Position);
            Assert.NotNull(global::Android.Graphics.BitmapFactory.DecodeStream(original));

            var small = Jpeg(40, 30);
            // At 40 × 30 there is nothing to shrink, so the same stream instance comes back; three
            // bytes that do not decode also come back as the same stream, still readable.
            Assert.Same(small, helpers.FixImageRotationAndResize(small, 0.03).Result);
            var garbage = new MemoryStream(new byte[] { 1, 2, 3 });
            Assert.Same(garbage, helpers.FixImageRotationAndResize(garbage, 0.03).Result);
            Assert.True(garbage.CanRead);
        }
    }
}
