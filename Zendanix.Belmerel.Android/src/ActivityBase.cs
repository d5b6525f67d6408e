/*
 * Drives a view logic through the Android activity lifecycle: OnCreate builds it and hands in the
 * intent parameters, OnStart binds and then loads or refreshes it, OnStop unbinds, and both the
 * back key and NavigateBack requests go through GoBackAsync. The static _deactivated flag and
 * XDroidApplicationBase.RunningPagesCount are shared by all screens, so the app-level Deactivated
 * and Activated calls fire once per trip to the background rather than once per screen. Requests
 * that start another app put a TaskCompletionSource on the matching result handler, start the
 * intent under that handler's request ID, and await the task; OnActivityResult and
 * OnRequestPermissionsResult feed the answer back through HandleActivityResult. The binding
 * helpers at the end all delegate to one ViewBindings instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// Base of the app's screens that are activities. It creates the screen's view logic, hands it
    /// the intent's "Parameters" ("key=value" strings), loads it on the first start and refreshes it
    /// when the screen comes back, keeps the bindings from OnStart to OnStop, and serves the logic's
    /// view requests: message boxes, navigation (to activities or, through the registered fragment
    /// navigators, to fragments), and picking a file, taking a photo, opening a file or writing a
    /// mail through other apps, whose results come back through XDroidApplicationBase's activity
    /// result handlers.
    /// </summary>
    public abstract class ActivityBase : FragmentActivity
    {
        /// <summary>
        /// All binding helpers delegate to this instance; it is created once per activity.
        /// </summary>
        readonly ViewBindings _bindings;
        /// <summary>
        /// Order matters: the last registered navigator receives fragment navigation and is checked
        /// first on back.
        /// </summary>
        readonly List<FragmentNavigator> _navigators = new List<FragmentNavigator>();
        /// <summary>
        /// Per activity: false until the first OnStart, which tells a first start from a return to
        /// this screen.
        /// </summary>
        bool _loaded;
        /// <summary>
        /// Static, so it is shared by all screens; it is set when the last running screen stops and
        /// cleared by the next one to start.
        /// </summary>
        static bool _deactivated;

        protected ActivityBase()
        {
            _bindings = new ViewBindings(() => this);
        }

        /// <summary>
        /// Set once in OnCreate and null for screens without a view logic.
        /// </summary>
        protected ViewLogicBase Logic { get; private set; }

        /// <summary>
        /// The screen's view logic; null for a screen without one.
        /// </summary>
        protected virtual ViewLogicBase CreateViewLogic()
        {
            return null;
        }

        /// <summary>
        /// Runs first in OnCreate: makes sure the application object exists.
        /// </summary>
        protected virtual void OnCreateApplicationObject()
        {
        }

        /// <summary>
        /// Called on every OnStart, since OnStop removes all bindings.
        /// </summary>
        protected virtual void OnCreateBindings()
        {
        }

        /// <summary>
        /// Runs after the bindings are made, on every start.
        /// </summary>
        protected virtual void OnCustomizeControls()
        {
        }

        /// <summary>
        /// Runs in OnStop before the shared bindings are removed.
        /// </summary>
        protected virtual void OnRemoveBindings()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Runs before anything reads XDroidApplicationBase.Current.
            OnCreateApplicationObject();
            // CurrentActivity is set in OnCreate, OnStart and OnResume, so it follows the screen
            // in front.
            XDroidApplicationBase.Current.CurrentActivity = this;

            Logic = CreateViewLogic();
            if (Logic != null)
            {
                // Set before the parameters are handed in, so every request from the logic reaches
                // this activity.
                Logic.ViewActionRequested = OnViewActionRequested;
                // A missing intent or extra gives an empty parameter list.
                Logic.InitializeParameters(Intent?.GetStringArrayListExtra("Parameters") ?? new List<string>());
            }
        }

        /// <summary>
        /// The content view is set by now, so the bindings are made here; the first start loads
        /// the logic, a later one (back from another screen) refreshes it.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();
            XDroidApplicationBase.Current.CurrentActivity = this;

            // The first screen to start after the app went to the background wakes it up again.
            XDroidApplicationBase.RunningPagesCount++;
            // Only the first screen to start after a deactivation reports the activation; later
            // starts find the flag cleared.
            if (_deactivated)
            {
                _deactivated = false;
                XDroidApplicationBase.Current.Activated(ApplicationExecutionState.Suspended);
            }

            // Bindings are made again on each start because OnStop removed them.
            OnCreateBindings();
            OnCustomizeControls();

            // A screen without logic still gets its bindings but has nothing to load.
            if (Logic == null)
                return;
            if (!_loaded)
            {
                // Set before the await, so an OnStart that comes while the load runs takes the
                // refresh path.
                _loaded = true;
                await Logic.LoadDataAsync();
                // A first start counts as NavigationMode.New and passes the intent's parameters
                // along.
                await OnNavigatedTo(new NavigationEventArgs(NavigationMode.New, new List<string>(Intent?.GetStringArrayListExtra("Parameters") ?? new List<string>())));
            }
            else
            {
                await Logic.RefreshDataAsync();
                // A return counts as NavigationMode.Back with no parameters.
                await OnNavigatedTo(new NavigationEventArgs(NavigationMode.Back, new List<string>()));
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            XDroidApplicationBase.Current.CurrentActivity = this;
        }

        /// <summary>
        /// When the last screen stops and no other app was started for a result, the app saves its
        /// state (Deactivated).
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            OnRemoveBindings();
            // The subclass's own removal has run by now; then the shared bindings are dropped.
            RemoveBindings(null);

            XDroidApplicationBase.RunningPagesCount--;
            // When A starts B, B's OnStart raises the count to 2 before A's OnStop brings it back
            // to 1, so only leaving the last screen reaches 0. A screen stopped by an app started
            // for a result does not deactivate the app.
            if (XDroidApplicationBase.RunningPagesCount == 0 && !XDroidApplicationBase.Current.IsAwaitingActivityResult)
            {
                _deactivated = true;
                XDroidApplicationBase.Current.Deactivated();
            }
        }

        protected virtual Task OnNavigatedTo(NavigationEventArgs e)
        {
            // Back maps to navigatedBack true; MainVL, for example, then does not reopen its first
            // menu entry.
            Logic?.NavigatedTo(e.NavigationMode == NavigationMode.Back);
            return Task.CompletedTask;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The waiting flag is cleared first, then the result goes to the handler registered
            // under requestCode.
            XDroidApplicationBase.Current.NotifyActivityForResultFinished();
            XDroidApplicationBase.Current.HandleActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// A permission answer reaches the result handlers as Ok when every permission was granted,
        /// else as Canceled (see RequestPermissionResultHandler).
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // With two permissions of which one is denied, the handlers get Canceled. An empty
            // grantResults array also gives Ok, because All is true for an empty set.
            XDroidApplicationBase.Current.HandleActivityResult(requestCode,
                grantResults.All(x => x == Permission.Granted) ? Result.Ok : Result.Canceled, null);
        }

        /// <summary>
        /// The back key goes back in the fragment history first, else leaves the screen if the logic
        /// lets it.
        /// </summary>
        public override async void OnBackPressed()
        {
            // The override must return void, so the back logic is awaited here.
            await GoBackAsync();
        }

        async Task GoBackAsync()
        {
            // The most recently registered navigator that still has history wins.
            var navigator = _navigators.LastOrDefault(x => x.CanGoBack);
            if (navigator != null)
            {
                await navigator.NavigateBackAsync();
                return;
            }
            if (Logic != null)
            {
                // The logic can refuse; then the screen stays open.
                if (!await Logic.NavigatingFromAsync(true))
                    return;
                // NavigatedFrom runs before Finish, only when the logic agreed.
                Logic.NavigatedFrom(true);
            }
            Finish();
        }

        /// <summary>
        /// The logic's fragment navigation requests go to the navigators registered here.
        /// </summary>
        protected void RegisterNavigator(FragmentNavigator navigator)
        {
            // A navigator registered twice is kept only once.
            if (!_navigators.Contains(navigator))
                _navigators.Add(navigator);
        }

        protected void UnRegisterNavigator(FragmentNavigator navigator)
        {
            _navigators.Remove(navigator);
        }

        /// <summary>
        /// Fragments hand the requests they do not serve themselves to their activity.
        /// </summary>
        internal Task HandleFragmentViewActionRequest(ViewRequestArgs e)
        {
            // Fragments reach the same request handling as the activity's own logic.
            return OnViewActionRequested(e);
        }

        protected virtual async Task OnViewActionRequested(ViewRequestArgs e)
        {
            var app = XDroidApplicationBase.Current;
            // Requests of any other type are left unhandled.
            switch (e)
            {
                case MessageBoxRequestArgs mb:
                    mb.Result = await ShowMessageBoxAsync(mb);
                    e.Handled = true;
                    break;

                case NavigateToRequestArgs nt:
                    {
                        // The view ID is looked up in this activity's assembly; an unknown ID
                        // returns without setting Handled.
                        var target = await app.FindViewTypeByID(nt.ViewID, GetType().Assembly);
                        if (target == null)
                            return;
                        // Activity types start a new activity; every other view type goes to a
                        // fragment navigator.
                        if (typeof(ActivityBase).IsAssignableFrom(target))
                        {
                            var intent = new Intent(this, target);
                            // Parameters are passed as "key=value" strings; {"BewohnerID": "5"}
                            // becomes "BewohnerID=5", the form OnCreate reads back.
                            intent.PutStringArrayListExtra("Parameters", (nt.Parameters ?? new Dictionary<string, string>()).Select(x => string.Format("{0}={1}", x.Key, x.Value)).ToList());
                            StartActivity(intent);
                        }
                        else
                        {
                            // Fragments go to the last registered navigator; without one the
                            // request stays unhandled.
                            var navigator = _navigators.LastOrDefault();
                            if (navigator == null)
                                return;
                            await navigator.NavigateToAsync(target, nt.Parameters);
                        }
                        e.Handled = true;
                        break;
                    }

                case NavigateBackRequestArgs _:
                    await GoBackAsync();
                    e.Handled = true;
                    break;

                case PickFileRequestArgs pf:
                    {
                        // The completion source is put on the handler before the picker starts, so
                        // the handler can finish it when the result arrives.
                        var completed = new TaskCompletionSource<Tuple<string, Stream>>();
                        app.PickFileResultHandler.PickFileCompleted = completed;
                        var intent = new Intent(Intent.ActionGetContent);
                        // FileTypeEnum.Picture asks for images; every other type allows any file.
                        intent.SetType(pf.FileType == FileTypeEnum.Picture ? "image/*" : "*/*");
                        StartForResult(intent, PickFileResultHandler.PickFileResultHandlerID);
                        var picked = await completed.Task;
                        // A null result leaves both the name and the content null.
                        pf.Filename = picked?.Item1;
                        pf.Filecontent = picked?.Item2;
                        e.Handled = true;
                        break;
                    }

                case CapturePhotoRequestArgs cp:
                    {
                        // The camera writes into this temporary file, and the handler reads the
                        // photo from the same path.
                        var path = await app.CreateTemporaryFile();
                        var completed = new TaskCompletionSource<Stream>();
                        app.CapturePhotoResultHandler.TempFilePath = path;
                        app.CapturePhotoResultHandler.PhotoCaptureCompleted = completed;
                        var intent = new Intent(MediaStore.ActionImageCapture);
                        intent.PutExtra(MediaStore.ExtraOutput, global::Android.Net.Uri.FromFile(new Java.IO.File(path)));
                        StartForResult(intent, CapturePhotoResultHandler.CapturePhotoResultHandlerID);
                        // Waits until the camera app returns and the handler completes the task.
                        cp.PhotoContent = await completed.Task;
                        e.Handled = true;
                        break;
                    }

                case LaunchFileRequestArgs lf:
                    {
                        // The viewer gets a copy under the file's own name; the handler deletes it
                        // when the viewer returns.
                        var path = Path.Combine(app.TempFolderPath, Path.GetFileName(lf.Filename));
                        // The copy is fully written and closed before the viewer starts.
                        using (var file = File.Create(path))
                            await lf.Filecontent.CopyToAsync(file);
                        var completed = new TaskCompletionSource<bool>();
                        app.LaunchFileResultHandler.TempFilePath = path;
                        app.LaunchFileResultHandler.LaunchFileCompleted = completed;
                        var intent = new Intent(Intent.ActionView);
                        intent.SetDataAndType(global::Android.Net.Uri.FromFile(new Java.IO.File(path)), "*/*");
                        StartForResult(intent, LaunchFileResultHandler.LaunchFileResultHandlerID);
                        // Returns only after the viewer comes back and the handler completes the
                        // task.
                        await completed.Task;
                        e.Handled = true;
                        break;
                    }

                case ComposeEmailEventArgs ce:
                    {
                        var completed = new TaskCompletionSource<bool>();
                        // An empty attachment becomes null, so the handler gets no file path.
                        app.ComposeEmailResultHandler.TempFilePath = string.IsNullOrEmpty(ce.Attachment) ? null : ce.Attachment;
                        app.ComposeEmailResultHandler.ComposeEmailCompleted = completed;
                        var intent = new Intent(Intent.ActionSend);
                        // The MIME type for a mail message.
                        intent.SetType("message/rfc822");
                        // The recipient extra takes an array, so the single address is wrapped.
                        intent.PutExtra(Intent.ExtraEmail, new[] { ce.To });
                        intent.PutExtra(Intent.ExtraSubject, ce.Subject);
                        intent.PutExtra(Intent.ExtraText, ce.Body);
                        // The attachment is added only when a path was given.
                        if (!string.IsNullOrEmpty(ce.Attachment))
                            intent.PutExtra(Intent.ExtraStream, global::Android.Net.Uri.FromFile(new Java.IO.File(ce.Attachment)));
                        StartForResult(intent, ComposeEmailResultHandler.ComposeEmailResultHandlerID);
                        await completed.Task;
                        e.Handled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Starting another app stops this screen without the app going to the background.
        /// </summary>
        void StartForResult(Intent intent, int requestCode)
        {
            // Reported before the start, so the OnStop that follows sees IsAwaitingActivityResult
            // and does not deactivate the app.
            XDroidApplicationBase.Current.NotifyStartingActivityForResult();
            StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// Shows the text with the buttons asked for; the back key answers Cancel.
        /// </summary>
        Task<MessageResult> ShowMessageBoxAsync(MessageBoxRequestArgs mb)
        {
            // TrySetResult lets only the first answer count; a later button press or cancel is
            // ignored.
            var answered = new TaskCompletionSource<MessageResult>();
            var app = XDroidApplicationBase.Current;
            var dialog = new AlertDialog.Builder(this);
            dialog.SetTitle(mb.Caption);
            dialog.SetMessage(mb.Text);
            switch (mb.Buttons)
            {
                case MessageButton.OKCancel:
                    dialog.SetPositiveButton(app.GetStringTranslation("Global_Ok", "Ok"), (s, a) => answered.TrySetResult(MessageResult.OK));
                    dialog.SetNegativeButton(app.GetStringTranslation("Global_Cancel", "Cancel"), (s, a) => answered.TrySetResult(MessageResult.Cancel));
                    break;
                case MessageButton.YesNo:
                // YesNo and YesNoCancel share the Yes and No buttons; only YesNoCancel adds the
                // neutral Cancel.
                case MessageButton.YesNoCancel:
                    dialog.SetPositiveButton(app.GetStringTranslation("Global_Yes", "Yes"), (s, a) => answered.TrySetResult(MessageResult.Yes));
                    dialog.SetNegativeButton(app.GetStringTranslation("Global_No", "No"), (s, a) => answered.TrySetResult(MessageResult.No));
                    if (mb.Buttons == MessageButton.YesNoCancel)
                        dialog.SetNeutralButton(app.GetStringTranslation("Global_Cancel", "Cancel"), (s, a) => answered.TrySetResult(MessageResult.Cancel));
                    break;
                // Any other button value gets a single OK button.
                default:
                    dialog.SetPositiveButton(app.GetStringTranslation("Global_Ok", "Ok"), (s, a) => answered.TrySetResult(MessageResult.OK));
                    break;
            }
            // Dismissing the dialog with the back key or outside it answers Cancel.
            dialog.SetOnCancelListener(new OnDialogCancelListener(() => answered.TrySetResult(MessageResult.Cancel)));
            dialog.Show();
            return answered.Task;
        }

        #region Bindings (see ViewBindings)

        /// <summary>
        /// Every helper in this region forwards to the ViewBindings instance created in the
        /// constructor.
        /// </summary>
        protected List<IBinding> Bindings => _bindings.Bindings;

        protected List<IBindingUpdater> BindingUpdaters => _bindings.BindingUpdaters;

        protected void RemoveBindings(View view) => _bindings.RemoveBindings(view);

        protected void SetupButtonBinding(Button btn, PageCommand cmd, bool suppressEnabledControl = false) => _bindings.SetupButtonBinding(btn, cmd, suppressEnabledControl);

        /// <summary>
        /// A fixed command parameter is wrapped in a delegate and uses the same path as the
        /// delegate overload below.
        /// </summary>
        protected void SetupButtonBinding<T0>(Button btn, PageCommand<T0> cmd, T0 cmdParam, bool suppressEnabledControl = false) => _bindings.SetupButtonBinding(btn, cmd, () => cmdParam, suppressEnabledControl);

        protected void SetupButtonBinding<T0>(Button btn, PageCommand<T0> cmd, Func<T0> cmdParamDelegate, bool suppressEnabledControl = false) => _bindings.SetupButtonBinding(btn, cmd, cmdParamDelegate, suppressEnabledControl);

        protected void SetupClickBinding(View v, PageCommand cmd) => _bindings.SetupClickBinding(v, cmd);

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
