/*
 * Async key-value contract for strings: read, write and remove by key.
 */
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.OAuth
{
    public interface ISecureStorage
    {
        Task<string> GetAsync(string key);
        Task SetAsync(string key, string value);
        Task Remove(string key);
    }
}
