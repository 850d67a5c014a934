/*
 * Bundles XPO select results, keyed by string, with the time spent loading them.
 */
using DevExpress.Xpo.DB;
using System;
using System.Collections.Generic;

namespace Torravio.Framework
{
	[Serializable()]
	public class PrefetchedData
	{
		public TimeSpan LoadingTime { get; set; }
		/// <summary>
		/// Starts empty rather than null, though the setter can replace it.
		/// </summary>
		public Dictionary<string, SelectStatementResult> Data { get; set; } = new Dictionary<string, SelectStatementResult>();
	}
}
