/*
 * Shows a list of SturzProtokollBO records whose data and commands come from a SturzProtokollVL.
 * CreateViewLogic supplies that logic object, and the Logic property casts base.Logic back to it.
 * OnCreateBindings ties the progress bar, search box, buttons and list view to it. RenderItem
 * builds or recycles each row and binds its fields, colour strips and per-row buttons to one item,
 * passing the item's GlobalID to each command. A "no data" text is visible only while the filtered
 * list is empty.
 */
using System;
using System.Drawing;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// ViewRegistration lists this view under the key "STURZPROTOKOLL" for tablet and phone forms
    /// on Android.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon",
        WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("STURZPROTOKOLL", DeviceFormEnum.Tablet | DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class SturzProtokollFragment : EDKMFragmentBase
    {
        #region Private members

        /// <summary>
        /// The converters are static, so every instance of this fragment and every rendered row
        /// share the same three objects.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

        #endregion

        #region Lifecycle

        /// <summary>
        /// Returns a new SturzProtokollVL on each call; the Logic property relies on base.Logic
        /// being the object created here.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new SturzProtokollVL();
        }

        /// <summary>
        /// The cast throws InvalidCastException if base.Logic holds another ViewLogicBase type, and
        /// yields null if base.Logic is null.
        /// </summary>
        protected SturzProtokollVL Logic
        {
            get
            {
                return (SturzProtokollVL)base.Logic;
            }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // No parent is passed to Inflate, so the layout is not attached to the container here.
            return inflater.Inflate(Resource.Layout.SturzProtokoll, null);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Both calls pass a customization key together with a text, and pass null and false
            // for the remaining arguments.
            UICustMgr.CustomizeElement(this,  FindViewById<View>(Resource.Id.txtNoData), "Global_NoData", "(no data available)", null, null, null, false, false);
            
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtSearchSTP), "Global_Search", "Search", null, null, null, false, false);
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows Logic's LongActionInProgress property.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.STPPbar), Logic, "LongActionInProgress");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnStPUpdate), Logic.RefreshCommand);

            // The search field is bound to Logic's FullTextSearch property; the add and documents
            // buttons run AddCommand and ExtDokumenteCommand.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtSearchSTP), Logic, "FullTextSearch");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAddSTP), Logic.AddCommand);  
            SetupButtonBinding(FindViewById<Button>(Resource.Id.pickSTPDocButton), Logic.ExtDokumenteCommand);

            // Each row of the filtered list is produced by RenderItem; Logic and the property name
            // "CURRENTSP" are passed along with it.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.lvSavedSturzProtokoll), Logic.FilteredSturzProtokollList, RenderItem, Logic, "CURRENTSP");

            // Reacts to the list's Count: a count of 0 makes the text Visible, while a count of 3
            // makes it Gone, so it takes up no space.
            SetupSetterBinding(FindViewById<View>(Resource.Id.txtNoData), Logic.FilteredSturzProtokollList, "Count", (i,v) => v.Visibility = (i == 0 ? ViewStates.Visible : ViewStates.Gone));
        }

        private View RenderItem(SturzProtokollBO item, int position, System.Collections.Generic.IEnumerable<SturzProtokollBO> items, View convertView, ViewGroup parent)
        {
            // Android hands back a previously used row as convertView when it can, so a new row is
            // inflated only when none is supplied.
            View v = convertView;
            if (v == null)
            {
                v = this.Activity.LayoutInflater.Inflate(Resource.Layout.listitem_SturzProtokoll, null);
            }
            // A recycled row still carries the bindings made for the item it showed before;
            // removing them first keeps old items from writing into this row. Each child below
            // follows the same remove-then-bind pattern.
            RemoveBindings(v);
                        
            // Tapping anywhere on the row runs OpenCommand with this item's GlobalID.
            SetupClickBinding(v, Logic.OpenCommand, item.GlobalID);
            
            RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.spReiterLL1));
            // Both colour strips follow ReiterTyp. When it is null, the strip gets item_red_back.
            // Otherwise the item's colour goes through the shared converter with "mild" and the UI
            // culture's two-letter language code, for example "de".
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(v.FindViewById<RelativeLayout>(Resource.Id.spReiterLL1), item, "ReiterTyp", (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.item_red_back, null));
                        
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }

                }, null);

            RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.spReiterLL2));
            // Same rule as the first strip, applied to the second strip in the row.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(v.FindViewById<RelativeLayout>(Resource.Id.spReiterLL2), item, "ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.item_red_back, null));
                    
                }
                else
                {
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }

            }, null);

            var tv = v.FindViewById<TextView>(Resource.Id.tSturzdat);
            RemoveBindings(tv);
            // The date goes through the shared DateTimeConverter; the binding is typed as object,
            // with null as the final argument.
            SetupTextViewBinding<object>(tv, item, "BO.SturzProtokollDatum", _dateTimeCnv, null);
                       
            tv = v.FindViewById<TextView>(Resource.Id.spCreatedBy);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "CreatedBy");

            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnEditAltersAn));
            // Each row button passes the item's GlobalID to its command, so the command acts on
            // the item of this row rather than on a selected one.
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnEditAltersAn), Logic.EditCommand, item.GlobalID, false);
            
            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnEditSturzArztAn));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnEditSturzArztAn), Logic.EditArztCommand, item.GlobalID, false);
            
            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnReiterAn));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnReiterAn), Logic.ReiterCommand,item.GlobalID, false);

            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnSturzLoeschen));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnSturzLoeschen), Logic.DeleteCommand,item.GlobalID, false);
            
            // Whether each button can be tapped depends on a flag on the item itself. These
            // bindings are set after the command bindings on the same buttons.
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnEditAltersAn), item,"EditEnabled");
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnEditSturzArztAn), item, "ArztEditEnabled");
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnReiterAn), item, "ReiterEnabled");
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnSturzLoeschen), item, "DeleteEnabled");

            // This button is customized with the form name "SturzForm" and a true final flag,
            // unlike the value and label calls below, which use "SturzDialogNew".
            UICustMgr.CustomizeElement(this, v.FindViewById<Button>(Resource.Id.btnEditSturzArztAn), "SturzProtokollView_EintragArzt", "Eintrag Arzt", "SturzForm", "btnEintragArzt", "", false, true);

            tv = v.FindViewById<TextView>(Resource.Id.dekaSturz2);
            RemoveBindings(tv);
            SetupTextViewBinding<object>(tv, item, "SturzZeitpunktDatum", _dateTimeCnv, null);
            // Value fields are customized with null key and text and a true second-to-last flag;
            // each caption beside a value is customized with its own key and text and false flags.
            UICustMgr.CustomizeElement(this, tv, null, null, "SturzDialogNew", "dtSturzzeit", null,  true, false);
            UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.HdekaSturz2), "SturzProtokollView_SturzZeitpunkt", "Zeitpunkt des Sturzes:", "SturzDialogNew", "lblSturzzeit", null, false, false);



            tv = v.FindViewById<TextView>(Resource.Id.spDauerTV);
            RemoveBindings(tv);
            // The setter writes a text for either case of the nullable duration. 15 becomes "15",
            // and null becomes an empty string, so a recycled row never keeps the previous item's
            // duration.
            SetupSetterBinding<int?, TextView>(tv, item, "BO.HilfeLeistungsDauer", (dauer, tb) =>
            {
                if (dauer != null)
                {
                    tb.Text = dauer.Value.ToString();
                }
                else
                {
                    tb.Text = "";
                }
            }, null);
            UICustMgr.CustomizeElement(this, tv, null, null, "SturzDialogNew", "tbDauer", null, true, false);
            UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.spDauerTVKaption), "SturzProtokollView_Dauer", "Dauer:", "SturzDialogNew", "lblDauer", null, false, false);



            tv = v.FindViewById<TextView>(Resource.Id.spSO);
            RemoveBindings(tv);
            // SturzOrtName and SturzArtName are read from the item itself, while the remark fields
            // are read through its BO property.
            SetupTextViewBinding(tv, item, "SturzOrtName");
            UICustMgr.CustomizeElement(this, tv, null, null, "SturzDialogNew", "cbSturzOrt", null, true, false);
            UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.spSOTV), "SturzProtokollView_SturzOrtName", "Sturzort:", "SturzDialogNew", "lblSturzOrt", null, false, false);



            tv = v.FindViewById<TextView>(Resource.Id.spSOK);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.SturzOrtBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "SturzDialogNew", "tbSturzOrtKomm", null,  true, false);
            UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.spSOKTV), "SturzProtokollView_SturzOrtBemerkung", "Sturzort Kommentar:", "SturzDialogNew", "lblSturzOrtKomm", null, false, false);



            tv = v.FindViewById<TextView>(Resource.Id.spSA);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "SturzArtName");
            UICustMgr.CustomizeElement(this, tv, null, null, "SturzDialogNew", "cbSturzArt", null,true, false);
            UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.spSATV), "SturzProtokollView_SturzArtName", "Sturzart:", "SturzDialogNew", "lblAusfuhrArt", null, false, false);



            tv = v.FindViewById<TextView>(Resource.Id.spSAK);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.SturzArtBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "SturzDialogNew", "tbSturzArtKomm", null, true, false);
            UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.spSAKTV), "SturzProtokollView_SturzArtBemerkung", "Sturzart Kommentar:", "SturzDialogNew", "lblSturzArtKomm", null, false, false);



            tv = v.FindViewById<TextView>(Resource.Id.sptvArztDat);
            RemoveBindings(tv);
            // The doctor's entry date uses the same shared converter as the other date fields.
            SetupTextViewBinding<object>(tv, item, "ArztEintragDatum", _dateTimeCnv, null);
            UICustMgr.CustomizeElement(this, tv, null, null, "SturzDialogNew", "dtArztDatum", null, true, false);
            UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.sptvArztDatTV), "SturzProtokollView_ArztEintragDatum", "Arzt Eintragdatum:", "SturzDialogNew", "lblArztDatum", null, false, false);

            // Returns the recycled or newly inflated row so the list can display it.
            return v;
        }
        #endregion
        
    }
}
