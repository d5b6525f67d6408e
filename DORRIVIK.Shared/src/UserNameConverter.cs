/*
 * Formats a UserBO as its Name and Vorname joined by a space, or an empty string for null.
 * Conversion back always gives null.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared
{
  public class UserNameConverter : IValueConverter<UserBO,string>
  {
    #region IValueConverter<UserBO,string> 成员

    public string Convert(UserBO value, object parameter, string language)
    {
      if (value != null)
      {
        UserBO u = value as UserBO;
        return string.Format("{0} {1}", u.BO.Name, u.BO.Vorname);
      }
      else
      {
        return string.Empty;
      }

    }

    public UserBO ConvertBack(string value, object parameter, string language)
    {
      return null;
    }

    #endregion
  }
}
