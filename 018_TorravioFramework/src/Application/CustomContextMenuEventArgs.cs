/*
 * Event data that lets handlers extend the context menu for a data item. Buttons and submenus are
 * built on the menu's own form and then placed into Menu.Items.
 */
using System;
using System.Drawing;
using System.Linq;

namespace Torravio.Framework.Application
{
    public class CustomContextMenuEventArgs : EventArgs
    {
        public AXMenu Menu;
        public Object Data;
        public void AddMenuItem(string caption, EventHandler clickHandler, int position = -1, Image smallImage = null, bool beginGroup = false)
        {
            var button = new AXButtonDataField(Menu.Form) { Caption = caption, SmallImage = smallImage };
            button.Clicked += clickHandler;
            // A negative position appends the item. Any other position is clamped to the item
            // count, so position 10 on a 3-item menu inserts at index 3, which is the end. The
            // click handler is attached before the item is added.
            if (position < 0)
            {
                Menu.Items.Add(new AXMenuItem(Menu.Form) { Control = button, BeginGroup = beginGroup });
            }
            else
            {
                position = Math.Min(position, Menu.Items.Count);
                Menu.Items.Insert(position, new AXMenuItem(Menu.Form) { Control = button, BeginGroup = beginGroup });
            }
        }
        /// <summary>
        /// Submenus are always appended, and each one is returned so the caller can fill it.
        /// </summary>
        public AXMenu AddSubMenuItem(string caption, bool beginGroup = false, Image smallImage = null)
        {
            AXMenu menu = new AXMenu(Menu.Form, "MenuPage") { Caption = caption, BeginGroup = beginGroup, SmallImage = smallImage };
            Menu.Items.Add(menu);
            return menu;
        }

        public CustomContextMenuEventArgs(AXMenu menu, Object data)
        {
            Menu = menu;
            this.Data = data;
        }
    }
}
