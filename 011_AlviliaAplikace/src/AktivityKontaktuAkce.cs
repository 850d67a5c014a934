using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Filtruje aktivity kontaktů ke klíčům vybraných dat a najde je ve vazbách na data.
    /// </summary>
    public class AktivityKontaktuAkce : PojmenovanaAkceVazby<VazbaAktivityNaGUID>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Selected keys are matched directly against the subject oid.
            return new InOperator("Subjekt.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
