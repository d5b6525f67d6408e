using System.Collections.Generic;
using Android.App;
using Android.Content;

#if B4Android
using Xamarin.Essentials;
#endif

using Android.Graphics;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("FACHPERS", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class BwFachpersonFragment_Phone : EDKMFragmentBase
    {
	    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
		
        protected override ViewLogicBase CreateViewLogic()
        {
            return new BwFachpersonVL();
        }

        protected BwFachpersonVL Logic
        {
            get { return (BwFachpersonVL) base.Logic; }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.layout_bwfachperson_fragment, null);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.lbl_Nodata), "Global_NoData", "(no data available)");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.splash_progress_bar_Droid), Logic, "LongActionInProgress");
            SetupButtonBinding(this.FindViewById<Button>(Resource.Id.buttonRefresh_Droid), Logic.RefreshCommand);
            SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnAdd_Droid), Logic.AddCommand);
            SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnExtDokumente_Droid), Logic.ExtDokumenteCommand);
            SetupListViewBinding<BwFachpersonBO>(this.FindViewById<ListView>(Resource.Id.listOfData_Droid), Logic.BwFachpersonList,
            RenderItem, Logic, "CurrentBWFACHPERSON");

            // noDataText is shown when list is empty
            SetupSetterBinding<int, View>(this.FindViewById<View>(Resource.Id.lbl_Nodata), Logic.BwFachpersonList, "Count", (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
        }

        private View RenderItem(BwFachpersonBO item, int position, IEnumerable<BwFachpersonBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView ?? ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.layout_bwfachperson_fragment_cell, null);

            this.RemoveBindings(view);

            this.SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

            TextView tb;

            // FachPersonName
            tb = view.FindViewById<TextView>(Resource.Id.lblFachPersonName);
            this.RemoveBindings(tb);
            this.SetupTextViewBinding(tb, item, "FachPersonName");

            // Edit button
            this.RemoveBindings(view.FindViewById<Button>(Resource.Id.btnEdit));
            this.SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnEdit), Logic.EditCommand, item.GlobalID);

            // Delete button
            this.RemoveBindings(view.FindViewById<Button>(Resource.Id.btnDelete));
            this.SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnDelete), Logic.DeleteCommand, item.GlobalID);
            this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnEdit), item, "EditEnabled");
            this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnDelete), item, "DeleteEnabled");

            // FachpBezugName
            tb = view.FindViewById<TextView>(Resource.Id.lblFachpBezug);
            this.RemoveBindings(tb);
            this.SetupTextViewBinding(tb, item, "FachpBezugName");
            UICustMgr.CustomizeElement(this, tb, null, null, "BewohnerFachpersonenDialog", "cbFunktion", null, true);

            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblFunktion), "BwFachpersonView_FachpBezug", "Verhältnis / Funktion:", "BewohnerFachpersonenDialog", "lblFunktion");

            // Bemerkung
            tb = view.FindViewById<TextView>(Resource.Id.tbBemerkung);
            this.RemoveBindings(tb);
            this.SetupTextViewBinding(tb, item, "BO.Bemerkung");
            UICustMgr.CustomizeElement(this, tb, null, null, "BewohnerFachpersonenDialog", "tbBemerkung", null, true);

            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblBemerkung), "BwFachpersonView_Bemerkung", "Bemerkung:", "BewohnerFachpersonenDialog", "lblBemerkung");


            return view;
        }
	}
}
