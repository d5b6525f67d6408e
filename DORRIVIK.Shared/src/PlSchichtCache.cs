/*
 * Caches PlSchichtBO items for the current account and mandant, sorted by Bezeichnung.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
namespace DORRIVIK.Shared
{
    public class PlSchichtCache : LookupCacheBase<PlSchichtBO>
    {

        public PlSchichtCache()
        {
        }

        protected override System.IComparable OrderDelegate(PlSchichtBO item)
        {
            return item.BO.Bezeichnung;
        }

        protected override IList<PlSchichtBO> OnReloadData()
        {
            // Unlike most caches here, this one requests only active entries with onlyactive:
            // true; a failed or missing response returns null and leaves the cache uninitialized.
            var ok = BelmerelTask.Sync(async () =>
                {
                    return await DORRIVIKApplicationSource.Application.CoreBackend.GetPlSchichts(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, onlyactive: true);
                },null);
                if (ok == null || ok.HasError)
                    return null;
           
                return ok.Payload;
        }
    }
}
