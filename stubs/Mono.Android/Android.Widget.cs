// Stand-in for Android.Widget of Mono.Android: text and button widgets whose setters raise their events at once,
// adapters, list/grid/spinner views that render their rows through the adapter when the looper runs, layouts, Toast.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView : View
    {
        string _text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        /// <summary>Setting the text raises TextChanged before the setter returns, as Android's text watchers do.</summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(_text));
            }
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public abstract partial class CompoundButton : Button
    {
        bool _checked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        /// <summary>A change raises CheckedChange before the setter returns.</summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        /// <summary>A tap toggles the state, then raises Click.</summary>
        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            // Always returns true, whereas Android's CompoundButton returns whether a click
            // listener actually handled the tap.
            return true;
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public partial class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        /// <summary>A tap checks a radio button; it never unchecks it.</summary>
        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public partial class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context)
        {
        }
    }

    public partial class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }

        public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable)
        {
            Drawable = drawable;
        }

        public void SetImageBitmap(Android.Graphics.Bitmap bm)
        {
            Drawable = bm == null ? null : new Android.Graphics.Drawables.BitmapDrawable(Context?.Resources, bm);
        }
    }

    public partial class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }
    }

    public partial class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context)
        {
        }
    }

    public partial class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context)
        {
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        internal override int MeasureContentHeight()
        {
            if (Orientation == Orientation.Horizontal)
                return base.MeasureContentHeight();
            int sum = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                c.Measure(0, 0);
                sum += c.MeasuredHeight;
            }
            return sum;
        }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }
    }

    public partial interface IAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public partial interface IListAdapter : IAdapter
    {
    }

    public partial interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        /// <summary>Raised by NotifyDataSetChanged/Invalidated; the adapter views listen to it.</summary>
        internal event EventHandler DataSetChanged;

        public abstract int Count { get; }

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent);
        }

        public virtual void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void NotifyDataSetInvalidated()
        {
            // Android calls its observers' onInvalidated callback here, which is separate from
            // onChanged; this stub raises the same DataSetChanged event for both, so an adapter
            // view treats an invalidation exactly like a data change.
            DataSetChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Keeps a list of items; every change notifies the views. Its own rows are text views showing ToString().</summary>
    public partial class ArrayAdapter<T> : BaseAdapter
    {
        readonly List<T> _items = new List<T>();
        readonly object _lock = new object();

        public ArrayAdapter(Context context, int resource)
        {
            // The resource argument is ignored: rows are always bare TextViews built in GetView,
            // whereas Android inflates the given layout resource for each row.
            Context = context;
        }

        public Context Context { get; }

        public override int Count
        {
            get { lock (_lock) return _items.Count; }
        }

        public T GetItem(int position)
        {
            lock (_lock)
                return _items[position];
        }

        public int GetPosition(T item)
        {
            lock (_lock)
                return _items.IndexOf(item);
        }

        public void Add(T item)
        {
            lock (_lock)
                _items.Add(item);
            NotifyDataSetChanged();
        }

        public void Insert(T item, int index)
        {
            lock (_lock)
                _items.Insert(index, item);
            NotifyDataSetChanged();
        }

        public void Remove(T item)
        {
            lock (_lock)
                _items.Remove(item);
            NotifyDataSetChanged();
        }

        public void Clear()
        {
            lock (_lock)
                _items.Clear();
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var tv = convertView as TextView ?? new TextView(Context);
            tv.Text = GetItem(position)?.ToString() ?? string.Empty;
            return tv;
        }
    }

    /// <summary>Shows its adapter's rows: they are rendered (GetView) as its children when the looper runs after the
    /// adapter is set or its data change.</summary>
    public abstract partial class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        IAdapter _adapter;
        bool _layoutRequested;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected IAdapter RawAdapter
        {
            get { return _adapter; }
            set
            {
                if (_adapter is BaseAdapter oldAdapter)
                    oldAdapter.DataSetChanged -= Adapter_DataSetChanged;
                _adapter = value;
                if (_adapter is BaseAdapter newAdapter)
                    newAdapter.DataSetChanged += Adapter_DataSetChanged;
                OnAdapterChanged();
                RequestRowsLayout();
            }
        }

        public int Count
        {
            get { return _adapter?.Count ?? 0; }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>Raises ItemClick as a tap on a row does; false when nobody listens.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            var handler = ItemClick;
            if (handler == null)
                return false;
            handler(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        protected void RaiseItemSelected(int position)
        {
            // The id passed is the position itself, whereas Android passes the adapter's item id
            // for that position. The view is the child at that index.
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, position));
        }

        internal virtual void OnAdapterChanged()
        {
        }

        void Adapter_DataSetChanged(object sender, EventArgs e)
        {
            RequestRowsLayout();
        }

        void RequestRowsLayout()
        {
            lock (this)
            {
                if (_layoutRequested)
                    return;
                _layoutRequested = true;
            }
            Android.OS.Looper.MainLooper.Post(LayoutRows);
        }

        /// <summary>Renders every row through the adapter, reusing the row view that stood at that position.</summary>
        internal void LayoutRows()
        {
            lock (this)
                _layoutRequested = false;
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            var rows = new List<View>();
            var adapter = _adapter;
            // Every position in the adapter gets a child view, however many there are, whereas
            // Android's list views create only the rows that fit on screen and recycle them while
            // scrolling.
            for (int i = 0; adapter != null && i < adapter.Count; i++)
            {
                var row = adapter.GetView(i, i < old.Count ? old[i] : null, this);
                if (row != null && !rows.Contains(row))
                    rows.Add(row);
            }
            ReplaceChildren(rows);
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public partial class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public abstract partial class AbsListView : AdapterView
    {
        readonly HashSet<int> _checked = new HashSet<int>();

        protected AbsListView(Context context) : base(context)
        {
        }

        public bool IsItemChecked(int position)
        {
            return _checked.Contains(position);
        }

        public void SetItemChecked(int position, bool value)
        {
            // This stub has no choice mode. Any number of positions can be checked, and other
            // positions are never cleared. Android ignores this call in its default mode, where no
            // choice is allowed, and keeps a single checked row in single-choice mode.
            if (value)
                _checked.Add(position);
            else
                _checked.Remove(position);
        }

        internal override void OnAdapterChanged()
        {
            _checked.Clear();
        }
    }

    public partial class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter
        {
            get { return (IListAdapter)RawAdapter; }
            set { RawAdapter = value; }
        }

        public int DividerHeight { get; set; }

        /// <summary>Rows one under the other, with dividers between them.</summary>
        internal override int MeasureContentHeight()
        {
            int sum = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                c.Measure(0, 0);
                sum += c.MeasuredHeight;
            }
            return sum + Math.Max(0, ChildCount - 1) * DividerHeight;
        }
    }

    public partial class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter
        {
            get { return (IListAdapter)RawAdapter; }
            set { RawAdapter = value; }
        }
    }

    /// <summary>A drop-down choice: the selected position changes through SetSelection, which raises ItemSelected.</summary>
    public partial class Spinner : AdapterView
    {
        int _selected = InvalidPosition;

        public Spinner(Context context) : base(context)
        {
        }

        public ISpinnerAdapter Adapter
        {
            get { return (ISpinnerAdapter)RawAdapter; }
            set { RawAdapter = value; }
        }

        public int SelectedItemPosition
        {
            get { return _selected < Count ? _selected : (Count > 0 ? 0 : InvalidPosition); }
        }

        public void SetSelection(int position)
        {
            if (position < 0 || position >= Count || position == _selected)
                return;
            _selected = position;
            // The listener is called synchronously here. Android reports a selection change
            // through its layout pass instead.
            RaiseItemSelected(position);
        }

        internal override void OnAdapterChanged()
        {
            // The initial selection of 0 is set silently, without raising ItemSelected. Android
            // reports the initial selection to the listener once the spinner lays out its adapter.
            _selected = Count > 0 ? 0 : InvalidPosition;
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>Showing a toast records its text for the host (AndroidHost.Toasts).</summary>
    public partial class Toast : Java.Lang.Object
    {
        Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }

        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        public void Show()
        {
            lock (Android.App.AndroidHost.Toasts)
                Android.App.AndroidHost.Toasts.Add(Text);
        }
    }
}
