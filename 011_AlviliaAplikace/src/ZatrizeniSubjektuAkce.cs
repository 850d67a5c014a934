/*
 * Restricts subject-category links to those whose Subjekt.Oid is among keys of records selected in
 * the calling element.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	public class ZatrizeniSubjektuAkce : PojmenovanaAkceVazby<VazbaSubjektKategorie>
	{
		public override CriteriaOperator DejFiltrVazby()
		{
			return new InOperator("Subjekt.Oid", DejKliceVybranychDatVolajicihoPrvku());
		}
	}
}
