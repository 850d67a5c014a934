/*
 * Limits RadekFakturyDosle rows to those whose Faktura Oid is one of the selected keys, as a
 * single IN criterion.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class RadkyFakturDoslychAkce : PojmenovanaAkceVazby<RadekFakturyDosle>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Faktura.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
