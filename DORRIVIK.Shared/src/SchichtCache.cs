/*
 * Caches SchichtBO items for the current account and mandant, sorted by Bezeichnung.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
    public class SchichtCache : LookupCacheBase<SchichtBO>
    {


        public SchichtCache()
        {
        }


        protected override System.IComparable OrderDelegate(SchichtBO item)
        {
            return item.BO.Bezeichnung;
        }

        protected override IList<SchichtBO> OnReloadData()
        {
            // Runs the async backend call synchronously with onlyactive: false, so inactive
            // entries are loaded too; a failed or missing response returns null and leaves the
            // cache uninitialized.
            var ok = BelmerelTask.Sync(async () =>
                {
                    return await DORRIVIKApplicationSource.Application.CoreBackend.GetSchichts(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, onlyactive:false);
                },null);

                if (ok==null || ok.HasError)
                    return null;

                return ok.Payload;
        }
    }
}
