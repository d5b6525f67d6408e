// Stand-in for the AndroidX packages (AppCompat dialogs, Fragment): fragment transactions are queued by Commit and
// run when the looper runs (or when the activity starts), moving each fragment through its life cycle.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context)
        {
        }
    }

    public partial class AlertDialog : AppCompatDialog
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
}

namespace AndroidX.Fragment.App
{
    /// <summary>An activity that hosts fragments: they follow its start/resume/pause/stop/destroy.</summary>
    public partial class FragmentActivity : Activity
    {
        FragmentManager _fragmentManager;

        public FragmentManager SupportFragmentManager
        {
            get { return _fragmentManager ?? (_fragmentManager = new FragmentManager(this)); }
        }

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.ExecutePendingTransactions();
            SupportFragmentManager.MoveTo(FragmentState.Started);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SupportFragmentManager.MoveTo(FragmentState.Resumed);
        }

        protected override void OnPause()
        {
            SupportFragmentManager.MoveTo(FragmentState.Started);
            base.OnPause();
        }

        protected override void OnStop()
        {
            SupportFragmentManager.MoveTo(FragmentState.Created);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.MoveTo(FragmentState.None);
            base.OnDestroy();
        }
    }

    internal enum FragmentState
    {
        None,
        Created,
        Started,
        Resumed,
    }

    public partial class Fragment : Java.Lang.Object
    {
        public Fragment()
        {
        }

        public FragmentActivity Activity { get; internal set; }

        public Context Context
        {
            get { return Activity; }
        }

        /// <summary>The view OnCreateView returned, while the fragment is added.</summary>
        public View View { get; internal set; }

        public bool IsAdded { get; internal set; }

        /// <summary>The container the fragment was added to.</summary>
        public int Id { get; internal set; }

        public Android.Content.Res.Resources Resources
        {
            get
            {
                // Android throws Java.Lang.IllegalStateException when the fragment is not
                // attached; this stub throws InvalidOperationException instead.
                if (Activity == null)
                    throw new InvalidOperationException("Fragment " + GetType().Name + " not attached to an activity.");
                return Activity.Resources;
            }
        }

        public FragmentManager FragmentManager
        {
            get { return Activity?.SupportFragmentManager; }
        }

        internal FragmentState State { get; set; }

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity _activity;
        readonly List<Fragment> _added = new List<Fragment>();
        readonly Queue<List<Action>> _pending = new Queue<List<Action>>();
        FragmentState _state = FragmentState.Created;

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        public Fragment FindFragmentById(int id)
        {
            return _added.LastOrDefault(f => f.Id == id);
        }

        internal void Enqueue(List<Action> operations)
        {
            lock (_pending)
                _pending.Enqueue(operations);
            AndroidHost.Post(() => ExecutePendingTransactions());
        }

        /// <summary>Runs the committed transactions now; true when there were any.</summary>
        public bool ExecutePendingTransactions()
        {
            bool any = false;
            while (true)
            {
                List<Action> operations;
                lock (_pending)
                {
                    if (_pending.Count == 0)
                        return any;
                    operations = _pending.Dequeue();
                }
                any = true;
                foreach (var op in operations)
                    op();
            }
        }

        internal void AddFragment(int containerViewId, Fragment fragment)
        {
            if (_activity.IsDestroyed)
                return;
            var container = containerViewId == 0 ? null : _activity.FindViewById(containerViewId) as ViewGroup;
            if (containerViewId != 0 && container == null)
                throw new ArgumentException(string.Format("No view found for id 0x{0:x} for fragment {1}", containerViewId, fragment.GetType().Name));
            fragment.Activity = _activity;
            fragment.Id = containerViewId;
            fragment.IsAdded = true;
            _added.Add(fragment);
            fragment.OnAttach(_activity);
            fragment.State = FragmentState.Created;
            fragment.OnCreate(null);
            var view = fragment.OnCreateView(LayoutInflater.From(_activity), container, null);
            fragment.View = view;
            if (view != null)
            {
                container?.AddView(view);
                fragment.OnViewCreated(view, null);
            }
            Move(fragment, _state);
        }

        internal void RemoveFragment(Fragment fragment)
        {
            if (!_added.Contains(fragment))
                return;
            Move(fragment, FragmentState.Created);
            if (fragment.View != null)
                (fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View);
            fragment.OnDestroyView();
            fragment.View = null;
            fragment.OnDestroy();
            fragment.OnDetach();
            fragment.State = FragmentState.None;
            fragment.IsAdded = false;
            _added.Remove(fragment);
            fragment.Activity = null;
        }

        internal void ReplaceFragments(int containerViewId, Fragment fragment)
        {
            foreach (var f in _added.Where(x => x.Id == containerViewId).ToList())
                RemoveFragment(f);
            AddFragment(containerViewId, fragment);
        }

        internal void MoveTo(FragmentState state)
        {
            _state = state;
            foreach (var f in _added.ToList())
            {
                if (state == FragmentState.None)
                    RemoveFragment(f);
                else
                    Move(f, state);
            }
        }

        static void Move(Fragment f, FragmentState target)
        {
            while (f.State < target)
            {
                f.State++;
                if (f.State == FragmentState.Started)
                    f.OnStart();
                else if (f.State == FragmentState.Resumed)
                    f.OnResume();
            }
            while (f.State > target && f.State > FragmentState.Created)
            {
                if (f.State == FragmentState.Resumed)
                    f.OnPause();
                else if (f.State == FragmentState.Started)
                    f.OnStop();
                f.State--;
            }
        }
    }

    /// <summary>Collects operations; Commit queues them to run when the looper runs.</summary>
    public partial class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        readonly List<Action> _operations = new List<Action>();
        bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            _operations.Add(() => _manager.AddFragment(containerViewId, fragment));
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            _operations.Add(() => _manager.ReplaceFragments(containerViewId, fragment));
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            _operations.Add(() => _manager.RemoveFragment(fragment));
            return this;
        }

        public int Commit()
        {
            if (_committed)
                throw new InvalidOperationException("commit already called");
            _committed = true;
            _manager.Enqueue(_operations);
            // Always returns 0, whereas Android returns a negative number for a transaction that
            // was not added to the back stack.
            return 0;
        }
    }
}
