/*
 * Keyed cache of LeiKatBO objects that, when the base miss handler cannot supply an item, loads it
 * by ID from the core backend synchronously.
 */
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class LeiKatCache : ProcessCache<int, LeiKatBO>
    {
        public LeiKatCache()
            : base(1000)
        {
        }

        protected override bool OnDataMissing(int key, out LeiKatBO data)
        {
            // The backend is queried only when the base handler returns false.
            if (base.OnDataMissing(key, out data))
                return true;

            // laden über Backend UND ablegen in dbCache
            ServiceResponse<LeiKatBO> sr = BelmerelTask.Sync<ServiceResponse<LeiKatBO>>(() => DORRIVIKApplicationSource.Application.CoreBackend.GetLeiKatByID(key), null);

            // A null response or an error reports the item as missing.
            if (sr == null || sr.HasError)
                return false;

            data = sr.Payload;
            return true;
        }

    }
}
