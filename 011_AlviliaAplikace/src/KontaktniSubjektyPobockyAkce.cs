/*
 * Lists links where either the Podsubjekt or the Nadsubjekt Oid is among the caller's selected
 * keys, combining both sides with Or.
 */
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class KontaktniSubjektyPobockyAkce : PojmenovanaAkceVazby<VazbaOsoby>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Podsubjekt.Oid", DejKliceVybranychDatVolajicihoPrvku()) |
                new InOperator("Nadsubjekt.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
