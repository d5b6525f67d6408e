/*
 * Formats any value through string.Format, using the parameter as the format specification; a null
 * value gives empty text.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
    public class FormatConverter
        : IValueConverter<object, string>
        {
        #region IValueConverter Member
        public string Convert(object value, object parameter, string language)
            {
            var format = "{0}";
            // The parameter goes after the colon, so "N2" builds "{0:N2}"; without a parameter,
            // the value's own ToString text is used.
            if (parameter != null)
                format = $"{{0:{parameter.ToString()}}}";

            if (value == null)
                {
                return string.Empty;
                }
            try
                {
                // Any exception thrown while formatting is caught, and its message is returned as
                // the display text.
                return string.Format(format, value);
                }
            catch (Exception ex)
                {
                return ex.Message;
                }
            }

        public object ConvertBack(string value, object parameter, string language)
            {
            return null;
            }
        #endregion
        }
    }
