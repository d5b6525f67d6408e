/*
 * Shows a list of ID and description pairs from the dialog's data, each row with a switch, and
 * writes the IDs of the checked rows back into the data's SelectedItems when OK is pressed.
 * OnCreate copies the data into _items and marks rows whose ID is already selected.
 * OnCreateBindings then attaches the list view to _items, with RenderItem building each row, and
 * wires the buttons. SelectedItems is changed only by OK.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System.Collections.ObjectModel;
using Activity = AndroidX.Fragment.App.FragmentActivity;
using Syncfusion.SfDataGrid;
using Android.Content;
using AndroidX.Fragment.App;
using Syncfusion.SfImageEditor;
using Android.Graphics;


namespace DORRIVIK.Droid
{
	public class MultipleItemSelectionDialog_Phone : EDKMDialogBase<MultipleItemSelectionArgs>
	{
		public MultipleItemSelectionDialog_Phone(Activity parentActivity) : base(parentActivity)
		{
		}

		protected override int ContentViewID { get { return Resource.Layout.MultipleItemSelectionDialog_Phone; } }

		public class GridItem : INotifyPropertyChanged
		{
			public int ID { get; set; }
			public string Description { get; set; }
			public bool Checked { get; set; }

			public event PropertyChangedEventHandler PropertyChanged;
		}

		private Button _okButton;
		private Button _cancelButton;
		private ObservableCollection<GridItem> _items = new ObservableCollection<GridItem>();

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// With no data context, neither _items nor Result is set.
			var ddCtx = DataContext;
			if (ddCtx == null)
				return;

			// Clearing first keeps rows from doubling if OnCreate runs again on the same instance.
			_items.Clear();
			// A row starts checked when its ID is already selected: items (1,"A") and (2,"B") with
			// SelectedItems [2] give A off and B on.
			foreach (var itemPair in ddCtx.Data.Items)
				_items.Add(new GridItem
				{
					ID = itemPair.Item1,
					Description = itemPair.Item2,
					Checked = ddCtx.Data.SelectedItems.Contains(itemPair.Item1)
				});

			// Cancel is the default, so any dismissal other than OK reports Cancel.
			DataContext.Result = DialogResultEnum.Cancel;
		}

		/// <summary>
		/// Its name is passed as a string to the list binding setup below.
		/// </summary>
		public GridItem _dummyItem { get; set; }

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
			UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok", null, null, null, false, false);
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			FindViewById<TextView>(Resource.Id.titleTextView).Text = DataContext.Data.Caption;
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.items), _items, RenderItem, this, "_dummyItem");
			_okButton = FindViewById<Button>(Resource.Id.okButton);
			_okButton.Click += OkButton_Click;
			_cancelButton = FindViewById<Button>(Resource.Id.cancelButton);
			_cancelButton.Click += CancelButton_Click;
		}

		private View RenderItem(GridItem item, int position, IEnumerable<GridItem> items, View convertView, ViewGroup parent)
		{
			// A recycled row arrives as convertView and is reused; a layout is inflated only when
			// there is none.
			var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.MultipleItemSelectionDialog_PhoneGridItem, null);
			view.FindViewById<TextView>(Resource.Id.name).Text = item.Description;
			var @switch = view.FindViewById<Android.Widget.Switch>(Resource.Id.checked_);
			// A recycled row's switch may still be bound to the item it showed before, so its
			// bindings are removed before binding it to this item's Checked.
			RemoveBindings(@switch);
			SetupSwitchBinding(@switch, item, "Checked");

			return view;
		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);

			// Handlers added in OnCreateBindings are detached here.
			_okButton.Click -= OkButton_Click;
			_cancelButton.Click -= CancelButton_Click;
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			DataContext.Result = DialogResultEnum.Ok;
			DataContext.Data.SelectedItems.Clear();
			// The selection is replaced, not merged, with checked IDs in list order; if none are
			// checked, SelectedItems ends empty and the result is still Ok.
			DataContext.Data.SelectedItems.AddRange(_items.Where(x => x.Checked).Select(x => x.ID));
			Dismiss();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DataContext.Result = DialogResultEnum.Cancel;
			Dismiss();
		}
	}
}
