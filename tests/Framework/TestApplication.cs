/*
 * A minimal BelmerelApplicationBase for tests: translations are looked up in the static Strings
 * dictionary, device details are fixed strings, temporary streams live in memory and log lines are
 * dropped. Strings outlives every test, so keys set by one test remain for later ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xunit;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.Framework
{
    /// <summary>
    /// The smallest running application: translations come from a dictionary. Tests that need
    /// BelmerelApplicationBase.Current run in the "BelmerelApplication" collection.
    /// </summary>
    public class TestApplication : BelmerelApplicationBase
    {
        public static readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

        /// <summary>
        /// Keeps an already installed TestApplication, so repeated calls from test constructors
        /// leave Current unchanged.
        /// </summary>
        public static void Install()
        {
            if (!(Current is TestApplication))
                Current = new TestApplication();
        }

        protected override bool OnGetStringTranslation(string stringName, out string translatedText)
        {
            // Gives false and a null text for any key not in Strings.
            return Strings.TryGetValue(stringName, out translatedText);
        }

        public override string ApplicationName => "Test";
        public override Version ApplicationVersion => new Version(1, 0, 0, 0);
        public override string ApplicationInstalationID => "test";
        public override string DeviceID => "test";
        public override string DeviceName => "test";
        public override string DeviceSKU => "test";
        public override string ScreenInfo => "test";
        public override string OS => "test";
        public override RegionalHelper RegionalHelper => null;
        public override Task<Stream> CreateTemporaryFileStream() => Task.FromResult<Stream>(new MemoryStream());
        protected override Task AppendLogFile(string logMessage) => Task.CompletedTask;
    }

    /// <summary>
    /// xUnit runs this collection's tests one at a time and not in parallel with any other
    /// collection, since they all share the static Current.
    /// </summary>
    [CollectionDefinition("BelmerelApplication", DisableParallelization = true)]
    public class BelmerelApplicationCollection { }
}
