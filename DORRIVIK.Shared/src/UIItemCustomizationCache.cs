/*
 * Caches UI customization records for the current account and mandant, ordered by a key built from
 * each record's label or editor names.
 */
using System;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
    public class UIItemCustomizationCache : LookupCacheBase<UIItemCustomizationBO>
    {
        public UIItemCustomizationCache()
        {
        }
        /// <summary>
        /// Uses the label pair when both label names are set, else the editor pair, else an empty
        /// string. For example, LabelParentName 'Form' and LabelItemName 'Name' give 'FormName',
        /// and records with neither pair sort together under the empty key.
        /// </summary>
        protected override System.IComparable OrderDelegate(UIItemCustomizationBO item)
        {
            if (!string.IsNullOrEmpty(item.BO.LabelParentName) && !string.IsNullOrEmpty(item.BO.LabelItemName))
            { //focused on Label Item
                return item.BO.LabelParentName  + item.BO.LabelItemName;
                
            }//focused on Editor
            else if (!string.IsNullOrEmpty(item.BO.EditorParentName) && !string.IsNullOrEmpty(item.BO.EditorItemName))
            {
                return item.BO.EditorParentName  + item.BO.EditorItemName;
            }

           return String.Empty;
        }

        protected override IList<UIItemCustomizationBO> OnReloadData()
        {
            // Runs the backend call synchronously; a failed or missing response returns null and
            // leaves the cache uninitialized.
            var ok = BelmerelTask.Sync(async () =>
                {
                    return await DORRIVIKApplicationSource.Application.CoreBackend.GetUICustomizations(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant);
                }, null);

            if (ok == null || ok.HasError)
                return null;

            return ok.Payload;
        }
    }
}
