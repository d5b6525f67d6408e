// Stand-in for Android.App of Mono.Android: the application context, activities (their life cycle is run by
// AndroidHost's activity stack), dialogs (shown ones are listed on AndroidHost.Dialogs) and alert dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }

        /// <summary>The activity leaves the stack as soon as another one is started over it.</summary>
        public bool NoHistory { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }
    }

    public partial class Application : Context
    {
        static Context _context;

        /// <summary>The process's application context.</summary>
        public static Context Context
        {
            get { return _context ?? (_context = new Application()); }
        }
    }

    public partial class Activity : Context
    {
        Window _window;

        public Activity()
        {
        }

        public Intent Intent { get; set; }

        public Window Window
        {
            get { return _window ?? (_window = new Window(this)); }
        }

        public LayoutInflater LayoutInflater
        {
            get { return LayoutInflater.From(this); }
        }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        internal ActivityState State { get; set; }

        /// <summary>The activity that started this one for a result, and its request code.</summary>
        internal Activity ResultTo { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal Result ResultCode { get; private set; } = Result.Canceled;

        internal Intent ResultData { get; private set; }

        public virtual void SetContentView(int layoutResID)
        {
            Window.SetContentView(LayoutInflater.Inflate(layoutResID, null));
        }

        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        public View FindViewById(int id)
        {
            return Window.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            // This always returns true and changes nothing; Android applies the feature to the
            // window and throws if content has already been set.
            return true;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>The back key: finishes the activity unless overridden.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>Starts the intent's activity, or hands an implicit intent (camera, picker, viewer, mail) to the host;
        /// the result comes back through OnActivityResult with this request code.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidHost.StartActivity(this, intent, requestCode);
        }

        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            AndroidHost.Finish(this);
        }

        /// <summary>Finishes this activity and all below it.</summary>
        public void FinishAffinity()
        {
            AndroidHost.FinishAffinity();
        }

        public Permission CheckSelfPermission(string permission)
        {
            return AndroidHost.IsPermissionGranted(permission) ? Permission.Granted : Permission.Denied;
        }

        /// <summary>Asks for the permissions; OnRequestPermissionsResult follows when the looper runs.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            AndroidHost.RequestPermissions(this, permissions, requestCode);
        }

        /// <summary>Runs the action now on the looper thread, else posts it to the looper.</summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                AndroidHost.Post(action);
        }

        internal void PerformCreate()
        {
            State = ActivityState.Created;
            // This always passes a null bundle, whereas Android passes the saved state when an
            // activity is recreated.
            OnCreate(null);
        }

        internal void PerformRestart()
        {
            OnRestart();
        }

        internal void PerformStart()
        {
            State = ActivityState.Started;
            OnStart();
        }

        internal void PerformResume()
        {
            State = ActivityState.Resumed;
            OnResume();
        }

        internal void PerformPause()
        {
            State = ActivityState.Started;
            OnPause();
        }

        internal void PerformStop()
        {
            State = ActivityState.Stopped;
            OnStop();
        }

        internal void PerformDestroy()
        {
            State = ActivityState.Destroyed;
            IsDestroyed = true;
            OnDestroy();
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }
    }

    internal enum ActivityState
    {
        None,
        Created,
        Started,
        Resumed,
        Stopped,
        Destroyed,
    }

    /// <summary>Show lists the dialog on AndroidHost.Dialogs and runs OnCreate (the first time) and OnStart; Dismiss removes it
    /// and runs OnStop.</summary>
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        IDialogInterfaceOnCancelListener _cancelListener;
        bool _created;

        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        public Context Context { get; }

        public Window Window { get; }

        public bool IsShowing { get; private set; }

        /// <summary>Whether the back key cancels the dialog.</summary>
        public bool Cancelable { get; private set; } = true;

        public bool RequestWindowFeature(int featureId)
        {
            // This always returns true and changes nothing, unlike Android's Dialog, which reports
            // whether the feature was applied.
            return true;
        }

        public virtual void SetContentView(int layoutResID)
        {
            Window.SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));
        }

        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        public View FindViewById(int id)
        {
            return Window.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener)
        {
            _cancelListener = listener;
        }

        public void Show()
        {
            if (IsShowing)
                return;
            if (!_created)
            {
                _created = true;
                OnCreate(null);
            }
            IsShowing = true;
            AndroidHost.AddDialog(this);
            OnStart();
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            AndroidHost.RemoveDialog(this);
            OnStop();
        }

        /// <summary>Tells the cancel listener, then dismisses.</summary>
        public void Cancel()
        {
            _cancelListener?.OnCancel(this);
            Dismiss();
        }

        /// <summary>Runs once, at the first Show, before OnStart.</summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }
    }

    public partial class AlertDialog : Dialog
    {
        internal AlertDialog(Context context) : base(context)
        {
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly AlertContent _content = new AlertContent();
            readonly Context _context;

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetTitle(string title)
            {
                _content.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _content.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _content.SetButton(DialogButtonType.Positive, text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _content.SetButton(DialogButtonType.Negative, text, handler);
                return this;
            }

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _content.SetButton(DialogButtonType.Neutral, text, handler);
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _content.Cancelable = cancelable;
                return this;
            }

            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener onCancelListener)
            {
                _content.CancelListener = onCancelListener;
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                _content.ApplyTo(dialog);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>What an alert builder collects, laid out as views: title and message texts, then the buttons
    /// (ids android.R.id.button1/2/3); a button runs its handler and dismisses the dialog.</summary>
    internal sealed class AlertContent
    {
        readonly SortedDictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons =
            new SortedDictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>(Comparer<DialogButtonType>.Create((a, b) => b.CompareTo(a)));

        public string Title { get; set; }

        public string Message { get; set; }

        public bool Cancelable { get; set; } = true;

        public IDialogInterfaceOnCancelListener CancelListener { get; set; }

        public void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            _buttons[which] = (text, handler);
        }

        public void ApplyTo(Dialog dialog)
        {
            var context = dialog.Context;
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            if (!string.IsNullOrEmpty(Title))
                root.AddView(new TextView(context) { Text = Title });
            if (!string.IsNullOrEmpty(Message))
                root.AddView(new TextView(context) { Id = Android.Resource.Id.Message, Text = Message });
            foreach (var b in _buttons)
            {
                var which = b.Key;
                var handler = b.Value.Handler;
                var button = new Button(context) { Id = Android.Resource.Id.Button1 + (-1 - (int)which), Text = b.Value.Text };
                button.Click += (s, e) =>
                {
                    handler?.Invoke(dialog, new DialogClickEventArgs(which));
                    dialog.Dismiss();
                };
                root.AddView(button);
            }
            dialog.SetContentView(root);
            dialog.SetCancelable(Cancelable);
            dialog.SetOnCancelListener(CancelListener);
        }
    }
}

namespace Android.Content
{
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(DialogButtonType which)
        {
            Which = which;
        }

        public DialogButtonType Which { get; }
    }
}

namespace Android
{
    public sealed partial class Resource
    {
        public static partial class Id
        {
            public const int Message = 16908299;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
        }
    }
}
