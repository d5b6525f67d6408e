/*
 * Maps a boolean failure flag plus a text parameter to an Android Color taken from the app's
 * resources. The parameter is lowercased and searched for "foreground" or "background" and for
 * "itemheader". Together with the flag, these pick one resource colour, and every other
 * combination falls back to transparent. Only one-way conversion is supported; ConvertBack returns
 * null.
 */
using System;
using Android.App;
using Android.Graphics;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Droid
{
    public class ConflictedColorConverter : IValueConverter<object, Color>
    {
        #region IValueConverter Implementation
        public Color Convert (object value, object parameter, string language)
        {
            bool back = false;
            // Any value that is not a boxed boolean, null included, skips all lookups and yields
            // transparent.
            if (value is bool || value is bool?) {
                if (value is bool) {
                    back = (bool)value;
                } else if (value is bool?) {
                    back = ((value as bool?) == null ? false : (bool)(value as bool?));
                } else {
                    back = false;
                }

                String para = String.Empty;
                // A null parameter leaves para empty, so neither keyword matches and the method
                // returns transparent.
                if (parameter is Object) {
                    para = parameter.ToString ().ToLower ();
                } 

                // "foreground" is tested first, so a parameter containing both keywords gets a
                // foreground colour. Example: true with "ItemHeader_Background" lowercases to
                // "itemheader_background" and returns the fail background resource.
                if (para.Contains("foreground")) {					
                    //returns foreground color for items
					if (para.Contains("itemheader") == true) {
						if (back == false) {
							return Application.Context.Resources.GetColor (Resource.Color.conflicted_itemheadertext);
						} else {
							return Application.Context.Resources.GetColor (Resource.Color.conflicted_itemheadertext_fail);
						}
					} else {
						if (back == false) {
							return Application.Context.Resources.GetColor (Resource.Color.conflicted_itemheadertext);
						} else {
							return Application.Context.Resources.GetColor (Resource.Color.conflicted_itemheadertext_fail);
						}
					}
					
                } else if(para.Contains("background")) {					
                    //returns background color for items
					if (para.Contains("itemheader") == true) {
						if (back == false) {
							return Application.Context.Resources.GetColor (Resource.Color.conflicted_itemheaderbackground);
						} else {
							return Application.Context.Resources.GetColor (Resource.Color.conflicted_itempanel_fail_background);
						}
					} else {
						// A plain item row without a failure gets no background colour of its own.
						if (back == false) {
							return new Color ((int)Color.Transparent);
						} else {
							return Application.Context.Resources.GetColor (Resource.Color.conflicted_itempanel_fail_background);
						}
					}					
                }
                return Color.Transparent;
            }       
            return Color.Transparent;
        }
        public object ConvertBack (Color value, object parameter, string language)
        {
            return null;
        }
        #endregion
    }
}
