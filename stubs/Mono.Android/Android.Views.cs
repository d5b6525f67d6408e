// Stand-in for Android.Views of Mono.Android: a view tree of plain objects (properties, synchronous events),
// windows, the layout inflater (reads the app's layout XML) and the window manager's display.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        FillHorizontal = 7,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
        FillVertical = 112,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }

    public partial interface IViewParent : Android.Runtime.IJavaObject
    {
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        /// <summary>Height in dp of a leaf view with no height of its own (one text line with its padding).</summary>
        internal const int DefaultLeafHeightDp = 48;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public IViewParent Parent { get; internal set; }

        public bool Enabled { get; set; } = true;

        public ViewStates Visibility { get; set; } = ViewStates.Visible;

        /// <summary>True when this view and all its parents are visible.</summary>
        public bool IsShown
        {
            // Unlike Android, a visible view with no parent counts as shown here, whereas
            // Android's isShown gives false for a view that is not attached to a window.
            get { return Visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown); }
        }

        public event EventHandler Click;

        internal bool HasClickListener
        {
            get { return Click != null; }
        }

        /// <summary>True when a tap stops at this view: it has a click listener or is a button or text field.</summary>
        internal bool TakesTap
        {
            get { return HasClickListener || this is Android.Widget.Button || this is Android.Widget.EditText; }
        }

        /// <summary>Raises Click as a tap does; false when nobody listens.</summary>
        public virtual bool PerformClick()
        {
            var handler = Click;
            if (handler == null)
                return false;
            handler(this, EventArgs.Empty);
            return true;
        }

        public bool Focusable { get; set; }

        static WeakReference<View> _focused = new WeakReference<View>(null);

        /// <summary>True for the one view that has the input focus.</summary>
        public bool HasFocus
        {
            get { return _focused.TryGetTarget(out var f) && f == this; }
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        /// <summary>Moves the input focus here: the view that had it gets FocusChange(false), this one FocusChange(true).</summary>
        public bool RequestFocus()
        {
            // Focus moves here even when Focusable is false or the view is disabled or hidden,
            // whereas Android's requestFocus returns false in those cases.
            if (HasFocus)
                return true;
            _focused.TryGetTarget(out var previous);
            _focused = new WeakReference<View>(this);
            previous?.FocusChange?.Invoke(previous, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public event EventHandler<TouchEventArgs> Touch;

        internal bool HasTouchListener
        {
            get { return Touch != null; }
        }

        /// <summary>Hands a touch at (x, y) in view pixels to the Touch handlers; true when one handled it.</summary>
        public bool DispatchTouch(float x, float y)
        {
            var args = new TouchEventArgs(true, new MotionEvent(x, y));
            if (Touch == null)
                return false;
            Touch(this, args);
            return args.Handled;
        }

        IOnLongClickListener _longClickListener;

        public event EventHandler<LongClickEventArgs> LongClick;

        public void SetOnLongClickListener(IOnLongClickListener l)
        {
            _longClickListener = l;
        }

        /// <summary>A long press: the listener, else the LongClick handlers; true when handled.</summary>
        public bool PerformLongClick()
        {
            if (_longClickListener != null)
                return _longClickListener.OnLongClick(this);
            var args = new LongClickEventArgs(true);
            if (LongClick == null)
                return false;
            LongClick(this, args);
            return args.Handled;
        }

        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;

        /// <summary>Raised for a view and everything under it when it leaves the view tree.</summary>
        internal virtual void DispatchDetachedFromWindow()
        {
            if (HasFocus)
                _focused = new WeakReference<View>(null);
            ViewDetachedFromWindow?.Invoke(this, new ViewDetachedFromWindowEventArgs(this));
        }

        public partial interface IOnLongClickListener : Android.Runtime.IJavaObject
        {
            bool OnLongClick(View v);
        }

        public partial class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public partial class ViewDetachedFromWindowEventArgs : EventArgs
        {
            public ViewDetachedFromWindowEventArgs(View detachedView)
            {
                DetachedView = detachedView;
            }

            public View DetachedView { get; }
        }

        public Android.Graphics.Drawables.Drawable Background { get; set; }

        public void SetBackgroundColor(Android.Graphics.Color color)
        {
            Background = new Android.Graphics.Drawables.ColorDrawable(color);
        }

        /// <summary>The size given by the last Layout call (0 before).</summary>
        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>Places the view: sets Width/Height and runs OnLayout.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            bool changed = Width != r - l || Height != b - t;
            Width = r - l;
            Height = b - t;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>The stand-in has no drawing surface: nothing calls it.</summary>
        protected virtual void OnDraw(Android.Graphics.Canvas canvas)
        {
        }

        /// <summary>Asks for a redraw; without a drawing surface there is nothing to redo.</summary>
        public void Invalidate()
        {
        }

        public int PaddingTop { get; private set; }

        public int PaddingBottom { get; private set; }

        /// <summary>
        /// Left and right are dropped, so only top and bottom padding exist here, unlike Android,
        /// which keeps all four.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingTop = top;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// A new view already has MatchParent by WrapContent parameters here, whereas on Android
        /// LayoutParameters stays null until a parent or a caller sets it.
        /// </summary>
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public int MeasuredHeight { get; private set; }

        /// <summary>Measures the height: a fixed layout height, else the content's (children, or one line for a leaf).</summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Both measure specs are ignored and only a height is measured, whereas Android fits
            // the size to the specs and also measures a width.
            if (Visibility == ViewStates.Gone)
                MeasuredHeight = 0;
            else if (LayoutParameters != null && LayoutParameters.Height >= 0)
                MeasuredHeight = LayoutParameters.Height;
            else
                MeasuredHeight = PaddingTop + PaddingBottom + MeasureContentHeight();
        }

        internal virtual int MeasureContentHeight()
        {
            return (int)Math.Round(DefaultLeafHeightDp * Android.App.AndroidHost.Screen.Density);
        }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return id == Id && id != NoId ? this : null;
        }
    }

    public partial class ViewGroup : View, IViewParent
    {
        readonly List<View> _children = new List<View>();

        /// <summary>
        /// Android's ViewGroup is abstract and leaves measuring to each subclass; here it can be
        /// created directly and measures like a frame.
        /// </summary>
        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public void AddView(View child)
        {
            AddView(child, -1);
        }

        public void AddView(View child, int index)
        {
            // This throws an InvalidOperationException, whereas Android throws
            // IllegalStateException, which Mono.Android surfaces as
            // Java.Lang.IllegalStateException, with this message.
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
            // An index past the end appends here, whereas Android throws IndexOutOfBoundsException
            // for it and only a negative index means append.
            if (index < 0 || index > _children.Count)
                _children.Add(child);
            else
                _children.Insert(index, child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                view.Parent = null;
                // ViewDetachedFromWindow fires here even for a view that was never in a window,
                // whereas Android raises it only for views that were attached.
                view.DispatchDetachedFromWindow();
            }
        }

        public void RemoveAllViews()
        {
            var removed = _children.ToList();
            _children.Clear();
            foreach (var c in removed)
            {
                c.Parent = null;
                c.DispatchDetachedFromWindow();
            }
        }

        /// <summary>Puts these views in place of the children; only those that are not among them leave the tree.</summary>
        internal void ReplaceChildren(List<View> views)
        {
            var removed = _children.Except(views).ToList();
            _children.Clear();
            foreach (var v in views)
            {
                (v.Parent as ViewGroup)?._children.Remove(v);
                v.Parent = this;
                _children.Add(v);
            }
            foreach (var c in removed)
            {
                c.Parent = null;
                c.DispatchDetachedFromWindow();
            }
        }

        internal override void DispatchDetachedFromWindow()
        {
            base.DispatchDetachedFromWindow();
            foreach (var c in _children.ToList())
                c.DispatchDetachedFromWindow();
        }

        internal override View FindViewTraversal(int id)
        {
            var self = base.FindViewTraversal(id);
            if (self != null)
                return self;
            foreach (var c in _children.ToList())
            {
                var found = c.FindViewTraversal(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Children overlap (frame-like): the tallest visible child.</summary>
        internal override int MeasureContentHeight()
        {
            int max = 0;
            foreach (var c in _children)
            {
                c.Measure(0, 0);
                max = Math.Max(max, c.MeasuredHeight);
            }
            return max;
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    /// <summary>A touch position in view pixels.</summary>
    public partial class MotionEvent : Java.Lang.Object
    {
        readonly float _x, _y;

        internal MotionEvent(float x, float y)
        {
            _x = x;
            _y = y;
        }

        public float GetX()
        {
            return _x;
        }

        public float GetY()
        {
            return _y;
        }
    }

    public partial class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>Builds a view tree from the app's layout XML (Resources/layout/NAME.xml): an element names the view
    /// class (short Android name or full class name), android:id="@+id/NAME" gives Resource.Id.NAME.</summary>
    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly string[] ShortNameNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };

        internal LayoutInflater(Context context)
        {
            Context = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public Context Context { get; }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = Android.App.AndroidHost.ResourceIndex.GetName("layout", resource);
            if (name == null)
                throw new Android.Content.Res.Resources.NotFoundException("Layout resource ID #0x" + resource.ToString("x"));
            var path = Path.Combine(Android.App.AndroidHost.ResourceFolder ?? string.Empty, "layout", name + ".xml");
            if (!File.Exists(path))
                throw new Android.Content.Res.Resources.NotFoundException("No layout file for " + name + ": " + path);
            // The root element's layout_width and layout_height are applied even when root is
            // null, whereas Android ignores them when there is no root to build layout params
            // from.
            var view = Build(XDocument.Load(path).Root, name);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Build(XElement element, string layoutName)
        {
            var type = FindViewType(element.Name.LocalName);
            if (type == null)
                throw new InflateException(string.Format("Layout {0}: no view class {1}.", layoutName, element.Name.LocalName));
            View view;
            try
            {
                view = (View)Activator.CreateInstance(type, Context);
            }
            catch (Exception exception)
            {
                throw new InflateException(string.Format("Layout {0}: cannot create {1}.", layoutName, type.FullName), exception);
            }
            foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == AndroidNs))
                ApplyAttribute(view, attribute.Name.LocalName, attribute.Value);
            foreach (var child in element.Elements())
            {
                if (!(view is ViewGroup group))
                    throw new InflateException(string.Format("Layout {0}: {1} cannot hold child views.", layoutName, element.Name.LocalName));
                group.AddView(Build(child, layoutName));
            }
            return view;
        }

        static Type FindViewType(string name)
        {
            var standin = typeof(View).Assembly;
            if (name.IndexOf('.') < 0)
                return ShortNameNamespaces.Select(ns => standin.GetType(ns + "." + name)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
            // A class of a library the app has not touched yet: its assembly is loaded first.
            return FindLoadedViewType(name) ?? (LoadReferencedAssemblies() ? FindLoadedViewType(name) : null);
        }

        static Type FindLoadedViewType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var t = types.FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(x));
                if (t != null)
                    return t;
            }
            return null;
        }

        /// <summary>Loads every assembly the loaded ones reference; true when one was new.</summary>
        static bool LoadReferencedAssemblies()
        {
            bool any = false;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (pending.Count > 0)
            {
                foreach (var reference in pending.Dequeue().GetReferencedAssemblies())
                {
                    if (!loaded.Add(reference.Name))
                        continue;
                    try
                    {
                        pending.Enqueue(Assembly.Load(reference));
                        any = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return any;
        }

        static void ApplyAttribute(View view, string name, string value)
        {
            var index = Android.App.AndroidHost.ResourceIndex;
            // Only these android: attributes take effect here; every other one, such as
            // paddingLeft, paddingRight, gravity or margins, is ignored without an error.
            switch (name)
            {
                case "id":
                    view.Id = index.GetIdByReference(value);
                    break;
                case "text":
                    if (view is Android.Widget.TextView tv)
                        tv.Text = index.ResolveText(value);
                    break;
                case "visibility":
                    view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                    break;
                case "enabled":
                    view.Enabled = value != "false";
                    break;
                case "checked":
                    if (view is Android.Widget.CompoundButton cb)
                        cb.Checked = value == "true";
                    break;
                case "orientation":
                    if (view is Android.Widget.LinearLayout ll)
                        ll.Orientation = value == "vertical" ? Android.Widget.Orientation.Vertical : Android.Widget.Orientation.Horizontal;
                    break;
                case "layout_width":
                    view.LayoutParameters.Width = ParseSize(value);
                    break;
                case "layout_height":
                    view.LayoutParameters.Height = ParseSize(value);
                    break;
                case "padding":
                    view.SetPadding(0, ParseSize(value), 0, ParseSize(value));
                    break;
                case "paddingTop":
                    view.SetPadding(0, ParseSize(value), 0, view.PaddingBottom);
                    break;
                case "paddingBottom":
                    view.SetPadding(0, view.PaddingTop, 0, ParseSize(value));
                    break;
                case "dividerHeight":
                    if (view is Android.Widget.ListView lv)
                        lv.DividerHeight = ParseSize(value);
                    break;
            }
        }

        /// <summary>match_parent/fill_parent, wrap_content, or a size in dp/sp/px, in pixels.</summary>
        static int ParseSize(string value)
        {
            if (value == "match_parent" || value == "fill_parent")
                return ViewGroup.LayoutParams.MatchParent;
            if (value == "wrap_content")
                return ViewGroup.LayoutParams.WrapContent;
            var density = Android.App.AndroidHost.Screen.Density;
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            if (!float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var n))
                return ViewGroup.LayoutParams.WrapContent;
            // Every unit but px is multiplied by Density, so sp ignores ScaledDensity and pt, in
            // and mm are read as dp, unlike Android. For example, "16sp" at Density 2 gives 32.
            return value.EndsWith("px") ? (int)n : (int)Math.Round(n * density);
        }
    }

    /// <summary>An activity's or dialog's window; its DecorView holds the content view.</summary>
    public partial class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            DecorView = new Android.Widget.FrameLayout(context);
        }

        public View DecorView { get; }

        public Android.Graphics.Drawables.Drawable BackgroundDrawable { get; private set; }

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable)
        {
            BackgroundDrawable = drawable;
        }

        public void SetContentView(View view)
        {
            var decor = (ViewGroup)DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }

        public View FindViewById(int id)
        {
            return DecorView.FindViewById(id);
        }
    }

    public partial interface IWindowManager : Android.Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed partial class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    /// <summary>The screen the host chose (AndroidHost.SetScreen / Rotation).</summary>
    public partial class Display : Java.Lang.Object
    {
        internal Display()
        {
        }

        public SurfaceOrientation Rotation
        {
            get { return Android.App.AndroidHost.Rotation; }
        }

        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            outMetrics.CopyFrom(Android.App.AndroidHost.Screen);
        }
    }
}

namespace Android.Text
{
    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
