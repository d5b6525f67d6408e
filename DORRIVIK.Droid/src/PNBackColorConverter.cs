/*
 * Gives a PflegenachweisBO row a light olive background when its EditForbidden flag is set and a
 * transparent one otherwise. Any other value converts to null, and converting back always yields
 * null.
 */
using System;
using Android.App;
using Android.Graphics;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;

namespace DORRIVIK.Droid
{
    public class PNBackColorConverter : IValueConverter<object, object>
    {
        #region IValueConverter Implementation
        public object Convert (object value, object parameter, string language)
        {
            if (value is PflegenachweisBO) {
                // The chosen Color is returned boxed as object.
                Color bg;
                if ((value as PflegenachweisBO).EditForbidden) {
                    bg = Application.Context.Resources.GetColor (Resource.Color.oliveLight);
                }
                else {
                    bg = Color.Transparent;
                }
                return bg;
            }
            return null;
        }

        public object ConvertBack (object value, object parameter, string language)
        {
            return null;
        }
        #endregion
    }
}
