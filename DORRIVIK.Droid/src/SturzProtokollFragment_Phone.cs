/*
 * Shows a phone list of fall records (SturzProtokollBO) from SturzProtokollVL and binds the
 * toolbar, search box and each row to that logic's commands and properties. The base fragment
 * calls CreateViewLogic, OnCreateRootView, OnCustomizeControls and OnCreateBindings, and the Logic
 * property relies on the instance that CreateViewLogic returns. Rows are drawn by RenderItem,
 * which the list binding calls for each visible item; it reuses row views, so it clears old
 * bindings before setting new ones. Field labels and values in each row are customised under the
 * SturzDialogNew view name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Android;
using DORRIVIK.Droid;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Droid.PlatformHelpers;
using Syncfusion.SfDataGrid;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the fragment under the key STURZPROTOKOLL for the phone form factor on Android,
    /// next to the Android activity attributes.
    /// </summary>
    [ViewRegistration("STURZPROTOKOLL", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    public class SturzProtokollFragment_Phone : DORRIVIKFragmentBase
    {
        /// <summary>
        /// The converters are static and shared by all instances and rows, so they must not hold
        /// per-row state.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

        /// <summary>
        /// The base class calls this to get the logic object. The Logic property below casts it
        /// back to SturzProtokollVL, so a different type here would make that cast throw.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new SturzProtokollVL();
        }

        /// <summary>
        /// Typed view of base.Logic, valid only after CreateViewLogic has supplied it.
        /// </summary>
        protected DORRIVIK.Shared.VL.SturzProtokollVL Logic { get { return (DORRIVIK.Shared.VL.SturzProtokollVL)base.Logic; } }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflates the phone layout with no parent; the base class places the returned view.
            return inflater.Inflate(Resource.Layout.SturzProtokollView_Phone, null);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            // Each call passes a customisation key and a default text, here for the empty-list
            // notice and the search field.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.txtNoData), "Global_NoData", "(no data available)", null, null, null);           
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_Globalsearch), "Global_Search", "Search", null, null, null);
        }

        protected override void OnCreateBindings()
        {
            // The base bindings are set up first, then this view's own bindings.
            base.OnCreateBindings();

            // The progress bar is shown or hidden by the logic's LongActionInProgress property.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.LongActionBar), Logic, "LongActionInProgress");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.buttonUpdateTag), Logic.RefreshCommand);
            // Text typed in the search field goes to FullTextSearch, which the logic uses to fill
            // FilteredSturzProtokollList.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.SturzProtokollView_Phone_Globalsearch), Logic, "FullTextSearch");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.buttonNew), Logic.AddCommand);           
            SetupButtonBinding(FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnExt), Logic.ExtDokumenteCommand);

            // The list shows FilteredSturzProtokollList, with RenderItem building each row; Logic
            // and CURRENTSP are also passed to the binding.
            SetupListViewBinding<SturzProtokollBO>(
                FindViewById<ListView>(Resource.Id.SturzProtokollView_Phone_Listview),
                Logic.FilteredSturzProtokollList,
                RenderItem, Logic, "CURRENTSP");

            // Follows the list's Count: with 0 items the no-data text is Visible, with 3 items it
            // is Gone.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.txtNoData),
                Logic.FilteredSturzProtokollList, "Count", (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
        }

        /// <summary>
        /// Builds or refreshes one row for item. A recycled convertView is reused, so every control
        /// is cleared of its earlier bindings before it is bound to the new item. Without this, a
        /// reused row would still react to the previous record.
        /// </summary>
        private View RenderItem(SturzProtokollBO item, int position, IEnumerable<SturzProtokollBO> items, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                var inflater = this.Activity.LayoutInflater;
                // Inflated only when the list has no view to recycle.
                view = inflater.Inflate(Resource.Layout.SturzProtokollView_Row_Phone, null);
            }

            RemoveBindings(view);

            // Tapping the whole row runs OpenCommand with this item's GlobalID.
            SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);
           
            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.SturzProtokollView_Phone_Tag));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.SturzProtokollView_Phone_Tag), item, "ReiterTyp",
            (reiter, ll) =>
            {
                // With no ReiterTyp the tag strip uses the SturzZeitStufe0Color resource.
                // Otherwise it uses the tab's colour, converted with the "mild" option and the UI
                // language code, for example "de".
                if (reiter == null) ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.SturzZeitStufe0Color));
                else ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });          

            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.SturzProtokollView_Phone_Reiter));
            // The Reiter area gets the same colour rule as the tag strip, bound to the same
            // ReiterTyp property.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.SturzProtokollView_Phone_Reiter), item, "ReiterTyp",
            (reiter, ll) =>
            {
                if (reiter == null) ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.SturzZeitStufe0Color));
                else ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });
                        
            var tv1 = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzProtokollDatum);
            RemoveBindings(tv1);
            // The record date goes through the shared DateTimeConverter, like the fall time and
            // doctor-entry date below.
            SetupTextViewBinding(tv1, item, "BO.SturzProtokollDatum", _dateTimeCnv);

            tv1 = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_Pfleger);
            RemoveBindings(tv1);
            SetupTextViewBinding(tv1, item, "CreatedBy");

            RemoveBindings(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnUpdate));
            // Each row button passes this item's GlobalID, so the command acts on this record and
            // not on a selected one.
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnUpdate), Logic.EditCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnArztUpdate));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnArztUpdate), Logic.EditArztCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnReiter));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnReiter), Logic.ReiterCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnDelete));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnDelete), Logic.DeleteCommand, item.GlobalID);

            // Each button is enabled by its own property on the item, so edit, doctor edit, tab
            // and delete can be allowed separately.
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnUpdate), item, "EditEnabled");
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnArztUpdate), item, "ArztEditEnabled");
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnReiter), item, "ReiterEnabled");
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.SturzProtokollView_Phone_btnDelete), item, "DeleteEnabled");

            var tv7 = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzZeitpunkt_Datum);
            RemoveBindings(tv7);
            SetupTextViewBinding(tv7, item, "SturzZeitpunktDatum", _dateTimeCnv);
            // The value field is customised under its control name in SturzDialogNew with
            // isRequired set to true. The header below gets a text key, a default label and its
            // own control name.
            UICustMgr.CustomizeElement(this, tv7, controlname: "dtSturzzeit", viewname: "SturzDialogNew", isRequired: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzZeitpunkt_Header), "SturzProtokollView_SturzZeitpunkt", "Zeitpunkt des Sturzes:", viewname: "SturzDialogNew", controlname: "lblSturzzeit");

            var tv1Dauer = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_Dauer);
            RemoveBindings(tv1Dauer);
            // A null duration shows an empty field; a value such as 15 shows "15".
            SetupSetterBinding<int?, TextView>(tv1Dauer, item, "BO.HilfeLeistungsDauer", (dauer, tv) =>
            {
                if (dauer != null)
                    tv.Text = dauer.Value.ToString();
                else
                    tv.Text = "";
            });
            UICustMgr.CustomizeElement(this, tv1Dauer, controlname: "tbDauer", viewname: "SturzDialogNew", isRequired: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_Dauer_Header), "SturzProtokollView_Dauer", "Dauer:", viewname: "SturzDialogNew", controlname: "lblDauer");

            var tv2 = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzOrt);
            RemoveBindings(tv2);
            // The location is shown through SturzOrtName on the item, while its remark is read
            // from BO.SturzOrtBemerkung.
            SetupTextViewBinding(tv2, item, "SturzOrtName");
            UICustMgr.CustomizeElement(this, tv2, controlname: "cbSturzOrt", viewname: "SturzDialogNew", isRequired: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzOrt_Header), "SturzProtokollView_SturzOrtName", "Sturzort:", viewname: "SturzDialogNew", controlname: "lblSturzOrt");

            var tv2Komm = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzOrtKommentar);
            RemoveBindings(tv2Komm);
            SetupTextViewBinding(tv2Komm, item, "BO.SturzOrtBemerkung");
            UICustMgr.CustomizeElement(this, tv2Komm, controlname: "tbSturzOrtKomm", viewname: "SturzDialogNew", isRequired: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzOrtKommentar_Header), "SturzProtokollView_SturzOrtBemerkung", "Sturzort Kommentar:", viewname: "SturzDialogNew", controlname: "lblSturzOrtKomm");

            var tv3 = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzArt);
            RemoveBindings(tv3);
            // The fall type is shown through SturzArtName on the item, while its remark is read
            // from BO.SturzArtBemerkung.
            SetupTextViewBinding(tv3, item, "SturzArtName");
            UICustMgr.CustomizeElement(this, tv3, controlname: "cbSturzArt", viewname: "SturzDialogNew", isRequired: true);
            // The Sturzart header is customised on the SturzArt header view and under the
            // lblAusfuhrArt control name, as the code stands.
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzArt_Header), "SturzProtokollView_SturzArtName", "Sturzart:", viewname: "SturzDialogNew", controlname: "lblAusfuhrArt");

            var tv3Komm = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzArtKommentar);
            RemoveBindings(tv3Komm);
            SetupTextViewBinding(tv3Komm, item, "BO.SturzArtBemerkung");
            UICustMgr.CustomizeElement(this, tv3Komm, controlname: "tbSturzArtKomm", viewname: "SturzDialogNew", isRequired: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_SturzArtKommentar_Header), "SturzProtokollView_SturzArtBemerkung", "Sturzart Kommentar:", viewname: "SturzDialogNew", controlname: "lblSturzArtKomm");

            var tv5 = view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_EintragDatum);
            RemoveBindings(tv5);
            // The doctor-entry date is read from ArztEintragDatum on the item, not from BO.
            SetupTextViewBinding(tv5, item, "ArztEintragDatum", _dateTimeCnv);
            UICustMgr.CustomizeElement(this, tv5, controlname: "dtArztDatum", viewname: "SturzDialogNew", isRequired: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.SturzProtokollView_Phone_EintragDatum_Header), "SturzProtokollView_ArztEintragDatum", "Arzt Eintragdatum:", viewname: "SturzDialogNew", controlname: "lblArztDatum");


            // The list displays this view and may hand it back later as convertView for another
            // item.
            return view;
        }

    }
}
