/*
 * Formats a BewohnerBO for display as its BO's Nachname and Vorname joined by one space; a null
 * value gives an empty string.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared
{
  public class BewohnerNameConverter : IValueConverter<BewohnerBO, string>
  {
    #region IValueConverter<BewohnerBO,string> 成员

    public string Convert(BewohnerBO value, object parameter, string language)
    {
      if (value != null)
      {
        return string.Format("{0} {1}", value.BO.Nachname, value.BO.Vorname);
      }
      else
      {
        return string.Empty;
      }
    }

    public BewohnerBO ConvertBack(string value, object parameter, string language)
    {
      // One-way only: any text converts back to null.
      return null;
    }

    #endregion
  }
}
