/*
 * Caches the lookup items of one LookUpTypeEnum value, loaded from the core backend for the
 * current account and mandant and sorted by Bezeichnung. A LookUpChangedEventArgs broadcast that
 * names this type makes the cache reload the whole list. The reload is merged into the existing
 * items under the shared lock, and the change is then announced with LookUpCacheChangedEventArgs.
 */
using System.Collections.Generic;
using System.Linq;
using DORRIVIK.Shared.Backend;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Cached LookUps
    /// </summary>
    public class LookUpItemCache : LookupCacheBase<LookUpItemBO>
    {

        /// <summary>
        /// Set once per instance; it selects both what OnReloadData fetches and which change
        /// broadcasts trigger a reload.
        /// </summary>
        private LookUpTypeEnum _lookupType;
        public LookUpItemCache(LookUpTypeEnum lookupType)
      
        {
            this._lookupType = lookupType;

            EventBroadcaster.Current.SubscribeEvent<LookUpChangedEventArgs>(OnLookUpChanged);
        }

      

        private void OnLookUpChanged(System.Type targs, BroadcastEventArgs args)
        {
            if (targs == typeof(LookUpChangedEventArgs) && args is LookUpChangedEventArgs && (args as LookUpChangedEventArgs).ChangedLookUps.Contains(_lookupType))
            {
                lock (_accesslock)
                {
                    // The merge is bracketed by BeginSyncItems and FinishSyncItems, the same way
                    // ListChanged does it, so the views are paused while _items changes.
                    this.BeginSyncItems();
                    this.SyncItems(this.OnReloadData());
                    this.FinishSyncItems();
                }
                // Fired after the lock is released, on the UI task scheduler, telling listeners
                // which lookup type was reloaded.
                EventBroadcaster.Current.FireEventAsync(new LookUpCacheChangedEventArgs() { ChangedLookUp = _lookupType }, BelmerelApplicationBase.Current.UITaskScheduler);
            }
        }




        protected override System.IComparable OrderDelegate(LookUpItemBO item)
        {
            return item.BO.Bezeichnung;
        }

        protected override IList<LookUpItemBO> OnReloadData()
        {
            var ok = BelmerelTask.Sync(async () =>
            {
                return await DORRIVIKApplicationSource.Application.CoreBackend.GetLookUpItems(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _lookupType, false);
            
            },null);

            // A missing or failed response yields null, which SyncItems ignores and OnInitialize
            // treats as not initialized.
            return ok == null || ok.HasError ? null : ok.Payload;
        }
    }
}
