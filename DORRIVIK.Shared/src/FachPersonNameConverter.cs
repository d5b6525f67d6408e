/*
 * Formats a FachPersonBO as its Name and Vorname joined by a space. It accepts the object itself
 * or its int or nullable int ID, which is looked up in the application's FachPersonCache. Anything
 * that does not resolve gives an empty string. A lazily created shared instance is available
 * through DefaultInstance.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared
{
  public class FachPersonNameConverter : IValueConverter<object,string>
  {
    #region IValueConverter<FachPersonBO,string> 成员

    private static System.Object _defaultInstance_lock = new System.Object();
    private static FachPersonNameConverter _defaultInstance = null;
    public static FachPersonNameConverter DefaultInstance
    {
      get {
        // Checking for null inside the lock means only one instance is created, even when several
        // threads read DefaultInstance at once.
        lock (_defaultInstance_lock)
        {
          if (_defaultInstance == null)
          {
            _defaultInstance = new FachPersonNameConverter();
          }
          return _defaultInstance;
        }
      }
    }

    /// <summary>
    /// language defaults to null, so callers such as users of DefaultInstance can pass just the
    /// value and the parameter.
    /// </summary>
    public string Convert(object value, object parameter, string language = null)
    {
      FachPersonBO resultValue = null;

      if (value is FachPersonBO)
      {
        resultValue = value as FachPersonBO;
      }
      else if (value is int)
      {
        int intValue = (int)value;
        // An ID that the cache does not resolve leaves resultValue without a person, which falls
        // through to the empty string below.
        DORRIVIKApplicationSource.Application.FachPersonCache.TryGetData(intValue, out resultValue);
      }
      else if (value is Nullable<int>)
      {
        var nullIntValue = (Nullable<int>)value;
        if (nullIntValue.HasValue)
        {
          DORRIVIKApplicationSource.Application.FachPersonCache.TryGetData(nullIntValue.Value, out resultValue);
        }
      }

      if (resultValue != null)
      {
        return string.Format("{0} {1}", resultValue.BO.Name, resultValue.BO.Vorname);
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
