// Stand-in for Microsoft App Center (Microsoft.AppCenter.AppCenter): Start records which services were started; nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
  public static class AppCenter
  {
    public static bool Configured { get; private set; }
    public static IReadOnlyList<Type> StartedServices => _services;

    private static readonly List<Type> _services = new List<Type>();

    public static void Start(string appSecret, params Type[] services)
    {
      Configured = true;
      lock (_services)
        _services.AddRange(services);
    }
  }
}
