/*
 * Android activity that hosts the main screen. It takes MainVL as its view logic, shows the Main
 * layout and registers a FragmentNavigator on the clientContainer view, so that navigation targets
 * appear as fragments inside this activity. OnCreateBindings binds the header, clock and user
 * texts, the buttons and two menu lists to the view logic and to the current application. The two
 * render callbacks build or reuse a view for each menu row. OnViewActionRequested turns an
 * unhandled OpenTargetArgs into a fragment navigation, with parameters parsed from a query-style
 * string. The navigator is created in OnCreate and unregistered in OnDestroy, and navigation
 * requests use it in between.
 */
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;

using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;

using System.Threading.Tasks;

using Application = Android.App.Application;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan pans the window when the soft keyboard opens instead of resizing it, and
    /// MainLauncher = false means another activity must start this one.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("MainView", DeviceFormEnum.Tablet | DeviceFormEnum.Phone, DevicePlatformEnum.iOS | DevicePlatformEnum.Android | DevicePlatformEnum.UWP)]
    public class MainActivity : DORRIVIKActivityBase
    {
        /// <summary>
        /// Null until OnCreate runs. OnViewActionRequested navigates with it, and OnDestroy
        /// unregisters it.
        /// </summary>
        FragmentNavigator _navigator;

        protected override ViewLogicBase CreateViewLogic()
        {
            return new MainVL();
        }

        /// <summary>
        /// Casts the logic created by CreateViewLogic, so changing that method to return a type
        /// other than MainVL makes every access here throw.
        /// </summary>
        protected MainVL Logic => (MainVL)base.Logic;


        protected override void OnCreate(Bundle bundle)
        {
            // The container id passed to the navigator belongs to the Main layout, so the layout
            // is set before the navigator is built.
            base.OnCreate(bundle);

            // Create UI View From Layout
            SetContentView(Resource.Layout.Main);

            // Create the primary FragmentNavigator with his ContainerResourceId
            _navigator = new FragmentNavigator(this, Resource.Id.clientContainer, "MainNavigator");

            // Register this navigator in the PageService to make it accessible by view logic
            RegisterNavigator(_navigator);
        }

        protected override void OnDestroy()
        {
            // Unregistration runs after base.OnDestroy, so the navigator stays registered while
            // the base class tears down.
            base.OnDestroy();

            UnRegisterNavigator(_navigator);
        }

        protected override async Task OnNavigatedTo(NavigationEventArgs e)
        {
            await base.OnNavigatedTo(e);
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnCustomizeControls()
        {
            // Each call hands the view, a customization key and a literal text to UICustMgr.
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txt_logout), "Global_Logout", "Logout");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.version_text), "Global_Version", "Version:");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // Only the help button is null-checked, so the other bound views must exist in every
            // Main layout variant.
            if(FindViewById(Resource.Id.help_button) != null)
            {
                SetupButtonBinding(FindViewById<Button>(Resource.Id.help_button), Logic.AboutCommand);
            }

            // The binding path goes through CurrentMenuItem, so the header text follows whichever
            // menu item is selected.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.header_text), Logic, "CurrentMenuItem.DisplayName");

            // The BO object is read once, when the binding is set up, and this throws if
            // CurrentUser is null at that moment.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.user_name_text), DORRIVIKApplication.Current.CurrentUser.BO, "Kuerzel");
            // The time and date views bind the same CurrentDateTime property and differ only in
            // the converter parameter, "t" or "d".
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.time_text), DORRIVIKApplication.Current, "CurrentDateTime", converter: new FormatConverter(), parameter: "t");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.date_text), DORRIVIKApplication.Current, "CurrentDateTime", converter: new FormatConverter(), parameter: "d");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.txt_logout), Logic.LogoutCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.lock_button), Logic.LockCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.user_button), Logic.UserProfileCommand);

            // Both lists share the MenuItems collection and the CurrentMenuItem selection, so
            // picking an item in either list marks it in both.
            this.SetupListViewBinding(FindViewById<ListView>(Resource.Id.menu_listview), Logic.MenuItems, this.RenderMenuItem, Logic, "CurrentMenuItem");
            this.SetupListViewBinding(FindViewById<ListView>(Resource.Id.expanded_menu_listview), Logic.MenuItems, this.RenderExpandedMenuItem, Logic, "CurrentMenuItem");
            // The expanded list is shown or hidden through the Visible property of MenuExpandedFS.
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.expanded_menu_listview), Logic.MenuExpandedFS, "Visible");

            SetupStatusBarBinding();
        }

        /// <summary>
        /// List adapter callback for the compact menu. A convertView that is not null is a recycled
        /// row and is rebound. Items that are not PageMenuItem return null and break into the
        /// debugger when one is attached.
        /// </summary>
        private View RenderMenuItem(IMenuItem item, int position, IEnumerable<IMenuItem> items, View convertView, ViewGroup parent)
        {
            if (!(item is PageMenuItem menuitem))
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                return null;
            }

            if (convertView == null)
                // First create new menu item view
                convertView = LayoutInflater.Inflate(Resource.Layout.item_header_mainmenu, null);

            // The item layout must contain a Button with the id view, because every binding below
            // targets it.
            Button view = convertView.FindViewById<Button>(Resource.Id.view);

            // Important: As the layout may be reused, first clear the bindings
            RemoveBindings(view);

            Drawable icon = IconResolver.Resolve(this, item.IconName);
            view.SetCompoundDrawablesWithIntrinsicBounds(icon, null, null, null);

            // Then create new bindings
            SetupButtonBinding(view, Logic.MenuItemCommand, menuitem);

            // Sets the background whenever the IsSelected flag of the item changes, switching
            // between the selected and the normal menu color.
            SetupSetterBinding<bool, View>(view, menuitem, "IsSelected", (value, ll) =>
            {
                if (value)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.menuselectedbtn));
                else
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.menunormalbtn, null));
            });

            return convertView;
        }

        /// <summary>
        /// Same flow as RenderMenuItem, with the expanded layout. It also writes the item's
        /// DisplayName into the button text.
        /// </summary>
        private View RenderExpandedMenuItem(IMenuItem item, int position, IEnumerable<IMenuItem> items, View convertView, ViewGroup parent)
        {
            if (!(item is PageMenuItem menuitem))
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                return null;
            }

            if (convertView == null)
                // First create new menu item view
                convertView = LayoutInflater.Inflate(Resource.Layout.item_header_expanded_mainmenu, null);

            Button view = convertView.FindViewById<Button>(Resource.Id.view);

            // Important: As the layout may be reused, first clear the bindings
            RemoveBindings(view);

            Drawable icon = IconResolver.Resolve(this, item.IconName);
            view.SetCompoundDrawablesWithIntrinsicBounds(icon, null, null, null);
            view.Text = item.DisplayName;

            // Then create new bindings
            SetupButtonBinding(view, Logic.MenuItemCommand, menuitem);

            SetupSetterBinding<bool, View>(view, menuitem, "IsSelected", (value, ll) =>
            {
                if (value)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.menuselectedbtn));
                else
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.menunormalbtn, null));
            });

            return convertView;
        }
        
        /// <summary>
        /// The base class gets the first chance at the request. Only OpenTargetArgs is handled
        /// here, and any other request type leaves Handled unchanged.
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);
            if (e.Handled)
                return;

            if (e is OpenTargetArgs)
            {
                var ota = e as OpenTargetArgs;
                // The target id is resolved to a view type within this activity's assembly. A null
                // result leaves the request unhandled.
                Type targetViewType = await ((MobileApplicationBase)XDroidApplicationBase.Current).FindViewTypeByID(ota.Target, this.GetType().Assembly);
                if (targetViewType == null)
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    e.Handled = false;
                    return;
                }

                Dictionary<string, string> targetParameters = new Dictionary<string, string>();
                // The string is split on '&' and then on '=', keeping only the first two parts.
                // For example, " a = 1 &b&c=2=3" gives a→"1" and c→"2", and b is dropped. A
                // repeated key makes Dictionary.Add throw, and a null TargetParameters throws on
                // Split.
                foreach (var param in ota.TargetParameters.Split('&'))
                {
                    var paramSplitted = param.Split('=');
                    if (paramSplitted.Length > 1)
                    {
                        targetParameters.Add(paramSplitted[0].Trim(), paramSplitted[1].Trim());
                    }
                }

                // Navigated and Handled are set only after the navigation task completes, so a
                // failed navigation leaves both flags unset.
                await _navigator.NavigateToAsync(targetViewType, targetParameters);
                ota.Navigated = true;
                e.Handled = true;
            }
        }



    }
}
