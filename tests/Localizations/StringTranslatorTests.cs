/*
 * Checks the translation lookup: a known key gives true and its German text, and an unknown key
 * gives false and leaves the out value null.
 */
using DORRIVIK.Localizations;
using Xunit;

namespace DORRIVIK.Tests.Localizations
{
    public class StringTranslatorTests
    {
        [Fact]
        public void TranslatesKnownKeyAndRefusesUnknownOne()
        {
            string text;
            Assert.True(StringTranslator.GetStringTranslation("MandantSelectView_Password", out text));
            Assert.Equal("Passwort:", text);

            Assert.False(StringTranslator.GetStringTranslation("NoSuchView_NoSuchText", out text));
            Assert.Null(text);
        }
    }
}
