using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// Base of every view logic. The constructor builds Parameters (defaults), Commands and
    /// FeatureStates and runs OnInitialize. The hosting view then drives the lifecycle:
    /// InitializeParameters, LoadDataAsync, OnLoadState (when restoring), NavigatedTo; later
    /// RefreshDataAsync, NavigatingFromAsync, NavigatedFrom, OnSaveState. Whatever the logic needs
    /// from the view (message boxes, navigation, files, photos, ...) goes as a ViewRequestArgs to
    /// the ViewActionRequested delegate the view sets; the view fills in the result and Handled.
    /// </summary>
    public abstract class ViewLogicBase : INotifyPropertyChanged
    {
        // Shared by all view logics: one view hands data to the next one through it.
        private static object _communicationBag;
        private static string _lastViewID;

        private readonly ObservableCollection<PageCommandBase> _commands = new ObservableCollection<PageCommandBase>();
        private readonly ObservableCollection<FeatureState> _featureStates = new ObservableCollection<FeatureState>();
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();
        private EnumViewLogicState _status = EnumViewLogicState.Loading;
        private bool _asyncLoadingInProgress;
        private bool _asyncSavingInProgress;
        private bool _asyncRefreshingInProgress;
        private bool _longActionInProgress;
        private string _navigatedFromView;

        protected ViewLogicBase()
        {
            OnInitializeParameters();
            OnInitializeCommands();
            OnInitializeFeatureStates();
            OnInitialize();
        }

        #region Host side

        /// <summary>
        /// Set by the hosting view; receives every request of RequestViewAction.
        /// </summary>
        public Func<ViewRequestArgs, Task> ViewActionRequested { get; set; }

        /// <summary>
        /// Takes the navigation parameters; a key not declared in OnInitializeParameters is added.
        /// </summary>
        public void InitializeParameters(IDictionary<string, string> parameters)
        {
            if (parameters == null)
                return;
            foreach (var p in parameters)
                Parameters[p.Key] = p.Value;
        }

        /// <summary>
        /// Takes parameters written as "key=value" (the form the navigators pass on).
        /// </summary>
        public void InitializeParameters(IEnumerable<string> parameters)
        {
            if (parameters == null)
                return;
            foreach (var p in parameters)
            {
                int i = p.IndexOf('=');
                if (i > 0)
                    Parameters[p.Substring(0, i)] = p.Substring(i + 1);
            }
        }

        /// <summary>
        /// A logic is Loading from its creation until its load starts: the setters that ignore
        /// changes while Loading keep the view from writing into it before its data exist. Its
        /// own load sets its defaults through those setters, so it runs as Refreshing.
        /// </summary>
        public async Task LoadDataAsync()
        {
            Status = EnumViewLogicState.Refreshing;
            AsyncLoadingInProgress = true;
            EnableDisable();
            try
            {
                await OnLoadDataAsync();
            }
            finally
            {
                AsyncLoadingInProgress = false;
                Status = EnumViewLogicState.Idle;
                EnableDisable();
            }
        }

        public void NavigatedTo(bool navigatedBack)
        {
            NavigatedFromView = _lastViewID;
            OnNavigatedTo(navigatedBack);
            EnableDisable();
        }

        /// <summary>
        /// False when the view must stay (e.g. the user cancelled leaving unsaved changes).
        /// </summary>
        public Task<bool> NavigatingFromAsync(bool navigatingBack)
        {
            return OnNavigatingFromAsync(navigatingBack);
        }

        public void NavigatedFrom(bool navigatedBack)
        {
            _lastViewID = ViewID;
            OnNavigatedFrom(navigatedBack);
        }

        public bool HasChanges
        {
            get { return OnHasChanges(); }
        }

        #endregion

        #region Lifecycle for the logic

        public async Task RefreshDataAsync()
        {
            Status = EnumViewLogicState.Refreshing;
            AsyncRefreshingInProgress = true;
            EnableDisable();
            try
            {
                await OnRefreshDataAsync();
            }
            finally
            {
                AsyncRefreshingInProgress = false;
                Status = EnumViewLogicState.Idle;
                EnableDisable();
            }
        }

        /// <summary>
        /// Verifies first; saves only data that passed OnVerifyDataAsync.
        /// </summary>
        public async Task<bool> SaveDataAsync()
        {
            if (!await OnVerifyDataAsync())
                return false;

            Status = EnumViewLogicState.Saving;
            AsyncSavingInProgress = true;
            EnableDisable();
            try
            {
                return await OnSaveDataAsync();
            }
            finally
            {
                AsyncSavingInProgress = false;
                Status = EnumViewLogicState.Idle;
                EnableDisable();
            }
        }

        public void EnableDisable()
        {
            OnEnableDisable();
        }

        protected virtual void OnInitialize() { }

        protected virtual void OnInitializeParameters() { }

        protected virtual void OnInitializeCommands()
        {
            Commands.Add(new PageCommand("GoBackCommand", OnGoBackCommand));
            Commands.Add(new PageCommand("RefreshCommand", OnRefreshCommand));
        }

        protected virtual void OnInitializeFeatureStates() { }

        protected virtual void OnEnableDisable()
        {
            GoBackCommand.Enabled = !AsyncSavingInProgress && !LongActionInProgress;
            RefreshCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && !AsyncRefreshingInProgress && !LongActionInProgress;
        }

        protected virtual Task OnLoadDataAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnRefreshDataAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task<bool> OnVerifyDataAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual Task<bool> OnSaveDataAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual bool OnHasChanges()
        {
            return false;
        }

        protected virtual void OnNavigatedTo(bool navigatedBack) { }

        protected virtual void OnNavigatedFrom(bool navigatedBack) { }

        /// <summary>
        /// Going back with unsaved changes asks whether to save them: Yes saves (and stays when the
        /// save fails), No leaves them, Cancel stays.
        /// </summary>
        protected virtual async Task<bool> OnNavigatingFromAsync(bool navigatingBack)
        {
            if (!navigatingBack || !OnHasChanges())
                return true;

            switch (await ShowMessageBoxAsync(GetStringTranslation("Global_SaveChanges", "Save changes?"), Caption, MessageButton.YesNoCancel))
            {
                case MessageResult.Yes:
                    return await SaveDataAsync();
                case MessageResult.No:
                    return true;
                default:
                    return false;
            }
        }

        protected virtual void OnGoBackCommand()
        {
#pragma warning disable CS4014
            NavigateBackAsync();
#pragma warning restore CS4014
        }

        protected virtual void OnRefreshCommand()
        {
#pragma warning disable CS4014
            RefreshDataAsync();
#pragma warning restore CS4014
        }

        /// <summary>
        /// Stores every member marked [ViewLogicState] under its name.
        /// </summary>
        public virtual void OnSaveState(IDictionary<string, object> storage)
        {
            foreach (var m in StateMembers())
                storage[m.Name] = m is FieldInfo f ? f.GetValue(this) : ((PropertyInfo)m).GetValue(this);
        }

        /// <summary>
        /// Restores the members marked [ViewLogicState] found in the storage. The values are
        /// written past the setters, so the bindings of the restored members are then told by
        /// their properties' names (field _myField: property MyField) and EnableDisable runs:
        /// the view shows the restored state. A member holding an observable collection keeps it:
        /// the state comes back after the load, which filled that collection afresh, and the
        /// view's lists and collection views are bound to it, so the older saved copy is not put
        /// in its place.
        /// </summary>
        public virtual void OnLoadState(IDictionary<string, object> storage)
        {
            var restored = new List<string>();
            foreach (var m in StateMembers())
            {
                if (!storage.TryGetValue(m.Name, out object value))
                    continue;
                if ((m is FieldInfo c ? c.GetValue(this) : ((PropertyInfo)m).GetValue(this)) is INotifyCollectionChanged)
                    continue;
                if (m is FieldInfo f)
                    f.SetValue(this, value);
                else
                    ((PropertyInfo)m).SetValue(this, value);
                restored.Add(m.Name.TrimStart('_'));
            }
            foreach (var p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                if (restored.Contains(p.Name, StringComparer.OrdinalIgnoreCase))
                    OnPropertyChanged(p.Name);
            EnableDisable();
        }

        private IEnumerable<MemberInfo> StateMembers()
        {
            for (Type t = GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((m is FieldInfo || (m is PropertyInfo p && p.CanRead && p.CanWrite)) && m.IsDefined(typeof(ViewLogicStateAttribute), false))
                        yield return m;
        }

        #endregion

        #region State

        public ObservableCollection<PageCommandBase> Commands
        {
            get { return _commands; }
        }

        public ObservableCollection<FeatureState> FeatureStates
        {
            get { return _featureStates; }
        }

        public Dictionary<string, string> Parameters
        {
            get { return _parameters; }
        }

        public PageCommand GoBackCommand
        {
            get { return (PageCommand)Commands.First(x => x.Key == "GoBackCommand"); }
        }

        public PageCommand RefreshCommand
        {
            get { return (PageCommand)Commands.First(x => x.Key == "RefreshCommand"); }
        }

        /// <summary>
        /// The ID under which the view of this logic is registered.
        /// </summary>
        protected virtual string ViewID
        {
            get { return GetType().Name; }
        }

        public virtual string Caption
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Data handed from one view logic to the next (shared by all of them).
        /// </summary>
        public object CommunicationBag
        {
            get { return _communicationBag; }
            set { _communicationBag = value; }
        }

        /// <summary>
        /// ViewID of the logic that was left last before this one was navigated to.
        /// </summary>
        public string NavigatedFromView
        {
            get { return _navigatedFromView; }
            private set { _navigatedFromView = value; }
        }

        /// <summary>
        /// True while no application runs (designer, previews).
        /// </summary>
        protected virtual bool IsDesignMode
        {
            get { return BelmerelApplicationBase.Current == null; }
        }

        /// <summary>
        /// Parameter "CreateNew" other than 0.
        /// </summary>
        public virtual bool IsCreateNewMode
        {
            get { return IntParameter("CreateNew") != 0; }
        }

        /// <summary>
        /// Parameter "EditMode" other than 0 (and not creating a new item).
        /// </summary>
        public virtual bool IsEditMode
        {
            get { return !IsCreateNewMode && IntParameter("EditMode") != 0; }
        }

        public virtual bool IsReadOnlyMode
        {
            get { return !IsCreateNewMode && !IsEditMode; }
        }

        private int IntParameter(string key)
        {
            int value;
            if (Parameters.TryGetValue(key, out string text) && int.TryParse(text, out value))
                return value;
            return 0;
        }

        public EnumViewLogicState Status
        {
            get { return _status; }
            protected set
            {
                if (_status == value) return;
                _status = value;
                OnPropertyChanged();
            }
        }

        public bool AsyncLoadingInProgress
        {
            get { return _asyncLoadingInProgress; }
            private set
            {
                if (_asyncLoadingInProgress == value) return;
                _asyncLoadingInProgress = value;
                OnPropertyChanged();
            }
        }

        public bool AsyncSavingInProgress
        {
            get { return _asyncSavingInProgress; }
            private set
            {
                if (_asyncSavingInProgress == value) return;
                _asyncSavingInProgress = value;
                OnPropertyChanged();
            }
        }

        public bool AsyncRefreshingInProgress
        {
            get { return _asyncRefreshingInProgress; }
            private set
            {
                if (_asyncRefreshingInProgress == value) return;
                _asyncRefreshingInProgress = value;
                OnPropertyChanged();
            }
        }

        public bool LongActionInProgress
        {
            get { return _longActionInProgress; }
            protected set
            {
                if (_longActionInProgress == value) return;
                _longActionInProgress = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Long actions

        protected void StartLongAction()
        {
            LongActionInProgress = true;
            EnableDisable();
        }

        protected void FinishLongAction()
        {
            LongActionInProgress = false;
            EnableDisable();
        }

        protected async Task LongActionAsync(Func<Task> action)
        {
            StartLongAction();
            try
            {
                await action();
            }
            finally
            {
                FinishLongAction();
            }
        }

        protected Task LongActionAsync(Action action)
        {
            StartLongAction();
            try
            {
                action();
            }
            finally
            {
                FinishLongAction();
            }
            return Task.CompletedTask;
        }

        #endregion

        #region Requests to the view

        /// <summary>
        /// Hands the request to the hosting view and completes when the view has dealt with it.
        /// Without a view (nothing set ViewActionRequested) the request stays unhandled.
        /// </summary>
        public async Task RequestViewAction(ViewRequestArgs args)
        {
            var handler = ViewActionRequested;
            if (handler != null)
                await handler(args);
        }

        /// <summary>
        /// Result of the box; 0 (no member) when no view showed it.
        /// </summary>
        public async Task<MessageResult> ShowMessageBoxAsync(string text, string caption = "", MessageButton button = MessageButton.Close)
        {
            var args = new MessageBoxRequestArgs(text, caption, button);
            await RequestViewAction(args);
            return args.Result;
        }

        public Task NavigateToAsync(string viewId, Dictionary<string, string> parameters = null)
        {
            return RequestViewAction(new NavigateToRequestArgs(viewId, parameters ?? new Dictionary<string, string>()));
        }

        public Task NavigateBackAsync()
        {
            return RequestViewAction(new NavigateBackRequestArgs());
        }

        /// <summary>
        /// Builds navigation parameters from key, value, key, value, ...; values are written
        /// invariantly, null as an empty string.
        /// </summary>
        public Dictionary<string, string> PrepareParams(params object[] keysAndValues)
        {
            if (keysAndValues.Length % 2 != 0)
                throw new ArgumentException("Expected pairs of key and value.", nameof(keysAndValues));

            var result = new Dictionary<string, string>();
            for (int i = 0; i < keysAndValues.Length; i += 2)
                result[Convert.ToString(keysAndValues[i], CultureInfo.InvariantCulture)] = Convert.ToString(keysAndValues[i + 1], CultureInfo.InvariantCulture);
            return result;
        }

        /// <summary>
        /// The picked file, or null when nothing was picked.
        /// </summary>
        public async Task<PickedFile> PickFileAsync(FileTypeEnum filetype, IEnumerable<string> fileextensions = null)
        {
            var args = new PickFileRequestArgs(filetype, fileextensions ?? Enumerable.Empty<string>());
            await RequestViewAction(args);
            if (args.Filecontent == null)
                return null;
            return new PickedFile(args.Filename, args.Filecontent);
        }

        /// <summary>
        /// The photo taken, or null.
        /// </summary>
        public async Task<Stream> CapturePhotoAsync()
        {
            var args = new CapturePhotoRequestArgs();
            await RequestViewAction(args);
            return args.PhotoContent;
        }

        /// <summary>
        /// Opens the file in the app the device has for it; the caller keeps and disposes the stream.
        /// </summary>
        public Task LaunchFileAsync(string filename, Stream filecontent)
        {
            return RequestViewAction(new LaunchFileRequestArgs(filename, filecontent));
        }

        #endregion

        #region Translation

        /// <summary>
        /// Looks up "&lt;ClassName&gt;_&lt;key&gt;" for this class and each base class in turn,
        /// then the key itself, else returns the default text.
        /// </summary>
        public string GetStringTranslation(string key, string defaultText)
        {
            var app = BelmerelApplicationBase.Current;
            if (app == null)
                return defaultText;

            for (Type t = GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                string name = t.Name;
                int tick = name.IndexOf('`');
                string text = app.GetStringTranslation((tick > 0 ? name.Substring(0, tick) : name) + "_" + key, null);
                if (text != null)
                    return text;
            }
            return app.GetStringTranslation(key, defaultText);
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
