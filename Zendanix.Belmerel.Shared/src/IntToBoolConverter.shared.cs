/*
 * Maps a nonzero int to true, and zero, null or any other type to false. ConvertBack maps false to
 * 0, and true to 1 or to the integer given as the parameter.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
    public class IntToBoolConverter
        : IValueConverter<object, bool>
        {

        public bool Convert(object value, object parameter, string language)
            {
            bool result;

            if (value is int)
                {
                result = (int)value != 0;
                return result;
                }
            if (value is int?)
                {
                int? nullableValue = (int?)value;
                if (nullableValue.HasValue)
                    {
                    result = nullableValue.Value != 0;
                    }
                else
                    {
                    result = false;
                    }
                }
            else
                {
                result = false;
                }

            return result;
            }

        public object ConvertBack(bool value, object parameter, string language)
            {
            int mappedValue = 1;

            // TryParse sets mappedValue to 0 when it fails, so it is reset to 1; the parameter "5"
            // makes true map to 5.
            if (parameter != null && !int.TryParse(parameter.ToString(), out mappedValue))
                {
                mappedValue = 1;
                }
            return value ? mappedValue : 0;
            }
        }
    }
