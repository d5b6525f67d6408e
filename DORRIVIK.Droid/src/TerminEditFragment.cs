/*
 * Runs the Android screen for editing the CurrentTERMIN held by a TerminEditVL view logic. It
 * inflates a two-tab layout, applies label and field customizations, and binds text fields,
 * spinners and buttons to CurrentTERMIN and to the logic's commands. Date and time fields open
 * Android picker dialogs, and their callbacks write the chosen values back into CurrentTERMIN.
 * Three click handlers, for Mitarbeiter, Fachperson and RaumGerat, open a multi-select dialog and
 * rebuild that kind of entry in CurrentTERMIN.Resources. The tab button fields are set in
 * OnCreateRootView and read in OnCustomizeControls, so customization depends on the root view
 * having been created first.
 */
namespace DORRIVIK.Droid
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using DateTimeConverter = Zendanix.Belmerel.Shared.DateTimeConverter;
    using System.Linq;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Zendanix.Belmerel.Shared;
    using DORRIVIK.Localizations;
    using DORRIVIK.Shared;
    using DORRIVIK.Shared.Backend;
    using DORRIVIK.Shared.VL;

    [Activity(MainLauncher = false, Label = "DORRIVIKDroid.App", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.AdjustResize, Icon = "@drawable/applogo_icon")]
    [ViewRegistration("TERMIN_EDIT")]
    public class TerminEditFragment : DORRIVIKFragmentBase
    {
        /// <summary>
        /// Supplies the view logic for this screen. The Logic property below casts base.Logic to
        /// TerminEditVL, so returning any other type here would make every access to Logic throw an
        /// InvalidCastException.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new TerminEditVL();
        }

        /// <summary>
        /// Typed access to the view logic created by CreateViewLogic. Every binding and handler in
        /// this class reads CurrentTERMIN through it.
        /// </summary>
        protected TerminEditVL Logic
        {
            get
            {
                return (TerminEditVL)base.Logic;
            }
        }

        /// <summary>
        /// The converters are static, so one instance of each is shared by every instance of this
        /// fragment. The user, Fachperson and date-time converters produce the list entries and
        /// field text used further down.
        /// </summary>
        private static FachPersonNameConverter _fpcnv = new FachPersonNameConverter();
        private static UserNameConverter _usrcnv = new UserNameConverter();
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static IntToStringConverter _intCnv = new IntToStringConverter();

        /// <summary>
        /// These are filled in OnCreateRootView and stay null until it has run. OnCustomizeControls
        /// reads the two buttons again.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;

        private View _vTabGeneral;
        private View _vTabOptions;
        /// <summary>
        /// Inflates with a null parent, so Android does not apply the layout's root layout_*
        /// attributes against a container. RegisterTabs is given each tab button paired with the
        /// view that button shows.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View root = inflater.Inflate(Resource.Layout.TerminEditFragment, null);

            this._TabGeneralButton = root.FindViewById<Button>(Resource.Id.TabGeneral);
            this._TabOptionsButton = root.FindViewById<Button>(Resource.Id.TabOptions);

            this._vTabGeneral = root.FindViewById<View>(Resource.Id.View_Allgemeine);
            this._vTabOptions = root.FindViewById<View>(Resource.Id.View_Options);

            this.RegisterTabs((this._TabGeneralButton, this._vTabGeneral),
                              (this._TabOptionsButton, this._vTabOptions));

            return root;
        }

        /// <summary>
        /// The base class handles the request first, and if it sets Handled nothing else happens.
        /// Only a WiederholungViewRequestArgs request is acted on here; any other unhandled request
        /// type is ignored.
        /// </summary>
        protected async override Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);

            if (e.Handled == true)
            {
                return;
            }

            if (e is WiederholungViewRequestArgs)
            {
                // Without a current record there is no Serie to edit, so the request ends silently
                // and no dialog opens.
                if (this.Logic.CurrentTERMIN == null)
                {
                    return;
                }

                // The dialog is seeded with the record's current Serie and its end date,
                // TerminBisDate.
                var args = new BrowseTerminWiederholungArgs(this.Logic.CurrentTERMIN.Serie,
                                                            this.Logic.CurrentTERMIN.TerminBisDate);

                var dlg = new TerminViederholungDialog(this.Activity);

                var erg = await dlg.ShowDialogAsync(args);

                // Only an Ok result replaces Serie. Any other result leaves the record unchanged.
                if (erg.Result == DialogResultEnum.Ok)
                {
                    this.Logic.CurrentTERMIN.Serie = erg.Data.Serie;
                }
            }

        }

        /// <summary>
        /// Labels are passed a translation key together with fallback text. Input fields are passed
        /// only a table and column name under "TerminDialog". The date input and the time input for
        /// one end share a column name, dtVon for the start and dtBis for the end.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            this.UICustMgr.CustomizeElement(this, this._TabGeneralButton, "TerminEditView_Allgemeine",
                                        "General");
            this.UICustMgr.CustomizeElement(this, this._TabOptionsButton, "TerminEditView_Optionen",
                                            "Options");

            // These two buttons are looked up on the fragment here rather than kept in fields.
            // Each later method finds them again by resource ID.
            this.UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.WiederholungRemove), "TerminEditView_WiederholungRemove",
                                            "Remove Wiederholung");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.Wiederholung), "TerminEditView_Wiederholung",
                                            "Wiederholung");



            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.tblDatumVon), "TerminEditView_Von",
                                            "Von:", "TerminDialog", "lblVon");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.DatumVon), tableName: "TerminDialog", columnName: "dtVon");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.InputTimeFrom), tableName: "TerminDialog", columnName: "dtVon");

            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.tblDatumBis), "TerminEditView_Bis",
                                            "Bis:", "TerminDialog", "lblBis");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.DatumBis), tableName: "TerminDialog", columnName: "dtBis");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.InputTimeTo), tableName: "TerminDialog", columnName: "dtBis");


            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.TerminKatTitle), "TerminEditView_TerminKategorie",
                                            "Terminkategorie:", "TerminDialog", "lblTerminkat");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.cboTerminkat), tableName: "TerminDialog", columnName: "cbTerminkat");

            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.tblBemerkung), "TerminEditView_Bemerkung",
                                            "Bemerkung:", "TerminDialog", "lblBemerkung");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.Bemerkung), tableName: "TerminDialog", columnName: "tbBemerkung");

            // The grid-style entries pass a second column name, mitarbeiterid here, alongside the
            // grid name. Their label and their input field both carry the same pair.
            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.tblMitarbV2), "TerminEditView_Mitarbeiter",
                                            "Mitarbeiter:", "TerminDialog", "gridMitarbeiter", "mitarbeiterid");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.MitarbeiterInfoV2), tableName: "TerminDialog", columnName: "gridMitarbeiter", columnName2: "mitarbeiterid");


            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FachpersonenHeader), "TerminEditView_Fachperson",
                                            "Fachperson:", "TerminDialog", "gridFachpersonen", "fachpersonid");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.FachpersonInfo), tableName: "TerminDialog", columnName: "gridFachpersonen", columnName2: "fachpersonid");



            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.RaumGeratHeader), "TerminEditView_Ressource",
                                            "Ressource:", "TerminDialog", "gridRaumgeraet", "raumgeraetid");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.RaumGeratInfo), tableName: "TerminDialog", columnName: "gridRaumgeraet", columnName2: "raumgeraetid");



            // Only the Reitertyp label is customized with showMandatory set to true.
            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.ReiterTyTitle), "TerminEditView_ReiterTyp",
                                                  "Reitertyp:", "TerminDialog", "btnSaveReiterType", showMandatory: true);

            this.UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.cboReiterTyp), tableName: "TerminDialog", columnName: "btnSaveReiterType");

        }



        /// <summary>
        /// Wires every view to the logic. It relies on CurrentTERMIN being non-null whenever one of
        /// the click delegates below fires, because each delegate reads it without a null check.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows the logic's LongActionInProgress property.
            // FachPersonInfo_Click also sets this same bar directly.
            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.LongActionProgress), (INotifyPropertyChanged)this.Logic,
                                        "LongActionInProgress");

            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.goback), this.Logic.GoBackCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.save), this.Logic.SaveCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.Wiederholung), this.Logic.WiederholungCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.WiederholungRemove), this.Logic.WiederholungRemoveCommand);

            EditText edtVon = this.FindViewById<EditText>(Resource.Id.DatumVon);
            // Android's DatePickerDialog counts months from 0, but DateTimeOffset.Month counts
            // from 1, which is why 1 is subtracted. For example, March is Month 3 and is passed to
            // the dialog as 2.
            edtVon.Click += delegate
            {
                new DatePickerDialog(this.Activity, OnDateSet, this.Logic.CurrentTERMIN.TerminVonDate.Year, this.Logic.CurrentTERMIN.TerminVonDate.Month - 1,
                                     this.Logic.CurrentTERMIN.TerminVonDate.Day).Show();
            };
            // The date field and the time field below both display CurrentTERMIN.BO.TerminVon, one
            // formatted as "date" and the other as "time". A change to TerminVon refreshes both
            // fields.
            this.SetupSetterBinding<DateTimeOffset, EditText>(edtVon, this.Logic, "CurrentTERMIN.BO.TerminVon", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));

            EditText edtVonTime = this.FindViewById<EditText>(Resource.Id.InputTimeFrom);
            edtVonTime.Click += delegate
            {
                // The final true argument opens the picker in 24-hour mode. Its starting hour and
                // minute come from BO.TerminVon, while the date picker starts from TerminVonDate.
                new TimePickerDialog(this.Activity, OnTimeSet, this.Logic.CurrentTERMIN.BO.TerminVon.Hour, this.Logic.CurrentTERMIN.BO.TerminVon.Minute,
                                     true).Show();
            };
            this.SetupSetterBinding<DateTimeOffset, EditText>(edtVonTime, this.Logic, "CurrentTERMIN.BO.TerminVon", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));

            EditText edtBis = this.FindViewById<EditText>(Resource.Id.DatumBis);
            edtBis.Click += delegate
            {
                new DatePickerDialog(this.Activity, OnDateBisSet, this.Logic.CurrentTERMIN.TerminBisDate.Year, this.Logic.CurrentTERMIN.TerminBisDate.Month - 1,
                                     this.Logic.CurrentTERMIN.TerminBisDate.Day).Show();
            };
            this.SetupSetterBinding<DateTimeOffset, EditText>(edtBis, this.Logic, "CurrentTERMIN.BO.TerminBis", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));

            EditText edtBisTime = this.FindViewById<EditText>(Resource.Id.InputTimeTo);
            edtBisTime.Click += delegate
            {
                // The end-time picker works like the start-time picker but reads and writes
                // TerminBis.
                new TimePickerDialog(this.Activity, OnTimeBisSet, this.Logic.CurrentTERMIN.BO.TerminBis.Hour, this.Logic.CurrentTERMIN.BO.TerminBis.Minute, true).Show();
            };
            this.SetupSetterBinding<DateTimeOffset, EditText>(edtBisTime, this.Logic, "CurrentTERMIN.BO.TerminBis", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));




            // The spinner lists TerminKatList and keeps the selected entry in sync with
            // CurrentTERMIN.BO.TerminkatID.
            this.SetupSpinnerLookUpBinding(this.FindViewById<Spinner>(Resource.Id.cboTerminkat), this.Logic.TerminKatList, this.Logic, "CurrentTERMIN.BO.TerminkatID", true);

            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.Bemerkung), this.Logic, "CurrentTERMIN.BO.Bemerkung");

            EditText edtMit = this.FindViewById<EditText>(Resource.Id.MitarbeiterInfoV2);
            // The field shows the text from CurrentTERMIN.MitarbeiterInfo. Editing happens through
            // the selection dialog opened by MitarbeiterInfo_Click.
            this.SetupEditTextBinding(edtMit, this.Logic, "CurrentTERMIN.MitarbeiterInfo");
            edtMit.Click += this.MitarbeiterInfo_Click;
            // Here the binding takes SaveCommand itself as the source with the property Enabled.
            // The bindings further down take Logic with the dotted path SaveCommand.Enabled. Both
            // follow the same flag, so the inputs become editable or read-only together with
            // saving.
            this.SetupViewEnabledBinding(edtMit, this.Logic.SaveCommand, nameof(this.Logic.SaveCommand.Enabled), false);

            EditText edtFp = this.FindViewById<EditText>(Resource.Id.FachpersonInfo);
            this.SetupEditTextBinding(edtFp, this.Logic, "CurrentTERMIN.FachPersonInfo");
            edtFp.Click += this.FachPersonInfo_Click;
            this.SetupViewEnabledBinding(edtFp, this.Logic.SaveCommand, nameof(this.Logic.SaveCommand.Enabled), false);

            EditText edtRG = this.FindViewById<EditText>(Resource.Id.RaumGeratInfo);
            this.SetupEditTextBinding(edtRG, this.Logic, "CurrentTERMIN.RaumGeratInfo");
            edtRG.Click += this.RaumGeratInfo_Click;
            this.SetupViewEnabledBinding(edtRG, this.Logic.SaveCommand, nameof(this.Logic.SaveCommand.Enabled), false);

            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.DatumVon), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.InputTimeFrom), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.DatumBis), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.InputTimeTo), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);
            this.SetupViewEnabledBinding(this.FindViewById<Spinner>(Resource.Id.cboTerminkat), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.Bemerkung), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);

            this.SetupViewEnabledBinding(this.FindViewById<Button>(Resource.Id.Wiederholung), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);
            this.SetupViewEnabledBinding(this.FindViewById<Button>(Resource.Id.WiederholungRemove), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);

            // The Reitertyp spinner is bound to ReiterTypID through a dedicated ReiterTyp binding
            // rather than the generic lookup binding used for the Terminkategorie spinner.
            this.SetupSpinnerReiterTypBinding(this.FindViewById<Spinner>(Resource.Id.cboReiterTyp), this.Logic.ReiterTypList, this.Logic, "CurrentTERMIN.BO.ReiterTypID", true);
            this.SetupViewEnabledBinding(this.FindViewById<Spinner>(Resource.Id.cboReiterTyp), this.Logic, $"{nameof(this.Logic.SaveCommand)}.{nameof(this.Logic.SaveCommand.Enabled)}", false);

        }

        /// <summary>
        /// e.Date is a DateTime and is cast to DateTimeOffset. The result is written to
        /// TerminVonDate, while the time of day goes to TerminVonTime through OnTimeSet.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            this.Logic.CurrentTERMIN.TerminVonDate = (DateTimeOffset)e.Date;
        }

        /// <summary>
        /// Seconds are always set to 0. For example, a pick of 14:30 becomes the TimeSpan 14:30:00.
        /// </summary>
        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            this.Logic.CurrentTERMIN.TerminVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Counterpart of OnDateSet for the end of the record. It writes TerminBisDate, which the
        /// Wiederholung dialog also reads.
        /// </summary>
        void OnDateBisSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            this.Logic.CurrentTERMIN.TerminBisDate = (DateTimeOffset)e.Date;
        }


        /// <summary>
        /// An async void event handler, so an exception thrown after an await is not returned to
        /// any caller. The choices are the active users from the user cache, sorted by Kuerzel and
        /// shown as (ID, converted name) pairs. The Mitarbeiter IDs already present in Resources
        /// are passed as the preselection.
        /// </summary>
        private async void MitarbeiterInfo_Click(object sender, EventArgs e)
        {
            var args = new MultipleItemSelectionArgs(DORRIVIKApplication.Current.GetStringTranslation("TerminEditView_Mitarbeiter",
                                                                                                 "Mitarbeiter"),
                                                     DORRIVIKApplication.Current.UserCache.ActiveItems.Cast<UserBO>().OrderBy(x => x.BO.Kuerzel).Select(x => new Tuple<int, string>(x.ID, (_usrcnv.Convert(x, string.Empty, string.Empty))?.ToString())).ToList(),
                                                     this.Logic.CurrentTERMIN.Resources.Where(x => x.BO.MitarbeiterID.HasValue).Select(x => x.BO.MitarbeiterID.Value).ToList());

            var dlg = new MultipleItemSelectionDialog(this.Activity);

            var erg = await dlg.ShowDialogAsync(args);

            if (erg.Result == DialogResultEnum.Ok)
            {
                // ToList takes a snapshot first, so Resources is not changed while it is being
                // enumerated. Only entries with a MitarbeiterID are removed; Fachperson and
                // RaumGerat entries stay.
                foreach (var x in this.Logic.CurrentTERMIN.Resources.Where(x => x.BO.MitarbeiterID.HasValue).ToList())
                {
                    this.Logic.CurrentTERMIN.Resources.Remove(x);
                }

                // Each selected ID becomes a new resource, including IDs that were already
                // present. For example, if Resources holds Mitarbeiter 5 and 7 and RaumGerat 3 and
                // the user picks 7 and 9, the result is RaumGerat 3 plus two new entries for 7 and
                // 9, each with ID -1.
                foreach (var x in erg.Data.SelectedItems)
                {
                    var newres = this.GetNewResource();
                    newres.MitarbeiterID = x;

                    this.Logic.CurrentTERMIN.Resources.Add(new TerminResourceBO(newres));

                }
            }
        }

        /// <summary>
        /// Unlike the other two pickers, this one loads its choices from the backend instead of a
        /// cache. It uses the phone variant of the selection dialog.
        /// </summary>
        private async void FachPersonInfo_Click(object sender, EventArgs e)
        {
            ProgressBar prgbar = this.FindViewById<ProgressBar>(Resource.Id.LongActionProgress);

            try
            {
                // The bar is shown by hand here. The finally block hides it again on every path,
                // including the early return on error and any exception.
                prgbar.Visibility = ViewStates.Visible;

                // The 100 ms await yields control before the backend call starts.
                await Task.Delay(100);

                // Requests only active Fachpersons for the current account and Mandant.
                var connresult = await DORRIVIKApplication.Current.CoreBackend.GetFachPersons(account: DORRIVIKApplication.Current.CurrentAccount,
                                                                                     mandant: DORRIVIKApplication.Current.CurrentMandant,
                                                                                     onlyactive: true);

                // On a backend error the handler returns without a message and without opening the
                // dialog.
                if (connresult.HasError == true)
                {
                    return;
                }


                List<FachPersonBO> fpList = connresult.Payload;

                // Entries are sorted by Name and labelled through the Fachperson converter. IDs
                // already present in Resources are passed as the preselection.
                var args = new MultipleItemSelectionArgs(DORRIVIKApplication.Current.GetStringTranslation("TerminEditView_Fachperson",
                                                                                                 "Fachperson"),
                                                     fpList.OrderBy(x => x.BO.Name).Select(x => new Tuple<int, string>(x.ID, (_fpcnv.Convert(x, string.Empty, string.Empty))?.ToString())).ToList(),
                                                     this.Logic.CurrentTERMIN.Resources.Where(x => x.BO.FachPersonID.HasValue).Select(x => x.BO.FachPersonID.Value).ToList());

                var dlg = new MultipleItemSelectionDialog_Phone(this.Activity);

                var erg = await dlg.ShowDialogAsync(args);

                if (erg.Result == DialogResultEnum.Ok)
                {

                    // Same replace rule as for Mitarbeiter: all entries with a FachPersonID are
                    // dropped, then one new entry is added for each selected ID.
                    foreach (var x in this.Logic.CurrentTERMIN.Resources.Where(x => x.BO.FachPersonID.HasValue).ToList())
                    {
                        this.Logic.CurrentTERMIN.Resources.Remove(x);
                    }

                    foreach (var x in erg.Data.SelectedItems)
                    {
                        var newres = this.GetNewResource();
                        newres.FachPersonID = x;
                        this.Logic.CurrentTERMIN.Resources.Add(new TerminResourceBO(newres));

                    }

                }

            }
            finally
            {
                prgbar.Visibility = ViewStates.Gone;
            }




        }

        /// <summary>
        /// The choices are the active items from RaumGeratCache, sorted and labelled by Bezeichnung
        /// with no converter. The replace rule matches the other two pickers.
        /// </summary>
        private async void RaumGeratInfo_Click(object sender, EventArgs e)
        {
            var args = new MultipleItemSelectionArgs(DORRIVIKApplication.Current.GetStringTranslation("TerminEditView_Ressource",
                                                                                                 "Ressource"),
                                                     DORRIVIKApplication.Current.RaumGeratCache.ActiveItems.Cast<RaumGeratBO>().OrderBy(x => x.BO.Bezeichnung).Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)).ToList(),
                                                     this.Logic.CurrentTERMIN.Resources.Where(x => x.BO.RaumGeratID.HasValue).Select(x => x.BO.RaumGeratID.Value).ToList());

            var dlg = new MultipleItemSelectionDialog(this.Activity);

            var erg = await dlg.ShowDialogAsync(args);

            if (erg.Result == DialogResultEnum.Ok)
            {

                // The snapshot taken by ToList lets entries be removed from Resources safely while
                // looping. Only entries carrying a RaumGeratID are affected.
                foreach (var x in this.Logic.CurrentTERMIN.Resources.Where(x => x.BO.RaumGeratID.HasValue).ToList())
                {
                    this.Logic.CurrentTERMIN.Resources.Remove(x);
                }

                foreach (var x in erg.Data.SelectedItems)
                {
                    var newres = this.GetNewResource();
                    newres.RaumGeratID = x;
                    this.Logic.CurrentTERMIN.Resources.Add(new TerminResourceBO(newres));

                }
            }
        }


        /// <summary>
        /// Builds a fresh resource definition with ID -1. It is linked to the record through
        /// CurrentTERMIN.GlobalID rather than an ID, marked active, and stamped with the current
        /// user as creator and modifier. Callers set the one kind-specific ID (MitarbeiterID,
        /// FachPersonID or RaumGeratID) afterwards.
        /// </summary>
        private TerminResourceDefBO GetNewResource()
        {

            var ret = new TerminResourceDefBO();
            ret.ID = -1;
            ret.TerminGUID = this.Logic.CurrentTERMIN.GlobalID;
            ret.CreatedBy = DORRIVIKApplication.Current.CurrentUser.ID;
            // DateTimeOffset.Now is read separately for CreatedOn and ModifiedOn, so the two
            // values can differ slightly.
            ret.CreatedOn = DateTimeOffset.Now;
            ret.ModifiedBy = DORRIVIKApplication.Current.CurrentUser.ID;
            ret.ModifiedOn = DateTimeOffset.Now;
            ret.IsActive = true;
            return ret;
        }





        /// <summary>
        /// Counterpart of OnTimeSet for the end time. It writes TerminBisTime with seconds set to
        /// 0.
        /// </summary>
        void OnTimeBisSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            this.Logic.CurrentTERMIN.TerminBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
    }
}
