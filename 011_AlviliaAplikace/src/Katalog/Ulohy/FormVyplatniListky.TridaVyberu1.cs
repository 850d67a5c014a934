/*
 * Adds two decimal amounts and a string code and name to the nested TridaVyberu1 class, and
 * declares QueryRosta, a plain holder of an integer number with decimal day and hour figures.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public partial class FormVyplatniListky : FormSestavaTyp2<MzdovaSlozka>
{
	public partial class TridaVyberu1
	{
		public decimal KVyplate { get; set; }

		public decimal NahradyADavky { get; set; }

		public string StrediskoKod { get; set; }

		public string StrediskoNazev { get; set; }

		public TridaVyberu1()
		{
			// Starts JednotliveDruhyMezd as an empty collection so each new instance can be
			// enumerated or added to without a null check.
			JednotliveDruhyMezd = [];
		}
	}

	public class QueryRosta
	{
		public int zamCislo { get; set; }
		public decimal dovolenaNarokDny { get; set; }
		public decimal dovolenaNarokHodinZaklad { get; set; }
		public decimal dovolenaNarokHodinNavyseni { get; set; }
		public decimal dovolenaNarokHodinSnizeni { get; set; }
		public decimal dovolenaNarokHodin { get; set; }
		public decimal dovolenaCerpaniDny { get; set; }
		public decimal dovolenaCerpaniHodin { get; set; }
		public decimal dovolenaPrevodDny { get; set; }
		public decimal dovolenaPrevodHodin { get; set; }
	}
}
