/*
 * Defines an Android screen for a resident's personal details, registered under the view key
 * "PERSONALIEN" and backed by a PersonalienVL view-logic object. The fragment inflates its layout
 * and runs every label and field through UICustMgr, which receives a localization key and an
 * English default prompt for labels. It then wires controls to Logic, mostly through dotted
 * property paths such as "Bewohner.BO.Geburtsdatum", which are built with nameof so renaming a
 * property updates the path string. Date fields go through setter lambdas that format values with
 * shared converter instances held in the fields at the bottom of the class.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Localizations;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// StateUnchanged leaves the soft keyboard's visibility as it was on entry. AdjustPan pans the
	/// window to keep the focused field visible instead of resizing the layout. MainLauncher =
	/// false keeps this activity off the launcher.
	/// </summary>
	[Activity(Label = "DORRIVIKDroid.App",
		      MainLauncher = false,
			  Icon = "@drawable/applogo_icon",
			  WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
	[ViewRegistration("PERSONALIEN")]
	public class PersonalienFragment: DORRIVIKFragmentBase
	{
		/// <summary>
		/// Builds a new PersonalienVL on each call; the Logic property below assumes the base class
		/// stores this same object.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new PersonalienVL();
		}
		/// <summary>
		/// Casts base.Logic to PersonalienVL, so if CreateViewLogic ever returned another
		/// ViewLogicBase type, every use of Logic here would throw InvalidCastException.
		/// </summary>
		protected PersonalienVL Logic
		{
			get {
				return (PersonalienVL)base.Logic;
			}
		}

		/// <summary>
		/// Passes null as the parent, so the layout is inflated unattached and its root's layout_
		/// attributes are not resolved against the container argument.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			return inflater.Inflate(Resource.Layout.personalien_fragment, null);
		}

		/// <summary>
		/// Calls the base customization first, then handles each label and its field in pairs.
		/// Labels pass a localizeID and defaultPromptEN; fields pass only viewID and ctrlID. The
		/// ctrlID strings repeat the resource id names, so renaming a view in the layout needs the
		/// matching string changed here too.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// nameof turns the PROMPT_CONST member into its own name, so the key passed is the
			// string "BewohnerInfoView_Salutation", not the constant's value.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAnrede),
							 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Salutation),
			                 defaultPromptEN: "Salutation:",
			                 viewID: "PersonalienDetail", ctrlID: "lblAnrede");

			// The fields are looked up as EditText even where their ids start with "cb", so the
			// layout must declare them as EditText or a subclass.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.cbAnrede),
			                 viewID: "PersonalienDetail", ctrlID: "cbAnrede");
			
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZivilstand),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_MaritalStatus),
			                 defaultPromptEN: "Marital status:",
			                 viewID: "PersonalienDetail", ctrlID: "lblZivilstand");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.cbZivilstand),
			                 viewID: "PersonalienDetail", ctrlID: "cbZivilstand");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblStatus),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Status),
			                 defaultPromptEN: "Status:",
			                 viewID: "PersonalienDetail", ctrlID: "lblStatus");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.cbStatus),
			                 viewID: "PersonalienDetail", ctrlID: "cbStatus");

			
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVisum),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Visa),
			                 defaultPromptEN: "Visa:",
			                 viewID: "PersonalienDetail", ctrlID: "lblVisum");

			// This field is the only one customized under viewID "VisumUserControl" rather than
			// "PersonalienDetail", so its customization is keyed separately from its label on the
			// line above.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.visumTextBox),
			                 viewID: "VisumUserControl", ctrlID: "visumTextBox");
			

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGeburtsort),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_PlaceOfBirth),
			                 defaultPromptEN: "Place of birth:",
			                 viewID: "PersonalienDetail", ctrlID: "lblGeburtsort");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbGeburtsort),
			                 viewID: "PersonalienDetail", ctrlID: "tbGeburtsort");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGebDat),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_DateOfBirth),
			                 defaultPromptEN: "Date of birth:",
			                 viewID: "PersonalienDetail", ctrlID: "lblGebDat");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtGebDat),
							 viewID: "PersonalienDetail", ctrlID: "dtGebDat");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBESA),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_BesaNr),
			                 defaultPromptEN: "BESA Nr:",
			                 viewID: "PersonalienDetail", ctrlID: "lblBESA");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBESA),
			                 viewID: "PersonalienDetail", ctrlID: "tbBESA");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGeburtsname),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_LastnameMaiden),
			                 defaultPromptEN: "Lastname Maiden:",
			                 viewID: "PersonalienDetail", ctrlID: "lblGeburtsname");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbGeburtsname),
			                 viewID: "PersonalienDetail", ctrlID: "tbGeburtsname");

			
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGeschlecht),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Sex),
			                 defaultPromptEN: "Sex:",
			                 viewID: "PersonalienDetail", ctrlID: "lblGeschlecht");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.cbGeschlecht),
			                 viewID: "PersonalienDetail", ctrlID: "cbGeschlecht");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblModdte),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_ModifiedOn),
			                 defaultPromptEN: "Modified:",
			                 viewID: "PersonalienDetail", ctrlID: "lblModdte");

			// tbModdte is customized here as an ordinary field, but in OnCreateBindings its text
			// comes from a setter lambda, not an EditText binding.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbModdte),
			                 viewID: "PersonalienDetail", ctrlID: "tbModdte");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblStaat),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Country),
			                 defaultPromptEN: "Country:",
			                 viewID: "PersonalienDetail", ctrlID: "lblStaat");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.cbStaat),
			                 viewID: "PersonalienDetail", ctrlID: "cbStaat");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKonfession),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Religion),
			                 defaultPromptEN: "Religion:",
			                 viewID: "PersonalienDetail", ctrlID: "lblKonfession");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.cbKonfession),
			                 viewID: "PersonalienDetail", ctrlID: "cbKonfession");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBestatter),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Bestatter),
			                 defaultPromptEN: "Mortician:",
			                 viewID: "PersonalienDetail", ctrlID: "lblBestatter");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBestatter),
			                 viewID: "PersonalienDetail", ctrlID: "tbBestatter");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBemerkung1),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Bemerkung1),
			                 defaultPromptEN: "Remark1:",
			                 viewID: "PersonalienDetail", ctrlID: "lblBemerkung1");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBemerkung1),
			                 viewID: "PersonalienDetail", ctrlID: "tbBemerkung1");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBemerkung2),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Bemerkung2),
			                 defaultPromptEN: "Remark2:",
			                 viewID: "PersonalienDetail", ctrlID: "lblBemerkung2");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBemerkung2),
			                 viewID: "PersonalienDetail", ctrlID: "tbBemerkung2");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBemerkung3),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Bemerkung3),
			                 defaultPromptEN: "Remark3:",
			                 viewID: "PersonalienDetail", ctrlID: "lblBemerkung3");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBemerkung3),
			                 viewID: "PersonalienDetail", ctrlID: "tbBemerkung3");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAufnahme),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_AufnahmeDatum),
			                 defaultPromptEN: "Aufnahmedatum:",
			                 viewID: "PersonalienDetail", ctrlID: "lblAufnahme");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtAufnahme),
			                 viewID: "PersonalienDetail", ctrlID: "dtAufnahme");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAustritt),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_AustrittsDatum),
			                 defaultPromptEN: "Austrittsdatum:",
			                 viewID: "PersonalienDetail", ctrlID: "lblAustritt");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtAustritt),
			                 viewID: "PersonalienDetail", ctrlID: "dtAustritt");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTod),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Toddatum),
			                 defaultPromptEN: "Verstorben am:",
			                 viewID: "PersonalienDetail", ctrlID: "lblTod");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtTod),
			                 viewID: "PersonalienDetail", ctrlID: "dtTod");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblRechtsstatus),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Rechtsstatus),
			                 defaultPromptEN: "Rechtsstatus:",
			                 viewID: "PersonalienDetail", ctrlID: "lblRechtsstatus");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.cbRechtsstatus),
			                 viewID: "PersonalienDetail", ctrlID: "cbRechtsstatus");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezugsperson),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Bezugspers),
			                 defaultPromptEN: "Bezugsperson:",
			                 viewID: "PersonalienDetail", ctrlID: "lblBezugsperson");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezugsperson),
			                 viewID: "PersonalienDetail", ctrlID: "tbBezugsperson");


			// The localizeID equals the one used for lblBezugsperson, while defaultPromptEN
			// differs ("Bezugsperson Tel.:").
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTelefon),
			                 localizeID: nameof(PROMPT_CONST.BewohnerInfoView_Bezugspers),
			                 defaultPromptEN: "Bezugsperson Tel.:",
			                 viewID: "PersonalienDetail", ctrlID: "lblTelefon");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTelefon),
			                 viewID: "PersonalienDetail", ctrlID: "tbTelefon");
		}

		/// <summary>
		/// Calls the base bindings first, then binds the indicator, the command buttons, the header
		/// summary, the images and the detail fields to Logic.
		/// </summary>
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// Ties the progress bar's visibility to Logic.LongActionInProgress, so it is shown
			// only while that flag is set.
			this.SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBar1), Logic, nameof(Logic.LongActionInProgress));
			// Each of these four buttons is bound to its own command on Logic: external documents,
			// photo capture, photo browse and photo delete.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btExternalDocs), Logic.ExtDokumenteCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btPhotoCapture), Logic.CapturePhotoCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btPhotoBrowse), Logic.BrowsePhotoCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btPhotoDelete), Logic.DeletePhotoCommand);

			// Binds to the PhotoEditableFS member under the name "Visible". The setter maps true
			// to Visible and false to Gone, so the button holder takes no layout space when photo
			// editing is off.
			SetupSetterBinding<bool, RelativeLayout>(FindViewById<RelativeLayout>(Resource.Id.rlPersonalienPhotoButtonsHolder),
			                   Logic.PhotoEditableFS, "Visible",
							   setter: (value, view) => view.Visibility = value? ViewStates.Visible: ViewStates.Gone);
			
			// The whole Bewohner object is handed to _bewNameCnv, so the displayed text is
			// produced from the object as a unit, not from a single property.
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvPersonalienPersonInfo), Logic, nameof(Logic.Bewohner), _bewNameCnv);
			// The path reaches two levels deep, Bewohner then BO then Geburtsdatum. The birth date
			// is passed to _birthAgeCnv together with the extra argument "brackets_label".
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvPersonalienGeburtsdatumInfo), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Geburtsdatum)}", _birthAgeCnv, "brackets_label");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvPersonalienPlaceInfo), Logic, nameof(Logic.Bewohner), _bewPlaceCnv);
			// These two text views take their strings directly from Bewohner properties, with no
			// converter.
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvBeobachtungInfo), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BeobachtungInfo)}");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvMedikamentAlergieInfo), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.MedikamentAllergieInfo)}");
			var iv = FindViewById<ImageView>(Resource.Id.ivPersonalienPhoto);
			// The photo is looked up by Bewohner.GlobalID with type BewohnerPhoto, and
			// Resource.Drawable.noPhoto is passed along for this binding.
			SetupImageBinding(iv, Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.GlobalID)}", EnumBinaryDataType.BewohnerPhoto, Resource.Drawable.noPhoto);
			iv = FindViewById<ImageView>(Resource.Id.ivBirthdayIcon);
			// The birthday icon is shown when IsBirthday is true and removed from the layout
			// (Gone) when it is false.
			SetupSetterBinding<bool, ImageView>(iv, Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.IsBirthday)}", setter: (value, image) => {if (value) image.Visibility = ViewStates.Visible; else image.Visibility = ViewStates.Gone;});
			iv = FindViewById<ImageView>(Resource.Id.imREA);
			// REA is a nullable bool, and value == true is the only case that shows the icon. For
			// example, both null and false give Gone.
			SetupSetterBinding<bool?, ImageView>(iv, Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.REA)}", setter: (value, image) => {if (value == true) image.Visibility = ViewStates.Visible; else image.Visibility = ViewStates.Gone;});

			// Plain text fields use SetupEditTextBinding with the same nameof-built paths; some
			// read Bewohner directly, others read Bewohner.BO.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.cbAnrede), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.Anrede)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.cbZivilstand), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.Zivilstand)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbGeburtsort), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Gebort)}");
			// Only the setter writes to the view here. It takes dt?.Date, which is the date part
			// of the stored offset time with no time-zone conversion. A null dt passes null to
			// _formatCnv. The "d" format is the short date pattern, and the two-letter UI language
			// (for example "de") is read at each update.
			SetupSetterBinding<DateTimeOffset?, EditText>(FindViewById<EditText>(Resource.Id.dtGebDat), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Geburtsdatum)}", setter: (dt, view) => view.Text = _formatCnv.Convert(dt?.Date, "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbGeburtsname), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Geburtsname)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.cbGeschlecht), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.Geschlecht)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.cbStaat), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.Staatsange)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.cbKonfession), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.Konfession)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.cbStatus), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.Status)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBESA), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.BesaNr)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBestatter), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Bestatter)}");
			// visumTextBox shows Bewohner.ModifiedBy.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.visumTextBox), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.ModifiedBy)}");
			// ModifiedOn goes to _datetimeCnv as the full DateTimeOffset, with a null format
			// parameter and the current UI language.
			SetupSetterBinding<DateTimeOffset?, EditText>(FindViewById<EditText>(Resource.Id.tbModdte), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.ModifiedOn)}", setter: (dt, view) => view.Text = _datetimeCnv.Convert(dt, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkung1), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Bemerkung1)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkung2), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Bemerkung2)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkung3), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Bemerkung3)}");
			// Admission, exit and death dates use dt?.LocalDateTime, which converts to the
			// device's time zone before formatting. For example, 2020-03-01T23:30+00:00 on a
			// device at UTC+1 becomes 2020-03-02 00:30 and displays as 2 March. The birth date's
			// .Date on the same value would display 1 March.
			SetupSetterBinding<DateTimeOffset?, EditText>(FindViewById<EditText>(Resource.Id.dtAufnahme), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.AufnahmeDatum)}", setter: (dt, view) => view.Text = _formatCnv.Convert(dt?.LocalDateTime, "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			SetupSetterBinding<DateTimeOffset?, EditText>(FindViewById<EditText>(Resource.Id.dtAustritt), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.AustrittsDatum)}", setter: (dt, view) => view.Text = _formatCnv.Convert(dt?.LocalDateTime, "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			SetupSetterBinding<DateTimeOffset?, EditText>(FindViewById<EditText>(Resource.Id.dtTod), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Toddatum)}", setter: (dt, view) => view.Text = _formatCnv.Convert(dt?.LocalDateTime, "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.cbRechtsstatus), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.Rechtsstatus)}");
			// The phone and contact-person fields bind to Bezugspers_tel and Bezugspers on BO,
			// while Rechtsstatus above is read from Bewohner itself.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbTelefon), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Bezugspers_tel)}");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezugsperson), Logic, $"{nameof(Logic.Bewohner)}.{nameof(Logic.Bewohner.BO)}.{nameof(Logic.Bewohner.BO.Bezugspers)}");
		}

		/// <summary>
		/// Field initializers run when the fragment object is constructed, before any override
		/// above is called, so the converters already exist when the bindings use them. Each
		/// converter is a single instance shared by every binding in this fragment that refers to
		/// it.
		/// </summary>
		DateTimeConverter _datetimeCnv = new DateTimeConverter();
		FormatConverter _formatCnv = new FormatConverter();
		BewohnerNameConverter _bewNameCnv = new BewohnerNameConverter();
		BewohnerPlaceInfoConverter _bewPlaceCnv = new BewohnerPlaceInfoConverter();
		BirthdayToAgeConverter _birthAgeCnv = new BirthdayToAgeConverter();
	}
}
