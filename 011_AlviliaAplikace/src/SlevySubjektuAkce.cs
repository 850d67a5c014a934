/*
 * Limits subject discounts to rows whose Subjekt.Oid is among keys of records selected in the
 * calling element.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	public class SlevySubjektuAkce : PojmenovanaAkceVazby<SlevaProSubjekt>
	{
		public override CriteriaOperator DejFiltrVazby()
		{
			return new InOperator("Subjekt.Oid", DejKliceVybranychDatVolajicihoPrvku());
		}
	}
}
