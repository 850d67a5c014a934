/*
 * Row filter for users: outside a DatovyProstor whose UrcujiciTypDatLogiky is Uzivatel, only
 * active users are listed and the inherited rights filter is skipped.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Uzivatel))]
	public class PravaUzivatelu : PravaKDatum
	{
		public PravaUzivatelu(AXSpace dataSpace)
			: base(dataSpace)
		{
		}

		public override CriteriaOperator GetTypeCriteria()
		{
			if (DataSpace is DatovyProstor && ((DatovyProstor)DataSpace).UrcujiciTypDatLogiky == typeof(Uzivatel))
			{
				return base.GetTypeCriteria();
			}
			return new BinaryOperator("Aktivni", true);
		}
	}
}
