/*
 * An Android activity that hosts the BewohnerVL view logic and turns its commands and properties
 * into on-screen behaviour. OnCreate sets the layout and registers a FragmentNavigator for the
 * main content area, and OnDestroy unregisters it. The binding step wires the header, status texts
 * and two navigation-drawer lists to the logic, and two render callbacks draw and rebind each
 * drawer row. Requests the base class leaves unhandled come back through OnViewActionRequested.
 * There, OpenTargetArgs resolve a view type and navigate the shared navigator, and
 * BrowseBewohnerArgs show a browse dialog over the current list.
 */
namespace DORRIVIK.Droid
{
	using System;
	using Android.App;
	using AndroidX.Fragment.App;
	using DORRIVIK.Shared;
  using DORRIVIK.Shared.VL;
  using Zendanix.Belmerel.Android;
  using Zendanix.Belmerel.Shared;
  using Zendanix.Belmerel.Mobile;
	using System.Threading.Tasks;
	using Android.OS;
	using Android.Content.Res;
	using Android.Views;
	using Android.Graphics;
	using DORRIVIK.Droid.PlatformHelpers;
	using Android.Widget;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections;
	using Android.Content;
	using System.ComponentModel;

	/// <summary>
	/// The activity is not the launcher entry and is registered as "BewohnerView" for every device
	/// form and platform. AdjustPan makes the soft keyboard pan the window rather than resize it.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("BewohnerView", Zendanix.Belmerel.Shared.DeviceFormEnum.All, Zendanix.Belmerel.Shared.DevicePlatformEnum.All)]
	public class BewohnerActivity : EDKMActivityBase
	{
		/// <summary>
		/// One converter is shared by all instances, but only the title-panel setter below uses it;
		/// the row renderers build their own converters.
		/// </summary>
		private static SolidColorConverter _colorCnv = new SolidColorConverter();

		/// <summary>
		/// Whatever this returns becomes base.Logic, and the Logic property casts it back. Both
		/// must keep agreeing on BewohnerVL.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new BewohnerVL();
		}

		/// <summary>
		/// This hides the base property with a typed view of the same object. The cast throws
		/// InvalidCastException if base.Logic is not a BewohnerVL.
		/// </summary>
		protected new BewohnerVL Logic
		{
			get
			{
				return (BewohnerVL)base.Logic;
			}
		}

		/// <summary>
		/// The navigator is created in OnCreate, is used by OnViewActionRequested to show target
		/// views, and is unregistered in OnDestroy.
		/// </summary>
		private FragmentNavigator _navigator;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// The layout must be set first, because the navigator is given
			// MainContentFragmentLayout as its container and that view comes from this layout.
			SetContentView(Resource.Layout.EDKMActivity);

			_navigator = new FragmentNavigator(this, Resource.Id.MainContentFragmentLayout, "MainNavigator");

			RegisterNavigator(_navigator);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The same instance that was registered in OnCreate is unregistered here, after the
			// base teardown.
			UnRegisterNavigator(_navigator);
		}

		protected override void OnStop()
		{
			base.OnStop();
		}

		/// <summary>
		/// Sets the logout and version captions from the keys "Global_Logout" and "Global_Version",
		/// with the given texts as defaults.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			 base.OnCustomizeControls();

			//Customized ResType: CustomizeElementCaption
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.LogoutBtn), "Global_Logout", "Logout", null, null, null, false, false);

			//Customized ResType: CustomizeElementCaption
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.SystemInfoText), "Global_Version", "Version:", null, null, null, false, false);
		}
    /// <summary>
    /// A hamburger PageMenuItem is built locally and is never added to Logic.MenuItems. It serves
    /// only as the command parameter for the expand and collapse buttons, so MenuItemCommand
    /// receives Target "ToggleMenu" for both.
    /// </summary>
    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();

      PageMenuItem Button_Hamburger = new PageMenuItem();
      Button_Hamburger.ID = new Guid("92E32B0C-34E7-45AD-9A4E-550D3D589ED1");
      Button_Hamburger.Name = "Hamburger";
      Button_Hamburger.DisplayName = string.Empty;
      Button_Hamburger.IconName = "HamburgerIcon";
      Button_Hamburger.SeqNr = -100;
      Button_Hamburger.ShortName = "H";
      Button_Hamburger.BackColor = "#00000000";
      Button_Hamburger.ForeColor = "#FF000000";
      Button_Hamburger.Target = "ToggleMenu";
      Button_Hamburger.TargetParameter = string.Empty;

      {
        var ctrl = FindViewById<Button>(Resource.Id.AboutBtn);
        // AboutBtn is bound only when this layout contains it; the other controls are passed to
        // the setup calls as found.
        if (ctrl != null)
        {
          //Binding BindingDefinition ButtonBinding
          SetupButtonBinding(ctrl, Logic.AboutCommand, false);
        }
      }

      //Binding BindingDefinition TextViewBinding
      SetupTextViewBinding(FindViewById<Button>(Resource.Id.MainHeaderText), Logic, "CurrentCaption");

      //Binding BindingDefinition TextViewBinding
      SetupTextViewBinding(FindViewById<Button>(Resource.Id.MainHeaderText2), Logic, "CurrentMenuItem.DisplayName");

      //Binding BindingDefinition ClickEventBinding
      SetupClickBinding(FindViewById<Button>(Resource.Id.Button_Show_Expanded), Logic.MenuItemCommand, Button_Hamburger);

      //Binding BindingDefinition ClickEventBinding
      SetupClickBinding(FindViewById<Button>(Resource.Id.Button_Collapse), Logic.MenuItemCommand, Button_Hamburger);

      //Binding BindingDefinition ViewVisibilityBinding
      SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Button_Collapse), Logic.MenuExpandedFS, "Visible", false);

      //Binding BindingDefinition ButtonBinding
      SetupButtonBinding(FindViewById<Button>(Resource.Id.BewohnerLeftBtn), Logic.BewohnerLeftCommand, false);

      //Binding BindingDefinition ButtonBinding
      SetupButtonBinding(FindViewById<Button>(Resource.Id.BewohnerRightBtn), Logic.BewohnerRightCommand, false);

      //Binding BindingDefinition ButtonBinding
      SetupButtonBinding(FindViewById<Button>(Resource.Id.MainHeaderText), Logic.BewohnerBrowseCommand, false);

      //Binding BindingDefinition ButtonBinding
      SetupButtonBinding(FindViewById<Button>(Resource.Id.MainHeaderText2), Logic.BewohnerBrowseCommand, false);

      //Binding BindingDefinition SetterBinding
      SetupSetterBinding(FindViewById<RelativeLayout>(Resource.Id.MainTitlePanel), Logic, "CurrentMenuItem", 
        new Action<IMenuItem, RelativeLayout>( (IMenuItem value, RelativeLayout background) =>
          {
            // This runs with each new CurrentMenuItem. A value that is not a MenuItemBase,
            // including null, leaves the title panel's background unchanged.
            DORRIVIK.Shared.MenuItemBase menuItem = value as DORRIVIK.Shared.MenuItemBase;
            if (menuItem != null)
            {
              Android.Graphics.Color convertedColor;
              // A selected item tints the panel with its own BackColor through the "mild"
              // conversion and the two-letter UI language code. An unselected one falls back to
              // the PageMenuItemBack resource colour.
              if (value.IsSelected)
              {
                var bck1 = menuItem.BackColor;
                convertedColor = _colorCnv.Convert(bck1, "mild", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
              }
              else
              {
                convertedColor = Resources.GetColor(Resource.Color.PageMenuItemBack, null);
              }

              background.SetBackgroundColor(convertedColor);
            }
          }),
        null);

      //Binding BindingDefinition TextViewBinding
      SetupTextViewBinding(FindViewById<TextView>(Resource.Id.SystemInfoText3), EDKMApplication.Current.CurrentUser.BO, "Kuerzel");

      //Binding BindingDefinition TextViewBinding
      SetupTextViewBinding<object>(FindViewById<TextView>(Resource.Id.SystemInfoText2), EDKMApplication.Current,
        "CurrentDateTime",
        new Zendanix.Belmerel.Shared.FormatConverter(),
        "t");

      //Binding BindingDefinition TextViewBinding
      SetupTextViewBinding(FindViewById<TextView>(Resource.Id.SystemInfoText1Rtl), EDKMApplication.Current,
        "CurrentDateTime",
        new Zendanix.Belmerel.Shared.FormatConverter(),
        "d");

      //Binding BindingDefinition ButtonBinding
      SetupButtonBinding(FindViewById<Button>(Resource.Id.LogoutBtn), Logic.LogoutCommand, false);

      //Binding BindingDefinition ButtonBinding
      SetupButtonBinding(FindViewById<Button>(Resource.Id.LockButton), Logic.LockCommand, false);

      //Binding BindingDefinition ButtonBinding
      SetupButtonBinding(FindViewById<Button>(Resource.Id.ProfileBtn), Logic.UserProfileCommand, false);

      //Binding BindingDefinition ListViewBinding
      SetupListViewBinding(FindViewById<ListView>(Resource.Id.NavigationDrawer), Logic.MenuItems, RenderMenuItem, Logic, "CurrentMenuItem", false);
      
      //Binding BindingDefinition ListViewBinding
      SetupListViewBinding(FindViewById<ListView>(Resource.Id.NavigationDrawerExpanded), Logic.MenuItems, RenderExpandedMenuItem, Logic, "CurrentMenuItem", false);

      //Binding BindingDefinition ViewVisibilityBinding
      SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.NavigationDrawerExpanded), Logic.MenuExpandedFS, "Visible", false);

      // The status-bar binding is set up after all the control bindings.
      SetupStatusBarBinding();
    }

    /// <summary>
    /// Renders a row of the collapsed drawer, and the sub-item rows of group entries in both
    /// drawers. Android hands back recycled rows in convertView, so every row clears its old
    /// bindings before binding the current item. A page row shows only an icon, with no caption.
    /// </summary>
    private View RenderMenuItem(IMenuItem item, int position, IEnumerable<IMenuItem> items, View convertView, ViewGroup parent)
    {
      if (item is DORRIVIK.Shared.PageMenuItem)
      {
        var menuitem = item as DORRIVIK.Shared.PageMenuItem;

        if (convertView == null)
          convertView = LayoutInflater.Inflate(Resource.Layout.MenuView, null);

        convertView.Tag = item.Name;

        // Bindings remove

        var itemTitle = convertView.FindViewById<RelativeLayout>(Resource.Id.MenueItemBackground);
        // Without this, a recycled row would keep the bindings of the item it showed before, and
        // both items' changes would repaint it.
        this.RemoveBindings(itemTitle);

        // BackColor Binding

        {
          var resourceConverter = new SolidColorConverter();
          // The background panel always gets the item's BackColor. Selection state is drawn on the
          // button by the setter below, not on this panel.
          itemTitle.SetBackgroundColor(resourceConverter.Convert(menuitem.BackColor, "mild", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
        }

        // Selected-State Binding
        var but = convertView.FindViewById<Button>(Resource.Id.MenueItemText);
        this.RemoveBindings(but);

        // Icon Binding

        {
          var drawable = IconResolver.Resolve(this, menuitem.IconName);
          but.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null);
        }

        // Click Binding
        this.SetupButtonBinding<DORRIVIK.Shared.PageMenuItem>(but, Logic.MenuItemCommand, menuitem, false);

        // IsSelected true paints the button in the item's BackColor ("mild" conversion). False
        // paints it PageMenuItemBack, so only the selected row stands out.
        this.SetupSetterBinding<bool, View>(but, menuitem, "IsSelected",
                 (value, ll) =>
                 {
                   if (value)
                   {
                     var resourceConverter = new SolidColorConverter();
                     ll.SetBackgroundColor(resourceConverter.Convert(menuitem.BackColor, "mild", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

                   }
                   else
                   {
                     ll.SetBackgroundColor(Resources.GetColor(Resource.Color.PageMenuItemBack, null));
                   }
                 },
                 null);

        return convertView;
      }
      else if (item is DORRIVIK.Shared.GroupMenuItem)
      {
        // When a debugger is attached, execution pauses whenever a group row is rendered; without
        // one this has no effect.
        if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
        var group = item as DORRIVIK.Shared.GroupMenuItem;

        // A recycled view without MenuSubItemList came from a page row and cannot hold sub-items,
        // so the group layout is inflated again.
        if (convertView == null || convertView.FindViewById<ListView>(Resource.Id.MenuSubItemList) == null)
          convertView = LayoutInflater.Inflate(Resource.Layout.MenuGroupView, null);

        var itemTitle = convertView.FindViewById<Button>(Resource.Id.MenueItemText);
        this.RemoveBindings(itemTitle);
        this.SetupButtonBinding<DORRIVIK.Shared.GroupMenuItem>(itemTitle, Logic.GroupMenuItemCommand, group, false);

        var itemTitle2 = convertView.FindViewById<RelativeLayout>(Resource.Id.MenueItemBackground);
        this.RemoveBindings(itemTitle2);

        {
          var resourceConverter = new SolidColorConverter();
          itemTitle2.SetBackgroundColor(resourceConverter.Convert(group.BackColor, "mild", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
        }

        // The sub-list is bound to a new ObservableCollection copied from group.SubItems, so later
        // changes to SubItems do not reach this list. Sub-rows use RenderMenuItem and share
        // CurrentMenuItem as their selection.
        var List = convertView.FindViewById<ListView>(Resource.Id.MenuSubItemList);
        this.RemoveBindings(List);

        // Render Sub Items

        SetupListViewBinding(List, new ObservableCollection<IMenuItem>(group.SubItems), RenderMenuItem, Logic, "CurrentMenuItem", false);

        return convertView;
      }

      // Item types other than PageMenuItem and GroupMenuItem produce no view, and the debugger
      // pauses if one is attached.
      if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
      return null;
    }

    /// <summary>
    /// This mirrors RenderMenuItem for the expanded drawer. It inflates MenuViewExpanded and sets
    /// captions from DisplayName, but does not tag the row. Sub-items of groups are still drawn by
    /// RenderMenuItem in the collapsed style.
    /// </summary>
    private View RenderExpandedMenuItem(IMenuItem item, int position, IEnumerable<IMenuItem> items, View convertView, ViewGroup parent)
    {
      if (item is DORRIVIK.Shared.PageMenuItem)
      {
        var menuitem = item as DORRIVIK.Shared.PageMenuItem;

        if (convertView == null)
          convertView = LayoutInflater.Inflate(Resource.Layout.MenuViewExpanded, null);

        // Bindings remove

        var itemTitle = convertView.FindViewById<RelativeLayout>(Resource.Id.MenueItemBackground);
        this.RemoveBindings(itemTitle);

        // BackColor Binding

        {
          var resourceConverter = new SolidColorConverter();
          itemTitle.SetBackgroundColor(resourceConverter.Convert(menuitem.BackColor, "mild", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
        }

        // Selected-State Binding
        var but = convertView.FindViewById<Button>(Resource.Id.MenueItemText);
        this.RemoveBindings(but);

        // Caption Binding

        {
          // The caption is set once per render and is not bound, so a DisplayName change shows
          // only when the row is rendered again.
          but.Text = menuitem.DisplayName;
        }

        // Icon Binding

        {
          var drawable = IconResolver.Resolve(this, menuitem.IconName);
          but.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null);
        }

        // Click Binding
        this.SetupButtonBinding<DORRIVIK.Shared.PageMenuItem>(but, Logic.MenuItemCommand, menuitem, false);

        this.SetupSetterBinding<bool, View>(but, menuitem, "IsSelected",
                 (value, ll) =>
                 {
                   if (value)
                   {
                     var resourceConverter = new SolidColorConverter();
                     ll.SetBackgroundColor(resourceConverter.Convert(menuitem.BackColor, "mild", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

                   }
                   else
                   {
                     ll.SetBackgroundColor(Resources.GetColor(Resource.Color.PageMenuItemBack, null));
                   }
                 },
                 null);

        return convertView;
      }
      else if (item is DORRIVIK.Shared.GroupMenuItem)
      {
        // With a debugger attached, execution pauses when a group row is rendered in the expanded
        // drawer.
        if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
        var group = item as DORRIVIK.Shared.GroupMenuItem;

        if (convertView == null || convertView.FindViewById<ListView>(Resource.Id.MenuSubItemList) == null)
          convertView = LayoutInflater.Inflate(Resource.Layout.MenuGroupView, null);

        var itemTitle = convertView.FindViewById<Button>(Resource.Id.MenueItemText);
        this.RemoveBindings(itemTitle);

        // Caption Binding

        {
          itemTitle.Text = group.DisplayName;
        }

        this.SetupButtonBinding<DORRIVIK.Shared.GroupMenuItem>(itemTitle, Logic.GroupMenuItemCommand, group, false);

        var itemTitle2 = convertView.FindViewById<RelativeLayout>(Resource.Id.MenueItemBackground);
        this.RemoveBindings(itemTitle2);

        {
          var resourceConverter = new SolidColorConverter();
          itemTitle2.SetBackgroundColor(resourceConverter.Convert(group.BackColor, "mild", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
        }

        var List = convertView.FindViewById<ListView>(Resource.Id.MenuSubItemList);
        this.RemoveBindings(List);

        // Render Sub Items

        SetupListViewBinding(List, new ObservableCollection<IMenuItem>(group.SubItems), RenderMenuItem, Logic, "CurrentMenuItem", false);

        return convertView;
      }

      if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
      return null;
    }

    /// <summary>
    /// The base class gets the first chance, and anything it marks Handled is left alone. Request
    /// types other than the two below pass through with Handled unchanged.
    /// </summary>
    protected override async Task OnViewActionRequested(ViewRequestArgs e)
    {
      await base.OnViewActionRequested(e);

      if (e.Handled)
        return;

      if (e is OpenTargetArgs)
      {
        var ota = e as OpenTargetArgs;

        // The target view is looked up by ID in this activity's assembly, with
        // "NotImplementedView" as the fallback. If neither exists the request stays unhandled and
        // no navigation happens.
        var operationView = await EDKMApplication.Current.FindViewTypeByID(ota.Target, GetType().Assembly);
        if (operationView == null)
        {
          operationView = await EDKMApplication.Current.FindViewTypeByID("NotImplementedView", GetType().Assembly);
          if (operationView == null)
          {
            if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
            e.Handled = false;
            return;
          }
        }

        Dictionary<string, string> parameter = new Dictionary<string, string>();
        // TargetParameters is parsed as '&'-separated key=value pairs with trimmed parts, so " a =
        // 1 &b=2" gives {a:"1", b:"2"}. Pieces without '=' are skipped, so an empty string yields
        // no entries. "k=v=w" keeps only "v", and a repeated key makes Dictionary.Add throw
        // ArgumentException. TargetParameters must not be null.
        foreach (var component in ota.TargetParameters.Split('&'))
        {
          var kv = component.Split('=');
          if (kv.Length > 1)
            parameter.Add(kv[0].Trim(), kv[1].Trim());
        }

        // Navigated and Handled are set only after the navigation has completed.
        await _navigator.NavigateToAsync(operationView, parameter);
        ota.Navigated = true;
        e.Handled = true;
      }
      else if (e is BrowseBewohnerArgs)
      {
        var bba = e as BrowseBewohnerArgs;

        // The dialog gets its own copy of CurrentBewohnerList instead of the application's
        // collection.
        bba.BewohnerList = new List<BewohnerBO>();

        foreach(var bewohner in EDKMApplication.Current.CurrentBewohnerList)
        {
          bba.BewohnerList.Add(bewohner);
        }

        BewohnerBrowseDialog dlg = new BewohnerBrowseDialog(this);
        // Control returns after the dialog closes. The request is then marked handled whatever the
        // dialog returns.
        var idx = (await dlg.ShowDialogAsync(bba)).Result;

        bba.Handled = true;
      }
    }
  }
}
