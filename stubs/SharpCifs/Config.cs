// Stand-in for SharpCifs.Config (SharpCifs library, not served): keeps the client properties set.
using System.Collections.Generic;

namespace SharpCifs
{
    public static class Config
    {
        private static readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        public static void SetProperty(string key, string value)
        {
            lock (_properties)
                _properties[key] = value;
        }
    }
}
