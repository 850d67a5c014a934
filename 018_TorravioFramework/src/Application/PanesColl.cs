/*
 * A serializable collection of AXPane items that loads immediately rather than delayed, allows
 * only AXPane as its component type and shows "Panely" as its text.
 */
using System;
using DevExpress.Xpo;

namespace Torravio.Framework.Application
{
    public class PanesColl : AXSerializialbleCollection<AXPane>
    {
        public PanesColl(AXForm form, string name = null) : base(form, name) { }

        public override bool DelayedLoading
        {
            get
            {
                return false;
            }
        }

        public override string ToString()
        {
            return "Panely";
        }

        protected override Type[] ComponentTypes
        {
            get
            {
                return new Type[] { typeof(AXPane) };
            }
        }
    }
}
