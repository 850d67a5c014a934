/*
 * Serializable collection of grid views whose owner grid is held in View. Every inserted view gets
 * that grid as Parent and shares its Viewer.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    public class AXGridViewsCollection : AXSerializialbleCollection<AXGridViewControl>
    {
        public AXGridViewControl View;
        public AXGridViewsCollection(AXForm form, string name = null) : base(form, name)
        {
        }

        public override string ToString()
        {
            // Fixed caption, whatever the contents.
            return "Pohledy";
        }

        protected override Type[] ComponentTypes
        {
            get
            {
                // AXGridViewControl is the only element type listed.
                return new Type[] { typeof(AXGridViewControl) };
            }
        }

        protected override void InsertItem(int index, AXGridViewControl item)
        {
            // View must be assigned before any insert, because reading View.Viewer with View null
            // throws.
            item.Parent = View;
            item.Viewer = View.Viewer;
            base.InsertItem(index, item);
        }
    }
}
