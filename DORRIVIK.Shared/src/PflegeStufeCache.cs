/*
 * Caches PflegeStufeBO items for the current account and mandant, sorted by Bezeichnung.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
    public class PflegeStufeCache : LookupCacheBase<PflegeStufeBO>
    {
        public PflegeStufeCache()
        {
        }

        protected override System.IComparable OrderDelegate(PflegeStufeBO item)
        {
            return item.BO.Bezeichnung;
        }

        protected override IList<PflegeStufeBO> OnReloadData()
        {
            // Runs the async backend call synchronously with onlyactive: false, so inactive
            // entries are loaded and ActiveItems filters them; a failed or missing response
            // returns null and leaves the cache uninitialized.
            var ok = BelmerelTask.Sync(async () =>
                {
                    return await DORRIVIKApplicationSource.Application.CoreBackend.GetPflegeStufes(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, onlyactive: false);
                }, null);
                if (ok == null || ok.HasError)
                    return null;
                return ok.Payload;
        }
    }
}
