// Stand-in for Microsoft App Center Analytics (Microsoft.AppCenter.Analytics.Analytics): events are kept locally, sent nowhere.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
  public static class Analytics
  {
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void TrackEvent(string name, Dictionary<string, string> properties = null)
    {
      lock (TrackedEvents)
        TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(name, properties));
    }
  }
}
