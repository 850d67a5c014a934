/*
 * Adds a read-only, non-persistent member of type T to a class's metadata. The member yields the
 * object itself when its runtime type is exactly T, and null otherwise. The persistent alias
 * applies that rule inside XPO criteria, while GetValue applies it in memory, so the two must stay
 * in step.
 */
using System;
using System.Web;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class DataMemberInfo<T> : XPMemberInfo
    {
        private string _Name;

        public DataMemberInfo(XPClassInfo owner, string name, string caption)
            : base(owner, true)
        {
            _Name = name;

            AddAttribute(new AXBindableAttribute(name) { FilterOrder = 4 });
            // For T named Foo.Bar the alias reads Iif(IsExactType(This, 'Foo.Bar'), <Foo.Bar>This,
            // null), so an instance of a subclass of T gives null.
            AddAttribute(new DevExpress.Xpo.PersistentAliasAttribute($"Iif(IsExactType(This, '{typeof(T).FullName}'), <{typeof(T).FullName}>This, null)"));
        }

        protected override bool CanPersist => false;
        public override bool GetModified(object theObject) => false;
        public override object GetOldValue(object theObject) => null;
        public override object GetValue(object theObject)
        {
            // Like the alias, this matches only the exact type T.
            if (theObject != null && theObject.GetType() == typeof(T))
                return (T)theObject;
            return null;
        }
        /// <summary>
        /// The write and modification members do nothing, so the member cannot be set or marked
        /// dirty.
        /// </summary>
        public override void ResetModified(object theObject) { }
        public override void SetModified(object theObject, object oldValue) { }
        public override void SetValue(object theObject, object theValue) { }

        public override bool IsPublic => true;
        public override Type MemberType => typeof(T);
        public override string Name => _Name;
    }
}
