/*
 * Handles page navigation inside one frame of a FragmentActivity. Each forward move creates a
 * FragmentBase by reflection and swaps it into the frame with a fragment transaction. The
 * descriptor of the page being left, with its saved state, is pushed onto a back stack. Going back
 * pops a descriptor, builds a new instance of its type, restores its state and swaps it in. Pages
 * ask for navigation through NavigateToRequested and NavigateBackRequested; these are subscribed
 * on the shown fragment and unsubscribed when it leaves. NavigationState turns the stack plus the
 * current page into a Base64 string and rebuilds it, showing the saved current page again.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Android.Runtime;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
    public class FragmentNavigator
    {
        /// <summary>
        /// Null until the first navigation with a target type, and set back to null by
        /// NavigateAway or by a navigation with a null target type.
        /// </summary>
        protected FragmentDescriptor _currentFragmentDescriptor;
        /// <summary>
        /// The top is the page left most recently. Each entry still holds its old Fragment
        /// reference, but going back creates a new instance from TargetType instead of reusing that
        /// reference.
        /// </summary>
        protected Stack<FragmentDescriptor> _navigationStack = new Stack<FragmentDescriptor>();

        public string Name { get; set; }

        /// <summary>
        /// frameLayoutID is the container view id used by every Replace transaction. activity must
        /// be non-null because its SupportFragmentManager runs all transactions.
        /// </summary>
        public FragmentNavigator(FragmentActivity activity, int frameLayoutID, string name)
        {
            if (activity == null)
                throw new ArgumentNullException("activity");

            this.Activity = activity;
            this.FrameLayoutID = frameLayoutID;
            this.Name = name;
        }

        public FragmentActivity Activity
        {
            get;
            protected set;
        }

        public int FrameLayoutID
        {
            get;
            protected set;
        }

        /// <summary>
        /// Passes a refresh on to the page currently shown. It does nothing before the first
        /// navigation or after NavigateAway has cleared the current descriptor.
        /// </summary>
        public void ParentRefreshed()
        {
            if (_currentFragmentDescriptor != null)
            {
                _currentFragmentDescriptor?.Fragment.RefreshData();
            }
        }

        /// <summary>
        /// Reentrancy guard shared by NavigateToAsync and NavigateAway. The lock only makes the
        /// check-and-set atomic, so a call made while another navigation is running returns false
        /// at once instead of waiting.
        /// </summary>
        private bool _navigationinprogress = false;
        private object _navigation_lock = new object();

        /// <summary>
        /// Returns false when another navigation is in progress, when the current page cancels, or
        /// when the target cannot be created. Otherwise it returns true, including for a null
        /// targetType. A null targetType removes the shown fragment from the frame and still pushes
        /// its descriptor, so NavigateBackAsync can return to it.
        /// </summary>
        public async Task<bool> NavigateToAsync(Type targetType, Dictionary<string, string> targetParameters)
        {
            FragmentDescriptor prevfragmentdesc = null;

            lock (_navigation_lock) {
                if (_navigationinprogress)
                    return false;
                else
                    _navigationinprogress = true;
            }

            try {
                if (targetParameters == null)
                    targetParameters = new Dictionary<string, string>();

                if (_currentFragmentDescriptor != null && _currentFragmentDescriptor.Fragment != null)
                {
                    NavigatingCancelEventArgs navigationargs = new NavigatingCancelEventArgs();
                    navigationargs.NavigationMode = NavigationMode.New;
                    // The page may set Cancel while handling this call. Nothing has changed yet,
                    // so a cancel leaves the frame and the stack as they were.
                    await _currentFragmentDescriptor.Fragment.NavigatingFromAsync(navigationargs);
                    if (navigationargs.Cancel)
                        return false;

                    prevfragmentdesc = _currentFragmentDescriptor;
                    // State is captured before the swap, so it reflects the page as it was left.
                    // NavigateBackAsync later hands this state to SetState.
                    prevfragmentdesc.FragmentState = _currentFragmentDescriptor.Fragment.RetrieveState();
                }

                FragmentBase control = null;
                if (targetType != null)
                {
                    try
                    {
                        // The type needs a parameterless constructor. If construction throws,
                        // execution breaks into an attached debugger and the method returns false
                        // with the current page still shown.
                        control = Activator.CreateInstance(targetType) as FragmentBase;
                    }
                    catch
                    {
                        if (System.Diagnostics.Debugger.IsAttached)
                            System.Diagnostics.Debugger.Break();
                        return false;
                    }

                    control.NavigationMode = NavigationMode.New;
                    // Replace drops whatever fragment sits in the container, so the old page
                    // leaves the screen here even though its NavigatedFrom is raised further down.
                    FragmentTransaction ft = this.Activity.SupportFragmentManager.BeginTransaction();
                    ft.Replace(this.FrameLayoutID, control);
                    ft.Commit();

                    _currentFragmentDescriptor = new FragmentDescriptor()
                    {
                        TargetType = targetType,
                        TargetParameters = targetParameters,
                        Fragment = control
                    };

                    // Only the shown page's events are wired, so a request raised by a page after
                    // it has left no longer reaches this navigator.
                    _currentFragmentDescriptor.Fragment.NavigateBackRequested += CurrentFragment_NavigateBackRequested;
                    _currentFragmentDescriptor.Fragment.NavigateToRequested += CurrentFragment_NavigateToRequested;

                    //prepare passing parameters
                    _currentFragmentDescriptor.Fragment.ToDoOnStart = () => {
                        _currentFragmentDescriptor.Fragment.NavigatedTo(new NavigationEventArgs(NavigationMode.New, new List<string>(from x in targetParameters select String.Format("{0}={1}", x.Key, x.Value))));
                    };
                }
                else if (prevfragmentdesc != null)
                {
                    //no target: remove the previous view to stop further activity
                    try
                    {
                        // Reached only for a null target while a page is shown. Transaction errors
                        // are ignored, so the descriptor is still cleared here and pushed below.
                        FragmentTransaction ft = this.Activity.SupportFragmentManager.BeginTransaction();
                        ft.Remove(prevfragmentdesc.Fragment);
                        ft.Commit();
                    }
                    catch (Exception)
                    {
                    }
                    _currentFragmentDescriptor = null;
                }

                // Runs after the new page is committed, so the old page gets NavigatedFrom only
                // once the swap is done. Its descriptor is pushed last, so CanGoBack becomes true
                // only when every earlier step has succeeded.
                if (prevfragmentdesc != null)
                {
                    prevfragmentdesc.Fragment.NavigateBackRequested -= CurrentFragment_NavigateBackRequested;
                    prevfragmentdesc.Fragment.NavigateToRequested -= CurrentFragment_NavigateToRequested;

                    NavigationEventArgs navigationargs = new NavigationEventArgs();
                    navigationargs.NavigationMode = NavigationMode.New;
                    navigationargs.Parameters = null;
                    prevfragmentdesc.Fragment.NavigatedFrom(navigationargs);

                    _navigationStack.Push(prevfragmentdesc);
                }
                return true;
            } finally {
                // Cleared on every exit path, including early returns and exceptions, so one
                // failed navigation does not block later ones.
                lock (_navigation_lock)
                    _navigationinprogress = false;
            }
        }

        /// <summary>
        /// Leaves the current page without showing another one. Its state is saved, its events are
        /// unsubscribed, NavigatedFrom is raised and its descriptor goes onto the back stack. No
        /// fragment transaction is made, so the fragment stays in the frame. Returns false when a
        /// navigation is in progress, when no page is shown, or when any of these steps throws.
        /// </summary>
        public bool NavigateAway()
        {
            lock (_navigation_lock) {
                if (_navigationinprogress)
                    return false;
                else
                    _navigationinprogress = true;
            }

            try {
                if (_currentFragmentDescriptor != null)
                {
                    //raise NavigatingFrom which would raise UnloadPage after return
                    try
                    {
                        NavigatingCancelEventArgs navigationargs = new NavigatingCancelEventArgs();
                        _currentFragmentDescriptor.Fragment.NavigatingFromAsync(navigationargs).Sync();

                        //retrieving state from old page
                        _currentFragmentDescriptor.FragmentState = _currentFragmentDescriptor.Fragment.RetrieveState();

                        _currentFragmentDescriptor.Fragment.NavigateBackRequested -= CurrentFragment_NavigateBackRequested;
                        _currentFragmentDescriptor.Fragment.NavigateToRequested -= CurrentFragment_NavigateToRequested;

                        NavigationEventArgs navargs = new NavigationEventArgs();
                        navargs.NavigationMode = NavigationMode.New;
                        navargs.Parameters = null;
                        _currentFragmentDescriptor.Fragment.NavigatedFrom(navargs);

                        // After this push CanGoBack is true, so a later NavigateBackAsync
                        // recreates this page from its type and its saved state.
                        _navigationStack.Push(_currentFragmentDescriptor);
                        _currentFragmentDescriptor = null;
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                return false;
            } finally {
                lock (_navigation_lock)
                    _navigationinprogress = false;
            }
        }

        /// <summary>
        /// Handles a page's request to open another view. The view id is resolved to a type in the
        /// activity's assembly, and an id that resolves to null is ignored. The navigation task is
        /// not awaited, so a request made while another navigation runs gets false and nothing else
        /// happens.
        /// </summary>
        private void CurrentFragment_NavigateToRequested(object sender, NavigateToRequestArgs e)
        {
            var t = BelmerelTask.Sync<Type>(() => {
                return XDroidApplicationBase.Current.FindViewTypeByID(e.ViewID, Activity.GetType().Assembly);
            }, null);
            if (t != null)
            {
                NavigateToAsync(t, e.Parameters);
            }        
        }

        /// <summary>
        /// The returned bool is discarded, including the false returned for an empty stack.
        /// </summary>
        private void CurrentFragment_NavigateBackRequested(object sender, NavigateBackRequestArgs e)
        {
            NavigateBackAsync();
        }

        /// <summary>
        /// Returns false when the stack is empty, when the shown page cancels, or when the saved
        /// type cannot be instantiated. The popped descriptor becomes the current one. The page
        /// being left is not pushed anywhere, so it is discarded rather than kept on the stack.
        /// </summary>
        public async Task<bool> NavigateBackAsync()
        {
            if (!CanGoBack)
            {
                return false;
            }

            FragmentDescriptor currentfragment = null;
            if (_currentFragmentDescriptor != null && _currentFragmentDescriptor.Fragment != null)
            {
                NavigatingCancelEventArgs navigationargs = new NavigatingCancelEventArgs();
                navigationargs.NavigationMode = NavigationMode.Back;
                await _currentFragmentDescriptor.Fragment.NavigatingFromAsync(navigationargs);
                if (navigationargs.Cancel)
                    return false;

                currentfragment = _currentFragmentDescriptor;
            }

            // Popped only after the cancel check, so a cancel leaves the stack intact. From here
            // on, if the page cannot be created, this entry stays off the stack while the old page
            // remains shown.
            FragmentDescriptor prevfragmentdesc = _navigationStack.Pop();

            try
            {
                // Always creates a new instance, since a descriptor rebuilt from NavigationState
                // has no Fragment. A TargetType that could not be resolved is null; CreateInstance
                // then throws and the catch below handles it.
                prevfragmentdesc.Fragment = Activator.CreateInstance(prevfragmentdesc.TargetType) as FragmentBase;
            }
            catch (Exception exception)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();

                BelmerelApplicationBase.Current.LogMessage("Error creating target fragment: " + exception.Message);
                BelmerelApplicationBase.Current.LogException(exception);

                return false;
            }

            // State and mode are applied before the transaction commits, so the page has them
            // before it starts.
            prevfragmentdesc.Fragment.SetState(prevfragmentdesc.FragmentState);
            prevfragmentdesc.Fragment.NavigationMode = NavigationMode.Back;

            FragmentTransaction ft = this.Activity.SupportFragmentManager.BeginTransaction();
            ft.Replace(FrameLayoutID, prevfragmentdesc.Fragment);
            ft.Commit();

            _currentFragmentDescriptor = prevfragmentdesc;
            _currentFragmentDescriptor.Fragment.NavigateBackRequested += CurrentFragment_NavigateBackRequested;
            _currentFragmentDescriptor.Fragment.NavigateToRequested += CurrentFragment_NavigateToRequested;

            //prepare passing parameters
            _currentFragmentDescriptor.Fragment.ToDoOnStart = () => {
                // As in NavigateToAsync, the stored parameters are passed again as key=value
                // strings, this time with NavigationMode.Back.
                _currentFragmentDescriptor.Fragment.NavigatedTo(new NavigationEventArgs(NavigationMode.Back, new List<string>(from x in prevfragmentdesc.TargetParameters select String.Format("{0}={1}", x.Key, x.Value))));
            };

            // The page being left is unwired and told that it was left only after its replacement
            // is committed. It gets an empty parameter list, whereas the forward path passes null.
            if (currentfragment != null)
            {
                currentfragment.Fragment.NavigateBackRequested -= CurrentFragment_NavigateBackRequested;
                currentfragment.Fragment.NavigateToRequested -= CurrentFragment_NavigateToRequested;

                NavigationEventArgs navigationargs = new NavigationEventArgs();
                navigationargs.NavigationMode = NavigationMode.Back;
                navigationargs.Parameters = new List<string>();
                currentfragment.Fragment.NavigatedFrom(navigationargs);
            }
            return true;
        }

        /// <summary>
        /// Counts only stacked pages; the page currently shown is never in the stack.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                return _navigationStack.Count > 0;
            }
        }


        /// <summary>
        /// The getter serializes the stack, oldest first, followed by the current page, and returns
        /// null if serialization fails. The setter replaces the stack with the decoded list and
        /// calls NavigateBackAsync without awaiting it. Example: a stack of A (bottom) and B with C
        /// current serializes as [A, B, C]. Setting that value pushes A, B and C, and going back
        /// then shows a new C with its saved state, leaving [A, B].
        /// </summary>
        public string NavigationState
        {
            get
            {
                // A Stack enumerates from the top, so Reverse puts the oldest page first, matching
                // the push order the setter uses.
                var navStack = new List<FragmentDescriptor>(_navigationStack.Reverse());
                string result = null;

                if (_currentFragmentDescriptor != null)
                {
                    try
                    {
                        // Refreshed here because the current page's state is otherwise captured
                        // only when it is left. If RetrieveState throws, null is saved instead of
                        // aborting.
                        _currentFragmentDescriptor.FragmentState = _currentFragmentDescriptor.Fragment?.RetrieveState();
                    }
                    catch (Exception exception)
                    {
                        _currentFragmentDescriptor.FragmentState = null;

                        BelmerelApplicationBase.Current.LogMessage("Error retrieving fragment state: " + exception.Message);
                        BelmerelApplicationBase.Current.LogException(exception);
                    }
                    navStack.Add(_currentFragmentDescriptor);
                }

                try
                {
                    // The whole stream is read back as bytes and Base64-encoded, so the state
                    // travels as a plain string.
                    using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
                    {
                        DataContractSerializer serializer = new DataContractSerializer(typeof(List<FragmentDescriptor>), BelmerelApplicationBase.Current.KnownTypes);
                        serializer.WriteObject(memory, navStack);
                        memory.Seek(0, System.IO.SeekOrigin.Begin);
                        var bytes = new byte[memory.Length];
                        memory.Read(bytes, 0, (int)memory.Length);
                        result = Convert.ToBase64String(bytes);
                        memory.Flush();
                        memory.Close();
                    }
                }
                catch (Exception exception)
                {
                    BelmerelApplicationBase.Current.LogMessage("Error serializing fragmentnavigator state: " + exception.Message);
                    BelmerelApplicationBase.Current.LogException(exception);
                }
                return result;
            }
            set
            {
                // Stays empty on null or undecodable input, which clears the stack.
                // NavigateBackAsync then finds nothing to pop and returns false without touching
                // the shown page.
                var navstack = new List<FragmentDescriptor>();

                if (value != null)
                {
                    try
                    {
                        var bytes = Convert.FromBase64String(value);
                        System.IO.MemoryStream memory = new System.IO.MemoryStream(bytes);
                        // KnownTypes allows derived types inside the descriptors to be
                        // deserialized; the getter's serializer passes the same list.
                        DataContractSerializer deserializer = new DataContractSerializer(typeof(List<FragmentDescriptor>), BelmerelApplicationBase.Current.KnownTypes);
                        List<FragmentDescriptor> list = deserializer.ReadObject(memory) as List<FragmentDescriptor>;
                        if (list != null)
                            navstack.AddRange(list);
                    }
                    catch (Exception exception)
                    {
                        BelmerelApplicationBase.Current.LogMessage("Error deserializing fragmentnavigator state: " + exception.Message);
                        BelmerelApplicationBase.Current.LogException(exception);
                    }
                }

                //clear navigation stack and set it
                _navigationStack.Clear();
                // Pushing in list order leaves the last entry, the saved current page, on top,
                // where NavigateBackAsync pops it.
                foreach (var item in navstack)
                    _navigationStack.Push(item);

                //navigate to last page
                NavigateBackAsync();
            }
        }
    }

}
