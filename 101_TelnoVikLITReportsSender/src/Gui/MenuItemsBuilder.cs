/*
 * Rebuilds a menu from a list of actions fetched anew on each build and binds one new MenuItem to
 * each action. BuildMenuItems creates all the new items first. MenuItemUpdater then appends them
 * after the existing entries and, when disposed, removes the entries that were there before, so
 * the menu is never empty in between.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Actions;
using Menu = System.Windows.Forms.Menu;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    internal class MenuItemsBuilder
    {
        public MenuItemsBuilder([NotNull] Menu.MenuItemCollection menuItems, [NotNull] Func<IList<MainFormAction>> getActions)
        {
            this.menuItems = menuItems;
            this.getActions = getActions;
        }

        public void BuildMenuItems()
        {
            using(var menuItemUpdater = new MenuItemUpdater(menuItems))
                menuItemUpdater.Update(GetMenuItems());
        }

        private MenuItem[] GetMenuItems()
        {
            var menuItemsNew = new List<MenuItem>();
            foreach(var action in getActions())
            {
                var menuItem = new MenuItem();
                action.SetControlComponents(new Component[] {menuItem});
                action.UpdateState();
                menuItemsNew.Add(menuItem);
            }
            // At least one action is required, because the first item is marked as the default
            // item.
            menuItemsNew[0].DefaultItem = true;
            // A separator follows the default item only when other items come after it. For
            // example, three actions give the default item, a separator, then two items.
            if(menuItemsNew.Count > 1)
                menuItemsNew.Insert(1, new MenuItem("-"));
            return menuItemsNew.ToArray();
        }

        private class MenuItemUpdater : IDisposable
        {
            public MenuItemUpdater([NotNull] Menu.MenuItemCollection menuItems)
            {
                this.menuItems = menuItems;
            }

            public void Dispose()
            {
                foreach(MenuItem menuItem in subMenuItemsOld)
                    menuItems.Remove(menuItem);
            }

            public void Update([NotNull] MenuItem[] newMenuItems)
            {
                // The current entries are recorded before AddRange so that Dispose removes only
                // them and not the newly added items.
                subMenuItemsOld.Clear();
                foreach(MenuItem menuItem in menuItems)
                    subMenuItemsOld.Add(menuItem);
                menuItems.AddRange(newMenuItems);
            }

            [NotNull]
            private readonly Menu.MenuItemCollection menuItems;

            [NotNull]
            private readonly List<MenuItem> subMenuItemsOld = new List<MenuItem>();
        }

        [NotNull]
        private readonly Menu.MenuItemCollection menuItems;

        [NotNull]
        private readonly Func<IList<MainFormAction>> getActions;
    }
}
