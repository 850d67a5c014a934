/*
 * A serialization attribute that stores an AXComponent reference as its name and resolves it
 * through the form's Components indexer on load. Other values write nothing, and decoding without
 * a form gives null.
 */
using System;
using System.Xml.Linq;
using DevExpress.Xpo;

namespace Torravio.Framework.Application
{
    public class SerializableByNameAttribute : AXSerializableAttribute
    {
        public override object Decode(AXForm form, XElement root, Type toType)
        {
            if (form != null)
                return form.Components[root.Value];
            return null;
        }

        public override void Code(AXForm site, object value, ref XElement root, SupervisorCore.UserTypeEnum forUserType)
        {
            if (value is AXComponent)
                root.Value = (value as AXComponent).Name;
        }
    }
}
