/*
 * Keeps two lists for one screen. The first holds command bindings on buttons and clickable views.
 * The second holds updaters that tie a view property to a property path of a data object. Each
 * Setup method checks its own arguments and then takes one of two routes: it builds a command
 * binding at once and passes it to AddBinding, or it passes a factory lambda to AddUpdater, which
 * wraps it in a BindingUpdater for the view. Both helpers dispose the entry they replace before
 * adding the new one, and RemoveBindings disposes whatever it takes out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
    /// <summary>
    /// The bindings of one activity or fragment and the Setup*Binding family that creates them,
    /// with the rules DialogBase keeps for its own: a binding on a data object is keyed by (view,
    /// data object, property path) and replaces an earlier one with the same key; a button or
    /// click binding replaces the earlier one of its kind on that view. ActivityBase and
    /// FragmentBase hand their Setup*Binding calls to it.
    /// </summary>
    public class ViewBindings
    {
        /// <summary>
        /// Held as a delegate and called inside the list, grid and spinner factories, so the
        /// context is read when such a factory runs, not when the Setup call is made.
        /// </summary>
        readonly Func<Context> _context;

        public ViewBindings(Func<Context> context)
        {
            _context = context;
        }

        /// <summary>
        /// Command bindings from SetupButtonBinding and SetupClickBinding; the list is public, and
        /// an entry removed from it directly is not disposed by this class.
        /// </summary>
        public List<IBinding> Bindings { get; } = new List<IBinding>();

        /// <summary>
        /// Data-object bindings, at most one BindingUpdater per (view, data object, property path)
        /// as long as entries are added through AddUpdater.
        /// </summary>
        public List<IBindingUpdater> BindingUpdaters { get; } = new List<IBindingUpdater>();

        /// <summary>
        /// A null view removes and disposes everything; otherwise only what is bound to that view.
        /// </summary>
        public void RemoveBindings(View view)
        {
            // ToList takes a snapshot, so removing from Bindings inside the loop does not change
            // the sequence being enumerated, which would throw.
            foreach (var x in Bindings.Where(x => view == null || x.View == view).ToList())
            {
                Bindings.Remove(x);
                x.Dispose();
            }
            // Same pass for the updaters; with a null view both lists end empty.
            foreach (var x in BindingUpdaters.Where(x => view == null || x.View == view).ToList())
            {
                BindingUpdaters.Remove(x);
                x.Dispose();
            }
        }

        /// <summary>
        /// sameView is tested only against entries of type TBinding. A ButtonBinding and a
        /// ClickBinding on the same view are kept side by side, and so are a ButtonBinding and a
        /// ButtonBinding&lt;int&gt;. The caller has already constructed binding before the null
        /// check here runs.
        /// </summary>
        void AddBinding<TBinding>(View view, TBinding binding, Func<TBinding, bool> sameView) where TBinding : class, IBinding
        {
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            // Since every add goes through this replace step, there is at most one entry per type
            // and view, so taking the first match is enough.
            var existing = Bindings.OfType<TBinding>().FirstOrDefault(sameView);
            if (existing != null)
            {
                // The old binding is removed and disposed before the new one is added: after
                // SetupClickBinding(v, a) and then SetupClickBinding(v, b), only the binding for b
                // remains.
                Bindings.Remove(existing);
                existing.Dispose();
            }
            Bindings.Add(binding);
        }

        /// <summary>
        /// dataObjectRequired is false only for list, grid and spinner bindings; every other caller
        /// must supply a data object.
        /// </summary>
        void AddUpdater<TView>(TView view, object dataObject, string propertyPath, Func<TView, object, string, BindingBase> bindingFactory, bool dataObjectRequired = true)
            where TView : View
        {
            // The view is checked first, so when both view and data object are null the error is
            // about the view.
            if (view == null)
                throw new ArgumentNullException("'view' must be non-null.");
            if (dataObject == null && dataObjectRequired)
                throw new ArgumentNullException("'dataObject' must be non-null.");
            // The key ignores the kind of binding. SetupCheckBoxBinding followed by
            // SetupSetterBinding with the same view, data object and path leaves only the setter
            // binding. A null data object is a key value like any other.
            var existing = BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (existing != null)
            {
                BindingUpdaters.Remove(existing);
                existing.Dispose();
            }
            // Only the factory is handed over; the binding itself is created from it by
            // BindingUpdater, not here.
            BindingUpdaters.Add(new BindingUpdater<TView>(view, dataObject, propertyPath, bindingFactory));
        }

        public void SetupButtonBinding(Button btn, PageCommand cmd, bool suppressEnabledControl)
        {
            // cmd is checked before any binding is built; suppressEnabledControl goes to
            // ButtonBinding unchanged.
            if (cmd == null) throw new ArgumentNullException("'cmd' must be non-null.");
            AddBinding(btn, new ButtonBinding(btn, cmd, suppressEnabledControl), (ButtonBinding x) => x.Button == btn);
        }

        public void SetupButtonBinding<T0>(Button btn, PageCommand<T0> cmd, Func<T0> cmdParamDelegate, bool suppressEnabledControl)
        {
            if (cmd == null) throw new ArgumentNullException("'cmd' must be non-null.");
            // cmdParamDelegate is handed over uncalled, so the command parameter is not fixed at
            // setup time.
            AddBinding(btn, new ButtonBinding<T0>(btn, cmd, cmdParamDelegate, suppressEnabledControl), (ButtonBinding<T0> x) => x.Button == btn);
        }

        public void SetupClickBinding(View v, PageCommand cmd)
        {
            if (cmd == null) throw new ArgumentNullException("'cmd' must be non-null.");
            AddBinding(v, new ClickBinding(v, cmd), (ClickBinding x) => x.View == v);
        }

        public void SetupClickBinding<T0>(View v, PageCommand<T0> cmd, T0 cmdparam)
        {
            if (cmd == null) throw new ArgumentNullException("'cmd' must be non-null.");
            // Unlike the button overload, the command parameter here is a value fixed when the
            // binding is set up.
            AddBinding(v, new ClickBinding<T0>(v, cmd, cmdparam), (ClickBinding<T0> x) => x.View == v);
        }

        public void SetupRadioButtonBinding(RadioButton btn, INotifyPropertyChanged dataObject, string propertyPath)
        {
            AddUpdater(btn, dataObject, propertyPath, (v, o, p) => new RadioButtonBinding(v, o, p));
        }

        public void SetupToggleButtonBinding(ToggleButton view, INotifyPropertyChanged dataObject, string propertyPath)
        {
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new ToggleButtonBinding(v, o, p));
        }

        public void SetupToggleButtonBinding<T0>(ToggleButton view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter)
        {
            // The converter is checked before AddUpdater, so a missing converter fails even with a
            // valid view and data object; the CheckBox, Switch, EditText and TextView overloads do
            // the same.
            if (converter == null) throw new ArgumentNullException("'converter' must be non-null.");
            // converterParameter is passed on unchanged; the converter maps the T0 source value to
            // the bool the toggle shows.
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new ToggleButtonBinding<T0>(v, o, p, converter, converterParameter));
        }

        public void SetupCheckBoxBinding(CheckBox view, INotifyPropertyChanged dataObject, string propertyPath)
        {
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new CheckBoxBinding(v, o, p));
        }

        public void SetupCheckBoxBinding<T0>(CheckBox view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter)
        {
            if (converter == null) throw new ArgumentNullException("'converter' must be non-null.");
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new CheckBoxBinding<T0>(v, o, p, converter, converterParameter));
        }

        public void SetupSwitchBinding(Switch view, INotifyPropertyChanged dataObject, string propertyPath)
        {
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new SwitchBinding(v, o, p));
        }

        public void SetupSwitchBinding<T0>(Switch view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter)
        {
            if (converter == null) throw new ArgumentNullException("'converter' must be non-null.");
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new SwitchBinding<T0>(v, o, p, converter, converterParameter));
        }

        /// <summary>
        /// Without a data object the list only shows the collection; its clicks write nothing.
        /// </summary>
        public void SetupListViewBinding<T0>(ListView lv, IEnumerable<T0> collection, Func<T0, int, IEnumerable<T0>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool autoResize)
        {
            if (collection == null) throw new ArgumentNullException("'collection' must be non-null.");
            // false as the last argument makes dataObject optional; with a null data object the
            // key is (lv, null, path).
            AddUpdater(lv, dataObject, selectedItemPropertyPath, (v, o, p) => new ListViewBinding<T0>(_context(), v, collection, renderItemDelegate, o, p, autoResize), false);
        }

        public void SetupGridViewBinding<TItem>(GridView gv, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject, string selectedItemPropertyPath)
        {
            if (collection == null) throw new ArgumentNullException("'collection' must be non-null.");
            // Same optional data object as the list view, with the context fetched when this
            // factory runs.
            AddUpdater(gv, dataObject, selectedItemPropertyPath, (v, o, p) => new GridViewBinding<TItem>(_context(), v, collection, renderItemDelegate, o, p), false);
        }

        public void SetupGridViewBinding<TItem, TValue>(GridView gv, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject, string selectedItemPropertyPath, Func<TItem, TValue> valueSelector)
        {
            if (collection == null) throw new ArgumentNullException("'collection' must be non-null.");
            AddUpdater(gv, dataObject, selectedItemPropertyPath, (v, o, p) => new GridViewBinding<TItem, TValue>(_context(), v, collection, renderItemDelegate, o, p, valueSelector), false);
        }

        public void SetupSpinnerBinding<TItem>(Spinner spinner, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            if (collection == null) throw new ArgumentNullException("'collection' must be non-null.");
            // insertNullItem is passed to SpinnerBinding unchanged.
            AddUpdater(spinner, dataObject, selectedItemPropertyPath, (s, o, p) => new SpinnerBinding<TItem>(_context(), s, collection, renderItemDelegate, o, p, insertNullItem), false);
        }

        public void SetupSpinnerBinding<TItem, TValue>(Spinner spinner, IEnumerable<TItem> collection, Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
            INotifyPropertyChanged dataObject, string selectedItemPropertyPath, Func<TItem, TValue> valueSelector, bool insertNullItem)
        {
            if (collection == null) throw new ArgumentNullException("'collection' must be non-null.");
            AddUpdater(spinner, dataObject, selectedItemPropertyPath, (s, o, p) => new SpinnerBinding<TItem, TValue>(_context(), s, collection, renderItemDelegate, o, p, valueSelector, insertNullItem), false);
        }

        public void SetupEditTextBinding(EditText et, INotifyPropertyChanged dataObject, string propertyPath)
        {
            AddUpdater(et, dataObject, propertyPath, (v, o, p) => new EditTextBinding(v, o, p));
        }

        public void SetupEditTextBinding<TSource>(EditText et, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<TSource, string> converter, object converterParameter)
        {
            if (converter == null) throw new ArgumentNullException("'converter' must be non-null.");
            AddUpdater(et, dataObject, propertyPath, (v, o, p) => new EditTextBinding<TSource>(v, o, p, converter, converterParameter));
        }

        public void SetupTextViewBinding(TextView view, INotifyPropertyChanged dataObject, string propertyPath)
        {
            // GenericBinding takes the source (data object and path) first, then the target view
            // and the name of its property, here "Text".
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new GenericBinding(o, p, v, "Text"));
        }

        public void SetupTextViewBinding<T0>(TextView view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, string> converter, object parameter)
        {
            if (converter == null) throw new ArgumentNullException("'converter' must be non-null.");
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new GenericBinding<T0, string>(o, p, v, "Text", converter, parameter));
        }

        /// <summary>
        /// revert shows the view when the value is false.
        /// </summary>
        public void SetupViewVisibilityBinding(View view, INotifyPropertyChanged dataObject, string propertyPath, bool revert)
        {
            // revert travels as the converter parameter of BoolToVisibilityConverter, and the
            // binding writes the view's Visibility property.
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new GenericBinding<bool, ViewStates>(o, p, v, "Visibility", new BoolToVisibilityConverter(), revert));
        }

        /// <summary>
        /// The view takes visibleState while the value differs from default(TSource) (for a bool:
        /// is true), else hiddenState.
        /// </summary>
        public void SetupViewVisibilityBinding<TSource>(View view, INotifyPropertyChanged dataObject, string propertyPath, ViewStates visibleState, ViewStates hiddenState)
        {
            // For an int source, 0 equals default(int) and gives hiddenState, while 3 gives
            // visibleState; for a string, null is hidden and "abc" is visible. No dispose callback
            // is passed.
            SetupSetterBinding<TSource, View>(view, dataObject, propertyPath,
                (value, v) => v.Visibility = EqualityComparer<TSource>.Default.Equals(value, default(TSource)) ? hiddenState : visibleState, null);
        }

        /// <summary>
        /// invert enables the view while the value is false.
        /// </summary>
        public void SetupViewEnabledBinding(View view, INotifyPropertyChanged dataObject, string propertyPath, bool invert)
        {
            // Both branches use the same key, so calling again with the other invert value
            // replaces the earlier binding.
            if (invert)
                AddUpdater(view, dataObject, propertyPath, (v, o, p) => new GenericBinding<bool, bool>(o, p, v, "Enabled", new BoolNegateConverter()));
            else
                AddUpdater(view, dataObject, propertyPath, (v, o, p) => new GenericBinding(o, p, v, "Enabled"));
        }

        public void SetupSetterBinding<TSource, TView>(TView view, INotifyPropertyChanged dataObject, string propertyPath, Action<TSource, TView> setter, Action disposeCallback)
            where TView : View
        {
            if (setter == null) throw new ArgumentNullException("'setter' must be non-null.");
            // The generic visibility overload also ends here; disposeCallback may be null and is
            // passed to SetterBinding as it is.
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new SetterBinding<TSource, TView>(v, o, p, setter, disposeCallback));
        }

        public void SetupBrowserBinding<TValue>(View view, INotifyPropertyChanged dataObject, string propertyPath,
            Action<TValue, Action<TValue>> browserStarter, Action<View, TValue> propertyChangedHandler)
        {
            // browserStarter and propertyChangedHandler go to BrowserBinding without a null check
            // here.
            AddUpdater(view, dataObject, propertyPath, (v, o, p) => new BrowserBinding<TValue>(v, o, p, browserStarter, propertyChangedHandler));
        }
    }
}
