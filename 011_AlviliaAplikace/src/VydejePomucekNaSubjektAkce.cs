/*
 * Shows product movements for the selected subjects, limited to movements whose DP.JeSpotreba
 * condition holds.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Text.Json;

namespace Alvilia.Aplikace
{
    public class VydejePomucekNaSubjektAkce : PojmenovanaAkceVazby<PohybProduktu>
    {

        public override CriteriaOperator DejFiltrVazby()
        {
            CriteriaOperator subjekty = new InOperator("Subjekt.Oid", DejKliceVybranychDatVolajicihoPrvku());
            return subjekty & CriteriaOperator.Parse("DP.JeSpotreba");
        }
    }
}
