using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Filtruje aktivity z kolekce Vazby aktivit ke klíčům vybraných dat a najde je ve vazbách na data.
    /// </summary>
    public class AktivityVazebObjektuAkce : PojmenovanaAkceVazby<VazbaAktivityNaGUID>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Matches each activity link by the GUID of its linked object.
            return new InOperator("Objekt.GUID", DejGuidVybranychDatVolajicihoPrvku());
        }
    }
}
