/*
 * Caches data-layer results at two levels: a per-table cached data provider and, per table, the
 * result rows of each query's statement text. The class-info overload of AddCachedData orders the
 * types so that referenced types come before the types that reference them, marks them for cached
 * loading, and creates providers at once for the precache types. It keeps the rest in the static
 * orderedinfos, so it must run before LoadCacheDelayed, which builds those providers.
 * GetCachedData tries the query cache first, then a ready provider, and stores provider results
 * back into the query cache. SaveCache and LoadCache move the query cache to and from XML through
 * SupervisorCore.CurrentEnviroment.
 */
namespace Torravio.Framework
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using DevExpress.Xpo;
	using DevExpress.Xpo.DB;
	using DevExpress.Xpo.Metadata;
	using System.Xml.Linq;
	using System.Xml.Serialization;

	/// <summary>
	/// Holds the cached tables and query results of the data layer.
	/// </summary>
	public class AXEnvironment
	{
		private DataLoadingStrategy loadingStrategy;

		/// <summary>
		/// When true, no dictionary or session is created and every cached table gets a
		/// FakeCacheDataProvider.
		/// </summary>
		public static bool FakeCacheDataProviders = false;

		/// <summary>
		/// Static, so it is shared by all instances; after AddCachedData it holds only the types
		/// that LoadCacheDelayed still has to load.
		/// </summary>
		private static List<XPClassInfo> orderedinfos;

		private XPDictionary dictionary;

		private static Session internalSession;

		public bool IsDatatypeCached(string tablename)
		{
			return this.CachedData.ContainsKey(tablename) || AXDatalayer.IsTableToBeCachedStatic(tablename);
		}

		public static bool CacheDisabled { get; set; }
		/// <summary>
		/// Adds the XPClassInfos to the list of types that will be cached.
		/// </summary>
		/// <param name="infos">The infos.</param>
		/// <param name="isprecache">The predicate for the precaching</param>
		public void AddCachedData(XPClassInfo[] infos, Predicate<XPClassInfo> isprecache)
		{
			orderedinfos = [];
			foreach (var info in infos)
			{
				AddClassInfoIntoCollection(info, orderedinfos, infos);
			}

			Session session = null;
			if (!FakeCacheDataProviders)
			{
				this.dictionary = SupervisorCore.GetXPDictionary(false);
				this.loadingStrategy = new DataLoadingStrategy(this.dictionary);
				// Looks up the class whose table name is axguid, compared case-insensitively; if
				// there is none, the ClassType passed is null.
				this.loadingStrategy.SetDefaultCachedStrategy(((IEnumerable<XPClassInfo>)this.dictionary.Classes).Cast<XPClassInfo>().FirstOrDefault(x => x.TableName?.ToLower() == "axguid")?.ClassType, true);
				foreach (var item in orderedinfos)
				{
					this.loadingStrategy.SetDefaultCachedStrategy(item.ClassType, true);
				}
				var dict = this.dictionary;
				session = SupervisorCore.GetTSSession(null, AutoCreateOption.SchemaAlreadyExists, dict);
			}
			// Only the types that the predicate selects get a provider now; the rest wait for
			// LoadCacheDelayed.
			foreach (var item in orderedinfos.Where(x => isprecache(x)))
			{
				if (FakeCacheDataProviders)
					this.CachedData.Add(item.TableName, new FakeCacheDataProvider());
				else
					this.CachedData.Add(item.TableName, new CachedDataProviderBase(session, item.ClassType, true));
			}
			orderedinfos.RemoveAll(x => isprecache(x));
		}

		public void LoadCacheDelayed()
		{
			var session = SupervisorCore.GetTSSession(null, AutoCreateOption.SchemaAlreadyExists, this.dictionary);
			Dictionary<string, CachedDataProviderBase> newlyLoadedTables = [];
			foreach (var item in orderedinfos)
			{
				if (FakeCacheDataProviders)
					this.CachedData.Add(item.TableName, new FakeCacheDataProvider());
				else
					this.CachedData.Add(item.TableName, new CachedDataProviderBase(session, item.ClassType, true));
			}
			foreach (var item in newlyLoadedTables)
			{
				this.CachedData.Add(item.Key, item.Value);
			}
		}

		/// <summary>
		/// Recursively appends ci after every type it references that is also in fromlist. Example:
		/// A references B. Adding A gives [A], the recursion gives [A,B], and then A is removed and
		/// re-added, giving [B,A].
		/// </summary>
		public static void AddClassInfoIntoCollection(XPClassInfo ci, List<XPClassInfo> intolist, IEnumerable<XPClassInfo> fromlist)
		{
			// A type already in the list returns at once, which also ends reference cycles.
			if (intolist.Any(x => x == ci))
				return;

			intolist.Add(ci);
			foreach (var subty in ci.OwnMembers.Where(x => x.ReferenceType != null && fromlist.Contains(x.ReferenceType) && !intolist.Contains(x.ReferenceType)))
			{
				AddClassInfoIntoCollection(subty.ReferenceType, intolist, fromlist);
			}

			// Moving ci to the end places it after every type its recursion added.
			intolist.Remove(ci);
			intolist.Add(ci);
		}

		/// <summary>
		/// Keyed by table name, then by statement text; access goes through a lock on this
		/// dictionary.
		/// </summary>
		private Dictionary<string, Dictionary<string, SelectStatementResultRow[]>> CachedQueries = new Dictionary<string, Dictionary<string, SelectStatementResultRow[]>>();
		
		private Dictionary<string, ICachedDataProvider> CachedData = new();

		/// <summary>
		/// Notifies the data layer about the results of a query.
		/// </summary>
		/// <param name="table"></param>
		/// <param name="query"></param>
		/// <param name="data"></param>
		public void AddCachedData(string table, string query, SelectStatementResultRow[] data)
		{
			lock (CachedQueries)
			{
				Dictionary<string, SelectStatementResultRow[]> inner;
				if (!CachedQueries.TryGetValue(table, out inner))
				{
					inner = new Dictionary<string, SelectStatementResultRow[]>();
					CachedQueries.Add(table, inner);
				}

				// A repeated query replaces its earlier rows.
				if (inner.ContainsKey(query))
				{
					inner[query] = data;
					return;
				}
				inner.Add(query, data);
			}
		}

		/// <summary>
		/// Saves all queries from the normal layer cache.
		/// </summary>
		/// <returns></returns>
		public static Stream SaveCache()
		{
			XElement elem = new XElement("cache");

			// Each table becomes an element named after the table, so the table name must be a
			// valid XML name.
			foreach (var table in SupervisorCore.CurrentEnviroment.CachedQueries)
			{
				XElement tableelem = new XElement(table.Key);
				elem.Add(tableelem);
				foreach (var query in table.Value)
				{
					XElement queryelem = new XElement("query", new XAttribute("statement", query.Key));
					tableelem.Add(queryelem);

					foreach (var data in query.Value)
					{
						XmlSerializer ser = new XmlSerializer(typeof(SelectStatementResultRow));
						MemoryStream stream = new MemoryStream();
						ser.Serialize(stream, data);
						queryelem.Add(stream.ToXml());
					}
				}
			}

			return elem.ToStream();
		}

		/// <summary>
		/// Loads the cache of queries.
		/// </summary>
		/// <param name="stream"></param>
		public static void LoadCache(Stream stream)
		{
			XElement xml = XElement.Load(stream);

			foreach (var table in xml.Elements())
			{
				string tablename = table.Name.LocalName;
				foreach (var query in table.Elements())
				{
					string statement = query.Attribute("statement").Value;
					List<SelectStatementResultRow> rows = new List<SelectStatementResultRow>();
					foreach (var row in query.Elements())
					{
						XmlSerializer ser = new XmlSerializer(typeof(SelectStatementResultRow));
						SelectStatementResultRow res = ser.Deserialize(row.ToStream()) as SelectStatementResultRow;
						rows.Add(res);
					}

					// Rows go through AddCachedData, so loaded queries overwrite any existing
					// entries with the same statement.
					SupervisorCore.CurrentEnviroment.AddCachedData(tablename, statement, rows.ToArray());
				}
			}
		}

		/// <summary>
		/// Gets the cached data.
		/// </summary>
		/// <param name="select"></param>
		/// <returns></returns>
		public SelectStatementResultRow[] GetCachedData(SelectStatement select)
		{
			SelectStatementResultRow[] rows;
			// The table name of the select is the key for both caches, and the statement text is
			// the key for the query.
			var table = ((JoinNode)select).Table.Name;
			var query = select.ToString();

			// get the statement from the query chache
			Dictionary<string, SelectStatementResultRow[]> inner;
			lock (CachedQueries)
			{
				if (CachedQueries.TryGetValue(table, out inner))
				{
					if (inner.TryGetValue(query, out rows))
						return rows;
				}
			}

			// try to get the data out of the cache
			ICachedDataProvider dp;
			// A provider is used only while IsReady is true; FakeCacheDataProvider reports false,
			// so with fakes only the query cache answers.
			if (CachedData.TryGetValue(table, out dp)
				&& dp.IsReady)
			{
				var data = dp.GetCacheData(select);
				if (data != null)
				{
					AddCachedData(((JoinNode)select).Table.Name, select.ToString(), data);
				}
				return data;
			}

			// Null means a cache miss.
			return null; 
		}

		/// <summary>
		/// Created on first access with a null dictionary and reused afterwards.
		/// </summary>
		private static Session InternalSession
		{
			get
			{
				if (internalSession == null)
					internalSession = SupervisorCore.GetTSSession(null, AutoCreateOption.SchemaAlreadyExists, null);
				return internalSession;
			}
		}

		public void ClearAllCachedData()
		{
			this.CachedQueries.Clear();
			foreach (var item in this.CachedData.Values)
			{
				item.Clear(null);
			}
		}

		public void ClearCachedData(string table, ModificationStatement statement)
		{
			Dictionary<string, SelectStatementResultRow[]> inner;
			lock (CachedQueries)
			{
				if (CachedQueries.TryGetValue(table, out inner))
				{
					// Every cached query of the modified table is dropped, whatever the statement;
					// only the provider receives the statement itself.
					inner.Clear();
				}
			}

			ICachedDataProvider dp;
			if (this.CachedData.TryGetValue(table, out dp))
			{
				dp.Clear(statement);
			}
		}
	}
}
