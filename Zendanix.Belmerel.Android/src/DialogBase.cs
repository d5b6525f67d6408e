/*
 * Base class for Android dialogs that show a layout, wire its views to commands and data, and hand
 * a result back through a task. ShowDialogAsync wraps the caller's data in a DialogData<T>, loads
 * the subclass's layout, lets the subclass create bindings in OnCreateBindings, shows the window,
 * and returns a task that blocks on a ManualResetEvent until OnDismiss sets it. The Setup methods
 * fill two shared lists. One holds IBinding objects for buttons and clicks. The other holds
 * IBindingUpdater objects, each built from a view, a data object, a property path and a factory
 * lambda that creates the concrete binding. Each Setup call first removes and disposes any earlier
 * entry with the same key, and OnStop disposes and clears everything, so bindings last for one
 * showing.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Shared;


namespace Zendanix.Belmerel.Android
{
	/// <summary>
	/// T is the type of the dialog's payload; it reaches the caller wrapped in DialogData&lt;T&gt;,
	/// both on entry and as the task result. Because the class implements INotifyPropertyChanged
	/// itself, a subclass can pass this as the dataObject of its own bindings.
	/// </summary>
	public abstract class DialogBase<T> : AndroidX.AppCompat.App.AppCompatDialog, INotifyPropertyChanged
	{
		/// <summary>
		/// The activity is given to the base dialog as its context and is also kept in Activity,
		/// which the list, grid and spinner bindings receive.
		/// </summary>
		public DialogBase (AndroidX.Fragment.App.FragmentActivity activity) : base (activity)
		{
			this.Activity = activity;
		}


		/// <summary>
		/// The factory lambdas read this property when BindingUpdater invokes them, not when a
		/// Setup method is called.
		/// </summary>
		public AndroidX.Fragment.App.FragmentActivity Activity { get; set; }
	
		/// <summary>
		/// Layout resource id passed to SetContentView on every ShowDialogAsync call, so each
		/// showing replaces the previous content view.
		/// </summary>
		protected abstract int ContentViewID { get; }
		
		/// <summary>
		/// Starts unsignaled. ShowDialogAsync resets it and the task it returns waits on it;
		/// OnDismiss sets it, which ends that wait and completes the task.
		/// </summary>
		private ManualResetEvent mre = new ManualResetEvent (false);
		
		/// <summary>
		/// Command bindings from the button and click Setup methods, keyed by view and binding
		/// type.
		/// </summary>
		private List<IBinding> _bindings = new List<IBinding> ();
		/// <summary>
		/// Property-path bindings, keyed by view, data object reference and path string, whatever
		/// kind of binding the factory builds.
		/// </summary>
		private List<IBindingUpdater> _bindingUpdaters = new List<IBindingUpdater> ();
		/// <summary>
		/// Android accepts requestFeature only before content is added, and a second showing
		/// already has content, so the feature is requested once per dialog instance.
		/// </summary>
		private bool _noTitleRequested;


		/// <summary>
		/// Hook for subclasses to call the Setup methods. It runs after SetContentView, so views
		/// can be found, and after DataContext is assigned, so that data can be bound. Because
		/// OnStop clears every binding, it runs again on each showing.
		/// </summary>
		protected virtual void OnCreateBindings ()
		{
		}
		
		protected override void OnStop ()
		{
			base.OnStop ();		
			
            // A null view removes and disposes every binding and updater and empties both lists. A
            // later ShowDialogAsync rebuilds them through OnCreateBindings.
            RemoveBindings(null);
		}
		
		public override void Dismiss ()
		{
			base.Dismiss ();
			
			// The dismiss path raises OnDismiss itself with a null dialog argument, so the waiting
			// task is released whenever Dismiss is called on this class.
			OnDismiss (null);
		}
		
		/// <summary>
		/// Sets the event that the ShowDialogAsync task waits on. An override must call this base
		/// method, or that task never completes. Calling it again while the event is set changes
		/// nothing.
		/// </summary>
		public virtual void OnDismiss (IDialogInterface dialog)
		{
			mre.Set ();
		}
		
		/// <summary>
		/// Created fresh by each ShowDialogAsync. The task returns whatever this property holds
		/// when the wait ends, so a subclass can change or replace it to report a result.
		/// </summary>
		protected DialogData<T> DataContext { get; set; }
		
		/// <summary>
		/// Call order matters here: the window feature before content, content before bindings, and
		/// the reset before the waiting task starts.
		/// </summary>
		public Task<DialogData<T>> ShowDialogAsync (T data)
		{
			DataContext = new DialogData<T> (data);
			
			if (!_noTitleRequested)
			{
				// The cast passes the enum value as the int feature id that RequestWindowFeature
				// expects.
				this.RequestWindowFeature ((int)WindowFeatures.NoTitle);
				_noTitleRequested = true;
			}

			// The layout must exist before OnCreateBindings runs, because the Setup methods need
			// the views in it.
			this.SetContentView (this.ContentViewID);
			
			this.OnCreateBindings ();
			
			this.Show ();
			
			// Color(255, 255, 255, 0) has alpha 0, so the window background is fully transparent
			// and only the layout draws anything.
			this.Window.SetBackgroundDrawable (new ColorDrawable (new Color (255, 255, 255, 0)));
			
			// Without this reset, a Set left over from an earlier dismissal would let the new task
			// return at once.
			mre.Reset();
			
			// The lambda blocks with WaitOne rather than awaiting, so it holds the thread that
			// runs it until the dialog is dismissed. It then returns the current DataContext.
			return Task.Factory.StartNew<DialogData<T>> (() => {
				mre.WaitOne ();
				
				return DataContext;
			});
		}
		
		/// <summary>
		/// Returns the live list, not a copy. Entries added to it directly skip the duplicate
		/// checks in the Setup methods, but RemoveBindings and CleanupBindings still dispose them.
		/// </summary>
		protected List<IBinding> Bindings
		{
			get { return _bindings; }
		}
		
		/// <summary>
		/// Live list of updaters, shared in the same way as Bindings.
		/// </summary>
		protected List<IBindingUpdater> BindingUpdaters
		{
			get { return _bindingUpdaters;}
		}

		/// <summary>
		/// Removes and disposes the bindings and updaters whose View is the given view, or all of
		/// them when view is null. Matches are copied into a separate list first, because removing
		/// from a List&lt;T&gt; while enumerating it throws InvalidOperationException.
		/// </summary>
		protected void RemoveBindings(View view)
        {
            var bindingsToRemove = new List<IBinding>();
            if (view == null)
            {
                foreach (var x in Bindings)
                {
                    bindingsToRemove.Add(x);
                }
            }
            else
            {
                // Only the View is compared here, so every binding on that view goes, whatever its
                // type or command.
                foreach (var x in Bindings.Where(x => x.View == view))
                {
                    bindingsToRemove.Add(x);
                }
            }

            // Each entry is taken out of the list before it is disposed, so the list never holds a
            // disposed binding.
            foreach (var x in bindingsToRemove)
            {
                this.Bindings.Remove(x);
                x.Dispose();
            }

            // Updaters are removed in the same two steps. With a non-null view, every updater on
            // that view is removed, whatever its data object or path.
            var bindingUpdatersToRemove = new List<IBindingUpdater>();
            if (view == null)
            {
                foreach (var x in BindingUpdaters)
                {
                    bindingUpdatersToRemove.Add(x);
                }
            }
            else
            {
                foreach (var x in BindingUpdaters.Where(x => x.View == view))
                {
                    bindingUpdatersToRemove.Add(x);
                }
            }

            foreach (var x in bindingUpdatersToRemove)
            {
                this.BindingUpdaters.Remove(x);
                x.Dispose();
            }
        }

		/// <summary>
		/// Binds a command without a parameter to a button. Only one ButtonBinding is kept per
		/// button: an earlier one is removed and disposed first, so a second call just points the
		/// button at the new command.
		/// </summary>
		protected void SetupButtonBinding (Button btn, PageCommand cmd)
		{
			if (btn == null)
			{
                throw new ArgumentNullException("'btn' must be non-null.");
			}
			
            if (cmd == null)
            {
                throw new ArgumentNullException("'cmd' must be non-null.");
            }

            // Determine if a button binding for the view already exists
            var buttonBinding = this.Bindings.Where(x => x is ButtonBinding).Cast<ButtonBinding>().FirstOrDefault(x => x.Button == btn);
            // A match is removed and disposed before the new binding is added, so the old binding
            // and the new one never coexist in the list.
            if(buttonBinding != null)
            {
                this.Bindings.Remove(buttonBinding);
                buttonBinding.Dispose();
            }

            this.Bindings.Add(new ButtonBinding(btn, cmd, false));
		}
		
		/// <summary>
		/// The fixed parameter is wrapped in a lambda that returns the value captured at this call.
		/// Both generic overloads therefore build ButtonBinding&lt;T0&gt; the same way. Only
		/// ButtonBinding&lt;T0&gt; entries with this same T0 are searched, so a binding with a
		/// different parameter type on the same button stays.
		/// </summary>
		protected void SetupButtonBinding<T0> (Button btn, PageCommand<T0> cmd, T0 cmdParam)
		{
			if (btn == null)
			{
				throw new ArgumentNullException("'btn' must be non-null.");
			}
			
			if (cmd == null)
			{
				throw new ArgumentNullException("'cmd' must be non-null.");
			}
			
			// Determine if a button binding for the view already exists
            var buttonBinding = this.Bindings.Where(x => x is ButtonBinding<T0>).Cast<ButtonBinding<T0>>().FirstOrDefault(x => x.Button == btn);
            if (buttonBinding != null)
            {
                this.Bindings.Remove(buttonBinding);
                buttonBinding.Dispose();
            }

			// cmdParam is captured now. A later change to the caller's variable is not seen,
			// though changes inside a captured reference object are.
			this.Bindings.Add(new ButtonBinding<T0>(btn, cmd, () => {return cmdParam;}, false));
		}
		
		/// <summary>
		/// Same as the fixed-parameter overload, except the delegate is passed to the binding as
		/// given, so the parameter comes from calling it instead of from a value captured now.
		/// </summary>
		protected void SetupButtonBinding<T0> (Button btn, PageCommand<T0> cmd, Func<T0> cmdParamDelegate)
		{
			if (btn == null)
			{
				throw new ArgumentNullException("'btn' must be non-null.");
			}
			
			if (cmd == null)
			{
				throw new ArgumentNullException("'cmd' must be non-null.");
			}
	
			// Determine if a button binding for the view already exists
            var buttonBinding = this.Bindings.Where(x => x is ButtonBinding<T0>).Cast<ButtonBinding<T0>>().FirstOrDefault(x => x.Button == btn);
            if (buttonBinding != null)
            {
                this.Bindings.Remove(buttonBinding);
                buttonBinding.Dispose();
            }

			this.Bindings.Add(new ButtonBinding<T0>(btn, cmd, cmdParamDelegate, false));
		}
		
		/// <summary>
		/// Works for any View. Only ClickBinding entries are searched, so an existing ButtonBinding
		/// on the same view is kept next to the new ClickBinding.
		/// </summary>
		protected void SetupClickBinding (View v, PageCommand cmd)
		{
			if (v == null)
			{
				throw new ArgumentNullException("'v' must be non-null.");
			}
			
			if (cmd == null)
			{
				throw new ArgumentNullException("'cmd' must be non-null.");
			}
	
			// Determine if a button binding for the view already exists
            var clickBinding = this.Bindings.Where(x => x is ClickBinding).Cast<ClickBinding>().FirstOrDefault(x => x.View == v);
            if (clickBinding != null)
            {
                this.Bindings.Remove(clickBinding);
                clickBinding.Dispose();
            }

			this.Bindings.Add(new ClickBinding(v, cmd));
		}
		
		/// <summary>
		/// The parameter goes to ClickBinding&lt;T0&gt; as a value fixed at setup. The search
		/// covers only ClickBinding&lt;T0&gt; for this T0.
		/// </summary>
		protected void SetupClickBinding<T0> (View v, PageCommand<T0> cmd, T0 cmdparam)
		{
			if (v == null)
			{
				throw new ArgumentNullException("'v' must be non-null.");
			}
			
			if (cmd == null)
			{
				throw new ArgumentNullException("'cmd' must be non-null.");
			}
			
			// Determine if a button binding for the view already exists
            var clickBinding = this.Bindings.Where(x => x is ClickBinding<T0>).Cast<ClickBinding<T0>>().FirstOrDefault(x => x.View == v);
            if (clickBinding != null)
            {
                this.Bindings.Remove(clickBinding);
                clickBinding.Dispose();
            }

			this.Bindings.Add(new ClickBinding<T0>(v, cmd, cmdparam));
		}


        /// <summary>
        /// BindingUpdater receives the view, the data object, the path and a factory that builds a
        /// RadioButtonBinding from the view, object and property name it supplies. An updater with
        /// the same view, the same data object reference and an equal path is replaced; a different
        /// path on the same view adds a second updater.
        /// </summary>
        protected void SetupRadioButtonBinding(RadioButton btn, INotifyPropertyChanged dataObject, string propertyPath)
		{
			if (btn == null)
			{
				throw new ArgumentNullException("'btn' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}

			// Determine if a binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == btn && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            // The key ignores the kind of binding. Any updater already stored under this view,
            // data object and path is thrown away here, even one created by a different Setup
            // method. propertyPath is not null-checked, and two null paths count as equal.
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<RadioButton>(btn, dataObject, propertyPath, (b, finalObject, propertyName) => new RadioButtonBinding(b, finalObject, propertyName));
			this.BindingUpdaters.Add(pcbu);
		}
		
		/// <summary>
		/// Same replace-then-add pattern, producing a ToggleButtonBinding.
		/// </summary>
		protected void SetupToggleButtonBinding (ToggleButton view, INotifyPropertyChanged dataObject, string propertyPath)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<ToggleButton>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new ToggleButtonBinding(v, finalObject, propertyName));
			this.BindingUpdaters.Add(pcbu);
		}

		/// <summary>
		/// The factory lambda captures converter and converterParameter and hands them to every
		/// ToggleButtonBinding&lt;T0&gt; it creates. The converter is typed from T0 to bool.
		/// converterParameter may be null; only the converter is checked.
		/// </summary>
		protected void SetupToggleButtonBinding<T0>(ToggleButton view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}
			

			if (converter == null)
			{
				throw new ArgumentNullException("'converter' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<ToggleButton>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new ToggleButtonBinding<T0>(v, finalObject, propertyName, converter, converterParameter));
			this.BindingUpdaters.Add(pcbu);
		}

		/// <summary>
		/// Same pattern as the toggle-button version, producing a CheckBoxBinding.
		/// </summary>
		protected void SetupCheckBoxBinding (CheckBox view, INotifyPropertyChanged dataObject, string propertyPath)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<CheckBox>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new CheckBoxBinding(v, finalObject, propertyName));
			this.BindingUpdaters.Add(pcbu);
		}
		
		/// <summary>
		/// Converter variant of the check-box binding. The converter must be non-null and is typed
		/// from T0 to bool.
		/// </summary>
		protected void SetupCheckBoxBinding<T0> (CheckBox view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}
			

			if (converter == null)
			{
				throw new ArgumentNullException("'converter' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<CheckBox>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new CheckBoxBinding<T0>(v, finalObject, propertyName, converter, converterParameter));
			this.BindingUpdaters.Add(pcbu);
		}

		/// <summary>
		/// Same pattern, producing a SwitchBinding.
		/// </summary>
		protected void SetupSwitchBinding (Switch view, INotifyPropertyChanged dataObject, string propertyPath)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<Switch>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new SwitchBinding(v, finalObject, propertyName));
			this.BindingUpdaters.Add(pcbu);
		}
		
		/// <summary>
		/// Converter variant of the switch binding, with the same checks as the check-box version.
		/// </summary>
		protected void SetupSwitchBinding<T0> (Switch view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, bool> converter, object converterParameter)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}
			

			if (converter == null)
			{
				throw new ArgumentNullException("'converter' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<Switch>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new SwitchBinding<T0>(v, finalObject, propertyName, converter, converterParameter));
			this.BindingUpdaters.Add(pcbu);
		}
		
		/// <summary>
		/// Unlike the single-value bindings, dataObject is not null-checked; it passes straight to
		/// BindingUpdater with the selected-item path. The factory captures the collection and
		/// renderItemDelegate and gives them to ListViewBinding&lt;T0&gt; along with Activity. The
		/// delegate takes an item, an int, the whole collection, a View and the ViewGroup, and
		/// returns a View. autoResize defaults to false.
		/// </summary>
		protected void SetupListViewBinding<T0> (ListView lv, IEnumerable<T0> collection,
			Func<T0, int, IEnumerable<T0>, View, ViewGroup, View> renderItemDelegate,
			INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool autoResize = false)
		{
			if (lv == null)
			{
				throw new ArgumentNullException("'lv' must be non-null.");
			}
			
			if (collection == null)
			{
				throw new ArgumentNullException("'collection' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == lv && x.DataObject == dataObject && x.PropertyPath == selectedItemPropertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<ListView>(lv, dataObject, selectedItemPropertyPath, (v, finalObject, propertyName) => {
					return new ListViewBinding<T0>(this.Activity, v, collection, renderItemDelegate, finalObject, propertyName, autoResize);
				});
			this.BindingUpdaters.Add(pcbu);
		}

		/// <summary>
		/// dataObject and selectedItemPropertyPath both default to null, so a grid can be bound for
		/// display only. With both left null, the duplicate check matches an earlier updater for
		/// the same grid that also had null for both, and replaces it.
		/// </summary>
		protected void SetupGridViewBinding<TItem>(
			GridView gv, IEnumerable<TItem> collection,
			Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
			INotifyPropertyChanged dataObject = null, string selectedItemPropertyPath = null)
		{
			if (gv == null)
			{
				throw new ArgumentNullException("'lv' must be non-null.");
			}
			
			if (collection == null)
			{
				throw new ArgumentNullException("'collection' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == gv && x.DataObject == dataObject && x.PropertyPath == selectedItemPropertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<GridView>(
				gv, 
				dataObject, 
				selectedItemPropertyPath, 
				(v, finalObject, propertyName) => {
					return new GridViewBinding<TItem>(this.Activity, v, collection, renderItemDelegate, finalObject, propertyName);
				});
			this.BindingUpdaters.Add(pcbu);
		}

		/// <summary>
		/// Forwards with insertNullItem set to false.
		/// </summary>
		protected void SetupSpinnerBinding<TItem> (
			Spinner spinner, IEnumerable<TItem> collection,
			Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
			INotifyPropertyChanged dataObject, string selectedItemPropertyPath)
		{
			this.SetupSpinnerBinding<TItem> (spinner, collection, renderItemDelegate, dataObject, selectedItemPropertyPath, false);
		}

		/// <summary>
		/// insertNullItem is passed unchanged to SpinnerBinding&lt;TItem&gt;. No value selector is
		/// involved in this overload.
		/// </summary>
		protected void SetupSpinnerBinding<TItem> (
			Spinner spinner, IEnumerable<TItem> collection,
			Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
			INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
		{
			if (spinner == null)
			{
				throw new ArgumentNullException("'lv' must be non-null.");
			}
			
			if (collection == null)
			{
				throw new ArgumentNullException("'collection' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == spinner && x.DataObject == dataObject && x.PropertyPath == selectedItemPropertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<Spinner>(
				spinner, 
				dataObject, 
				selectedItemPropertyPath, 
				(s, finalObject, propertyName) => {
					return new SpinnerBinding<TItem>(this.Activity, s, collection, renderItemDelegate, finalObject, propertyName, insertNullItem);
				});
			this.BindingUpdaters.Add(pcbu);
		}

		/// <summary>
		/// Forwards with insertNullItem set to false.
		/// </summary>
		protected void SetupSpinnerBinding<TItem, TValue> (
			Spinner spinner, IEnumerable<TItem> collection,
			Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
			INotifyPropertyChanged dataObject, string selectedItemPropertyPath,
			Func<TItem, TValue> valueSelector)
		{
			this.SetupSpinnerBinding (spinner, collection, renderItemDelegate, dataObject, selectedItemPropertyPath, valueSelector, false);
		}

		/// <summary>
		/// valueSelector maps each TItem to a TValue and is handed to SpinnerBinding&lt;TItem,
		/// TValue&gt;. All spinner overloads use the same key, so switching a spinner to another
		/// overload with the same data object and path replaces the earlier updater.
		/// </summary>
		protected void SetupSpinnerBinding<TItem, TValue> (
			Spinner spinner, IEnumerable<TItem> collection,
			Func<TItem, int, IEnumerable<TItem>, View, ViewGroup, View> renderItemDelegate,
			INotifyPropertyChanged dataObject, string selectedItemPropertyPath,
			Func<TItem, TValue> valueSelector, bool insertNullItem)
		{
			if (spinner == null)
			{
				throw new ArgumentNullException("'lv' must be non-null.");
			}
			
			if (collection == null)
			{
				throw new ArgumentNullException("'collection' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == spinner && x.DataObject == dataObject && x.PropertyPath == selectedItemPropertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<Spinner>(
				spinner, 
				dataObject, 
				selectedItemPropertyPath, 
				(s, finalObject, propertyName) => {
					return new SpinnerBinding<TItem, TValue>(this.Activity, s, collection, renderItemDelegate, finalObject, propertyName, valueSelector, insertNullItem);
				});
			this.BindingUpdaters.Add(pcbu);
		}
		
		/// <summary>
		/// Same pattern, producing an EditTextBinding.
		/// </summary>
		protected void SetupEditTextBinding (EditText et, INotifyPropertyChanged dataObject, string propertyPath)
		{
			if (et == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == et && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<EditText>(et, dataObject, propertyPath, (v, finalObject, propertyName) => new EditTextBinding(v, finalObject, propertyName));
			this.BindingUpdaters.Add(pcbu);
		}		
		
		/// <summary>
		/// Converter variant. The converter is typed from TSource to string and must be non-null.
		/// </summary>
		protected void SetupEditTextBinding<TSource> (EditText et, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<TSource, string> converter, object converterParameter)
		{
			if (et == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}
			
			if (converter == null)
			{
				throw new ArgumentNullException("'converter' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == et && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<EditText>(et, dataObject, propertyPath, (v, finalObject, propertyName) => new EditTextBinding<TSource>(v, finalObject, propertyName, converter, converterParameter));
			this.BindingUpdaters.Add(pcbu);
		}		

		/// <summary>
		/// The view property to update is named by the string "Text" inside GenericBinding, so a
		/// misspelled name cannot be caught at compile time.
		/// </summary>
		protected void SetupTextViewBinding (TextView view, INotifyPropertyChanged dataObject, string propertyPath)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<TextView>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new GenericBinding (finalObject, propertyName, v, "Text"));
			this.BindingUpdaters.Add(pcbu);
		}		

		/// <summary>
		/// Converter variant of the text binding. GenericBinding&lt;T0, string&gt; is given the
		/// converter and its parameter and targets "Text".
		/// </summary>
		protected void SetupTextViewBinding<T0> (TextView view, INotifyPropertyChanged dataObject, string propertyPath, IValueConverter<T0, string> converter, object converterParameter)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}
			
			if (converter == null)
			{
				throw new ArgumentNullException("'converter' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
			var pcbu = new BindingUpdater<TextView>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new GenericBinding<T0, string> (finalObject, propertyName, v, "Text", converter, converterParameter));
			this.BindingUpdaters.Add(pcbu);
		}

        /// <summary>
        /// Forwards with revert set to false.
        /// </summary>
        protected void SetupViewVisibilityBinding(View view, INotifyPropertyChanged dataObject, string propertyPath)
		{
			SetupViewVisibilityBinding(view, dataObject, propertyPath, false);
		}

        /// <summary>
        /// revert becomes the converter parameter of a new BoolToVisibilityConverter inside
        /// GenericBinding&lt;bool, ViewStates&gt;, which targets the view's "Visibility" property.
        /// The bound property is therefore typed as bool on the data side.
        /// </summary>
        protected void SetupViewVisibilityBinding(View view, INotifyPropertyChanged dataObject, string propertyPath, bool revert)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
            var pcbu = new BindingUpdater<View>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new GenericBinding<bool, ViewStates>(finalObject, propertyName, v, "Visibility", new BoolToVisibilityConverter(), revert));
			this.BindingUpdaters.Add(pcbu);
		}

		
        /// <summary>
        /// Targets the view's "Enabled" property through GenericBinding, with no converter.
        /// </summary>
        protected void SetupViewEnabledBinding(View view, INotifyPropertyChanged dataObject, string propertyPath)
		{
			if (view == null)
			{
				throw new ArgumentNullException("'view' must be non-null.");
			}
			
			if (dataObject == null)
			{
				throw new ArgumentNullException("'dataObject' must be non-null.");
			}

			// Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

			// Setup a new property changed
            var pcbu = new BindingUpdater<View>(view, dataObject, propertyPath, (v, finalObject, propertyName) => new GenericBinding(finalObject, propertyName, v, "Enabled"));
			this.BindingUpdaters.Add(pcbu);
		}

		/// <summary>
		/// Lets code decide how a TSource value is applied to the view: setter receives the value
		/// and the view. The last argument passed to SetterBinding is null. setter is checked for
		/// null here, but propertyPath is not.
		/// </summary>
		protected void SetupSetterBinding<TSource, TView>(TView view, INotifyPropertyChanged dataObject, string propertyPath, Action<TSource, TView> setter) where TView : View
        {
            if (view == null)
            {
                throw new ArgumentNullException("'v' must be non-null.");
            }

            if (dataObject == null)
            {
                throw new ArgumentNullException("'dataObject' must be non-null.");
            }

            if (setter == null)
            {
                throw new ArgumentNullException("'setter' must be non-null.");
            }

            // Determine if a button binding for the view already exists
            var propertyChangedBindingUpdater = this.BindingUpdaters.FirstOrDefault(x => x.View == view && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (propertyChangedBindingUpdater != null)
            {
                this.BindingUpdaters.Remove(propertyChangedBindingUpdater);
                propertyChangedBindingUpdater.Dispose();
            }

            // Setup a new property changed
            var pcbu = new BindingUpdater<TView>(view, dataObject, propertyPath, (v, finalObject, propertyName) =>
                new SetterBinding<TSource, TView>(v, finalObject, propertyName, setter, null));
            this.BindingUpdaters.Add(pcbu);
        }
		
		/// <summary>
		/// Disposes every entry but leaves both lists populated. RemoveBindings(null) removes the
		/// entries as well as disposing them.
		/// </summary>
		protected void CleanupBindings ()
		{
			foreach (var x in this.Bindings)
			{
				x.Dispose ();
			}
			
			foreach (var x in this.BindingUpdaters)
			{
				x.Dispose ();
			}
		}
		
		// Property change support
		#region INPC support 
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanged with this dialog as the sender; with no subscribers nothing
		/// happens. Subclasses call it from property setters so that handlers are notified,
		/// including bindings that use the dialog as their data object.
		/// </summary>
		protected virtual void OnPropertyChanged (string propertyName)
		{
			PropertyChangedEventArgs args = new PropertyChangedEventArgs (propertyName);
			if (PropertyChanged != null)
			{
				PropertyChanged (this, args);
			}
		}
		#endregion
	}
}
