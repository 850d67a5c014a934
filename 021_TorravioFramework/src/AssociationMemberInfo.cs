/*
 * Collection-typed association member: XPO sees it as XPCollection<T>, and reading it asks an
 * AXDataObject for the custom collection stored under this member's name.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;

namespace Torravio.Framework
{
    public class AssociationMemberInfo<T> : AssociationInfo
        where T : class
    {
        Type _MemberType = typeof(string);

        public override Type MemberType => typeof(XPCollection<T>);

        public AssociationMemberInfo(XPClassInfo owner, string name, string caption, string associationname, string associationMemberName = null) : base(owner, typeof(T), name, caption, associationname, associationMemberName)
        {
        }

        public override object GetValue(object theObject)
        {
            // Any object that isn't an AXDataObject yields null.
            return (theObject as AXDataObject)?.GetCustomCollection<T>(base.Name);
        }
    }
}
