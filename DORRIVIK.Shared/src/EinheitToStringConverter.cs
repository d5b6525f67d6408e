/*
 * Turns an IntervallEinheit lookup item, given either as its int ID or as a LookUpItemBO, into its
 * Bezeichnung text. Unknown IDs and other value types give an empty string.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Linq;

namespace DORRIVIK.Shared
{
    public class EinheitToStringConverter : IValueConverter<object, string>
    {
        #region IValueConverter<LookUpItemBO,string> Members

        public string Convert(object value, object parameter, string language)
        {
            // In design mode the application cache is never queried; a fixed sample text is shown
            // instead.
            if (DORRIVIKApplicationSource.IsDesignMode)
            {
                return "Tage";
            }
            LookUpItemBO resultValue = null;
            if (value is int)
            {
                // Scans the cached IntervallEinheit items for the first one with a matching ID; no
                // match leaves resultValue null.
                resultValue = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit)
                    .FirstOrDefault(x => x.ID == (int)value);
            }
            else if (value is LookUpItemBO)
            {
                resultValue = value as LookUpItemBO;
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
