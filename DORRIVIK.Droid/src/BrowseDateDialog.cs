/*
 * Dialog for a DateTimeOffset value, shown through the base dialog. ShowDialogAsync keeps the
 * caption and passes the start value on, OnCreate presets the result to Close, and
 * OnCreateBindings puts the caption into the header label.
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
	public class BrowseDateDialog : EDKMDialogBase<DateTimeOffset>
	{
		public BrowseDateDialog(FragmentActivity parentActivity) : base(parentActivity) { }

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
				return Resource.Layout.BrowseDateDialog;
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
			// A null or empty caption leaves the header with the layout's own text, with no
			// translated default as in BrowseActionDialog.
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
