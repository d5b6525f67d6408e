/*
 * Shows a bool or a non-null bool? as translated "Yes" or "No" text, taken from the current
 * BelmerelApplicationBase with English fallbacks; anything else, null included, becomes empty
 * text. A parameter containing "revert", in any letter case, swaps the two answers, and
 * ConvertBack always returns null.
 */
using System;

namespace Zendanix.Belmerel.Shared
    {

    public class BoolToStringConverter
        : IValueConverter<object, string>
        {

        #region IValueConverter Member

        public string Convert(object value, object parameter, string language)
            {

            // A boxed bool? is either a boxed bool or null, so a null value fails both tests and
            // takes the outer else.
            if (value is bool || value is bool?)
                {
                bool? thevalue = null;
                string stringParameter = string.Empty;
                if (parameter != null)
                    {
                    stringParameter = parameter.ToString();
                    }
                if (value is bool)
                    {
                    thevalue = (bool)value; //Ich setze ein! Sonst lasse ich have null
                    }
                else if (value is bool?)
                    {
                    thevalue = (bool?)value; //Ich setze ein! Sonst lasse ich have null
                    }
                if (thevalue.HasValue)
                    {
                    bool swap;
                    // Example: the value true with the parameter "Revert" gives swap = false and
                    // therefore the "No" text.
                    if (stringParameter.ToLower().Contains("revert"))
                        {
                        swap = !thevalue.Value;
                        }
                    else
                        {
                        swap = thevalue.Value;
                        }

                    if (swap == false)
                        {
                        return BelmerelApplicationBase.Current.GetStringTranslation("BelmerelBoolToStringConverter_No","No");
                        }
                    else
                        {
                        return BelmerelApplicationBase.Current.GetStringTranslation("BelmerelBoolToStringConverter_Yes","Yes");
                        }
                    }
                else
                    {
                    return string.Empty;
                    }
                }
            else
                {
                return string.Empty;
                }
            }

        public object ConvertBack(string value, object parameter, string language)
            {
            return null;
            }
        #endregion
        }
    }
