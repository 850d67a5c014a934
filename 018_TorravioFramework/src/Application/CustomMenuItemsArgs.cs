/*
 * Event data that carries a settable list of menu items.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Framework.Application
{
    public class CustomMenuItemsArgs : EventArgs
    {
        public List<AXMenuItem> Items { get; set; }
    }
}
