// Stand-in for DevExpress XPO (not served here): data layers and default connections; every data
// layer reads and writes the in-memory store of its database.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public interface IDataLayer : IDisposable
    {
        XPDictionary Dictionary { get; }
        IDataStore ConnectionProvider { get; }
        void ModifyData(params ModificationStatement[] dmlStatements);
    }

    public interface IObjectLayer
    {
        XPDictionary Dictionary { get; }
    }

    public class SimpleDataLayer : IDataLayer
    {
        public SimpleDataLayer(IDataStore provider) : this(null, provider) { }

        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider)
        {
            Dictionary = dictionary ?? XpoDefault.Dictionary;
            ConnectionProvider = provider;
            Store = InMemoryDataStore.Resolve(provider);
        }

        public XPDictionary Dictionary { get; }
        public IDataStore ConnectionProvider { get; }
        internal InMemoryDataStore Store { get; }

        /// <summary>
        /// Runs update statements on the store in one step: each sets its columns on the rows of its class
        /// that fit its condition, and must change exactly RecordsAffected rows, else nothing is written.
        /// </summary>
        public void ModifyData(params ModificationStatement[] dmlStatements)
        {
            var changes = new List<(string table, object key, Dictionary<string, object> row)>();
            using (var session = new Session(this))
                foreach (var statement in dmlStatements)
                {
                    // Only update statements are accepted in this stub, and any other statement
                    // throws; XPO's data layer passes every statement, inserts and deletes
                    // included, to its data store and returns a ModificationResult.
                    if (!(statement is UpdateStatement update) || update.ClassInfo == null)
                        throw new NotSupportedException("The in-memory data store runs only update statements made by UpdateQueryGenerator.");
                    var rows = session.UpdateRows(update.ClassInfo, update.Members, update.Parameters.Select(p => p.Value).ToList(), update.Condition);
                    if (rows.Count != update.RecordsAffected)
                        throw new DevExpress.Xpo.DB.Exceptions.LockingException();
                    changes.AddRange(rows);
                }
            Store.Apply(changes);
        }

        public virtual void Dispose()
        {
            (ConnectionProvider as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// This class adds nothing to SimpleDataLayer in this stub, unlike XPO, whose
    /// ThreadSafeDataLayer is the layer built for use from several threads at once.
    /// </summary>
    public class ThreadSafeDataLayer : SimpleDataLayer
    {
        public ThreadSafeDataLayer(IDataStore provider) : base(provider) { }
        public ThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider) : base(dictionary, provider) { }
    }

    public class SimpleObjectLayer : IObjectLayer
    {
        public SimpleObjectLayer(IDataLayer dataLayer)
        {
            DataLayer = dataLayer;
        }

        public IDataLayer DataLayer { get; }
        public XPDictionary Dictionary => DataLayer.Dictionary;
    }

    public static class XpoDefault
    {
        private static XPDictionary dictionary;

        internal static XPDictionary Dictionary
        {
            get => dictionary ??= new ReflectionDictionary();
            set => dictionary = value;
        }

        internal static IDataLayer DataLayer { get; set; }

        internal static string ConnectionString { get; set; }

        /// <summary>
        /// Here every connection string gives the same in-memory provider, whatever database type
        /// it names; XPO builds the provider class that the string names.
        /// </summary>
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption defaultAutoCreateOption) =>
            new ConnectionStringDataStore(connectionString, defaultAutoCreateOption);

        /// <summary>The data layer a session made without one uses.</summary>
        internal static IDataLayer GetDefaultDataLayer() =>
            DataLayer ??= new SimpleDataLayer(GetConnectionProvider(ConnectionString, AutoCreateOption.DatabaseAndSchema));
    }
}
