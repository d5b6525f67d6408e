// Stand-in for Mono.Android (Android.Widget.PopupMenu): a menu filled from the app's menu XML (any resource folder, one
// <item android:id=... android:title=...> per entry); Show opens it as an alert-style dialog with one button per visible
// item (id = the item's id), and tapping one raises MenuItemClick and closes the menu.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public partial class PopupMenu : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly string[] MenuKinds = { "menu", "drawable", "xml", "layout" };
        readonly Context _context;

        public PopupMenu(Context context, View anchor)
        {
            _context = context;
            // The anchor is only stored: Show never places the menu by it, while Android opens the
            // popup next to the anchor view.
            Anchor = anchor;
        }

        public View Anchor { get; }

        public PopupMenuItems Menu { get; } = new PopupMenuItems();

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        /// <summary>Adds the items of the menu resource.</summary>
        public void Inflate(int menuRes)
        {
            // As on Android, any XML resource holding a <menu> can be inflated, whatever folder it sits in.
            var index = Android.App.AndroidHost.ResourceIndex;
            var kind = MenuKinds.FirstOrDefault(k => index.GetName(k, menuRes) != null);
            if (kind == null)
                throw new Android.Content.Res.Resources.NotFoundException("Menu resource ID #0x" + menuRes.ToString("x"));
            var path = Path.Combine(Android.App.AndroidHost.ResourceFolder ?? string.Empty, kind, index.GetName(kind, menuRes) + ".xml");
            // Only the root's direct <item> elements are read, and only their id and title: items
            // inside a <group>, submenus and attributes such as android:visible, android:enabled
            // or android:orderInCategory are ignored here, while Android's inflater applies them.
            foreach (var item in XDocument.Load(path).Root.Elements("item"))
            {
                var id = (string)item.Attribute(AndroidNs + "id");
                var title = (string)item.Attribute(AndroidNs + "title");
                Menu.Add(id == null ? View.NoId : index.GetIdByReference(id), title == null ? string.Empty : index.ResolveText(title));
            }
        }

        public void Show()
        {
            var dialog = new Android.App.Dialog(_context);
            var root = new LinearLayout(_context) { Orientation = Orientation.Vertical };
            foreach (var item in Menu.Items.Where(x => x.IsVisible))
            {
                var button = new Button(_context) { Id = item.ItemId, Text = item.Title, Enabled = item.IsEnabled };
                button.Click += (s, e) =>
                {
                    dialog.Dismiss();
                    MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
                };
                root.AddView(button);
            }
            dialog.SetContentView(root);
            dialog.Show();
        }

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(PopupMenuItem item)
            {
                Item = item;
            }

            public PopupMenuItem Item { get; }

            public bool Handled { get; set; } = true;
        }

        /// <summary>The entries of a popup menu.</summary>
        public partial class PopupMenuItems
        {
            readonly List<PopupMenuItem> _items = new List<PopupMenuItem>();

            public IReadOnlyList<PopupMenuItem> Items => _items;

            public PopupMenuItem Add(int itemId, string title)
            {
                var item = new PopupMenuItem(itemId, title);
                _items.Add(item);
                return item;
            }

            public PopupMenuItem FindItem(int id)
            {
                return _items.FirstOrDefault(x => x.ItemId == id);
            }
        }

        public partial class PopupMenuItem
        {
            public PopupMenuItem(int itemId, string title)
            {
                ItemId = itemId;
                Title = title;
            }

            public int ItemId { get; }

            public string Title { get; private set; }

            public bool IsVisible { get; set; } = true;

            public bool IsEnabled { get; set; } = true;

            public PopupMenuItem SetTitle(string title)
            {
                Title = title;
                return this;
            }
        }
    }
}
