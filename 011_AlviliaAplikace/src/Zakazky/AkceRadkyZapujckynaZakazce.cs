/*
 * Linked action that lists loan lines whose loan's VnitroZakazka is among the keys selected in the
 * calling control.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Zakazky
{
    public class AkceRadkyZapujckynaZakazce : PojmenovanaAkceVazby<RadekZapujcky>
    {

        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Zapujcka.VnitroZakazka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
