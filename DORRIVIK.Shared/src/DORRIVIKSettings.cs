/*
 * Typed wrapper over the application's LocalSettings store. The protected Set and Get helpers read
 * and write values by key, and the public properties expose specific settings through them. Every
 * access runs inside LockSetting, which serializes calls per key. Reads come back as strings, or
 * for value types by parsing the stored object's text into the requested type. They return null or
 * the given default when the key is absent or the value is unparsable.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;


namespace DORRIVIK.Shared
{
  public class DORRIVIKSettings
  {
    /// <summary>
    /// Holds one entry per key ever accessed; the stored string object serves as that key's lock.
    /// </summary>
    private List<String> _settingLocks = new List<string>();
    /// <summary>
    /// Guards additions to _settingLocks.
    /// </summary>
    private System.Object _settingLocks_lock = new System.Object();

    protected void SetSetting (string key, object value)
    {
      LockSetting (key, () => {
        DORRIVIKApplicationSource.Application.LocalSettings.Set(key, value);
      });
    }

    /// <summary>
    /// Calls GetSetting(key) while already holding the key's lock, which works because Monitor
    /// locks are re-entrant on the same thread. defval is returned both for a missing key and for a
    /// stored value that is not a string.
    /// </summary>
    protected string GetSetting (string key, String defval)
    {
      string retval = null;
      LockSetting (key, () => {
        retval = GetSetting (key);
      });
      if (retval == null)
        return defval;
      return retval;
    }

    protected string GetSetting (string key)
    {
      object s = null;
      bool rslt = false;

      LockSetting (key, () => {
        rslt = DORRIVIKApplicationSource.Application.LocalSettings.TryGetValue (key, out s);
      });
      // Only values stored as string are returned; any other stored type gives null.
      if (!rslt) {
        return null;
      }
      else if (s.GetType () == typeof(string)) {
        if (s == null)
          return null;
        return s.ToString ();
      }

      return null;
    }

    protected T GetSetting<T> (string key, T defval) where T : struct
    {
      var x = GetSetting<T> (key);
      if (x.HasValue)
        return x.Value;
      return defval;
    }

    /// <summary>
    /// Parses the stored value's text for DateTime, Int32, Int64, Decimal, Boolean and Guid. For
    /// example, a stored "42" read as Int32 gives 42, while "4.2" gives null. Any other T always
    /// yields null.
    /// </summary>
    protected T? GetSetting<T> (string key) where T : struct
    {
      object s = null;
      bool rslt = false;

      LockSetting (key, () => {
        rslt = DORRIVIKApplicationSource.Application.LocalSettings.TryGetValue(key, out s);
      });
      if (!rslt || s == null) {
        return null;
      }

      if (typeof(T) == typeof(DateTime)) {

        {
          DateTime dt;
          if (DateTime.TryParse (s.ToString (), out dt))
            return (T)(object)dt;
          else
            return null;
        }
      } else if (typeof(T) == typeof(Int32)) {
        {
          Int32 i;
          if (Int32.TryParse (s.ToString (), out i))
            return (T)(object)i;
          else
            return null;
        }
      }

      else if (typeof(T) == typeof(Int64)) {
        {
          Int64 i;
          if (Int64.TryParse (s.ToString (), out i))
            return (T)(object)i;
          else
            return null;
        }
      }

      else if (typeof(T) == typeof(Decimal)) {
        {
          Decimal d;
          if (Decimal.TryParse (s.ToString (), out d))
            return (T)(object)d;
          else
            return null;
        }
      }

      else if (typeof(T) == typeof(Boolean)) {
        {
          Boolean b;
          if (Boolean.TryParse (s.ToString (), out b))
            return (T)(object)b;
          else
            return null;
        }
      } else if (typeof(T) == typeof(Guid)) {
        Guid g;
        if (Guid.TryParse (s.ToString (), out g))
          return (T)(object)g;
        else
          return null;
      }

      return null;
    }

    private void LockSetting (string key, Action a)
    {
      lock (_settingLocks_lock) {
        // Adding under the shared lock keeps each key in the list once, so every later lookup
        // finds the same string object.
        if (!_settingLocks.Contains (key))
          _settingLocks.Add (key);
      }
      
      int idx = _settingLocks.IndexOf (key);
      string theKey = _settingLocks [idx];

      // Locks on the list's string instance rather than the caller's key, so equal key strings
      // coming from different places share one lock.
      lock (theKey) {
        a ();
      }
    }

    public Guid LastAccount {
      get {
        // A Guid default binds to the generic struct overload, which reads the stored text back
        // through Guid.TryParse.
        return GetSetting ("LastAccount", Guid.Empty);
      }
      set {
        SetSetting ("LastAccount", value);
      }
    }

    public DateTime? LastTimeServerAvailable {
      get {
        return GetSetting<DateTime> ("LastTimeServerAvailable");
      }
      set {
        SetSetting ("LastTimeServerAvailable", value);
      }
    }

    public DateTime? LastTimeWLANMismatchSignalized {
      get {
        return GetSetting<DateTime> ("LastTimeWLANMismatchSignalized");
      }
      set {
        SetSetting ("LastTimeWLANMismatchSignalized", value);
      }
    }

    public bool PermissionAsked {
      get {
        // Stored as the text "1" or "0". Anything else, including a missing key, reads as false.
        return GetSetting ("PermissionAsked") == "1";
      }
      set {
        SetSetting ("PermissionAsked", value ? "1" : "0");
      }
    }
  }
}
