/*
 * Fills the inherited menu with fixed sample data for design mode. It builds three expanded
 * groups, Groupitem0 to Groupitem2, with two page items each, then adds one top-level page item
 * and makes a sub item current. All of this runs in the constructor, so creating the object is
 * enough to get a populated menu.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BewohnerDemoVL : BewohnerVL
    {
        public BewohnerDemoVL()
        {
            DORRIVIKApplicationSource.IsDesignMode = true;


            string[] farben = new string[] { "#FFFF0000", "#FF00FF00", "#FF0000FF" };
            for (int i = 0; i < 3; i += 1)
            {
                GroupMenuItem gm = new GroupMenuItem();


                gm.Name = string.Format("Groupitem{0}", i);
                gm.DisplayName = string.Format("Groupitem{0}", i);
                gm.ShortName = string.Format("GI{0}", i);
                gm.SeqNr = i + 1;
                gm.ForeColor = "#FF000000";
                gm.BackColor = "#FF0000FF";
                gm.Expanded = true;

                MenuItems.Add(gm);


                for (int y = 0; y < 2; y += 1)
                {


                    // Colour is picked by y % 3, but y is only 0 or 1, so only the first two
                    // farben entries are used. The names Menuitem0 and Menuitem1 repeat in every
                    // group.
                    gm.SubItems.Add(new PageMenuItem() { Name = string.Format("Menuitem{0}", y), DisplayName = string.Format("Menuitem{0}", y), ShortName = string.Format("MI{0}", y), SeqNr = y + 1, ForeColor = "", IconName = "", BackColor = farben[y % 3] });
                }

            }
            // This page item is appended after the loop, so it sits at index 3, behind the three
            // groups.
            MenuItems.Add(new PageMenuItem() { Name = string.Format("Menuitem{0}", 4), DisplayName = string.Format("Menuitem{0}", 4), ShortName = string.Format("MI{0}", 4), SeqNr = 6, ForeColor = "", BackColor = farben[0] });

            // MenuItems[1] is Groupitem1, because the groups fill indices 0 to 2. SubItems[1] is
            // its Menuitem1.
            CurrentMenuItem = (MenuItems[1] as GroupMenuItem).SubItems[1];
        }

    }
}
