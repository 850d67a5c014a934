using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Filtruje aktivity firem ke klíčům vybraných dat a najde je ve vazbách na data.
    /// </summary>
    public class AktivityFiremAkce : PojmenovanaAkceVazby<VazbaAktivityNaGUID>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // The same selected keys are matched both as the subject's firm and as the order's
            // customer, so either link finds the activity.
            return new InOperator("Subjekt.Firma.Oid", DejKliceVybranychDatVolajicihoPrvku()) |
                new InOperator("Zakazka.Odberatel.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
