/*
 * Shows a HausBO's Name, a fixed sample name in design mode, and an empty string for null.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Linq;
using System.Text;

namespace DORRIVIK.Shared
{
  public class HausToStringConverter : IValueConverter<HausBO, string>
  {
    #region IValueConverter<HausBO,string> 成员

    public string Convert(HausBO value, object parameter, string language)
    {
      if (DORRIVIKApplicationSource.IsDesignMode)
      {
        return "Haus1";
      }

      StringBuilder sb = new StringBuilder();
      HausBO hausBO = null;
      if (value != null)
      {
        hausBO = value as HausBO;
      }
      if (hausBO != null)
      {
        // Appending a null Name adds nothing, so the result is then empty as well.
        sb.Append(hausBO.BO.Name);
      }
      return sb.ToString();
    }

    public HausBO ConvertBack(string value, object parameter, string language)
    {
      return null;
    }

    #endregion
  }
}
