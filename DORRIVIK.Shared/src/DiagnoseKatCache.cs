/*
 * Keyed cache of DiagnoseKatBO objects that, when the base miss handler cannot supply an item,
 * fetches it by its int ID from the core backend synchronously.
 */
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{   
    public class DiagnoseKatCache : ProcessCache<int, DiagnoseKatBO>
	{
		public DiagnoseKatCache() : base(1000)
		{
		}

        protected override bool OnDataMissing(int key, out DiagnoseKatBO data)
        {
            // The base handler is consulted first, and the backend is queried only when it returns
            // false.
            if (base.OnDataMissing(key, out data))
                return true;

            // laden über Backend UND ablegen in dbCache
            ServiceResponse<DiagnoseKatBO> sr = BelmerelTask.Sync<ServiceResponse<DiagnoseKatBO>>(() => DORRIVIKApplicationSource.Application.CoreBackend.GetDiagnoseKatByID(key), null);
            
            // A null response or an error reports the item as missing.
            if (sr == null || sr.HasError)
                return false;

            data = sr.Payload;
            return true;
        }

        

	}
}
