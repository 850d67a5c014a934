/*
 * Adds a read-only, non-persistent computed member to a class's metadata. Its value comes from a
 * persistent alias expression, or from a delegate when GetFunc is set. The member type defaults to
 * string but can be given in the constructor. Writes and modification tracking are no-ops.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Alvilia.Aplikace
{
    public class PopisMemberInfo : XPMemberInfo
    {
        private string _Name;
        private Type _MemberType = typeof(string);
        
        public Func<object, object> GetFunc { set; get; }

        /// <summary>
        /// Sets no name and adds no attributes; the member type stays string.
        /// </summary>
        protected PopisMemberInfo(XPClassInfo owner, bool isReadOnly) : base(owner, isReadOnly)
        {
        }

        public PopisMemberInfo(XPClassInfo owner, string name, string caption, string expression, string mask)
            : base(owner, true)
        {
            _MemberType = typeof(string);
            _Name = name;

            AddAttribute(new AXBindableAttribute(caption ?? name) { Mask = mask });
            AddAttribute(new DevExpress.Xpo.PersistentAliasAttribute(expression));
        }

        public PopisMemberInfo(XPClassInfo owner, string name, string caption, string expression, Type memberType, string mask)
            : base(owner, true)
        {
            _MemberType = memberType;
            _Name = name;

            AddAttribute(new AXBindableAttribute(caption ?? name) { Mask = mask });
            AddAttribute(new DevExpress.Xpo.PersistentAliasAttribute(expression));
        }

        protected override bool CanPersist => false;
        public override bool GetModified(object theObject) => false;
        public override object GetOldValue(object theObject) => null;
        public override object GetValue(object theObject)
        {
            // A delegate takes precedence over the alias, so setting GetFunc bypasses the
            // expression entirely.
            if (this.GetFunc != null)
            { 
                return this.GetFunc.Invoke(theObject);
            }
            // Without a delegate, the alias registered under this member's name is evaluated as a
            // string; objects that are not DatovyObjekt yield null.
            return ((theObject as DatovyObjekt)?.AXEvaluateAlias<string>(this.Name) ?? null);
        }
        public override void ResetModified(object theObject) { }
        public override void SetModified(object theObject, object oldValue) { }
        public override void SetValue(object theObject, object theValue) { }

        public override bool IsPublic => true;
        public override Type MemberType => _MemberType;
        public override string Name => _Name;
    }
}
