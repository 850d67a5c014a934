/*
 * Limits ZamestnanecOdmeny to records whose Zamestnanec.Oid is among the caller's selected keys.
 */
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	public class OdmenyZamestnanceAkce : PojmenovanaAkceVazby<ZamestnanecOdmeny>
	{
		public override CriteriaOperator DejFiltrVazby()
		{
			return new InOperator("Zamestnanec.Oid", DejKliceVybranychDatVolajicihoPrvku());
		}
	}
}
