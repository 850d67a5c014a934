/*
 * Builds a report of product movements whose Strana converts to -1, totalled per legal subject of
 * the movement's document. For each subject it gives the name, Ico, summed cost, summed net sale
 * amount and summed quantity.
 */
using System.Collections;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaProdejMaterialuDleOdberatele : Forms.FormSestavaTyp2<PohybProduktu>
    {
        public override IList DejData()
        {
            // Max picks one name and one Ico per group, which is the greatest value if documents
            // of the same subject differ. The sums run over every movement kept by the filter.
            var zaMesic = DejQuery().Where(
                    p => (int)p.Strana == -1)
                .GroupBy(p => p.Doklad.PravniSubjekt.Oid)
                .Select(g => new
                {
                    PartnerJmeno = g.Max(x => x.Doklad.PravniSubjektJmeno),
                    PartnerIco = g.Max(x => x.Doklad.Ico),
                    CastkaSklad = g.Sum(x => x.CenaNaklad),
                    CastkaProdej = g.Sum(x => x.CastkaBezDph),
                    Mnozstvi = g.Sum(x => x.Mnozstvi)
                });
            zaMesic.Count();

            return zaMesic.ToList();
        }
    }
}
