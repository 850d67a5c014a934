/*
 * Holds named filters that are not created from serialization, and stamps each inserted filter
 * with the collection's Parent. Changing Parent later does not update filters already inserted.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Torravio.Framework.Application
{
    public class FiltersColl : AXSerializialbleCollection<AXNamedFilter>
    {
        public FiltersColl(AXForm form, string name = null) : base(form, name)
        {
            this.CanCreateItemsFromSerialization = false;
        }
        internal AXNamedFilter Parent;
        protected override void InsertItem(int index, AXNamedFilter item)
        {
            base.InsertItem(index, item);
            item.Parent = Parent;
        }
    }
}
