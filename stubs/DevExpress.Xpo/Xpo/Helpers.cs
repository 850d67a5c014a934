// Stand-in for DevExpress XPO (not served here): DevExpress.Xpo.Helpers — the per-object store of
// member values that the project reads raw, a session's sets of objects to save or delete, and a
// look into its identity map.
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.Helpers
{
    public interface IXPCustomPropertyStore
    {
        object GetCustomPropertyValue(XPMemberInfo property);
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

    /// <summary>A session's own set of objects to save (or delete), in the order they came; clearing it forgets them.</summary>
    public class ObjectSet : System.Collections.ICollection, IEnumerable<PersistentBase>
    {
        private readonly List<PersistentBase> order = new List<PersistentBase>();
        private readonly HashSet<PersistentBase> members = new HashSet<PersistentBase>(ReferenceComparer.Instance);

        public int Count => order.Count;

        internal PersistentBase this[int index] => order[index];

        internal void Add(PersistentBase o)
        {
            if (members.Add(o)) order.Add(o);
        }

        internal void Remove(PersistentBase o)
        {
            if (members.Remove(o)) order.Remove(o);
        }

        internal bool Contains(PersistentBase o) => members.Contains(o);

        public void Clear()
        {
            order.Clear();
            members.Clear();
        }

        public IEnumerator<PersistentBase> GetEnumerator() => order.ToList().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        void System.Collections.ICollection.CopyTo(System.Array array, int index) => ((System.Collections.ICollection)order).CopyTo(array, index);

        object System.Collections.ICollection.SyncRoot => this;

        bool System.Collections.ICollection.IsSynchronized => false;
    }

    /// <summary>Compares objects by reference.</summary>
    internal sealed class ReferenceComparer : IEqualityComparer<object>, IEqualityComparer<PersistentBase>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();
        public new bool Equals(object x, object y) => ReferenceEquals(x, y);
        public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        public bool Equals(PersistentBase x, PersistentBase y) => ReferenceEquals(x, y);
        public int GetHashCode(PersistentBase obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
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
