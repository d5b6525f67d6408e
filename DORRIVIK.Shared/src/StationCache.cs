/*
 * Caches StationBO items for the current account, sorted by Name. A station counts as active when
 * its own flag is set and its house is among the active houses of the application's HausCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
namespace DORRIVIK.Shared
{
    public class StationCache : LookupCacheBase<StationBO>
    {
        

        public StationCache()
        {
        }

        protected override System.IComparable OrderDelegate(StationBO item)
        {
            return item.BO.Name;
        }

        /// <summary>
        /// Guards the one-time computation of _hausids.
        /// </summary>
        object _hausids_lock = new object();
        List<int> _hausids = null;

        /// <summary>
        /// The active house IDs are read from HausCache.ActiveItems on first use and then kept for
        /// the cache's lifetime, so later house changes do not alter them.
        /// </summary>
        protected List<int> HausIDs
        {
            get
            {
                lock (_hausids_lock)
                {
                    if (_hausids == null)
                    {
                        _hausids = DORRIVIKApplicationSource.Application.HausCache.ActiveItems.Select(x => x.ID).ToList();
                    }
                }
                return _hausids;

            }
        }

        /// <summary>
        /// Never returns null, so the base ActiveItems filter uses this result directly.
        /// </summary>
        protected override bool? IsActiveDetector(StationBO item)
        {
            return item.BO.IsActive&&HausIDs.Contains(item.BO.HausID);
        }

        protected override IList<StationBO> OnReloadData()
        {
            var ok = BelmerelTask.Sync(async () =>
               {
                   // Requested by account only, without a mandant, and with inactive stations
                   // included.
                   return await DORRIVIKApplicationSource.Application.CoreBackend.GetStations(DORRIVIKApplicationSource.Application.CurrentAccount, false);
               }, null);
                
                if (ok == null || ok.HasError)
                    return null;
          
              return ok.Payload;
        }
    }
}
