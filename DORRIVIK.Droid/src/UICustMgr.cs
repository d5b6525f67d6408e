/*
 * Applies per-account UI customizations to Android views and Syncfusion grid columns, and runs
 * mandatory-field validation on the views it has customized. CustomizeElement looks up the cached
 * customization by parent and item name and applies its text, visibility, read-only and mandatory
 * settings. Without a match it falls back to a translated resource string, then to the literal
 * default text. Customized views are kept in a static list keyed by the parent object, so
 * CustomizeElement must run for a screen before ValidateView or ClearViewErrors can find anything.
 * ValidateView marks failing EditText and Spinner fields with an error background and stores a
 * message; that message is shown in a dialog when the field gains focus or is long-clicked.
 * Entries leave the list when their view detaches from its window.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using Java.Util;
using Syncfusion.SfDataGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// All state lives in static members, so registrations from every activity and fragment in the
    /// process share one list and one set of drawables.
    /// </summary>
    public static class UICustMgr
    {
        #region Private Members

        /// <summary>
        /// One entry per registered view, matched by reference on Parent and Element. Entries are
        /// added by RegisterElement and removed only by Element_Unloaded.
        /// </summary>
        private static List<ValidationElement> _elements = new List<ValidationElement>();
        private static Android.Graphics.Drawables.Drawable _mandatoryBrush;
        private static Object _mandatoryBrush_lock = new Object();
        /// <summary>
        /// Built on first read from the MandatoryBrush colour resource; the lock makes concurrent
        /// first reads create a single instance, which is then assigned to every mandatory view.
        /// </summary>
        private static Android.Graphics.Drawables.Drawable MandatoryBrush
        {
            get
            {
                lock (_mandatoryBrush_lock)
                {
                    if (_mandatoryBrush == null)
                    {
                        _mandatoryBrush = new Android.Graphics.Drawables.ColorDrawable(Android.App.Application.Context.Resources.GetColor(Resource.Color.MandatoryBrush, null));
                    }

                    return _mandatoryBrush;
                }
            }
        }

        private static Android.Graphics.Drawables.Drawable _validationFailureBrush = null;
        private static Object _validationFailureBrush_lock = new Object();
        /// <summary>
        /// Loaded from the custom_textbox_background_error drawable on first read; the one instance
        /// is assigned to every view that fails validation.
        /// </summary>
        private static Android.Graphics.Drawables.Drawable ValidationFailureBrush
        {
            get
            {
                lock (_validationFailureBrush_lock)
                {
                    if (_validationFailureBrush == null)
                        _validationFailureBrush = Android.App.Application.Context.Resources.GetDrawable(Resource.Drawable.custom_textbox_background_error, null);

                    return _validationFailureBrush;
                }
            }
        }

        private static Android.Graphics.Drawables.Drawable _foregroundBrush;
        private static Object _foregroundBrush_lock = new Object();
        /// <summary>
        /// Same lazy, locked pattern, built from the ForegroundBrush colour resource.
        /// </summary>
        private static Android.Graphics.Drawables.Drawable ForegroundBrush
        {
            get
            {
                lock (_foregroundBrush_lock)
                {
                    if (_foregroundBrush == null)
                        _foregroundBrush = new Android.Graphics.Drawables.ColorDrawable(Android.App.Application.Context.Resources.GetColor(Resource.Color.ForegroundBrush, null));

                    return _foregroundBrush;
                }
            }
        }
        private static Android.Graphics.Drawables.Drawable _backgroundBrush;
        private static Object _backgroundBrush_lock = new Object();
        /// <summary>
        /// The background ClearValidationError restores on views that are not mandatory, so a
        /// cleared view shows this colour rather than whatever background its layout gave it.
        /// </summary>
        private static Android.Graphics.Drawables.Drawable BackgroundBrush
        {
            get
            {

                lock (_backgroundBrush_lock)
                {
                    if (_backgroundBrush == null)
                        _backgroundBrush = new Android.Graphics.Drawables.ColorDrawable(Android.App.Application.Context.Resources.GetColor(Resource.Color.BackgroundBrush, null));

                    return _backgroundBrush;
                }
            }
        }

        private static Nullable<double> _normalFontSize = null;
        private static Object _normalFontSize_lock = new Object();
        private static double NormalFontSize
        {
            get
            {
                lock (_normalFontSize_lock)
                {
                    if (!_normalFontSize.HasValue)
                    {
                        _normalFontSize = Android.App.Application.Context.Resources.GetDimension(Resource.Dimension.fontNormal);
                    }
                    else
                    {
                        _normalFontSize = 10;
                    }

                    return _normalFontSize.Value;
                }
            }
        }
        #endregion

        #region Public Interface


        /// <summary>
        /// The overloads limit the parent to a FragmentActivity or a Fragment. That parent is the
        /// key that ValidateView and ClearViewErrors later look up by. Activities also call the first
        /// on themselves (activity.CustomizeElement(element, ...)).
        /// </summary>
        public static void CustomizeElement(this FragmentActivity parent, Object element, string resourcekey, string defaulttext, string parentname = null, string itemname = null, string gridcolumnname = null, bool donotapplytext = false, bool donotapplyvisibility = false, string surroundingRowName = null) { CustomizeElementInternal(parent, element, resourcekey, defaulttext, parentname ?? surroundingRowName, itemname, gridcolumnname, donotapplytext, donotapplyvisibility); }
        /// <summary>
        /// Not an extension method, so fragments call it as UICustMgr.CustomizeElement(fragment,
        /// ...). The fragment object itself becomes the registration key passed later to
        /// ValidateView.
        /// </summary>
        public static void CustomizeElement(Fragment parent, Object element, string resourcekey, string defaulttext, string parentname = null, string itemname = null, string gridcolumnname = null, bool donotapplytext = false, bool donotapplyvisibility = false) { CustomizeElementInternal(parent, element, resourcekey, defaulttext, parentname, itemname, gridcolumnname, donotapplytext, donotapplyvisibility); }
        /// <summary>
        /// What a screen fragment reaches as UICustMgr (EDKMFragmentBase.UICustMgr): CustomizeElement
        /// under the argument names the screens were written with. Each name stands for one of
        /// CustomizeElement's parameters (resource key, default text, parent, item or grid column
        /// name); the flags some screens pass have no counterpart and change nothing. The element is
        /// returned, so a call may also stand where a value is taken.
        /// </summary>
        public class FragmentCustomizer
        {
            /// <summary>
            /// Each target value takes the first non-null name in its chain, so the canonical
            /// parameter (textresourcekey, textdefaut, parentname, itemname, gridcolumnname) wins
            /// when given. An empty string counts as given and stops the chain.
            /// </summary>
            public object CustomizeElement(Fragment parent, Object element, string textresourcekey = null, string textdefaut = null, string parentname = null, string itemname = null, string gridcolumnname = null, bool donotapplytext = false, bool donotapplyvisibility = false,
                string attrViewId = null, string screen = null, string localizeID = null, string defaultCaption = null, string UIKey = null,
                string attrDefText = null, string label = null, string defaultPromptEN = null, string defaultValue = null, string UIText = null, string captionVal = null, string defaultText = null,
                string formname = null, string formName = null, string vmName = null, string dialog = null, string dialogName = null, string viewID = null, string captionModul = null, string viewElementName = null, string f_id = null, string controlModelID = null, string customizingForm = null, string activeFormAlias = null, string targetGroup = null, string DevObjTyp = null, string controlType = null, string tableName = null, string devformName = null, string viewname = null, string tipGroup = null, string entity = null, string mComponentName = null, string textResLabel = null, string ScreenID = null,
                string controlname = null, string controlName = null, string prop = null, string control = null, string ctrlID = null, string captionElmName = null, string bindingElementName = null, string grd_id = null, string dataMember = null, string customizingUserControl = null, string ctrlAlias = null, string DevObjName = null, string columnName = null, string ctrlKeyPrefix = null, string vl = null, string ctrlName = null, string tipName = null, string app = null, string mComponentElement = null, string textResId = null, string Element2 = null, string Element = null, string bindingExpression = null,
                string ctrl_id = null, string customizingMember = null, string columnName2 = null, string dot1 = null, string propname = null, string ctrlPropertyName = null, string mIdentField = null, string area = null, string controlSubName = null, string searchdef = null,
                string ControlID = null, string controlKey = null,
                bool isSpacingNeeded = false, bool isMultiLineEdit = false, bool isBinded = false, bool readOnly = false, bool mandatory = false, bool isCaptionIndicator = false, bool mIdentification = false, bool isRequired = false, bool regAsPropertyChange = false, bool skipIfAlreadySet = false, bool gone = false, bool required = false, bool tipUpdateRight = false, bool regAsStringFormat = false, bool autoenable = false, bool p_isTag = false, bool multiline = false, bool overrideVisibility = false, bool enableAutoSize = false, bool adornerOnEdit = false, bool isMandatoryField = false, bool requestFocus = false, bool overwrite = false, bool labelOnly = false, bool initiallyVisible = false, bool isConstant = false, bool allowReplacementText = false, bool defaultHidden = false, bool includeQM = false, bool HighInfo = false, bool isReadOnly = false, bool showMandatory = false, bool customizeVisibility = false, bool forceText = false, bool toolTip = false, bool showCheckBox = false, bool markAsReadOnly = false)
            {
                // ControlID names the form when the element name (Element2) is beside it, else the
                // text's resource key; controlKey names the control when its type is beside it.
                string resourcekey = textresourcekey ?? attrViewId ?? screen ?? localizeID ?? defaultCaption ?? UIKey ?? (controlType == null ? controlKey : null) ?? (Element2 == null ? ControlID : null);
                // Only the resource-key chain also draws on ControlID and controlKey; the default
                // text comes from these eight names alone.
                string defaulttext = textdefaut ?? attrDefText ?? label ?? defaultPromptEN ?? defaultValue ?? UIText ?? captionVal ?? defaultText;
                // controlType sits in this chain, so a call with controlType "Grid" and controlKey
                // "colName" yields parent "Grid" and item "colName". A call with ControlID
                // "Orders" and Element2 "btnSave" yields parent "Orders" and item "btnSave".
                parentname = parentname ?? formname ?? formName ?? vmName ?? dialog ?? dialogName ?? viewID ?? captionModul ?? viewElementName ?? f_id ?? controlModelID ?? customizingForm ?? activeFormAlias ?? targetGroup ?? DevObjTyp ?? controlType ?? tableName ?? devformName ?? viewname ?? tipGroup ?? entity ?? mComponentName ?? textResLabel ?? ScreenID ?? (Element2 != null ? ControlID : null);
                itemname = itemname ?? controlname ?? controlName ?? prop ?? control ?? ctrlID ?? captionElmName ?? bindingElementName ?? grd_id ?? dataMember ?? customizingUserControl ?? ctrlAlias ?? DevObjName ?? columnName ?? ctrlKeyPrefix ?? vl ?? ctrlName ?? tipName ?? app ?? mComponentElement ?? textResId ?? Element2 ?? Element ?? bindingExpression ?? (controlType != null ? controlKey : null);
                // A non-empty value here switches CustomizeElementInternal to the grid-column text
                // lookup.
                gridcolumnname = gridcolumnname ?? ctrl_id ?? customizingMember ?? columnName2 ?? dot1 ?? propname ?? ctrlPropertyName ?? mIdentField ?? area ?? controlSubName ?? searchdef;
                // Of all the flags, only donotapplytext and donotapplyvisibility reach the
                // customization logic.
                CustomizeElementInternal(parent, element, resourcekey, defaulttext, parentname, itemname, gridcolumnname, donotapplytext, donotapplyvisibility);
                return element;
            }

            /// <summary>
            /// The form some screens use with a flag in place of the grid column name: the flag keeps
            /// a customization's text off the element.
            /// </summary>
            public object CustomizeElement(Fragment parent, Object element, string textresourcekey, string textdefaut, string parentname, string itemname, bool donotapplytext)
            {
                // The grid column name is always null here, so customization text is applied whole
                // and never resolved per column.
                CustomizeElementInternal(parent, element, textresourcekey, textdefaut, parentname, itemname, null, donotapplytext, false);
                return element;
            }
        }

        /// <summary>
        /// FragmentCustomizer has no fields, so this single instance serves every caller.
        /// </summary>
        public static readonly FragmentCustomizer ForFragments = new FragmentCustomizer();

        /// <summary>
        /// Precedence is: a matching customization (applied, then return), else a translated
        /// resource string (then return), else the literal default text. Only the first path
        /// registers the element for validation.
        /// </summary>
        private static void CustomizeElementInternal(Object parent, Object element, string resourcekey, string defaulttext, string parentname = null, string itemname = null, string gridcolumnname = null, bool donotapplytext = false, bool donotapplyvisibility = false)
        {
            // With no parent or element nothing happens at all, not even the default text.
            if (parent == null || element == null)
                return;

            // The customization path needs runtime (not design) mode, a signed-in account and both
            // names non-empty. Otherwise the element is never registered, so ValidateView and
            // ClearViewErrors will not see it.
            if (!XDroidApplicationBase.IsDesignMode && DORRIVIKApplication.Current.CurrentAccount != null && !String.IsNullOrEmpty(parentname) && !String.IsNullOrEmpty(itemname))
            {
                // The first cache entry matching either its label pair or its editor pair is used.
                // If several match, cache order decides.
                var customization = DORRIVIKApplication.Current.UIItemCustomizationCache.FirstOrDefault(x => (x.BO.LabelParentName == parentname && x.BO.LabelItemName == itemname) || (x.BO.EditorParentName == parentname && x.BO.EditorItemName == itemname));
                // Registration happens even when customization is null, so ClearViewErrors still
                // covers the element while ValidateView skips it. A repeat call updates the stored
                // customization.
                RegisterElement(parent, element, customization);

                if (customization != null)
                {
                    string customText;
                    if (!String.IsNullOrEmpty(gridcolumnname))
                    {
                        // An empty or missing Text gives an empty column header; otherwise the
                        // header is picked out of the multi-line text by column name.
                        customText = String.IsNullOrEmpty(customization.BO.Text) ? string.Empty : ExtractGridColumnText(customization.BO.Text, gridcolumnname);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(customization.BO.Text))
                        {
                            // Multi-line text is checked for a grid-column layout, where every
                            // third or fourth line is an integer. If it has that layout, it is not
                            // applied as a plain caption.
                            var split = customization.BO.Text.Split('\n');
                            bool isCustomization = false;

                            int val;

                            if (split.Length > 1)
                            {
                                for (int i = 3; i - 1 <= split.Length - 1; i += 3)
                                {
                                    if (!Int32.TryParse(split[i - 1], out val))
                                    {
                                        isCustomization = true;
                                        break;
                                    }
                                }

                                if (isCustomization)
                                {
                                    isCustomization = false;
                                    for (int i = 3; i - 1 <= split.Length - 1; i += 4)
                                    {
                                        if (!Int32.TryParse(split[i - 1], out val))
                                        {
                                            isCustomization = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                isCustomization = true;
                            }

                            if (isCustomization)
                                customText = customization.BO.Text;
                            else
                                customText = string.Empty;
                        }
                        else
                        {
                            // Text is null or empty here; the IsNullOrEmpty checks below then
                            // leave the element's text untouched.
                            customText = customization.BO.Text;
                        }
                    }

                    // Branches run from subclass to base class: EditText before TextView, and
                    // Switch, ToggleButton and CheckBox before Button and TextView. Under
                    // Android's widget inheritance, a broader branch placed earlier would capture
                    // them.
                    if (element is EditText)
                    {
                        var elem = element as EditText;
                        if (!donotapplytext && !String.IsNullOrEmpty(customText))
                            elem.Text = customText;

                        // Visibility is only ever hidden here; a customization with Visible set
                        // leaves the current visibility as it is.
                        if (!donotapplyvisibility && !customization.BO.Visible)
                            elem.Visibility = ViewStates.Gone;

                        // ReadOnly only disables the element; it never re-enables one the layout
                        // disabled.
                        if (customization.BO.ReadOnly)
                            elem.Enabled = false;

                        // Mandatory replaces the whole background with the shared drawable, which
                        // ClearValidationError later restores instead of the original.
                        if (customization.BO.Mandatory)
                            elem.Background = MandatoryBrush;
                    }
                    else if (element is Spinner)
                    {
                        var elem = element as Spinner;
                        if (!donotapplyvisibility && !customization.BO.Visible)
                            elem.Visibility = ViewStates.Gone;

                        if (customization.BO.ReadOnly)
                            elem.Enabled = false;

                        if (customization.BO.Mandatory)
                            elem.Background = MandatoryBrush;
                    }
                    else if (element is Switch)
                    {
                        var elem = element as Switch;
                        if (!donotapplyvisibility && !customization.BO.Visible)
                            elem.Visibility = ViewStates.Gone;

                        if (customization.BO.ReadOnly)
                            elem.Enabled = false;

                        if (customization.BO.Mandatory)
                            elem.Background = MandatoryBrush;
                    }
                    else if (element is ToggleButton)
                    {
                        var elem = element as ToggleButton;
                        // TextOn and TextOff are set too, because a ToggleButton shows those for
                        // its checked states and would otherwise overwrite the custom text when
                        // toggled.
                        if (!donotapplytext && !String.IsNullOrEmpty(customText))
                        {
                            elem.Text = customText;
                            elem.TextOff = customText;
                            elem.TextOn = customText;
                        }

                        if (!donotapplyvisibility && !customization.BO.Visible)
                            elem.Visibility = ViewStates.Gone;

                        if (customization.BO.ReadOnly)
                            elem.Enabled = false;

                        if (customization.BO.Mandatory)
                            elem.Background = MandatoryBrush;
                    }
                    else if (element is CheckBox)
                    {
                        var elem = element as CheckBox;
                        if (!donotapplyvisibility && !customization.BO.Visible)
                            elem.Visibility = ViewStates.Gone;

                        if (customization.BO.ReadOnly)
                            elem.Enabled = false;

                        if (customization.BO.Mandatory)
                            elem.Background = MandatoryBrush;
                    }
                    else if (element is Button)
                    {
                        var elem = element as Button;
                        if (!donotapplyvisibility && !customization.BO.Visible)
                            elem.Visibility = ViewStates.Gone;

                        // Unlike the other branches, Enabled is set both ways, so a Button that is
                        // not read-only is enabled even if the layout disabled it.
                        elem.Enabled = !customization.BO.ReadOnly;

                        if (customization.BO.Mandatory)
                            elem.Background = MandatoryBrush;

                        if (!donotapplytext && !String.IsNullOrEmpty(customText))
                            elem.Text = customText;
                    }
                    else if (element is TextView)
                    {
                        var elem = element as TextView;
                        if (!donotapplytext && !String.IsNullOrEmpty(customText))
                            elem.Text = customText;

                        if (!donotapplyvisibility && !customization.BO.Visible)
                            elem.Visibility = ViewStates.Gone;
                    }
                    else if (element is GridColumn)
                    {
                        // GridColumn is not a View, so RegisterElement does not track it and only
                        // its header text is customized.
                        var elem = element as GridColumn;
                        if (!donotapplytext && !String.IsNullOrEmpty(customText))
                            elem.HeaderText = customText;
                    }
                    else if (element is View)
                    {
                        var elem = element as View;
                        if (!donotapplyvisibility && !customization.BO.Visible)
                            elem.Visibility = ViewStates.Gone;

                        if (customization.BO.ReadOnly)
                            elem.Enabled = false;
                    }

                    // With a customization present, translation and default text are skipped, even
                    // when customText came out empty.
                    return;
                }
            }

            // Without a customization, the resource key is translated, with defaulttext passed as
            // the fallback. This path returns whether or not the translation yields text, so the
            // default-text block below is never reached when a key is present.
            if (!XDroidApplicationBase.IsDesignMode && !String.IsNullOrEmpty(resourcekey))
            {
                var text = DORRIVIKApplication.Current.GetStringTranslation(resourcekey, defaulttext);
                if (text != null)
                {
                    // ToggleButton is tested before Button because it derives from Button and also
                    // needs TextOn and TextOff set.
                    if (element is ToggleButton)
                    {
                        (element as ToggleButton).Text = text;
                        (element as ToggleButton).TextOn = text;
                        (element as ToggleButton).TextOff = text;
                    }
                    else if (element is Button)
                        (element as Button).Text = text;
                    else if (element is TextView)
                        (element as TextView).Text = text;
                    else if (element is GridColumn)
                        (element as GridColumn).HeaderText = text;
                }
                return;
            }

            // Reached in design mode or when no resource key is given, so the layout shows the
            // literal default text.
            if (defaulttext != null)
            {
                if (element is Button)
                    (element as Button).Text = defaulttext;
                else if (element is ToggleButton)
                    (element as ToggleButton).Text = defaulttext;
                else if (element is CheckBox)
                    (element as CheckBox).Text = defaulttext;
                else if (element is TextView)
                    (element as TextView).Text = defaulttext;
                else if (element is GridColumn)
                    (element as GridColumn).HeaderText = defaulttext;
            }
        }

        /// <summary>
        /// Finds the column name among the lines and returns the line three above it. Example:
        /// "Title\nx\ny\nCol" with column "Col" gives index 3 and returns "Title".
        /// </summary>
        private static string ExtractGridColumnText(string customization, string gridcolumnname)
        {
            var split = customization.Split('\n').ToList();
            var index = split.IndexOf(gridcolumnname);

            // A name not found (-1) or found in the first three lines has no line three above it,
            // so an empty header results.
            if (index > 2)
            {
                return split[index - 3];
            }
            else
            {
                return string.Empty;
            }
        }

        private static void RegisterElement(Object parent, Object element, UIItemCustomizationBO customization)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (parent == null)
                throw new ArgumentNullException("parent");

            // Parent and element are compared by reference, so the same view under a different
            // parent object gets a separate entry.
            var validationelement = _elements.FirstOrDefault(x => x.Parent == parent && x.Element == element);

            if (validationelement == null)
            {
                // Only Views are tracked; other objects such as grid columns are silently not
                // registered.
                if (element is View)
                {
                    // The three hooks are undone by Element_Unloaded when the view detaches:
                    // detach cleanup, showing the error on focus, and showing error or hint on
                    // long click.
                    validationelement = new ValidationElement(parent, element, customization, null);

                    // Unloaded...
                    (element as View).ViewDetachedFromWindow += Element_Unloaded;

                    (element as View).FocusChange += UICustMgr_FocusChange;
                    (element as View).SetOnLongClickListener(new LongClickListener(validationelement));

                    _elements.Add(validationelement);
                }
            }
            else
            {
                // An existing entry keeps its hooks and error state; only the customization is
                // replaced.
                validationelement.Customization = customization;
            }
        }

        private static void UICustMgr_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                // The lookup matches by element alone and takes the first entry, whichever parent
                // registered it.
                var validationelement = _elements.FirstOrDefault(x => x.Element == sender);

                // The error is shown at most once per validation run; ClearValidationError resets
                // ErrorMessageShown so a later failure shows again.
                if (validationelement == null || String.IsNullOrEmpty(validationelement.ErrorMessage) || validationelement.ErrorMessageShown)
                    return;

                // AlertDialog.Builder needs an activity context, so a Fragment parent uses its
                // hosting Activity. A parent of any other type shows nothing.
                FragmentActivity parent = null;
                if (validationelement.Parent is FragmentActivity)
                {
                    parent = validationelement.Parent as FragmentActivity;
                }
                else if (validationelement.Parent is Fragment)
                {
                    parent = (validationelement.Parent as Fragment).Activity;
                }
                else
                {
                    return;
                }

                var alert = new AlertDialog.Builder(parent);
                alert.SetMessage(validationelement.ErrorMessage);
                alert.SetTitle(String.Empty);
                // The button label is translated with "Ok" as the fallback; clicking the positive
                // button closes the dialog.
                alert.SetPositiveButton(XDroidApplicationBase.Current.GetStringTranslation("BelmerelMessageBox_Ok", "Ok"), OkButtonClicked);
                alert.Show();
                validationelement.ErrorMessageShown = true;
            }
        }

        /// <summary>
        /// Handler with no body; the dialog still closes because AlertDialog dismisses itself on a
        /// button click.
        /// </summary>
        static void OkButtonClicked(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Undoes the three hooks added by RegisterElement and drops the entry. A view that is
        /// reattached stays unregistered until CustomizeElement is called for it again.
        /// </summary>
        private static void Element_Unloaded(object sender, View.ViewDetachedFromWindowEventArgs e)
        {
            var elem = sender as View;
            if (elem != null)
            {
                elem.ViewDetachedFromWindow -= Element_Unloaded;
                elem.FocusChange -= UICustMgr_FocusChange;
                elem.SetOnLongClickListener(null);

                var validationelement = _elements.FirstOrDefault(x => x.Element == elem);
                if (validationelement != null)
                    _elements.Remove(validationelement);
            }
        }

        #endregion

        #region Validation Logic

        /// <summary>
        /// The argument must be the same object passed as parent to CustomizeElement. Only entries
        /// with a customization, and only Spinners and EditTexts, are checked.
        /// </summary>
        public static bool ValidateView(Object view)
        {
            bool valid = true;

            // ToList takes a snapshot of the matching entries before validation starts.
            foreach (var item in _elements.Where(x => x.Parent == view).ToList().Where(x => x.Customization != null))
            {
                if (item.Element is Spinner)
                {
                    // &= does not short-circuit, so every field is validated and every failing one
                    // is marked, even after the first failure.
                    valid &= ValidateSpinner(item.Element as Spinner, item.Customization);
                }
                else if (item.Element is EditText)
                {
                    valid &= ValidateTextBox(item.Element as EditText, item.Customization);
                }
            }

            return valid;
        }

        /// <summary>
        /// Covers every registered element of the parent, including those registered without a
        /// customization.
        /// </summary>
        public static void ClearViewErrors(Object parent)
        {
            foreach (var item in _elements.Where(x => x.Parent == parent))
            {
                ClearValidationError(item.Element);
            }
        }

        private static void SignalizeMandatoryError(View element)
        {
            // The message is translated, with an English fallback.
            SignalizeValidationError(element, DORRIVIKApplication.Current.GetStringTranslation("Global_FieldValidationMandatory", "This field is mandatory!"));
        }

        private static void SignalizeRangeError(View element, string from, string to)
        {
            // The translated template receives from and to in its {0} and {1} placeholders.
            SignalizeValidationError(element, String.Format(DORRIVIKApplication.Current.GetStringTranslation("Global_FieldValidationRange", "This field must be in range from '{0}' to '{1}'!"), from, to));
        }

        /// <summary>
        /// Resets the stored message and shown flag, then restores the background: the mandatory
        /// brush for mandatory fields, BackgroundBrush otherwise.
        /// </summary>
        private static void ClearValidationError(Object element)
        {
            if (!(element is View))
                return;

            var elem = _elements.FirstOrDefault(x => x.Element == element);
            elem.ErrorMessage = null;
            elem.ErrorMessageShown = false;

            // Reflection finds the public Background property on the element's runtime type.
            var backgroundProperty = element.GetType().GetRuntimeProperties().FirstOrDefault(x => x.Name == "Background");
            if (backgroundProperty != null)
            {
                if (elem != null && elem.Customization != null)
                {
                    if (elem.Customization.BO.Mandatory)
                    {
                        backgroundProperty.SetValue(element, MandatoryBrush);
                    }
                    else
                    {
                        backgroundProperty.SetValue(element, BackgroundBrush);
                    }
                }
                else
                {
                    backgroundProperty.SetValue(element, BackgroundBrush);
                }
            }
        }

        /// <summary>
        /// Only paints the error background and stores the message; the user sees the text when the
        /// field gains focus or is long-clicked.
        /// </summary>
        private static void SignalizeValidationError(Object element, string message)
        {
            var elem = element as View;
            if (elem == null)
                return;

            var backgroundProperty = elem.GetType().GetRuntimeProperties().FirstOrDefault(x => x.Name == "Background");
            if (backgroundProperty != null)
                backgroundProperty.SetValue(elem, ValidationFailureBrush);

            var validationelement = _elements.FirstOrDefault(x => x.Element == element);
            if (validationelement != null)
            {
                validationelement.ErrorMessage = message;
            }
        }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Clearing first means a field that now passes loses the error look from an earlier run.
        /// </summary>
        private static bool ValidateTextBox(EditText element, UIItemCustomizationBO customization)
        {
            ClearValidationError(element);

            // Fields not yet laid out, disabled (for example read-only by customization) or not
            // Visible (Gone or Invisible) always pass.
            if (element.IsLaidOut && element.Enabled && element.Visibility == ViewStates.Visible)
            {
                // Mandatory Validation
                if (customization.BO.Mandatory && String.IsNullOrEmpty(element.Text))
                {
                    SignalizeMandatoryError(element);
                    return false;
                }
            }

            return true;
        }

        private static bool ValidateSpinner(Spinner element, UIItemCustomizationBO customization)
        {
            ClearValidationError(element);

            // SelectedItem is null when nothing is selected, for example when the adapter is
            // missing or empty, which counts as a missing mandatory value.
            if (element.IsLaidOut && element.Enabled && element.Visibility == ViewStates.Visible)
            {
                if (customization.BO.Mandatory && element.SelectedItem == null)
                {
                    SignalizeMandatoryError(element);
                    return false;
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Links a view to the parent it was registered under, its customization and its pending
        /// error state.
        /// </summary>
        private class ValidationElement
        {
            public ValidationElement(Object parent, Object element, UIItemCustomizationBO customization, string errormessage)
            {
                Parent = parent;
                Element = element;
                Customization = customization;
                ErrorMessage = errormessage; ;
                ErrorMessageShown = false;
            }

            public Object Parent { get; set; }
            public Object Element { get; set; }
            public UIItemCustomizationBO Customization { get; set; }
            public string ErrorMessage { get; set; }

            /// <summary>
            /// Set once the error dialog has appeared, so focus changes do not repeat it until the
            /// next ClearValidationError.
            /// </summary>
            public bool ErrorMessageShown { get; set; }
        }

        /// <summary>
        /// Holds the entry it was created for, so a long click reads that entry's current message
        /// and customization without a list lookup.
        /// </summary>
        private class LongClickListener : Java.Lang.Object, View.IOnLongClickListener
        {
            private ValidationElement _validationElement;

            public LongClickListener(ValidationElement validationElement)
            {
                _validationElement = validationElement;
            }

            /// <summary>
            /// A pending error takes priority over the customization hint. The long click is
            /// consumed even when there is nothing to show.
            /// </summary>
            public bool OnLongClick(View v)
            {
                if (_validationElement == null)
                    return false;

                string message = null;
                if (!String.IsNullOrEmpty(_validationElement.ErrorMessage))
                {
                    message = _validationElement.ErrorMessage;
                }
                else
                {
                    message = _validationElement.Customization?.BO.Hint;
                }

                if (!String.IsNullOrEmpty(message))
                {
                    // The dialog uses the application's current activity rather than the element's
                    // registered parent.
                    var alert = new AlertDialog.Builder(DORRIVIKApplication.Current.CurrentActivity);
                    alert.SetMessage(message);
                    alert.SetTitle(String.Empty);
                    alert.SetPositiveButton(XDroidApplicationBase.Current.GetStringTranslation("BelmerelMessageBox_Ok", "Ok"), OkButtonClicked);
                    alert.Show();
                    // The flag is set even when only a hint was shown, which suppresses the focus
                    // dialog for an error stored before the next clear.
                    _validationElement.ErrorMessageShown = true;
                }

                return true;
            }
        }
    }
}
