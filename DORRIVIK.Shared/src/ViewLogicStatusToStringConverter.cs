/*
 * Turns a view-logic state into a translated status text through GetStringTranslation, with an
 * English fallback for each key. The parameter supplies the text for the Idle state and for any
 * state without a case.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared
{
  public class ViewLogicStatusToStringConverter : IValueConverter<EnumViewLogicState, string>
  {
    #region IValueConverter<EnumViewLogicState,string> 成员

    public string Convert(EnumViewLogicState value, object parameter, string language)
    {
      string defaultValue = null;

      if (parameter != null)
      {
        defaultValue = parameter.ToString();
      }

      switch (value)
      {
        case EnumViewLogicState.Loading:
          return DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Loading", "Loading...");
        case EnumViewLogicState.Saving:
          return DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Saving", "Saving...");
        case EnumViewLogicState.Refreshing:
          return DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Refreshing", "Refreshing...");
        // For Idle the parameter text wins; the translated idle text is used only when no
        // parameter is given.
        case EnumViewLogicState.Idle:
       
          if (defaultValue != null)
            return defaultValue;
          else
            return DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Idle", "Idle...");

        // States without a case return the parameter text, or null when there is none.
        default:
          return defaultValue;
      }
    }

    public EnumViewLogicState ConvertBack(string value, object parameter, string language)
    {
      return EnumViewLogicState.Loading;
    }

    #endregion
  }
}
