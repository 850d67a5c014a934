/*
 * A menu holds an ordered MenuItemsColl of child items and offers helpers to append a button,
 * insert next to an existing item, clear, and search recursively. Both constructors make the menu
 * visible and create Items pointing back to this menu; only the three-argument one sets
 * CanCreateItemsFromSerialization. GetItems hands CustomItems subscribers a copied list, so they
 * can reshape what is shown without touching Items. Clear is the only member here that raises
 * MenuChanged.
 */
using Torravio.Framework.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;
using static Torravio.Framework.Application.AXMenuItem;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Nabídka. V UI se obvykle zobrazuje jako:-
    /// a) Menu v horní části formu podle formSytlu
    /// b) Samostatná nabídka na pásu karet
    /// c) "Kontextové" menu grindu
    /// d) Menu tlačítka
    /// </summary>
    public class AXMenu : AXMenuItem
    {
        protected override void OnBeforeSerialization(object sender, EventArgs e)
        {
            base.OnBeforeSerialization(sender, e);
        }

        bool _AllowMinimize;
        [AXBindable("AllowMinimize")]
        public bool AllowMinimize
        {
            get { return GetMemberValue(nameof(AllowMinimize), ref _AllowMinimize); }
            set { SetMemberValue(nameof(AllowMinimize), value, ref _AllowMinimize); }
        }

        /// <summary>
        /// Created in the constructors, so Items is not null unless the setter assigns null.
        /// </summary>
        MenuItemsColl<AXMenuItem> _Items;


        ///<summary>
        /// Menu. Podle nastavení na pás karet s nápisem na kartě nebo menu nebo tlačítko.
        /// Zde jsou všechny položky menu definovány.
        /// </summary>
        [AXSerializable]
        public MenuItemsColl<AXMenuItem> Items
        {
            get
            {
                return _Items;
            }
            set
            {
                _Items = value;
            }
        }

        public bool IsClickable
        {
            get;set;
        }
        public string ClickableCaption
        {
            get;set;
        }
       
        public AXMenu(AXForm form, string name, bool canCreateFromSerialization = false) : base(form, name)
        {
            Visible = true;
            _Items = new MenuItemsColl<AXMenuItem>(Form, nameof(Items)) { ElementsDefaultName = "Item", Menu = this, CanCreateItemsFromSerialization = canCreateFromSerialization };
        }

        public AXMenu(AXForm form, string name = null) : base(form, name)
        {
            Visible = true;
                _Items = new MenuItemsColl<AXMenuItem>(Form, nameof(Items)) { ElementsDefaultName = "Item", Menu = this };
        }

        /// <summary>
        /// A null item is ignored. With an empty list or no anchor, the item is appended. Otherwise
        /// the anchor is matched by reference: for [A,B,C] and behindItem B, the item goes in at
        /// index 2, giving [A,B,X,C]. If the anchor is not found, the item is not added.
        /// </summary>
        public void InsertBehind(AXMenuItem item, AXMenuItem behindItem)
        {
            if (item != null)
            {
                if (Items.Count == 0 || behindItem == null)
                {
                    Items.Add(item);
                }
                else
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        if (Items[i] == behindItem)
                        {
                            Items.Insert(i + 1, item);
                            return;
                        }
                    }
                }
            }
        }





        /// <summary>
        /// Same rules as InsertBehind, but the item takes the anchor's own index: for [A,B,C] and
        /// beforeItem B, the item goes in at index 1, giving [A,X,B,C].
        /// </summary>
        public void InsertBefore(AXMenuItem item, AXMenuItem beforeItem)
        {
            if (item != null)
            {
                if (Items.Count == 0 || beforeItem == null)
                {
                    Items.Add(item);
                }
                else
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        if (Items[i] == beforeItem)
                        {
                            Items.Insert(i, item);
                            return;
                        }
                    }
                }
            }
        }

        public void Clear()
        {
            Items.Clear();
            // Raised after the items are gone; Add and Insert in this class do not raise it.
            OnMenuChanged(this, new EventArgs());
        }

        protected virtual void OnMenuChanged(object sender, EventArgs e)
        {
            MenuChanged?.Invoke(sender, e);
        }

        public event EventHandler MenuChanged;

        public AXMenuItem AddButtonItem(string caption,
         EventHandler click, string imageName = null,
         bool enabled = true
          )
        {
            // The button gets no name; it is returned so the caller can set it up further.
            AXMenuButton q = new AXMenuButton(Form)
            {
                Caption = caption,
                Enabled = enabled,
                ImageName = imageName
            };
            q.Clicked += click;
            Items.Add(q);
            return q;
        }

        public delegate void CustomItemsDelegate(AXMenu forMenu, CustomMenuItemsArgs e);
        public event CustomItemsDelegate CustomItems;

        /// <summary>
        /// Vrací položky nabídky. Metoda je zde kvůli možnosti nabídku upravit.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerable<AXMenuItem> GetItems()
        {
            // Items is copied into a new list, so handlers can add, remove or reassign args.Items
            // without changing the menu; whatever args.Items holds afterwards is returned.
            CustomMenuItemsArgs args = new CustomMenuItemsArgs()
            {
                Items = Items.ToList<AXMenuItem>()
            };
            CustomItems?.Invoke(this, args);
            return args.Items;
        }

        public AXMenuItem FindItem(Func<AXMenuItem, bool> cond)
        {

            // Direct children, submenus included, are tested first. Then each submenu is searched
            // depth-first in order, and the first match wins. It returns null when nothing
            // matches.
            var item = Items.OfType<AXMenuItem>().FirstOrDefault(x => cond(x));
            if (item != null) return item;

            foreach (AXMenu subMenu in Items.OfType<AXMenu>())
            {
                var sub = subMenu.FindItem(cond);
                if (sub != null) return sub;
            }
            return null;
        }
    }
}
