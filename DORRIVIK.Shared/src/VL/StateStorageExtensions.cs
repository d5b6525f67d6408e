using System.Collections.Generic;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public static class StateStorageExtensions
    {
        /// <summary>
        /// Reads a value the view logic stored in its saved state (OnSaveState/OnLoadState).
        /// </summary>
        public static TValue Get<TValue>(this IDictionary<string, object> storage, string key)
        {
            return storage.Get<string, TValue>(key);
        }
    }
}
