/*
 * Caches UserBO items for the current account and mandant, sorted by Name.
 */
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
namespace DORRIVIK.Shared
{
    public class UserCache : LookupCacheBase<UserBO>
    {

        public UserCache()
        {
        }
        protected override System.IComparable OrderDelegate(UserBO item)
        {
            return item.BO.Name;
        }

        protected override IList<UserBO> OnReloadData()
        {
            // Loads inactive users too with onlyactive: false, leaving the filtering to
            // ActiveItems; a failed or missing response yields null.
            var ok = BelmerelTask.Sync(async () =>
                {
                    return await DORRIVIKApplicationSource.Application.CoreBackend.GetUsers(DORRIVIKApplicationSource.Application.CurrentAccount,DORRIVIKApplicationSource.Application.CurrentMandant,onlyactive:false);
                }, null);

            if (ok == null || ok.HasError)
                return null;

                return ok.Payload;
        }
    }
}
