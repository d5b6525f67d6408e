/*
 * Shows one resident's personal details read-only in an Android phone layout, backed by a
 * PersonalienVL view-logic object. The base class receives the logic object from CreateViewLogic,
 * and the Logic property casts it back to PersonalienVL so the bindings can reach its commands and
 * property paths. OnCreateRootView inflates the PersonalienFrg layout. OnCustomizeControls passes
 * each label and value view to UICustMgr together with a localization key, fallback text, group
 * name and control name. OnCreateBindings then ties views to dotted property paths under Logic,
 * such as "Bewohner.BO.Geburtsdatum", either directly, through the converter fields, or through
 * lambdas that set the text or visibility themselves.
 */
using System;
using Android.App;
using Android.Widget;
/// Auto generated code.  Manual changes will be overwritten. 
namespace DORRIVIK.Droid
{
  /// <summary>
  /// The Activity attribute sets the soft-input mode to AdjustResize, so the window resizes when
  /// the on-screen keyboard opens. MainLauncher = false means it gets no launcher entry. The
  /// ViewRegistration attribute pairs this class with the view name "PERSONALIEN", the Phone device
  /// form and the Android platform, so changing any of the three changes what the class is
  /// registered under.
  /// </summary>
  [global::Android.App.ActivityAttribute(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon="@drawable/applogo_icon", WindowSoftInputMode=global::Android.Views.SoftInput.AdjustResize)]
  [global::Zendanix.Belmerel.Shared.ViewRegistrationAttribute("PERSONALIEN", Zendanix.Belmerel.Shared.DeviceFormEnum.Phone, Zendanix.Belmerel.Shared.DevicePlatformEnum.Android)]
  public class PersonalienFragment_Phone : global::DORRIVIK.Droid.EDKMFragmentBase
  {
    /// <summary>
    /// Formats the ModifiedOn timestamp in the tbModdte binding; its format argument is null, so
    /// this converter picks the layout of the date and time.
    /// </summary>
    global::Zendanix.Belmerel.Shared.DateTimeConverter _datetimeCnv = new global::Zendanix.Belmerel.Shared.DateTimeConverter();
    /// <summary>
    /// Formats the birth, admission, exit and death dates with the "d" short-date pattern after
    /// they have been turned into local DateTime values.
    /// </summary>
    global::Zendanix.Belmerel.Shared.FormatConverter _formatCnv = new global::Zendanix.Belmerel.Shared.FormatConverter();


    /// <summary>
    /// Turns the whole Bewohner object into the header name text; it gets the object, not a single
    /// property, because the binding path is just "Bewohner".
    /// </summary>
    global::DORRIVIK.Shared.BewohnerNameConverter _bewNameCnv = new global::DORRIVIK.Shared.BewohnerNameConverter();
    /// <summary>
    /// Like _bewNameCnv, it receives the whole Bewohner object, here to fill the header place line.
    /// </summary>
    global::DORRIVIK.Shared.BewohnerPlaceInfoConverter _bewPlaceCnv = new global::DORRIVIK.Shared.BewohnerPlaceInfoConverter();
    /// <summary>
    /// Turns Bewohner.BO.Geburtsdatum into the header age text, with "brackets_label" passed as its
    /// converter parameter.
    /// </summary>
    global::Zendanix.Belmerel.Shared.BirthdayToAgeConverter _birthAgeCnv = new global::Zendanix.Belmerel.Shared.BirthdayToAgeConverter();


    /// <summary>
    /// Must return a PersonalienVL, because the Logic property below casts base.Logic to that type.
    /// Returning any other ViewLogicBase would make every binding that reads Logic throw
    /// InvalidCastException.
    /// </summary>
    protected override global::Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
    {
      return new global::DORRIVIK.Shared.VL.PersonalienVL();
    }

    /// <summary>
    /// This is a plain cast, so a null base.Logic gives null here. The first command binding,
    /// Logic.ExtDokumenteCommand, would then throw NullReferenceException.
    /// </summary>
    protected global::DORRIVIK.Shared.VL.PersonalienVL Logic { get { return (global::DORRIVIK.Shared.VL.PersonalienVL)base.Logic; } }

    protected override Android.Views.View OnCreateRootView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container)
    {
      // Passing null as the root means the view is not attached to container, and the layout_*
      // attributes on the layout's root element are not resolved against a parent. The container
      // argument is not used.
      return inflater.Inflate(global::DORRIVIK.Droid.Resource.Layout.PersonalienFrg, null);
    }

    protected override void OnCustomizeControls()
    {
      // The base customization runs first; the per-control calls below follow it.
      base.OnCustomizeControls();

      // Controls come in label/value pairs. A label passes a localization key and its English
      // fallback text, for example "BewohnerInfoView_Salutation" with "Salutation:". The value
      // control that follows passes null for both and is identified only by the group
      // "PersonalienDetail" and its control name. Every call looks its view up as a TextView, and
      // none asks for spacing or multi-line editing.
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblAnrede), "BewohnerInfoView_Salutation", "Salutation:", @"PersonalienDetail", @"lblAnrede", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbAnrede), null, null, @"PersonalienDetail", @"cbAnrede", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblZivilstand), "BewohnerInfoView_MaritalStatus", "Marital status:", @"PersonalienDetail", @"lblZivilstand", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbZivilstand), null, null, @"PersonalienDetail", @"cbZivilstand", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblStatus), "BewohnerInfoView_Status", "Status:", @"PersonalienDetail", @"lblStatus", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbStatus), null, null, @"PersonalienDetail", @"cbStatus", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblVisum), "BewohnerInfoView_Visa", "Visa:", @"PersonalienDetail", @"lblVisum", null, isSpacingNeeded: false, isMultiLineEdit: false);
      // The only call in this method whose group is "VisumUserControl" instead of
      // "PersonalienDetail". OnCreateBindings fills this box from Bewohner.ModifiedBy.
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.visumTextBox), null, null, @"VisumUserControl", @"visumTextBox", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblGeburtsort), "BewohnerInfoView_PlaceOfBirth", "Place of birth:", @"PersonalienDetail", @"lblGeburtsort", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbGeburtsort), null, null, @"PersonalienDetail", @"tbGeburtsort", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblGebDat), "BewohnerInfoView_DateOfBirth", "Date of birth:", @"PersonalienDetail", @"lblGebDat", null, isSpacingNeeded: false, isMultiLineEdit: false);
      // dtGebDat is customized as a plain TextView; OnCreateBindings sets its text from a
      // formatted date, so it is a display field and not a picker.
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.dtGebDat), null, null, @"PersonalienDetail", @"dtGebDat", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblBESA), "BewohnerInfoView_BesaNr", "BESA Nr:", @"PersonalienDetail", @"lblBESA", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBESA), null, null, @"PersonalienDetail", @"tbBESA", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblGeburtsname), "BewohnerInfoView_LastnameMaiden", "Lastname Maiden:", @"PersonalienDetail", @"lblGeburtsname", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbGeburtsname), null, null, @"PersonalienDetail", @"tbGeburtsname", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblGeschlecht), "BewohnerInfoView_Sex", "Sex:", @"PersonalienDetail", @"lblGeschlecht", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbGeschlecht), null, null, @"PersonalienDetail", @"cbGeschlecht", null, isSpacingNeeded: false, isMultiLineEdit: false);
      // The ModifiedOn label; its value box tbModdte is the one field filled through _datetimeCnv
      // instead of _formatCnv.
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblModdte), "BewohnerInfoView_ModifiedOn", "Modified:", @"PersonalienDetail", @"lblModdte", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbModdte), null, null, @"PersonalienDetail", @"tbModdte", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblStaat), "BewohnerInfoView_Country", "Country:", @"PersonalienDetail", @"lblStaat", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbStaat), null, null, @"PersonalienDetail", @"cbStaat", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblKonfession), "BewohnerInfoView_Religion", "Religion:", @"PersonalienDetail", @"lblKonfession", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbKonfession), null, null, @"PersonalienDetail", @"cbKonfession", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblBestatter), "BewohnerInfoView_Bestatter", "Mortician:", @"PersonalienDetail", @"lblBestatter", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBestatter), null, null, @"PersonalienDetail", @"tbBestatter", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblBemerkung1), "BewohnerInfoView_Bemerkung1", "Remark1:", @"PersonalienDetail", @"lblBemerkung1", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBemerkung1), null, null, @"PersonalienDetail", @"tbBemerkung1", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblBemerkung2), "BewohnerInfoView_Bemerkung2", "Remark2:", @"PersonalienDetail", @"lblBemerkung2", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBemerkung2), null, null, @"PersonalienDetail", @"tbBemerkung2", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblBemerkung3), "BewohnerInfoView_Bemerkung3", "Remark3:", @"PersonalienDetail", @"lblBemerkung3", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBemerkung3), null, null, @"PersonalienDetail", @"tbBemerkung3", null, isSpacingNeeded: false, isMultiLineEdit: false);
      // For the admission, exit and death dates, the fallback texts are German, so these labels
      // show German when the key is not resolved.
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblAufnahme), "BewohnerInfoView_AufnahmeDatum", "Aufnahmedatum:", @"PersonalienDetail", @"lblAufnahme", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.dtAufnahme), null, null, @"PersonalienDetail", @"dtAufnahme", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblAustritt), "BewohnerInfoView_AustrittsDatum", "Austrittsdatum:", @"PersonalienDetail", @"lblAustritt", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.dtAustritt), null, null, @"PersonalienDetail", @"dtAustritt", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblTod), "BewohnerInfoView_Toddatum", "Verstorben am:", @"PersonalienDetail", @"lblTod", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.dtTod), null, null, @"PersonalienDetail", @"dtTod", null, isSpacingNeeded: false, isMultiLineEdit: false);
      // The legal-status pair; its value box cbRechtsstatus is bound to Bewohner.Rechtsstatus.
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblRechtsstatus), "BewohnerInfoView_Rechtsstatus", "Rechtsstatus:", @"PersonalienDetail", @"lblRechtsstatus", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbRechtsstatus), null, null, @"PersonalienDetail", @"cbRechtsstatus", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblBezugsperson), "BewohnerInfoView_Bezugspers", "Bezugsperson:", @"PersonalienDetail", @"lblBezugsperson", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBezugsperson), null, null, @"PersonalienDetail", @"tbBezugsperson", null, isSpacingNeeded: false, isMultiLineEdit: false);
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lblTelefon), "BewohnerInfoView_Bezugspers", "Bezugsperson Tel.:", @"PersonalienDetail", @"lblTelefon", null, isSpacingNeeded: false, isMultiLineEdit: false);
      // Last pair in the list. Each id looked up here must exist in the PersonalienFrg layout, or
      // FindViewById hands UICustMgr no view for it.
      this.UICustMgr.CustomizeElement(this, base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbTelefon), null, null, @"PersonalienDetail", @"tbTelefon", null, isSpacingNeeded: false, isMultiLineEdit: false);
    }

    protected override void OnCreateBindings()
    {
      // The base bindings are set up before the bindings for this view.
      base.OnCreateBindings();

      // The progress bar's visibility follows Logic.LongActionInProgress, so it shows while the
      // logic reports a long-running action.
      this.SetupViewVisibilityBinding(base.FindViewById<global::Android.Widget.ProgressBar>(global::DORRIVIK.Droid.Resource.Id.ProgressBar01), Logic, "LongActionInProgress");
      // Four buttons are each bound to a command on Logic, for external documents and for
      // capturing, browsing and deleting the photo. All four pass false as the third argument.
      this.SetupButtonBinding(base.FindViewById<global::Android.Widget.Button>(global::DORRIVIK.Droid.Resource.Id.btnExternalDocs), Logic.ExtDokumenteCommand, false);
      this.SetupButtonBinding(base.FindViewById<global::Android.Widget.Button>(global::DORRIVIK.Droid.Resource.Id.bntPhotoCapture), Logic.CapturePhotoCommand, false);
      this.SetupButtonBinding(base.FindViewById<global::Android.Widget.Button>(global::DORRIVIK.Droid.Resource.Id.bntPhotoBrowse), Logic.BrowsePhotoCommand, false);
      this.SetupButtonBinding(base.FindViewById<global::Android.Widget.Button>(global::DORRIVIK.Droid.Resource.Id.bntPhotoDelete), Logic.DeletePhotoCommand, false);
      // The source here is Logic.PhotoEditableFS and not Logic, and the watched property is
      // "Visible". False sets the container to Gone, not Invisible, so the photo buttons take up
      // no space in the layout when hidden.
      this.SetupSetterBinding<bool, global::Android.Widget.RelativeLayout>(base.FindViewById<global::Android.Widget.RelativeLayout>(global::DORRIVIK.Droid.Resource.Id.bntPhotoRelativeLayout), Logic.PhotoEditableFS, "Visible", (value, view) => { view.Visibility = value ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone; });


      // Header and global variables info
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lbHeaderName), Logic, "Bewohner", _bewNameCnv, null);
      // The path reaches through Bewohner.BO to the raw birth date, which _birthAgeCnv turns into
      // age text with the "brackets_label" parameter. For example, a birth date that gives age 84
      // would be shown in the bracketed form that parameter selects.
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lbHeaderAge), Logic, "Bewohner.BO.Geburtsdatum", _birthAgeCnv, "brackets_label");      
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lbHeaderPlace), Logic, "Bewohner", _bewPlaceCnv, null);
      // No converter is passed, so the observation and allergy info values are shown as they come.
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lbBeobachtungInfo), Logic, "Bewohner.BeobachtungInfo");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.lbMedikamentAllergieInfo), Logic, "Bewohner.MedikamentAllergieInfo");


      // Foto
      ImageView icon1 = base.FindViewById<Android.Widget.ImageView>(global::DORRIVIK.Droid.Resource.Id.imgHeaderPhoto);

      // The header photo is fetched by the resident's GlobalID with the BewohnerPhoto binary data
      // type; the user drawable id is passed as the last argument.
      this.SetupImageBinding(icon1, Logic, "Bewohner.GlobalID", global::DORRIVIK.Shared.Backend.EnumBinaryDataType.BewohnerPhoto, global::DORRIVIK.Droid.Resource.Drawable.user);
      ImageView icon2 = base.FindViewById<Android.Widget.ImageView>(global::DORRIVIK.Droid.Resource.Id.imgBirthday);
      // The birthday icon is shown only while Bewohner.IsBirthday is true; otherwise it is Gone
      // and takes no space.
      this.SetupSetterBinding<bool, global::Android.Widget.ImageView>(icon2, Logic, "Bewohner.IsBirthday", (value, image) => { if (value == true) { image.Visibility = Android.Views.ViewStates.Visible; } else { image.Visibility = Android.Views.ViewStates.Gone; } });
      ImageView icon3 = base.FindViewById<Android.Widget.ImageView>(global::DORRIVIK.Droid.Resource.Id.imgEpidemieGesetz);
      // Bound as bool?, so a null Bewohner.BO.REA hides the icon just as false does; only an exact
      // true shows it.
      this.SetupSetterBinding<bool?, global::Android.Widget.ImageView>(icon3, Logic, "Bewohner.BO.REA", (value, image) => { if (value == true) { image.Visibility = Android.Views.ViewStates.Visible; } else { image.Visibility = Android.Views.ViewStates.Gone; } });

      
      // Personalien Strings to UI, sort it in the order of UE arrangement.
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbAnrede), Logic, "Bewohner.Anrede");
      // The cb-named views are plain TextViews here, showing the value text of the bound property
      // and offering no choice list.
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbZivilstand), Logic, "Bewohner.Zivilstand");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbGeburtsort), Logic, "Bewohner.BO.Gebort");
      // The date is moved to the device's local time zone before short-date formatting, so the
      // shown day can differ from the stored one. For example, 1940-03-05 23:30 +00:00 on a device
      // at UTC+1 becomes 1940-03-06 00:30 and shows as 6 March. A null value is passed on as a
      // null DateTime?. The culture argument is the two-letter language of the current UI culture,
      // such as "de".
      base.SetupSetterBinding<DateTimeOffset?, global::Android.Widget.TextView>(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.dtGebDat), Logic, "Bewohner.BO.Geburtsdatum", (dt, view) => { view.Text = this._formatCnv.Convert(dt.HasValue ? dt.Value.LocalDateTime : ((DateTime?)null), "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName ); });
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbGeburtsname), Logic, "Bewohner.BO.Geburtsname");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbGeschlecht), Logic, "Bewohner.Geschlecht");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbStaat), Logic, "Bewohner.Staatsange");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbKonfession), Logic, "Bewohner.Konfession");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbStatus), Logic, "Bewohner.Status");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBESA), Logic, "Bewohner.BO.BesaNr");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBestatter), Logic, "Bewohner.BO.Bestatter");
      // The Visa box shows Bewohner.ModifiedBy.
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.visumTextBox), Logic, "Bewohner.ModifiedBy");
      // Unlike the date-only fields, the DateTimeOffset is passed to _datetimeCnv unchanged, with
      // no local-time conversion and a null format. The converter therefore decides both the time
      // zone handling and the layout.
      base.SetupSetterBinding<DateTimeOffset?, global::Android.Widget.TextView>(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbModdte), Logic, "Bewohner.BO.ModifiedOn", (dt, view) => 
              { view.Text = _datetimeCnv.Convert(dt, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName ); });
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBemerkung1), Logic, "Bewohner.BO.Bemerkung1");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBemerkung2), Logic, "Bewohner.BO.Bemerkung2");
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBemerkung3), Logic, "Bewohner.BO.Bemerkung3");
      // Same pattern as the birth date: convert to local time, then apply the "d" short date, with
      // null passed on as null. Admission, exit and death dates all follow it.
      base.SetupSetterBinding<DateTimeOffset?, global::Android.Widget.TextView>(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.dtAufnahme), Logic, "Bewohner.BO.AufnahmeDatum", (dt, view) => { view.Text = this._formatCnv.Convert(dt.HasValue ? dt.Value.LocalDateTime : ((DateTime?)null), "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName); });
      base.SetupSetterBinding<DateTimeOffset?, global::Android.Widget.TextView>(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.dtAustritt), Logic, "Bewohner.BO.AustrittsDatum", (dt, view) => { view.Text = this._formatCnv.Convert(dt.HasValue ? dt.Value.LocalDateTime : ((DateTime?)null), "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName); });
      // A resident with no death date has a null Toddatum, so the converter receives null.
      base.SetupSetterBinding<DateTimeOffset?, global::Android.Widget.TextView>(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.dtTod), Logic, "Bewohner.BO.Toddatum", (dt, view) => { view.Text = this._formatCnv.Convert(dt.HasValue ? dt.Value.LocalDateTime : ((DateTime?)null), "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName); });
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.cbRechtsstatus), Logic, "Bewohner.Rechtsstatus");

      // The phone box shows the contact person's phone number from Bewohner.BO.Bezugspers_tel.
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbTelefon), Logic, "Bewohner.BO.Bezugspers_tel");

      //Bezugsperson
      base.SetupTextViewBinding(base.FindViewById<global::Android.Widget.TextView>(global::DORRIVIK.Droid.Resource.Id.tbBezugsperson), Logic, "Bewohner.BO.Bezugspers");


    }

  }
}
