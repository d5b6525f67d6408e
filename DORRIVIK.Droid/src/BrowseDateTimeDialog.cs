/*
 * Dialog for a DateTimeOffset value using the BrowseDateTimeDialog layout. ShowDialogAsync keeps
 * the caption and forwards the start value, OnCreate presets the result to Close, and
 * OnCreateBindings writes the caption into the header.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
	public class BrowseDateTimeDialog : EDKMDialogBase<DateTimeOffset>
	{
		public BrowseDateTimeDialog(FragmentActivity parentActivity) : base(parentActivity) { }

		private string _caption;
		public async Task<DialogData<DateTimeOffset>> ShowDialogAsync(DateTimeOffset date, string caption)
		{
			_caption = caption;
			return await base.ShowDialogAsync(date);
		}

		protected override int ContentViewID
		{
			get
			{
				return Resource.Layout.BrowseDateTimeDialog;
			}
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Default in case user closes using 'Back' button
			DataContext.Result = DialogResultEnum.Close;

		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			TextView captionLabel = FindViewById<TextView>(Resource.Id.browseDialog_Caption);
			// When the caption is null or empty, the header keeps whatever text the layout
			// defines, and no translated fallback is applied.
			if (!String.IsNullOrEmpty(_caption))
			{
				captionLabel.Text = _caption;
			}
		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);
		}
	}
}
