/*
 * Shows a phone screen listing material entries from a MatErfVL view logic, with a text filter,
 * refresh, add and external-documents buttons, a progress bar and a no-data label. The base class
 * calls CreateViewLogic, OnCreateRootView, OnCustomizeControls and OnCreateBindings, which bind
 * controls to properties and commands of that logic. The list binding calls RenderItem for each
 * row it shows. RenderItem binds a row's colours, texts and buttons to one MatErfBO and passes the
 * item's GlobalID to the row commands. The three static converters are shared by every instance
 * and every row.
 */
using System;
using System.Collections.Generic;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DORRIVIK.Droid.PlatformHelpers;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    [Android.App.Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("MATERIALERFASSUNG", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class MatErfFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Created once per process and used for all rows. They hold no per-item state here, so
        /// sharing them is enough.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();


        protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
        {
            return new MatErfVL();
        }
        /// <summary>
        /// The cast only works because CreateViewLogic always returns a MatErfVL.
        /// </summary>
        protected MatErfVL Logic { get { return (MatErfVL)base.Logic; } }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflating with a null parent means the root element's layout_ parameters from the
            // XML are not applied.
            return inflater.Inflate(Resource.Layout.MatErfItem, null);
        }
        
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            // Each call passes a customization key and the default text used for that control.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblNoData), "Global_NoData", "(no data available)", null);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMatErfTitle), "Global_Search", "Search");
            
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            // ListView Setup
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pgbME), Logic, "LongActionInProgress");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnRefresh), Logic.RefreshCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFilter), Logic, "FullTextSearch");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAddMatErf), Logic.AddCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtDoku), Logic.ExtDokumenteCommand);
            // Rows come from FilteredMatErfList and are drawn by RenderItem. The list selection is
            // tied to the logic's CurrentME property.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.lvMatErf), Logic.FilteredMatErfList, RenderItem, Logic, "CurrentME");
            // The no-data label is visible only when the filtered list is empty. For example, a
            // Count of 0 shows it and a Count of 3 sets it to Gone.
            SetupSetterBinding(FindViewById<View>(Resource.Id.lblNoData), Logic.FilteredMatErfList, "Count", (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
        }

        private View RenderItem(MatErfBO item, Int32 position, IEnumerable<MatErfBO> items, View convertView, ViewGroup parent)
        {
            // A recycled row view is reused when the list supplies one. Otherwise a new
            // ContProjListItem row is inflated.
            View v = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.ContProjListItem, null);

            // A reused row still carries bindings to the item it showed before. Clearing them
            // first stops that older item from changing this row or firing its commands.
            RemoveBindings(v);
            SetupClickBinding(v, Logic.OpenCommand, item.GlobalID);

            RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.rlOuterMatErf));
            // ReiterOuter
            SetupSetterBinding(v.FindViewById<RelativeLayout>(Resource.Id.rlOuterMatErf), item, "ReiterTyp", (reiter, ll) =>
            {
                if (reiter== null)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.color_white));
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }); 


            RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.rlInnerMatErf));
            // ReiterInner
            SetupSetterBinding(v.FindViewById<RelativeLayout>(Resource.Id.rlInnerMatErf), item, "ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.color_white));
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            var tv = v.FindViewById<TextView>(Resource.Id.lblMatErfDate);
            RemoveBindings(tv);
            // The date is formatted through the shared DateTimeConverter.
            SetupTextViewBinding(tv, item, "BO.MatErfDatum", _dateTimeCnv);

            tv = v.FindViewById<TextView>(Resource.Id.lblMEDetailsCreatedBy);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "CreatedBy");

            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnEditMatErf));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnEditMatErf), Logic.EditCommand, item.GlobalID);

            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnReiterMatErf));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnReiterMatErf), Logic.ReiterCommand, item.GlobalID);

            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnDeleteMatErf));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnDeleteMatErf), Logic.DeleteCommand, item.GlobalID);

            // Each row button is enabled or disabled by its own flag on the item, separately from
            // the command it runs.
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnEditMatErf), item, "EditEnabled");
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnReiterMatErf), item, "ReiterEnabled");
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnDeleteMatErf), item, "DeleteEnabled");

            //TextView

            tv = v.FindViewById<TextView>(Resource.Id.lblMatErfText);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Material.BO.Bezeichnung");
            // Auto-size lets long material names fit the label.
            UICustMgr.CustomizeElement(this, tv, dialogName: "MaterialDialog", ctrlName: "dtDatum", enableAutoSize: true);
            UICustMgr.CustomizeElement(this, v.FindViewById(Resource.Id.cdotLabel1), "MatErfView_Material", "Material:", "MaterialDialog", "lblMaterial");

            tv = v.FindViewById<TextView>(Resource.Id.lblMatErfMenge);
            // Old bindings are removed first, like for the other fields of the row.
            RemoveBindings(tv);
            // Menge can be empty. For example, no value gives empty text and a value of 5 gives
            // "5".
            SetupSetterBinding(tv, item, "BO.Menge", (menge, _tv) =>
            {
                if(menge.HasValue)
                    _tv.Text = menge.ToString();
                else
                    _tv.Text = "";
            });
            UICustMgr.CustomizeElement(this, tv, dialogName: "MaterialDialog", ctrlName: "_neMenge", enableAutoSize: true);
            UICustMgr.CustomizeElement(this, v.FindViewById(Resource.Id.cdotLabel2), "MatErfView_Menge", "Menge:", "MaterialDialog", "lblMenge");

            tv = v.FindViewById<TextView>(Resource.Id.lblMatErfBeschreibung);
            // The remark is set once, not bound, so a later change to Bemerkung shows only when
            // the row is rendered again.
            tv.Text = item.BO.Bemerkung;
            UICustMgr.CustomizeElement(this, tv, dialogName: "MaterialDialog", ctrlName: "tbBeschreibung", enableAutoSize: true);
            UICustMgr.CustomizeElement(this, v.FindViewById(Resource.Id.cdotLabel3), "MatErfView_Bemerkung", "Bemerkung:", "MaterialDialog", "cdotLabel3");

            return v;
        }

    }
}
