/*
 * Builds the filter for a linked action that shows work requests belonging to the employees
 * selected in the calling element.
 */
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class PozadavkyNaPraciZamestnanceAkce : PojmenovanaAkceVazby<PozadavekNaPraci>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // The InOperator matches PozadavekNaPraci records on the "Zamestnanec.Oid" path.
            return new DevExpress.Data.Filtering.InOperator(
                nameof(PozadavekNaPraci.Zamestnanec) + "." + nameof(Zamestnanec.Oid),
                DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
