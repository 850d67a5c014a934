/*
 * Lists PrubehInstanceWorkFlow entries whose Instance points at a selected object, matched by GUID
 * rather than by Oid.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkceWorkflowObjektu : PojmenovanaAkceVazby<PrubehInstanceWorkFlow>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Instance.Objekt.GUID", DejGuidVybranychDatVolajicihoPrvku());
        }
    }
}
