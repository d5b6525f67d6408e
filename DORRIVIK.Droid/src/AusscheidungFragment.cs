/*
 * Shows entries from an AusscheidungVL as a searchable list on Android. The view logic built in
 * CreateViewLogic is read back through Logic, and OnCreateBindings ties controls to its properties
 * and commands: progress, search, refresh, add, external documents and the current selection.
 * RenderAussPItem renders each row, and the list may hand it a view reused from an earlier row. It
 * therefore removes the old bindings on each child before binding that child to the new item. A
 * row's background color comes from its ReiterTyp, and its edit, tab and delete buttons are
 * enabled by per-item flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.ComponentModel;
using System.Threading;

using Android.App;
using AndroidX.Fragment.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

using Syncfusion.SfDataGrid;

using Uri = Android.Net.Uri;

namespace DORRIVIK.Droid
{
    [Activity( Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan )]
    [ViewRegistration("AUSSCHEIDUNG", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android | DevicePlatformEnum.UWP)]

    public class AusscheidungFragment : EDKMFragmentBase
    {

        #region properties and variables ---------------------------------------------
        /// <summary>
        /// These converters are static, so every instance and every rendered row shares one
        /// converter of each kind. Dates are formatted with _dateTimeCnv and colors are converted
        /// with _colorCnv.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter( );
        static SolidColorConverter _colorCnv = new SolidColorConverter( );
        static UpdateRightConverter _updateRightCnv = new UpdateRightConverter( );
        #endregion

        #region initialization -------------------------------------------------------
        /// <summary>
        /// The instance returned here becomes base.Logic and is cast by the Logic property below.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new AusscheidungVL( );
        }

        protected AusscheidungVL Logic
        {
            get
            {
                // The cast throws InvalidCastException if base.Logic is not the AusscheidungVL
                // that CreateViewLogic returns.
                return (AusscheidungVL)base.Logic;
            }
        }

        protected override View OnCreateRootView( LayoutInflater inflater, ViewGroup container )
        {
            // The layout is inflated with a null parent, so layout attributes on its root are not
            // resolved against container.
            return inflater.Inflate( Resource.Layout.AusscheidungView, null );
        }

        protected override void OnCustomizeControls( )
        {
            base.OnCustomizeControls( );

            // Each call passes a customization key and the default text to use when no customized
            // text exists.
            UICustMgr.CustomizeElement( this, FindViewById<View>( Resource.Id.Ausscheidung_NoAusscheidung ), "Global_NoData", "(no data available)", null, null, null, false, false );
            UICustMgr.CustomizeElement( this, FindViewById<TextView>( Resource.Id.Ausscheidung_lblSearch ), "Global_Search", "Search", null, null, null, false, false );
        }

        protected override void OnCreateBindings( )
        {
            base.OnCreateBindings( );

            // The progress bar is visible while the logic reports that a long action is running.
            SetupViewVisibilityBinding( FindViewById<ProgressBar>( Resource.Id.Ausscheidung_LongActionInProgress ), Logic, "LongActionInProgress" );

            SetupButtonBinding( FindViewById<Button>( Resource.Id.Ausscheidung_btnRefresh ), Logic.RefreshCommand );
            // The search box is bound to FullTextSearch, and the list below is bound to
            // FilteredAusscheidungList.
            SetupEditTextBinding( FindViewById<EditText>( Resource.Id.Ausscheidung_tbSearch ), Logic, "FullTextSearch" );

            SetupButtonBinding( FindViewById<Button>( Resource.Id.Ausscheidung_AddButton ), Logic.AddCommand );
            SetupButtonBinding( FindViewById<Button>( Resource.Id.Ausscheidung_btnExtDokumente ), Logic.ExtDokumenteCommand );
            // RenderAussPItem builds each row, and the row the user selects is tied to the logic's
            // CurrentAUSSCH.
            SetupListViewBinding( FindViewById<ListView>( Resource.Id.Ausscheidung_AusscheidungList ),
                                  Logic.FilteredAusscheidungList,
                                  RenderAussPItem,
                                  Logic, "CurrentAUSSCH" );
            // The no-data placeholder follows the filtered list's Count. For example, a search
            // that matches nothing gives 0, so the placeholder is shown; one or more matches give
            // Gone.
            SetupSetterBinding<int, View>( FindViewById<View>( Resource.Id.Ausscheidung_NoAusscheidung ), Logic.FilteredAusscheidungList, "Count", delegate ( int value, View v )
            {
                v.Visibility = (value == 0) ? ViewStates.Visible : ViewStates.Gone;
            } );
        }

        /// <summary>
        /// Builds one row and binds it to item. convertView may be a row view reused from another
        /// item, so every child is unbound before it is bound again.
        /// </summary>
        private View RenderAussPItem( AusscheidungBO item, int position, IEnumerable<AusscheidungBO> items, View convertView, ViewGroup parent )
        {
            View view;

            view = convertView;
            // A new row layout is inflated only when there is no view to reuse.
            if (view == null)
            {
                view = ( (Activity)Activity ).LayoutInflater.Inflate( Resource.Layout.AusscheidungItem, null );
            }
            // Removing the bindings first keeps a reused row from carrying the previous item's
            // bindings next to the new ones.
            RemoveBindings( view );

            // Tapping the row passes the item's GlobalID to OpenCommand.
            SetupClickBinding( view, Logic.OpenCommand, item.GlobalID );

            RemoveBindings( view.FindViewById<RelativeLayout>( Resource.Id.AusscheidungItemView_ViewLL ) );
            // Both background layouts follow ReiterTyp. A null tab type gives grey_0; otherwise
            // the tab color is converted with the "mild" variant and the UI language's two-letter
            // code, for example "de".
            SetupSetterBinding<ReiterTypBO, RelativeLayout>( view.FindViewById<RelativeLayout>( Resource.Id.AusscheidungItemView_ViewLL ), item, "ReiterTyp", ( reiter, ll ) => {
                if (reiter == null) ll.SetBackgroundColor( Resources.GetColor( Resource.Color.grey_0, null ) );
                else ll.SetBackgroundColor( (Android.Graphics.Color)_colorCnv.Convert( reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName ) );
            } );
            RemoveBindings( view.FindViewById<RelativeLayout>( Resource.Id.AusscheidungItemView_ViewLL2 ) );
            SetupSetterBinding<ReiterTypBO, RelativeLayout>( view.FindViewById<RelativeLayout>( Resource.Id.AusscheidungItemView_ViewLL2 ), item, "ReiterTyp", ( reiter, ll ) => {
                if (reiter == null) ll.SetBackgroundColor( Resources.GetColor( Resource.Color.grey_0, null ) );
                else ll.SetBackgroundColor( (Android.Graphics.Color)_colorCnv.Convert( reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName ) );
            } );

            TextView tv = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblDate );
            RemoveBindings( tv );
            // The date text is formatted by the shared date converter, and the creator name below
            // is shown as stored.
            SetupTextViewBinding( tv, item, "BO.AusscheidungDatum", _dateTimeCnv );

            tv = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblCreatedByName );
            RemoveBindings( tv );
            SetupTextViewBinding( tv, item, "CreatedBy" );

            RemoveBindings( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnItemEdit ) );
            // Each row button passes the item's GlobalID, so the command knows which entry it acts
            // on.
            SetupButtonBinding( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnItemEdit ), Logic.EditCommand, item.GlobalID );
            RemoveBindings( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnReiter ) );
            SetupButtonBinding( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnReiter ), Logic.ReiterCommand, item.GlobalID );
            RemoveBindings( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnDelete ) );
            SetupButtonBinding( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnDelete ), Logic.DeleteCommand, item.GlobalID );

            // These enabled bindings come after the command bindings and follow the per-item flags
            // EditEnabled, DeleteEnabled and ReiterEnabled.
            SetupViewEnabledBinding( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnItemEdit ), item, "EditEnabled" );
            SetupViewEnabledBinding( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnDelete ), item, "DeleteEnabled" );
            SetupViewEnabledBinding( view.FindViewById<Button>( Resource.Id.AusscheidungItemView_btnReiter ), item, "ReiterEnabled" );

            TextView tv2 = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblArt );
            RemoveBindings( tv2 );
            SetupTextViewBinding( tv2, item, "AusscheidungartName" );
            // Value fields are customized under the AusscheidungDialog control names, so a row
            // field follows the same customization as the matching dialog field.
            UICustMgr.CustomizeElement( this, tv2, null, null, "AusscheidungDialog", "cbArt", null, true, false );
            // The caption labels get no bindings, only customization with their own key and
            // default text, so they are not unbound first.
            tv2 = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblArt2 );
            UICustMgr.CustomizeElement( this, tv2, "AusscheidungView_Ausscheidungsart", "Ausscheidungsart:", "AusscheidungDialog", "lblArt", null, false, false );

            tv = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblArtBem );
            RemoveBindings( tv );
            // The free-text comment on the type comes straight from the business object rather
            // than from a name property on the item.
            SetupTextViewBinding( tv, item, "BO.AusscheidungartBemerkung" );
            UICustMgr.CustomizeElement( this, tv, null, null, "AusscheidungDialog", "tbArtKomm", null, true, false );
            tv2 = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblArtBem2 );
            UICustMgr.CustomizeElement( this, tv2, "AusscheidungView_AusscheidungsartBemerkung", "Kommentar zur Ausscheidungsart:", "AusscheidungDialog", "lblArtKomm", null, false, false );

            tv = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblRemarkName );
            RemoveBindings( tv );
            SetupTextViewBinding( tv, item, "AusscheidungBemerkungName" );
            UICustMgr.CustomizeElement( this, tv, null, null, "AusscheidungDialog", "cbBemerkung", null, true, false );
            tv2 = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblRemarkName2 );
            UICustMgr.CustomizeElement( this, tv2, "AusscheidungView_Ausscheidungsbemerkung", "Bemerkung:", "AusscheidungDialog", "lblBemerkung", null, false, false );

            tv = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblRemark );
            RemoveBindings( tv );
            // The remark text is bound the same way, and its caption below is customized like the
            // others.
            SetupTextViewBinding( tv, item, "BO.AusscheidungBemerkung" );
            UICustMgr.CustomizeElement( this, tv, null, null, "AusscheidungDialog", "tbBemerkungKomm", null, true, false );
            tv2 = view.FindViewById<TextView>( Resource.Id.AusscheidungItemView_lblRemark2 );
            UICustMgr.CustomizeElement( this, tv2, "AusscheidungView_AusscheidungsBemerkungBemerkung", "Kommentar zur Bemerkung:", "AusscheidungDialog", "lblBemerkungKomm", null, false, false );

            // The same view object is returned whether it was reused or newly inflated.
            return view;
        }
        #endregion
    }
}
