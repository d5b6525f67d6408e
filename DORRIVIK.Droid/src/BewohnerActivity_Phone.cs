/*
 * Phone host activity for the Bewohner screens. It sets a layout with a fragment container and
 * registers a FragmentNavigator on it for the activity's lifetime. It also binds the title-bar
 * buttons and an expandable menu list to a BewohnerVL. Requests from the view logic arrive in
 * OnViewActionRequested. An OpenTargetArgs request finds a view type by ID, falling back to
 * "NotImplementedView", parses its key=value parameters and navigates the container. A
 * BrowseBewohnerArgs request copies the current resident list and shows a browse dialog. Top-level
 * menu rows come from RenderExpandedMenuItem, and group items show their sub-items in a nested
 * list rendered by RenderMenuItem.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;

namespace DORRIVIK.Droid
{
	[Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, ScreenOrientation=ScreenOrientation.Portrait,WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistrationAttribute("BewohnerView", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public partial class BewohnerActivity_Phone : EDKMActivityBase
	{
		/// <summary>
		/// Created and registered in OnCreate and unregistered in OnDestroy. OnViewActionRequested
		/// navigates through it, so open-target requests depend on OnCreate having run.
		/// </summary>
		private FragmentNavigator _navigator;

		private static SolidColorConverter _colorCnv = new SolidColorConverter();

		protected override ViewLogicBase CreateViewLogic()
		{
			return new BewohnerVL();
		}

		protected BewohnerVL Logic
		{
			get
			{
				return (BewohnerVL)base.Logic;
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.SetContentView(Resource.Layout.BewohnerActivity_Phone);
			// This must follow SetContentView, because the RETRMainFragment container only exists
			// once the layout is set.
			_navigator = new FragmentNavigator(this, Resource.Id.RETRMainFragment, "MainNavigator");
			this.RegisterNavigator(_navigator);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Unregistering on destroy pairs with RegisterNavigator in OnCreate.
			this.UnRegisterNavigator(_navigator);
		}
		protected override void OnStop()
		{
			base.OnStop();
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Version), "Global_Version", "Version:", null, null, null,
				false, false);
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			// A menu item built locally with a fixed ID and the target "ToggleMenu". The shown
			// code never adds it to Logic.MenuItems; it is only passed as the command parameter
			// from the title-bar and expand buttons.
			PageMenuItem menuexprender = new PageMenuItem();
			menuexprender.ID = new Guid("92E32B0C-34E7-45AD-9A4E-550D3D589ED1");
			menuexprender.Name = "Hamburger";
			menuexprender.DisplayName = String.Empty;
			menuexprender.IconName = "HamburgerIcon";
			menuexprender.SeqNr = -100;
			menuexprender.ShortName = "H";
			menuexprender.BackColor = "#00000000";
			menuexprender.ForeColor = "#FF000000";
			menuexprender.Target = "ToggleMenu";
			menuexprender.TargetParameter = string.Empty;
			// DvBCommand shows the current caption and MenuCommand shows the current menu item's
			// DisplayName. Both also run BewohnerBrowseCommand when pressed.
			this.SetupTextViewBinding(FindViewById<Button>(Resource.Id.DvBCommand), Logic,"CurrentCaption");
			this.SetupTextViewBinding(FindViewById<Button>(Resource.Id.MenuCommand), Logic, "CurrentMenuItem.DisplayName");
			this.SetupClickBinding(FindViewById<Button>(Resource.Id.TitleBarMenuButton), Logic.MenuItemCommand,menuexprender);
			this.SetupClickBinding(FindViewById<Button>(Resource.Id.ExpandMenuButton), Logic.MenuItemCommand,menuexprender);
			
			// The expand button and the menu list both follow MenuExpandedFS.Visible, so they
			// appear and disappear together.
			this.SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.ExpandMenuButton), Logic.MenuExpandedFS, "Visible", false);
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.BewohnerLeftCommand), Logic.BewohnerLeftCommand);
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.BewohnerRightCommand), Logic.BewohnerRightCommand);
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.DvBCommand), Logic.BewohnerBrowseCommand);
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.MenuCommand), Logic.BewohnerBrowseCommand);
			this.SetupListViewBinding(FindViewById<ListView>(Resource.Id.BewohnerMenuList), Logic.MenuItems, RenderExpandedMenuItem, Logic, "CurrentMenuItem");
			this.SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.BewohnerMenuList), Logic.MenuExpandedFS, "Visible", false);
			this.SetupStatusBarBinding();

		}


		/// <summary>
		/// Renders rows inside a group's nested sub-list. Unlike RenderExpandedMenuItem it sets no
		/// label text, only the icon, colours and command. A nested group recurses into this same
		/// method.
		/// </summary>
		private View RenderMenuItem(IMenuItem item, int position, IEnumerable<IMenuItem> items, View convertView, ViewGroup parent)
		{
			if (item is PageMenuItem)
			{
				var menuitem = item as PageMenuItem;
				View v = convertView;
				if (v == null)
				{
					v = LayoutInflater.Inflate(Resource.Layout.ListMenueItem, null);
				}

				var hpanel = v.FindViewById<RelativeLayout>(Resource.Id.MenuItemRightPanel);
				RemoveBindings(hpanel);
				// The right panel always shows the item's BackColor, while the label's background
				// below changes with selection.
				hpanel.SetBackgroundColor(_colorCnv.Convert(menuitem.BackColor, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				var label = v.FindViewById<Button>(Resource.Id.MenuItemTitle);
				RemoveBindings(label);
				var icon = IconResolver.Resolve(this, menuitem.IconName);
				label.SetCompoundDrawablesWithIntrinsicBounds(icon, null, null, null);

				SetupButtonBinding<PageMenuItem>(label, Logic.MenuItemCommand, menuitem);
				// This runs whenever IsSelected changes: a selected item takes its BackColor, and
				// an unselected one becomes transparent.
				this.SetupSetterBinding<bool, View>(label, menuitem, "IsSelected", (value, ll) =>
				{
					if (value)

					{
						ll.SetBackgroundColor(_colorCnv.Convert(menuitem.BackColor, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
					}
					else
					{
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent));
					}

				});
				return v;
			}
			else if (item is GroupMenuItem)
			{
				// This breaks only when a debugger is attached; otherwise rendering continues
				// normally.
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				GroupMenuItem menugroup = item as GroupMenuItem;
				View v = convertView;
				if (v == null)
				{
					v = LayoutInflater.Inflate(Resource.Layout.ListRecursiveMenueItem, null);
				}
				var label = v.FindViewById<Button>(Resource.Id.MenuItemTitle);
				RemoveBindings(label);
				SetupButtonBinding(label, Logic.GroupMenuItemCommand, menugroup);
				var hpanel = v.FindViewById<RelativeLayout>(Resource.Id.MenuItemRightPanel);
				RemoveBindings(hpanel);
				hpanel.SetBackgroundColor(_colorCnv.Convert(menugroup.BackColor, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				var submenus = v.FindViewById<Android.Widget.ListView>(Resource.Id.SubMenu);
				RemoveBindings(submenus);
				// The sub-items are copied into a new ObservableCollection, so items added to or
				// removed from menugroup.SubItems later do not show in this sub-list. A selection
				// here is still written to Logic.CurrentMenuItem.
				this.SetupListViewBinding(submenus, new System.Collections.ObjectModel.ObservableCollection<IMenuItem>(menugroup.SubItems), RenderMenuItem, Logic, "CurrentMenuItem");
				return v;

			}
			else
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				return null;
			}
		}

		/// <summary>
		/// Renders top-level entries of Logic.MenuItems. PageMenuItem rows get a title, icon,
		/// command and selection colour. GroupMenuItem rows get a title, a group command and a
		/// nested sub-list.
		/// </summary>
		private View RenderExpandedMenuItem(IMenuItem item, int position, IEnumerable<IMenuItem> items, View convertView, ViewGroup parent)
		{


			if (item is PageMenuItem)
			{
				var menuitem = item as PageMenuItem;

				View v = convertView;
				if (v == null)
				{
					v = LayoutInflater.Inflate(Resource.Layout.ListExpandedMenuItem, null);
				}

				var hpanel = v.FindViewById<RelativeLayout>(Resource.Id.MenuItemRightPanel);
				RemoveBindings(hpanel);
				hpanel.SetBackgroundColor(_colorCnv.Convert(menuitem.BackColor, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				var label = v.FindViewById<Button>(Resource.Id.MenuItemTitle);
				RemoveBindings(label);
				label.Text = menuitem.DisplayName;
				var icon = IconResolver.Resolve(this, menuitem.IconName);
				label.SetCompoundDrawablesWithIntrinsicBounds(icon, null, null, null);

				SetupButtonBinding<PageMenuItem>(label, Logic.MenuItemCommand, menuitem);
				this.SetupSetterBinding<bool, View>(label, menuitem, "IsSelected", (value, ll) =>
				{
					if (value)

					{
						ll.SetBackgroundColor(_colorCnv.Convert(menuitem.BackColor, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
					}
					else
					{
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent));
					}

				});

				return v;
			}
			else if (item is GroupMenuItem)
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				GroupMenuItem menugroup = item as GroupMenuItem;
				View v = convertView;
				if (v == null)
				{
					v = LayoutInflater.Inflate(Resource.Layout.ListRecursiveMenueItem, null);
				}
				var label = v.FindViewById<Button>(Resource.Id.MenuItemTitle);
				RemoveBindings(label);
				label.Text = menugroup.DisplayName;
				SetupButtonBinding(label, Logic.GroupMenuItemCommand, menugroup);
				var hpanel = v.FindViewById<RelativeLayout>(Resource.Id.MenuItemRightPanel);
				RemoveBindings(hpanel);
				hpanel.SetBackgroundColor(_colorCnv.Convert(menugroup.BackColor, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				var submenus = v.FindViewById<Android.Widget.ListView>(Resource.Id.SubMenu);
				RemoveBindings(submenus);
				this.SetupListViewBinding(submenus, new System.Collections.ObjectModel.ObservableCollection<IMenuItem>(menugroup.SubItems), RenderMenuItem, Logic, "CurrentMenuItem");
				return v;

			}
			else
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				return null;
			}

		}

		protected override async Task OnViewActionRequested(Zendanix.Belmerel.Shared.ViewRequestArgs e)
		{
			// The base class handles a request first; if it marks the request Handled, nothing
			// here runs.
			await base.OnViewActionRequested(e);
			if (e.Handled)
				return;

			if (e is OpenTargetArgs)
			{
				OpenTargetArgs ota = e as OpenTargetArgs;
				// The view type is looked up in this activity's assembly.
				Type t = await ((XDroidApplicationBase)XDroidApplicationBase.Current).FindViewTypeByID(ota.Target, this.GetType().Assembly);
				if (t == null)
				{
					t = await ((XDroidApplicationBase)XDroidApplicationBase.Current).FindViewTypeByID("NotImplementedView", this.GetType().Assembly);
					if (t == null)
					{
						if (Debugger.IsAttached)
						{
							Debugger.Break();
						}
						// If neither the target nor the fallback view is found, the request stays
						// unhandled.
						e.Handled = false;
						return;
					}
				}
				Dictionary<string, string> options = new Dictionary<string, string>();
				// Parameters use a key=value&key=value form. For example, "id=5&mode=edit" becomes
				// {id:"5", mode:"edit"}. A part without '=' is skipped, and "a=b=c" keeps only
				// "b". A repeated key makes Dictionary.Add throw.
				var pairs = ota.TargetParameters.Split(new char[] { '&' }, StringSplitOptions.None);
				foreach (var pair in pairs)
				{
					var entry = pair.Split(new char[] { '=' }, StringSplitOptions.None);
					if (entry.Length > 1)
						options.Add(entry[0].Trim(), entry[1].Trim());
				}
				await _navigator.NavigateToAsync(t, options);
				// Navigated is set only after the navigation task has completed.
				ota.Navigated = true;
				e.Handled = true;
				return;
			}
			else if (e is BrowseBewohnerArgs)
			{
				BrowseBewohnerArgs bba = e as BrowseBewohnerArgs;
				// The resident list is copied into a new list, so the dialog does not work on
				// EDKMApplication's own collection.
				bba.BewohnerList = new List<BewohnerBO>();
				foreach (var item in EDKMApplication.Current.CurrentBewohnerList)
				{
					bba.BewohnerList.Add(item);
				}
				BewohnerBrowseDialog_Phone dlg1 = new BewohnerBrowseDialog_Phone(this);
				var rr = (await dlg1.ShowDialogAsync(bba)).Result;
				// The request is marked handled once the dialog has closed, whatever result it
				// returned.
				bba.Handled = true;
				return;
			}
		}
	}
}
