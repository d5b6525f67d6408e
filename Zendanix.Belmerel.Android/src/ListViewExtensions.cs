/*
 * Sizes a ListView to the full height of its rows by measuring each item view. When the adapter
 * exposes a public HeightCache property of type Dictionary<int, int>, it reuses that per-position
 * height table. PrerenderItems fills the table ahead of time, so a later ExpandToAllItems can sum
 * cached heights instead of building and measuring views.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Zendanix.Belmerel.Android
{
    public static class ListViewExtensions
    {
        /// <summary>
        /// Returns the height set on the layout parameters, or -1 if anything throws, including a
        /// null adapter. Example: padding of 8 and 8, three 40-pixel rows and a 1-pixel divider
        /// give 16 + 120 + 2 = 138.
        /// </summary>
        public static int ExpandToAllItems(this ListView lv)
        {
            try
            {
                if (lv.Adapter == null)
                    throw new ArgumentNullException("'lv' must be non-null");

                int totalHeight = lv.PaddingTop + lv.PaddingBottom;

                Dictionary<int, int> heightCache;

                PropertyInfo p = lv.Adapter.GetType().GetProperty("HeightCache");
                if(p != null && p.PropertyType == typeof(Dictionary<int, int>))
                {
                    heightCache = p.GetValue(
                        lv.Adapter)
                        as Dictionary<int, int>;
                }
                else
                    heightCache = null;

                for (int i = 0; i < lv.Count; i++)
                {
                    if(heightCache != null &&
                        heightCache.ContainsKey(i))
                    {
                        totalHeight += heightCache[i];
                    }
                    else
                    {
                        // A null convertView makes the adapter create a fresh view; the cache is
                        // checked again afterwards in case GetView filled it.
                        View listItem = lv.Adapter.GetView(
                            i,
                            null,
                            lv);

                        if (heightCache != null &&
                        heightCache.ContainsKey(i))
                        {
                            totalHeight += heightCache[i];
                        }
                        else
                        {
                            // Zero specs mean unspecified, so the item is measured at the height
                            // it asks for.
                            listItem.Measure(0, 0);
                            totalHeight += listItem.MeasuredHeight;

                            // When the adapter has no HeightCache, the height is not cached.
                            if (heightCache != null)
                                heightCache.Set(i,
                                    listItem.MeasuredHeight);
                        }
                    }
                }

                // Dividers sit only between rows, hence one fewer than the item count.
                totalHeight += lv.DividerHeight * (lv.Count - 1);

                lv.LayoutParameters.Height = totalHeight;

                return totalHeight;
            }
            catch (Exception)
            {

            }

            return -1;
        }

        /// <summary>
        /// Measures and caches every uncached row. Does nothing when the adapter has no suitable
        /// HeightCache, and unlike ExpandToAllItems it lets exceptions reach the caller.
        /// </summary>
        public static void PrerenderItems(this ListView lv)
        {
            if (lv.Adapter == null)
                throw new ArgumentNullException("'lv' must be non-null");

            Dictionary<int, int> heightCache;

            PropertyInfo p = lv.Adapter.GetType().GetProperty("HeightCache");
            if (p != null && p.PropertyType == typeof(Dictionary<int, int>))
            {
                heightCache = p.GetValue(
                    lv.Adapter)
                    as Dictionary<int, int>;

                for (int i = 0; i < lv.Count; i++)
                {
                    if (!heightCache.ContainsKey(i))
                    {
                        View listItem = lv.Adapter.GetView(
                            i,
                            null,
                            lv);

                        listItem.Measure(0, 0);
                        heightCache.Set(i,
                                listItem.MeasuredHeight);
                    }
                }
            }
        }
    }
}
