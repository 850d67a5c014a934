// Stand-in for DevExpress XPO (not served here): DevExpress.Xpo.Helpers — the per-object store of
// member values that the project reads raw, a session's sets of objects to save or delete, and a
// look into its identity map.
using System.Collections.Generic;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.Helpers
{
    public interface IXPCustomPropertyStore
    {
        object GetCustomPropertyValue(XPMemberInfo property);
        void SetCustomPropertyValue(XPMemberInfo property, object theValue);
    }
}

namespace DevExpress.Xpo.Helpers
{
    /// <summary>Looks into a session's identity map.</summary>
    public static class SessionIdentityMap
    {
        public static object GetLoadedObjectByKey(Session session, XPClassInfo classInfo, object key) =>
            session.GetLoadedObjectByKey(classInfo, key);
    }
}

namespace DevExpress.Xpo.Helpers
{
    public delegate void AsyncLoadObjectsCallback(System.Collections.ICollection[] result, System.Exception ex);

    /// <summary>A session's own set of objects to save (or delete); clearing it forgets them.</summary>
    public class ObjectSet : List<PersistentBase>
    {
    }
}

namespace DevExpress.Xpo.Helpers
{
    using System;
    using DevExpress.Data.Filtering;
    using DevExpress.Data.Filtering.Helpers;

    /// <summary>The type a criteria expression gives when evaluated on objects of a class.</summary>
    public static class CriteriaTypeResolver
    {
        public static Type ResolveType(XPClassInfo classInfo, CriteriaOperator expression) =>
            CriteriaTypes.Resolve(classInfo.ClassType, expression);
    }
}
