/*
 * Serializable collection of AXKnihaProperty items. Each inserted item gets the collection's kniha
 * data source, which is null if kniha was not assigned first.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    public class AXKnihaProperties : AXSerializialbleCollection<AXKnihaProperty>
    {
        public AXViewDataSource kniha;
        public AXKnihaProperties(AXForm form, string name = null) : base(form, name)
        {
        }

        protected override Type[] ComponentTypes
        {
            get
            {
                // AXKnihaProperty is the only element type listed.
                return new Type[] { typeof(AXKnihaProperty) };
            }
        }

        protected override void InsertItem(int index, AXKnihaProperty item)
        {
            // Items inserted before kniha is assigned keep a null Kniha; a later change to kniha
            // does not update existing items.
            item.Kniha = this.kniha;
            base.InsertItem(index, item);
        }

        public override string ToString()
        {
            return "Sloupce";
        }
    }
}
