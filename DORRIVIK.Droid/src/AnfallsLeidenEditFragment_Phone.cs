/*
 * An Android phone screen for editing one record held by an AnfallsLeidenEditVL view logic.
 * OnCreateRootView inflates a three-tab layout and keeps the tab buttons and panels.
 * OnCustomizeControls applies customizable texts to labels and inputs, and OnCreateBindings ties
 * each input to a property path under CurrentANFALL or to a view-logic flag or command. Both later
 * methods look up views in the inflated layout, so they need OnCreateRootView to have run first.
 * Date and time pickers write their results back through the handlers at the end of the class.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The ViewRegistration key "ANFALLSLEIDEN_EDIT" with the Phone and Android values is what
	/// pairs this fragment with its device form and platform.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.StateUnchanged | Android.Views.SoftInput.AdjustPan, MainLauncher = false)]
	[ViewRegistration("ANFALLSLEIDEN_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class AnfallsLeidenEditFragment_Phone : EDKMFragmentBase
	{
		/// <summary>
		/// The static converters are shared by every instance of this fragment. The date converter
		/// turns a date value into text, and the second argument ("date" or "time") selects which
		/// part is shown.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		/// <summary>
		/// Used only for the duration field, where it converts between the text in the field and
		/// the record's nullable decimal.
		/// </summary>
		static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		static IntToStringConverter _intCnv = new IntToStringConverter();

        /// <summary>
        /// Each fragment instance gets its own view logic, which the Logic property below casts
        /// back to its concrete type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
		{
			return new AnfallsLeidenEditVL();
		}

		protected AnfallsLeidenEditVL Logic
		{
			// The cast holds only because CreateViewLogic returns an AnfallsLeidenEditVL. If that
			// method returned a different type, every use of Logic would throw
			// InvalidCastException.
			get { return (AnfallsLeidenEditVL)base.Logic; }
		}

		/// <summary>
		/// These fields are filled in OnCreateRootView. The three buttons are used again in
		/// OnCustomizeControls to set their captions.
		/// </summary>
		private Button _TabGeneralButton;
		private Button _TabBerichtAnButton;
		private Button _TabOptionsButton;
		private View _vTabGeneral;
		private View _vTabBerichtAn;
		private View _vTabOptions;

		/// <summary>
		/// The tab buttons and tab panels are registered in pairs, so each button shows its own
		/// panel.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// The layout is inflated without a parent, so it is not attached to the container
			// here.
			View view = inflater.Inflate(Resource.Layout.anfallsleiden_edit_phone, null);

			this._TabGeneralButton = view.FindViewById<Button>(Resource.Id.TabGeneralButton);
			this._TabBerichtAnButton = view.FindViewById<Button>(Resource.Id.TabBerichtAnButton);
			this._TabOptionsButton = view.FindViewById<Button>(Resource.Id.TabOptionsButton);

			this._vTabGeneral = view.FindViewById<View>(Resource.Id.vTabGeneral);
			this._vTabBerichtAn = view.FindViewById<View>(Resource.Id.vTabBerichtAn);
			this._vTabOptions = view.FindViewById<View>(Resource.Id.vTabOptions);

			// Each tuple links one tab button to the panel it reveals.
			RegisterTabs(
				(_TabGeneralButton, _vTabGeneral),
				(_TabBerichtAnButton, _vTabBerichtAn),
				(_TabOptionsButton, _vTabOptions)
			);

			return view;
		}
        
		/// <summary>
		/// Each CustomizeElement call passes the fragment, a view, a text key with a fallback text,
		/// and a dialog name with a control name. Labels pass a key and fallback text. Inputs pass
		/// null for both, so only the dialog and control names apply to them.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			// The base customization runs first, and then the elements of this screen are
			// customized.
			base.OnCustomizeControls();

            // The tab captions use only a text key and a fallback text, with no dialog or control
            // name.
            UICustMgr.CustomizeElement(this, this._TabGeneralButton, "AnfallsLeidenEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, this._TabBerichtAnButton, "AnfallsLeidenEditView_BerichtAn", "Bericht an");
            UICustMgr.CustomizeElement(this, this._TabOptionsButton, "AnfallsLeidenEditView_Optionen", "Options");
                                                                                            
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.anfallsdatum_label), "AnfallsLeidenEditView_AnfallsDatum", "Datum:", "AnfallsLeidenDialog", "lblDatum");
            // The date field and the time field are both customized under the same control name,
            // "dtDatum".
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_datum_anfall), null, null, "AnfallsleidenDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_zeit_anfall), null, null, "AnfallsLeidenDialog", "dtDatum");


			//Ereignis
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel1), "AnfallsLeidenEditView_EreignisDatum", "Datum Ereignis:", "AnfallsLeidenDialog", "cdotLabel1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_datum_ereignis), null, null, "AnfallsleidenDialog", "_datumEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_time_ereignis), null, null, "AnfallsLeidenDialog", "_datumEreignis");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAnfallsOrt), "AnfallsLeidenEditView_Anfallsort", "Anfallsort:", "AnfallsLeidenDialog", "lblAnfallsOrt");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_ort), null, null, "AnfallsLeidenDialog", "_txtTeilnehmende");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAnfallsArt), "AnfallsLeidenEditView_Anfallsart", "Anfallsart:", "AnfallsLeidenDialog", "lblAnfallsArt");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.edit_lookup_anfallsart), null, null, "AnfallsLeidenDialog", "cbAnfallsArt");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVorboten), "AnfallsLeidenEditView_Vorboten", "Vorboten:", "AnfallsLeidenDialog", "lblVorboten");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_vorboten), null, null, "AnfallsLeidenDialog", "tbVorboten");
			
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAblauf), "AnfallsLeidenEditView_Ablauf", "Ablauf:", "AnfallsLeidenDialog", "lblAblauf");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_ablauf), null, null, "AnfallsLeidenDialog", "tbAblauf");
			
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDauer), "AnfallsLeidenEditView_Dauer", "Dauer:", "AnfallsLeidenDialog", "lblDauer");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_dauer), null, null, "AnfallsLeidenDialog", "_numDauerGes");
			// The duration field is limited to 0 to 300 in steps of 1 and shown with 2 decimals.
			// The label next to it gives the unit as minutes.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edit_name_dauer), decimal.Zero, 300M, decimal.One, 2, "AnfallsLeidenEditView_Dauer", "Dauer:", "AnfallsLeidenDialog", "lblDauer");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.edit_name_min), "Global_Min", "min:", "AnfallsLeidenDialog", "lblMin");
			
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblStadien), "AnfallsLeidenEditView_Stadien", "Stadien:", "AnfallsLeidenDialog", "lblStadien");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_stadium), null, null, "AnfallsLeidenDialog", "tbStadien");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVerletzungen), "AnfallsLeidenEditView_Verletzungen", "Verletzungen:", "AnfallsLeidenDialog", "lblVerletzungen");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_verletzungen), null, null, "AnfallsLeidenDialog", "tbVerletzungen");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkInkontinenz), "AnfallsLeidenEditView_Inkontinenz", "Verletzungen:", "AnfallsLeidenDialog", "chkInkontinenz");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.edit_lookup_inkontinenz), null, null, "AnfallsleidenDialog", "chkInkontinenz");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSonstiges), "AnfallsLeidenEditView_Sonstiges", "Sonstiges:", "AnfallsLeidenDialog", "lblSonstiges");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_sonstiges), null, null, "AnfallsLeidenDialog", "tbSonstiges");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAngehoeriger), "AnfallsLeidenEditView_BezugsPerson", "Angehörige Person:", "AnfallsLeidenDialog", "lblAngehoeriger");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.edit_lookup_bezpers), null, null, "AnfallsLeidenDialog", "cbAngehoeriger");
			
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPersKontaktKomm), "AnfallsLeidenEditView_BezugsPersonBemerkung", "Bemerkung zum Angehörigenkontakt:", "AnfallsLeidenDialog", "lblBezPersKontaktKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_bezp_bem), null, null, "AnfallsLeidenDialog", "tbBezPersKontaktKomm");
			
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFachperson), "AnfallsLeidenEditView_Fachperson", "Fachperson:", "AnfallsLeidenDialog", "lblFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.text_fachperson), null, null, "AnfallsLeidenDialog", "cbFachperson");
			// The browse button, the clear button and the text field above all share the control
			// name "cbFachperson", so they are customized as one group.
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btn_browse_fachperson), null, null, "AnfallsLeidenDialog", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btn_clear_fachperson), null, null, "AnfallsLeidenDialog", "cbFachperson");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.edit_name_arzt_bem), "AnfallsLeidenEditView_FachPersonBemerkung", "Bemerkung zum Fachpersonkontakt:", "AnfallsLeidenDialog", "lblArztKontaktKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_fachpers_bem), null, null, "AnfallsLeidenDialog", "tbArztKontaktKomm");

			// The care-report elements below use "EintragPflegeberichtUserControl" as their dialog
			// name instead of "AnfallsLeidenDialog".
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPflegebericht), "AnfallsLeidenEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbPflegebericht), "AnfallsLeidenEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbPflegebericht2), "AnfallsLeidenEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "AnfallsLeidenEditView_ReiterTyp", "Reitertyp:", "AnfallsLeidenDialog", "btnSaveReiterType", null, true);

			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.edit_lookup_PB), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.edit_lookup_pflegeberichtEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.edit_lookup_reittyp), null, null, "AnfallsLeidenDialog", "btnSaveReiterType");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit_name_PBEreignisKommentar), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
		}

		/// <summary>
		/// The base bindings are set up first. After that, every input is bound to a property path
		/// on Logic, given as a string. A path such as "CurrentANFALL.BO.Ort" is resolved against
		/// the view logic, not against this fragment.
		/// </summary>
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// The progress bar is shown or hidden as LongActionInProgress changes on the view
			// logic.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.AnfallsleidenEditProgressBar), Logic, "LongActionInProgress");

			// Cancel and save run the view logic's commands, so what they do is defined there and
			// not in this fragment.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btncancel_anfallsleidenedit), Logic.GoBackCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_save_anfallsleiden), Logic.SaveCommand);

			EditText etBinDat = FindViewById<EditText>(Resource.Id.edit_datum_anfall);
				// The date field and the time field both display the single AnfallsDatum value,
				// one formatted as "date" and one as "time".
				SetupSetterBinding<DateTimeOffset, EditText>(etBinDat, Logic, "CurrentANFALL.BO.AnfallsDatum", (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "date"); });

			EditText etBinTim = FindViewById<EditText>(Resource.Id.edit_zeit_anfall);
				SetupSetterBinding<DateTimeOffset, EditText>(etBinTim, Logic, "CurrentANFALL.BO.AnfallsDatum", (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time"); });
			
			EditText etEreignisDatum = FindViewById<EditText>(Resource.Id.edit_datum_ereignis);
				etEreignisDatum.Click += delegate
				{
					// The picker opens on the current date when no event date is set yet,
					// otherwise on the stored event date.
					DateTime date = new DateTime(DateTime.Now.Ticks);
					if (Logic.CurrentANFALL.EreignisDatum.HasValue)
						date = Logic.CurrentANFALL.EreignisDatum.Value.DateTime;

					// DatePickerDialog takes a zero-based month (0 = January), so the DateTime
					// month is shifted down by one; March (3) is passed as 2.
					DatePickerDialog dpd = new DatePickerDialog(Activity, OnEreignisDateSet, date.Year, (date.Month - 1), date.Day);
					// The chosen date goes to OnEreignisDateSet. The field text then changes only
					// through the EreignisDatum binding below.
					dpd.Show();
				};
				// The date and time fields both show the same EreignisDatum value, one formatted
				// as "date" and one as "time". A null value is passed to the converter as it is.
				SetupSetterBinding<DateTimeOffset?, EditText>(etEreignisDatum, Logic, "CurrentANFALL.BO.EreignisDatum", (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "date"); });

			EditText etEreignisTime = FindViewById<EditText>(Resource.Id.edit_time_ereignis);
				etEreignisTime.Click += delegate
				{
					// The picker opens on the current time when no event date is set, otherwise on
					// the stored time. It uses the 24-hour format.
					DateTime time = new DateTime(DateTime.Now.Ticks);
					// This reads EreignisDatum through CurrentANFALL.BO, while the date handler
					// above reads it directly on CurrentANFALL.
					if (Logic.CurrentANFALL.BO.EreignisDatum.HasValue)
						time = Logic.CurrentANFALL.BO.EreignisDatum.Value.DateTime;

					// The chosen time goes to OnEreignisTimeSet.
					TimePickerDialog tpd = new TimePickerDialog(Activity, OnEreignisTimeSet, time.Hour, time.Minute, true);
					tpd.Show();
				};
				// The time text comes from the same EreignisDatum path as the date field and uses
				// the "time" format.
				SetupSetterBinding<DateTimeOffset?, EditText>(etEreignisTime, Logic, "CurrentANFALL.BO.EreignisDatum", (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time"); });

			// This is a plain text binding to the record's Ort property.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_ort), Logic, "CurrentANFALL.BO.Ort");
			
			// The spinner lists the entries of AnfallsArtList, and the selected entry is bound to
			// AnfallsArtID on the record.
			var spAnfaLang = this.FindViewById<Spinner>(Resource.Id.edit_lookup_anfallsart);
			{ this.SetupSpinnerLookUpBinding(spAnfaLang, Logic.AnfallsArtList, Logic, "CurrentANFALL.BO.AnfallsArtID"); }
			
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_vorboten), Logic, "CurrentANFALL.BO.Vorboten");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_ablauf), Logic, "CurrentANFALL.BO.Ablauf");
			// Duration is bound as a nullable decimal through the decimal converter, so an empty
			// field can stand for no value instead of zero.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_dauer), Logic, "CurrentANFALL.BO.Dauer", _decimalCnv, "decimal?");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_stadium), Logic, "CurrentANFALL.BO.Stadien");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_verletzungen), Logic, "CurrentANFALL.BO.Verletzungen");
			// The switch is bound to the record's Inkontinenz property.
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.edit_lookup_inkontinenz), Logic, "CurrentANFALL.BO.Inkontinenz");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_sonstiges), Logic, "CurrentANFALL.BO.Sonstiges");

			// Every editable field below is enabled only while SaveCommand.Enabled is true, so the
			// record becomes read-only whenever saving is not allowed. A new input field needs the
			// same binding to follow that rule.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_datum_ereignis), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_time_ereignis), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_dauer), Logic, "SaveCommand.Enabled");


			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.edit_lookup_anfallsart), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_ort), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_vorboten), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_ablauf), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_stadium), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_verletzungen), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.edit_lookup_inkontinenz), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_sonstiges), Logic, "SaveCommand.Enabled");

			//Bezieungsperson
			var spBezPe = this.FindViewById<Spinner>(Resource.Id.edit_lookup_bezpers);
            { this.SetupSpinnerBezugPersonBinding(spBezPe, Logic.BezugsPersonList, Logic, "CurrentANFALL.BO.BezugsPersonID"); }
            // The remark on the contact person is a plain text binding. It and the spinner follow
            // SaveCommand.Enabled like the other inputs.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_bezp_bem), Logic, "CurrentANFALL.BO.BezugsPersonBemerkung");
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.edit_lookup_bezpers), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_bezp_bem), Logic, "SaveCommand.Enabled");

			//Fachperson
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.text_fachperson), Logic, "CurrentANFALL.BO.FachPersonID", FachPersonNameConverter.DefaultInstance);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_browse_fachperson), Logic.BrowseFachPersonCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_clear_fachperson), Logic.ClearFachPersonCommand);

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_fachpers_bem), Logic, "CurrentANFALL.BO.FachPersonBemerkung");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.text_fachperson), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btn_browse_fachperson), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btn_clear_fachperson), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit_name_fachpers_bem), Logic, "SaveCommand.Enabled");

            //Pflegebericht
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.edit_lookup_PB), Logic, "PBOn");

            var spPBEreignis = this.FindViewById<Spinner>(Resource.Id.edit_lookup_pflegeberichtEreignis);
            { this.SetupSpinnerLookUpBinding(spPBEreignis, Logic.EreignisList, Logic, "CurrentANFALL.Pflegebericht.BO.EreignisCode"); }
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit_name_PBEreignisKommentar), Logic, "CurrentANFALL.Pflegebericht.BO.EreignisBemerkung");
			
			var spReittyp = this.FindViewById<Spinner>(Resource.Id.edit_lookup_reittyp);
				{ this.SetupSpinnerReiterTypBinding(spReittyp, Logic.ReiterTypList, Logic, "CurrentANFALL.BO.ReiterTypID"); }


			// The switch follows SaveCommand.Enabled alone. The care-report fields below have a
			// combined rule.
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.edit_lookup_PB), Logic, "SaveCommand.Enabled");
			// The event spinner is enabled only when both the care-report field state and
			// SaveCommand allow it. Two bindings are needed because either property can change on
			// its own, and each setter reads the other's current value; dropping one would leave
			// the spinner enabled after the other flag turns false.
			SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.edit_lookup_pflegeberichtEreignis), Logic, "PflegeberichtFS.Enabled", (pfs, et) => { et.Enabled = (pfs && Logic.SaveCommand.Enabled); });
			SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.edit_lookup_pflegeberichtEreignis), Logic, "SaveCommand.Enabled", (se, et) => { et.Enabled = (se && Logic.PflegeberichtFS.Enabled); });
			
			// The event spinner and its label share PBEreignisFS.Visible, so they hide and show
			// together.
			SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.edit_lookup_pflegeberichtEreignis), Logic, "PBEreignisFS.Visible", false);
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.tbPflegebericht), Logic, "PBEreignisFS.Visible", false);

			// Same two-way rule as the event spinner: the comment field follows
			// PflegeberichtFS.Enabled AND SaveCommand.Enabled, re-evaluated whenever either one
			// changes.
			SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.edit_name_PBEreignisKommentar), Logic, "PflegeberichtFS.Enabled", (pfs, et) => { et.Enabled = (pfs && Logic.SaveCommand.Enabled); });
			SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.edit_name_PBEreignisKommentar), Logic, "SaveCommand.Enabled", (se, et) => { et.Enabled = (se && Logic.PflegeberichtFS.Enabled); });

            // Like the other inputs, the Reitertyp spinner is enabled only while saving is
            // allowed.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.edit_lookup_reittyp), Logic, "SaveCommand.Enabled");
        }

        /// <summary>
        /// The picked date is written to AnfallsDate on CurrentANFALL.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentANFALL.AnfallsDate = e.Date;
		}

		private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
			// Seconds are always set to zero. For example, a pick of 14:05 becomes the TimeSpan
			// 14:05:00.
			Logic.CurrentANFALL.AnfallsTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		private void OnEreignisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// e.Date already is a DateTime for the picked day, so the zero-based month shift used
			// when the dialog is opened is not reversed by hand here. Only the date part is set by
			// this handler, and the time part is set separately by OnEreignisTimeSet.
			Logic.CurrentANFALL.EreignisDate = e.Date;
		}

		private void OnEreignisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
			// Only hour and minute are taken from the picker, and seconds are set to zero. For
			// example, 9:30 becomes 09:30:00 in EreignisTime.
			Logic.CurrentANFALL.EreignisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}
	}
}
