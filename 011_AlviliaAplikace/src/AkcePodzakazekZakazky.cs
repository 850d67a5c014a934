/*
 * Filters Zakazka objects by Oid to the keys that DejZakazkyVolajiciho returns with excludeMe set.
 * For a selection, these are the sub-orders of the caller's selected orders.
 */
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class AkcePodzakazekZakazky : AkceZakazekBase<Zakazka>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            IEnumerable<int> zakazky = this.DejZakazkyVolajiciho(true); // vynecham svoji zakazku
            if (zakazky.Any())
                return new InOperator("Oid", zakazky);
            // The always-false 0=1 criterion yields no rows, where returning null would give no
            // filter.
            return CriteriaOperator.Parse("0=1");
        }
    }
}
