/*
 * Shows a StationBO's Name, or an empty string for null. Unlike the house converter, it has no
 * design-mode text.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Linq;
using System.Text;

namespace DORRIVIK.Shared
{
  public class StationToStringConverter : IValueConverter<StationBO, string>
  {
    #region IValueConverter<StationBO,string> 成员

    public string Convert(StationBO value, object parameter, string language)
    {
      StringBuilder sb = new StringBuilder();
      StationBO stationBO = null;
      if (value != null)
      {
        stationBO = value as StationBO;
      }
      if (stationBO != null)
      {
        // Appending a null Name adds nothing, leaving the result empty.
        sb.Append(stationBO.BO.Name);
      }
      return sb.ToString();
    }

    public StationBO ConvertBack(string value, object parameter, string language)
    {
      return null;
    }

    #endregion
  }
}
