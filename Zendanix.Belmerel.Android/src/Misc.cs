using System;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// Converts sizes between density-independent units and pixels of the current screen.
    /// </summary>
    public static class Misc
    {
        /// <summary>
        /// Convert density-independent pixels (dp) to screen pixels.
        /// </summary>
        /// <param name="dp">The size in dp</param>
        /// <returns>The size in pixels</returns>
        public static float DpToPx(float dp)
        {
            // One dp is one pixel at 160 dpi; the density is the screen's factor against that, so
            // 10 dp on a 240 dpi screen (density 1.5) become 15 px.
            return dp * global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// Convert screen pixels to density-independent pixels (dp).
        /// </summary>
        /// <param name="px">The size in pixels</param>
        /// <returns>The size in dp</returns>
        public static float PxToDp(float px)
        {
            return px / global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// Convert screen pixels to scale-independent pixels (sp), the unit of font sizes, which
        /// also follows the user's font size setting.
        /// </summary>
        /// <param name="px">The size in pixels</param>
        /// <returns>The size in sp</returns>
        public static float PxToFontDp(float px)
        {
            return px / global::Android.App.Application.Context.Resources.DisplayMetrics.ScaledDensity;
        }
    }
}
