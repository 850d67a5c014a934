/*
 * Treats two data objects as equal when their Oid values match, and counts null as equal only to
 * null.
 */
namespace Alvilia.Aplikace
{
	using System.Collections.Generic;
	public class DatovyObjektComparer<T> : IEqualityComparer<T> where T : DatovyObjekt
	{
		/// <summary>
		/// Orders by Oid and places nulls after every non-null object.
		/// </summary>
		public int Compare(T x, T y)
		{
			if (x == null && y == null) return 0;
			if (x == null) return 1;
			if (y == null) return -1;
			return x.Oid.CompareTo(y.Oid);
		}

		public bool Equals(T x, T y)
		{
			if (x == null && y == null) return true;
			if (x == null || y == null) return false;
			return x.Oid == y.Oid;
		}

		public int GetHashCode(T obj)
		{
			return obj.GetHashCode();
		}
	}

}
