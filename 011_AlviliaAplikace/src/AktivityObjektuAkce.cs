using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Filtruje aktivity objektů ke klíčům vybraných dat a najde je ve vazbách na data.
    /// </summary>
    [AXProxy]
    public class AktivityObjektuAkce : PojmenovanaAkceVazby<VazbaAktivityNaGUID>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Matches by GUID of the linked object, so selected data of any type can be used.
            return new InOperator("Objekt.GUID", DejGuidVybranychDatVolajicihoPrvku());
        }
    }
}
