/*
 * Ties an Android fragment's lifecycle to an optional view-logic object and to a set of data
 * bindings. Bindings are rebuilt on every start and torn down on every stop. All binding helpers
 * forward to one ViewBindings instance. Logic state travels as base64 text: RetrieveState writes a
 * dictionary with DataContractSerializer, SetState holds the text, and NavigatedTo reads it back
 * only after the logic has loaded its data. Requests raised by the logic are sorted by their type
 * at run time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// Base of the app's screens that are fragments, shown by a FragmentNavigator. The fragment
    /// builds its view in OnCreateRootView, keeps its bindings from OnStart to OnStop, and runs its
    /// view logic: when it starts, the navigator's ToDoOnStart calls NavigatedTo, which hands the
    /// logic its parameters, loads it, restores the state saved by RetrieveState (SetState) and
    /// tells it it was navigated to. Requests of the logic to navigate are raised as
    /// NavigateToRequested/NavigateBackRequested for the navigator; other requests go to the
    /// hosting ActivityBase.
    /// </summary>
    public abstract class FragmentBase : Fragment
    {
        /// <summary>
        /// The lambda reads Activity each time it is called rather than once here, when a freshly
        /// constructed fragment is not yet attached to an activity.
        /// </summary>
        readonly ViewBindings _bindings;
        /// <summary>
        /// Set by OnCreateView; FindViewById searches only inside this view and returns null while
        /// it is null.
        /// </summary>
        View _rootView;
        /// <summary>
        /// Base64 state text from SetState, waiting for NavigatedTo to apply it after loading;
        /// cleared once applied, so it is applied only once.
        /// </summary>
        string _state;

        protected FragmentBase()
        {
            _bindings = new ViewBindings(() => Activity);
            // CreateViewLogic is a virtual call made from the base constructor, so an override
            // runs before the derived constructor's body and cannot rely on fields that body sets.
            Logic = CreateViewLogic();
            // The logic's requests are routed through OnViewActionRequested; with no logic there
            // is nothing to hook up.
            if (Logic != null)
                Logic.ViewActionRequested = OnViewActionRequested;
        }

        public event EventHandler<NavigateBackRequestArgs> NavigateBackRequested;

        public event EventHandler<NavigateToRequestArgs> NavigateToRequested;

        /// <summary>
        /// Assigned only in the constructor; null when CreateViewLogic is not overridden, and every
        /// use here checks for that.
        /// </summary>
        protected ViewLogicBase Logic { get; private set; }

        public NavigationMode NavigationMode { get; set; }

        /// <summary>
        /// Runs once, at the next start (the navigator passes the parameters this way).
        /// </summary>
        public Action ToDoOnStart { get; set; }

        /// <summary>
        /// Returning null gives a fragment with no logic: navigation then only calls the On… hooks,
        /// and RetrieveState returns null.
        /// </summary>
        protected virtual ViewLogicBase CreateViewLogic()
        {
            return null;
        }

        /// <summary>
        /// The fragment's view, usually inflated from its layout.
        /// </summary>
        protected virtual View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // If this stays null, _rootView is null and FindViewById returns null for every id.
            return null;
        }

        protected virtual void OnCreateBindings()
        {
        }

        /// <summary>
        /// Runs right after OnCreateBindings on each start, so the bound controls already exist
        /// when it adjusts them.
        /// </summary>
        protected virtual void OnCustomizeControls()
        {
        }

        /// <summary>
        /// Runs in OnStop before the base passes null to RemoveBindings.
        /// </summary>
        protected virtual void OnRemoveBindings()
        {
        }

        /// <summary>
        /// Awaited at the end of NavigatedTo, after the logic has been given its parameters,
        /// loaded, restored and told it was navigated to.
        /// </summary>
        protected virtual Task OnNavigatedTo(NavigationEventArgs e)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called after the logic's NavigatedFrom, so the logic has already been told before this
        /// hook runs.
        /// </summary>
        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Kept so FindViewById can search this view later; the saved Bundle is not read here,
            // because logic state comes through SetState instead.
            _rootView = OnCreateRootView(inflater, container);
            return _rootView;
        }

        public View FindViewById(int id)
        {
            return _rootView?.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            // A null result stays null; a found view that is not a T makes the cast throw
            // InvalidCastException.
            return (T)FindViewById(id);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Pairs with the removal in OnStop, so a fragment that is stopped and then started
            // again gets its bindings back.
            OnCreateBindings();
            OnCustomizeControls();

            // The action is read and cleared before it runs, so it runs at most once; a new action
            // that it sets itself is kept for the next start.
            var todo = ToDoOnStart;
            ToDoOnStart = null;
            todo?.Invoke();
        }

        public override void OnStop()
        {
            base.OnStop();
            // Subclass cleanup runs first, while its own bindings are still in place.
            OnRemoveBindings();
            RemoveBindings(null);
        }

        /// <summary>
        /// Gives the logic its parameters ("key=value"), loads it, applies a state set by SetState,
        /// then tells it it was navigated to.
        /// </summary>
        public async void NavigatedTo(NavigationEventArgs e)
        {
            if (Logic != null)
            {
                // A null parameter list becomes an empty one, so the logic always receives a list.
                Logic.InitializeParameters(e.Parameters ?? new List<string>());
                // NavigatedTo is async void, so its caller cannot await it: control returns to the
                // caller at the first await that does not complete at once, and the remaining
                // steps run later.
                await Logic.LoadDataAsync();
                if (_state != null)
                {
                    // State is applied after loading, so the restored values are set over the
                    // freshly loaded data rather than being replaced by it.
                    Logic.OnLoadState(ReadState(_state));
                    _state = null;
                }
                // The logic learns only whether this is a back navigation: true exactly when the
                // mode is Back.
                Logic.NavigatedTo(e.NavigationMode == NavigationMode.Back);
            }
            await OnNavigatedTo(e);
        }

        /// <summary>
        /// The logic may keep the screen (unsaved changes): then Cancel is set.
        /// </summary>
        public async Task NavigatingFromAsync(NavigatingCancelEventArgs e)
        {
            // The logic returns false to keep the screen. Because this method returns a Task, the
            // caller can await it before reading Cancel. With no logic, Cancel is left as it was.
            if (Logic != null && !await Logic.NavigatingFromAsync(e.NavigationMode == NavigationMode.Back))
                e.Cancel = true;
        }

        public void NavigatedFrom(NavigationEventArgs e)
        {
            // The logic is told first, then the subclass hook runs.
            Logic?.NavigatedFrom(e.NavigationMode == NavigationMode.Back);
            OnNavigatedFrom(e);
        }

        /// <summary>
        /// The logic's [ViewLogicState] members as text (DataContract XML), null without a logic
        /// or when they cannot be written.
        /// </summary>
        public string RetrieveState()
        {
            if (Logic == null)
                return null;
            var state = new Dictionary<string, object>();
            // The logic fills the dictionary; an empty dictionary still serializes to non-null
            // text.
            Logic.OnSaveState(state);
            try
            {
                using (var memory = new MemoryStream())
                {
                    // KnownTypes lets the serializer accept values whose types are not named by
                    // the dictionary type; a value of any other type makes WriteObject throw,
                    // which ends in the catch.
                    new DataContractSerializer(typeof(Dictionary<string, object>), BelmerelApplicationBase.Current.KnownTypes).WriteObject(memory, state);
                    // The XML bytes become base64 so the state is plain text; ReadState reverses
                    // exactly these steps.
                    return Convert.ToBase64String(memory.ToArray());
                }
            }
            catch (Exception exception)
            {
                BelmerelApplicationBase.Current.LogMessage("Error retrieving fragment state: " + exception.Message);
                BelmerelApplicationBase.Current.LogException(exception);
                // Null means nothing is restored: SetState(null) leaves _state null, and
                // NavigatedTo then skips the restore.
                return null;
            }
        }

        /// <summary>
        /// Keeps the state; it is applied once the logic has loaded (see NavigatedTo).
        /// </summary>
        public void SetState(string state)
        {
            // Only stores the text; if NavigatedTo has already run, the state waits for the next
            // NavigatedTo call.
            _state = state;
        }

        static IDictionary<string, object> ReadState(string state)
        {
            // Unlike RetrieveState, this has no catch, so a FormatException from bad base64 or a
            // serializer error propagates into NavigatedTo.
            using (var memory = new MemoryStream(Convert.FromBase64String(state)))
            {
                // Uses the same known types as RetrieveState; a type missing from KnownTypes makes
                // ReadObject throw.
                return (Dictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>), BelmerelApplicationBase.Current.KnownTypes).ReadObject(memory);
            }
        }

        public void RefreshData()
        {
            // The returned task is not awaited, so RefreshData returns before the refresh
            // completes.
            Logic?.RefreshDataAsync();
        }

        /// <summary>
        /// Navigation requests go to the navigator through the events; the rest to the activity.
        /// </summary>
        protected virtual async Task OnViewActionRequested(ViewRequestArgs e)
        {
            // Type patterns pick the case; the order matters only if one args type derives from
            // another.
            switch (e)
            {
                case NavigateToRequestArgs nt:
                    NavigateToRequested?.Invoke(this, nt);
                    // Marked handled even when no handler is attached to the event.
                    e.Handled = true;
                    break;
                case NavigateBackRequestArgs nb:
                    NavigateBackRequested?.Invoke(this, nb);
                    e.Handled = true;
                    break;
                default:
                    // Only an ActivityBase host receives the request; with any other activity, or
                    // none when detached, nothing happens and Handled is left unchanged.
                    if (Activity is ActivityBase host)
                        await host.HandleFragmentViewActionRequest(e);
                    break;
            }
        }

        #region Bindings (see ViewBindings)

        /// <summary>
        /// Every member in this region forwards to the single ViewBindings instance, so all of
        /// these bindings are dropped together in OnStop.
        /// </summary>
        protected List<IBinding> Bindings => _bindings.Bindings;

        protected List<IBindingUpdater> BindingUpdaters => _bindings.BindingUpdaters;

        protected void RemoveBindings(View view) => _bindings.RemoveBindings(view);

        protected void SetupButtonBinding(Button btn, PageCommand cmd, bool suppressEnabledControl = false) => _bindings.SetupButtonBinding(btn, cmd, suppressEnabledControl);

        /// <summary>
        /// The fixed value is wrapped in a lambda, so this overload behaves like the delegate
        /// overload below with a constant.
        /// </summary>
        protected void SetupButtonBinding<T0>(Button btn, PageCommand<T0> cmd, T0 cmdParam, bool suppressEnabledControl = false) => _bindings.SetupButtonBinding(btn, cmd, () => cmdParam, suppressEnabledControl);

        protected void SetupButtonBinding<T0>(Button btn, PageCommand<T0> cmd, Func<T0> cmdParamDelegate, bool suppressEnabledControl = false) => _bindings.SetupButtonBinding(btn, cmd, cmdParamDelegate, suppressEnabledControl);

        protected void SetupClickBinding(View v, PageCommand cmd) => _bindings.SetupClickBinding(v, cmd);

        /// <summary>
        /// Unlike the button overload, the value is passed on directly, not wrapped in a delegate.
        /// </summary>
        protected void SetupClickBinding<T0>(View v, PageCommand<T0> cmd, T0 cmdparam) => _bindings.SetupClickBinding(v, cmd, cmdparam);

        protected void SetupRadioButtonBinding(RadioButton btn, INotifyPropertyChanged dataObject, string propertyPath) => _bindings.SetupRadioButtonBinding(btn, dataObject, propertyPath);

        protected void SetupToggleButtonBinding(ToggleButton view, INotifyPropertyChanged dataObject, string propertyPath) => _bindings.SetupToggleButtonBinding(view, dataObject, propertyPath);

        protected void SetupToggleButtonBinding<T0>(ToggleButton view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter) => _bindings.SetupToggleButtonBinding(view, dataObject, propertyPath, converter, converterParameter);

        protected void SetupCheckBoxBinding(CheckBox view, INotifyPropertyChanged dataObject, string propertyPath) => _bindings.SetupCheckBoxBinding(view, dataObject, propertyPath);

        protected void SetupCheckBoxBinding<T0>(CheckBox view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter) => _bindings.SetupCheckBoxBinding(view, dataObject, propertyPath, converter, converterParameter);

        protected void SetupSwitchBinding(Switch view, INotifyPropertyChanged dataObject, string propertyPath) => _bindings.SetupSwitchBinding(view, dataObject, propertyPath);

        protected void SetupSwitchBinding<T0>(Switch view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter) => _bindings.SetupSwitchBinding(view, dataObject, propertyPath, converter, converterParameter);

        protected void SetupListViewBinding<T0>(ListView lv, IEnumerable<T0> collection, Func<T0, int, IEnumerable<T0>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject = null, string selectedItemPropertyPath = null, bool autoResize = false) => _bindings.SetupListViewBinding(lv, collection, renderItemDelegate, dataObject, selectedItemPropertyPath, autoResize);

        protected void SetupGridViewBinding<TItem>(GridView gv, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject = null, string selectedItemPropertyPath = null) => _bindings.SetupGridViewBinding(gv, collection, renderItemDelegate, dataObject, selectedItemPropertyPath);

        protected void SetupGridViewBinding<TItem, TValue>(GridView gv, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject, string selectedItemPropertyPath, Func<TItem, TValue> valueSelector) => _bindings.SetupGridViewBinding(gv, collection, renderItemDelegate, dataObject, selectedItemPropertyPath, valueSelector);

        protected void SetupSpinnerBinding<TItem>(Spinner spinner, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem = false) => _bindings.SetupSpinnerBinding(spinner, collection, renderItemDelegate, dataObject, selectedItemPropertyPath, insertNullItem);

        protected void SetupSpinnerBinding<TItem, TValue>(Spinner spinner, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject, string selectedItemPropertyPath, Func<TItem, TValue> valueSelector, bool insertNullItem = false) => _bindings.SetupSpinnerBinding(spinner, collection, renderItemDelegate, dataObject, selectedItemPropertyPath, valueSelector, insertNullItem);

        protected void SetupEditTextBinding(EditText et, INotifyPropertyChanged dataObject, string propertyPath) => _bindings.SetupEditTextBinding(et, dataObject, propertyPath);

        protected void SetupEditTextBinding<TSource>(EditText et, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<TSource, string> converter, object converterParameter = null) => _bindings.SetupEditTextBinding(et, dataObject, propertyPath, converter, converterParameter);

        protected void SetupTextViewBinding(TextView view, INotifyPropertyChanged dataObject, string propertyPath) => _bindings.SetupTextViewBinding(view, dataObject, propertyPath);

        protected void SetupTextViewBinding<T0>(TextView view, INotifyPropertyChanged dataObject, string propertyPath = null, IValueConverter<T0, string> converter = null, object parameter = null) => _bindings.SetupTextViewBinding(view, dataObject, propertyPath, converter, parameter);

        protected void SetupViewVisibilityBinding(View view, INotifyPropertyChanged dataObject, string propertyPath, bool revert = false) => _bindings.SetupViewVisibilityBinding(view, dataObject, propertyPath, revert);

        protected void SetupViewVisibilityBinding<TSource>(View view, INotifyPropertyChanged dataObject, string propertyPath, ViewStates visibleState = ViewStates.Visible, ViewStates hiddenState = ViewStates.Gone) => _bindings.SetupViewVisibilityBinding<TSource>(view, dataObject, propertyPath, visibleState, hiddenState);

        protected void SetupViewEnabledBinding(View view, INotifyPropertyChanged dataObject, string propertyPath, bool invert = false) => _bindings.SetupViewEnabledBinding(view, dataObject, propertyPath, invert);

        protected void SetupSetterBinding<TSource, TView>(TView view, INotifyPropertyChanged dataObject, string propertyPath, Action<TSource, TView> setter, Action disposeCallback = null) where TView : View => _bindings.SetupSetterBinding(view, dataObject, propertyPath, setter, disposeCallback);

        protected void SetupBrowserBinding<TValue>(View view, INotifyPropertyChanged dataObject, string propertyPath, Action<TValue, Action<TValue>> browserStarter, Action<View, TValue> propertyChangedHandler) => _bindings.SetupBrowserBinding(view, dataObject, propertyPath, browserStarter, propertyChangedHandler);

        #endregion
    }
}
