/*
 * Android phone screen that lists FragenBO records, each paired with a BewohnerBO, and ties its
 * widgets to a FragenAntwortenVL logic object through binding helpers from the base fragment.
 * CreateViewLogic supplies that logic object, which the Logic property casts back to its concrete
 * type. OnCreateRootView inflates the layout, and OnCreateBindings connects the progress bar, the
 * filter and search controls, the list, the FachPerson field and an empty-list hint to the logic.
 * RenderFragenAntwortItem builds or recycles each list row, clearing a recycled row's old bindings
 * before binding it to the new pair. Open and filter requests raised by the logic arrive in
 * OnViewActionRequested, which shows the matching dialog and marks the request handled.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan pans the window to keep the focused field visible when the soft keyboard opens,
    /// rather than resizing the layout, and StateUnchanged leaves the keyboard as it was.
    /// </summary>
    [ViewRegistration("FragenAntwortenView", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    [Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged, MainLauncher = false)]
    public class FragenAntwortenFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Returns a new FragenAntwortenVL, which the Logic property below casts back to that type,
        /// so both must keep the same type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new FragenAntwortenVL();
        }

        /// <summary>
        /// The cast throws InvalidCastException if base.Logic holds any type other than
        /// FragenAntwortenVL.
        /// </summary>
        protected FragenAntwortenVL Logic { get { return (FragenAntwortenVL)base.Logic; } }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // With a null root, the container is ignored, and layout parameters on the layout's
            // top element are not resolved against it.
            return inflater.Inflate(Resource.Layout.FragenAntwortenView_Phone, null);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows LongActionInProgress on the logic.
            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.pbLongRunningTaskInProgress), this.Logic, nameof(FragenAntwortenVL.LongActionInProgress));
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnFilter), this.Logic.FilterSettingsCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtFullTextSearch), Logic, nameof(Logic.FullTextSearch));
            // FilteredFragenList is the list's data source, and RenderFragenAntwortItem builds
            // each row. The selection is kept in step with CurrentFragen.
            this.SetupListViewBinding(this.FindViewById<ListView>(Resource.Id.lvFragenAntwortenListe), this.Logic.FilteredFragenList, this.RenderFragenAntwortItem, this.Logic, nameof(FragenAntwortenVL.CurrentFragen));
            // FachPersonNameConverter turns the CurrentFachPerson object into the text shown in
            // the field.
            this.SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtFachPerson), (INotifyPropertyChanged)Logic, nameof(Logic.CurrentFachPerson), FachPersonNameConverter.DefaultInstance);
            this.SetupButtonBinding(FindViewById<Button>(Resource.Id.btnFachPerson), Logic.BrowseFachPersonCommand);
            this.SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClearFachPerson), Logic.ClearFachPersonCommand);
            this.SetupTextViewBinding(FindViewById<TextView>(Resource.Id.lblStation), Logic, nameof(Logic.HausStationInfo));
            // The "no record" view depends on the count of the filtered list. For example, a count
            // of 0 makes it Visible, and a count of 3 makes it Gone.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.txtNoRecordFound), Logic.FilteredFragenList, nameof(Logic.FilteredFragenList.Count), (value, v) => { v.Visibility = (value == 0) ? ViewStates.Visible : ViewStates.Gone; });
        }

        /// <summary>
        /// Row factory for the list: it reuses convertView when Android passes a recycled row, and
        /// inflates SingleFragenAntwortView_Phone only when none is given.
        /// </summary>
        private View RenderFragenAntwortItem(Tuple<FragenBO, BewohnerBO> item, int position, IEnumerable<Tuple<FragenBO, BewohnerBO>> items, View convertView, ViewGroup parent)
        {
            View result = convertView;
            if (result == null)
            {
                result = this.Activity.LayoutInflater.Inflate(Resource.Layout.SingleFragenAntwortView_Phone, null);
            }

            // A recycled row still carries bindings to its previous item, so they are removed
            // before new ones are added. Otherwise, clicks and updates from the old item would
            // also reach this row.
            base.RemoveBindings(result);
            base.SetupClickBinding(result, Logic.OpenFragenCommand, item);
            base.RemoveBindings(result.FindViewById<RelativeLayout>(Resource.Id.nrReiter));
            // Colours the tab area from ReiterTyp. A null type gives white. Otherwise, the type's
            // BO.Color goes through SolidColorConverter together with the current UI culture's
            // two-letter language code.
            this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(result.FindViewById<RelativeLayout>(Resource.Id.nrReiter), item.Item1, nameof(item.Item1.ReiterTyp),
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.white, null));
                        return;
                    }
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                });
            base.RemoveBindings(result.FindViewById<RelativeLayout>(Resource.Id.rrReiterTyp));
            // Applies the same colour rule to the second tab layout, rrReiterTyp.
            this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(result.FindViewById<RelativeLayout>(Resource.Id.rrReiterTyp), item.Item1, nameof(item.Item1.ReiterTyp),
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.white, null));
                        return;
                    }
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                });

            TextView lbl = result.FindViewById<TextView>(Resource.Id.lblBewohnerNname);
            RemoveBindings(lbl);
            SetupTextViewBinding(lbl, item.Item2, converter: _bewNameCnv);
            
            lbl = result.FindViewById<TextView>(Resource.Id.lblBewInfo);
            RemoveBindings(lbl);
            // Observes "zimmer_bett" on the BewohnerBO, so the place text is recomputed through
            // _bewPPlaceInfoCnv when that property changes.
            SetupTextViewBinding(lbl, item.Item2, firstPropertyToObserve: "zimmer_bett", converter: _bewPPlaceInfoCnv);

            RemoveBindings(result.FindViewById<Button>(Resource.Id.btnReiter));
            // Both row buttons pass the record's GlobalID as the command parameter, so the logic
            // can tell which row was tapped.
            this.SetupButtonBinding<Guid>(result.FindViewById<Button>(Resource.Id.btnReiter), Logic.ReiterCommand, item.Item1.GlobalID);
            RemoveBindings(result.FindViewById<Button>(Resource.Id.btnLoschen));
            this.SetupButtonBinding<Guid>(result.FindViewById<Button>(Resource.Id.btnLoschen), Logic.DeleteCommand, item.Item1.GlobalID);

            lbl = result.FindViewById<TextView>(Resource.Id.lblDatum);
            // Caption labels are only customized through UICustMgr and get no item bindings. Only
            // the value fields next to them need RemoveBindings.
            UICustMgr.CustomizeElement(this, lbl, "FragenAntwortenView_Datum", "Datum:");
            lbl = result.FindViewById<TextView>(Resource.Id.txtDatum);
            RemoveBindings(lbl);
            // The contact date is read from the path "BO.KontaktDatum" and formatted by
            // _dateTimeCnv.
            SetupTextViewBinding(lbl, item.Item1, "BO.KontaktDatum", _dateTimeCnv);

            lbl = result.FindViewById<TextView>(Resource.Id.lblFragen);
            UICustMgr.CustomizeElement(this, lbl, "FragenAntwortenView_Fragen", "Fragen:", "FragenDialog", "lblFragen");
            lbl = result.FindViewById<TextView>(Resource.Id.txtFragen);
            RemoveBindings(lbl);
            SetupTextViewBinding(lbl, item.Item1, "BO.Fragen");
            UICustMgr.CustomizeElement(this, lbl, controlType: "FragenDialog", controlKey: "tbFragen", multiline: true);

            lbl = result.FindViewById<TextView>(Resource.Id.lblDatumErledigt);
            UICustMgr.CustomizeElement(this, lbl, "FragenAntwortenView_Erledigt", "Erledigt:", "FragenDialog", "lblDatumErledigt");
            lbl = result.FindViewById<TextView>(Resource.Id.txtDatumErledigt);
            RemoveBindings(lbl);
            // Unlike the neighbouring fields, which use paths under BO, "Erledigt" is read
            // directly from the FragenBO and has no converter.
            SetupTextViewBinding(lbl, item.Item1, "Erledigt");
            UICustMgr.CustomizeElement(this, lbl, controlType: "FragenDialog", controlKey: "dtDatumErledigt", multiline: true);

            lbl = result.FindViewById<TextView>(Resource.Id.lblKommErledigt);
            UICustMgr.CustomizeElement(this, lbl, "FragenAntwortenView_Antwort", "Answer:", "FragenDialog", "lblKommErledigt");
            lbl = result.FindViewById<TextView>(Resource.Id.txtKommErledigt);
            RemoveBindings(lbl);
            SetupTextViewBinding(lbl, item.Item1, "BO.Antwort");
            UICustMgr.CustomizeElement(this, lbl, controlType: "FragenDialog", controlKey: "tbKommErledigt", multiline: true);

            return result;
        }

        /// <summary>
        /// Sets the name text directly, with no bindings, so a recycled row simply has its text
        /// overwritten.
        /// </summary>
        private View RenderFachPersonItem(FachPersonBO item, int position, IEnumerable<FachPersonBO> items, View convertView, ViewGroup parent)
        {
            View result = convertView;
            if (result == null)
            {
                result = this.Activity.LayoutInflater.Inflate(Resource.Layout.SingleFachPersonView_Phone, null);
            }

            result.FindViewById<TextView>(Resource.Id.txtvFachPersonName).Text = _fachPersonNameCnv.Convert(item, null, null);

            return result;
        }


        /// <summary>
        /// The base handler runs first. Then known request types open their dialog, and the method
        /// awaits the dialog before marking the request Handled.
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);

            if (e is OpenFragenAntwortArgs)
            {
                OpenFragenAntwortArgs ofa = (OpenFragenAntwortArgs)e;
                FragenAntwortDialog_Phone dlg = new FragenAntwortDialog_Phone(base.Activity);
                var dlgResult = await dlg.ShowDialogAsync(ofa);
                // Done records whether the user confirmed the dialog: an Ok result gives true, and
                // any other result gives false.
                if (dlgResult.Result == DialogResultEnum.Ok)
                {
                    ofa.Done = true;
                }
                else
                {
                    ofa.Done = false;
                }
                ofa.Handled = true;
            }
            else if (e is FragenAntwortenFilterSettingsArgs)
            {
                FragenAntwortenFilterSettingsArgs args = (FragenAntwortenFilterSettingsArgs)e;
                FragenAntwortenFilterSettingsDialog_Phone dlg = new FragenAntwortenFilterSettingsDialog_Phone(this.Activity);
                // The dialog's result is not read here; the request is marked handled once the
                // dialog has finished.
                await dlg.ShowDialogAsync(args);
                e.Handled = true;
            }
        }

        /// <summary>
        /// These converters are static, so every instance and every row shares them.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();
        private static BewohnerNameConverter _bewNameCnv = new BewohnerNameConverter();
        private static BewohnerPlaceInfoConverter _bewPPlaceInfoCnv = new BewohnerPlaceInfoConverter();
    }
}
