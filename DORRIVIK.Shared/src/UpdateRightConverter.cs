/*
 * Maps a value to whether the current user holds the Update access right named by the string
 * parameter. A non-string parameter, a null value or design mode gives false.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared
{
  public class UpdateRightConverter : IValueConverter<object, bool>
  {
    #region IValueConverter<string,bool> 成员

    public bool Convert(object value, object parameter, string language)
    {
      if (!(parameter is string))
      {
        return false;
      }

      if (value == null)
      {
        return false;
      }

      if (parameter == null)
      {
        return false;
      }

      if (DORRIVIKApplicationSource.IsDesignMode)
      {
        return false;
      }

      // The value is only checked for null; which right is tested depends solely on the parameter
      // text.
      var ar = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(parameter.ToString());

      return ar.Update;
    }

    public object ConvertBack(bool value, object parameter, string language)
    {
      return null;
    }

    #endregion
  }
}
