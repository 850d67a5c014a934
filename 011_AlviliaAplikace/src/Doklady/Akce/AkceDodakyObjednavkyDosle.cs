/*
 * Selects DodaciList records with a PohybyProduktu entry whose Pozadavek.Doklad is selected, or
 * whose non-null PuvodniDL has such an entry. Because & binds before |, the null test guards only
 * the second branch.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkceDodakyObjednavkyDosle : PojmenovanaAkceVazby<DodaciList>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new ContainsOperator("PohybyProduktu", new InOperator("Pozadavek.Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku())) |
                !new NullOperator("PuvodniDL") & new ContainsOperator("PuvodniDL.PohybyProduktu", new InOperator("Pozadavek.Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku()));
        }
     }
}
