// Stand-in for DevExpress XPO (not served here): XPObjectType, the stored record of a persistent
// class; the session writes one for each class whose objects it saves.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class XPObjectType : XPBaseObject
    {
        private int oid = -1;
        private string typeName;
        private string assemblyName;

        public XPObjectType(Session session) : base(session) { }

        public XPObjectType(Session session, string assemblyName, string typeName) : base(session)
        {
            this.assemblyName = assemblyName;
            this.typeName = typeName;
        }

        [Key(true), Persistent("OID")]
        public int Oid
        {
            get => oid;
            set => SetPropertyValue(nameof(Oid), ref oid, value);
        }

        [Size(254), Persistent]
        public string TypeName
        {
            get => typeName;
            set => SetPropertyValue(nameof(TypeName), ref typeName, value);
        }

        [Size(254), Persistent]
        public string AssemblyName
        {
            get => assemblyName;
            set => SetPropertyValue(nameof(AssemblyName), ref assemblyName, value);
        }

        /// <summary>The class named by TypeName; null when it isn't loaded here.</summary>
        [NonPersistent]
        public Type SystemType => XPDictionary.FindType(AssemblyName, TypeName) ?? XPDictionary.FindType(null, TypeName);

        [NonPersistent]
        public bool IsValidType => SystemType != null;

        /// <summary>Adds the XPObjectType row of a class to the changes being written, if the store has none yet.</summary>
        internal static void Register(InMemoryDataStore store, XPClassInfo ci, List<(string table, object key, Dictionary<string, object> row)> changes)
        {
            const string table = nameof(XPObjectType);
            if (ci.ClassType == typeof(XPObjectType)) return;
            lock (store.SyncRoot)
            {
                if (store.RegisteredTypes.Contains(ci.FullName)) return;
                store.RegisteredTypes.Add(ci.FullName);
            }
            if (store.ReadRows(table).Any(r => Equals(r.Value.TryGetValue(nameof(TypeName), out var n) ? n : null, ci.FullName))) return;
            var id = (int)store.NextIdentity(table);
            changes.Add((table, id, new Dictionary<string, object>
            {
                [Session.TypeColumn] = typeof(XPObjectType).FullName,
                [nameof(Oid)] = id,
                [nameof(TypeName)] = ci.FullName,
                [nameof(AssemblyName)] = ci.AssemblyName,
            }));
        }
    }
}
