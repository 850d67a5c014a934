/*
 * A serialization attribute for XElement-valued properties. Code appends the element as a child of
 * the property element, and Decode returns that element's first child node, which is null for an
 * empty element.
 */
using System;
using System.Xml.Linq;
using DevExpress.Xpo;

namespace Torravio.Framework.Application
{
    public class XmlNastavitelnaProperty : AXSerializableAttribute
    {
        #region Metody
        public override object Decode(AXForm site, XElement root, Type toType)
        {
            return root.FirstNode;
        }

        public override void Code(AXForm site, object value, ref XElement root, SupervisorCore.UserTypeEnum forUserType)
        {
            if (value is XElement)
            {
                XElement element = (XElement)value;
                root.Add(element);
            }
        }
        #endregion
    }
}
