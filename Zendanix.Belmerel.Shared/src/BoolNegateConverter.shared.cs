/*
 * Inverts a bool in both directions, so Convert and ConvertBack do the same thing and a round trip
 * returns the original value.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
    public class BoolNegateConverter
        : IValueConverter<bool, bool>
        {

        public bool Convert(bool value, object parameter, string language)
            {
            return !value;
            }

        public bool ConvertBack(bool value, object parameter, string language)
            {
            return !value;
            }
        }
    }
