using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Filtruje úkoly ze zakazek ke klíčům vybraných dat a najde je ve vazbách na data.
    /// </summary>
    public class UkolyZakazkyAkce : PojmenovanaAkceVazby<Ukol>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Selected keys are taken as order oids.
            return new InOperator("Zakazka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
