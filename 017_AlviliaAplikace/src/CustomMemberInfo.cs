/*
 * Adds a custom XPO member of the given data type to a class's metadata and marks it bindable,
 * using the name as the caption when no caption is given.
 */
using System;
using System.Web;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class CustomMemberInfo : XPCustomMemberInfo
    {
        public CustomMemberInfo(XPClassInfo owner, string name, string caption, string mask, Type datatype, XPClassInfo memberclassinfo)
            : base(owner, name, datatype, memberclassinfo, false, false)
        {
            AddAttribute(new AXBindableAttribute(caption ?? name) { Mask = mask });
        }
    }
}
