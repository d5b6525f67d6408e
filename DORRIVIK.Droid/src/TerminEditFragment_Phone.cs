/*
 * Edits one appointment held in CurrentTERMIN of a TerminEditVL on a phone screen. The root view
 * is inflated with two tab panels, OnCustomizeControls applies translated captions and element
 * settings, and OnCreateBindings ties each input to a property path on the logic object. Date and
 * time pickers write the chosen date part and time part back separately. Staff, professional
 * persons and rooms or devices are picked in a multi-selection dialog whose result replaces all
 * resources of that kind, and the recurrence dialog opens in response to a view request. Almost
 * every handler reads Logic.CurrentTERMIN, so it must be set before the user can interact.
 */
using Android.Content;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DORRIVIK.Localizations;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Droid.PlatformHelpers;

using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Shared;
using Android.App;
using Android.OS;
using System.Threading.Tasks;
using DORRIVIK.Shared.Backend;
using System.ComponentModel;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan makes the window pan instead of resizing when the soft keyboard opens, and
    /// StateUnchanged keeps the keyboard as it was. ViewRegistration binds this view to the
    /// TERMIN_EDIT key for the phone form factor on Android.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("TERMIN_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class TerminEditFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// The logic object created here is what the Logic property below casts back. If a
        /// different type were returned, that cast would throw.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new TerminEditVL();
        }

        /// <summary>
        /// Typed access to the base logic object. It depends on CreateViewLogic always returning a
        /// TerminEditVL.
        /// </summary>
        protected TerminEditVL Logic
        {
            get { return (TerminEditVL)base.Logic; }
        }

        private Button _TabGeneralButton;
        private Button _TabOptionsButton;
        private View _vTabGeneral;
        private View _vTabOptions;
        
        /// <summary>
        /// Inflates the phone layout without a parent and caches the two tab buttons with their
        /// panels. RegisterTabs pairs each button with the panel it shows, so the fields must be
        /// filled before that call.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            var rootView = inflater.Inflate(Resource.Layout.TerminEditFragmentLayout_Phone, null);

            _TabGeneralButton = rootView.FindViewById<Button>(Resource.Id.TabGeneralButton);
            _TabOptionsButton = rootView.FindViewById<Button>(Resource.Id.TabOptionsButton);
            _vTabGeneral = rootView.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabOptions = rootView.FindViewById<View>(Resource.Id.vTabOptions);

            RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions));

            return rootView;
        }

        /// <summary>
        /// Lets the base class handle the request first and stops if it did. Only recurrence
        /// requests are handled here, and only when an appointment is loaded.
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);

            if (e.Handled)
            {
                return;
            }

            if (e is WiederholungViewRequestArgs)
            {
                if (Logic.CurrentTERMIN == null)
                {
                    return;
                }

                // The dialog receives the current series together with the end date of the
                // appointment.
                BrowseTerminWiederholungArgs dlgArgs = new BrowseTerminWiederholungArgs(Logic.CurrentTERMIN.Serie, Logic.CurrentTERMIN.TerminBisDate);
                TerminViederholungDialog_Phone dlg = new TerminViederholungDialog_Phone(Activity);

                var result = await dlg.ShowDialogAsync(dlgArgs);

                // Only Ok copies the edited series back. Cancelling leaves the appointment
                // unchanged, and other dialog data is ignored.
                if (result.Result == Zendanix.Belmerel.Shared.DialogResultEnum.Ok)
                {
                    Logic.CurrentTERMIN.Serie = result.Data.Serie;
                }
            }

        }
        /// <summary>
        /// Switches tabs by sender. The pressed tab's panel becomes visible and its caption turns
        /// primary, while the other panel is set to Gone (removed from layout) and its caption uses
        /// onPrimary.
        /// </summary>
        private void TabButton_Click(object sender, EventArgs e)
        {
            if (sender == _TabGeneralButton)
            {
                if (_vTabGeneral != null)
                {
                    _vTabGeneral.Visibility = ViewStates.Visible;
                    _TabGeneralButton.SetTextColor(Resources.GetColor(Resource.Color.primary, null));
                    _vTabOptions.Visibility = ViewStates.Gone;
                    _TabOptionsButton.SetTextColor(Resources.GetColor(Resource.Color.onPrimary, null));

                }
            }
            if (sender == _TabOptionsButton)
            {
                if (_vTabOptions != null)
                {
                    _vTabGeneral.Visibility = ViewStates.Gone;
                    _TabGeneralButton.SetTextColor(Resources.GetColor(Resource.Color.onPrimary, null));
                    _vTabOptions.Visibility = ViewStates.Visible;
                    _TabOptionsButton.SetTextColor(Resources.GetColor(Resource.Color.primary, null));

                }
            }

        }
        /// <summary>
        /// Each call passes a translation key and fallback text, followed by the dialog and element
        /// names used for customization. Inputs pass null for key and text, so only the
        /// element-level customization is applied to them.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, _TabGeneralButton, "TerminEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "TerminEditView_Optionen", "Options");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.WiederholungLöschenButton), "TerminEditView_WiederholungRemove", "Remove Wiederholung");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.WiederholungButton), "TerminEditView_Wiederholung", "Wiederholung");

            // The date and the time box both map to the same dialog element (dtVon, and dtBis
            // below), so one setting affects both boxes.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVon), "TerminEditView_Von", "Von:", "TerminDialog", "lblVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbVonDate), null, null, "TerminDialog", "dtVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbVonTime), null, null, "TerminDialog", "dtVon");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBis), "TerminEditView_Bis", "Bis:", "TerminDialog", "lblBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBisDate), null, null, "TerminDialog", "dtBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBisTime), null, null, "TerminDialog", "dtBis");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTerminkat), "TerminEditView_TerminKategorie", "Terminkategorie:", "TerminDialog", "lblTerminkat");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbTerminkat), null, null, "TerminDialog", "cbTerminkat");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBemerkung), "TerminEditView_Bemerkung", "Bemerkung:", "TerminDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBemerkung), null, null, "TerminDialog", "tbBemerkung");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMitarbeiter), "TerminEditView_Mitarbeiter", "Mitarbeiter:", "TerminDialog", "gridMitarbeiter", "mitarbeiterid");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbMitarbeiter), null, null, "TerminDialog", "gridMitarbeiter", "mitarbeiterid");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFachpersonen), "TerminEditView_Fachperson", "Fachperson:", "TerminDialog", "gridFachpersonen", "fachpersonid");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFachPerson), null, null, "TerminDialog", "gridFachpersonen", "fachpersonid");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblRaumgeraet), "TerminEditView_Ressource", "Ressource:", "TerminDialog", "gridRaumgeraet", "raumgeraetid");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbRaumGeraet), null, null, "TerminDialog", "gridRaumgeraet", "raumgeraetid");

            // Only the label asks for visibility customization. The spinner shares the same
            // element name but is not passed customizeVisibility.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReitertyp), "TerminEditView_ReiterTyp", "Reitertyp:", "TerminDialog", "btnSaveReiterType", customizeVisibility: true);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReitertyp), null, null, "TerminDialog", "btnSaveReiterType");
        }

        /// <summary>
        /// Wires commands, pickers and field bindings. Most inputs are enabled only while
        /// SaveCommand.Enabled is true, so a read-only appointment shows its values but cannot be
        /// edited.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.ActionProgressBar), Logic, nameof(TerminEditVL.LongActionInProgress));

            // Buttons
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnGoBack), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.WiederholungButton), Logic.WiederholungCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.WiederholungLöschenButton), Logic.WiederholungRemoveCommand);

            var dtVonDate = FindViewById<EditText>(Resource.Id.tbVonDate);
            dtVonDate.Click += (sender, e) =>
            {
                // Android's DatePickerDialog counts months from zero, so the month is reduced by
                // one. For example, March (3) is passed as 2.
                new DatePickerDialog(Activity, OnDateSet, Logic.CurrentTERMIN.TerminVonDate.Year, Logic.CurrentTERMIN.TerminVonDate.Month - 1, Logic.CurrentTERMIN.TerminVonDate.Day).Show();
            };

            // The date and time boxes both bind to the same TerminVon value. The converter
            // parameter "date" or "time" decides which part each box shows, so both refresh when
            // the value changes.
            SetupSetterBinding(dtVonDate, Logic, "CurrentTERMIN.BO.TerminVon", (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "date", null).ToString();
            });

            var dtVonTime = FindViewById<EditText>(Resource.Id.tbVonTime);
            dtVonTime.Click += (sender, e) =>
            {
                // The final true shows a 24-hour clock. This picker starts from BO.TerminVon,
                // while the date picker above starts from TerminVonDate.
                new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentTERMIN.BO.TerminVon.Hour, Logic.CurrentTERMIN.BO.TerminVon.Minute, true).Show();
            };

            SetupSetterBinding(dtVonTime, Logic, "CurrentTERMIN.BO.TerminVon", (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "time", null).ToString();
            });

            var dtBisDate = FindViewById<EditText>(Resource.Id.tbBisDate);
            dtBisDate.Click += (sender, e) =>
            {
                // Same zero-based month adjustment as for the start date, but the value is read
                // from TerminBisDate.
                new DatePickerDialog(Activity, OnDateBisSet, Logic.CurrentTERMIN.TerminBisDate.Year, Logic.CurrentTERMIN.TerminBisDate.Month - 1, Logic.CurrentTERMIN.TerminBisDate.Day).Show();
            };
            SetupSetterBinding(dtBisDate, Logic, "CurrentTERMIN.BO.TerminBis", (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "date", null).ToString();
            });

            var dtBisTime = FindViewById<EditText>(Resource.Id.tbBisTime);
            dtBisTime.Click += (sender, e) =>
            {
                new TimePickerDialog(Activity, OnTimeBisSet, Logic.CurrentTERMIN.BO.TerminBis.Hour, Logic.CurrentTERMIN.BO.TerminBis.Minute, true).Show();
            };
            SetupSetterBinding(dtBisTime, Logic, "CurrentTERMIN.BO.TerminBis", (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "time", null).ToString();
            });

            // Binds the category spinner to TerminKatList, with the selection stored as
            // CurrentTERMIN.BO.TerminkatID.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbTerminkat), Logic.TerminKatList, Logic, "CurrentTERMIN.BO.TerminkatID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, "CurrentTERMIN.BO.Bemerkung");

            // The three resource boxes show a summary text through their binding, and tapping one
            // opens a selection dialog instead of allowing typing. They are enabled through
            // SaveCommand's Enabled property directly rather than through a path on Logic.
            var tbMitarbeiter = FindViewById<EditText>(Resource.Id.tbMitarbeiter);

            SetupEditTextBinding(tbMitarbeiter, Logic, "CurrentTERMIN.MitarbeiterInfo");
            tbMitarbeiter.Click += MitarbeiterInfo_Click;
            SetupViewEnabledBinding(tbMitarbeiter, Logic.SaveCommand, "Enabled");

            var tbFachPerson = FindViewById<EditText>(Resource.Id.tbFachPerson);

            SetupEditTextBinding(tbFachPerson, Logic, "CurrentTERMIN.FachPersonInfo");
            tbFachPerson.Click += FachPersonInfo_Click;
            SetupViewEnabledBinding(tbFachPerson, Logic.SaveCommand, "Enabled");

            var tbRaumGeraet = FindViewById<EditText>(Resource.Id.tbRaumGeraet);

            SetupEditTextBinding(tbRaumGeraet, Logic, "CurrentTERMIN.RaumGeratInfo");
            tbRaumGeraet.Click += RaumGeratInfo_Click;
            SetupViewEnabledBinding(tbRaumGeraet, Logic.SaveCommand, "Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbVonDate), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbVonTime), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBisDate), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBisTime), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbTerminkat), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.WiederholungButton), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.WiederholungLöschenButton), Logic, "SaveCommand.Enabled");

            // The Reitertyp spinner stores its selection in CurrentTERMIN.BO.ReiterTypID and
            // follows the same enabled rule as the other inputs.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.spReitertyp), Logic.ReiterTypList, Logic, "CurrentTERMIN.BO.ReiterTypID", true);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spReitertyp), Logic, "SaveCommand.Enabled");
        }

        /// <summary>
        /// The picker's Date is assigned whole. TerminVonDate decides how it is merged into the
        /// start value.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentTERMIN.TerminVonDate = e.Date;
        }

        /// <summary>
        /// Seconds are always set to zero. For example, 14:30 from the picker becomes TimeSpan
        /// 14:30:00.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentTERMIN.TerminVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        private void OnDateBisSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentTERMIN.TerminBisDate = e.Date;
        }

        /// <summary>
        /// Lists active users from the user cache, sorted by Kuerzel and shown through the user
        /// name converter. Users already attached to the appointment as resources are preselected.
        /// </summary>
        async void MitarbeiterInfo_Click(object sender, EventArgs e)
        {
            var args = new MultipleItemSelectionArgs(EDKMApplication.Current.GetStringTranslation("TerminEditView_Mitarbeiter", "Mitarbeiter"),
                                                     EDKMApplication.Current.UserCache.ActiveItems.Cast<UserBO>().OrderBy(x => x.BO.Kuerzel).Select(x => new Tuple<int, string>(x.ID, _usrcnv.Convert(x, string.Empty, String.Empty)?.ToString())),
                                                     Logic.CurrentTERMIN.Resources.Where(x => x.BO.MitarbeiterID.HasValue).Select(x => x.BO.MitarbeiterID.Value).ToList()
                                                     );

            MultipleItemSelectionDialog_Phone dlg = new MultipleItemSelectionDialog_Phone(Activity);

            var result = await dlg.ShowDialogAsync(args);

            if (result.Result == Zendanix.Belmerel.Shared.DialogResultEnum.Ok)
            {

                // ToList copies the matches before removal so the collection is not changed while
                // it is being enumerated. Only resources with a MitarbeiterID are removed, so
                // professional-person and room resources survive.
                foreach (TerminResourceBO res in Logic.CurrentTERMIN.Resources.Where(x => x.BO.MitarbeiterID.HasValue).ToList())
                {
                    Logic.CurrentTERMIN.Resources.Remove(res);
                }

                // Each selected ID gets a fresh resource, even if it was selected before. For
                // example, with staff 3 and 5 attached, choosing 5 and 7 removes both old entries
                // and adds new ones for 5 and 7.
                foreach (int userID in result.Data.SelectedItems)
                {
                    var ress = GetNewResource();
                    ress.MitarbeiterID = userID;
                    Logic.CurrentTERMIN.Resources.Add(new TerminResourceBO(ress));
                }
            }
        }

        /// <summary>
        /// Unlike the other pickers, professional persons are loaded from the backend each time,
        /// limited to active entries, while the shared progress bar is shown.
        /// </summary>
        async void FachPersonInfo_Click(object sender, EventArgs e)
        {
            var progressbar = FindViewById<ProgressBar>(Resource.Id.ActionProgressBar);
            try
            {
                progressbar.Visibility = ViewStates.Visible;

                // give UI time to update
                await Task.Delay(100);

                var resp = await EDKMApplication.Current.CoreBackend.GetFachPersons(EDKMApplication.Current.CurrentAccount, EDKMApplication.Current.CurrentMandant, onlyactive: true);

                // A backend error ends the handler without a dialog or message. The finally block
                // still hides the progress bar.
                if (resp.HasError)
                {
                    return;
                }

                var fachPersonen = resp.Payload;

                // Entries are sorted by name and shown through the professional-person converter,
                // with the current FachPersonID resources preselected.
                var args = new MultipleItemSelectionArgs(EDKMApplication.Current.GetStringTranslation("TerminEditView_Fachperson", "Fachperson"),
                                                     fachPersonen.OrderBy(x => x.BO.Name).Select(x => new Tuple<int, string>(x.ID, _fpcnv.Convert(x, string.Empty, String.Empty)?.ToString())),
                                                     Logic.CurrentTERMIN.Resources.Where(x => x.BO.FachPersonID.HasValue).Select(x => x.BO.FachPersonID.Value).ToList()
                                                     );

                MultipleItemSelectionDialog_Phone dlg = new MultipleItemSelectionDialog_Phone(Activity);

                var result = await dlg.ShowDialogAsync(args);

                if (result.Result == Zendanix.Belmerel.Shared.DialogResultEnum.Ok)
                {

                    // Same replace-all approach as for staff, limited here to resources that have
                    // a FachPersonID.
                    foreach (TerminResourceBO res in Logic.CurrentTERMIN.Resources.Where(x => x.BO.FachPersonID.HasValue).ToList())
                    {
                        Logic.CurrentTERMIN.Resources.Remove(res);
                    }

                    foreach (int fachPersonID in result.Data.SelectedItems)
                    {
                        var ress = GetNewResource();
                        ress.FachPersonID = fachPersonID;
                        Logic.CurrentTERMIN.Resources.Add(new TerminResourceBO(ress));
                    }
                }
            }
            finally
            {
                // Runs on every path, including the early return and any exception, so the bar
                // never stays visible.
                progressbar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Rooms and devices come from the local cache, sorted and labelled by Bezeichnung without
        /// a converter.
        /// </summary>
        async void RaumGeratInfo_Click(object sender, EventArgs e)
        {
            var args = new MultipleItemSelectionArgs(
                EDKMApplication.Current.GetStringTranslation("TerminEditView_Ressource", "Ressource"),
                EDKMApplication.Current.RaumGeratCache.ActiveItems.Cast<RaumGeratBO>().OrderBy(x => x.BO.Bezeichnung).Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)),
                Logic.CurrentTERMIN.Resources.Where(x => x.BO.RaumGeratID.HasValue).Select(x => x.BO.RaumGeratID.Value).ToList()
                );

            MultipleItemSelectionDialog_Phone dlg = new MultipleItemSelectionDialog_Phone(Activity);

            var result = await dlg.ShowDialogAsync(args);

            if (result.Result == Zendanix.Belmerel.Shared.DialogResultEnum.Ok)
            {

                // Removes only room and device resources before adding the new selection, so the
                // other resource kinds are kept.
                foreach (TerminResourceBO res in Logic.CurrentTERMIN.Resources.Where(x => x.BO.RaumGeratID.HasValue).ToList())
                {
                    Logic.CurrentTERMIN.Resources.Remove(res);
                }

                foreach (int raumgraetID in result.Data.SelectedItems)
                {
                    var ress = GetNewResource();
                    ress.RaumGeratID = raumgraetID;
                    Logic.CurrentTERMIN.Resources.Add(new TerminResourceBO(ress));
                }
            }
        }

        /// <summary>
        /// Builds an empty resource linked to the current appointment through its GlobalID, with ID
        /// -1. The creator and modifier are set to the current user, both timestamps use the same
        /// call time, and the resource is active. Callers set exactly one of the three target IDs
        /// afterwards.
        /// </summary>
        private TerminResourceDefBO GetNewResource()
        {
            var o = new TerminResourceDefBO();

            o.ID = -1;
            o.TerminGUID = Logic.CurrentTERMIN.GlobalID;
            o.CreatedBy = EDKMApplication.Current.CurrentUser.ID;
            o.CreatedOn = DateTimeOffset.Now;
            o.ModifiedBy = EDKMApplication.Current.CurrentUser.ID;
            o.ModifiedOn = DateTimeOffset.Now;
            o.IsActive = true;

            return o;
        }

        /// <summary>
        /// End time from the picker, with seconds fixed at zero, the same as for the start time.
        /// </summary>
        private void OnTimeBisSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentTERMIN.TerminBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// Converters are static, so every instance of this fragment shares one of each. The first
        /// two format names in the selection dialogs, and _dateTimeCnv formats the date and time
        /// boxes.
        /// </summary>
        private static FachPersonNameConverter _fpcnv = new FachPersonNameConverter();
        private static UserNameConverter _usrcnv = new UserNameConverter();

        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static IntToStringConverter _intCnv = new IntToStringConverter();
    }
}
