/*
 * Holds one summed amount per calendar year and change type, given by code and name.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	public class CursorSumarUcetniObratyMajetku
	{
		public int KalendarniRok { get; set; }

		public string DruhZmenyKod { get; set; }

		public string DruhZmenyNazev { get; set; }

		public decimal Castka { get; set; }
	}
}
