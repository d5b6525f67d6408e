/*
 * Builds a location line for a BewohnerBO from its house, station, Zimmer and Bett parts. Each
 * part is included only when the lower-cased parameter text names it and the value is non-empty.
 * Parts are joined with " / ", and Zimmer and Bett get their word as a prefix.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Linq;
using System.Text;

namespace DORRIVIK.Shared
{
  public class BewohnerPlaceInfoConverter : IValueConverter<BewohnerBO, string>
  {
    #region IValueConverter<BewohnerBO,string> 成员

    public string Convert(BewohnerBO value, object parameter, string language)
    {
      if (value != null)
      {

        string info;
        StringBuilder sb = new StringBuilder();

        if (parameter != null)
        {
          info = parameter.ToString().ToLower();

        }
        else
        {
          // Without a parameter, all four parts are requested. Contains matches substrings, so any
          // parameter text holding a part name selects that part; for example "zimmer_bett"
          // selects only those two.
          info = "haus_station_zimmer_bett";
        }

        if (info.Contains("haus"))
        {
          if (string.IsNullOrEmpty(value.HausName) == false)
          {
            sb.AppendFormat("{0} / ", value.HausName);
          }
        }
        if (info.Contains("station"))
        {
          if (string.IsNullOrEmpty(value.StationName) == false)
          {
            sb.AppendFormat("{0} / ", value.StationName);
          }
        }
        if (info.Contains("zimmer"))
        {
          if (string.IsNullOrEmpty(value.BO.Zimmer) == false)
          {
            sb.AppendFormat("Zimmer {0} / ", value.BO.Zimmer);
          }
        }
        if (info.Contains("bett"))
        {
          if (string.IsNullOrEmpty(value.BO.Bett) == false)
          {
            sb.AppendFormat("Bett {0}", value.BO.Bett);
          }
        }

        // Bett is appended without a trailing separator, but when Bett is empty or not requested,
        // the last part leaves " / " behind and it is cut here. For example "Haus A / Zimmer 3 / "
        // becomes "Haus A / Zimmer 3".
        var retVal = sb.ToString();
        if (retVal.EndsWith(" / "))
        {
          retVal = retVal.Substring(0, retVal.Length - 3);
        }

        return retVal;
      }
      else
      {
        return string.Empty;
      }
    }

    public BewohnerBO ConvertBack(string value, object parameter, string language)
    {
      return null;
    }

    #endregion
  }
}
