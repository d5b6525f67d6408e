/*
 * Keyed cache of FachPersonBO objects that, when the base miss handler cannot supply an item,
 * fetches it by its int ID from the core backend synchronously.
 */
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{   
    public class FachPersonCache : ProcessCache<int, FachPersonBO>
    {

        public FachPersonCache()
            : base()
        {

        }

        protected override bool OnDataMissing(int key, out FachPersonBO data)
        {
            // The backend is queried only when the base handler returns false.
            if (base.OnDataMissing(key, out data))
                return true;

            // laden über Backend UND ablegen in dbCache
            ServiceResponse<FachPersonBO> sr = BelmerelTask.Sync<ServiceResponse < FachPersonBO >> (() => DORRIVIKApplicationSource.Application.CoreBackend.GetFachPersonByID(key), null);
            // A null response or an error reports the person as missing.
            if (sr == null || sr.HasError)
                return false;

            data = sr.Payload;
            return true;
        }
	}
}
