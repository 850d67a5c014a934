/*
 * Lists net prices (NettocenaProSubjekt) whose Subjekt Oid is among the selected keys of the
 * calling element.
 */
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Netto cena subjektu
    /// </summary>
    public class NettoCenaSubjektuAkce : PojmenovanaAkceVazby<NettocenaProSubjekt>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Subjekt.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
