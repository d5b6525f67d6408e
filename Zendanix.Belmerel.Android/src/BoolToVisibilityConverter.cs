/*
 * Maps a bool to Visible or Gone and back; a boxed bool parameter of true inverts the mapping, and
 * any other parameter, including null, leaves it direct.
 */
using System;
using Android.Views;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
	public class BoolToVisibilityConverter : IValueConverter<bool, ViewStates>
	{
		public ViewStates Convert(bool value, object parameter, string language)
		{
			var visibleIfFalse = false;
			if (parameter is bool)
				visibleIfFalse = (bool)parameter;

			if (visibleIfFalse)
			{
				if (value == false)
					return ViewStates.Visible;
				else
					return ViewStates.Gone;
			}
			else
			{
				if (value == false)
					return ViewStates.Gone;
				else
					return ViewStates.Visible;
			}
		}

		public bool ConvertBack(ViewStates value, object parameter, string language)
		{
			var visibleIfFalse = false;
			if (parameter is bool)
				visibleIfFalse = (bool)parameter;

			if (visibleIfFalse)
			{
				// When inverted, any state other than Visible, such as Gone or Invisible, reads
				// back as true; when direct, only Visible reads back as true.
				return value != ViewStates.Visible;
			}
			else
			{
				return value == ViewStates.Visible;
			}
		}
	}
}
