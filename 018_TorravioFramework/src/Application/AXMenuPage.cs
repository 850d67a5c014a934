using System;
using Torravio.Framework.Application;
using System.Xml.Serialization;
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Representuje jednu stránku vícestránkového menu. Stránka může mít několik grup, následně v grupách umístěny definice tlačítek (AXMenuButton) nebo jiné funkce menu. Každá stránka je proloženou ikonou, titulkem.
    /// Lze jí přiřadit stavy (např. Pokud nejsou žádné řádky zobrazeny v gridu).
    /// </summary>
    public class AXMenuPage : AXMenuItem
    {
        public AXMenuPage(AXForm form) : base(form, null)
        {

        }
        #region Groups

        MenuItemsColl<AXMenuPageGroup> _Groups;
        [AXSerializable]
        public MenuItemsColl<AXMenuPageGroup> Groups
        {
            get
            {
                if (_Groups == null)
                {
                    // Created on first read; it takes Menu as it is at that moment, so a Menu
                    // assigned later is not passed on to the collection.
                    _Groups = new MenuItemsColl<AXMenuPageGroup>(Form, nameof(Groups)) { ElementsDefaultName = "Group", Menu = Menu };
                }
                return _Groups;
            }
            set { _Groups = value; }
        }
        #endregion
    }

    /// <summary>
    /// Grupa menu.
    /// </summary>
    public class AXMenuPageGroup : AXMenuItem
    {
        MenuItemsColl<AXMenuItem> _Items;

        [AXSerializable]
        public MenuItemsColl<AXMenuItem> Items
        {
            get
            {
                if (_Items == null)
                {
                    // Created lazily like Groups and inherits this group's Menu at the time of the
                    // first read.
                    _Items = new MenuItemsColl<AXMenuItem>(Form, nameof(Items)) { ElementsDefaultName = "Item", Menu = Menu };
                }
                return _Items;
            }
            set { _Items = value; }
        }

        /// <summary>
        /// Unlike AXMenu.AddButtonItem there are no image or enabled arguments; the button stays at
        /// its defaults.
        /// </summary>
        public AXMenuItem AddButtonItem(string caption, EventHandler click)
        {
            AXMenuButton q = new AXMenuButton(Form) { Caption = caption };
            q.Clicked += click;
            Items.Add(q);
            return q;
        }
        public AXMenuPageGroup(AXForm form) : base(form, null)
        {

        }
    }

}
