/*
 * Flattens text to a single line by turning line breaks into spaces. Null passes through as null,
 * and ConvertBack always returns null.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
    public class RemoveLinebreaksConverter
        : IValueConverter<string, string>
        {
        public string Convert(string value, object parameter, string language)
            {
            if (value == null)
                {
                return null;
                }
            else
                {
                //Alle %13 (Carriage Return) und %10 (Line Feed) mit Spaces ersetzen, damit das Wort erhalten bleibt.
                string hlpValue;
                if (value != null)
                    hlpValue = value;
                else
                    hlpValue = value.ToString();

                // Two-character pairs are replaced before single characters, so each CRLF or LFCR
                // becomes one space rather than two: "a\r\nb" gives "a b".
                hlpValue = hlpValue.Replace("\r\n", " ");
                hlpValue = hlpValue.Replace("\n\r", " ");
                hlpValue = hlpValue.Replace("\n", " ");
                return hlpValue.Replace("\r", " ");
                }
            }


        public string ConvertBack(string value, object parameter, string language)
            {
            return null;
            }

        }
    }
