// Stand-in for DevExpress XPO (not served here): DevExpress.Xpo.DB — the data store. There is no SQL
// server here: every connection, whatever database type it names, lands in an in-memory store kept
// per database, holding snapshots of the objects' member values keyed by their key.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DevExpress.Xpo.DB.Helpers;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }

    public enum SortingDirection { Ascending, Descending }

    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
    }

    /// <summary>
    /// The in-memory database: one table per persistent class hierarchy, rows of member values
    /// (references held as the referenced object's key) keyed by the object's key.
    /// </summary>
    public class InMemoryDataStore : IDataStore
    {
        private static readonly Dictionary<string, InMemoryDataStore> databases = new Dictionary<string, InMemoryDataStore>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, Dictionary<object, Dictionary<string, object>>> tables =
            new Dictionary<string, Dictionary<object, Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, long> identities = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

        internal readonly object SyncRoot = new object();

        /// <summary>Class names that have their XPObjectType row.</summary>
        internal readonly HashSet<string> RegisteredTypes = new HashSet<string>();

        public InMemoryDataStore() : this(AutoCreateOption.DatabaseAndSchema) { }

        public InMemoryDataStore(AutoCreateOption autoCreateOption)
        {
            AutoCreateOption = autoCreateOption;
            Connection = new StringOnlyConnection("(in memory)");
        }

        /// <summary>A connection that stands for the store; it is never open.</summary>
        internal IDbConnection Connection { get; private set; }

        public AutoCreateOption AutoCreateOption { get; }

        /// <summary>The store of one database, named by a connection string or a database name.</summary>
        public static InMemoryDataStore ForDatabase(string connectionString)
        {
            var name = DatabaseName(connectionString);
            lock (databases)
            {
                if (!databases.TryGetValue(name, out var store))
                    databases[name] = store = new InMemoryDataStore(AutoCreateOption.DatabaseAndSchema) { Connection = new StringOnlyConnection(connectionString) };
                return store;
            }
        }

        /// <summary>Server and database of a connection string; the string itself when it names neither.</summary>
        internal static string DatabaseName(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString)) return "(default)";
            try
            {
                var b = new DbConnectionStringBuilder { ConnectionString = connectionString };
                string Find(params string[] keys) => keys.Where(b.ContainsKey).Select(k => Convert.ToString(b[k])).FirstOrDefault();
                var db = Find("initial catalog", "database", "dbname");
                var server = Find("data source", "server", "host", "address", "addr");
                if (db != null || server != null) return (server ?? "") + "/" + (db ?? "");
            }
            catch (ArgumentException)
            {
            }
            return connectionString.Trim();
        }

        /// <summary>The store behind a data store given to a data layer.</summary>
        internal static InMemoryDataStore Resolve(IDataStore dataStore)
        {
            switch (dataStore)
            {
                case InMemoryDataStore store: return store;
                case ConnectionProviderSql sql: return sql.Store;
                default: return ForDatabase(null);
            }
        }

        private Dictionary<object, Dictionary<string, object>> Table(string name)
        {
            if (!tables.TryGetValue(name, out var t)) tables[name] = t = new Dictionary<object, Dictionary<string, object>>();
            return t;
        }

        /// <summary>Copies of the rows of a table (those the filter, given the stored row to read only, accepts).</summary>
        internal List<KeyValuePair<object, Dictionary<string, object>>> ReadRows(string table, Func<Dictionary<string, object>, bool> filter = null)
        {
            lock (SyncRoot)
                return Table(table).Where(r => filter == null || filter(r.Value))
                    .Select(r => new KeyValuePair<object, Dictionary<string, object>>(r.Key, Copy(r.Value))).ToList();
        }

        internal Dictionary<string, object> ReadRow(string table, object key)
        {
            lock (SyncRoot)
                return key != null && Table(table).TryGetValue(key, out var row) ? Copy(row) : null;
        }

        internal long NextIdentity(string table)
        {
            lock (SyncRoot)
            {
                identities.TryGetValue(table, out var last);
                if (last == 0)
                    last = Table(table).Keys.Where(k => k is int || k is long).Select(Convert.ToInt64).DefaultIfEmpty(0).Max();
                identities[table] = ++last;
                return last;
            }
        }

        private long rowVersion;

        /// <summary>The next row version of the database: 8 bytes, big-endian, rising with every write.</summary>
        internal byte[] NextRowVersion()
        {
            var bytes = BitConverter.GetBytes(System.Threading.Interlocked.Increment(ref rowVersion));
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>Writes rows and removes rows in one step; a null row removes the key.</summary>
        internal void Apply(IEnumerable<(string table, object key, Dictionary<string, object> row)> changes)
        {
            lock (SyncRoot)
                foreach (var (table, key, row) in changes)
                {
                    if (row == null) Table(table).Remove(key);
                    else Table(table)[key] = Copy(row);
                }
        }

        private static Dictionary<string, object> Copy(Dictionary<string, object> row) =>
            row.ToDictionary(p => p.Key, p => p.Value is byte[] bytes ? bytes.Clone() : p.Value);
    }

    /// <summary>A connection to a SQL database; here it stands for that database's in-memory store.</summary>
    public abstract class ConnectionProviderSql : IDataStore
    {
        protected ConnectionProviderSql(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            Connection = connection;
            AutoCreateOption = autoCreateOption;
            Store = InMemoryDataStore.ForDatabase(connection?.ConnectionString);
        }

        public IDbConnection Connection { get; }
        public AutoCreateOption AutoCreateOption { get; }
        internal InMemoryDataStore Store { get; }

        protected abstract string ServerName { get; }

        internal NotSupportedException NoServer() =>
            new NotSupportedException("No " + ServerName + " server here: SQL commands can't run against the in-memory data store.");

        public virtual IDbCommand CreateCommand() => throw NoServer();

        protected virtual IDbCommand CreateCommand(Query query) => throw NoServer();

        /// <summary>Runs SELECT statements on the server; there is none here.</summary>
        public virtual SelectedData SelectData(params SelectStatement[] selects) => throw NoServer();

        public virtual string FormatTable(string schema, string tableName, string tableAlias) =>
            (string.IsNullOrEmpty(schema) ? "" : schema + ".") + tableName + (string.IsNullOrEmpty(tableAlias) ? "" : " " + tableAlias);

        public virtual string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql,
            string groupBySql, string havingSql, int topSelectedRecords) =>
            FormatSelect(selectedPropertiesSql, fromSql, whereSql, orderBySql, groupBySql, havingSql, 0, topSelectedRecords);

        public virtual string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql,
            string groupBySql, string havingSql, int skipSelectedRecords, int topSelectedRecords)
        {
            var sql = "select " + selectedPropertiesSql + " from " + fromSql;
            if (!string.IsNullOrEmpty(whereSql)) sql += " where " + whereSql;
            if (!string.IsNullOrEmpty(groupBySql)) sql += " group by " + groupBySql;
            if (!string.IsNullOrEmpty(havingSql)) sql += " having " + havingSql;
            if (!string.IsNullOrEmpty(orderBySql)) sql += " order by " + orderBySql;
            if (skipSelectedRecords > 0 || topSelectedRecords > 0)
                sql += " offset " + skipSelectedRecords + " rows" + (topSelectedRecords > 0 ? " fetch next " + topSelectedRecords + " rows only" : "");
            return sql;
        }
    }

    /// <summary>Watches long-running data store calls on a SQL server; nothing runs long in memory.</summary>
    public static class DataStoreLongrunnersWatchDog
    {
    }

    public class MSSqlConnectionProvider : ConnectionProviderSql
    {
        public MSSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        protected override string ServerName => "Microsoft SQL";
    }

    public class PostgreSqlConnectionProvider : ConnectionProviderSql
    {
        public PostgreSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        protected override string ServerName => "PostgreSQL";
    }

    /// <summary>A connection string's provider; the store it lands in is that database's.</summary>
    internal sealed class ConnectionStringDataStore : ConnectionProviderSql
    {
        public ConnectionStringDataStore(string connectionString, AutoCreateOption autoCreateOption)
            : base(new StringOnlyConnection(connectionString), autoCreateOption)
        {
        }

        protected override string ServerName => "SQL";
    }

    /// <summary>Holds the connection string; it never opens.</summary>
    internal sealed class StringOnlyConnection : IDbConnection
    {
        public StringOnlyConnection(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; set; }
        public int ConnectionTimeout => 0;
        public string Database => InMemoryDataStore.DatabaseName(ConnectionString);
        public ConnectionState State => ConnectionState.Closed;
        public IDbTransaction BeginTransaction() => throw new NotSupportedException();
        public IDbTransaction BeginTransaction(IsolationLevel il) => throw new NotSupportedException();
        public void ChangeDatabase(string databaseName) => throw new NotSupportedException();
        public void Close() { }
        public IDbCommand CreateCommand() => throw new NotSupportedException("No SQL server here.");
        public void Open() { }
        public void Dispose() { }
    }
}
