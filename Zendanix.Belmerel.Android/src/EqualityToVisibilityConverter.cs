/*
 * Visible when the bound value equals the parameter, Gone otherwise; a null value is Visible only
 * when the parameter is null too.
 */
using System;
using Zendanix.Belmerel.Shared;
using Android.Views;

namespace Zendanix.Belmerel.Android
{
	public class EqualityToVisibilityConverter : IValueConverter<object, ViewStates>
	{
		public ViewStates Convert(object value, object parameter, string language)
		{
			if (value != null)
			{
				if (value is Enum && parameter != null)
				{
					// Enums compare by numeric value against the parameter parsed as an int; an
					// unparsable parameter counts as 0, so a parameter of "2" matches a member
					// whose value is 2.
					var currentValue = (int)value;
					int comparison_value;
					int.TryParse(parameter.ToString(), out comparison_value);
					if (currentValue == comparison_value)
						return ViewStates.Visible;
					else
						return ViewStates.Gone;
				}
				else
				{
					if (value.Equals(parameter))
						return ViewStates.Visible;
					else
						return ViewStates.Gone;
				}
			}
			else
			{
				if (parameter != null)
					return ViewStates.Gone;
				else
					return ViewStates.Visible;
			}
		}

		public object ConvertBack(ViewStates value, object parameter, string language)
		{
			return null;
		}
	}
}
