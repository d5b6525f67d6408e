/*
 * Pins the text several converters produce with the "de" culture; the constructor installs
 * TestApplication so translated labels come from its Strings dictionary.
 */
using System;
using Xunit;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.Framework
{
    [Collection("BelmerelApplication")]
    public class ConverterTests
    {
        public ConverterTests()
        {
            TestApplication.Install();
        }

        /// <summary>
        /// A negative span gives "-", and the "noyear" parameter turns "5y" into the bare "5".
        /// </summary>
        [Theory]
        [InlineData(-1, null, "-")]
        [InlineData(20, null, "2w")]
        [InlineData(100, null, "3m1w")]
        [InlineData(400, null, "1y1m")]
        [InlineData(1900, null, "5y")]
        [InlineData(1900, "noyear", "5")]
        public void TimeSpanToFriendlyText_PicksTheUnitsByLength(int days, string parameter, string expected)
        {
            Assert.Equal(expected, TimeSpanToFriendlyTextConverter.DefaultInstance.Convert(TimeSpan.FromDays(days), parameter, "de"));
        }

        [Fact]
        public void BirthdayToAge_CountsWholeYearsAndTranslatesTheLabel()
        {
            TestApplication.Strings["BelmerelAgeConverter_Age"] = "Alter";
            var converter = BirthdayToAgeConverter.DefaultInstance;

            // One day before the twentieth birthday gives 19 and one day after gives 20;
            // "label,brackets" puts the translated BelmerelAgeConverter_Age text before the number
            // and wraps both in brackets.
            Assert.Equal("19", converter.Convert((new DateTime(2000, 5, 10), new DateTime(2020, 5, 9)), null, "de"));
            Assert.Equal("(Alter 20)", converter.Convert((new DateTime(2000, 5, 10), new DateTime(2020, 5, 11)), "label,brackets", "de"));
            // Here the expected result is duration text, "1y1m", rather than a count of years; a
            // plain string instead of a pair of DateTime values gives an empty string.
            Assert.Equal("1y1m", converter.Convert((new DateTime(2019, 1, 1), new DateTime(2020, 2, 5)), null, "de"));
            Assert.Equal(string.Empty, converter.Convert("2000-05-10", null, "de"));
        }

        [Fact]
        public void IntToBool_TreatsNonZeroAsTrueAndMapsBackToTheParameter()
        {
            var converter = new IntToBoolConverter();
            Assert.True(converter.Convert(3, null, null));
            Assert.False(converter.Convert(null, null, null));
            // ConvertBack of true yields the parameter as a number, 1 when it is not numeric, and
            // false yields 0.
            Assert.Equal(5, converter.ConvertBack(true, "5", null));
            Assert.Equal(1, converter.ConvertBack(true, "x", null));
            Assert.Equal(0, converter.ConvertBack(false, "5", null));
        }

        [Fact]
        public void DecimalToString_ReadsBackTheSignAndIgnoresATrailingSpace()
        {
            var converter = new DecimalToStringConverter();
            Assert.Equal(-5m, converter.ConvertBack("-5", "decimal", "de"));
            // The comma is read as the decimal separator, and the trailing space does not stop the
            // parse.
            Assert.Equal(37.5m, converter.ConvertBack("37,5 ", "decimal", "de"));
        }
    }
}
