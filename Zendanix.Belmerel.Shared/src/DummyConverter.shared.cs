/*
 * Returns the given value unchanged from both Convert and ConvertBack and ignores parameter and
 * language.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {
    public class DummyConverter<T>
        : IValueConverter<T, T>
        {

        public T Convert(T value, object parameter, string language)
            {
            return value;
            }

        public T ConvertBack(T value, object parameter, string language)
            {
            return value;
            }
        }
    }
