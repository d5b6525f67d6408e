/*
 * Shows one day of appointment data on an Android phone by binding a TerminVL view-logic object to
 * a layout with a search box, refresh, add and ext buttons, day navigation with a caption, two
 * list views and a no-data panel. Both lists share the logic's CurrentTERMIN selection, while a
 * progress bar and the no-data panel follow logic properties. The row renderers reuse recycled row
 * views, clear their old bindings and bind them again to the current item, so a row never acts on
 * the item it showed before. The Reiter helpers colour each card's marker strip.
 */
namespace DORRIVIK.Droid
{
    using System;
    using System.Collections.Generic;
    using Zendanix.Belmerel.Android;
    using Zendanix.Belmerel.Shared;
    using DORRIVIK.Shared;
    using DORRIVIK.Shared.VL;

    using AndroidX.Fragment.App;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using static DORRIVIK.Shared.VL.TerminVL;

    /// <summary>
    /// The soft keyboard keeps its current state when the window gains focus, and the window pans
    /// instead of resizing so the focused field stays in view.
    /// </summary>
    [Activity(Label = "EDKMDroid.App",
    MainLauncher = false,
    Icon = "@drawable/applogo_icon",
    WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("TERMIN", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class TerminFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Each call builds a new TerminVL, and the Logic property expects this type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new TerminVL();
        }

        /// <summary>
        /// Hides the base property with a typed view of the same object, and the hard cast throws
        /// InvalidCastException if base.Logic holds another type. A null base value passes through
        /// as null, so the later command lookups would then throw NullReferenceException.
        /// </summary>
        protected new TerminVL Logic
        {
            get { return (TerminVL)base.Logic; }
        }

        /// <summary>
        /// These converters are static, so every instance of this fragment shares one copy of each.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Used by both marker-colour helpers below.
        /// </summary>
        private static SolidColorConverter _colorCnv = new SolidColorConverter();

        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // The container argument is not used, and inflating with a null root means the layout_
            // attributes on the layout's root element are not applied against a parent.
            return inflater.Inflate(Resource.Layout.TerminDataView_Phone, null);
        }

        protected override void OnCustomizeControls()
        {
            // Base customization runs first, and the three elements below are then customized,
            // each with a key and a second text.
            base.OnCustomizeControls();
      

            this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.gridNoData), "Global_NoData", "(no data available)");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.tbSuche), "Global_Search", "Search");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.btnToday), "TerminView_CurrentDay", "Heute");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is shown or hidden as LongActionInProgress changes.
            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.progressBar1), this.Logic, "LongActionInProgress");

            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnReferesh), this.Logic.RefreshCommand);
            // Typing in the search box writes into FullTextSearch on the logic.
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbSuche), this.Logic, "FullTextSearch");

            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnAdd), this.Logic.AddCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnExt), this.Logic.ExtDokumenteCommand);

            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnPrevDay), this.Logic.MinusDayCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnNextDay), this.Logic.PlusDayCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnToday), this.Logic.TodayCommand);

            this.SetupTextViewBinding(this.FindViewById<TextView>(Resource.Id.tbDayCaption), this.Logic, "DayCaption");

            // Both lists write their selection into the same CurrentTERMIN property, so choosing a
            // row in either one changes the single shared current item.
            this.SetupListViewBinding<TerminBO>(this.FindViewById<ListView>(Resource.Id.lstView), this.Logic.TodayTerminList, RenderItem2, this.Logic, "CurrentTERMIN");
            this.SetupListViewBinding<TerminAdapter>(this.FindViewById<ListView>(Resource.Id.lstPlanner), this.Logic.TodayMDTerminList, RenderItem2MD, this.Logic, "CurrentTERMIN");

            // The panel watches the Count of FilteredTerminList, not the lists shown above, and is
            // visible only when it is exactly zero. For example, a count of 3 sets it to Gone.
            this.SetupSetterBinding<int, View>(this.FindViewById<View>(Resource.Id.gridNoData), this.Logic.FilteredTerminList, "Count",
                (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
        }

        /// <summary>
        /// Reuses convertView when the list passes one, otherwise it inflates a new card. Before
        /// each control is bound again, its bindings are removed, because a recycled card would
        /// otherwise still fire commands with the GlobalID of the item it showed before. Every
        /// command gets item.GlobalID as its parameter.
        /// </summary>
        private View RenderItem2(TerminBO item, int position, IEnumerable<TerminBO> items, View convertView, ViewGroup parent)
        {
            View layout = convertView;
            if (layout == null)
            {
                layout = this.Activity.LayoutInflater.Inflate(Resource.Layout.CardViewTerminItem_Phone, null);
            }

            // Clears the card's own bindings so the click binding below applies only to the
            // current item.
            this.RemoveBindings(layout);
            this.SetupClickBinding(layout, this.Logic.OpenCommand, item.GlobalID);

            this.RemoveBindings(layout.FindViewById(Resource.Id.reiterColor));
            // The marker strip's background follows the item's ReiterTyp, and a null ReiterTyp
            // gives white.
            this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(layout.FindViewById<RelativeLayout>(Resource.Id.reiterColor), item, "ReiterTyp", (reiter, ll) => SetReiterColor(reiter, ll));

            this.RemoveBindings(layout.FindViewById<Button>(Resource.Id.btnEdit));
            this.SetupButtonBinding(layout.FindViewById<Button>(Resource.Id.btnEdit), this.Logic.EditCommand, item.GlobalID);
            this.RemoveBindings(layout.FindViewById<Button>(Resource.Id.btnReiter));
            this.SetupButtonBinding(layout.FindViewById<Button>(Resource.Id.btnReiter), this.Logic.ReiterCommand, item.GlobalID);
            this.RemoveBindings(layout.FindViewById<Button>(Resource.Id.btnDelete));
            this.SetupButtonBinding(layout.FindViewById<Button>(Resource.Id.btnDelete), this.Logic.DeleteCommand, item.GlobalID);

            // The enabled state of each button tracks its flag on the item.
            this.SetupViewEnabledBinding(layout.FindViewById<Button>(Resource.Id.btnEdit), item, "EditEnabled");
            this.SetupViewEnabledBinding(layout.FindViewById<Button>(Resource.Id.btnReiter), item, "ReiterEnabled");
            this.SetupViewEnabledBinding(layout.FindViewById<Button>(Resource.Id.btnDelete), item, "DeleteEnabled");

            var clock = layout.FindViewById<TextView>(Resource.Id.tbClock);
            this.RemoveBindings(clock);
            this.SetupTextViewBinding(clock, item, "FromToTime");

            var bemerkungTB = layout.FindViewById<TextView>(Resource.Id.tbBemerkung);
            this.RemoveBindings(bemerkungTB);
            this.SetupTextViewBinding(bemerkungTB, item, "BO.Bemerkung");
            // Applies the customization for the named dialog field, so the card matches the
            // dialog's settings for that field.
            this.UICustMgr.CustomizeElement(this, bemerkungTB, null, null, "TerminDialog", "tbBemerkung");
            // A second binding on the same property hides the remark when it is null or empty.
            // This collapses the card instead of leaving a blank line.
            this.SetupSetterBinding<string, TextView>(bemerkungTB, item, "BO.Bemerkung", (info, tv) =>
            {
                if (string.IsNullOrEmpty(info))
                {
                    tv.Visibility = ViewStates.Gone;
                }
                else
                {
                    tv.Visibility = ViewStates.Visible;
                }
            });

            // The staff line follows the same pattern, with text, customization and visibility all
            // driven by MitarbeiterInfo.
            var maInfo = layout.FindViewById<TextView>(Resource.Id.tbMitarbeiterInfo);
            this.RemoveBindings(maInfo);
            this.SetupTextViewBinding(maInfo, item, "MitarbeiterInfo");
            this.UICustMgr.CustomizeElement(this, maInfo, null, null, "TerminDialog", "gridMitarbeiter", searchdef: "mitarbeiterid", adornerOnEdit: true);
            this.SetupSetterBinding<string, TextView>(maInfo, item, "MitarbeiterInfo", (info, tv) =>
            {
                if (String.IsNullOrEmpty(info))
                {
                    tv.Visibility = ViewStates.Gone;
                }
                else
                {
                    tv.Visibility = ViewStates.Visible;
                }
            });

            // The same show-only-if-present rule applies to FachPersonInfo.
            var fachPersInfo = layout.FindViewById<TextView>(Resource.Id.tbFachPersInfo);
            this.RemoveBindings(fachPersInfo);
            this.SetupTextViewBinding(fachPersInfo, item, "FachPersonInfo");
            this.UICustMgr.CustomizeElement(this, fachPersInfo, null, null, "TerminDialog", "gridFachpersonen", searchdef: "fachpersonid", adornerOnEdit: true);
            this.SetupSetterBinding<string, TextView>(fachPersInfo, item, "FachPersonInfo", (info, tv) =>
            {
                if (string.IsNullOrEmpty(info))
                {
                    tv.Visibility = ViewStates.Gone;
                }
                else
                {
                    tv.Visibility = ViewStates.Visible;
                }
            });

            // The same rule applies to RaumGeratInfo.
            var roomInfo = layout.FindViewById<TextView>(Resource.Id.tbRoomInfo);
            this.RemoveBindings(roomInfo);
            this.SetupTextViewBinding(roomInfo, item, "RaumGeratInfo");
            this.UICustMgr.CustomizeElement(this, roomInfo, null, null, "TerminDialog", "gridRaumgeraet", searchdef: "raumgeraetid", adornerOnEdit: true);
            this.SetupSetterBinding<string, TextView>(roomInfo, item, "RaumGeratInfo", (info, tv) =>
            {
                if (string.IsNullOrEmpty(info))
                {
                    tv.Visibility = ViewStates.Gone;
                }
                else
                {
                    tv.Visibility = ViewStates.Visible;
                }
            });

            // Unlike the lines above, the category has no visibility setter, so its TextView stays
            // visible even when TerminKatName is empty.
            var terminKat = layout.FindViewById<TextView>(Resource.Id.tbTminKat);
            this.RemoveBindings(terminKat);
            this.SetupTextViewBinding(terminKat, item, "TerminKatName");
            this.UICustMgr.CustomizeElement(this, terminKat, null, null, "TerminDialog", "cbTerminkat");

            return layout;
        }

        /// <summary>
        /// Renders a row of the second list with the same reuse and rebind pattern as RenderItem2,
        /// but it uses TerminAdapter items and a different card layout. Its text comes from one
        /// Text property, and its three buttons are tied to EndItem.
        /// </summary>
        private View RenderItem2MD(TerminAdapter item, int position, IEnumerable<TerminAdapter> items, View convertView, ViewGroup parent)
        {
            View layout = convertView;
            if (layout == null)
            {
                layout = this.Activity.LayoutInflater.Inflate(Resource.Layout.CardViewTerminItemMD_Phone, null);
            }

            this.RemoveBindings(layout);
            this.SetupClickBinding(layout, this.Logic.OpenCommand, item.GlobalID);

            this.RemoveBindings(layout.FindViewById(Resource.Id.reiterColor));
            this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(layout.FindViewById<RelativeLayout>(Resource.Id.reiterColor), item, "ReiterTyp", (reiter, ll) => SetReiterColorMD(reiter, ll));

            this.RemoveBindings(layout.FindViewById<Button>(Resource.Id.btnEdit));
            this.SetupButtonBinding(layout.FindViewById<Button>(Resource.Id.btnEdit), this.Logic.EditCommand, item.GlobalID);
            this.RemoveBindings(layout.FindViewById<Button>(Resource.Id.btnReiter));
            this.SetupButtonBinding(layout.FindViewById<Button>(Resource.Id.btnReiter), this.Logic.ReiterCommand, item.GlobalID);
            this.RemoveBindings(layout.FindViewById<Button>(Resource.Id.btnDelete));
            this.SetupButtonBinding(layout.FindViewById<Button>(Resource.Id.btnDelete), this.Logic.DeleteCommand, item.GlobalID);

            this.SetupViewEnabledBinding(layout.FindViewById<Button>(Resource.Id.btnReiter), item, "ReiterEnabled");
            this.SetupViewEnabledBinding(layout.FindViewById<Button>(Resource.Id.btnDelete), item, "DeleteEnabled");
            // The Edit button's enabled state is set directly through a setter, so Enabled equals
            // EditEnabled.
            this.SetupSetterBinding<Boolean, Button>(layout.FindViewById<Button>(Resource.Id.btnEdit), item, "EditEnabled",
                  (info, b) =>
                  {
                      if (info)
                      {
                          b.Enabled = true;
                      }
                      else
                      {
                          b.Enabled = false;
                      }
                  });

            // Only one text line is bound here, and it has no visibility rule.
            var textView = layout.FindViewById<TextView>(Resource.Id.tbBemerkung);
            this.RemoveBindings(textView);
            this.SetupTextViewBinding(textView, item, "Text");

            // This rule and the two after it show the Edit, Reiter and Delete buttons only when
            // EndItem is true. When EndItem is false they are set to Gone, so they take no space.
            // These setters are bound after the RemoveBindings calls above, so reusing the card
            // clears them again.
            this.SetupSetterBinding<bool, Button>(layout.FindViewById<Button>(Resource.Id.btnEdit), item, "EndItem",
               (info, b) =>
               {
                   if (!info)
                   {
                       b.Visibility = ViewStates.Gone;
                   }
                   else
                   {
                       b.Visibility = ViewStates.Visible;
                   }
               });

            this.SetupSetterBinding<bool, Button>(layout.FindViewById<Button>(Resource.Id.btnReiter), item, "EndItem",
              (info, b) =>
              {
                  if (!info)
                  {
                      b.Visibility = ViewStates.Gone;
                  }
                  else
                  {
                      b.Visibility = ViewStates.Visible;
                  }
              });

            this.SetupSetterBinding<bool, Button>(layout.FindViewById<Button>(Resource.Id.btnDelete), item, "EndItem",
             (info, b) =>
             {
                 if (!info)
                 {
                     b.Visibility = ViewStates.Gone;
                 }
                 else
                 {
                     b.Visibility = ViewStates.Visible;
                 }
             });

            return layout;
        }

        /// <summary>
        /// A non-null reiter's BO.Color goes through the shared colour converter with the "mild"
        /// parameter and the current UI language's two-letter code. A null reiter falls back to the
        /// opaqueWhite colour resource, looked up with no theme.
        /// </summary>
        private void SetReiterColor(ReiterTypBO reiter, RelativeLayout ll)
        {
            if(reiter != null)
            {
                ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }
            else
            {
                ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.opaqueWhite, null));
            }
        }

        /// <summary>
        /// Has the same logic as SetReiterColor and is kept separate for the second list's
        /// renderer.
        /// </summary>
        private void SetReiterColorMD(ReiterTypBO reiter, RelativeLayout ll)
        {
            if (reiter != null)
            {
                ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }
            else
            {
                ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.opaqueWhite, null));
            }
        }
    }
}
