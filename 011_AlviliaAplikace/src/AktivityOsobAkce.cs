using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Filtruje aktivity osob ke klíčům vybraných dat a najde je ve vazbách na data.
    /// </summary>
    public class AktivityOsobAkce : PojmenovanaAkceVazby<VazbaAktivityNaGUID>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Selected keys are matched against the person under the subject, not the subject
            // itself.
            return new InOperator("Subjekt.Podsubjekt.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
