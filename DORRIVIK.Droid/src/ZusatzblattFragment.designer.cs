using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace DORRIVIK.Droid
{
	using Android.App;
	using Android.Content;
	using Android.Views;
	using Android.Widget;
	using AndroidX.Fragment.App;
	using Android.OS;
	using Android.Graphics;
	using Android.Content.Res;
	using Android.Util;
	using Android.Runtime;

	using Zendanix.Belmerel.Android;
	using Zendanix.Belmerel.Shared;
	using DORRIVIK.Shared;
	using DORRIVIK.Shared.VL;
    using System.Diagnostics.CodeAnalysis;

    public partial class ZusatzblattFragment
	{

		public ZusatzblattFragment()
		{
		}

		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static SolidColorConverter _colorCnv = new SolidColorConverter();
		private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		protected override ViewLogicBase CreateViewLogic()
		{
			return new ZusatzblattVL();
		}

		protected ZusatzblattVL Logic
		{
			get { return (ZusatzblattVL)base.Logic; }
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			View _ReturnView = inflater.Inflate(Resource.Layout.ZusatzblattView, null);

			return _ReturnView;
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			UICustMgr.CustomizeElement(this,
				this.FindViewById<View>(Resource.Id.ZusatzblattView_noData),
				"Global_NoData", "(no data available)"
);
			UICustMgr.CustomizeElement(this,
				this.FindViewById<TextView>(Resource.Id.ZusatzblattView_lblSearchButton),
				"Global_Search", "Search"
);
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.ZusatzblattView_vProgress), Logic, "LongActionInProgress");
			SetupButtonBinding(this.FindViewById<Button>(Resource.Id.ZusatzblattView_btnRefresh), Logic.RefreshCommand, false);
			SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.ZusatzblattView_tbSearch), Logic, "FullTextSearch");
			SetupButtonBinding(this.FindViewById<Button>(Resource.Id.ZusatzblattView_btnAdd), Logic.AddCommand, false);            SetupListViewBinding<ZusatzblattBO>(this.FindViewById<ListView>(Resource.Id.ZusatzblattView_listView), Logic.FilteredZusatzblattList, RenderItem, Logic, "CurrentZUSATZBLATT", false);

			SetupSetterBinding<int, View>(this.FindViewById<View>(Resource.Id.ZusatzblattView_noData)
					, Logic.FilteredZusatzblattList, "Count", (value, v) => { v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone; }
					, null
			);
		}

		private View RenderItem(ZusatzblattBO item, int position, IEnumerable<ZusatzblattBO> items, View convertView, ViewGroup parent)
		{
			var _ConvertView = convertView;
			if (_ConvertView == null)
			{
				_ConvertView = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.ZusatzblattItemView, null);
			}
			RemoveBindings(_ConvertView);
			SetupClickBinding(_ConvertView, Logic.OpenCommand, item.GlobalID);

			RemoveBindings(_ConvertView.FindViewById<RelativeLayout>(Resource.Id.ZusatzblattItemView_RoundRect));

			SetupSetterBinding<ReiterTypBO, RelativeLayout>(_ConvertView.FindViewById<RelativeLayout>(Resource.Id.ZusatzblattItemView_RoundRect), item, "ReiterTyp", (reiter, ll) =>
							{
								if (reiter == null)
								{
									ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
								}
								else
								{
									ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
								}
							}, null);
			RemoveBindings(_ConvertView.FindViewById<RelativeLayout>(Resource.Id.ZusatzblattItemView_RoundRectContent));

			SetupSetterBinding<ReiterTypBO, RelativeLayout>(_ConvertView.FindViewById<RelativeLayout>(Resource.Id.ZusatzblattItemView_RoundRectContent), item, "ReiterTyp", (reiter, ll) =>
							{
								if (reiter == null)
								{
									ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
								}
								else
								{
									ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
								}
							}, null);

			RemoveBindings(_ConvertView.FindViewById<TextView>(Resource.Id.ZusatzblattItemView_Date));
			SetupTextViewBinding<object>(_ConvertView.FindViewById<TextView>(Resource.Id.ZusatzblattItemView_Date), item, "BO.CreatedOn", _dateTimeCnv, null);

			RemoveBindings(_ConvertView.FindViewById<TextView>(Resource.Id.ZusatzblattItemView_User));
			SetupTextViewBinding(_ConvertView.FindViewById<TextView>(Resource.Id.ZusatzblattItemView_User), item, "CreatedBy");

			RemoveBindings(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnEdit));
			SetupButtonBinding(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnEdit), Logic.EditCommand, item.GlobalID, false);

			RemoveBindings(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnReiter));
			SetupButtonBinding(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnReiter), Logic.ReiterCommand, item.GlobalID, false);

			RemoveBindings(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnDelete));
			SetupButtonBinding(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnDelete), Logic.DeleteCommand, item.GlobalID, false);

			SetupViewEnabledBinding(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnEdit), item, "EditEnabled", false);
			SetupViewEnabledBinding(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnDelete), item, "DeleteEnabled", false);
			SetupViewEnabledBinding(_ConvertView.FindViewById<Button>(Resource.Id.ZusatzblattItemView_btnReiter), item, "ReiterEnabled", false);

			RemoveBindings(_ConvertView.FindViewById<TextView>(Resource.Id.ZusatzblattItemView_lblZusatzblatt));
			SetupTextViewBinding(_ConvertView.FindViewById<TextView>(Resource.Id.ZusatzblattItemView_lblZusatzblatt), item, "Bemerkung");
			UICustMgr.CustomizeElement(this, _ConvertView.FindViewById<TextView>(Resource.Id.ZusatzblattItemView_lblZusatzblatt),
				null, null,
				"ZusatzblattDialog", "tbZusatzblatt", null
, true);
			UICustMgr.CustomizeElement(this, _ConvertView.FindViewById<TextView>(Resource.Id.ZusatzblattItemView_lblZusatzblattHeader),
				"ZusatzblattView_Zusatzblatt", "Zusatzblatt:",
				"ZusatzblattDialog", "lblDiag", null);

			return _ConvertView;
		}



	}


}
