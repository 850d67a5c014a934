/*
 * Filters Soubor records to those with at least one SouborVeSlozce link whose Slozka Oid is among
 * the Oids of the calling element's selected data.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class AkceSouborySlozky : PojmenovanaAkceVazby<Soubor>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return
                (new ContainsOperator($"{nameof(Soubor.Slozky)}",
                    new InOperator($"{nameof(SouborVeSlozce.Slozka)}.{nameof(Slozka.Oid)}", DejOidVybranychDatVolajicihoPrvku())));
            
        }
    }
}
