/*
 * Formats numbers and short dates as text in the current culture and reads numbers back,
 * overriding the shared RegionalHelper. Null or unsupported values give the caller's default text.
 */
using System;
using System.Globalization;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
    public class XDroidRegionalHelper : RegionalHelper
    {
        /// <summary>
        /// Internal, so only code in this assembly can create instances.
        /// </summary>
        internal XDroidRegionalHelper() : base() { }

        public override string FormatNumber(object value, bool currency, int decimalplaces, string defaulttext)
        {
            // Delegates with currencysymbol true, so currency output keeps its symbol.
            return FormatNumber(value, currency, true, decimalplaces, defaulttext);
        }

        public override string FormatNumber(object value, bool currency, bool currencysymbol, int decimalplaces, string defaulttext)
        {
            if (value == null) return defaulttext;
            else if (value is int || value is decimal || value is float || value is double || value is long)
            {
                // Doubled braces escape to literal braces, so decimalplaces 2 yields "{0:C2}" or
                // "{0:N2}".
                var format = currency
                    ? string.Format("{{0:C{0}}}", decimalplaces)
                    : string.Format("{{0:N{0}}}", decimalplaces);

                // Uses the current culture, so the currency symbol and separators follow the
                // user's locale; without currencysymbol the amount is written with an empty symbol.
                if (currency && !currencysymbol)
                {
                    // Clone gives a writable copy; the culture's own NumberFormat may be
                    // read-only, and changing it would affect all other formatting.
                    var numberformat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
                    numberformat.CurrencySymbol = string.Empty;
                    // Trim drops the spacing left where the symbol stood, for cultures that put it
                    // apart from the amount.
                    return string.Format(numberformat, format, value).Trim();
                }
                return string.Format(format, value);
            }
            else return defaulttext;
        }

        /// <summary>
        /// Reads text in the current culture, as FormatNumber writes it (with currency, its symbol
        /// may be given). Empty text or text that is no number gives null.
        /// </summary>
        public override T? ParseNumber<T>(string text, bool currency)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var style = currency ? NumberStyles.Currency : NumberStyles.Number;
            if (!decimal.TryParse(text.Trim(), style, CultureInfo.CurrentCulture, out var number)) return null;
            try
            {
                // Converting to an integer type rounds half to even, so "12.5" as int gives 12;
                // values outside T's range throw OverflowException.
                return (T)Convert.ChangeType(number, typeof(T), CultureInfo.CurrentCulture);
            }
            catch (OverflowException)
            {
                return null;
            }
        }

        public override string FormatShortDate(object value, string defaulttext = "")
        {
            if (value == null) return defaulttext;
            else if (value is DateTime dt)
            {
                return dt.ToShortDateString();
            }
            else if (value is DateTimeOffset dto)
            {
                // The offset is shifted to local time first, so a UTC instant shows the device's
                // local date.
                return dto.ToLocalTime().DateTime.ToShortDateString();
            }
            else return defaulttext;
        }

        public override string GetDefaultCurrencyName()
        {
            // Reads the symbol from CurrentUICulture, whereas FormatNumber formats with
            // CurrentCulture.
            return CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol;
        }
    }
}
