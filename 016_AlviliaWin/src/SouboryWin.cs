/*
 * A list of SouborWin entries, tied to the Nadslozka description. Disposing it disposes each
 * non-null entry but does not clear the list.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;

namespace Alvilia.Win
{
	public class SouboryWin :
		List<SouborWin>,
		IDisposable
	{
		internal IAXDataDescription Nadslozka;
		public SouboryWin()
		{
		}
		public SouboryWin(int capacity)
			: base(capacity)
		{
		}
		public SouboryWin(IEnumerable<SouborWin> collection)
			: base(collection)
		{
		}
		#region IDisposable
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			foreach (SouborWin item in this)
			{
				if (item != null)
					item.Dispose();
			}
		}
		#endregion
	}
}
