/*
 * An Android phone fragment that shows care directives (VerfugungBO) and external documents
 * (ExtDokumentBO) on two tabs, with both driven by one VerfugungVL logic object. OnCreateRootView
 * inflates the layout and pairs each tab button with its panel. OnCustomizeControls sets the
 * shared labels, and OnCreateBindings ties the search box, progress bar, buttons, list views and
 * empty-list placeholders to the logic's properties and commands. Each list row comes from
 * RenderItem or RenderExtDokItem. Both reuse recycled row views and clear the old bindings before
 * binding the row to its new item. The edit button and the VerfuFrag_btn_PDF button use click
 * handlers that pass the GlobalID of the first VerfugungList entry to EditCommand or
 * DeleteCommand.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using AndroidX.Fragment.App;
using System.Linq;
using Android.Content.Res;
using System.Collections.ObjectModel;

namespace DORRIVIK.Droid
{
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("VERFDOC", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class VerfugungFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Static, so one converter instance serves every fragment and every row bind instead of
        /// one being made per call; it formats the date fields in both row renderers.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
        private Button _TabVerfugungButton;
        private Button _TabDokumenteButton;
        private View _vTabVerfugung;
        private View _vTabDokumente;


        /// <summary>
        /// Supplies the logic object for this view; the Logic property below casts base.Logic back
        /// to VerfugungVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new VerfugungVL();
        }

        protected VerfugungVL Logic
        {
            // The cast works when base.Logic is the VerfugungVL returned by CreateViewLogic; any
            // other type throws InvalidCastException.
            get => (VerfugungVL)base.Logic;
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflated with a null root, so the layout parameters on the XML root are not resolved
            // against container; the container is not used here.
            var view = inflater.Inflate(Resource.Layout.VerfugungView, null);

            this._TabVerfugungButton = view.FindViewById<Button>(Resource.Id.VerfugungFragment_TabVfg_btn);
            this._TabDokumenteButton = view.FindViewById<Button>(Resource.Id.dokumentefragment_btn);
            this._vTabVerfugung = view.FindViewById<View>(Resource.Id.VerfugungFragment_TabVfg_tab);
            this._vTabDokumente = view.FindViewById<View>(Resource.Id.dokumentefragment_vtab);


            // Each tuple pairs a tab button with the panel it shows: the Verfügung button with its
            // panel, and the Dokumente button with the documents panel.
            this.RegisterTabs(new (Button, View)[]
                {
                (this._TabVerfugungButton, this._vTabVerfugung),
                (this._TabDokumenteButton, this._vTabDokumente),
            });

            return view;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Both empty-list placeholders use the same key and text, one for the directive list
            // and one for the document list.
            this.UICustMgr.CustomizeElement(this, base.FindViewById<View>(Resource.Id.VerfuFrag_Empty_Dat), "Global_NoData", "(no data available)", null, null, null, false, false);
            this.UICustMgr.CustomizeElement(this, base.FindViewById<View>(Resource.Id.VerfuFrag_Empty_Ex), "Global_NoData", "(no data available)", null, null, null, false, false);

            this.UICustMgr.CustomizeElement(this, base.FindViewById<TextView>(Resource.Id.VerfugungFragment_TabVfg_lbl), "VerfugungView_Verfugung", "Verfügung", null, null, null, false, false);
            this.UICustMgr.CustomizeElement(this, base.FindViewById<TextView>(Resource.Id.dokumentefragment_vtablbl), "VerfugungView_Dokumente", "Dokumente", null, null, null, false, false);
            this.UICustMgr.CustomizeElement(this, base.FindViewById<TextView>(Resource.Id.VerfuFrag_Search_lbl), "Global_Search", "Search", null, null, null, false, false);
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // Two-way link between the search field and FullTextSearch; FilteredExtDokumentList,
            // bound below, is the list that search would narrow.
            this.SetupEditTextBinding(
                base.FindViewById<EditText>(Resource.Id.VerfuFrag_Search_txt),
                this.Logic,
                nameof(this.Logic.FullTextSearch)
                );

            // The progress bar is shown or hidden according to LongActionInProgress while the
            // logic runs long actions.
            this.SetupViewVisibilityBinding(
            base.FindViewById<ProgressBar>(Resource.Id.VerfuFrag_Progress),
            this.Logic,
            nameof(this.Logic.LongActionInProgress)
            );

            // Two refresh buttons, each on its own command: RefreshExDokCommand reloads the
            // documents and RefreshVerfCommand reloads the directives.
            this.SetupButtonBinding(
                 base.FindViewById<Button>(Resource.Id.VerfuFrag_Refresh_btn),
                 this.Logic.RefreshExDokCommand);

            this.SetupButtonBinding(
                 base.FindViewById<Button>(Resource.Id.VerfuFrag_Refresh2_btn),
                 this.Logic.RefreshVerfCommand);

            // RenderItem builds each row; CurrentVERFUGUNG is named as the logic property that
            // tracks the current item of this list.
            this.SetupListViewBinding(
                base.FindViewById<ListView>(Resource.Id.VerfuFrag_Dat),
                this.Logic.VerfugungList,
                this.RenderItem,
                logic: this.Logic,
                currentItemPropertyName: nameof(this.Logic.CurrentVERFUGUNG)                );

            // The document list binds FilteredExtDokumentList, not the full list, and tracks its
            // current item through CurrentEXTDOK.
            this.SetupListViewBinding(
                base.FindViewById<ListView>(Resource.Id.VerfuFrag_Ex),
                this.Logic.FilteredExtDokumentList,
                this.RenderExtDokItem,
                logic: this.Logic,
                currentItemPropertyName: nameof(this.Logic.CurrentEXTDOK)
                );

            // The binding watches the collection's Count: when the value is 0 the "no data"
            // placeholder is Visible, and at any other value it is Gone. For example, a refresh
            // that loads 3 directives hides it, and emptying the list shows it again.
            this.SetupSetterBinding<int, View>(
                 base.FindViewById<View>(Resource.Id.VerfuFrag_Empty_Dat),
                 this.Logic.VerfugungList,
                 nameof(ObservableCollection<VerfugungBO>.Count),
                (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone
                );

            // Same rule for the document placeholder, driven by the filtered list, so a search
            // that matches nothing also shows "no data".
            this.SetupSetterBinding<int, View>(
                 base.FindViewById<View>(Resource.Id.VerfuFrag_Empty_Ex),
                 this.Logic.FilteredExtDokumentList,
                 nameof(ObservableCollection<DORRIVIK.Shared.ExtDokumentBO>.Count),
                (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone
                );

            // A plain Click handler instead of a command binding, because the command argument
            // (the first record's GlobalID) has to be read when the click happens, not when the
            // binding is made.
            base.FindViewById<Button>(Resource.Id.VerfuFrag_Edit_btn).Click += this.Editbutton_Click;

            // This button runs Deletebutton_Click, which hands DeleteCommand the first directive's
            // GlobalID.
            base.FindViewById<Button>(Resource.Id.VerfuFrag_btn_PDF).Click += this.Deletebutton_Click;

            Button docPreview = base.FindViewById<Button>(Resource.Id.VerfuFrag_Preview_btn);
            this.SetupButtonBinding(docPreview, this.Logic.VerfPreviewCommand);
            // Preview is enabled only while HasContentInLocalDB is true. The button is looked up
            // again here, but it is the same view as docPreview.
            this.SetupViewEnabledBinding(this.FindViewById<Button>(Resource.Id.VerfuFrag_Preview_btn), this.Logic, nameof(VerfugungVL.HasContentInLocalDB));

            // The binding path is built as "DeleteCommand.Enabled", so the button's enabled state
            // follows the Enabled member of the command object, not a property of the logic
            // itself.
            this.SetupViewEnabledBinding(this.FindViewById<Button>(Resource.Id.VerfuFrag_btn_PDF), this.Logic, nameof(VerfugungVL.DeleteCommand) + ".Enabled");

            this.SetupButtonBinding(
                 base.FindViewById<Button>(Resource.Id.addverfügung_btn),
                 this.Logic.AddExDokCommand);

            // The add button uses the same dotted-path pattern, here with
            // "AddExDokCommand.Enabled".
            this.SetupViewEnabledBinding(this.FindViewById<Button>(Resource.Id.addverfügung_btn), this.Logic, nameof(this.Logic.AddExDokCommand) + ".Enabled");
        }

        /// <summary>
        /// Deletes the first entry of VerfugungList. With an empty list it passes Guid.Empty, and
        /// DeleteCommand.CanExecute decides whether anything runs; if CanExecute returns false, the
        /// click does nothing.
        /// </summary>
        private void Deletebutton_Click(object sender, EventArgs e)
        {
            var guid = Guid.Empty;
            if (this.Logic.VerfugungList.Count > 0)
            {
                // ElementAt(0) takes the entry at index 0 of the collection, whatever its
                // selection state, so with two directives only the first one is targeted.
                guid = this.Logic.VerfugungList.ElementAt(0).GlobalID;
            }

            if (this.Logic.DeleteCommand.CanExecute(guid))
                this.Logic.DeleteCommand.Execute(guid);
        }

        /// <summary>
        /// Same pattern as the delete handler: the first directive's GlobalID, or Guid.Empty when
        /// the list is empty, goes to EditCommand only if CanExecute allows it.
        /// </summary>
        private void Editbutton_Click(object sender, EventArgs e)
        {
            var guid = Guid.Empty;
            if (this.Logic.VerfugungList.Count > 0)
            {
                guid = this.Logic.VerfugungList.ElementAt(0).GlobalID;
            }

            if (this.Logic.EditCommand.CanExecute(guid))
                this.Logic.EditCommand.Execute(guid);
        }

        /// <summary>
        /// Row builder for the directive list. A recycled convertView is reused, and a new one is
        /// inflated only when none is given. Each text field first has its old bindings removed so
        /// that a reused row stops following the previous item before it is bound to this one.
        /// </summary>
        View RenderItem(VerfugungBO item, int position, IEnumerable<VerfugungBO> items, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = this.Activity.LayoutInflater.Inflate(Resource.Layout.verfugungItem, null);
            }

            // A tap on the whole row runs OpenCommand with this item's GlobalID.
            this.SetupClickBinding(view, this.Logic.OpenCommand, item.GlobalID);

            var tv = view.FindViewById<TextView>(Resource.Id.verfugungitem_datum_lbl);
            this.RemoveBindings(tv);
            // Nested path "BO.Von" reads the start date from the item's BO and formats it through
            // the shared date converter.
            this.SetupTextViewBinding(tv, item, nameof(item.BO) + "." + nameof(VerfugungDefBO.Von), converter: _dateTimeCnv);

            tv = view.FindViewById<TextView>(Resource.Id.dokmententerminitem_TBbenehanmer);
            this.RemoveBindings(tv);
            this.SetupTextViewBinding(tv, item, nameof(item.CreatedBy));

            tv = view.FindViewById<TextView>(Resource.Id.verfugungitem_Von_lbl);
            this.RemoveBindings(tv);
            this.SetupTextViewBinding(tv, item, nameof(item.FromTo));
            // Value fields are customized with null key and text plus a dialog name and control
            // name, and pass true as the next-to-last flag. Their labels pass a key and default
            // text and false instead.
            this.UICustMgr.CustomizeElement(this, tv, null, null, "Verfuegung2Dialog", "dtVon", null, true, false);

            // The label is not a bound view, so it only needs customizing and has no
            // RemoveBindings or binding step.
            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.verfugung_FromTo_Label), "VerfugungView_FromTo", "Von - Bis:", "Verfuegung2Dialog", "lblVon", null, false, false);

            tv = view.FindViewById<TextView>(Resource.Id.verfugungitem_Reanimation_cb);
            this.RemoveBindings(tv);
            this.SetupTextViewBinding(tv, item, nameof(item.ReanimationName));
            this.UICustMgr.CustomizeElement(this, tv, null, null, "Verfuegung2Dialog", "cbReanimation", null, true, false);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.verfugungitem_Reanimation_lbl), "VerfugungView_Reanimation", "Reanimation:", "Verfuegung2Dialog", "lblReanimation", null, false, false);

            tv = view.FindViewById<TextView>(Resource.Id.verfugungitem_Reanimation_tb);
            this.RemoveBindings(tv);
            // The remarks come from the nested BO object, while the reanimation name above is read
            // directly from the item.
            this.SetupTextViewBinding(tv, item, nameof(item.BO) + "." + nameof(VerfugungDefBO.ReanimationBemerkung));
            this.UICustMgr.CustomizeElement(this, tv, null, null, "Verfuegung2Dialog", "tbReanimation", null, true, false);

            // This label uses the same control name, "tbReanimation", as the remarks field bound
            // above.
            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.verfugungitem_ReanimationBemerkung_lbl), "VerfugungView_ReanimationBemerkung", "Reanimation Bemerkung:", "Verfuegung2Dialog", "tbReanimation", null, false, false);

            tv = view.FindViewById<TextView>(Resource.Id.verfugungitem_Intensitaet_cb);
            this.RemoveBindings(tv);
            this.SetupTextViewBinding(tv, item, nameof(item.IntensitatName));
            this.UICustMgr.CustomizeElement(this, tv, null, null, "Verfuegung2Dialog", "cbIntensitaet", null, true, false);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.verfungitem_IntensitaetBehandlung_lbl), "VerfugungView_Intensitat", "Intensität Behandlung:", "Verfuegung2Dialog", "lblIntensitaet", null, false, false);

            tv = view.FindViewById<TextView>(Resource.Id.verfugungitem_Intensitaet_tb);
            this.RemoveBindings(tv);
            // Intensity remarks follow the same nested "BO." path pattern as the reanimation
            // remarks.
            this.SetupTextViewBinding(tv, item, nameof(item.BO) + "." + nameof(VerfugungDefBO.IntensitatBemerkung));
            this.UICustMgr.CustomizeElement(this, tv, null, null, "Verfuegung2Dialog", "tbIntensitaet", null, true, false);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.verfugungitem_IntensitatBemerkung_lbl), "VerfugungView_IntensitatBemerkung", "Intensität Bemerkung:", "Verfuegung2Dialog", "tbIntensitaet", null, false, false);

            tv = view.FindViewById<TextView>(Resource.Id.verfugungItem_patient_cb);
            this.RemoveBindings(tv);
            this.SetupTextViewBinding(tv, item, nameof(item.VerfugungName));
            this.UICustMgr.CustomizeElement(this, tv, null, null, "Verfuegung2Dialog", "cbPatienten", null, true, false);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.verfugungitem_Patientenverfuegungen_lbl), "VerfugungView_Patientverfugung", "Patientverfügung:", "Verfuegung2Dialog", "lblPatienten", null, false, false);

            tv = view.FindViewById<TextView>(Resource.Id.verfugungitem_patientenverfuegung_tb);
            this.RemoveBindings(tv);
            // The directive remarks field finishes the row; each bound field here goes through the
            // same remove, bind and customize sequence.
            this.SetupTextViewBinding(tv, item, nameof(item.BO) + "." + nameof(VerfugungDefBO.VerfugungBemerkung));
            this.UICustMgr.CustomizeElement(this, tv, null, null, "Verfuegung2Dialog", "tbPatienten", null, true, false);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.verfugungitem_Patientenverfugung_lbl), "VerfugungView_VerfugungBemerkung", "Patientverfügung Bemerkung:", "Verfuegung2Dialog", "tbPatienten", null, false, false);

            return view;
        }

        /// <summary>
        /// Row builder for the document list, following the same recycle-and-rebind pattern as
        /// RenderItem. Its three action buttons are bound with the item's GlobalID so each command
        /// knows which document it acts on.
        /// </summary>
        View RenderExtDokItem(ExtDokumentBO item, int position, IEnumerable<ExtDokumentBO> items, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = this.Activity.LayoutInflater.Inflate(Resource.Layout.doasearch_item_Ex, null);
            }

            // Bindings are removed before the command is set up again; otherwise a recycled row's
            // button could still trigger the command for the document it showed before.
            this.RemoveBindings(view.FindViewById<Button>(Resource.Id.dosearchitemEx_openfile_btn));
            this.SetupButtonBinding(view.FindViewById<Button>(Resource.Id.dosearchitemEx_openfile_btn), this.Logic.OpenExDokCommand, item.GlobalID);

            this.RemoveBindings(view.FindViewById<Button>(Resource.Id.dosearchitemEx_edit_btn));
            this.SetupButtonBinding(view.FindViewById<Button>(Resource.Id.dosearchitemEx_edit_btn), this.Logic.EditExDokCommand, item.GlobalID);

            this.RemoveBindings(view.FindViewById<Button>(Resource.Id.dosearchitemEx_del_btn));
            this.SetupButtonBinding(view.FindViewById<Button>(Resource.Id.dosearchitemEx_del_btn), this.Logic.DeleteExDokCommand, item.GlobalID);

            // Opening depends on the logic-wide HasContentInLocalDB flag, while edit and delete
            // depend on each item's own EditEnabled and DeleteEnabled.
            this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.dosearchitemEx_openfile_btn), this.Logic, nameof(this.Logic.HasContentInLocalDB));
            this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.dosearchitemEx_edit_btn), item, nameof(item.EditEnabled));
            this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.dosearchitemEx_del_btn), item, nameof(item.DeleteEnabled));

            // Hidden on every render, so this button stays Gone on both fresh and recycled rows of
            // this list.
            view.FindViewById<Button>(Resource.Id.searchitemEx_clinicare_btn).Visibility = Android.Views.ViewStates.Gone;

            // GetColor is called with a null theme, so the color resource is resolved without
            // theme attributes; both arrow backgrounds get the same ltblue color.
            view.FindViewById<RelativeLayout>(Resource.Id.dosearchitemEx_edit_arraw).SetBackgroundColor(this.Resources.GetColor(Resource.Color.ltblue, null));
            view.FindViewById<RelativeLayout>(Resource.Id.dosearchitemEx_del_arraw).SetBackgroundColor(this.Resources.GetColor(Resource.Color.ltblue, null));

            var dtLabel1 = view.FindViewById<TextView>(Resource.Id.dosearchitemex_dat_lbl);
            this.RemoveBindings(dtLabel1);
            this.SetupTextViewBinding(dtLabel1, item, nameof(item.BO) + "." + nameof(ExtDokumentDefBO.DokumentDatum), converter: _dateTimeCnv);
            // The text is also set directly after binding, so the date shows right away. The
            // converter gets the current UI culture's two-letter language name, for example "de".
            dtLabel1.Text = _dateTimeCnv.Convert(item.BO.DokumentDatum, null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            var benutzer = view.FindViewById<TextView>(Resource.Id.dosearchitemex_ba_lbl);
            this.RemoveBindings(benutzer);
            this.SetupTextViewBinding(benutzer, item, nameof(item.CreatedBy));
            // As with the date, CreatedBy is written directly as well as bound, so the user name
            // appears without waiting for the binding.
            benutzer.Text = item.CreatedBy;

            var datLabel2 = view.FindViewById<TextView>(Resource.Id.dosearchitemex_bis_dat);
            this.RemoveBindings(datLabel2);
            // BisDatum is read from the item itself, not through "BO.", and goes through the same
            // date converter.
            this.SetupTextViewBinding(datLabel2, item, nameof(item.BisDatum), converter: _dateTimeCnv);

            this.UICustMgr.CustomizeElement(this, datLabel2, null, null, "DokumentDialog", "dteBis", null, true, false);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.dosearchitemex_bis_lbl), "VerfugungView_To", "Bis:", "DokumentDialog", "cdotLabel1", null, false, false);

            var tv5 = view.FindViewById<TextView>(Resource.Id.dosearchitemex_tt_txt);
            this.RemoveBindings(tv5);
            // The document type name comes from the item's DokumentKategorieName and is then
            // customized as the cbDokumentTyp control of DokumentDialog.
            this.SetupTextViewBinding(tv5, item, nameof(item.DokumentKategorieName));
            this.UICustMgr.CustomizeElement(this, tv5, null, null, "DokumentDialog", "cbDokumentTyp", null, true, false);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.dosearchitemex_tt_lbl), "VerfugungView_Doktyp", "Doktyp:", "DokumentDialog", "lblTerminkat", null, false, false);

            var tv6 = view.FindViewById<TextView>(Resource.Id.dosearchitemex_dr_txt);
            this.RemoveBindings(tv6);
            // The file name uses the nested path "BO.DokumentName"; its label below is customized
            // under the control name "lblVorname".
            this.SetupTextViewBinding(tv6, item, nameof(item.BO) + "." + nameof(ExtDokumentDefBO.DokumentName));
            this.UICustMgr.CustomizeElement(this, tv6, null, null, "DokumentDialog", "tbDateiReferenz", null, true, false);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.dosearchitemex_dr_lbl), "VerfugungView_DokumentName", "Datei:", "DokumentDialog", "lblVorname", null, false, false);

            return view;
        }
     
    }
}
