// Stand-in for the device's secure storage (the ISecureStorage that 003's authenticators keep their account in), in memory.
using System.Collections.Generic;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.OAuth;

namespace StorageHosts
{
    /// <summary>The device's secure storage, in memory.</summary>
    public class SecureMemory : ISecureStorage
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public Task<string> GetAsync(string key) => Task.FromResult(_values.TryGetValue(key, out var value) ? value : null);

        public Task SetAsync(string key, string value)
        {
            _values[key] = value;
            return Task.CompletedTask;
        }

        public Task Remove(string key)
        {
            _values.Remove(key);
            return Task.CompletedTask;
        }
    }
}
