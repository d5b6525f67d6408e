/*
 * Caches the Pflegekriterium lookup items and adds two views over the same list. One holds the
 * items whose IntData is 1, and the other holds those that are also active and allowed for the
 * current mandant. Reloading, change handling and sorting by Bezeichnung come from LookUpItemCache
 * and LookupCacheBase. The extra views are built right after the base initialization.
 */
using System.Collections.Generic;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using Belmerel = Zendanix.Belmerel;

namespace DORRIVIK.Shared
{
    public class PflegekriteriumCache : LookUpItemCache
    {
        Belmerel.Shared.CollectionView<LookUpItemBO> _atVisibleOnly;
        Belmerel.Shared.CollectionView<LookUpItemBO> _atVisibleOnlyActive;

        public PflegekriteriumCache()
            : base(LookUpTypeEnum.Pflegekriterium)
        {
           
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Built even when the base load returned null, over whatever _items holds at that
            // moment; only items with IntData equal to 1 are kept.
            _atVisibleOnly = new CollectionView<LookUpItemBO>(_items,
                   x => x.BO.IntData == 1);
            _atVisibleOnly.OrderBy = OrderDelegate;

            // Applies the base IsActiveDetector's active and mandant rule plus IntData 1. For
            // example, an active item with MandIDs entries ' A' and ' B' shows for mandant A and
            // not for mandant C, and an empty MandIDs shows for every mandant.
            _atVisibleOnlyActive = new CollectionView<LookUpItemBO>(_items,bo =>
                {
                    if (bo.BO.IsActive && bo.BO.IntData == 1)
                    {
                        if (!string.IsNullOrEmpty(bo.BO.MandIDs))
                        {
                            var mands = bo.BO.MandIDs.ToListFromDelimitedString(x => x).Select(x => x.Trim());

                            if (mands.Contains(string.Empty) || mands.Contains(DORRIVIKApplicationSource.Application.CurrentMandant.BO.MandID))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }

                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                });

            _atVisibleOnlyActive.OrderBy = OrderDelegate;
        }

        protected override System.IComparable OrderDelegate(LookUpItemBO item)
        {
            return item.BO.Bezeichnung;
        }

        /// <summary>
        /// Triggers lazy loading before returning the view, so it stays null until a load has
        /// succeeded.
        /// </summary>
        public Belmerel.Shared.CollectionView<LookUpItemBO> ATVisibleOnly
        {
            get { EnsureInitialized(); return _atVisibleOnly; }
        }

        public Belmerel.Shared.CollectionView<LookUpItemBO> ATVisibleOnlyActive
        {
            get { EnsureInitialized(); return _atVisibleOnlyActive; }
        }

        /// <summary>
        /// Requests the Pflegekriterium type directly, the same request the base class builds from
        /// the type passed to its constructor.
        /// </summary>
        protected override IList<LookUpItemBO> OnReloadData()
        {
            var ok = BelmerelTask.Sync(async () =>
                {
                    return await DORRIVIKApplicationSource.Application.CoreBackend.GetLookUpItems(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, LookUpTypeEnum.Pflegekriterium,false);
                }, null);

            if (ok!=null && !ok.HasError)
                return ok.Payload;
            else
                return null;
        }
    }
}
