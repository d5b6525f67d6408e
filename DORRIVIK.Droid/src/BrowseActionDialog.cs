/*
 * Shows a list of ActionDescriptor entries as a grid of buttons and lets the user pick one.
 * ShowDialogAsync keeps the caption before handing the list to the base dialog. OnCreateBindings
 * writes that caption, or a translated default when it is empty, and fills the grid through
 * RenderActionItem. A tap marks the tapped descriptor Selected, sets the result to Ok and
 * dismisses the dialog. Leaving any other way keeps the Close result set in OnCreate. _buttonItems
 * links each recycled button to the descriptor it currently shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	public class BrowseActionDialog : EDKMDialogBase<List<ActionDescriptor>>
	{
		public BrowseActionDialog(FragmentActivity parentActivity) : base(parentActivity) { }

		private string _caption;
		private readonly Dictionary<Button, ActionDescriptor> _buttonItems = new Dictionary<Button, ActionDescriptor>();
		public async Task<DialogData<List<ActionDescriptor>>> ShowDialogAsync(List<ActionDescriptor> data, string caption)
		{
			_caption = caption;
			return await base.ShowDialogAsync(data);
		}

		protected override int ContentViewID
		{
			get
			{
				return Resource.Layout.BrowseActionDialog;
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
			if (!String.IsNullOrEmpty(_caption))
			{
				captionLabel.Text = _caption;
			}
			else
			{
				captionLabel.Text = EDKMApplication.Current.GetStringTranslation("BrowseActionDialog_Caption", "Actions");
			}
			GridView gridView = FindViewById<GridView>(Resource.Id.browseDialog_GridView);
			// Uses at most three columns, and fewer when there are fewer actions: 2 actions give 2
			// columns, while 7 actions give 3 columns over 3 rows.
			gridView.SetNumColumns(Math.Min(DataContext.Data.Count, 3));
			// The grid gets a new ObservableCollection copied from the list, but it holds the same
			// descriptor objects, so Selected set on a tap is visible in the caller's list.
			base.SetupGridViewBinding<ActionDescriptor>(gridView, new ObservableCollection<ActionDescriptor>(DataContext.Data), RenderActionItem);
		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);
		}

		private View RenderActionItem(ActionDescriptor item, int position, IEnumerable<ActionDescriptor> items, View convertView, ViewGroup parent)
		{
			// Reuse views from list if available
			var view = convertView;
			if (view == null)
			{
				// Views are recycled, so the click handler is added once here and acts on the item
				// currently bound to the button.
				view = this.Activity.LayoutInflater.Inflate(Resource.Layout.BrowseActionDialogGridItem, null);
				var newBtn = view.FindViewById<Button>(Resource.Id.browseDialogGridItem_Button);
				newBtn.Click += delegate
				{
					_buttonItems[newBtn].Selected = true;
					DataContext.Result = DialogResultEnum.Ok;
					this.Dismiss();
				};
			}
			var btn = view.FindViewById<Button>(Resource.Id.browseDialogGridItem_Button);
			_buttonItems[btn] = item;
			// Set the text of the button
			if (!String.IsNullOrEmpty(item.DisplayName))
			{
				btn.Text = item.DisplayName;
			}
			else
			{
				// Text and icon are reset in every branch because a recycled button may still
				// carry the previous action's text and drawable.
				btn.Text = String.Empty;
			}
			// Set the icon of the button
			if (!String.IsNullOrEmpty(item.IconName))
			{
				Drawable btnDrawable = IconResolver.Resolve(this.Activity, item.IconName);
				btn.SetCompoundDrawablesWithIntrinsicBounds(btnDrawable, null, null, null);
			}
			else
			{
				btn.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, null, null);
			}
			btn.Enabled = item.Enabled;
			return view;
		}
	}
}
