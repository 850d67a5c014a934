/*
 * Reads and rewrites how an XPO member is loaded by changing the attributes on its XPMemberInfo
 * metadata. LoadingDistance reports -1 for delayed or non-persistent members, the ExplicitLoading
 * depth when one is set, and -2 otherwise. Unless forced, SetLoadingDistance only raises the
 * distance and then replaces the loading attributes. It turns members into delayed ones when their
 * referenced type has descendants, is the owner itself, or shares the owner's persistent base
 * class.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Linq;

namespace Torravio.Framework
{
    public class MemberLoadingStrategy
    {
        XPMemberInfo Info;
        AXBindableAttribute AXAttribute;

        public MemberLoadingStrategy(XPMemberInfo info)
        {
            Info = info;
            if (Info.HasAttribute(typeof(AXBindableAttribute)))
            {
                AXAttribute = Info.GetAttributeInfo(typeof(AXBindableAttribute)) as AXBindableAttribute;
            }
        }
        internal string Name => Info.Name;

        bool IsDelayedByDefinition => AXAttribute?.Delayed == true;
        /// <summary>
        /// Identity and naming fields, keys, the optimistic lock field and members marked delayed
        /// through AXBindableAttribute are never changed. Only persistent, collection or
        /// AX-non-persistent members qualify.
        /// </summary>
        public bool CanBeStrategySet => ((new string[] { "Oid", "GUID", "Kod", "Nazev",
            "ThisString"}).Contains(Info.Name) == false) && (Info.IsKey == false) && (Info.Name != "OptimisticLockField") &&
            IsDelayedByDefinition == false &&
            (Info.IsPersistent || Info.IsCollection || Info.HasAttribute(typeof(AXNonPersistentAttribute)));

        public int LoadingDistance
        {
            get
            {
                if (Info.HasAttribute(typeof(DelayedAttribute)) || Info.HasAttribute(typeof(NonPersistentAttribute)) || Info.HasAttribute(typeof(AXNonPersistentAttribute)))
                    return -1;
                if (Info.FindAttributeInfo(typeof(ExplicitLoadingAttribute)) is ExplicitLoadingAttribute attribute)
                    return attribute.Depth;
                return -2;
            }
        }

        public static bool UseOldStrategy { get; set; }
        internal void SetLoadingDistance(int value, bool force)
        {
            if (CanBeStrategySet)
            {
                // For example, a current -2 with a requested 1 is applied, while a current 2 with
                // a requested 1 is left alone unless force is set.
                if (force || LoadingDistance < value)
                {
                    if (Info.ReferenceType?.HasDescendants == true)
                        value = -1;
                    // All three loading attributes are removed before one is re-added. A value
                    // below -1 adds neither, leaving the member with no loading attribute.
                    Info.RemoveAttribute(typeof(DelayedAttribute));
                    Info.RemoveAttribute(typeof(AXNonPersistentAttribute));
                    Info.RemoveAttribute(typeof(ExplicitLoadingAttribute));

                    // References within the owner's own persistent hierarchy, or to the owner type
                    // itself, are always delayed.
                    if (((Info.ReferenceType != null) && (Info.Owner.PersistentBaseClass != null) && (Info.ReferenceType.PersistentBaseClass == Info.Owner.PersistentBaseClass)) ||
                        (Info.ReferenceType == Info.Owner))
                        value = -1;

                    if (value > -1)
                        Info.AddAttribute(new ExplicitLoadingAttribute(value));
                    if (value == -1)
                        Info.AddAttribute(new DelayedAttribute());
                }
            }
        }
    }
}
