/*
 * Typed shortcut that passes typeof(T) to the base cached provider constructor.
 */
namespace Torravio.Framework
{
	using DevExpress.Xpo;
	using DevExpress.Xpo.DB;
	using Microsoft.Extensions.Logging;

	public class CachedDataProvider<T> : CachedDataProviderBase
	{
		public CachedDataProvider(Session session, bool forceLoad)
			: base(session, typeof(T), forceLoad)
		{

		}
	}
}
