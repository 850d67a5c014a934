namespace Torravio.Framework
{
	using DevExpress.Xpo;
	using DevExpress.Xpo.DB;
	using Microsoft.Extensions.Logging;

	/// <summary>
	/// Dummy data provider, that simulates cached results.
	/// </summary>
	public class FakeCacheDataProvider : ICachedDataProvider
	{
		/// <summary>
		/// Never ready, so GetCachedData never asks this provider. Table lookups then fall through
		/// to the database.
		/// </summary>
		public bool IsReady => false;

		/// <summary>
		/// Clears the cached data; the dummy provider holds none.
		/// </summary>
		/// <param name="statement"></param>
		public void Clear(ModificationStatement statement)
		{
		}

		public SelectStatementResultRow[] GetCacheData(SelectStatement select)
		{
			return null;
		}
	}
}
