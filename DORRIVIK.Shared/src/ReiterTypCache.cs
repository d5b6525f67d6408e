/*
 * Caches ReiterTypBO items for the current account and mandant, sorted by Kuerzel rather than
 * Bezeichnung.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
    public class ReiterTypCache : LookupCacheBase<ReiterTypBO>
    {

        public ReiterTypCache()
        {
        }

        protected override System.IComparable OrderDelegate(ReiterTypBO item)
        {
            return item.BO.Kuerzel;
        }

        protected override IList<ReiterTypBO> OnReloadData()
        {
            // Runs the async backend call synchronously with onlyactive: false, so inactive
            // entries are loaded too; a failed or missing response returns null and leaves the
            // cache uninitialized.
            var ok = BelmerelTask.Sync(async () =>
                {
                    return await DORRIVIKApplicationSource.Application.CoreBackend.GetReiterTyps(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, onlyactive: false);
                },null);
                if (ok == null || ok.HasError)
                    return null;
                return ok.Payload;
        }
    }
}
