/*
 * Lookup cache of entity customizations that reloads its whole list from the backend for the
 * current account and mandant, and sorts items by a key built from each item's EntityID and
 * FieldID.
 */
using System.Collections.Generic;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class EntityCustomizationCache : LookupCacheBase<EntityCustomizationBO>
    {

        public EntityCustomizationCache()
            : base()
        {

        }

        protected override System.IComparable OrderDelegate(EntityCustomizationBO item)
        {
            return item.BO.EntityID + item.BO.FieldID;
        }        

        protected override IList<EntityCustomizationBO> OnReloadData()
        {
            // Account and mandant are read each time a reload runs, so a reload uses whichever
            // ones are current then.
            ServiceResponse<List<EntityCustomizationBO>> sr = BelmerelTask.Sync<ServiceResponse<List<EntityCustomizationBO>>>(() => DORRIVIKApplicationSource.Application.CoreBackend.GetEntityCustomizations(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant), null);
            
            // A null response or an error yields null rather than an empty list.
            if (sr == null || sr.HasError)
                return null;

            return sr.Payload;
        }
    }
}
