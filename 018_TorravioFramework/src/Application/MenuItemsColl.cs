/*
 * Holds menu items and attaches each inserted item to the collection's Menu.
 */
using DevExpress.Xpo;
using System.Collections.Generic;

namespace Torravio.Framework.Application
{
    public class MenuItemsColl<T> : AXSerializialbleCollection<T>
        where T: AXMenuItem
    {
        public AXMenu Menu;

        /// <summary>
        /// Menu is assigned only at insertion. Items added while Menu is null stay unattached and
        /// are not updated if Menu is set later.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            if (Menu != null)
                item.Menu = Menu;
            base.InsertItem(index, item);            
        }

        public MenuItemsColl(AXForm form, string name = null) : base(form, name) { }

        /// <summary>Adds the items in their order, each attached to Menu as by Add.</summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }

        public override void OnLoading()
        {
            base.OnLoading();
        }
        

    }
}
