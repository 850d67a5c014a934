/*
 * Keeps received-invoice lines on the selected orders (first 1000 Oids) whose Ucet.Kod starts with
 * "5". With no selection it returns "0=1", which matches nothing.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class SubdodavkyZakazkyAkce : PojmenovanaAkceVazby<RadekFakturyDosle>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            var zoids = DejOidVybranychDatVolajicihoPrvku().Take(1000).ToArray();
            
            if (zoids.Any())
                return new FunctionOperator(FunctionOperatorType.StartsWith, CriteriaOperator.Parse("Ucet.Kod"), new OperandValue("5")) & new InOperator("Zakazka.Oid", zoids.ToArray());
            else
                return CriteriaOperator.Parse("0=1");
        }
    }
}
