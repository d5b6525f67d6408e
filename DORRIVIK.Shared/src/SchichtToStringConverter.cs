/*
 * Shows the Bezeichnung of a SchichtBO, given directly or by its int ID from the application's
 * SchichtCache. Design mode gives a fixed sample text, and anything unresolved gives an empty
 * string.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Linq;

namespace DORRIVIK.Shared
{
  public class SchichtToStringConverter : IValueConverter<object, string>
  {
    #region IValueConverter<SchichtBO,string> 成员

    public string Convert(object value, object parameter, string language)
    {
      if (DORRIVIKApplicationSource.IsDesignMode)
      {
        return "Morgens";
      }

      SchichtBO resultValue = null;
      if (value is int)
      {
        resultValue = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == (int)value);
      }
      // An int never passes this check, so the lookup result above is kept.
      if (value is SchichtBO)
      {
        resultValue = value as SchichtBO;
      }

      if (resultValue != null)
      {
        return resultValue.BO.Bezeichnung;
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
