using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Base of the app's screens shown as fragments (also known as DORRIVIKFragmentBase). Adds to
    /// the framework fragment what the activities have in EDKMActivityBase: the spinner bindings
    /// with the app's row renderers, image bindings, the number picker and tab groups. Fragments are
    /// hosted by EDKMActivityBase screens, whose row renderers and number picker are used.
    /// </summary>
    public abstract class EDKMFragmentBase : FragmentBase
    {
        private EDKMActivityBase Host => (EDKMActivityBase)Activity;

        /// <summary>
        /// FragmentBase makes a new view logic for every fragment, so nothing is cached; screens
        /// that must not share a view logic switch this off.
        /// </summary>
        protected bool EnableVLCaching { get; set; } = true;

        /// <summary>
        /// The screens call the customization manager through this member, under their own
        /// argument names.
        /// </summary>
        protected DORRIVIK.Droid.UICustMgr.FragmentCustomizer UICustMgr => DORRIVIK.Droid.UICustMgr.ForFragments;

        /// <summary>
        /// A fragment's fields are customized (and made mandatory) under the fragment, so the fragment answers its
        /// view logic's validation, as an activity does for its own; other requests go on as before.
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            if (e is EDKMViewLogicBase.ViewValidationRequest validation)
            {
                validation.Validated = DORRIVIK.Droid.UICustMgr.ValidateView(this);
                e.Handled = true;
                return;
            }
            await base.OnViewActionRequested(e);
        }

        #region *** Spinner bindings

        // The spinner helpers take the null row under the names the screens use (insertNullItem,
        // addnull, nullable, isIdNullable); the other flags some screens pass change nothing. The
        // screens ask a lookup spinner for the null row or say nothing, never no: it has the row, so
        // a lookup not chosen shows empty, as it is bound.

        protected void SetupSpinnerLookUpBinding(Spinner spinner, IEnumerable<LookUpItemBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = true,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<LookUpItemBO, int?>(spinner, items, Host.RenderLookUpItem, dataObject, selectedItemPropertyPath, x => x == null ? default(int?) : x.ID, insertNullItem || addnull || nullable || isIdNullable);
        }

        protected void SetupSpinnerReiterTypBinding(Spinner spinner, IEnumerable<ReiterTypBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<ReiterTypBO, Guid>(spinner, items, Host.RenderReiterTypItem, dataObject, selectedItemPropertyPath, x => x == null ? Guid.Empty : x.GlobalID, insertNullItem || addnull || nullable || isIdNullable);
        }

        protected void SetupSpinnerFachPersonBinding(Spinner spinner, IEnumerable<FachPersonBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<FachPersonBO, int?>(spinner, items, Host.RenderFachPersonItem, dataObject, selectedItemPropertyPath, x => x == null ? default(int?) : x.ID, insertNullItem || addnull || nullable || isIdNullable);
        }

        protected void SetupSpinnerBezugPersonBinding(Spinner spinner, IEnumerable<BezugsPersonBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<BezugsPersonBO, int?>(spinner, items, Host.RenderFachPersonItem, dataObject, selectedItemPropertyPath, x => x == null ? default(int?) : x.ID, insertNullItem || addnull || nullable || isIdNullable);
        }

        protected void SetupSpinnerLeiKatBinding(Spinner spinner, IEnumerable<LeiKatBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<LeiKatBO, int?>(spinner, items, Host.RenderLeiKatItem, dataObject, selectedItemPropertyPath, x => x == null ? default(int?) : x.ID, insertNullItem || addnull || nullable || isIdNullable);
        }

        protected void SetupSpinnerDiagnoseKatBinding(Spinner spinner, IEnumerable<DiagnoseKatBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<DiagnoseKatBO, int?>(spinner, items, Host.RenderDiagnoseKatItem, dataObject, selectedItemPropertyPath, x => x == null ? default(int?) : x.ID, insertNullItem || addnull || nullable || isIdNullable);
        }

        protected void SetupSpinnerSchichtBinding(Spinner spinner, IEnumerable<SchichtBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<SchichtBO, int?>(spinner, items, Host.RenderSchichtItem, dataObject, selectedItemPropertyPath, x => x == null ? default(int?) : x.ID, insertNullItem || addnull || nullable || isIdNullable);
        }

        protected void SetupSpinnerPlSchichtBinding(Spinner spinner, IEnumerable<PlSchichtBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<PlSchichtBO, int?>(spinner, items, Host.RenderPlSchichtItem, dataObject, selectedItemPropertyPath, x => x == null ? default(int?) : x.ID, insertNullItem || addnull || nullable || isIdNullable);
        }

        protected void SetupSpinnerUserBinding(Spinner spinner, IEnumerable<UserBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false,
            bool addnull = false, bool nullable = false, bool isIdNullable = false, bool lookUpOnChangeEvent = false, bool useThreeDotsLookupOnMismatch = false)
        {
            SetupSpinnerBinding<UserBO, int?>(spinner, items, Host.RenderUserItem, dataObject, selectedItemPropertyPath, x => x == null ? default(int?) : x.ID, insertNullItem || addnull || nullable || isIdNullable);
        }

        #endregion

        /// <summary>
        /// Same as EDKMActivityBase.SetupImageBinding: an earlier binding of the same view, object
        /// and path is replaced.
        /// </summary>
        protected void SetupImageBinding(ImageView imageview, INotifyPropertyChanged dataObject, string propertyPath, EnumBinaryDataType imagetype, int? defaultImageID)
        {
            if (imageview == null)
                throw new ArgumentNullException("'imageview' must be non-null.");
            if (dataObject == null)
                throw new ArgumentNullException("'dataObject' must be non-null.");
            if (string.IsNullOrEmpty(propertyPath))
                throw new ArgumentNullException("'propertyPath' must be non-null, non-empty.");

            IBindingUpdater existing = BindingUpdaters.FirstOrDefault(x => x.View == imageview && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (existing != null)
            {
                BindingUpdaters.Remove(existing);
                existing.Dispose();
            }
            BindingUpdaters.Add(new BindingUpdater<ImageView>(imageview, dataObject, propertyPath,
                (v, finalObject, propertyName) => new ImageBinding(v, finalObject, propertyName, imagetype, defaultImageID)));
        }

        /// <summary>
        /// The number picker of the hosting activity: the field opens it on click or focus. The
        /// screens pass the limits, title and customization names under several names; each stands
        /// for one of EDKMActivityBase.SetupNumericValueBrowser's parameters.
        /// </summary>
        protected void SetupNumericValueBrowser(EditText v, decimal? minvalue = null, decimal? maxvalue = null, decimal? increment = null, int? digits = null,
            string textresourcekey = null, string textdefaut = null, string parentname = null, string itemname = null, string gridcolumnname = null, Func<decimal, bool> donehandler = null,
            decimal? valueMin = null, decimal? minVal = null, decimal? valueMax = null, decimal? maxVal = null, decimal? valueINC = null, int? decimals = null, int? numDecPlaces = null,
            string attrViewId = null, string UIKey = null, string viewId = null, string codeForTitle = null,
            string attrDefText = null, string UIText = null, string viewDefaultTitle = null, string defaultTitle = null,
            string vmName = null, string formName = null, string formname = null, string devformName = null, string DevObjTyp = null, string viewDialogObject = null, string viewCode = null,
            string prop = null, string controlName = null, string controlname = null, string ctrlKeyPrefix = null, string DevObjName = null, string mappingNameButton = null, string groupBoxCode = null,
            string propname = null, string dot1 = null, string mappingNameField = null, string mappingNameReadOnly = null,
            Func<decimal, bool> validateFn = null, Func<decimal, bool> onValueSet = null)
        {
            Host.SetupNumericValueBrowser(v, minvalue ?? valueMin ?? minVal ?? 0, maxvalue ?? valueMax ?? maxVal ?? 0, increment ?? valueINC ?? 1, digits ?? decimals ?? numDecPlaces ?? 0,
                textresourcekey ?? attrViewId ?? UIKey ?? viewId ?? codeForTitle, textdefaut ?? attrDefText ?? UIText ?? viewDefaultTitle ?? defaultTitle,
                parentname ?? vmName ?? formName ?? formname ?? devformName ?? DevObjTyp ?? viewDialogObject ?? viewCode,
                itemname ?? prop ?? controlName ?? controlname ?? ctrlKeyPrefix ?? DevObjName ?? mappingNameButton ?? groupBoxCode,
                gridcolumnname ?? propname ?? dot1 ?? mappingNameField ?? mappingNameReadOnly, donehandler ?? validateFn ?? onValueSet);
        }

        #region *** Bindings under the screens' argument names

        // The framework's binding helpers, under the argument names the screens were written with
        // (withPropertyLogic/propertyLogicName for the data object and its path, commandLogic for
        // the command, cnv for the converter, ...). Flags that have no counterpart change nothing.

        protected void SetupViewEnabledBinding(View view, INotifyPropertyChanged dataObject, string propertyPath, bool invert = false,
            bool inverted = false, bool disableOnly = false, bool autoEnabled = false)
        {
            base.SetupViewEnabledBinding(view, dataObject, propertyPath, invert || inverted);
        }

        protected void SetupViewVisibilityBinding(View view, INotifyPropertyChanged withPropertyLogic, string propertyLogicName, bool revert = false,
            bool invert = false, bool knockoutTrigger = false, bool hideIfNotVisible = false, bool defaultIsAndroidVisible = false, bool ctrlInvisible = false, bool autoEnabled = false)
        {
            base.SetupViewVisibilityBinding(view, withPropertyLogic, propertyLogicName, revert || invert);
        }

        protected void SetupButtonBinding(Button btn, PageCommand commandLogic, bool suppressEnabledControl = false,
            bool autoEnabled = true, bool isVisibilityBinding = false, bool useClickDelay = false)
        {
            base.SetupButtonBinding(btn, commandLogic, suppressEnabledControl || !autoEnabled);
        }

        protected void SetupButtonBinding<T0>(Button btn, PageCommand<T0> commandLogic, T0 cmdParam, bool suppressEnabledControl = false,
            bool autoEnabled = true, bool isVisibilityBinding = false, bool useClickDelay = false)
        {
            base.SetupButtonBinding(btn, commandLogic, cmdParam, suppressEnabledControl || !autoEnabled);
        }

        protected void SetupClickBinding(View v, PageCommand commandLogic)
        {
            base.SetupClickBinding(v, commandLogic);
        }

        protected void SetupClickBinding<T0>(View v, PageCommand<T0> commandLogic, T0 parameter)
        {
            base.SetupClickBinding(v, commandLogic, parameter);
        }

        protected void SetupEditTextBinding(EditText et, INotifyPropertyChanged withPropertyLogic, string propertyLogicName)
        {
            base.SetupEditTextBinding(et, withPropertyLogic, propertyLogicName);
        }

        protected void SetupEditTextBinding<TSource>(EditText et, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<TSource, string> converter = null,
            object converterParameter = null, IValueConverter<TSource, string> cnv = null, string targetValueTypeString = null, string forDataType = null,
            string converterType = null, string xamType = null)
        {
            base.SetupEditTextBinding(et, dataObject, propertyPath, converter ?? cnv, converterParameter ?? targetValueTypeString ?? forDataType ?? converterType ?? xamType);
        }

        protected void SetupTextViewBinding<T0>(TextView view, INotifyPropertyChanged withPropertyLogic, string propertyLogicName = null, IValueConverter<T0, string> converter = null,
            object parameter = null, IValueConverter<T0, string> cnv = null, string firstPropertyToObserve = null)
        {
            base.SetupTextViewBinding(view, withPropertyLogic, propertyLogicName ?? firstPropertyToObserve, converter ?? cnv, parameter);
        }

        protected void SetupListViewBinding<T0>(ListView lv, IEnumerable<T0> range, Func<T0, int, IEnumerable<T0>, View, ViewGroup, View> renderer,
            INotifyPropertyChanged withPropertyLogic = null, string propertyLogicName = null, bool autoResize = false, INotifyPropertyChanged logic = null,
            string currentItemPropertyName = null, bool hideOnEmpty = false, bool runBindingForEachRenderedItem = true, bool dontScrollToSelection = false)
        {
            base.SetupListViewBinding(lv, range, renderer, withPropertyLogic ?? logic, propertyLogicName ?? currentItemPropertyName, autoResize);
        }

        /// <summary>
        /// A setter whose value type the screen leaves to the bound property (the setter takes it as
        /// it comes). A boxed nullable loses its HasValue and Value, which the screens read: the
        /// value of a nullable property comes as a NullableValue.
        /// </summary>
        protected void SetupSetterBinding<TView>(TView view, INotifyPropertyChanged withPropertyLogic, string propertyLogicName, Action<dynamic, TView> setter) where TView : View
        {
            Type type = withPropertyLogic?.GetType();
            foreach (var name in (propertyLogicName ?? string.Empty).Split('.'))
                type = type?.GetProperties().FirstOrDefault(x => x.Name == name)?.PropertyType;
            bool nullable = type != null && Nullable.GetUnderlyingType(type) != null;
            base.SetupSetterBinding<object, TView>(view, withPropertyLogic, propertyLogicName, (value, v) => setter(nullable ? new NullableValue(value) : value, v));
        }

        /// <summary>
        /// A nullable property's value as the setters read it: HasValue and Value as on the nullable,
        /// compared (== and !=) and shown as the value itself.
        /// </summary>
        internal sealed class NullableValue : System.Dynamic.DynamicObject
        {
            private readonly object _value;

            public NullableValue(object value)
            {
                _value = value;
            }

            public bool HasValue => _value != null;

            public dynamic Value => _value ?? throw new InvalidOperationException("Nullable object must have a value.");

            public override bool TryBinaryOperation(System.Dynamic.BinaryOperationBinder binder, object arg, out object result)
            {
                result = binder.Operation == System.Linq.Expressions.ExpressionType.Equal ? Equals(_value, arg)
                    : binder.Operation == System.Linq.Expressions.ExpressionType.NotEqual ? !Equals(_value, arg) : (object)null;
                return result != null;
            }

            public override string ToString() => _value?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// A setter that names only the value type; it takes the view as it comes.
        /// </summary>
        protected void SetupSetterBinding<TSource>(View view, INotifyPropertyChanged dataObject, string propertyPath, Action<TSource, dynamic> setter)
        {
            base.SetupSetterBinding<TSource, View>(view, dataObject, propertyPath, (value, v) => setter(value, v));
        }

        #endregion

        #region *** Resident list screens

        private static SolidColorConverter _listColorCnv = new SolidColorConverter();
        private static RemoveLinebreaksConverter _listTextCnv = new RemoveLinebreaksConverter();

        /// <summary>
        /// The head of a resident's list screen, by the ids its layout gives them: the progress bar
        /// (in_pgBar), refresh (Refresh_btn), the external documents (ExtDoc_btn), add (add_button),
        /// the search text (ButtonSearchText, the logic's FullTextSearch) and the text shown while
        /// the list is empty (noData_Tv).
        /// </summary>
        protected void SetupListHeadBindings(DORRIVIK.Shared.VL.EDKMViewLogicBase logic, PageCommand addCommand, INotifyPropertyChanged list)
        {
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.noData_Tv), "Global_NoData", "(no data available)");
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.in_pgBar), logic, "LongActionInProgress");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Refresh_btn), logic.RefreshCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.ExtDoc_btn), logic.ExtDokumenteCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.add_button), addCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.ButtonSearchText), logic, "FullTextSearch");
            SetupSetterBinding(FindViewById<View>(Resource.Id.noData_Tv), list, "Count", (int value, View v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
        }

        /// <summary>
        /// A (recycled) row of such a list: a tap opens its item, the view reiterView shows the colour
        /// of the item's tab type (transparent without one) and each text view the value at its path
        /// on one line (empty for no path).
        /// </summary>
        protected void SetupListRowBindings<T>(View row, PageCommand<T> openCommand, T item, INotifyPropertyChanged values, int reiterView, params (int Id, string Path)[] texts)
        {
            RemoveBindings(row);
            SetupClickBinding(row, openCommand, item);
            var edge = row.FindViewById<View>(reiterView);
            RemoveBindings(edge);
            base.SetupSetterBinding<ReiterTypBO, View>(edge, values, "ReiterTyp", (reiter, v) =>
                v.SetBackgroundColor(reiter == null ? Resources.GetColor(Resource.Color.transparent, null) : _listColorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)));
            foreach (var (id, path) in texts)
            {
                var tex = row.FindViewById<TextView>(id);
                RemoveBindings(tex);
                tex.Text = string.Empty;
                if (path != null)
                    base.SetupTextViewBinding(tex, values, path, _listTextCnv);
            }
        }

        #endregion

        #region *** Tabs

        /// <summary>
        /// Tab groups by id; the group registered without an id is the screen's main tabs.
        /// </summary>
        private Dictionary<string, List<(Button TabButton, View TabView)>> _tabs = new Dictionary<string, List<(Button TabButton, View TabView)>>();

        protected void RegisterTabs(params (Button TabButton, View TabView)[] tabs)
        {
            RegisterTabs(string.Empty, tabs);
        }

        /// <summary>
        /// A header click shows its view and hides the others of the group; the first tab starts
        /// selected.
        /// </summary>
        protected void RegisterTabs(string tabsid, params (Button TabButton, View TabView)[] tabs)
        {
            _tabs[tabsid] = tabs.ToList();
            foreach (var tab in tabs)
            {
                var header = tab.TabButton;
                header.Click += (s, e) => HandleTabHeaderClick(tabsid, header);
            }
            if (tabs.Length > 0)
                ShowTab(tabsid, tabs[0].TabButton);
        }

        protected void HandleTabHeaderClick(string tabsid, Button clickedheader)
        {
            if (!_tabs.ContainsKey(tabsid))
                return;
            ShowTab(tabsid, clickedheader);
            OnTabSwitched(tabsid, clickedheader);
        }

        /// <summary>
        /// Selects the tab of the given header in whichever group it was registered.
        /// </summary>
        protected void SetSelectedTab(Button header)
        {
            var group = _tabs.FirstOrDefault(x => x.Value.Any(t => t.TabButton == header));
            if (group.Value != null)
                HandleTabHeaderClick(group.Key, header);
        }

        protected virtual void OnTabSwitched(string tabsid, Button clickedheader)
        {
        }

        private void ShowTab(string tabsid, Button header)
        {
            foreach (var tab in _tabs[tabsid])
            {
                bool selected = tab.TabButton == header;
                if (tab.TabView != null)
                    tab.TabView.Visibility = selected ? ViewStates.Visible : ViewStates.Gone;
                tab.TabButton?.SetBackgroundColor(Resources.GetColor(selected ? Resource.Color.menuselectedbtn : Resource.Color.menunormalbtn, null));
            }
        }

        #endregion
    }
}
