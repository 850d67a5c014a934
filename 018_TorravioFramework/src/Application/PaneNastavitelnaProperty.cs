/*
 * A serialization attribute that stores a pane reference as the pane's name and resolves it on
 * load through the form's Panes. Values that are not panes write nothing, and decoding without a
 * form gives null.
 */
using System;
using System.Xml.Linq;
using DevExpress.Xpo;

namespace Torravio.Framework.Application
{
    public class PaneNastavitelnaProperty : AXSerializableAttribute
    {
        public override object Decode(AXForm form, XElement root, Type toType)
        {
            if (form != null)
                return form.Panes.TryGetValue(root.Value);
            return null;
        }

        public override void Code(AXForm site, object value, ref XElement root, SupervisorCore.UserTypeEnum forUserType)
        {
            if (value is AXPane)
                root.Value = (value as AXPane).Name;
        }
    }
}
