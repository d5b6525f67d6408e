/*
 * Edits one question entry on a phone-sized Android screen, with a general tab and an options tab.
 * OnCreateRootView inflates the layout and keeps the tab buttons and panels in fields, which
 * OnCustomizeControls later reads. OnCreateBindings then ties each widget to a property path on
 * the FragenEditVL returned by CreateViewLogic, mostly under CurrentFRG.BO. Date and time pickers
 * write their results back through the four handler methods, and the text boxes pick up the new
 * value only through their bindings. Question fields follow QuestionEditableFS.ReadOnly, answer
 * fields follow AnswerEditableFS.ReadOnly, and the care-report controls follow PflegeberichtFS
 * together with SaveCommand.Enabled.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.Generic;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// StateUnchanged keeps the soft keyboard as it was when the screen opens, and AdjustPan
	/// scrolls the window to keep the focused field visible instead of resizing the layout.
	/// </summary>
	[Android.App.Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.StateUnchanged | Android.Views.SoftInput.AdjustPan)]
	[ViewRegistration("FRAGEN_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class FragenEditFragment_Phone : EDKMFragmentBase
	{
		/// <summary>
		/// Static, so every instance shares it; the same converter formats one DateTimeOffset as a
		/// date or as a time, depending on the "date" or "time" parameter passed with it.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		/// <summary>
		/// Used by RenderFachPersonItem to turn a FachPersonBO into its display text.
		/// </summary>
		private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();

		/// <summary>
		/// The two tab buttons and their panels are assigned in OnCreateRootView;
		/// OnCustomizeControls reads the buttons, so it must run after the root view exists.
		/// </summary>
		private Button _TabGeneralButton;
		private Button _TabOptionsButton;
		private View _vTabGeneral;
		private View _vTabOptions;

		/// <summary>
		/// Supplies the view logic object that every binding in OnCreateBindings reads and writes.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new FragenEditVL();
		}

		/// <summary>
		/// The cast assumes base.Logic holds the object made by CreateViewLogic; any other type
		/// there would make each access throw InvalidCastException.
		/// </summary>
		protected new FragenEditVL Logic => (FragenEditVL)base.Logic;

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// With a null root the layout is inflated without being attached to a parent, and the
			// returned view becomes the fragment's root.
			View lView = inflater.Inflate(Resource.Layout.FragenEditView_Phone, null);

			// init views
			this._TabGeneralButton = lView.FindViewById<Button>(Resource.Id.FragenEditView_tabAllgemein);
			this._TabOptionsButton = lView.FindViewById<Button>(Resource.Id.FragenEditView_tabOptionen);
			this._vTabGeneral = lView.FindViewById<View>(Resource.Id.generalFragen);
			this._vTabOptions = lView.FindViewById<View>(Resource.Id.optionsFragen);

			// register tabs
			this.RegisterTabs(new(Button, View)[] { (_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions) });

			return lView;
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// Label calls pass a resource key and an English text; input controls pass null for
			// both and supply only the trailing dialog and control names.
			this.UICustMgr.CustomizeElement(this, this._TabGeneralButton, "FragenEditView_Allgemeine", "General");
			this.UICustMgr.CustomizeElement(this, this._TabOptionsButton, "FragenEditView_Optionen", "Options");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblDatum), "FragenEditView_Datum", "Date:", "FragenDialog", "lblDatum");
			// The date and time boxes both pass the same "AusscheidungDialog"/"dtDatum" pair.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbDatum), null, null, "AusscheidungDialog", "dtDatum");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbUhrzeit), null, null, "AusscheidungDialog", "dtDatum");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblFachperson), "FragenEditView_Fachperson", "Medician:", "FragenDialog", "lblFachperson");
			// The specialist text box and both of its buttons share the "cbFachperson" pair, so
			// they are customized as one group.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.FragenEditView_tbFachperson), null, null, "FragenDialog", "cbFachperson");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.FragenEditView_btnFachpersonSelect), null, null, "FragenDialog", "cbFachperson");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.FragenEditView_btnFachpersonClear), null, null, "FragenDialog", "cbFachperson");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblBezugsperson), "FragenEditView_Bezugsperson", "Relative:", "FragenDialog", "lblBezugsperson");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.FragenEditView_cbBezugsperson), null, null, "FragenDialog", "cbBezugsperson");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblMitarbeiter), "FragenEditView_Mitarbeiter", "User:", "FragenDialog", "lblMitarbeiter");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.FragenEditView_cbMitarbeiter), null, null, "FragenDialog", "cbMitarbeiter");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblFragen), "FragenEditView_Fragen", "Questions:", "FragenDialog", "lblFragen");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbFragen), null, null, "FragenDialog", "tbFragen");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblDatumErledigt), "FragenEditView_Erledigt", "Answered:", "FragenDialog", "lblDatumErledigt");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbDatumErledigt), null, null, "FragenDialog", "dtDatumErledigt");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbUhrzeitErledigt), null, null, "FragenDialog", "dtUhrzeitErledigt");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblKommErledigt), "FragenEditView_Antwort", "Answer:", "FragenDialog", "lblKommErledigt");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbKommErledigt), null, null, "FragenDialog", "tbKommErledigt");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblPBSwitchText), "FragenEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<Switch>(Resource.Id.FragenEditView_swPB), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblPBEreignis), "FragenEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.FragenEditView_cbPBEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lblPBEreignisComment), "FragenEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.FragenEditView_tbPBEreignisComment), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			// This is the only call that passes overwrite: true.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.FragenEditView_lbltbReiterTypValue), "FragenEditView_ReiterTyp", "Reitertyp:", "FragenDialog", "btnSaveReiterType", overwrite: true);
			this.UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.FragenEditView_cbReiterTyp), null, null, "FragenDialog", "btnSaveReiterType");

		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			// The progress bar's visibility follows LongActionInProgress.
			this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.progressBar1), Logic, nameof(Logic.LongActionInProgress));
			this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnCancel), Logic.GoBackCommand);
			this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);
			// Every binding to a ReadOnly property here passes true as the last argument, while
			// bindings to Enabled or Visible sources pass false.
			this.SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDatum), Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true); // Logic.QuestionEditableFS.ReadOnly
			this.FindViewById<EditText>(Resource.Id.tbDatum).Click += (object sender, EventArgs e) =>
			{
				// Android's date picker counts months from zero, so the month is lowered by one:
				// March (3) is passed as 2. The chosen date comes back in OnDateSet.
				new DatePickerDialog(this.Activity, OnDateSet, Logic.CurrentFRG.FragenDate.Value.Year, Logic.CurrentFRG.FragenDate.Value.Month - 1, Logic.CurrentFRG.FragenDate.Value.Day).Show();
			};
			// The picker handler never sets this text itself; the box is refreshed only when
			// BO.FragenDatum changes and passes through the "date" format.
			this.SetupSetterBinding<DateTimeOffset, EditText>(this.FindViewById<EditText>(Resource.Id.tbDatum), Logic, nameof(Logic.CurrentFRG) + "." + nameof(Logic.CurrentFRG.BO) + "." + nameof(Logic.CurrentFRG.BO.FragenDatum), (datum, et) =>
			{
				et.Text = _dateTimeCnv.Convert(datum, "date");
			});
			this.SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbUhrzeit), Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true); // Logic.QuestionEditableFS.ReadOnly
			this.FindViewById<EditText>(Resource.Id.tbUhrzeit).Click += (object sender, EventArgs e) =>
			{
				// The final true asks the picker for a 24-hour view; it starts from the hour and
				// minute of the current question date.
				new TimePickerDialog(this.Activity, OnTimeSet, Logic.CurrentFRG.FragenDatum.Value.Hour, Logic.CurrentFRG.FragenDatum.Value.Minute, true).Show();
			};
			// Binds the same BO.FragenDatum as the date box, formatted as a time, so one stored
			// value feeds both boxes.
			this.SetupSetterBinding<DateTimeOffset?, EditText>(this.FindViewById<EditText>(Resource.Id.tbUhrzeit), Logic, nameof(Logic.CurrentFRG) + "." + nameof(Logic.CurrentFRG.BO) + "." + nameof(Logic.CurrentFRG.BO.FragenDatum), (datum, et) =>
			{
				et.Text = _dateTimeCnv.Convert(datum, "time");
			});
			this.FindViewById<EditText>(Resource.Id.tbDatumErledigt).Click += (object sender, EventArgs e) =>
			{
				// The picker starts at the current moment when no answered date is set; for
				// example, an unanswered question opens on today's date.
				DateTime d = new DateTime(DateTime.Now.Ticks);
				if (Logic.CurrentFRG.ErledigtDate.HasValue)
				{
					d = Logic.CurrentFRG.ErledigtDate.Value.DateTime;
				}
				new DatePickerDialog(this.Activity, OnErledigtDateSet, d.Year, d.Month - 1, d.Day).Show();
			};
			this.SetupSetterBinding<DateTimeOffset?, EditText>(this.FindViewById<EditText>(Resource.Id.tbDatumErledigt), Logic, nameof(Logic.CurrentFRG) + "." + nameof(Logic.CurrentFRG.BO) + "." + nameof(Logic.CurrentFRG.BO.ErledigtDatum), (datum, et) =>
			{
				et.Text = _dateTimeCnv.Convert(datum, "date");
			});
			// Answered date and time are tied to AnswerEditableFS rather than QuestionEditableFS,
			// so the answer group can differ in editability from the question group.
			this.SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDatumErledigt), Logic, nameof(Logic.AnswerEditableFS) + "." + nameof(Logic.AnswerEditableFS.ReadOnly), true);
			this.FindViewById<EditText>(Resource.Id.tbUhrzeitErledigt).Click += (object sender, EventArgs e) =>
			{
				// Same fallback as the date box, but read from BO.ErledigtDatum: no value means
				// the picker opens at the current hour and minute.
				DateTime d = new DateTime(DateTime.Now.Ticks);
				if (Logic.CurrentFRG.BO.ErledigtDatum.HasValue)
				{
					d = Logic.CurrentFRG.BO.ErledigtDatum.Value.DateTime;
				}
				new TimePickerDialog(this.Activity, OnErledigtTimeSet, d.Hour, d.Minute, true).Show();
			};
			this.SetupSetterBinding<DateTimeOffset?, EditText>(this.FindViewById<EditText>(Resource.Id.tbUhrzeitErledigt), Logic, nameof(Logic.CurrentFRG) + "." + nameof(Logic.CurrentFRG.BO) + "." + nameof(Logic.CurrentFRG.BO.ErledigtDatum), (datum, et) =>
			{
				et.Text = _dateTimeCnv.Convert(datum, "time");
			});
			this.SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbUhrzeitErledigt), Logic, nameof(Logic.AnswerEditableFS) + "." + nameof(Logic.AnswerEditableFS.ReadOnly), true);
			var lBSpinner = FindViewById<Spinner>(Resource.Id.FragenEditView_cbBezugsperson);
			// The relative spinner lists BezugspersonList and writes the selected entry's ID to
			// BO.BezugpersonID.
			SetupSpinnerBezugPersonBinding(lBSpinner, Logic.BezugspersonList, Logic, nameof(Logic.CurrentFRG) + "." + nameof(Logic.CurrentFRG.BO) + "." + nameof(Logic.CurrentFRG.BO.BezugpersonID), true);
			this.SetupViewEnabledBinding(lBSpinner, Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true); // Logic.QuestionEditableFS.ReadOnly
			var lMSpinner = FindViewById<Spinner>(Resource.Id.FragenEditView_cbMitarbeiter);
			// The user spinner lists MitarbeiterList and writes the selected entry's ID to
			// BO.MitarbeiterID.
			SetupSpinnerUserBinding(lMSpinner, Logic.MitarbeiterList, Logic, nameof(Logic.CurrentFRG) + "." + nameof(Logic.CurrentFRG.BO) + "." + nameof(Logic.CurrentFRG.BO.MitarbeiterID), true);
			this.SetupViewEnabledBinding(lMSpinner, Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true); // Logic.QuestionEditableFS.ReadOnly

			var lFachPersonTb = FindViewById<EditText>(Resource.Id.FragenEditView_tbFachperson);
			// The box is bound to FachpersonID, and FachPersonNameConverter turns that ID into the
			// text shown. Setting or clearing it goes through the two commands below, not through
			// typing.
			this.SetupEditTextBinding(lFachPersonTb, Logic, nameof(Logic.CurrentFRG) + "." + $"{nameof(Logic.CurrentFRG.BO)}.{nameof(FragenDefBO.FachpersonID)}", FachPersonNameConverter.DefaultInstance);
			this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.FragenEditView_btnFachpersonSelect), Logic.BrowseFachPersonCommand);
			this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.FragenEditView_btnFachpersonClear), Logic.ClearFachPersonCommand);
			var tbFragen = FindViewById<EditText>(Resource.Id.tbFragen);
			// The question text is a two-way text binding to BO.Fragen.
			this.SetupEditTextBinding(tbFragen, Logic, $"{nameof(Logic.CurrentFRG)}.{nameof(Logic.CurrentFRG.BO)}.{nameof(Logic.CurrentFRG.BO.Fragen)}");
			this.SetupViewEnabledBinding(tbFragen, Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true); // Logic.QuestionEditableFS.ReadOnly
			var tbAntwort = FindViewById<EditText>(Resource.Id.tbKommErledigt);
			// The answer text is bound to BO.Antwort and locked by AnswerEditableFS, separately
			// from the question text.
			this.SetupEditTextBinding(tbAntwort, Logic, $"{nameof(Logic.CurrentFRG)}.{nameof(Logic.CurrentFRG.BO)}.{nameof(Logic.CurrentFRG.BO.Antwort)}");
			this.SetupViewEnabledBinding(tbAntwort, Logic, nameof(Logic.AnswerEditableFS) + "." + nameof(Logic.AnswerEditableFS.ReadOnly), true); // Logic.AnswerEditableFS.ReadOnly

			// The specialist buttons follow ReadOnly, like the text fields of the question.
			this.SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.FragenEditView_btnFachpersonSelect), Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true);
			this.SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.FragenEditView_btnFachpersonClear), Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true);
			this.SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDatum), Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true);
			this.SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbUhrzeit), Logic, nameof(Logic.QuestionEditableFS) + "." + nameof(Logic.QuestionEditableFS.ReadOnly), true);

			// The care-report switch is bound to PBOn on the logic object, not to a field of
			// CurrentFRG.
			this.SetupSwitchBinding(FindViewById<Switch>(Resource.Id.FragenEditView_swPB), Logic, nameof(Logic.PBOn));
			// Event codes come from the application-wide lookup cache. The selection is stored
			// under CurrentFRG.Pflegebericht.BO, not under CurrentFRG.BO.
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.FragenEditView_cbPBEreignis), EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.Ereignis), Logic, $"{nameof(Logic.CurrentFRG)}.{nameof(Logic.CurrentFRG.Pflegebericht)}.{nameof(FragenPflegeberichtEnhancer.BO)}.{nameof(EintragPflegeberichtDefBO.EreignisCode)}", true);
			this.SetupEditTextBinding(FindViewById<EditText>(Resource.Id.FragenEditView_tbPBEreignisComment), Logic, $"{nameof(Logic.CurrentFRG)}.{nameof(Logic.CurrentFRG.Pflegebericht)}.{nameof(FragenPflegeberichtEnhancer.BO)}.{nameof(EintragPflegeberichtDefBO.EreignisBemerkung)}");

			this.SetupSpinnerReiterTypBinding(this.FindViewById<Spinner>(Resource.Id.FragenEditView_cbReiterTyp), EDKMApplication.Current.ReiterTypCache, Logic, $"{nameof(Logic.CurrentFRG)}.{nameof(Logic.CurrentFRG.BO)}.{nameof(Logic.CurrentFRG.BO.ReiterTypID)}", true);

			// The switch can only be toggled while saving is possible.
			this.SetupViewEnabledBinding(this.FindViewById<Switch>(Resource.Id.FragenEditView_swPB), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
			// These two setter bindings on one spinner each react to a different source but
			// compute the same result, PflegeberichtFS.Enabled AND SaveCommand.Enabled. Each one
			// reads the other condition live. For example, if the care report is enabled but
			// saving is disabled, the spinner stays disabled. Without either binding, the spinner
			// would stay stale when that source changes.
			this.SetupSetterBinding<bool, Spinner>(this.FindViewById<Spinner>(Resource.Id.FragenEditView_cbPBEreignis), Logic, nameof(Logic.PflegeberichtFS) + "." + nameof(Logic.PflegeberichtFS.Enabled), (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
			this.SetupSetterBinding<bool, Spinner>(this.FindViewById<Spinner>(Resource.Id.FragenEditView_cbPBEreignis), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
			// The event spinner and its label share one visibility source, so they appear and
			// disappear together.
			this.SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.FragenEditView_cbPBEreignis), Logic, nameof(Logic.PBEreignisFS) + "." + nameof(Logic.PBEreignisFS.Visible), false);
			this.SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.FragenEditView_lblPBEreignis), Logic, nameof(Logic.PBEreignisFS) + "." + nameof(Logic.PBEreignisFS.Visible), false);
			// The comment box uses the same paired pattern as the event spinner: it is enabled
			// only when both the care report and saving are enabled.
			this.SetupSetterBinding<bool, EditText>(this.FindViewById<EditText>(Resource.Id.FragenEditView_tbPBEreignisComment), Logic, nameof(Logic.PflegeberichtFS) + "." + nameof(Logic.PflegeberichtFS.Enabled), (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
			this.SetupSetterBinding<bool, EditText>(this.FindViewById<EditText>(Resource.Id.FragenEditView_tbPBEreignisComment), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
			// The tab-type spinner is editable only while SaveCommand is enabled.
			this.SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.FragenEditView_cbReiterTyp), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

		}

		void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// Only the date part is set here; the time of day comes separately from OnTimeSet.
			Logic.CurrentFRG.FragenDate = e.Date;
		}

		void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// Seconds are always zero; picking 14:05 stores a TimeSpan of 14:05:00.
			Logic.CurrentFRG.FragenTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		void OnErledigtDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// Sets the answered date; the bound text boxes pick the change up through
			// BO.ErledigtDatum.
			Logic.CurrentFRG.ErledigtDate = e.Date;
		}

		void OnErledigtTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// Picking 9:30 stores 09:30:00 as the answered time; seconds are dropped.
			Logic.CurrentFRG.ErledigtTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}
		/// <summary>
		/// Reuses convertView when the list supplies one and inflates the single-line item layout
		/// only when it is null; the text comes from the shared name converter.
		/// </summary>
		private View RenderFachPersonItem(FachPersonBO item, int position, IEnumerable<FachPersonBO> items, View convertView, ViewGroup parent)
		{
			View lView = convertView;
			if (lView == null)
			{
				lView = this.Activity.LayoutInflater.Inflate(Resource.Layout.ComboBoxItemView, null);
			}
			TextView lTextView = lView.FindViewById<TextView>(Resource.Id.tvText);
			lTextView.Text = _fachPersonNameCnv.Convert(item, null);

			return lView;
		}

		private View RenderEreignisItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
		{
			View lView = convertView;
			if (lView == null)
			{
				lView = this.Activity.LayoutInflater.Inflate(Resource.Layout.ComboBoxItemView, null);
			}
			// A null item gets empty text, so a recycled row does not keep the name from its
			// previous position.
			if (item != null)
			{
				TextView lTextView = lView.FindViewById<TextView>(Resource.Id.tvText);
				lTextView.Text = item.BO.Bezeichnung;
			}
			else
			{
				TextView lTextView = lView.FindViewById<TextView>(Resource.Id.tvText);
				lTextView.Text = string.Empty;
			}
			return lView;

		}
		/// <summary>
		/// Follows the same recycle-then-fill pattern as RenderEreignisItem and shows the tab
		/// type's Bezeichnung, or empty text for a null item.
		/// </summary>
		private View RenderReiterTypItem(ReiterTypBO item, int position, IEnumerable<ReiterTypBO> items, View convertView, ViewGroup parent)
		{
			View lView = convertView;
			if (lView == null)
			{
				lView = this.Activity.LayoutInflater.Inflate(Resource.Layout.ComboBoxItemView, null);
			}
			if (item != null)
			{
				TextView lTextView = lView.FindViewById<TextView>(Resource.Id.tvText);
				lTextView.Text = item.BO.Bezeichnung;
			}
			else
			{
				TextView lTextView = lView.FindViewById<TextView>(Resource.Id.tvText);
				lTextView.Text = string.Empty;
			}
			return lView;
		}
	}
}
