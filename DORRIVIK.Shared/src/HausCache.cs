/*
 * Lookup cache of houses loaded for the current account and sorted by name. An item counts as
 * active only when it is active and it belongs to the current mandant or has no mandant.
 */
using System;
using System.Collections.Generic;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{   
    public class HausCache : LookupCacheBase<HausBO>
    {

        public HausCache()
            : base()
        {

        }

        protected override System.IComparable OrderDelegate(HausBO item)
        {
            return item.BO.Name;
        }

        protected override bool? IsActiveDetector(HausBO item)
        {
            // Example: an active house with an empty MandID is active under every mandant, while
            // one carrying another mandant's MandID is not. CurrentMandant is read only when
            // IsActive is true.
            return item.BO.IsActive && (item.BO.MandID == DORRIVIKApplicationSource.Application.CurrentMandant.BO.MandID || string.IsNullOrEmpty(item.BO.MandID));
        }

        protected override IList<HausBO> OnReloadData()
        {
            ServiceResponse<List<HausBO>> sr = BelmerelTask.Sync<ServiceResponse<List<HausBO>>>(() => DORRIVIKApplicationSource.Application.CoreBackend.GetHauses(DORRIVIKApplicationSource.Application.CurrentAccount, false), null);
            if (sr == null || sr.HasError)
                return null;

            return sr.Payload;
        }
    }
}
